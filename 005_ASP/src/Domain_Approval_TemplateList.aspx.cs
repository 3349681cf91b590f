/*
 * Lists the approval templates of one domain in a paged grid, deletes a template on request, and
 * renders text for the grid's columns. The domain id is read from the request on every load and is
 * then used by the data, delete and link helpers, so Page_Load must run before them. Each page
 * change is stored as a browser history point, and the history navigate handler replays it by
 * restoring the page index and rebinding. Domain administrators get rows only for their own
 * domain, and each delete is recorded in the admin access log on the same connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;

using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Approval_TemplateList : System.Web.UI.Page
{
    /// <summary>
    /// Key for the grid's page index inside each history point; the page-change handler writes it
    /// and the navigate handler reads it back.
    /// </summary>
    private const string HistoryKeyPage = "page";
    protected Guid _domainId;

    #region Property

    protected DefaultProfile Profile
    {
        get { return Context.Profile as DefaultProfile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return this.Context.ApplicationInstance as ASP.global_asax; }
    }

    #endregion

    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;

        // The formatting culture must be specific, so CreateSpecificCulture turns a neutral name
        // such as "ko" into "ko-KR"; the UI culture may stay neutral because it only drives
        // resource lookup.
        Thread.CurrentThread.CurrentCulture =
                                    CultureInfo.CreateSpecificCulture(culture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        base.InitializeCulture();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("value");
        // The default page size is set only on the first request, so a size changed on the grid
        // survives postbacks through view state.
        if (!IsPostBack)
            ApvTemplateGrid.PageSize = AppSetting.GridDefaultPageSize;
    }

    #region event handler
    protected void RadScriptManager1_OnNavigate(Object sender, HistoryEventArgs e)    // history state
    {
        string pageindex = "0";

        // A history point without the key, such as the initial page state, falls back to page 0; a
        // value that is not an integer makes int.Parse throw.
        if (e.State[HistoryKeyPage] != null)
            pageindex = e.State[HistoryKeyPage];


        ApvTemplateGrid.MasterTableView.CurrentPageIndex = int.Parse(pageindex);
        ApvTemplateGrid.Rebind();
    }
    protected void ApvTemplateGrid_PageIndexChanged(object sender, Telerik.Web.UI.GridPageChangedEventArgs e)
    {
        ScriptManager.GetCurrent(this).AddHistoryPoint(HistoryKeyPage, e.NewPageIndex.ToString());
    }
    protected void ApvTemplateGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        // A domain administrator asking for another domain returns without setting DataSource, so
        // the grid gets no rows; every other group type can list any domain.
        if (ai.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
            ai.DmId != _domainId)
        {
            return;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.ApvTemplateSelectAll(conn, _domainId);
        ApvTemplateGrid.DataSource = ds;
    }
    protected void ApvTemplateGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        int index = e.Item.ItemIndex;
        // Both values come from the grid's data keys, so apt_id and apt_code must be listed among
        // its key names; the casts assume a Guid and a string.
        Guid templateId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["apt_id"];
        string name = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["apt_code"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // The log insert runs only after the delete returns without throwing, and the finally
            // block closes the connection either way.
            Mcsp.ApvTemplateDelete(conn, null, templateId);
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                                WebUser.CurrentUser.UserId,
                                (int)Mcsp.AdminJobRefType.ApprovalTemplateDelete,
                                string.Format("결재 템플릿 삭제: {0}/{1}", name, WebUtil.GetDomainName(_domainId)));
        }
        finally
        {
            conn.Close();
        }

    }

    #endregion


    protected string GetKeepDays(int keepDays)
    {
        // Days are turned into whole years by integer division: 730 gives "2", 400 gives "1" and
        // 100 gives "0"; zero or negative days use the KeepDay2 text.
        if (keepDays > 0)
            return string.Format(GetLocalResourceObject("KeepDay1").ToString(), (keepDays / 365).ToString());

        return GetLocalResourceObject("KeepDay2").ToString();
    }
    protected string GetTemplateEdit(Guid templateId, string name)
    {
        return string.Format("<a href='TemplateEdit.aspx?new=false&template={0}&domain={1}'>{2}</a>",
            templateId, _domainId, name);
    }
    protected string GetTemplateApply(object flag)
    {
        int f = McspUtil.IsNull(flag, 0);
        // Only bit 1 of the flag is tested: 0 or 2 give "O", while 1 or 3 give "X".
        if ((f & 1) <= 0)
            return "O";

        return "X";
    }

}
