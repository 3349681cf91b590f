using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Services;
using TORVINIA.Mailer.StgBase;
using System.Data;

/// <summary>
/// 캠페인 시간 별 결과 현황
/// </summary>
public partial class Campaign_Report_SendPerHour : System.Web.UI.Page
{
    /// <summary>
    /// 캠페인 ID
    /// </summary>
    private Guid _campaignId;
    /// <summary>
    /// 캠페인 NO
    /// </summary>
    protected int _campaignNo;
    /// <summary>
    /// 캠페인 타입
    /// </summary>
    private Tmsp.CampaignType _campaignType;
    /// <summary>
    /// 페이지가 로드될 때 발생하는 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The id is read again from the query string on each request; only number and type survive
        // in ViewState.
        _campaignId = WebParam.GetGuidParamValue("campaign");
        if (!IsPostBack)
        {
            LoadCampaign();
            InitializeUI();
        }
        else
        {
            // A postback relies on LoadCampaign having stored number and type in ViewState on the
            // first request.
            LoadCampaignFromViewState();
        }
    }
    /// <summary>
    /// Grid NeedDataSource 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="source">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void HourGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds;
        // Only Relay campaigns with the check box cleared are date filtered.
        if (_campaignType == Tmsp.CampaignType.Relay && !NoRangeCheckBox.Checked)
        {
            DateTime beginDate = (BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Today);
            DateTime endDate = (EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Today);
            // Adding one day to the end includes the whole end day.
            ds = Tmsp.SendLogSelectByHour(conn, _campaignNo, beginDate, endDate.AddDays(1));
        }
        else
        {
            ds = Tmsp.SendLogSelectByHour(conn, _campaignNo, SqlDateTime.Null, SqlDateTime.Null);
        }
        // Slots 0 to 23 are hours and slot 24 is the total; DrawChart depends on that layout.
        List<RecordRow> list = new List<RecordRow>(24);
        for (int ndx = 0; ndx < 24; ndx++)
        {
            // Each label spans one hour, e.g. ndx 9 gives "9 ~ 10".
            string hour = string.Format("{0} ~ {1}", ndx, (ndx + 1));
            list.Add(new RecordRow(hour));
        }
        list.Add(new RecordRow("합계"));
        RecordRow sumrecord = list[24];
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            // sl_hh is stored as a byte and used directly as the index, so a value above 24
            // throws, and 24 would add into the total row.
            int hour = (byte)dr["sl_hh"];
            Tmsp.SmtpsErrType errtype = (Tmsp.SmtpsErrType)dr["sl_errtype"];
            int count = (int)dr["sl_count"];
            RecordRow record = list[hour];
            // Dns, Tcp and Smtp count as failures with their own sub-count; every other type,
            // including System, is counted as a success.
            switch (errtype)
            {
                case Tmsp.SmtpsErrType.Dns:
                    {
                        record.FailCount += count;
                        record.DnsErrorCount += count;
                        sumrecord.FailCount += count;
                        sumrecord.DnsErrorCount += count;
                        break;
                    }
                case Tmsp.SmtpsErrType.Tcp:
                    {
                        record.FailCount += count;
                        record.TcpErrorCount += count;
                        sumrecord.FailCount += count;
                        sumrecord.TcpErrorCount += count;
                        break;
                    }
                case Tmsp.SmtpsErrType.Smtp:
                    {
                        record.FailCount += count;
                        record.SmtpErrorCount += count;
                        sumrecord.FailCount += count;
                        sumrecord.SmtpErrorCount += count;
                        break;
                    }
                default:
                    {
                        record.SuccessCount += count;
                        sumrecord.SuccessCount += count;
                        break;
                    }
            }
            // Reads are counted whatever the error type of the row, so a failed row flagged as
            // read still adds to ReadCount.
            if ((bool)dr["sl_read"])
            {
                record.ReadCount += count;
                sumrecord.ReadCount += count;
            }
        }
        HourGrid.DataSource = list;
        DrawChart(list);
    }
    /// <summary>
    /// Apply 버튼 클릭 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        HourGrid.Rebind();
    }
    /// <summary>
    /// Refresh 버튼 클릭 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        HourGrid.Rebind();
    }
    /// <summary>
    /// 열람율을 포맷팅하여 가져옵니다.
    /// </summary>
    /// <param name="successCount">성공 개수</param>
    /// <param name="readCount">열람 개수</param>
    /// <returns>포맷팅된 열람율</returns>
    protected string GetReadCount(int successCount, int readCount)
    {
        // Zero successes gives a fixed string rather than dividing by zero.
        if (successCount == 0) return "0 (0.00%)";
        // E.g. 30 reads of 120 successes gives "30(25.00 %)" in percent format for the current
        // culture.
        return String.Format("{0:N0}({1:p})", readCount, ((double)readCount / (double)successCount));
    }
    /// <summary>
    /// 캠페인 정보를 로드합니다.
    /// </summary>
    private void LoadCampaign()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);
        // Anything but exactly one row leaves ViewState empty and makes the next postback's casts
        // fail.
        if (ds.Tables[0].Rows.Count == 1)
        {
            System.Data.DataRow dr = ds.Tables[0].Rows[0];
            _campaignId = (Guid)dr["c_id"];
            _campaignNo = (int)dr["c_no"];
            _campaignType = (Tmsp.CampaignType)dr["c_type"];
            CampaignLabel.Text = (string)dr["c_name"];
            ViewState["_campaignNo"] = _campaignNo;
            ViewState["_campaignType"] = _campaignType;
        }
    }
    /// <summary>
    /// 캠페인 정보를 로드합니다.
    /// </summary>
    private void LoadCampaignFromViewState()
    {
        _campaignNo = (int)ViewState["_campaignNo"];
        _campaignType = (Tmsp.CampaignType)ViewState["_campaignType"];
    }
    /// <summary>
    /// UI를 초기화 합니다.
    /// </summary>
    private void InitializeUI()
    {
        BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
        EndDatePicker.SelectedDate = DateTime.Today;
        if (_campaignType == Tmsp.CampaignType.Send)
        {
            // Send campaigns hide the date filter and start checked, so their queries always run
            // unfiltered.
            FilterPanel.Visible = false;
            ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
            NoRangeCheckBox.Checked = true;
        }
        else
        {
            ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
            NoRangeCheckBox.Enabled = true;
            NoRangeCheckBox.Checked = false;
        }
    }
    /// <summary>
    /// 차트를 그립니다.
    /// </summary>
    /// <param name="list">레코드 행 리스트</param>
    private void DrawChart(List<RecordRow> list)
    {
        // With no results at all the Y axis is fixed at 0 to 100 in steps of 10, since auto scale
        // has no data to size from.
        if (list[24].SuccessCount == 0 && list[24].FailCount == 0)
        {
            HourChart.PlotArea.YAxis.AutoScale = false;
            HourChart.PlotArea.YAxis.MinValue = 0;
            HourChart.PlotArea.YAxis.MaxValue = 100;
            HourChart.PlotArea.YAxis.Step = 10;
        }
        HourChart.PlotArea.XAxis.AutoScale = false;
        // One X label per hour, matching the 24 points added below; the total row is never
        // plotted.
        for(int ndx = 0; ndx < 24; ndx++) HourChart.PlotArea.XAxis.AddItem(ndx.ToString());
        // The chart must define at least three series in this order: fail, success, read.
        Telerik.Charting.ChartSeries failSeries = HourChart.Series[0];
        Telerik.Charting.ChartSeries successSeries = HourChart.Series[1];
        Telerik.Charting.ChartSeries readSeries = HourChart.Series[2];
        for (int index = 0; index < 24; index++)
        {
            RecordRow record = list[index];
            failSeries.AddItem((double)record.FailCount);
            successSeries.AddItem((double)record.SuccessCount);
            readSeries.AddItem((double)record.ReadCount);
        }
    }
    /// <summary>
    /// 레코드 행 클래스 입니다.
    /// </summary>
    protected class RecordRow
    {
        /// <summary>
        /// 생성자 입니다.
        /// </summary>
        /// <param name="hour">시간</param>
        public RecordRow(string hour)
        {
            _hour = hour;
            _successCount = 0;
            _failCount = 0;
            _dnsErrorCount = 0;
            _tcpErrorCount = 0;
            _smtpErrorCount = 0;
        }
        /// <summary>
        /// 시간
        /// </summary>
        private string _hour;
        /// <summary>
        /// 시간 프로퍼티
        /// </summary>
        public string Hour
        {
            get { return _hour; }
            set { _hour = value; }
        }
        /// <summary>
        /// 전체 개수 프로퍼니터
        /// </summary>
        public int TotalCount
        {
            // The total is success plus fail, so reads are not added twice.
            get { return _successCount + _failCount; }
        }
        /// <summary>
        /// 성공 개수
        /// </summary>
        private int _successCount;
        /// <summary>
        /// 성공 개수 프로퍼티
        /// </summary>
        public int SuccessCount
        {
            get { return _successCount; }
            set { _successCount = value; }
        }
        /// <summary>
        /// 실패 개수
        /// </summary>
        private int _failCount;
        /// <summary>
        /// 실패 개수 프로퍼티
        /// </summary>
        public int FailCount
        {
            get { return _failCount; }
            set { _failCount = value; }
        }
        /// <summary>
        /// 실패: DNS 개수
        /// </summary>
        private int _dnsErrorCount;
        /// <summary>
        /// 실패: DNS 개수 프로퍼티
        /// </summary>
        public int DnsErrorCount
        {
            get { return _dnsErrorCount; }
            set { _dnsErrorCount = value; }
        }
        /// <summary>
        /// 실패: TCP 개수
        /// </summary>
        private int _tcpErrorCount;
        /// <summary>
        /// 실패: TCP 개수 프로퍼티
        /// </summary>
        public int TcpErrorCount
        {
            get { return _tcpErrorCount; }
            set { _tcpErrorCount = value; }
        }
        /// <summary>
        /// 실패: SMTP 개수
        /// </summary>
        private int _smtpErrorCount;
        /// <summary>
        /// 실패: SMTP 개수 프로퍼티
        /// </summary>
        public int SmtpErrorCount
        {
            get { return _smtpErrorCount; }
            set { _smtpErrorCount = value; }
        }
        /// <summary>
        /// 열람 개수
        /// </summary>
        private int _readCount;
        /// <summary>
        /// 열람 개수 프로퍼티
        /// </summary>
        public int ReadCount
        {
            get { return _readCount; }
            set { _readCount = value; }
        }
    }
}
