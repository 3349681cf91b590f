public partial class MailServer_Archive_LogList {
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
