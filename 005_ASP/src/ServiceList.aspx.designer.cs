public partial class MailServer_ServiceList {
    protected global::System.Web.UI.WebControls.TextBox DomainTextBox;
    protected global::System.Web.UI.WebControls.TextBox HostTextBox;
    protected global::System.Web.UI.WebControls.TextBox AccountTextBox;
    protected global::System.Web.UI.WebControls.TextBox PasswdTextBox;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    protected global::Telerik.Web.UI.RadGrid ServiceGrid;
}
