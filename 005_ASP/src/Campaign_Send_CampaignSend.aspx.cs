/*
 * Final step of the campaign editor: it shows and saves the tracking, test-address, scheduling and
 * DKIM settings of one campaign. On send it also rewrites the links in the stored HTML body to
 * pass through the click-tracking page, then marks the send options as started. The first load
 * reads the target row and the send options into the controls. It also keeps in view state whether
 * the campaign is of the secure type, so later postbacks and PreRender know which tab and previous
 * page apply. Test, previous and save all persist through SaveSettings, while sending uses one
 * larger transaction.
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

public partial class Campaign_Send_CampaignSend : System.Web.UI.Page {
    /// <summary>
    /// Bit in so_flag that marks a scheduled send; a stored flag of 9 gives 9 &amp; 8 = 8, so the
    /// schedule radio is chosen.
    /// </summary>
    private const int ScheduledSendFlag = 8;

    protected Guid _campaign;
    protected bool _isSecureMail;

    protected void Page_Load(object sender, EventArgs e) {
        _campaign = WebParam.GetGuidParamValue("campaign");
        // Controls are filled only on the first load, so a postback keeps what the user entered.
        if (!IsPostBack) {
            // The list must be filled before SetDkimOptions, which selects an item from it.
            LoadDkimList();
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString)) {
                DataSet ds = Tmsp.CampaignTargetSelectById(conn, _campaign);
                DataRow row = ds.Tables[0].Rows[0];
                UseTraceCheckBox.Checked = (int)row["ct_trace"] != 0;
                TraceURLTextBox.Text = row["ct_trace_url"] as string;
                TestToAddrTextBox.Text = row["ct_test_toaddr"] as string;

                Tmsp.SendOptionFlag flag;
                DateTime schedule;
                Guid dkimId;
                GetSendOption(out flag, out schedule, out dkimId);
                if (((int)flag & ScheduledSendFlag) > 0) {
                    SendType2Radio.Checked = true;
                    ScheduleDateTimePicker.SelectedDate = schedule;
                } else {
                    SendType1Radio.Checked = true;
                }
                SetDkimOptions(flag, dkimId);

                ds = Tmsp.CampaignSelectById(conn, _campaign);
                row = ds.Tables[0].Rows[0];
                Tmsp.CampaignType campaignType = (Tmsp.CampaignType)row["c_type"];
                if (campaignType == Tmsp.CampaignType.Secure) _isSecureMail = true;
                // Kept in view state because the campaign row is read only on the first load.
                ViewState["_isSecureMail"] = _isSecureMail;
            }
        } else {
            _isSecureMail = (bool)ViewState["_isSecureMail"];
        }
    }

    protected void Page_PreRender(object sender, EventArgs e) {
        string query = "?campaign=" + _campaign;
        TargetingTabStrip.Tabs[0].NavigateUrl = "DataSource.aspx" + query;
        TargetingTabStrip.Tabs[1].NavigateUrl = "MailMessage.aspx" + query;
        TargetingTabStrip.Tabs[2].NavigateUrl = "MailMessage2.aspx" + query;
        TargetingTabStrip.Tabs[3].NavigateUrl = "MailMessageLink.aspx" + query;
        TargetingTabStrip.Tabs[4].NavigateUrl = "SecureMail.aspx" + query;
        TargetingTabStrip.Tabs[5].NavigateUrl = "CampaignSend.aspx" + query;
        // For secure campaigns the secure-mail tab is shown and the client-side handler on the
        // previous button is left unset.
        if (_isSecureMail) {
            TargetingTabStrip.Tabs[4].Visible = true;
            return;
        }
        PrevButton.OnClientClick = "return PrevButtonClientClick()";
    }

    protected void TestSendButton_Click(object sender, EventArgs e) {
        SaveSettings();
        RadAjaxManager.ResponseScripts.Add("TestSend()");
    }

    protected void PrevButton_Click(object sender, EventArgs e) {
        SaveSettings();
        if (_isSecureMail) {
            Response.Redirect("SecureMail.aspx?campaign=" + _campaign.ToString());
            return;
        }
        Response.Redirect("MailMessageLink.aspx?campaign=" + _campaign.ToString());
    }

    protected void SaveButton_Click(object sender, EventArgs e) {
        SaveSettings();
        Response.Redirect("SendProperties.aspx?campaign=" + _campaign);
    }

    protected void SendButton_Click(object sender, EventArgs e) {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        try {
            DataSet ds = Tmsp.CampaignTargetSelectById(conn, _campaign);
            DataRow row = ds.Tables[0].Rows[0];
            string htmlBody = row["ct_htmlbody"] as string;
            // Builds the tracking base URL. A read-tracking handler path is turned into the click
            // page; if the result names the click page, the campaign id is appended as its query.
            // Otherwise the current request URL is used, with this page's path swapped for the
            // click page.
            string traceUrl = TraceURLTextBox.Text.Trim().Replace("/Trace/MailRead.ashx", "/Trace/LinkClick.aspx");
            if (traceUrl.Contains("LinkClick.aspx"))
                traceUrl = traceUrl + "?campaign=" + _campaign.ToString();
            else
                traceUrl = Request.Url.ToString().Replace("/Campaign/Send/CampaignSend.aspx", "/Trace/LinkClick.aspx");

            ds = Tmsp.CampaignLinkSelectByCid(conn, _campaign);
            // Every occurrence of each link's destination URL in the body is replaced with a
            // quoted tracking URL carrying the msgid placeholder and the link id. For a base of
            // ".../LinkClick.aspx?campaign=X" and link id 5 this gives
            // "\".../LinkClick.aspx?campaign=X&msgid=#msgid#&link=5\"".
            foreach (DataRow linkRow in ds.Tables[0].Rows) {
                string destUrl = linkRow["cl_destUrl"] as string;
                string linkUrl = string.Format("{0}&msgid=#msgid#&link={1}", traceUrl, linkRow["cl_id"].ToString());
                htmlBody = htmlBody.Replace(destUrl, string.Format("\"{0}\"", linkUrl));
            }

            conn.Open();
            // The final body, the settings, the send options and the Start status commit together,
            // so a failure in any step writes none of them.
            tran = conn.BeginTransaction();
            Tmsp.CampaignTargetFinalHtmlBodyUpdate(conn, tran, _campaign, htmlBody);
            Tmsp.CampaignTargetSendUpdate(conn, tran, _campaign, UseTraceCheckBox.Checked ? 1 : 0, TraceURLTextBox.Text, TestToAddrTextBox.Text);
            SaveSendOption(conn, tran);
            Tmsp.SendOptionUpdateStatus(conn, tran, _campaign, (int)Tmsp.SendSvcStatus.Start);
            tran.Commit();
        } catch {
            // Rolls back only if the transaction was begun; the exception is rethrown, so the
            // redirect never runs after a failure.
            if (tran != null) tran.Rollback();
            throw;
        } finally {
            conn.Close();
        }
        Response.Redirect("SendProperties.aspx?campaign=" + _campaign);
    }

    /// <summary>
    /// Reads the campaign's single send-option row; a null dk_id becomes Guid.Empty, which matches
    /// the value of the first DKIM list entry.
    /// </summary>
    private void GetSendOption(out Tmsp.SendOptionFlag flag, out DateTime schedule, out System.Guid dkimId) {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString)) {
            DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
            DataRow row = ds.Tables[0].Rows[0];
            flag = (Tmsp.SendOptionFlag)row["so_flag"];
            schedule = (DateTime)row["so_schedule"];
            dkimId = row["dk_id"] is DBNull ? Guid.Empty : (Guid)row["dk_id"];
        }
    }

    private void SaveSendOption(SqlConnection conn, SqlTransaction tran) {
        // An immediate send clears bit 8; a scheduled send sets it and stores the picked date, or
        // a fixed default DateTime when the picker is empty.
        if (SendType1Radio.Checked) {
            Tmsp.SendOptionUpdateUnSetFlag(conn, tran, _campaign, ScheduledSendFlag);
        } else {
            Tmsp.SendOptionUpdateSetFlag(conn, tran, _campaign, ScheduledSendFlag);
            DateTime? selectedDate = ScheduleDateTimePicker.SelectedDate;
            Tmsp.SendOptionUpdateSchedule(conn, tran, _campaign, selectedDate.HasValue ? selectedDate.Value : new DateTime(1899, 12, 30));
        }
        if (DkimCheckBox.Checked)
            Tmsp.SendOptionUpdateSetFlag(conn, tran, _campaign, (int)Tmsp.SendOptionFlag.UseDkim);
        else
            Tmsp.SendOptionUpdateUnSetFlag(conn, tran, _campaign, (int)Tmsp.SendOptionFlag.UseDkim);
        // The selected list value is stored as the DKIM id even when the checkbox is off; choosing
        // the first entry stores Guid.Empty.
        Tmsp.SendOptionUpdateDkim(conn, tran, _campaign, new Guid(DkimList.SelectedValue));
    }

    private void LoadDkimList() {
        // The first entry carries Guid.Empty as its value and stands for no DKIM key.
        DkimList.Items.Add(new ListItem("사용하지 않음", Guid.Empty.ToString()));
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString)) {
            DataSet ds = Tmsp.DkimOptionSelectAll(conn);
            foreach (DataRow row in ds.Tables[0].Rows) {
                // Each item shows selector._domainkey.domain, the DNS name under which a DKIM
                // public key is published, with the key's id as its value.
                string text = string.Format("{0}._domainkey.{1}", (string)row["dk_selector"], (string)row["dk_domain"]);
                Guid dkimId = (Guid)row["dk_id"];
                ListItem item = new ListItem(text, dkimId.ToString());
                DkimList.Items.Add(item);
            }
        }
    }

    private void SetDkimOptions(Tmsp.SendOptionFlag sendOptionFlag, System.Guid dkimId) {
        // The checkbox follows the UseDkim bit. The item whose value equals the id is selected,
        // and if none matches, the list keeps its default selection.
        DkimCheckBox.Checked = ((int)sendOptionFlag & (int)Tmsp.SendOptionFlag.UseDkim) > 0;
        foreach (ListItem item in DkimList.Items) {
            if (item.Value == dkimId.ToString()) {
                item.Selected = true;
                break;
            }
        }
    }

    /// <summary>
    /// Saves the trace, test-address and send-option settings in one transaction without touching
    /// the HTML body or the send status; errors propagate after rollback.
    /// </summary>
    private void SaveSettings() {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        try {
            conn.Open();
            tran = conn.BeginTransaction();
            Tmsp.CampaignTargetSendUpdate(conn, tran, _campaign, UseTraceCheckBox.Checked ? 1 : 0, TraceURLTextBox.Text, TestToAddrTextBox.Text);
            SaveSendOption(conn, tran);
            tran.Commit();
        } catch {
            if (tran != null) tran.Rollback();
            throw;
        } finally {
            conn.Close();
        }
    }
}
