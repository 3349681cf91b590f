/*
 * Reports clicks on one campaign link, grouped by recipient domain. On first load it reads the
 * campaign and link from the "campaign" and "link" query values, fills the labels and keeps the
 * campaign number and type in ViewState. On later postbacks only those two ViewState values are
 * restored. The grid uses custom paging: NeedDataSource reads a total count first, then copies
 * just the rows for the current page into a DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TORVINIA.Mailer.StgBase;
using CampaignType = TORVINIA.Mailer.StgBase.Tmsp.CampaignType;

public partial class Campaign_Report_LinkClickByDomain : System.Web.UI.Page
{
	protected Guid _linkId;
	protected Guid _campaignId;
	protected int _campaignNo;

	/// <summary>
	/// Set by LoadCampaign on first load, or by LoadCampaignFromViewState on postback. InitializeUI
	/// reads it.
	/// </summary>
	CampaignType _campaignType;// State

	protected void Page_Load(object sender, EventArgs e)
	{
		_linkId = WebParam.GetGuidParamValue("link");
		_campaignId = WebParam.GetGuidParamValue("campaign");

		if (!IsPostBack)
		{
			LoadCampaign();
			LoadCampaignLink();
			InitializeUI();
		}
		else
		{
			LoadCampaignFromViewState();
		}
	}

	private void InitializeUI()
	{
		// Only Send campaigns get the link back to the campaign's click report. For other types
		// NavigateUrl stays as set in markup.
		if (_campaignType == CampaignType.Send)
			ReportLink.NavigateUrl = "../Report/LinkClick.aspx?campaign=" + _campaignId.ToString();
	}

	protected void LogGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
	{
		if (e.Item is Telerik.Web.UI.GridPagerItem)
		{
			Label label = (Label)((Control)e.Item).FindControl("ChangePageSizeLabel");
			// Blanks the pager's page-size caption each time the pager item is bound.
			label.Text = "";
		}

	}
	protected void LogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);

		int currentPage = LogGrid.CurrentPageIndex;

		DataTable table = new DataTable("LinkClickLog");
		table.Columns.Add("sl_to_domain", typeof(string));
		table.Columns.Add("visit", typeof(int));
		table.Columns.Add("clicks", typeof(int));
		try
		{
			dbconn.Open();
			// The reader carries two result sets: a single total-row count, then the per-domain
			// rows in order.
			SqlDataReader r = Tmsp.LinkClickLogSelectByDomain(dbconn, _campaignNo, _linkId);
			if (r.Read())
			{
				// VirtualItemCount makes the grid draw pager links for every row, though only one
				// page is bound.
				LogGrid.MasterTableView.VirtualItemCount = (int)r[0];// totalRow
				if (r.NextResult())
				{
					// Skips rows of earlier pages. For example, page index 2 with PageSize 10
					// discards 20 rows, and the next loop takes rows 21 to 30.
					for (int i = 0; i < currentPage * LogGrid.PageSize; i++)
					{
						r.Read();    // dummy
					}

					for (int i = 0; i < LogGrid.PageSize; i++)
					{
						// The last page can be short. Once the reader runs out, the remaining loop
						// passes add nothing.
						if (r.Read())
						{
							DataRow dr = table.NewRow();
							dr["sl_to_domain"] = r["sl_to_domain"];
							dr["visit"] = r["visit"];
							dr["clicks"] = r["clicks"];
							table.Rows.Add(dr);
						}
					}
				}
			}
			r.Close();
		}
		finally
		{
			dbconn.Close();
		}

		LogGrid.DataSource = table;
	}

	//	캠페인 정보로딩
	private void LoadCampaign()
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.CampaignSelectById(dbconn, _campaignId );
		if( ds.Tables[0].Rows.Count == 1 )
		{
			DataRow dr = ds.Tables[0].Rows[0];

			// The ViewState entries below are written only when exactly one campaign row matched.
			_campaignId = (Guid)dr["c_id"];
			_campaignNo = (int)dr["c_no"];
			_campaignType   = (CampaignType)dr["c_type"];

			CampaignLabel.Text = (string)dr["c_name"];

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

	private void LoadCampaignLink()
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.CampaignLinkSelectById(dbconn, _linkId );
		if( ds.Tables[0].Rows.Count == 1 )
		{
			DataRow dr = ds.Tables[0].Rows[0];
			string name = dr["cl_name"].ToString();
			string url = dr["cl_desturl"].ToString();

			// Shown as "name (url)".
			LinkNameLabel.Text = string.Format("{0} ({1})",name,url);
		}
	}
}
