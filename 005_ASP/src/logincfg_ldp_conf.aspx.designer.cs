public partial class MailServer_LdapConfig {
    protected global::System.Web.UI.WebControls.TextBox HostTextBox;
    protected global::System.Web.UI.WebControls.TextBox PortTextBox;
    protected global::System.Web.UI.WebControls.TextBox DnTextBox;
    protected global::System.Web.UI.WebControls.TextBox PasswdTextBox;
}
