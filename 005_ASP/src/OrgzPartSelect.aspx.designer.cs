// The controls of OrgzPartSelect.aspx that its code-behind uses.
public partial class Domain_Organization_OrgzPartSelect
{
    protected global::Telerik.Web.UI.RadTreeView OrgzTree;
}
