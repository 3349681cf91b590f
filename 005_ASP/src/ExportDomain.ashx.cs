using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Services;
using TORVINIA.Mailer.Report;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// 캠페인 도메인 별 발송 통계 현황
/// </summary>
public partial class Campaign_Report_SendPerDomain : System.Web.UI.Page
{
    /// <summary>
    /// 캠페인 ID
    /// </summary>
    protected Guid _campaignId;
    /// <summary>
    /// 캠페인 NO
    /// </summary>
    protected int _campaignNo;
    /// <summary>
    /// 캠페인 타입
    /// </summary>
    Tmsp.CampaignType _campaignType;
    /// <summary>
    /// 시작일
    /// </summary>
    protected string _begin;
    /// <summary>
    /// 종료일
    /// </summary>
    protected string _end;
    /// <summary>
    /// 페이지가 로드될 때 발생하는 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        _campaignId = WebParam.GetGuidParamValue("campaign");
        if (!IsPostBack)
        {
            LoadCampaign();
            InitializeUI();
            SetExportLink();
        }
        else
        {
            LoadCampaignFromViewState();
            SetExportLink();
        }
    }
    /// <summary>
    /// Grid NeedDataSource 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="source">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void DomainGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        // Same letter-range scheme as the error-domain page: "<" before 'a', "Z" above 'z',
        // otherwise an inclusive pair of adjacent letters.
        string range = RangeList.SelectedValue;
        string where;
        char chRange;
        // The first item, "기타", is selected by default, so the first load shows domains below 'a'.
        if (range == "<")
        {
            where = "sl_to_domain < 'a'";
        }
        else if (range == "Z")
        {
            where = "sl_to_domain > 'z'";
        }
        else
        {
            chRange = range[0];
            where = String.Format("sl_to_domain >= '{0}' AND sl_to_domain <= '{1}'", chRange, ((++chRange).ToString()));
        }
        List<DomainReportRow> list = new List<DomainReportRow>(1000);
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            SqlDataReader reader;
            // A date filter applies only to Relay campaigns with the range check box cleared; Send
            // campaigns are always unfiltered.
            if (_campaignType == Tmsp.CampaignType.Relay && !NoRangeCheckBox.Checked)
            {
                DateTime beginDate = (BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Today);
                DateTime endDate = (EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Today);
                // The end date is moved one day forward so rows from the end day itself are
                // counted.
                reader = Tmsp.SendLogSelectByToDomain(conn, _campaignNo, beginDate, endDate.AddDays(1), where);
            }
            else
            {
                reader = Tmsp.SendLogSelectByToDomain(conn, _campaignNo, SqlDateTime.Null, SqlDateTime.Null, where);
            }
            DomainReport report = new DomainReport();
            report.GetDomainReportRowList(reader, list);
            // The reader is closed before finally closes the connection; if reading throws, only
            // the connection close runs.
            reader.Close();
        }
        finally
        {
            conn.Close();
        }
        DomainGrid.DataSource = list;
    }
    /// <summary>
    /// Apply 버튼 클릭 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        DomainGrid.Rebind();
    }
    /// <summary>
    /// 도메인 그리드 범위 지정 버튼 클릭 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void RangeButton_Click(object sender, EventArgs e)
    {
        DomainGrid.Rebind();
    }
    /// <summary>
    /// Refresh 버튼 클릭 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        DomainGrid.Rebind();
    }
    /// <summary>
    /// 열람율을 포맷팅하여 가져옵니다.
    /// </summary>
    /// <param name="successCount">성공 개수</param>
    /// <param name="readCount">열람 개수</param>
    /// <returns>포맷팅된 열람율</returns>
    public static string GetReadCount(int successCount, int readCount)
    {
        // Zero successes returns a fixed string to avoid dividing by zero; note its space and two
        // decimals differ from the normal format.
        if (successCount == 0) return "0 (0.00%)";
        // The rate is reads over successes, e.g. 25 reads of 200 gives "25(12.50 %)" in percent
        // format for the current culture.
        return String.Format("{0:N0}({1:p})", readCount, ((double)readCount / (double)successCount));
    }
    /// <summary>
    /// 캠페인 정보를 로드합니다.
    /// </summary>
    private void LoadCampaign()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);
        // Unless exactly one row comes back, ViewState is not written and the later postback casts
        // fail.
        if (ds.Tables[0].Rows.Count == 1)
        {
            System.Data.DataRow dr = ds.Tables[0].Rows[0];
            _campaignId = (Guid)dr["c_id"];
            _campaignNo = (int)dr["c_no"];
            _campaignType = (Tmsp.CampaignType)dr["c_type"];
            CampaignLabel.Text = (string)dr["c_name"];
            // Number and type are stored here because postbacks read only from ViewState.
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
        // The pickers default to a seven-day window ending today.
        BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
        EndDatePicker.SelectedDate = DateTime.Today;
        if (_campaignType == Tmsp.CampaignType.Send)
        {
            FilterLink.Visible = false;
            ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
            // Send campaigns start with the box checked, so their queries never use dates.
            NoRangeCheckBox.Checked = true;
        }
        else
        {
            ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
            NoRangeCheckBox.Enabled = true;
            NoRangeCheckBox.Checked = false;
        }
        // 도메인 범위 리스트를 기타, A, B, C, ..., Z로 채움
        RangeList.Items.Add(new System.Web.UI.WebControls.ListItem("기타", "<"));
        // The list values "<" and "A".."Z" are what DomainGrid_NeedDataSource parses into the
        // where clause.
        for (char ch = 'A'; ch <= 'Z'; ch++) RangeList.Items.Add(new System.Web.UI.WebControls.ListItem(ch.ToString(), ch.ToString()));
        RangeList.SelectedIndex = 0; // '기타'가 0번이므로 기본은 '기타'
    }
    /// <summary>
    /// 엑셀내보내기 링크 정보를 지정합니다.
    /// </summary>
    private void SetExportLink()
    {
        string url;
        if (_campaignType == Tmsp.CampaignType.Relay && !NoRangeCheckBox.Checked)
        {
            DateTime beginDate = (BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Today);
            DateTime endDate = (EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Today);
            url = string.Format("ExportDomain.ashx?campaign={0}&cno={1}&begin={2}&end={3}",
                    _campaignId, _campaignNo, beginDate.ToShortDateString(), endDate.ToShortDateString());
            // _begin and _end stay null unless a date range is in effect.
            _begin = beginDate.ToShortDateString();
            _end = endDate.ToShortDateString();
        }
        else
        {
            // Without a range the export link has no dates, which makes the export unfiltered.
            url = string.Format("ExportDomain.ashx?campaign={0}&cno={1}", _campaignId, _campaignNo);
        }
        ExportLink.NavigateUrl = url;
    }
}
