public partial class LoginUser_LoginUserEdit {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::System.Web.UI.WebControls.Label PageTitle;
    protected global::System.Web.UI.WebControls.TextBox LoginUserNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox LoginUserPwdTextBox;
    protected global::System.Web.UI.WebControls.DropDownList TypeDropDownList;
    protected global::System.Web.UI.WebControls.CheckBox UseLoginUserCheckBox;
    protected global::System.Web.UI.WebControls.TextBox LoginUserDescTextBox;
}
