/*
 * Shows a dialog for picking a person from the organizations owned by the domain in the query
 * string. On the first request, those organizations fill a combo box, and the first one is loaded
 * into a tree. Choosing a different organization rebuilds the tree. Part nodes carry the value "*"
 * and member nodes carry the member ID, so the two can be told apart by value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Contact;
using Telerik.Web.UI;

public partial class Domain_Approval_PersonSelectDialog : System.Web.UI.Page
{
    private Guid _domainId;

    protected override void InitializeCulture()
    {
        var userlanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(userlanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userlanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("domain");
        if (IsPostBack == false)
            LoadRsOrganization();
    }

    protected void RsOrgzComboBox_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
    {
        // If the combo is empty, there is no selection to parse.
        if (RsOrgzComboBox.Items.Count > 0)
        {
            Guid orgzId = new Guid(RsOrgzComboBox.SelectedValue);
            LoadOrganization(orgzId);
        }
    }

    private void LoadRsOrganization()
    {
        var userInfo = WebUser.CurrentUser;
        // A domain admin viewing another domain's page gets an empty combo and no tree.
        if (userInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && userInfo.DmId != _domainId)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // The first table must have or_name and or_id columns, with or_id a Guid.
        DataSet readDs = Mcsp.McRsOrganizationSelectByOwner(conn, _domainId);
        foreach (DataRow row in readDs.Tables[0].Rows)
        {
            RsOrgzComboBox.Items.Add(new RadComboBoxItem((string)row["or_name"], ((Guid)row["or_id"]).ToString()));
        }
        // The first organization is loaded at once, so the tree is not empty on the first display.
        if (RsOrgzComboBox.Items.Count > 0)
        {
            Guid orgzId = new Guid(RsOrgzComboBox.Items[0].Value);
            LoadOrganization(orgzId);
        }
    }

    private void LoadOrganization(Guid orgzId)
    {
        Organization orgz = new Organization(orgzId);
        orgz.Load(true);

        // The tree is cleared so that switching organizations replaces it instead of adding to it.
        OrgzTree.Nodes.Clear();
        foreach (OrganizationPart part in orgz.Parts)
        {
            RadTreeNode item = new RadTreeNode(part.Name, "*");
            item.ImageUrl = "~/Images/Organization/Part.gif";
            OrgzTree.Nodes.Add(item);
            TraversePart(item, part);
        }
    }

    /// <summary>
    /// Sub-parts are added, each filled recursively, before this part's members. So within a part,
    /// members come after all nested parts.
    /// </summary>
    private void TraversePart(RadTreeNode parentNode, OrganizationPart part)
    {
        foreach (OrganizationPart subPart in part.Parts)
        {
            RadTreeNode item = new RadTreeNode(subPart.Name, "*");
            item.ImageUrl = "~/Images/Organization/Part.gif";
            parentNode.Nodes.Add(item);
            TraversePart(item, subPart);
        }
        foreach (OrganizationMember member in part.Members)
        {
            // A non-empty title follows the name after a space. For example, "A" and "Lead" give
            // "A Lead".
            var memberName = member.Title != "" ? string.Format("{0} {1}", member.Name, member.Title) : member.Name;
            RadTreeNode item = new RadTreeNode(memberName, member.MemberID.ToString());
            item.ImageUrl = "~/Images/Organization/Member.gif";
            parentNode.Nodes.Add(item);
        }
    }
}
