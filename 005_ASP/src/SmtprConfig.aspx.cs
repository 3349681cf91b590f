/*
 * Loads one SMTP receiver record, picked by the "value" request parameter, into a set of tab
 * sub-pages and a global maximum message size, and writes them back when a system administrator
 * clicks Apply. Page_Load reads the record id on every request, because the Apply handler rebuilds
 * the Guid from it on postback. The database fill runs only on the first request, so edits posted
 * back are not overwritten. Apply stores the record in up to three update calls, saves the size
 * limit, sends a change notice, writes an admin log entry and queues a client script. Ajax
 * requests add IP entries to list boxes inside the sub-pages.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_SmtprConfig : System.Web.UI.Page
{
    #region ¸â¹ö º¯¼ö

    /// <summary>
    /// Set from the "IntranetZone" app value on every request; it decides whether intranet fields
    /// are read and written and whether tab 6 stays enabled.
    /// </summary>
    protected bool _intranetZone;
    /// <summary>
    /// Raw parameter text; new Guid throws if it is null or not in GUID form, and the finally
    /// blocks still close the connection.
    /// </summary>
    protected string _smtprId;

    #endregion

    #region ÀÎÅÍ³Ï È­¸é ÇÊ¼ö ¿Í Ãß°¡ ÄÚµå (Svr)

    #region Language

    // Çì´õÃ¢ ´Ù±¹¾î Ä¿½ºÅÒ Ãß°¡ 2007.8.9
    protected override void InitializeCulture()
    {
        #region Çì´õÃ¢ ´Ù±¹¾î Ä¿½ºÅÒ

        // WebUser.CurrentUser.UiLanguage : main.aspx¿¡¼­ CurrentUser ÃÊ±âÈ­½É¿¡ ÇÔ²² ÀúÀåµÊ (WebProc.GetAccessAdminData ÂüÁ¶)
        String language = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture turns a neutral name such as "ko" into a specific culture, which
        // formatting needs; the UI culture may stay neutral for resource lookup.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);

        #endregion

        base.InitializeCulture();
    }

    #endregion Language

    #endregion ÀÎÅÍ³Ï È­¸é ÇÊ¼ö ¿Í Ãß°¡ ÄÚµå

    #region Event handler

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact lowercase text "true" turns the zone on; "True" or "1" leave it off.
        _intranetZone = GlobalConfig.GetAppValue("IntranetZone", "false") == "true";

        _smtprId = WebParam.GetStrParamValue("value"); // asp.net UI ¿¡ µû¸¥ °­Á¦ doPostBack ½Ã object Ã³¸®ÇÒ ¼ö ¾ø´Ù.

        if (!this.IsPostBack)
        {
            // Non-admins still see the values but cannot press Apply; the click handler checks the
            // group again on its own.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                this.ApplyButton.Enabled = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                DataSet ds = Mcsp.McSmtpRSelectById(conn, new Guid(_smtprId));

                // With no matching row the sub-pages keep their defaults, but the tab and size
                // steps below still run.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];

                    this.TitleLabel.Text = (string)row["sr_name"];

                    NetBindPage.IP = (string)row["sr_ip"];
                    NetBindPage.Port = (int)row["sr_port"];
                    // The same sr_etcflag value feeds both NetBindPage and LogOptionPage; on Apply
                    // the two pages' flags are combined with bitwise OR, so a bit set by either
                    // page is stored.
                    NetBindPage.EtcFlag = (int)row["sr_etcflag"];

                    DnsPage.DnsIP1 = (string)row["sr_dnsIp1"];
                    DnsPage.DnsIP2 = (string)row["sr_dnsIp2"];

                    AuthPage.AuthType = (int)row["sr_authType"];

                    IpAccessPage.ListenType = (int)row["sr_listenType"];
                    IpAccessPage.AllowIps = (string)row["sr_listenAllowIps"];
                    IpAccessPage.DenyIps = (string)row["sr_listenDenyIps"];

                    RelayPage.RelayType = (int)row["sr_relayType"];
                    RelayPage.AllowIps = (string)row["sr_relayAllowIps"];
                    RelayPage.DenyIps = (string)row["sr_relayDenyIps"];

                    // The column is an int, and only the value 1 counts as locking on.
                    LockPage.UseLock = (int)row["sr_uselock"] == 1;
                    LockPage.LockTime = (int)row["sr_locktime"];
                    LockPage.LockFail = (int)row["sr_lockfail"];

                    if (_intranetZone)
                    {
                        IntranetPage.Type = (int)row["sr_intranet"];
                        IntranetPage.IPs = (string)row["sr_intranet_ips"];
                    }

                    LogOptionPage.EtcFlag = (int)row["sr_etcflag"];
                }
                if (!_intranetZone)
                {
                    // Index 6 is fixed to the intranet tab, so reordering the tab strip changes
                    // which tab gets disabled.
                    this.RadTabStrip1.Tabs[6].Enabled = false; // disable IntranetPage
                }

                int maxSize = 0;
                string strMaxMsgSize;
                Mcsp.McGlobalConfigGetValue(conn, "MaxSmtpRecvMsgSize", out strMaxMsgSize);
                // Stays 0 when the stored value is missing, not numeric, or larger than the
                // validator's maximum.
                MaxMsgSizeTextBox.Text = "0"; // default : limit off
                if (int.TryParse(strMaxMsgSize, out maxSize))
                {
                    // Stored in bytes and shown in whole megabytes by integer division: 5,500,000
                    // / 1024 = 5371, / 1024 = 5, so the box shows 5.
                    maxSize = maxSize / 1024 / 1024;
                    if (maxSize <= int.Parse(RangeValidator1.MaximumValue))
                        MaxMsgSizeTextBox.Text = maxSize.ToString();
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
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            Guid smtprId = new Guid(_smtprId);

            Mcsp.ServiceRequestFlag reqFlag = Mcsp.ServiceRequestFlag.ConfigApplied; // ¼öÁ¤À» Áï½Ã ¹İ¿µÇÑ´Ù. apply buttonÀ¸·Î ´ëÃ¼ 2005.04.26

            // etcflag ÇÕ ¼³Á¤
            int etcflag = this.LogOptionPage.EtcFlag | this.NetBindPage.EtcFlag;

            // Every update carries the ConfigApplied request flag so the change takes effect at
            // once.
            Mcsp.McSmtpRUpdate(conn, smtprId, NetBindPage.IP, NetBindPage.Port, (int)reqFlag,
                DnsPage.DnsIP1, DnsPage.DnsIP2,
                IpAccessPage.ListenType, IpAccessPage.AllowIps, IpAccessPage.DenyIps,
                RelayPage.RelayType, RelayPage.AllowIps, RelayPage.DenyIps, AuthPage.AuthType,
                etcflag);

            // Lock settings go through a separate call, with the boolean turned back into 1 or 0
            // to match how Page_Load reads it.
            Mcsp.McSmtpRUpdate2(conn, smtprId, (int)reqFlag,
                this.LockPage.UseLock ? 1 : 0, this.LockPage.LockTime, this.LockPage.LockFail);

            // Written only in the intranet zone, mirroring Page_Load, which fills those fields
            // only then.
            if (_intranetZone)
                Mcsp.McSmtpRUpdate3(conn, smtprId, IntranetPage.Type, IntranetPage.IPs);

            int maxsize = 0;
            // Text that is not a number skips the update; otherwise megabytes go back to bytes, so
            // 10 becomes 10,485,760.
            if (int.TryParse(MaxMsgSizeTextBox.Text, out maxsize))
            {
                maxsize = maxsize * 1024 * 1024;
                Mcsp.McGlobalConfigUpdate(conn, "MaxSmtpRecvMsgSize", maxsize.ToString());
            }

            // add for notify
            OptionNotifier.NotifySmtprOptionChange();
            // add for notify

            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified, string.Format("SMTPR 서버 설정 수정: IP({0}) Port({1}) Auth({2})", NetBindPage.IP, NetBindPage.Port, AuthPage.AuthType));

            // Runs the client-side OptionChangeApplied function once the response reaches the
            // browser.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        string[] args = e.Argument.Split('|');

        if (args.Length == 4)
        {
            switch (args[0])
            {
                case "IpAccess":
                    ListBox ipListBox = args[1] == "0" ? (ListBox)this.IpAccessPage.FindControl("AllowExListBox")
                        : (ListBox)this.IpAccessPage.FindControl("DenyExListBox");

                    ipListBox.Items.Add(new ListItem(args[2], args[3]));

                    break;
                case "Intranet":
                    // Intranet has only one list, so args[1] is not used here.
                    ipListBox = (ListBox)this.IntranetPage.FindControl("IntranetListBox");

                    ipListBox.Items.Add(new ListItem(args[2], args[3]));

                    break;
                case "Relay":
                    ipListBox = args[1] == "0" ? (ListBox)this.RelayPage.FindControl("AllowExListBox")
                        : (ListBox)this.RelayPage.FindControl("DenyExListBox");

                    ipListBox.Items.Add(new ListItem(args[2], args[3]));

                    break;
            }
        }
    }

    #endregion Event handler
}
