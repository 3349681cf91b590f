public partial class MailServer_NetBind {
    protected global::System.Web.UI.WebControls.RadioButton AllowAllButton;
    protected global::System.Web.UI.WebControls.RadioButton AllowIpButton;
    protected global::System.Web.UI.WebControls.TextBox IpTextBox;
    protected global::System.Web.UI.WebControls.TextBox PortTextBox;
    protected global::System.Web.UI.WebControls.TextBox SslPortTextBox;
    protected global::System.Web.UI.WebControls.Label PortDescLabel1;
    protected global::System.Web.UI.WebControls.Label PortDescLabel2;
    protected global::System.Web.UI.WebControls.Label PortDescLabel3;
    protected global::System.Web.UI.WebControls.Panel SslPanel;
}
