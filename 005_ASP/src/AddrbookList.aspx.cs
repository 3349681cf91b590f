/*
 * Lists a domain's shared address books in a Telerik grid and deletes them from it. The domain and
 * start page come from the query string. NeedDataSource loads the books whenever the grid asks for
 * data, and Page_Init adds a display order column when the schema supports it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TORVINIA.MailCarrier.StgBase;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using Telerik.Web.UI;

public partial class Domain_Addrbook_AddrbookList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Guid _domainId;
    protected int _page;

    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLanguage);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        if (!IsPostBack)
        {
            // Page size and start page are set only on the first request. After that the grid
            // keeps its own paging across postbacks.
            BookGrid.PageSize = AppSetting.GridDefaultPageSize;
            BookGrid.CurrentPageIndex = _page;
        }
    }
	
	/// <summary>
	/// Runs on every request, so the added column exists again before the grid restores its state
	/// on a postback. AddAt(0) makes it the first column.
	/// </summary>
	protected void Page_Init(object sender, EventArgs e)
    {
        if (GlobalConfig.SchemaVersion >= 715)
        {
            GridBoundColumn colOrder = new GridBoundColumn();

            colOrder.DataField = "ab_order";
            colOrder.HeaderText = GetLocalResourceObject("DisplayOrder").ToString();
            colOrder.AllowSorting = true;
            colOrder.HeaderStyle.Width = new Unit(120);
            colOrder.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            colOrder.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

            BookGrid.MasterTableView.Columns.AddAt(0, colOrder);
        }
    }

    protected void BookGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
        // A domain admin of another domain gets no data source, so the grid binds nothing.
        if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && adminInfo.DmId != _domainId) return;

        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataSet = Mcsp.McRsAddressBookSelectByOwner(cnn, _domainId);
        BookGrid.DataSource = dataSet;
    }
	
	protected void BookGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        // DataKeyValues holds only the fields declared as data keys on the table view, so ab_id
        // and ab_name must be among them.
        Guid abId = (Guid) e.Item.OwnerTableView.DataKeyValues[itemIndex]["ab_id"];
        string abName = (string) e.Item.OwnerTableView.DataKeyValues[itemIndex]["ab_name"];

        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cnn.Open();
            // The delete and the log entry are separate calls with no transaction. If logging
            // fails, the book is already gone, and the exception leaves after the connection is
            // closed.
            Mcsp.McRsAddressBookDelete(cnn, abId);
            Mcsp.McAdminAccessLogInsert(cnn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified, string.Format("공유 주소록 삭제: {0}/{1}({2})", abName, WebUtil.GetDomainName(_domainId), abId));
        }
        finally
        {
            cnn.Close();
        }
    }
}
