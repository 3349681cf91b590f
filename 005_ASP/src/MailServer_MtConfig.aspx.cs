/*
 * Loads and saves the mail server's global settings for a set of child option controls:
 * maintenance retention days, server protection, notification mail, POP3 retrieval, user-defined
 * domestic IPv4 ranges and web push keys. On the first GET, Page_Load reads the keep-day row and
 * the named global config values and pushes them into the controls. ApplyButton_Click, open only
 * to system administrators, writes the control values back under the same names and then signals
 * the services that options changed. RadAjaxManager1_AjaxRequest handles client AJAX calls that
 * add an IP range or generate new web push keys between load and apply.
 */
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System;
using System.Web.UI;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_MtConfig : System.Web.UI.Page
{
    /// <summary>
    /// Sets both the formatting culture and the UI culture from the current user's UI language
    /// before controls are built. CreateSpecificCulture turns a neutral name into a specific
    /// culture, because CurrentCulture cannot take a neutral one.
    /// </summary>
    override protected void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request fills the controls, so a postback keeps what the user edited
        // instead of reloading stored values.
        if (!IsPostBack)
        {
            // The page still loads for other groups, but they cannot apply; ApplyButton_Click
            // checks the group again on the server.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Mcsp.McGlobalSelectAll(conn);
            // If the keep-day table is empty, the retention fields keep their control defaults and
            // Apply will still write them.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Only the first row is used; the casts to int require these columns to be
                // non-null integers.
                DataRow row = ds.Tables[0].Rows[0];

                MaintenancePage.KeepSmtpRLogDay = (int)row["KeepSmtpRLogDay"];
                MaintenancePage.KeepSmtpSLogDay = (int)row["KeepSmtpSLogDay"];
                MaintenancePage.KeepPop3LogDay = (int)row["KeepPop3LogDay"];
                MaintenancePage.KeepWebLogDay = (int)row["KeepWebLogDay"];
                MaintenancePage.KeepEventLogDay = (int)row["KeepEventLogDay"];
                MaintenancePage.KeepSendFailMailDay = (int)row["KeepSendFailMailDay"];
                MaintenancePage.KeepTrashboxDay = (int)row["KeepTrashboxDay"];
            }

            // The finally makes sure the connection is closed even if a lookup or parse below
            // throws.
            try
            {
                conn.Open();

                string value;

                Mcsp.McGlobalConfigGetValue(conn, "MassMailAttachRetainDays", out value);
                // int.Parse throws a FormatException if a stored value is not a plain integer, so
                // these numeric keys must hold digits.
                MaintenancePage.MassAttachRetainDay = int.Parse(value);

                Mcsp.McGlobalConfigGetValue(conn, "ProtectServer", out value);
                ProtectServerPage.ProtectServerFlag = int.Parse(value);

                Mcsp.McGlobalConfigGetValue(conn, "ProtectServerSendQueueThreshold", out value);
                ProtectServerPage.SendQueueThreshold = int.Parse(value);


                // Notification and POP3 values go to the controls as raw strings, so whatever
                // format is stored comes back unchanged on Apply.
                Mcsp.McGlobalConfigGetValue(conn, "NotifyStorageUsageApply", out value);
                NotifyMailPage.NotifyStorageUsageApply = value;

                Mcsp.McGlobalConfigGetValue(conn, "NotifyAdminEmails", out value);
                NotifyMailPage.NotifyAdminEmails = value;
 
                Mcsp.McGlobalConfigGetValue(conn, "NotifyMailboxLimitApply", out value);
                NotifyMailPage.NotifyMailboxLimitApply = value;

                Mcsp.McGlobalConfigGetValue(conn, "NotifyMailboxLimitPercent", out value);
                NotifyMailPage.NotifyMailboxLimitPercent = value;


                Mcsp.McGlobalConfigGetValue(conn, "NotifyPwdExpireApply", out value);
                NotifyMailPage.NotifyPasswordExpireApply = value;

                Mcsp.McGlobalConfigGetValue(conn, "NotifyPwdExpireDays", out value);
                NotifyMailPage.NotifyPasswordExpireDays = value;

                Mcsp.McGlobalConfigGetValue(conn, "NotifyPwdExpireEveryday", out value);
                NotifyMailPage.NotifyPasswordExpireSendEveryday = value;


                Mcsp.McGlobalConfigGetValue(conn, "AutoPop3Retrieval", out value);
                Pop3RetrPage.AutoPop3Retrieval = value;

                Mcsp.McGlobalConfigGetValue(conn, "AutoPop3RetrInterval", out value);
                Pop3RetrPage.AutoPop3RetrInterval = value;

                Mcsp.McGlobalConfigGetValue(conn, "AutoPop3MaxRetrCount", out value);
                Pop3RetrPage.AutoPop3MaxRetrCount = value;

                Mcsp.McGlobalConfigGetValue(conn, "AutoPop3RetrTimeoutSec", out value);
                Pop3RetrPage.AutoPop3RetrTimeoutSec = value;

                // When the app setting is off, the stored value is never read and the control
                // shows 0; Apply also skips writing it, so the stored value stays as it was.
                if (AppSetting.RemoveAllOldMsg)
                {
                    Mcsp.McGlobalConfigGetValue(conn, "RemoveAllMsgRetainDays", out value);
                    MaintenancePage.RemoveAllMsgRetainDay = int.Parse(value);
                }
                else
                    MaintenancePage.RemoveAllMsgRetainDay = 0;

                // Domestic IP ranges and, below, web push settings are read only when the database
                // schema version is at least 741 or 744 respectively, because the tables or keys
                // they use belong to those schema versions.
                if (GlobalConfig.SchemaVersion >= 741)
                {
                    Ip4DomesticPage.AddIpRanges(Mcsp.McIp4DomesticUserDefinedSelect(conn));
                }

                if (GlobalConfig.SchemaVersion >= 744)
                {
                    Mcsp.McGlobalConfigGetValue(conn, "WebPushApply", out value);
                    WebPushPage.Apply = value;

                    Mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPublicKey", out value);
                    WebPushPage.PublicKey = value;

                    Mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPrivateKey", out value);
                    WebPushPage.PrivateKey = value;
                }
            }
            finally
            {
                conn.Close();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Checked again here because a disabled button does not stop a crafted postback.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {

            conn.Open();

            // The seven keep-day values are written in one call whose argument order must match
            // the order in which Page_Load read them.
            Mcsp.McGlobalKeepDayUpdate(conn, MaintenancePage.KeepSmtpRLogDay, MaintenancePage.KeepSmtpSLogDay, MaintenancePage.KeepPop3LogDay,
                MaintenancePage.KeepWebLogDay, MaintenancePage.KeepEventLogDay, MaintenancePage.KeepSendFailMailDay, MaintenancePage.KeepTrashboxDay);

            Mcsp.McGlobalConfigUpdate(conn, "MassMailAttachRetainDays", MaintenancePage.MassAttachRetainDay.ToString());
            Mcsp.McGlobalConfigUpdate(conn, "ProtectServer", ProtectServerPage.ProtectServerFlag.ToString());
            Mcsp.McGlobalConfigUpdate(conn, "ProtectServerSendQueueThreshold", ProtectServerPage.SendQueueThreshold.ToString());

            Mcsp.McGlobalConfigUpdate(conn, "NotifyStorageUsageApply", NotifyMailPage.NotifyStorageUsageApply);
            Mcsp.McGlobalConfigUpdate(conn, "NotifyAdminEmails", NotifyMailPage.NotifyAdminEmails);
            Mcsp.McGlobalConfigUpdate(conn, "NotifyMailboxLimitApply", NotifyMailPage.NotifyMailboxLimitApply);
            Mcsp.McGlobalConfigUpdate(conn, "NotifyMailboxLimitPercent", NotifyMailPage.NotifyMailboxLimitPercent);
            Mcsp.McGlobalConfigUpdate(conn, "NotifyPwdExpireApply", NotifyMailPage.NotifyPasswordExpireApply);
            Mcsp.McGlobalConfigUpdate(conn, "NotifyPwdExpireDays", NotifyMailPage.NotifyPasswordExpireDays);
            Mcsp.McGlobalConfigUpdate(conn, "NotifyPwdExpireEveryday", NotifyMailPage.NotifyPasswordExpireSendEveryday);

            Mcsp.McGlobalConfigUpdate(conn, "AutoPop3Retrieval", Pop3RetrPage.AutoPop3Retrieval);
            Mcsp.McGlobalConfigUpdate(conn, "AutoPop3RetrInterval", Pop3RetrPage.AutoPop3RetrInterval);
            Mcsp.McGlobalConfigUpdate(conn, "AutoPop3MaxRetrCount", Pop3RetrPage.AutoPop3MaxRetrCount);
            Mcsp.McGlobalConfigUpdate(conn, "AutoPop3RetrTimeoutSec", Pop3RetrPage.AutoPop3RetrTimeoutSec);

            // Stays in step with the load path: the value is written only when the setting that
            // enabled reading it is on.
            if (AppSetting.RemoveAllOldMsg)
            {
                Mcsp.McGlobalConfigUpdate(conn, "RemoveAllMsgRetainDays", MaintenancePage.RemoveAllMsgRetainDay.ToString());
            }

            if (GlobalConfig.SchemaVersion >= 741)
            {
                // Only ranges changed in this session are sent, so unchanged ranges are not
                // re-inserted.
                var modifiedIpRanges = Ip4DomesticPage.GetModifiedIpRanges();
                foreach (var range in modifiedIpRanges)
                {
                    // Any operation other than "added" is treated as a delete; an insert gets both
                    // the numeric and the text form of each bound, while a delete matches on the
                    // text form.
                    if (range.Operation == "added")
                        Mcsp.McIp4DomesticUserDefinedInsert(conn, range.IP1_Number, range.IP2_Number, range.IP1, range.IP2);
                    else
                        Mcsp.McIp4DomesticUserDefinedDelete(conn, range.IP1, range.IP2);
                }
            }

            if (GlobalConfig.SchemaVersion >= 744)
            {
                string previousPrivateKey;
                // The stored key must be read before the update at the end of this block
                // overwrites it; otherwise the comparison would always match and subscriptions
                // would never be cleared.
                Mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPrivateKey", out previousPrivateKey);

                if (previousPrivateKey != WebPushPage.PrivateKey)
                {
                    // if key changed, user subscription becomes invalid
                    // so remove all user subscriptions
                    Mcsp.WpuUserSubscriptionDeleteAll(conn);
                }

                Mcsp.McGlobalConfigUpdate(conn, "WebPushApply", WebPushPage.Apply);
                Mcsp.McGlobalConfigUpdate(conn, "WebPushAppServerPublicKey", WebPushPage.PublicKey);
                Mcsp.McGlobalConfigUpdate(conn, "WebPushAppServerPrivateKey", WebPushPage.PrivateKey);
            }

            // After all values are saved, the service manager flag, the SMTPR request flag and the
            // notifier tell the running services to pick up the new options.
            Mcsp.McGlobalConfigUpdate(conn, "ServiceManagerNotify", "true");
            Mcsp.McSmtprSetReqFlag(conn);
            OptionNotifier.NotifySmtprOptionChange();

            // Records the change in the admin access log with the client IP and the user id, then
            // runs the client-side OptionChangeApplied function to confirm the change.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, "서버 환경 설정 수정");
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }

    }

    /// <summary>
    /// The argument is a '|'-separated string whose first part picks the action; an Ip4Domestic
    /// request needs at least three parts, or indexing arg[2] throws.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        var arg = e.Argument.Split('|');
        if (arg[0] == "Ip4Domestic")
        {
            Ip4DomesticPage.AddIpRange(arg[1], arg[2]);
        }
        else if (arg[0] == "CreateWebPushKey")
        {
            WebPushPage.CreateKeys();
        }
    }
}
