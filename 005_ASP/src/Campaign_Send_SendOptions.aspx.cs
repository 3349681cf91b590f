/*
 * Edits the advanced send options of one campaign through several child controls. On the first
 * load it fills them from the send-option and campaign rows, and Apply writes the campaign name,
 * description and send options back in one transaction. The two GetSendOptionFlag overloads unpack
 * the feature switches from the integer so_flag bitmask and pack them back into it. After a
 * successful write the sending service is told to stop sending this campaign, and an alert reports
 * the outcome.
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
using TORVINIA.Mailer.StgBase;
using Telerik.Web.UI;

public partial class Campaign_Send_SendOptions : System.Web.UI.Page {
    private Guid _campaign;

    protected void Page_Load(object sender, EventArgs e) {
        _campaign = WebParam.GetGuidParamValue("campaign");
        if (!IsPostBack) LoadSendOption();
    }
    protected void ApplyButton_Click(object sender, EventArgs e) {
        bool updated = UpdateCampaignNSendOption();
        if (updated) {
            ServiceCommand serviceCommand = new ServiceCommand();
            serviceCommand.StopCampaignSending(_campaign);
        }
        // The one-second pause happens whether or not the update succeeded, before the result
        // alert is queued.
        System.Threading.Thread.Sleep(1000);
        if (updated) RadAjaxManager1.ResponseScripts.Add("alert('변경된 값이 적용되었습니다.');");
        else RadAjaxManager1.ResponseScripts.Add("alert('변경된 값을 적용하지 못했습니다.');");
    }
    private void LoadSendOption() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try {
            conn.Open();
            DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
            DataRow row = ds.Tables[0].Rows[0];
            int flag = (int)row["so_flag"];
            CampaignConfigPage.Campaign = (Guid)row["c_id"];
            HeloDomainPage.Name = row["so_helo_domain"] as string;
            RetryPage.MaxSend = (int)row["so_max_send"];
            RetryPage.RetryInterval = (int)row["so_retry_intv"];
            OutboundPage.Apply = GetSendOptionFlag(flag, Tmsp.SendOptionFlag.UseOutbound);
            OutboundPage.Server = row["so_out_server"] as string;
            OutboundPage.Port = (int)row["so_out_port"];
            OutboundPage.AuthId = row["so_out_authuser"] as string;
            OutboundPage.Password = row["so_out_authpwd"] as string;
            DkimPage.Apply = GetSendOptionFlag(flag, Tmsp.SendOptionFlag.UseDkim);
            DkimPage.DkimID = row["dk_id"] is DBNull ? Guid.Empty : (Guid)row["dk_id"];
            EtcPage.CampaignType = Tmsp.CampaignType.Send;
            EtcPage.DomainConn = GetSendOptionFlag(flag, Tmsp.SendOptionFlag.UseConnLimit);
            EtcPage.DomainTimeout = GetSendOptionFlag(flag, Tmsp.SendOptionFlag.UseTimeout);
            EtcPage.UseMultiSend = GetSendOptionFlag(flag, Tmsp.SendOptionFlag.UseMultiSend);
            // Apply keeps its state from the markup unless the service status is Wait; only then
            // is it enabled and the notice hidden.
            if ((Tmsp.SendSvcStatus)row["so_status"] == Tmsp.SendSvcStatus.Wait) {
                ApplyButton.Enabled = true;
                NoticeLabel.Visible = false;
            }

            ds = Tmsp.CampaignSelectById(conn, _campaign);
            row = ds.Tables[0].Rows[0];
            Tmsp.CampaignType campaignType = (Tmsp.CampaignType)row["c_type"];
            // Secure campaigns get a different help page; other types keep the default one.
            if (campaignType == Tmsp.CampaignType.Secure) HelpLinkButtonControl1.HelpIndex = "server/cp_secure_sendoption";
        } finally {
            conn.Close();
        }
    }
    /// <summary>
    /// Tests a single bit: with a flag of 6 and a feature bit of 2, 6 &amp; 2 = 2, which gives
    /// true.
    /// </summary>
    private bool GetSendOptionFlag(int flag, Tmsp.SendOptionFlag soFlag) { return (flag & (int)soFlag) > 0; }
    /// <summary>
    /// Builds the mask from zero using only the five child-control switches, so this method never
    /// sets any other bit.
    /// </summary>
    private int GetSendOptionFlag() {
        int flag = 0;
        if (OutboundPage.Apply) flag |= (int)Tmsp.SendOptionFlag.UseOutbound;
        if (DkimPage.Apply) flag |= (int)Tmsp.SendOptionFlag.UseDkim;
        if (EtcPage.DomainConn) flag |= (int)Tmsp.SendOptionFlag.UseConnLimit;
        if (EtcPage.DomainTimeout) flag |= (int)Tmsp.SendOptionFlag.UseTimeout;
        if (EtcPage.UseMultiSend) flag |= (int)Tmsp.SendOptionFlag.UseMultiSend;
        return flag;
    }
    private bool UpdateCampaignNSendOption() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        bool result = false;
        try {
            conn.Open();
            string password = "";
            // An empty password box means keep the stored password, which is read back before the
            // transaction opens; saving without retyping therefore does not overwrite it with an
            // empty value.
            if (OutboundPage.Password != "") {
                password = OutboundPage.Password;
            } else {
                DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
                password = ds.Tables[0].Rows[0]["so_out_authpwd"] as string;
            }
            // The campaign and send-option updates commit together; any failure rolls back and
            // returns false instead of throwing.
            tran = conn.BeginTransaction();
            Tmsp.CampaignUpdate(conn, tran, _campaign, CampaignConfigPage.Name, CampaignConfigPage.Description);
            Tmsp.SendOptionUpdate(conn, tran, _campaign, RetryPage.MaxSend, RetryPage.RetryInterval, GetSendOptionFlag(), HeloDomainPage.Name, OutboundPage.Server, OutboundPage.Port, OutboundPage.AuthId, password, DkimPage.DkimID);
            tran.Commit();
            result = true;
        } catch {
            if (tran != null) tran.Rollback();
        } finally {
            conn.Close();
        }
        return result;
    }
}
