public partial class Domain_User_UserRestore {
    protected global::System.Web.UI.WebControls.ListBox AccountListBox;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    protected global::System.Web.UI.WebControls.Button RecoverButton;
}
