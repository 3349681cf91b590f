public partial class System_Control_Auth {
    protected global::System.Web.UI.WebControls.CheckBox AnonyCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox BasicCheckBox;
    protected global::System.Web.UI.WebControls.TextBox AuthIdTextBox;
    protected global::System.Web.UI.WebControls.TextBox AuthPwdTextBox;
}
