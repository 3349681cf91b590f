/*
 * Shows and controls the sending state of one campaign. On first load LoadCampaign stores the
 * campaign number in ViewState["cno"]. The timer, the summary grid and contact post-processing all
 * read that value later, so LoadCampaign must run before them. LoadSendOption and
 * ChangeStatusButton_Click pass the stored or toggled status to InitializeUI, which sets labels,
 * visibility and whether SendQTimer polls. The summary grid folds send-log rows into totals and
 * percentages. The post-processing button marks recipients whose SMTP errors look like unknown
 * users in every address book named in the campaign's target query.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;
using System.Data.SqlClient;
using System.IO;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;

using TORVINIA.Mailer.StgBase;


public partial class Campaign_Send_SendProperties : System.Web.UI.Page
{
    /// <summary>
    /// Read from the request on every load, postbacks included.
    /// </summary>
    protected Guid _campaign;
   
    protected void Page_Load(object sender, EventArgs e)
    {
        _campaign = WebParam.GetGuidParamValue("campaign");

        if (!IsPostBack)
        {
            LoadCampaign();
            LoadSendOption();
        }
    }

    protected void SendQTimer_Tick(object sender, EventArgs e)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            try
            {
                conn.Open();

                // Unboxing throws if LoadCampaign has not stored cno in ViewState.
                LoadDatabaseUsage(conn, (int)ViewState["cno"]);
                EventLogGrid.Rebind();
            }
            finally
            {
                conn.Close();
            }
        }
    }

    protected void ChangeStatusButton_Click(object sender, EventArgs e)
    {
        // A value of -1 means there is no send-option row; then nothing changes and only the delay
        // runs.
        int oldStatus = GetSendOptionStatus(_campaign);
        if (oldStatus != -1)
        {
            Tmsp.SendSvcStatus NewStatus = (Tmsp.SendSvcStatus)oldStatus;

            // Only Start and Stop swap; Wait or Complete pass through unchanged but are still
            // written back.
            if (NewStatus == Tmsp.SendSvcStatus.Start)
                NewStatus = Tmsp.SendSvcStatus.Stop;
            else if (NewStatus == Tmsp.SendSvcStatus.Stop)
                NewStatus = Tmsp.SendSvcStatus.Start;
            Tmsp.SendSvcStatus status = UpdateSendOptionStatus(NewStatus);
            // This is a bit test, so any status sharing a set bit with Stop sends the stop
            // command, after the database already holds the new status.
            if ((status & Tmsp.SendSvcStatus.Stop) > 0)
            {
                ServiceCommand command = new ServiceCommand();
                command.StopCampaignSending(_campaign);
            }
            InitializeUI(NewStatus);
        }

        // The one-second delay runs after every click, even when no status row existed.
        System.Threading.Thread.Sleep(1000);
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        LoadCampaign();
        LoadSendOption();
        EventLogGrid.Rebind();
        SummaryGrid.Rebind();

        System.Threading.Thread.Sleep(1000);
    }

    #region Event Log and DB / Mail Queue

    protected void EventLogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.EventLogSelectById(conn, _campaign);

        EventLogGrid.DataSource = ds;
    }
    #endregion


    #region Send Result Summary

    protected void SummaryGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        int cno = (int)ViewState["cno"];
        DataSet ds = Tmsp.SendLogSelectSummary(conn, cno, SqlDateTime.Null, SqlDateTime.Null);

        int mzSuccCount = 0;
        int mzFailCount = 0;
        int mzFailDns = 0;
        int mzFailTcp = 0;
        int mzFailSmtp = 0;
        int mzReadCount = 0;

        // Each row holds a count for one error type and read flag. Dns, Tcp and Smtp counts add to
        // failures and to their own bucket; any other type counts as success. Read counts are
        // added whatever the error type.
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            Tmsp.SmtpsErrType errtype = (Tmsp.SmtpsErrType)row["sl_errtype"];
            int count = (int)row["sl_count"];

            switch (errtype)
            {
                case Tmsp.SmtpsErrType.Dns:
                    mzFailCount += count;
                    mzFailDns += count;
                    break;
                case Tmsp.SmtpsErrType.Tcp:
                    mzFailCount += count;
                    mzFailTcp += count;
                    break;
                case Tmsp.SmtpsErrType.Smtp:
                    mzFailCount += count;
                    mzFailSmtp += count;
                    break;
                default:
                    mzSuccCount += count;
                    break;
            }

            bool read = (bool)row["sl_read"];
            if (read)
                mzReadCount += count;
        }
        // Each percentage uses its parent as base: success and failure against the total, reads
        // against successes, each failure kind against all failures. For example, 90 successes and
        // 10 failures give 100 sent, and 4 DNS errors are 4 of 10 failures.
        int mzSendCount = mzSuccCount + mzFailCount;

        List<TitleCountRow> arr = new List<TitleCountRow>(10);

        arr.Add(new TitleCountRow("전체 발송", String.Format("{0:N0}", mzSendCount), mzSendCount));
        arr.Add(new TitleCountRow("발송 성공", WebUtils.GetPercentString(mzSendCount, mzSuccCount), mzSuccCount));
        arr.Add(new TitleCountRow("수신 확인", WebUtils.GetPercentString(mzSuccCount, mzReadCount), mzReadCount));
        arr.Add(new TitleCountRow("발송 실패", WebUtils.GetPercentString(mzSendCount, mzFailCount), mzFailCount));
        arr.Add(new TitleCountRow(" - DNS 오류", WebUtils.GetPercentString(mzFailCount, mzFailDns), mzFailDns));
        arr.Add(new TitleCountRow(" - TCP 오류", WebUtils.GetPercentString(mzFailCount, mzFailTcp), mzFailTcp));
        arr.Add(new TitleCountRow(" - SMTP 오류", WebUtils.GetPercentString(mzFailCount, mzFailSmtp), mzFailSmtp));

        SummaryGrid.DataSource = arr;
    }

    protected void SummaryGrid_ItemCreated(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridHeaderItem)
        {
            GridHeaderItem header = e.Item as GridHeaderItem;

            ImageButton reload = new ImageButton();
            reload.ImageUrl = "~/Images/refresh_16.gif";
            // Returning false stops the image button from posting back, so only the client script
            // runs.
            reload.Attributes["onclick"] = "RefreshSummary();return false;";

            header["CountString"].Controls.Add(reload);

            // Registers the new button with the Ajax manager so that it updates SummaryPanel and
            // shows the loading panel.
            RadAjaxManager.AjaxSettings.AddAjaxSetting(reload, SummaryPanel, RadAjaxLoadingPanel1);
        }
    }

    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Every Ajax request to the manager rebinds the summary, whatever its argument.
        SummaryGrid.Rebind();
    }

    #endregion


    protected void PostProcContactButton_Click(object sender, EventArgs e)
    {
        List<Guid> abIds = new List<Guid>();
        // IsTabsMailerAddrBook fills abIds from the target query; when none are found, no contact
        // is changed.
        if (IsTabsMailerAddrBook(abIds))
        {
            int count = 0;
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            SqlTransaction trans = null;
            try
            {
                DataSet ds = Tmsp.SendLogSelectSmtpRcptError(conn, (int)ViewState["cno"]);

                conn.Open();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int errCode = (int)row["sld_errcode"];
                    string errMsg = (string)row["sld_errmsg"];

                    if (IsRcptNoSuchUser(errCode, errMsg))
                    {
                        string rcptAddr = (string)row["sl_to"];

                        // Updates are grouped into batches of 500 matching recipients. At counts
                        // 0, 500, 1000 and so on, the previous transaction commits and a new one
                        // begins. With 1200 matches that gives three commits, the last one after
                        // the loop.
                        if (count % 500 == 0)
                        {
                            if (trans != null)
                                trans.Commit();

                            trans = conn.BeginTransaction();
                        }

                        // The same address is updated in each listed address book, all inside the
                        // current transaction.
                        foreach (Guid abId in abIds)
                        {
                            Tmsp.ContactSubscribeUpdateByEmail(conn, trans, abId, rcptAddr);
                        }
                        // This counts recipients, not updates, and the alert reports it.
                        count++;
                    }
                }

                if (trans != null)
                    trans.Commit();
            }
            finally
            {
                // Closing with a transaction still open rolls it back, so an exception loses only
                // the current batch; earlier batches stay committed.
                conn.Close();
            }

            RadAjaxManager.ResponseScripts.Add(String.Format("alert('{0}개의 메일이 수신 거부로 처리되었습니다.');", count));
        }
        else
            RadAjaxManager.ResponseScripts.Add("alert('탭스 메일러 내부 주소록을 사용하지 않으므로 적용할 수 없습니다.');");
    }

    private void LoadCampaign()
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            try
            {
                conn.Open();

                DataSet ds = Tmsp.CampaignSelectById(conn, _campaign);
                // Rows[0] throws when the campaign id has no row.
                DataRow row = ds.Tables[0].Rows[0];

                CampaignNameLabel.Text = row["c_name"] as string;
                CampaignDescLabel.Text = row["c_name_desc"] as string;
                // The "B" format gives the braced form, which is then upper-cased for display.
                CampaignIDLabel.Text = ((Guid)row["c_id"]).ToString("B").ToUpper();
                CreateTimeLabel.Text = String.Format("{0:F}", row["c_createtime"].ToString());
                Tmsp.CampaignType ctype = (Tmsp.CampaignType)row["c_type"];

                int cno = (int)row["c_no"];

                CampaignNoLabel.Text = cno.ToString();
                LoadDatabaseUsage(conn, cno);

                // Kept in ViewState so that postbacks, timer ticks and grid binds can use them
                // without reloading the campaign.
                ViewState["cno"] = cno;
                ViewState["c_type"] = ctype;

                if (ctype == Tmsp.CampaignType.Secure)
                    HelpLinkButtonControl1.HelpIndex = "server/cp_secure_summary";
            }
            finally
            {
                conn.Close();
            }
        }
    }

    /// <summary>
    /// Called with an open connection from LoadCampaign on first load and from each timer tick.
    /// </summary>
    private void LoadDatabaseUsage(SqlConnection conn, int cno)
    {
        //2021.12.10 확장 용량측정
        long mzReserved, mzData;
        // Returns total usage and fills the reserved and data sizes through out parameters. Data
        // goes to the log label and reserved goes to the send-queue label.
        long mzUsage = Tmsp.UpdateSpaceUsedEx(conn, cno, out mzReserved, out mzData);
        
        int msgQueueLength = GetMsgQueueLength(conn, cno);
        int logQueueLength = GetLogQueueLength(conn, cno);

        DatabaseUsageLabel.Text = WebUtils.GetFormattedFileSize(mzUsage);
        LogUsageLabel.Text = WebUtils.GetFormattedFileSize(mzData); 
        SendQueueUsageLabel.Text = WebUtils.GetFormattedFileSize(mzReserved);
        SendQueueSizeLink.Text = msgQueueLength.ToString();
        SendLogLink.Text = logQueueLength.ToString();

        // The queue file sits under the mailer folder, in a directory named by the braced campaign
        // id.
        string queueFile = String.Format(@"{0}\Campaign\{1}\messages.mqe",
            GlobalConfig.MailerAppFolder, _campaign.ToString("B"));
        try
        {
            FileInfo fi = new FileInfo(queueFile);

            MqeUsageLabel.Text = WebUtils.GetFormattedFileSize(fi.Length);
        }
        catch
        {
            // Any failure reading the file, a missing file included, shows 0KB.
            MqeUsageLabel.Text = "0KB";
        }
    }

    /// <summary>
    /// These substrings are searched for inside the text of a 5xx reply, ignoring case. One hit
    /// marks the recipient as an unknown user.
    /// </summary>
    static string[] _no_such_user_responses = new string[]
    {
        "550 5.1.1", // 국내 도메인
        "550-5.1.1", // 국내 도메인
        "No such user", // 계정 오류
        "User unknown", // 계정 오류
        "mailbox unavailable",
        "No such ID",
        "no mail-box",
        "no mailbox",
        "unknown user",
        "is unknown",
        "is suspended",
        "user unknown",
        "user not found",
        "Mailbox disabled",
        "Mailbox is inactive",
        "NOT allowed to RELAY",
        "Invalid recipient",
        "No inbox",
        "No such account",
        "No such ID",
        "RDENY"
    };

    // 해당 유저 없음에 대한 일반적인 메일 서버의 응답 메시지
    private bool IsRcptNoSuchUser(int errCode, string errDesc)
    {
        bool isNoSuchUser = false;

        // Only 5xx codes are tested: code 550 with text containing "User Unknown" matches, while
        // 450 with the same text does not.
        if (errCode >= 500 && errCode <= 599)
        {
            foreach (string yes in _no_such_user_responses)
            {
                if (errDesc.IndexOf(yes, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    isNoSuchUser = true;
                    break;
                }
            }
        }

        return isNoSuchUser;
    }

    private void LoadSendOption()
    {
        // Rows[0] requires a send-option row and throws when it is missing.
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
            DataRow row = ds.Tables[0].Rows[0];

            InitializeUI((Tmsp.SendSvcStatus)row["so_status"]);
        }
    }

    private int GetSendOptionStatus(Guid campaign)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            // Returns the raw so_status, or -1 when no row exists.
            DataSet ds = Tmsp.SendOptionSelectById(conn, campaign);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                return (int)row["so_status"];
            }
        }

        return -1;
    }

    private Tmsp.SendSvcStatus UpdateSendOptionStatus(Tmsp.SendSvcStatus status)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            // No transaction is passed; the status is written as is and returned unchanged.
            Tmsp.SendOptionUpdateStatus(conn, null, _campaign, (int)status);
        }
        finally
        {
            conn.Close();
        }

        return status;
    }

    private int GetMsgQueueLength(SqlConnection conn, int cno)
    {
        DataSet ds = Tmsp.SendQueueLength(conn, cno);

        // An empty result reports a queue length of 0.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];

            return (int)row["sq_size"];
        }

        return 0;
    }

    private int GetLogQueueLength(SqlConnection conn, int cno)
    {
        SqlInt32 count;

        Tmsp.SendLogGetTotalCount(conn, null, cno, out count);
        // A NULL total is reported as 0.
        if (!count.IsNull)
            return count.Value;

        return 0;
    }

    private int GetCampaignNo(SqlConnection conn, Guid campaign)
    {
        // Rows[0] throws when the campaign id has no row.
        DataSet ds = Tmsp.CampaignSelectById(conn, campaign);
        DataRow row = ds.Tables[0].Rows[0];

        return (int)row["c_no"];
    }

    private void InitializeUI(Tmsp.SendSvcStatus status)
    {
        // Each case sets only its own controls; a status outside these four leaves the controls as
        // they are.
        switch (status)
        {
            case Tmsp.SendSvcStatus.Wait:
                StatusLabel.Text = "발송 대기";

                ChangeStatusButtonDiv.Visible = false;
                NoticePanel.Visible = true;
                // The notice link carries the campaign id so the targeting page opens this
                // campaign.
                MoveToTargetingLink.PostBackUrl = "Targeting.aspx?campaign=" + _campaign;
                break;

            case Tmsp.SendSvcStatus.Start:
                StatusLabel.Text = "발송 시작";

                ChangeStatusButton.Text = "발송 중단";

                // Only a running send keeps the timer polling queue and storage figures.
                SendQTimer.Enabled = true;
                break;

            case Tmsp.SendSvcStatus.Stop:
                StatusLabel.Text = "발송 중단";
                ChangeStatusButton.Text = "발송 시작";

                SendQTimer.Enabled = false;
                break;

            case Tmsp.SendSvcStatus.Complete:
                StatusLabel.Text = "발송 완료";
                ChangeStatusButton.Text = "발송 완료";

                ChangeStatusButtonDiv.Visible = false;
                SendQTimer.Enabled = false;

                List<Guid> abIds = new List<Guid>();
                // The post-processing button appears only for completed sends whose target query
                // names at least one address book.
                if (IsTabsMailerAddrBook(abIds))
                    PostProcContactButtonDiv.Visible = true;

                break;
        }
    }

    protected string GetEventType(int type)
    {
        string text = "";
        // Event types other than these three give an empty string.
        switch ((Tmsp.EventLogType)type)
        {
            case Tmsp.EventLogType.Information:
                text = "정보";
                break;
            case Tmsp.EventLogType.Caution:
                text = "경고";
                break;
            case Tmsp.EventLogType.Error:
                text = "오류";
                break;
        }

        return text;
    }

    /**
     * 사용하는 AB 정보 가져오기.
     */
    private bool IsTabsMailerAddrBook(List<Guid> abIds)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignTargetSelectById(conn, _campaign);
        // There must be exactly one target row; zero or several leave the list as passed.
        if (ds.Tables[0].Rows.Count == 1) {
            DataRow row = ds.Tables[0].Rows[0];
            string query = (string)row["ct_query"];

            // Captures the single-quoted value that follows ab_id= anywhere in the query, ignoring
            // case; every match is visited.
            string pattern = @"ab_id=\x27([\w-\x28\x29]+)\x27";
            Regex rg = new Regex(pattern, RegexOptions.IgnoreCase);

            Match match = rg.Match(query);
            while (match.Success)
            {
                string ab_id = match.Groups[1].Value;

                try
                {
                    // A value that does not parse as a Guid is skipped; duplicates are kept.
                    abIds.Add(new Guid(ab_id));
                }
                catch
                {
                }

                match = match.NextMatch();
            }
        }

        // Ids already in the passed list also count toward true.
        return abIds.Count > 0;
    }
}
