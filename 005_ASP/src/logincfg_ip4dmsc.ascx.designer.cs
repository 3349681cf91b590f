public partial class MailServer_Ip4Domestic {
    protected global::System.Web.UI.WebControls.ListBox IpListBox;
    protected global::System.Web.UI.WebControls.Button RemoveButton;
}
