/*
 * Totals the send log of one campaign by outcome and shows the totals as grid rows with
 * percentages and as a three-part chart. On the first request the campaign number and type are
 * loaded and kept in ViewState for postbacks. Each grid rebind reruns the summary query and
 * redraws the chart. Only Relay campaigns can limit the totals to a date range; Send campaigns
 * always cover the whole log.
 */
namespace ASP {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Drawing;
    using System.Web;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    using Telerik.Web.UI;
    using Telerik.Charting;
    using TORVINIA.Mailer.StgBase;
    using static TORVINIA.Mailer.StgBase.Tmsp;

    public class Campaign_Report_Summary : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        protected ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        protected DefaultProfile Profile {
            get {
                return ((DefaultProfile)(this.Context.Profile));
            }
        }

        private Guid _campaignId;
        protected int _campaignNo;
        private CampaignType _campaignType;

        protected ScriptManager MainScriptManager;
        protected System.Web.UI.WebControls.Image Image1;
        protected Label CampaignLabel;
        protected Panel FilterPanel;
        protected LinkButton RefreshButton;
        protected HyperLink ReportLink;
        protected RadDatePicker BeginDatePicker;
        protected RadDatePicker EndDatePicker;
        protected CheckBox NoRangeCheckBox;
        protected Button ApplyButton;
        protected RadGrid SummaryGrid;
        protected RadChart SummaryChart;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e) {
            _campaignId = WebParam.GetGuidParamValue("campaign");
            if (!IsPostBack) {
				LoadCampaign();
                InitializeUI();
            }
            else {
                LoadCampaignFromViewState();
            }
        }
		
		protected void ApplyButton_Click(object sender, EventArgs e)
		{
			SummaryGrid.Rebind();
		}
		
		protected void RefreshButton_Click(object sender, EventArgs e)
		{
			SummaryGrid.Rebind();
		}

        protected void SummaryGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds;
            // The range rule matches the error list page. An empty picker means today, and the
            // upper bound is midnight after the end day.
            if (_campaignType == CampaignType.Relay && !NoRangeCheckBox.Checked) {
                DateTime begin = BeginDatePicker.SelectedDate == null ? DateTime.Today : BeginDatePicker.SelectedDate.GetValueOrDefault();
                DateTime end = EndDatePicker.SelectedDate == null ? DateTime.Today : EndDatePicker.SelectedDate.GetValueOrDefault();
                ds = Tmsp.SendLogSelectSummary(conn, _campaignNo, begin, end.AddDays(1));
            }
            else {
                ds = Tmsp.SendLogSelectSummary(conn, _campaignNo, SqlDateTime.Null, SqlDateTime.Null);
            }

            int okCount = 0;
            int failCount = 0;
            int readCount = 0;
            int dnsCount = 0;
            int tcpCount = 0;
            int smtpCount = 0;
            // Each row carries an error type, a read flag and a count. Dns, Tcp and Smtp counts go
            // to failCount and to their own total. Every other type, including System, goes to
            // okCount.
            foreach (DataRow row in ds.Tables[0].Rows) {
                SmtpsErrType errType = (SmtpsErrType)row["sl_errtype"];
                int sendCount = (int)row["sl_count"];
                switch (errType) {
                    case SmtpsErrType.Dns:
                    failCount += sendCount;
                    dnsCount += sendCount;
                    break;
                    
                    case SmtpsErrType.Tcp:
                    failCount += sendCount;
                    tcpCount += sendCount;
                    break;
                    
                    case SmtpsErrType.Smtp:
                    failCount += sendCount;
                    smtpCount += sendCount;
                    break;
                    
                    default:
                    okCount += sendCount;
                    break;
                }
                // The read count grows for any row flagged read, whatever its error type.
                if ((bool)row["sl_read"]) readCount += sendCount;
            }

            // For example, rows with ok 90 (30 read), Dns 4 and Smtp 6 give total 100, fail 10, ok
            // 90 and read 30.
            int totalCount = okCount + failCount;
            // DrawChart reads these rows by position, so the order must stay as it is: 1 =
            // success, 2 = read, 3 = failure. Success and failure are shown against the total,
            // reads against successes, and each error type against failures.
            List<TitleCountRow> objs = new List<TitleCountRow>(10);
            objs.Add(new TitleCountRow("전체 발송", string.Format("{0:N0}", totalCount), totalCount));
            objs.Add(new TitleCountRow("발송 성공", WebUtils.GetPercentString(totalCount, okCount), okCount));
            objs.Add(new TitleCountRow("수신 확인", WebUtils.GetPercentString(okCount, readCount), readCount));
            objs.Add(new TitleCountRow("발송 실패", WebUtils.GetPercentString(totalCount, failCount), failCount));
            objs.Add(new TitleCountRow("DNS 오류", WebUtils.GetPercentString(failCount, dnsCount), dnsCount));
            objs.Add(new TitleCountRow("TCP 오류", WebUtils.GetPercentString(failCount, tcpCount), tcpCount));
            objs.Add(new TitleCountRow("SMTP 오류", WebUtils.GetPercentString(failCount, smtpCount), smtpCount));
            SummaryGrid.DataSource = objs;

            DrawChart(objs);
        }

        /// <summary>
        /// The chart has three parts. With the example totals these are read 30, successful but
        /// unread 90 − 30 = 60, and failed 10. The failed part is colored orange red to orange.
        /// </summary>
        private void DrawChart(List<TitleCountRow> list) {
            ChartSeries series = SummaryChart.Series[0];

            ChartSeriesItem itemRead = new ChartSeriesItem(list[2].Count, "발송성공/수신확인: #Y (#%)");

            ChartSeriesItem itemUnread = new ChartSeriesItem((list[1].Count - list[2].Count), "발송성공/수신미확인: #Y (#%)");

            ChartSeriesItem itemFailed = new ChartSeriesItem(list[3].Count, "발송실패: #Y (#%)");
            itemFailed.Appearance.FillStyle.MainColor = Color.OrangeRed;
            itemFailed.Appearance.FillStyle.SecondColor = Color.Orange;

            series.AddItem(itemRead);
            series.AddItem(itemUnread);
            series.AddItem(itemFailed);
        }

        /// <summary>
        /// The fields and ViewState are set only when exactly one campaign row comes back.
        /// </summary>
        private void LoadCampaign() {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);
            if (ds.Tables[0].Rows.Count == 1) {
                DataRow row = ds.Tables[0].Rows[0];
                _campaignId = (Guid)row["c_id"];
                _campaignNo = (int)row["c_no"];
                _campaignType = (CampaignType)row["c_type"];
                CampaignLabel.Text = (string)row["c_name"];

                ViewState["_campaignNo"] = _campaignNo;
                ViewState["_campaignType"] = _campaignType;
            }
        }

        private void LoadCampaignFromViewState() {
            _campaignNo = (int)ViewState["_campaignNo"];
            _campaignType = (CampaignType)ViewState["_campaignType"];
        }

        /// <summary>
        /// The range defaults to the last seven days. Send campaigns hide the filter panel and
        /// check the no-range box, so their totals never use the range. Relay campaigns start with
        /// the range on.
        /// </summary>
        private void InitializeUI() {
			BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
			EndDatePicker.SelectedDate = DateTime.Today;
			
            if (_campaignType == CampaignType.Send) {
                FilterPanel.Visible = false;
                ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
                NoRangeCheckBox.Checked = true;
            }
            else {
                ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
                NoRangeCheckBox.Enabled = true;
                NoRangeCheckBox.Checked = false;
            }
        }
    }
}
