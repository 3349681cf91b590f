/*
 * Lists entries from the real-time log in a grid, filtered by the service chosen in ServiceList.
 * Refresh clicks, timer ticks and filter changes all call Rebind, which makes the grid raise
 * NeedDataSource. That handler builds a fresh three-column DataTable from the log each time, so no
 * rows are kept between requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_RealTimeLogView : System.Web.UI.Page
{
	/// <summary>
	/// A specific culture is used for formatting and the raw language code for resource lookup, as
	/// on the configuration page.
	/// </summary>
	protected override void InitializeCulture()
	{
		string langCode = WebUser.CurrentUser.UiLanguage;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langCode);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCode);
		base.InitializeCulture();
	}
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
		RealTimeLogGrid.Rebind();
	}

	protected void Timer1_Tick(object sender, EventArgs e)
	{
        RealTimeLogGrid.Rebind();
	}

	protected void ServiceList_SelectedIndexChanged(object sender, EventArgs e)
	{
		RealTimeLogGrid.Rebind();
	}

    protected void RealTimeLogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
		// Prepare result table
		DataTable dt = new DataTable("rtlog");

		DataColumn dc = new DataColumn();
		dc.DataType = System.Type.GetType("System.DateTime");
		dc.ColumnName = "Date";
		dt.Columns.Add(dc);

		dc = new DataColumn();
		dc.DataType = System.Type.GetType("System.String");
		dc.ColumnName = "ServerType";
		dt.Columns.Add(dc);

		dc = new DataColumn();
		dc.DataType = System.Type.GetType("System.String");
		dc.ColumnName = "Message";
		dt.Columns.Add(dc);

		// Access rtlog file
		TORVINIA.MailCarrier.AuxLib.RtLog rtlog = new TORVINIA.MailCarrier.AuxLib.RtLog();
		// If the log cannot be opened, the grid is bound to the empty table.
		if (rtlog.Open())
		{
			TORVINIA.MailCarrier.AuxLib.RtLog.RtLogPos ptr = new TORVINIA.MailCarrier.AuxLib.RtLog.RtLogPos();
			TORVINIA.MailCarrier.AuxLib.RtLog.RtLogItem item = new TORVINIA.MailCarrier.AuxLib.RtLog.RtLogItem();

			// The lock is held for the whole traversal and released before Close.
			rtlog.Lock();
			if (rtlog.GetFirstLogItem(ref ptr, ref item))
			{
				// A do-while loop is used because GetFirstLogItem has already loaded the first
				// entry. GetNextLogItem advances ptr and ends the loop when it returns false.
				do
				{
					string LogServerType = item.ServerType.ToString();

					// "ALL" keeps every entry; otherwise the selected value must equal the server
					// type's ToString text exactly.
					if (ServiceList.SelectedValue == "ALL" || ServiceList.SelectedValue == LogServerType)
					{
						DataRow dr = dt.NewRow();
						dr["Date"] = item.Date;
						dr["ServerType"] = LogServerType;
						dr["Message"] = item.Message;
						dt.Rows.Add(dr);
					}
				} while (rtlog.GetNextLogItem(ref ptr, ref item));
			}
			rtlog.Unlock();

			rtlog.Close();
		}

		// Set data source
		this.RealTimeLogGrid.DataSource = dt;
	}
}
