/*
 * Builds a per-day send report for one campaign. On the first request it reads the campaign and
 * stores its number and type in view state, and on postbacks it restores them instead of querying
 * again. Whenever the grid asks for data, one RecordRow is made for each calendar day between the
 * two pickers. Send-log rows in that span are tallied into the matching day, and a summary row
 * with the column totals is appended. The same list, summary last, binds the grid and feeds
 * DrawChart, which plots every row except the summary.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;

using Telerik.Web.UI;
using Telerik.Charting;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Report_SendPerDay : System.Web.UI.Page
{
  /// <summary>
  /// Mutable per-day tally; the counts start at zero and are incremented while the send log is
  /// scanned.
  /// </summary>
  protected class RecordRow
  {
    private DateTime _date;
    private string _dateStr;
    private Int32 _successCount;
    private Int32 _failCount;
    private Int64 _sendBytes;
    private Int32 _readCount;

    public RecordRow(DateTime date, string dateStr)
    {
      _date = date;
      _dateStr = dateStr;
      _successCount = 0;
      _failCount = 0;
      _sendBytes = 0;
    }

    public DateTime Date
    {
      get { return _date; }
      set { _date = value; }
    }

    public string DateString
    {
      get { return _dateStr; }
      set { _dateStr = value; }
    }

    public Int32 SuccessCount
    {
      get { return _successCount; }
      set { _successCount = value; }
    }

    public Int32 FailCount
    {
      get { return _failCount; }
      set { _failCount = value; }
    }

    public Int64 SendBytes
    {
      get { return _sendBytes; }
      set { _sendBytes = value; }
    }

    public Int32 ReadCount
    {
      get { return _readCount; }
      set { _readCount = value; }
    }
  }

  private Guid _campaignId;
  protected Int32 _campaignNo;
  private Tmsp.CampaignType _campaignType;

  #region Page
  protected void Page_Load(object sender, EventArgs e)
  {
    // Read on every request, because only the campaign number and type are kept in view state.
    _campaignId = WebParam.GetGuidParamValue("campaign");

    if (!IsPostBack)
    {
      LoadCampaign();
      InitializeUI();
    }
    else
    {
      LoadCampaignFromViewState();
    }
  }

  protected void DayGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Today;
    DateTime end = EndDatePicker.SelectedDate ?? DateTime.Today;

    List<RecordRow> list = new List<RecordRow>(30);
    // Both ends are inclusive, so the default range of today minus seven to today gives eight
    // rows; if begin is after end the list stays empty.
    for (DateTime d = begin; d <= end; d = d.AddDays(1))
    {
      list.Add(new RecordRow(d, d.ToLongDateString()));
    }

    try
    {
      conn.Open();

      int i = 0;
      // i and record form a cursor into the day list that only moves forward, so log rows are
      // matched to days in ascending date order.
      RecordRow record = list.Count > 0 ? list[i] : null;
      // The upper bound is one day past the picked end date, so the queried range reaches beyond
      // midnight at the start of the end day.
      SqlDataReader reader = Tmsp.SendLogSelectByDate(conn, _campaignNo, begin, end.AddDays(1));
      while (reader.Read())
      {
        // Flooring the OLE Automation date drops the time of day, e.g. 45000.75 becomes 45000,
        // midnight of the same day, so it can be compared with the day rows.
        DateTime time = (DateTime)reader["sl_time"];

        // Time to Date
        double oadate = Math.Floor(time.ToOADate());
        time = DateTime.FromOADate(oadate);

        if (record == null || record.Date != time)
        {
          // Advances to the row for this day; if none is found, i reaches list.Count.
          for (; i < list.Count; i++)
          {
            record = list[i];
            if (record.Date == time) break;
          }

          // A log time with no matching row ahead of the cursor ends the whole scan, and any later
          // log rows go uncounted.
          if (i == list.Count) break;
        }

        Tmsp.SmtpsErrType errtype = (Tmsp.SmtpsErrType)reader["sl_errtype"];
        if (errtype == Tmsp.SmtpsErrType.ERR_SUCCESS)
        {
          record.SuccessCount++;
          // Bytes are added only for successful sends; failed rows add to FailCount alone.
          record.SendBytes += (Int32)reader["sl_bytes"];
        }
        else
        {
          record.FailCount++;
        }

        // Reads are counted separately from the error type, so a failed row can still add to
        // ReadCount.
        if ((bool)reader["sl_read"]) record.ReadCount++;
      }

      reader.Close();
    }
    finally
    {
      conn.Close();
    }

    // The summary row is always appended, even for an empty range, so DrawChart can rely on the
    // last element holding the totals; its date is not used.
    RecordRow total = new RecordRow(DateTime.Today, "합계");
    foreach (RecordRow row in list)
    {
      total.SuccessCount += row.SuccessCount;
      total.FailCount += row.FailCount;
      total.SendBytes += row.SendBytes;
      total.ReadCount += row.ReadCount;
    }
    list.Add(total);

    DayGrid.DataSource = list;
    DrawChart(list);
  }

  protected void ApplyButton_Click(object sender, EventArgs e) => DayGrid.Rebind();
  protected void RefreshButton_Click(object sender, EventArgs e) => DayGrid.Rebind();
  #endregion


  #region Protected
  /// <summary>
  /// Formats the read count with the ratio of reads to successful sends, e.g. 50 reads of 200 sends
  /// shows 50 with 25% in the current culture's percent format; zero sends returns a fixed string
  /// so there is no division by zero.
  /// </summary>
  protected string GetReadCount(int successCount, int readCount)
  {
    if (successCount == 0) return "0 (0.00%)";
    return string.Format("{0:N0}({1:p})", readCount, (double)readCount / (double)successCount);
  }
  #endregion


  #region Private
  private void LoadCampaign()
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);

    // The fields and view state entries are set only when exactly one campaign row matches.
    if (ds.Tables[0].Rows.Count == 1)
    {
      DataRow row = ds.Tables[0].Rows[0];

      _campaignId = (Guid)row["c_id"];
      _campaignNo = (Int32)row["c_no"];
      _campaignType = (Tmsp.CampaignType)row["c_type"];

      CampaignLabel.Text = (string)row["c_name"];

      this.ViewState["_campaignNo"] = _campaignNo;
      this.ViewState["_campaignType"] = _campaignType;
    }
  }

  private void LoadCampaignFromViewState()
  {
    // Expects LoadCampaign to have stored both entries on the first request.
    _campaignNo = (Int32)this.ViewState["_campaignNo"];
    _campaignType = (Tmsp.CampaignType)this.ViewState["_campaignType"];
  }

  private void InitializeUI()
  {
    BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
    EndDatePicker.SelectedDate = DateTime.Today;

    // Send campaigns hide the filter panel and link to the Send reporting page; every other type
    // links to the Relay one.
    if (_campaignType == Tmsp.CampaignType.Send)
    {
      FilterPanel.Visible = false;
      ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
    }
    else
    {
      ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
    }
  }

  private void DrawChart(List<RecordRow> list)
  {
    RecordRow row = list[list.Count - 1];
    // When the totals show no sends at all, the Y axis is pinned to 0–100 in steps of 10 instead
    // of autoscaling over zeros.
    if (row.SuccessCount == 0 && row.FailCount == 0)
    {
      DayChart.PlotArea.YAxis.AutoScale = false;
      DayChart.PlotArea.YAxis.MinValue = 0;
      DayChart.PlotArea.YAxis.MaxValue = 100;
      DayChart.PlotArea.YAxis.Step = 10;
    }

    DayChart.PlotArea.XAxis.AutoScale = false;

    // X-Axis Table
    int i;
    for (i = 0; i < list.Count - 1; i++)
    {
      row = list[i];
      DayChart.PlotArea.XAxis.AddItem(string.Format("{0:d}", row.Date));
    }

    // X-Axis GridLabel
    int space = DayChart.PlotArea.XAxis.Items.Count / 15 + 1;
    // space caps the visible labels at roughly fifteen: 30 days gives 30/15+1 = 3, so every third
    // label shows, and up to 14 days shows them all.
    for (i = 0; i < DayChart.PlotArea.XAxis.Items.Count; i++)
      DayChart.PlotArea.XAxis.Items[i].TextBlock.Visible = (i % space == 0);


    // The chart must already define three series in this order: success, fail, read.
    ChartSeries successSeries = DayChart.Series[0];
    ChartSeries failSeries = DayChart.Series[1];
    ChartSeries readSeries = DayChart.Series[2];

    // Stops before the last element so the summary row is not plotted.
    for (int k = 0; k < list.Count - 1; k++)
    {
      row = list[k];
      successSeries.AddItem(row.SuccessCount);
      failSeries.AddItem(row.FailCount);
      readSeries.AddItem(row.ReadCount);
    }
  }
  #endregion
}
