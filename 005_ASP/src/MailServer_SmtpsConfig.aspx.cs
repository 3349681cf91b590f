/*
 * Edits one SMTPS server record, chosen by the GUID in the "value" request parameter, along with
 * three global SMTPS settings. Page_Load fills the bind, DNS, outbound relay, sender queue,
 * blocking and log option controls from the server row and the global config on the first GET.
 * ApplyButton_Click, open only to system administrators, writes everything back in one server
 * update plus three config updates. It always sends a restart request flag and notifies the SMTPS
 * option change.
 */
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System;
using System.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_SmtpsConfig : System.Web.UI.Page
{
    override protected void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    /// <summary>
    /// Read on every request, postbacks included, because ApplyButton_Click needs the server id
    /// again; new Guid throws a FormatException if the parameter is not a GUID.
    /// </summary>
    protected string _smtpsId;

    protected void Page_Load(object sender, EventArgs e)
    {
        _smtpsId = WebParam.GetStrParamValue("value");

        if (!IsPostBack)
        {
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McSmtpSSelectById(conn, new Guid(_smtpsId));
            // If no row matches the id, the controls keep their defaults and Apply would write
            // those defaults to that id.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                TitleLabel.Text = (string)row["ss_name"];
                NetBindPage.IP = (string)row["ss_ip"];

                DnsPage.DnsIP1 = (string)row["ss_dnsIp1"];
                DnsPage.DnsIP2 = (string)row["ss_dnsIp2"];

                OutboundPage.Apply = (bool)row["ss_useOutbound"];
                OutboundPage.IP = (string)row["ss_outboundIp"];
                OutboundPage.Port = (int)row["ss_outboundPort"];
                OutboundPage.AuthId = (string)row["ss_outboundAuthId"];
                OutboundPage.Password = (string)row["ss_outboundAuthPwd"];

                SenderQueuePage.SmtpsID = new Guid(_smtpsId);
                SenderQueuePage.ReturnFromName = (string)row["ss_retfromname1"];
                SenderQueuePage.ReturnSubject = (string)row["ss_retsubject1"];
                SenderQueuePage.ReturnMsg = (string)row["ss_retmsg1"];

                // Both the blocking and the log controls start from the same stored flag word;
                // each keeps its own bits, and Apply merges them again.
                BlockSending.EtcFlag = (int)row["ss_etcflag"];
                BlockSending.DomainList = (string)row["ss_permitdomain"];
                BlockSending.ReturnFromName = (string)row["ss_retfromname2"];
                BlockSending.ReturnSubject = (string)row["ss_retsubject2"];
                BlockSending.ReturnMsg = (string)row["ss_retmsg2"];

                LogOption.EtcFlag = (int)row["ss_etcflag"];
            }

            try
            {
                conn.Open();

                string value = "";

                Mcsp.McGlobalConfigGetValue(conn, "SmtpsHeloDomain", out value);
                SenderQueuePage.HeloDomain = value;

                Mcsp.McGlobalConfigGetValue(conn, "SmtpsTransLogging", out value);
                // The match is exact and case-sensitive, so only "true" turns the option on; Apply
                // writes back "true" or "false", so the value stays readable.
                LogOption.TransLogging = (value == "true") ? true : false;

                Mcsp.McGlobalConfigGetValue(conn, "SmtpsUseTLS", out value);
                SenderQueuePage.UseTLS = (value == "true") ? true : false;
            }
            finally
            {
                conn.Close();
            }

        }

    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Checked again on the server because disabling the button in Page_Load does not stop a
        // postback.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            // Every apply asks for a restart, whatever changed.
            Mcsp.ServiceRequestFlag serviceReqFlag = Mcsp.ServiceRequestFlag.ReqRestart;

            // Bitwise OR merges the two controls' flags, e.g. 1 from LogOption and 4 from
            // BlockSending give 5; a bit set by either control stays set.
            int etcFlag = LogOption.EtcFlag | BlockSending.EtcFlag;

            Mcsp.McSmtpSUpdate(conn, new Guid(_smtpsId), NetBindPage.IP, (int)serviceReqFlag,
                DnsPage.DnsIP1, DnsPage.DnsIP2, OutboundPage.Apply, OutboundPage.IP, OutboundPage.Port, OutboundPage.AuthId, OutboundPage.Password, etcFlag,
                BlockSending.DomainList, SenderQueuePage.ReturnFromName, SenderQueuePage.ReturnSubject, SenderQueuePage.ReturnMsg, BlockSending.ReturnFromName, BlockSending.ReturnSubject, BlockSending.ReturnMsg);

            Mcsp.McGlobalConfigUpdate(conn, "SmtpsHeloDomain", SenderQueuePage.HeloDomain);
            Mcsp.McGlobalConfigUpdate(conn, "SmtpsTransLogging", LogOption.TransLogging ? "true" : "false");
            Mcsp.McGlobalConfigUpdate(conn, "SmtpsUseTLS", SenderQueuePage.UseTLS ? "true" : "false");

            OptionNotifier.NotifySmtpsOptionChange();
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, string.Format("SMTPS 서버 설정 수정: IP({0})", NetBindPage.IP));

            ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            conn.Close();
        }
    }

}
