public partial class MailServer_Archive_MailFrame {
    protected global::Telerik.Web.UI.RadPane MainPane;
}
