public partial class MailServer_LoginInfoView {
    protected global::Telerik.Web.UI.RadGrid LoginInfoGrid;
}
