public partial class Domain_Approval_PersonSelectDialog {
    protected global::Telerik.Web.UI.RadComboBox RsOrgzComboBox;
    protected global::Telerik.Web.UI.RadTreeView OrgzTree;
}
