/*
 * Lists a domain's shared calendars in a Telerik grid and deletes them. The grid pulls its rows
 * through NeedDataSource, using the domain id and start page from the query string. On schema 715
 * and later, Page_Init adds a display-order column. Deleting a row removes the calendar and writes
 * an admin log entry naming it.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Calendar_CalendarList : System.Web.UI.Page
{
    protected Guid _domainId;
    protected int _page;

	protected new System.Web.Profile.DefaultProfile Profile
	{
		get	{ return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
	}
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)(this.Context.ApplicationInstance);
        }
    }

    protected override void InitializeCulture()
    {
        string lan = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lan);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lan);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        if (!IsPostBack)
        {
            CalendarGrid.PageSize = AppSetting.GridDefaultPageSize;
            // The page index comes from the query string only on first load, so returning from
            // CalendarConfig.aspx lands on the page the user left; later paging is kept by the
            // grid.
            CalendarGrid.CurrentPageIndex = _page;
        }
    }

	protected void Page_Init(object sender, System.EventArgs e)
	{
		if (GlobalConfig.SchemaVersion >= 715)
		{
			GridBoundColumn displayOrderColumn = new GridBoundColumn();
			displayOrderColumn.DataField = "c_order";
			displayOrderColumn.HeaderText = GetLocalResourceObject("DisplayOrder").ToString();
			displayOrderColumn.AllowSorting = true;
			displayOrderColumn.HeaderStyle.Width = 120;
			displayOrderColumn.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			displayOrderColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			// Built in Init so the column also exists on postbacks before the grid restores its
			// state; AddAt(0) puts it before the markup columns.
			this.CalendarGrid.MasterTableView.Columns.AddAt(0, displayOrderColumn);
		}
	}


	protected void CalendarGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        // A domain administrator asking for another domain gets no data source, so the grid shows
        // nothing.
        if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != _domainId))
            return;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet calendarList = Mcsp.McRsCalendarSelectByOwner(conn, _domainId);

        CalendarGrid.DataSource = calendarList;
    }

    protected void CalendarGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int index = e.Item.ItemIndex;
        // The id and name come from the data keys of the clicked row. The name is captured here
        // for the log entry, because the row is gone after the delete.
        Guid cid = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["c_id"];
        string cNameLog = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["c_name"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McRsCalendarDelete(conn, cid);
            
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                string.Format("공유 일정표 삭제: {0}/{1}({2})", cNameLog, WebUtil.GetDomainName(_domainId), cid)
            );
        }
        finally
        {
            conn.Close();
        }
    }
}
