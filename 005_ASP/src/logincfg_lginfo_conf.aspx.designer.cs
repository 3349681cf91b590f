public partial class MailServer_LoginInfoConfig {
    protected global::System.Web.UI.WebControls.TextBox NoLoginDaysTextBox;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
