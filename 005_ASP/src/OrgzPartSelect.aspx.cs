/*
 * Builds a tree of one organization's part-type nodes under a synthetic root whose value is the
 * empty Guid. The organization comes from the orid query parameter. The node named by the id
 * parameter is left out, and so is everything below it, because recursion only continues through
 * nodes that were added. Domain administrators get the tree only for organizations their own
 * domain owns. The tree is built on first load only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;
using System.Web.Profile;
using ASP;

public partial class Domain_Organization_OrgzPartSelect : System.Web.UI.Page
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
    private Guid _orId;
    /// <summary>
    /// Compared case-insensitively with each row's orz_id text.
    /// </summary>
    protected string _movOrzId;
    #endregion

    #region  Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        _orId = WebParam.GetGuidParamValue("orid");
        _movOrzId = WebParam.GetStrParamValue("id");

        WebUser.AdminInfo admin = WebUser.CurrentUser;
        // A domain admin whose domain doesn't own the organization gets no tree at all, not even
        // the root.
        if (!IsPostBack && !(admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrganizationOwnerId(_orId)))
        {
            LoadOrganization();
        }
    }
    #endregion

    #region private method
    private void LoadOrganization()
    {
        OrgzTree.Nodes.Clear();

        RadTreeNode root = new RadTreeNode(Resources.McRes.OrgzRoot);
        // Top-level rows are those whose orz_parent text equals the empty Guid, since the first
        // recursive call filters by this value.
        root.Value = Guid.Empty.ToString();
        OrgzTree.Nodes.Add(root);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            // Any error while loading, setting the key or casting is swallowed by the empty catch,
            // leaving only the root, not expanded.
            DataSet ds = Mcsp.McOrganizationSelectByOrId(conn, _orId);

            DataTable dt = ds.Tables[0];

            // dt의 Primary Key 설정으로 기본정렬시에도 순서가 바뀌지 않도록 함
            dt.PrimaryKey = new DataColumn[] 
			{
				dt.Columns["orz_parent"],
				dt.Columns["orz_id"]
			};

            LoadOrganization(dt, root.Value, root);

            root.Expanded = true;
        }
        catch
        {
        }
    }

    private void LoadOrganization(DataTable dt, string parent, RadTreeNode parentNode)
    {
        // The parent id is quoted into the filter. Siblings are sorted by type, then view order,
        // then name.
        DataRow[] rows = dt.Select(
            String.Format("orz_parent='{0}'", parent),
            "orz_type,orz_vieworder, orz_name");

        foreach (DataRow row in rows)
        {
            string orzId = row["orz_id"].ToString();
            Mcsp.OrgzNodeType orzType = (Mcsp.OrgzNodeType)row["orz_type"];

            // A non-part row is skipped together with its whole subtree, even part rows beneath
            // it.
            if (orzType == Mcsp.OrgzNodeType.Part && string.Compare(_movOrzId,orzId,true) != 0)
            {
                RadTreeNode node = new RadTreeNode((string)row["orz_name"]);
                node.Value = orzId;

                node.ImageUrl = "~/Images/Organization/Part.gif";
                node.Expanded = true;

                parentNode.Nodes.Add(node);

                // Recursion depth follows the tree depth, so the orz_parent links must not form a
                // cycle.
                LoadOrganization(dt, orzId, node);
            }
        }
    }
    #endregion
}
