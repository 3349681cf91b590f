using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Services;
using TORVINIA.Mailer.Report;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// 캠페인 오류 도메인 현황
/// </summary>
public partial class Campaign_Report_ErrorDomain : System.Web.UI.Page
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
        // The campaign id is read from the query string on every request, because only the number
        // and type are kept in ViewState.
        _campaignId = WebParam.GetGuidParamValue("campaign");
        if (!IsPostBack)
        {
            LoadCampaign();
            InitializeUI();
            SetExportLink();
        }
        else
        {
            // On postback the campaign is not reloaded; number and type come from ViewState, so
            // LoadCampaign must have stored them on the first request.
            LoadCampaignFromViewState();
            // The export link is rebuilt on every postback so it follows the current date pickers
            // and check box.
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
        string range = RangeList.SelectedValue;
        string where;
        char chRange;
        // "<" is the "기타" entry: domains that sort before 'a', such as those starting with digits.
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
            // The letter range is inclusive at both ends, e.g. "B" gives >= 'B' AND <= 'C', so the
            // bare string 'c' falls in both B and C. Case matching depends on the database
            // collation.
            chRange = range[0];
            where = String.Format("sl_to_domain >= '{0}' AND sl_to_domain <= '{1}'", chRange, ((++chRange).ToString()));
        }
        List<DomainReportRow> list = new List<DomainReportRow>(1000);
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            SqlDataReader reader;
            // Only Relay campaigns with the range check box cleared are filtered by date; Send
            // campaigns always start with the box checked.
            if (_campaignType == Tmsp.CampaignType.Relay && !NoRangeCheckBox.Checked)
            {
                DateTime beginDate = (BeginDatePicker.SelectedDate.HasValue ? BeginDatePicker.SelectedDate.Value : DateTime.Today);
                DateTime endDate = (EndDatePicker.SelectedDate.HasValue ? EndDatePicker.SelectedDate.Value : DateTime.Today);
                // One day is added to the end date so the whole selected end day is included.
                reader = Tmsp.SendLogSelectByErrDomain(conn, _campaignNo, beginDate, endDate.AddDays(1), where);
            }
            else
            {
                reader = Tmsp.SendLogSelectByErrDomain(conn, _campaignNo, SqlDateTime.Null, SqlDateTime.Null, where);
            }
            DomainReport report = new DomainReport();
            report.GetErrDomainReportRowList(reader, list);
            // The reader is closed before the connection in finally; if the read throws, only the
            // connection close runs.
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
    /// 캠페인 정보를 로드합니다.
    /// </summary>
    private void LoadCampaign()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);
        // Anything other than exactly one row leaves the fields at their defaults and writes
        // nothing to ViewState, so the next postback's ViewState casts fail.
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
        // The default window is the last seven days through today.
        BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
        EndDatePicker.SelectedDate = DateTime.Today;
        if (_campaignType == Tmsp.CampaignType.Send)
        {
            FilterLink.Visible = false;
            ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
            NoRangeCheckBox.Checked = true;
        }
        else
        {
            ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
            // Only Relay campaigns enable the check box; for Send it stays checked so every query
            // is unfiltered.
            NoRangeCheckBox.Enabled = true;
            NoRangeCheckBox.Checked = false;
        }
        // 도메인 범위 리스트를 기타, A, B, C, ..., Z로 채움
        RangeList.Items.Add(new System.Web.UI.WebControls.ListItem("기타", "<"));
        // The values must stay "<", "A".."Z" because DomainGrid_NeedDataSource builds its where
        // clause from them.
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
            url = string.Format("ExportErrDomain.ashx?campaign={0}&cno={1}&begin={2}&end={3}",
                    _campaignId, _campaignNo, beginDate.ToShortDateString(), endDate.ToShortDateString());
            // _begin and _end are set only in the dated branch; otherwise they stay null.
            _begin = beginDate.ToShortDateString();
            _end = endDate.ToShortDateString();
        }
        else
        {
            url = string.Format("ExportErrDomain.ashx?campaign={0}&cno={1}", _campaignId, _campaignNo);
        }
        ExportLink.NavigateUrl = url;
    }
}
