/*
 * Dialog page that shows a domain's organizations as a tree. The first request fills the combo box
 * with the organizations owned by the domain and selects the first one. It then builds a tree from
 * that organization's rows, using only the nodes of organization type. Changing the combo
 * selection rebuilds the tree. A DomainAdmin opening another domain gets an empty combo box, and
 * LoadOrganization then returns early.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using Mc = TORVINIA.MailCarrier.StgBase.Mcsp;


public partial class Domain_Access_OrgzDlg : System.Web.UI.Page, IRequiresSessionState
{
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }


    /// <summary>
    /// Read from the "domain" query value on every request, but only used when the combo box is
    /// filled on the first load.
    /// </summary>
    Guid _domainId;


    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("domain");

        if (!IsPostBack)
        {
            WebUser.AdminInfo ai = WebUser.CurrentUser;
            // Returning here leaves the combo box empty, so later calls to LoadOrganization stop
            // at its null SelectedItem check.
            if (ai.GroupType == Mc.AccessGroupType.DomainAdmin && ai.DmId != _domainId)
                return;

            LoadOrgzList();
            LoadOrganization();
        }
    }


    protected void OrgzComboBox_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        LoadOrganization();
    }


    protected void LoadOrgzList()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mc.McRsOrganizationSelectByOwner(conn, _domainId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["or_name"];
            string id = dr["or_id"].ToString();

            OrgzComboBox.Items.Add(new RadComboBoxItem(name, id));
        }

        // Selecting the first item lets LoadOrganization build a tree right away on first load.
        if (OrgzComboBox.Items.Count > 0)
            OrgzComboBox.Items[0].Selected = true;
    }


    private void LoadOrganization()
    {
        if (OrgzComboBox.SelectedItem == null) return;
        Guid orgzid = new Guid(OrgzComboBox.SelectedValue);

        // The tree is cleared before each rebuild so a changed selection does not append to the
        // previous tree.
        OrgzTree.Nodes.Clear();

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mc.McOrganizationSelectByOrId(conn, orgzid);
        DataTable dt = ds.Tables[0];
        dt.PrimaryKey = new DataColumn[] { dt.Columns["orz_parent"], dt.Columns["orz_id"] };

        // Root rows are sorted by orz_vieworder and then orz_name. Deeper levels are sorted
        // differently, by orz_type and then orz_name.
        DataRow[] rows = dt.Select(
            string.Format("orz_parent='{0}'", Guid.Empty.ToString()),
            "orz_vieworder,orz_name");
        foreach (DataRow dr in rows)
        {
            string id = dr["orz_id"].ToString();
            Mc.OrgzNodeType nodetype = (Mc.OrgzNodeType)dr["orz_type"];
            // Rows of any other node type are skipped, and so is everything beneath them.
            if (nodetype == Mc.OrgzNodeType.OrganzationNode)
            {
                RadTreeNode node = new RadTreeNode((string)dr["orz_name"]);
                node.Value = id;
                node.ImageUrl = "~/Images/Organization/Part.gif";
                OrgzTree.Nodes.Add(node);
                LoadOrganization(dt, id, node);

                // Only the root nodes are expanded. Deeper levels start collapsed.
                node.Expanded = true;
            }
        }

        // A placeholder node with the "NoOrgzItem" local resource text is shown when no root
        // organization exists.
        if (OrgzTree.Nodes.Count == 0)
        {
            RadTreeNode node = new RadTreeNode(GetLocalResourceObject("NoOrgzItem").ToString());
            OrgzTree.Nodes.Add(node);
        }
    }


    // Load Organization
    private void LoadOrganization(DataTable dt, string parent, RadTreeNode parentNode)
    {
        // Adds the children of parent under parentNode, depth-first, recursing into each
        // organization child.
        DataRow[] rows = dt.Select(string.Format("orz_parent='{0}'", parent), "orz_type,orz_name");

        foreach (DataRow dr in rows)
        {
            string id = dr["orz_id"].ToString();
            Mc.OrgzNodeType nodetype = (Mc.OrgzNodeType)dr["orz_type"];

            if (nodetype == Mc.OrgzNodeType.OrganzationNode)
            {
                RadTreeNode node = new RadTreeNode((string)dr["orz_name"]);
                node.Value = id;
                node.ImageUrl = "~/Images/Organization/Part.gif";
                parentNode.Nodes.Add(node);
                LoadOrganization(dt, id, node);
            }
        }
    }
}
