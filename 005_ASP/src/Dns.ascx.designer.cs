public partial class MailServer_Dns {
    protected global::System.Web.UI.WebControls.TextBox Dns1TextBox;
    protected global::System.Web.UI.WebControls.TextBox Dns2TextBox;
}
