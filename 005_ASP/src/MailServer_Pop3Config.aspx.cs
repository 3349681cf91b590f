/*
 * A page for editing one POP3 server record, picked by the Guid in the "value" request parameter.
 * On the first request the record's columns fill child controls for binding, authentication, IP
 * access, user lock, intranet and log options. Apply stays disabled for anyone who is not a system
 * admin. Apply saves those values through three update calls in turn, tells the running service
 * about the change, logs the admin action and calls a client script. Intranet columns take part in
 * both load and save only when the "IntranetZone" app value is "true".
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

public partial class MailServer_Pop3Config : System.Web.UI.Page
{
    /// <summary>
    /// Evaluated on every request, including postbacks, so the save step follows the same zone
    /// decision as the load step.
    /// </summary>
    protected bool _intranetZone; 
    /// <summary>
    /// Turned into a Guid with new Guid in both Page_Load and ApplyButton_Click, which throws on
    /// text that is not in Guid format.
    /// </summary>
    protected string _pop3Id;

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }

    protected override void InitializeCulture()
    {
        // UI Language 을 읽어서 쓰래드에 반영한다.
        string currentUiLang = WebUser.CurrentUser.UiLanguage;
        // A specific culture is needed for formatting, while the UI culture may stay neutral for
        // resource lookup.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(currentUiLang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentUiLang);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _intranetZone = GlobalConfig.GetAppValue("IntranetZone", "false") == "true";
        _pop3Id = WebParam.GetStrParamValue("value");
        if (!IsPostBack)
        {
            // Disabling the button is not enough on its own, so ApplyButton_Click checks the group
            // again before saving.
            if (WebUser.CurrentUser.GroupType != AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
            DataSet set = Mcsp.McPop3SelectById(connection, new Guid(_pop3Id));

            // If the Guid matches no row, the controls keep their defaults.
            if (set.Tables[0].Rows.Count > 0)
            {
                DataRow row = set.Tables[0].Rows[0];

                // 이름
                TitleLabel.Text = (string)row["p3_name"];

                // IP/Port
                NetBindPage.IP = (string)row["p3_ip"];
                // Casting DBNull to int throws, so these columns must not be null.
                NetBindPage.Port = (int)row["p3_port"];
                NetBindPage.SslPort = (int)row["p3_ssl_port"];

                // 인증방법
                AuthPage.AuthType = (int)row["p3_authType"];

                // IP접근제어
                IpAccessPage.ListenType = (int)row["p3_listenType"];
                IpAccessPage.AllowIps = (string)row["p3_listenAllowIps"];
                IpAccessPage.DenyIps = (string)row["p3_listenDenyIps"];

                // 사용자락(인증실패시)
                LockPage.UseLock = ((int)row["p3_uselock"] == 1 ? true : false);
                LockPage.LockTime = (int)row["p3_locktime"];
                LockPage.LockFail = (int)row["p3_lockfail"];

                // 사내망관리
                if (_intranetZone)
                {
                    // Read only in an intranet zone, matching the conditional save.
                    IntranetPage.Type = (int)row["p3_intranet"];
                    IntranetPage.IPs = (string)row["p3_intranet_ips"];
                }

                // 로그옵션
                LogOptionPage.EtcFlag = (int)row["p3_etcflag"]; // EtcFlag
            }

            // Index 4 is the fifth tab, which must be the intranet tab in the markup.
            if (!_intranetZone) // SaaS형
                RadTabStrip1.Tabs[4].Enabled = false; // 탭페이지 사용안함
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // A server-side check of the group, independent of the disabled button.
        if (WebUser.CurrentUser.GroupType != AccessGroupType.SystemAdmin)
            return;

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);

        // If Open fails, the exception leaves before the try block, and no close is needed.
        connection.Open();
        try
        {
            Guid pop3Id = new Guid(_pop3Id);
            // ValueOnly is cast to int for both McPop3Update and McPop3Update2.
            ServiceRequestFlag reqFlag = ServiceRequestFlag.ValueOnly;

            int etcFlag = LogOptionPage.EtcFlag;

            // POP3 설정 반영
            Mcsp.McPop3Update(connection, pop3Id, NetBindPage.IP, NetBindPage.Port, NetBindPage.SslPort, (int)reqFlag, 
                IpAccessPage.ListenType, IpAccessPage.AllowIps, IpAccessPage.DenyIps,
                AuthPage.AuthType, etcFlag);

            // The lock flag is stored as 1 or 0, the same encoding that Page_Load reads back.
            Mcsp.McPop3Update2(connection, pop3Id, (int)reqFlag, (LockPage.UseLock ? 1 : 0),
                LockPage.LockTime, LockPage.LockFail);

            // Outside an intranet zone the stored intranet settings are left as they were.
            if (_intranetZone)
                Mcsp.McPop3Update3(connection, pop3Id, IntranetPage.Type, IntranetPage.IPs);

            // Reached only if every update above succeeded.
            OptionNotifier.NotifyPop3OptionChange(); // notify .....

            // AdminLog
            Mcsp.McAdminAccessLogInsert(connection, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified, string.Format("POP3 서버 설정 수정: IP({0}) Port({1}) Auth({2})",
                NetBindPage.IP, NetBindPage.Port, AuthPage.AuthType));
                        
            // Tells the browser the save finished. An exception earlier skips this call.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
		{
			// Runs on success and on failure, so the connection is always closed after Open
			// succeeds.
			connection.Close();
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Needs exactly four '|' fields. "IpAccess|0|text|value" adds to AllowExListBox, and any
        // target other than "0" adds to DenyExListBox. "Intranet" ignores the second field.
        // Anything else is ignored.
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
