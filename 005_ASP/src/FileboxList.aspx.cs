/*
 * Lists the shared fileboxes of one domain in a Telerik grid and lets an administrator delete
 * them. Page_Load reads the domain id and start page from request parameters. The grid gets its
 * rows from FileboxGrid_NeedDataSource, filtered by that domain, and FileboxGrid_DeleteCommand
 * removes a row and writes an admin access log entry.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;

using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.StgBase;

using Telerik.Web.UI;
using System.Globalization;
using System.Threading;

public partial class Domain_Filebox_FileboxList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Domain whose fileboxes are listed; set on every request in Page_Load and read by both grid
    /// handlers.
    /// </summary>
    Guid _domainId;
    int _page;

    protected override void InitializeCulture()
    {
        String language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        // Page size and start page are applied only on the first request, so postbacks keep the
        // paging the user has chosen.
        if (!IsPostBack)
        {
            FileboxGrid.PageSize = AppSetting.GridDefaultPageSize;
            FileboxGrid.CurrentPageIndex = _page;
        }
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        // The column is added during Init so it exists before view state is restored on postback,
        // and index 0 makes it the first column.
        if (GlobalConfig.SchemaVersion >= 715)
        {
            GridBoundColumn col;

            // 정렬번호
            col = new GridBoundColumn();
            col.DataField = "fb_order";
            col.HeaderText = GetLocalResourceObject("DisplayOrder").ToString();
            col.AllowSorting = true;
            col.HeaderStyle.Width = new Unit(120);
            col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            FileboxGrid.MasterTableView.Columns.AddAt(0, col);
        }
    }

    protected void FileboxGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo CurrentUser = WebUser.CurrentUser;
        // A domain administrator asking for another domain gets no data source, so the grid stays
        // empty.
        if (CurrentUser.GroupType == Mcsp.AccessGroupType.DomainAdmin && CurrentUser.DmId != _domainId)
            return;

        SqlConnection mySqlConnection = new SqlConnection(GlobalConfig.ConnString);
        DataSet fileboxDS = Mcsp.McRsFileboxSelectByOwner(mySqlConnection, _domainId);

        FileboxGrid.DataSource = fileboxDS;
    }

    protected void FileboxGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int pos = e.Item.ItemIndex;
        // The row's values come from the grid's data keys, so the grid must carry fb_id and
        // fb_name as keys or these casts fail.
        Guid fileboxId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[pos])["fb_id"];
        string rsName = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[pos])["fb_name"];

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cn.Open();
            // The log entry is written only after the delete returns, on the same connection, and
            // finally closes it even if either call throws.
            Mcsp.McRsFileboxDelete(cn, fileboxId);

            // 로그 삽입
            Mcsp.McAdminAccessLogInsert(cn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                new SqlString(String.Format("공유 파일함 삭제: {0}/{1}({2})", rsName, WebUtil.GetDomainName(_domainId), fileboxId)));
        }
        finally
        {
            cn.Close();
        }
    }

    /// <summary>
    /// Shows sizes in GiB (divided by 1 &lt;&lt; 30) and turns red above 80 percent; 9 GiB used of
    /// 10 GiB gives "9.0/10.0 GB (90.0%)" in red.
    /// </summary>
    protected string GetUsageString(long usedSize, long permitSize)
    {
        double usage = ((double)usedSize * 100.0) / (double)permitSize;
        if (usage > 80.0)
            return String.Format("<font color='red'>{0:F1}/{1:F1} GB ({2:F1}%)</font>", (double)usedSize / (1 << 30), (double)permitSize / (1 << 30), usage);
        else
            return String.Format("{0:F1}/{1:F1} GB ({2:F1}%)", (double)usedSize / (1 << 30), (double)permitSize / (1 << 30), usage);
    }
}
