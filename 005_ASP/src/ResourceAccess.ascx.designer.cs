public partial class Domain_Access_ResourceAccess {
    protected global::System.Web.UI.WebControls.ListBox UserListBox;
    protected global::System.Web.UI.WebControls.CheckBoxList AuthorityList;
    protected global::System.Web.UI.WebControls.Button AddOrgzButton;
}
