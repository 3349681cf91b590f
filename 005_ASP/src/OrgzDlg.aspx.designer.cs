public partial class Domain_Access_OrgzDlg {
    protected global::Telerik.Web.UI.RadComboBox OrgzComboBox;
    protected global::Telerik.Web.UI.RadTreeView OrgzTree;
}
