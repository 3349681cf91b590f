public partial class MailServer_WebAccessConnList {
    protected global::Telerik.Web.UI.RadGrid LoginGrid;
}
