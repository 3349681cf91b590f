/*
 * Lists the shared mailboxes of one domain in a paged grid and deletes them on request. The domain
 * comes from the value parameter and the start page from page, which lets the config page redirect
 * back to the page the user came from. Rows are loaded through NeedDataSource, and a domain admin
 * viewing another domain gets no rows. Each delete is written to the admin access log.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using System.Web.Profile;
using ASP;

public partial class Domain_Mailbox_MailboxList : System.Web.UI.Page
{
    #region HelperProperties
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }

    protected override void InitializeCulture()
    {
        string uiCulture = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiCulture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);

        base.InitializeCulture();
    }
    #endregion

    #region Private Field
    protected Guid _domainId;
    protected int _page;
    #endregion

    #region  Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        if (!IsPostBack)
        {
            MailboxGrid.PageSize = AppSetting.GridDefaultPageSize;
            // Size and index are set only on first load; on postback the grid keeps its own paging
            // state.
            MailboxGrid.CurrentPageIndex = _page;
        }
    }
    #endregion

    #region  Grid Event Handler
    protected void MailboxGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        // Returning without setting a data source leaves the grid empty for a domain admin of
        // another domain.
        if (user.GroupType == Mcsp.AccessGroupType.DomainAdmin && user.DmId != _domainId)
            return; 

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsMailboxSelectByOwner(conn, _domainId);
        MailboxGrid.DataSource = ds;
    }

    protected void MailboxGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        Guid mbId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["mb_id"];
        string mbName = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["mb_name"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // There is no catch, so a failed delete or log insert propagates, and finally only closes
        // the connection. The log entry is written only after the delete call returns.
        try
        {
            conn.Open();

            Mcsp.McRsMailboxDelete(conn, mbId);
            Mcsp.McAdminAccessLogInsert(conn, null,
                WebUtil.GetClientIP(), 
                WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified,
                string.Format("공유 메일함 삭제: {0}/{1}({2})", mbName, WebUtil.GetDomainName(_domainId), mbId));
        }
        finally
        {
            conn.Close();
        }
    }

    protected string GetMailboxUsage(long usedSize)
    {
        // 1073741824 is 1024 cubed bytes, so 1610612736 bytes shows as "1.5 GB", with one decimal
        // in the current culture.
        return string.Format("{0:F1} GB", usedSize / 1073741824.0);
    }
    #endregion
}
