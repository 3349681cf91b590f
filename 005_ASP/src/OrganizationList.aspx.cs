/*
 * Lists the shared organizations owned by one domain in a Telerik grid and lets an administrator
 * delete them. Page_Load reads the domain id and starting page from request parameters. The grid's
 * data-source event uses the domain id to fetch rows. The delete command reads the row's keys,
 * removes the organization and writes an access-log entry on the same connection. Culture is set
 * from the current admin's UI language before the page runs.
 */
using System;
using Telerik.Web.UI;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI;
using System.Threading;
using System.Globalization;
using System.Collections;
using System.Data.SqlTypes;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Organization_OrganizationList : System.Web.UI.Page
{
    /// <summary>
    /// Read in Page_Load on every request, postbacks included, so the grid and delete handlers
    /// always have it.
    /// </summary>
    protected Guid _domainId;
    protected int _page;
    
	protected void Page_Load(object sender, EventArgs e)
	{
        _domainId = WebParam.GetGuidParamValue("value");

        _page = WebParam.GetIntParamValue("page", 0);

        // Page size and start page are applied only on first load, so postbacks don't reset the
        // page the user moved to.
        if (!IsPostBack)
        {
            OrgaGrid.PageSize = AppSetting.GridDefaultPageSize;
            OrgaGrid.CurrentPageIndex = _page;
        }
    }

    protected override void InitializeCulture()
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        string lang = admin.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void OrgaGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;

        // A domain admin may only list their own domain; for any other domain the grid is given no
        // data source.
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != _domainId)
            return;

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsOrganizationSelectByOwner(cn, _domainId);

        OrgaGrid.DataSource = ds;
    }

    protected void OrgaGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int index = e.Item.ItemIndex;

        // The grid's DataKeyValues must hold or_id and or_name for this row; the casts throw if
        // either is missing or of another type.
        Guid orId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["or_id"];
        string orName = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["or_name"];

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            // Delete and log share one open connection, so if the delete throws no log entry is
            // written; finally closes the connection either way.
            cn.Open();
            Mcsp.McRsOrganizationDelete(cn, orId);
            
            // The entry records the acting user, client IP and a message built from the
            // organization name, domain name and id.
            Mcsp.McAdminAccessLogInsert(cn, null, WebUtil.GetClientIP(), (SqlString)WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified,
                (SqlString)String.Format("공유 조직도 삭제: {0}/{1}({2})", orName, WebUtil.GetDomainName(_domainId), orId.ToString()));
        }
        finally
        {
            cn.Close();
        }
    }
}
