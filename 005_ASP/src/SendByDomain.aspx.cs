/*
 * Ranks recipient domains of one campaign by successful sends and binds at most the top 1000 to
 * DomainGrid. The campaign number and type are loaded once and kept in ViewState. For Relay
 * campaigns, the date pickers and NoRangeCheckBox limit both the grid query and the export link.
 * SetExportLink runs on every request, so the link follows the range chosen before a postback.
 * ApplyButton and RefreshButton only rebind the grid, which re-runs NeedDataSource with the
 * current control values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.Mailer.StgBase;
using TORVINIA.Mailer.Report;
using System.Collections.Generic;
using CampaignType = TORVINIA.Mailer.StgBase.Tmsp.CampaignType;

public partial class Campaign_Report_SendPerDomain2 : System.Web.UI.Page
{
	protected Guid _campaignId;
	protected int _campaignNo;
	protected string _begin;
	protected string _end;
	CampaignType _campaignType;// State

	protected void Page_Load(object sender, EventArgs e)
	{
		_campaignId = WebParam.GetGuidParamValue("campaign");

		if( !IsPostBack )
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

	protected void DomainGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		// A filter that always holds, passed to the query in place of any extra condition.
		string sqlf = "1=1";

		List<DomainReportRow> rows = new List<DomainReportRow>(1000);

		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			dbconn.Open();

			SqlDataReader r;
			// Send campaigns, and Relay campaigns with "no range" checked, query with null bounds.
			if (_campaignType == CampaignType.Relay && !NoRangeCheckBox.Checked)
			{
				DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Today;
				// An empty picker falls back to today. The upper bound is midnight after the end
				// day, so an end of the 3rd is passed as the 4th at 00:00.
				DateTime end = EndDatePicker.SelectedDate ?? DateTime.Today;	r = Tmsp.SendLogSelectByToDomain(dbconn, _campaignNo, begin, end.AddDays(1), sqlf);
			}
			else
			{
				r = Tmsp.SendLogSelectByToDomain(dbconn, _campaignNo, SqlDateTime.Null, SqlDateTime.Null, sqlf);
			}

			DomainReport rpt = new DomainReport();
			rpt.GetDomainReportRowList(r, rows);
			r.Close();

			// Highest SuccessCount first. For x=5 and y=8 the comparer returns 3, so y is placed
			// before x.
			rows.Sort(OrderBySuccessCountDesc);

			// Trimming happens after sorting, so the rows kept are the 1000 with the most
			// successes.
			if (rows.Count > 1000)
				rows.RemoveRange(1000, rows.Count-1000);	//	상위 1000개로 제한

			// Numbers the kept rows 1..N in ranked order.
			int no = 1;
			foreach (DomainReportRow row in rows)
				row.No = no++;
		}
		finally
		{
			dbconn.Close();
		}

		DomainGrid.DataSource = rows;
	}

	internal static int OrderBySuccessCountDesc(DomainReportRow x, DomainReportRow y)
	{
		return y.SuccessCount - x.SuccessCount;
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		DomainGrid.Rebind();
	}
	protected void RefreshButton_Click(object sender, EventArgs e)
	{
		DomainGrid.Rebind();
	}

	protected string GetReadCount(int successCount, int readCount)
	{
		// Avoids a zero divisor. For example, 25 reads of 200 successes shows about "25(12.50%)",
		// with the exact form following the current culture.
		if (successCount == 0) return "0 (0.00%)";
		return string.Format("{0:N0}({1:p})",readCount,(double)readCount/(double)successCount);
	}

	//	캠페인 정보로딩
	private void LoadCampaign()
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.CampaignSelectById(dbconn, _campaignId );
		if( ds.Tables[0].Rows.Count == 1 )
		{
			DataRow dr = ds.Tables[0].Rows[0];

			_campaignId = (Guid)dr["c_id"];
			_campaignNo = (int)dr["c_no"];
			_campaignType   = (CampaignType)dr["c_type"];

			CampaignLabel.Text = (string)dr["c_name"];

			// Written only when exactly one campaign row matched; LoadCampaignFromViewState casts
			// these back on postback.
			ViewState["_campaignNo"]   = _campaignNo;
			ViewState["_campaignType"] = _campaignType;
		}
	}

	//	Viewstate에서 캠페인 정보로딩
	private void LoadCampaignFromViewState()
	{
		_campaignNo   = (int)ViewState["_campaignNo"];
		_campaignType = (CampaignType)ViewState["_campaignType"];
	}

	private void InitializeUI()
	{
		// Default range is the last seven days up to today.
		BeginDatePicker.SelectedDate = System.DateTime.Today.AddDays(-7);
		EndDatePicker.SelectedDate = System.DateTime.Today;
		if( _campaignType == CampaignType.Send )
		{
			FilterLink.Visible = false;
			ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
			// Send campaigns always report the full log: the filter link is hidden and "no range"
			// is checked.
			NoRangeCheckBox.Checked = true;
		}
		else
		{
			ReportLink.NavigateUrl= "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
			// Relay campaigns default to the date range, but the user can switch to the whole log.
			NoRangeCheckBox.Enabled = true;
			NoRangeCheckBox.Checked = false;
		}
	}

	private void SetExportLink()
	{
		string url;
		if (_campaignType == CampaignType.Relay && !NoRangeCheckBox.Checked)
		{
			DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Today;
			DateTime end = EndDatePicker.SelectedDate ?? DateTime.Today;
			url = string.Format("ExportDomain2.ashx?campaign={0}&cno={1}&begin={2}&end={3}",
				_campaignId,_campaignNo,begin.ToShortDateString(),end.ToShortDateString());

			// _begin and _end are set only in the Relay range case, from the same short-date
			// strings as the export URL.
			_begin = begin.ToShortDateString();
			_end = end.ToShortDateString();
		}
		else
		{
			url = string.Format("ExportDomain2.ashx?campaign={0}&cno={1}",_campaignId,_campaignNo);
		}
		ExportLink.NavigateUrl = url;
	}
}
