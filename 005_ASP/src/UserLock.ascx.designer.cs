public partial class MailServer_UserLock {
    protected global::System.Web.UI.WebControls.Label ServerLabel;
    protected global::System.Web.UI.WebControls.CheckBox LockCheckBox;
    protected global::System.Web.UI.WebControls.TextBox LockTimeTextBox;
    protected global::System.Web.UI.WebControls.TextBox LockFailTextBox;
}
