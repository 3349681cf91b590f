/*
 * Shows a campaign's send-log rows grouped by domain in a Telerik grid and builds a matching
 * export link. On the first request the campaign row is looked up by the "campaign" query id, its
 * number and type are stored in ViewState, and the date pickers and navigation links are set up.
 * On postbacks the number and type are read back from ViewState. When the grid asks for data, the
 * send log is read, bounded by the picked dates only for Relay campaigns, then sorted by fail
 * count, cut to 1000 rows and numbered.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;
using TORVINIA.Mailer.Report;

public partial class Campaign_Report_ErrorDomain2 : System.Web.UI.Page
{
  protected Guid _campaignId;
  protected Int32 _campaignNo;
  private Tmsp.CampaignType _campaignType;
  protected string _begin;
  protected string _end;


  protected void Page_Load(object sender, EventArgs e)
  {
    // The id is read on every request because only the number and type are kept in ViewState.
    _campaignId = WebParam.GetGuidParamValue("campaign");

    if (!IsPostBack)
    {
      LoadCampaign();
      InitializeUI();
      SetExportLink();
    }
    else
    {
      // LoadCampaign must have stored both values on an earlier request, or these ViewState casts
      // fail.
      LoadCampaignFromViewState();
      SetExportLink();
    }
  }


  #region Page
  protected void DomainGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
  {
    string sterrtype = "1=1";
 
    List<DomainReportRow> list = new List<DomainReportRow>(1000);
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

    try
    {
      conn.Open();
      SqlDataReader reader;

      // Only a Relay campaign with the range box unchecked is bounded by the picked dates; every
      // other case passes null bounds.
      if (_campaignType == Tmsp.CampaignType.Relay && !NoRangeCheckBox.Checked)
      {
        DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Today;
        DateTime end = EndDatePicker.SelectedDate ?? DateTime.Today;
        // The end is moved one day later, so picking 3 March passes 4 March 00:00 as the upper
        // bound.
        reader = Tmsp.SendLogSelectByErrDomain(conn, _campaignNo, begin, end.AddDays(1), sterrtype);
      }
      else
      {
        reader = Tmsp.SendLogSelectByErrDomain(conn, _campaignNo, SqlDateTime.Null, SqlDateTime.Null, sterrtype);
      }

      DomainReport report = new DomainReport();
      report.GetErrDomainReportRowList(reader, list);
      reader.Close();

      // Sort the list
      list.Sort(OrderBySuccessCountDesc);
      // Limit the count of records to 1000.
      if (list.Count > 1000) list.RemoveRange(1000, list.Count - 1000);

      // Number the rows
      int no = 1;
      foreach (DomainReportRow row in list)
      {
        // Numbering runs after sorting and cutting, so numbers go from 1 to at most 1000 in sorted
        // order.
        row.No = no++;
      }
    }
    finally
    {
      // The connection is closed here even if the query or the row reading throws.
      conn.Close();
    }

    DomainGrid.DataSource = list;
  }

  /// <summary>
  /// The result is positive when y has more failures, so rows with a larger FailCount come first;
  /// for example, x at 2 and y at 5 gives 3, which puts y before x.
  /// </summary>
  internal static int OrderBySuccessCountDesc(DomainReportRow x, DomainReportRow y)
  {
    return y.FailCount - x.FailCount;
  }

  /// <summary>
  /// Rebind raises NeedDataSource again, which reads the pickers and the checkbox afresh.
  /// </summary>
  protected void ApplyButton_Click(object sender, EventArgs e) => DomainGrid.Rebind();
  protected void RefreshButton_Click(object sender, EventArgs e) => DomainGrid.Rebind();
  #endregion




  #region Private
  private void LoadCampaign()
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);

    // If not exactly one row matches, the fields keep their defaults and nothing is written to
    // ViewState.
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
    _campaignNo = (Int32)this.ViewState["_campaignNo"];
    _campaignType = (Tmsp.CampaignType)this.ViewState["_campaignType"];
  }

  private void InitializeUI()
  {
    // The default range is the last seven days up to today.
    BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
    EndDatePicker.SelectedDate = DateTime.Today;

    if (_campaignType == Tmsp.CampaignType.Send)
    {
      FilterLink.Visible = false;
      ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();

      // Send campaigns start with the box checked, so their grid and export have no date bounds.
      NoRangeCheckBox.Checked = true;
    }
    else
    {
      ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
      NoRangeCheckBox.Enabled = true;
      NoRangeCheckBox.Checked = false;
    }
  }

  private void SetExportLink()
  {
    string exportUrl;

    // This is the same test the grid uses; _begin and _end are set only in this branch.
    if (_campaignType == Tmsp.CampaignType.Relay && !NoRangeCheckBox.Checked)
    {
      DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Today;
      DateTime end = EndDatePicker.SelectedDate ?? DateTime.Today;

      // The end date is passed as picked, without the extra day the grid adds.
      exportUrl = string.Format("ExportErrDomain2.ashx?campaign={0}&cno={1}&begin={2}&end={3}",
                                _campaignId, _campaignNo, begin.ToShortDateString(), end.ToShortDateString());
      _begin = begin.ToShortDateString();
      _end = end.ToShortDateString();
    }
    else
    {
      exportUrl = string.Format("ExportErrDomain2.ashx?campaign={0}&cno={1}", _campaignId, _campaignNo);
    }

    ExportLink.NavigateUrl = exportUrl;
  }
  #endregion
}
