/*
 * A page for editing one IMAP server record, identified by a Guid in the "value" request
 * parameter. On the first request it reads the record and spreads its columns over child controls
 * for binding, authentication, IP access, user lock, intranet and log options. It also disables
 * Apply for users who are not system admins. Apply writes the values back through three update
 * calls in turn, notifies the running service, writes an admin log entry and runs a client script.
 * Intranet columns are loaded and saved only when the "IntranetZone" app value is "true".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using Telerik.Web.UI;
using System.Threading;
using System.Globalization;

public partial class MailServer_ImapConfig : System.Web.UI.Page
{
    /// <summary>
    /// Set on every load, including postbacks, so ApplyButton_Click sees the same zone decision
    /// that the first load used.
    /// </summary>
    protected bool _intranetZone; 
    /// <summary>
    /// Parsed with new Guid at both load and apply, which throws if the parameter is not in Guid
    /// format.
    /// </summary>
    protected string _imapId;

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }

    protected override void InitializeCulture()
    {
        // UI Language 을 읽어서 쓰래드에 반영한다.
        string currentUiLang = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral name such as "ko" into a specific culture for
        // number and date formatting. The UI culture may stay neutral for resource lookup.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(currentUiLang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentUiLang);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _intranetZone = GlobalConfig.GetAppValue("IntranetZone", "false") == "true";
        _imapId = WebParam.GetStrParamValue("value");
        if (!IsPostBack)
        {
            // This only disables the button. The click handler repeats the check, so a postback
            // that still reaches it saves nothing.
            if (WebUser.CurrentUser.GroupType != AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
            DataSet set = Mcsp.McImapSelectById(connection, new Guid(_imapId));

            // With no matching row the controls keep their defaults, but the page still renders.
            if (set.Tables[0].Rows.Count > 0)
            {
                DataRow row = set.Tables[0].Rows[0];

                // 이름
                TitleLabel.Text = (string)row["im_name"];

                // IP/Port
                NetBindPage.IP = (string)row["im_ip"];
                // Direct casts throw InvalidCastException if a column holds DBNull.
                NetBindPage.Port = (int)row["im_port"];
                NetBindPage.SslPort = (int)row["im_ssl_port"];

                // 인증방법
                AuthPage.AuthType = (int)row["im_authType"];

                // IP접근제어
                IpAccessPage.ListenType = (int)row["im_listenType"];
                IpAccessPage.AllowIps = (string)row["im_listenAllowIps"];
                IpAccessPage.DenyIps = (string)row["im_listenDenyIps"];

                // 사용자락(인증실패시)
                LockPage.UseLock = ((int)row["im_uselock"] == 1 ? true : false);
                LockPage.LockTime = (int)row["im_locktime"];
                LockPage.LockFail = (int)row["im_lockfail"];

                // 사내망관리
                if (_intranetZone)
                {
                    // Intranet columns are read only in an intranet zone, which mirrors the save
                    // in ApplyButton_Click.
                    IntranetPage.Type = (int)row["im_intranet"];
                    IntranetPage.IPs = (string)row["im_intranet_ips"];
                }

                // 로그옵션
                LogOptionPage.EtcFlag = (int)row["im_etcflag"]; // EtcFlag
            }

            // Disables the fifth tab, so the tab order in the markup must keep the intranet tab at
            // index 4.
            if (!_intranetZone) // SaaS형
                RadTabStrip1.Tabs[4].Enabled = false; // 탭페이지 사용안함
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (WebUser.CurrentUser.GroupType != AccessGroupType.SystemAdmin)
            return;

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);

        // Opened before the try block, so if Open throws there is nothing for finally to close.
        connection.Open();
        try
        {
            Guid imapId = new Guid(_imapId);
            // The same ValueOnly flag, passed as an int, goes to both McImapUpdate and
            // McImapUpdate2.
            ServiceRequestFlag reqFlag = ServiceRequestFlag.ValueOnly;

            int etcFlag = LogOptionPage.EtcFlag;

            // IMAP 설정 반영
            Mcsp.McImapUpdate(connection, imapId, NetBindPage.IP, NetBindPage.Port, NetBindPage.SslPort, (int)reqFlag, 
                IpAccessPage.ListenType, IpAccessPage.AllowIps, IpAccessPage.DenyIps, 
                AuthPage.AuthType, etcFlag);

            // Lock settings go through a separate update call. UseLock is stored as 1 or 0 to
            // match how the load step reads it.
            Mcsp.McImapUpdate2(connection, imapId, (int)reqFlag, (LockPage.UseLock ? 1 : 0),
                LockPage.LockTime, LockPage.LockFail);

            // Skipped outside an intranet zone, which leaves the stored intranet values untouched.
            if (_intranetZone)
                Mcsp.McImapUpdate3(connection, imapId, IntranetPage.Type, IntranetPage.IPs);

            // The notification runs only after all updates succeed; an exception in any earlier
            // call skips it.
            OptionNotifier.NotifyImapOptionChange(); // notify .....

            // AdminLog
            Mcsp.McAdminAccessLogInsert(connection, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified, string.Format("IMAP 서버 설정 수정: IP({0}) Port({1}) Auth({2})",
                NetBindPage.IP, NetBindPage.Port, AuthPage.AuthType));

            // Runs the client-side OptionChangeApplied function only after a save with no errors.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);            
        }
        finally
		{
			// Closes the connection whether or not any step threw.
			connection.Close();
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] e_args = e.Argument.Split('|');
        if (e_args.Length == 4)
        {
            switch (e_args[0])
            {
                case "IpAccess":
                    ListBox ipExceptBox = (e_args[1] == "0") ?
                        (ListBox)IpAccessPage.FindControl("AllowExListBox") :
                        (ListBox)IpAccessPage.FindControl("DenyExListBox");
                    ipExceptBox.Items.Add(new ListItem(e_args[2], e_args[3]));
                    break;

                case "Intranet":
                    ListBox intranetBox = (ListBox)IntranetPage.FindControl("IntranetListBox");
                    intranetBox.Items.Add(new ListItem(e_args[2], e_args[3]));
                    break;
            }   
        }
    }
}
