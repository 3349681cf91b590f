public partial class Domain_Access_AccessGroupConfig {
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.TextBox DescTextBox;
    protected global::System.Web.UI.WebControls.ListBox UserListBox;
    protected global::System.Web.UI.WebControls.ListBox GroupListBox;
    protected global::System.Web.UI.WebControls.Button AddButton;
    protected global::System.Web.UI.WebControls.Button DelButton;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
}
