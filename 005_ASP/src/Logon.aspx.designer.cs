public partial class Logon {
    protected global::System.Web.UI.WebControls.TextBox UserTextbox;
    protected global::System.Web.UI.WebControls.TextBox PwdTextbox;
    protected global::System.Web.UI.WebControls.DropDownList LangComboBox;
    protected global::System.Web.UI.WebControls.Button LogonButton;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
}
