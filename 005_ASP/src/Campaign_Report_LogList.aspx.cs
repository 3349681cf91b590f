/*
 * Shows one campaign's send log in a paged grid, filtered by sender and recipient address or
 * domain, by error type and, for Relay campaigns, by a date range. The campaign id comes from the
 * request on every load. The campaign's number and type are read from the database on the first
 * request and kept in ViewState for postbacks. LogGrid_NeedDataSource turns the filter controls
 * into a SQL WHERE fragment and passes it to Tmsp.SendLogSelectAll. It takes the total row count
 * for virtual paging, then copies out only the rows of the current page. GetErrorType and
 * GetOpenTime format grid cells.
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
using SmtpsErrType = TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType;

public partial class Campaign_Report_LogList : System.Web.UI.Page
{
	private Guid _campaignId;
	/// <summary>
	/// _campaignNo and _campaignType outlive a request only through ViewState: LoadCampaign writes
	/// them and LoadCampaignFromViewState reads them back.
	/// </summary>
	protected int  _campaignNo;
	CampaignType _campaignType;// State

	protected void Page_Load(object sender, EventArgs e)
	{
		// The id is read from the request on every load, postbacks included, because it is never
		// put in ViewState.
		_campaignId = WebParam.GetGuidParamValue("campaign");

		if( !IsPostBack )
		{
			LoadCampaign();
			InitializeUI();
		}
		else
		{
			// This relies on the first request having found exactly one campaign row, since only
			// then does LoadCampaign write the two ViewState entries read here.
			LoadCampaignFromViewState();
		}
	}

	protected void LogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);

		string whereclause = "1=1 ";


		// Send campaigns never get a date filter, because InitializeUI checks NoRangeCheckBox for
		// them. For a range from day D to day E the clause becomes sl_time >= D AND sl_time < E+1,
		// so all of day E is included. The invariant yyyyMMdd literal does not depend on the
		// server's culture.
		if( _campaignType == CampaignType.Relay && !NoRangeCheckBox.Checked)
		{
			DateTime begin = BeginDatePicker.SelectedDate ?? DateTime.Today;
			DateTime end = EndDatePicker.SelectedDate ?? DateTime.Today;
			whereclause += string.Format(System.Globalization.CultureInfo.InvariantCulture, "AND sl_time >= '{0:yyyyMMdd}' AND sl_time < '{1:yyyyMMdd}' ",
				begin, end.AddDays(1));
		}

		string str;

		str = FromTextBox.Text.Trim(); 
		// Single quotes are doubled so that a value such as O'Neil stays a single string literal
		// inside the clause.
		if( str != "" ) whereclause += string.Format("AND sl_from = '{0}' ", str.Replace("'","''"));

		str = FromDomainTextBox.Text.Trim(); 
		if( str != "" ) whereclause += string.Format("AND sl_from_domain = '{0}' ", str.Replace("'","''"));

		str = ToTextBox.Text.Trim(); 
		if( str != "" ) whereclause += string.Format("AND sl_to = '{0}' ", str.Replace("'","''"));

		str = ToDomainTextBox.Text.Trim(); 
		if( str != "" ) whereclause += string.Format("AND sl_to_domain = '{0}' ", str.Replace("'","''"));

		// Any other selected value adds no condition, so every error type is listed. Error code
		// 451 matches smtperr4 and 550 matches smtperr5; both also need sl_errtype 3.
		switch( ErrTypeList.SelectedValue )
		{
			case "ok":
				whereclause += "AND sl_errtype=0 ";
				break;
			case "err":
				whereclause += "AND sl_errtype<>0 ";
				break;
			case "smtperr":
				whereclause += "AND sl_errtype=3 ";
				break;
			case "smtperr4":
				whereclause += "AND sl_errtype=3 AND (sl_errcode>=400 AND sl_errcode<=499) ";
				break;
			case "smtperr5":
				whereclause += "AND sl_errtype=3 AND sl_errcode>=500 ";
				break;
		}

		int currentPage = LogGrid.CurrentPageIndex;

		// The grid only sees the columns declared here, and the copy loop below fills them by name
		// from the reader.
		DataTable table = new DataTable("SendLog");
		table.Columns.Add("sl_msgid", typeof(Guid));
		table.Columns.Add("sl_time", typeof(DateTime));
		table.Columns.Add("sl_errtype", typeof(int));
		table.Columns.Add("sl_errcode", typeof(int));
		table.Columns.Add("sl_from", typeof(string));
		table.Columns.Add("sl_to", typeof(string));
		table.Columns.Add("sl_bytes", typeof(int));
		table.Columns.Add("sl_serverip", typeof(string));
		table.Columns.Add("sl_read_time", typeof(DateTime));
		table.Columns.Add("sl_nsend", typeof(byte));

		try
		{
			dbconn.Open();

			SqlDataReader r = Tmsp.SendLogSelectAll(dbconn,_campaignNo,whereclause);
			if ( r.Read() )
			{
				// The first result set is one row holding the total match count. As
				// VirtualItemCount it lets the grid show every page number although only one page
				// is loaded.
				LogGrid.MasterTableView.VirtualItemCount = (int)r[0];// totalRow

				if ( r.NextResult() )
				{
					// Rows before the current page are read and thrown away. On page index 2 with
					// PageSize 20, 40 rows are skipped and rows 41 to 60 are kept. Reading past
					// the end just returns false.
					for ( int i=0; i<currentPage*LogGrid.PageSize; i++)
					{
						r.Read();    // dummy
					}

					// A short last page simply stops adding rows once Read returns false.
					for ( int i=0; i< LogGrid.PageSize; i++ )
					{
						if ( r.Read() )
						{
							DataRow dr = table.NewRow();

							dr["sl_msgid"] = r["sl_msgid"];
							dr["sl_time"] = r["sl_time"];
							dr["sl_errtype"] = r["sl_errtype"];
							dr["sl_errcode"] = r["sl_errcode"];
							dr["sl_from"] = r["sl_from"];
							dr["sl_to"] = r["sl_to"];
							dr["sl_bytes"] = r["sl_bytes"];
							dr["sl_serverip"] = r["sl_serverip"];
							dr["sl_read_time"] = r["sl_read_time"];
							dr["sl_nsend"] = r["sl_nsend"];

							table.Rows.Add(dr);
						}
					}
				}
			}
			r.Close();
		}
		finally
		{
			// The connection is closed even when the query or a cast throws, and closing it also
			// ends an open reader.
			dbconn.Close();
		}

		LogGrid.DataSource = table;
	}


	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// Going back to page 0 is needed because a narrower filter can leave fewer pages than the
		// current index.
		LogGrid.CurrentPageIndex = 0;
		LogGrid.Rebind();
	}
	protected void RefreshButton_Click(object sender, EventArgs e)
	{
		// Unlike ApplyButton, this keeps the current page index.
		LogGrid.Rebind();
	}

	//	캠페인 정보로딩
	private void LoadCampaign()
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.CampaignSelectById(dbconn, _campaignId );
		if( ds.Tables[0].Rows.Count == 1 )
		{
			DataRow dr = ds.Tables[0].Rows[0];

			// The id is replaced by the value stored in the row.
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

	private void InitializeUI()
	{
		// The pickers start at the last seven days through today, but they only filter Relay
		// campaigns.
		BeginDatePicker.SelectedDate = System.DateTime.Today.AddDays(-7);
		EndDatePicker.SelectedDate = System.DateTime.Today;

		if( _campaignType == CampaignType.Send )
		{
			DatePanel.Visible = false;
			ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
			NoRangeCheckBox.Checked = true;
		}
		else
		{
			ReportLink.NavigateUrl= "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
			NoRangeCheckBox.Enabled = true;
			NoRangeCheckBox.Checked = false;
		}

		// The export link carries the campaign number, not the id used by the report links.
		ExportLink.NavigateUrl = string.Format("ExportLog.ashx?cno={0}",_campaignNo);
	}

	/// <summary>
	/// Each error type links to ShowErrDetail with the message id. A successful message also gets a
	/// link when nSend is above 1: nSend 2 gives a linked OK, while nSend 1 or 0 gives plain OK.
	/// </summary>
	protected string GetErrorType(int errType, Guid msgId, byte nSend)
	{
		switch((SmtpsErrType)errType)
		{
			case SmtpsErrType.Dns:		return string.Format("<a href=\"javascript:ShowErrDetail('{0}')\">DNS</a>",msgId);
			case SmtpsErrType.Tcp:		return string.Format("<a href=\"javascript:ShowErrDetail('{0}')\">TCP</a>",msgId);
			case SmtpsErrType.Smtp:		return string.Format("<a href=\"javascript:ShowErrDetail('{0}')\">SMTP</a>",msgId);
			case SmtpsErrType.System:	return string.Format("<a href=\"javascript:ShowErrDetail('{0}')\">SYSTEM</a>",msgId);
			default:
				if( nSend > 1 )
					return string.Format("<a href=\"javascript:ShowErrDetail('{0}')\">OK</a>",msgId);
				else
					return "OK";
		}
	}
	public static string GetOpenTime(object obj)
	{
		// A DBNull read time gives a non-breaking space, so the cell is not empty and the cast
		// below is skipped.
		if( obj is DBNull ) return "&nbsp;";
		DateTime d = (DateTime)obj;
		return d.ToString("M-d hh:mm");
	}
}
