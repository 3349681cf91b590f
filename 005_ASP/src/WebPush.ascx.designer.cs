public partial class MailServer_WebPush {
    protected global::System.Web.UI.WebControls.CheckBox WebPushCheckBox;
    protected global::System.Web.UI.WebControls.TextBox PublicKeyTextBox;
    protected global::System.Web.UI.WebControls.TextBox PrivateKeyTextBox;
    protected global::System.Web.UI.WebControls.Button CreateKeyButton;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
}
