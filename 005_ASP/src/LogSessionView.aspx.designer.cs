public partial class MailServer_LogSessionView {
    protected global::System.Web.UI.WebControls.Label LogLabel;
}
