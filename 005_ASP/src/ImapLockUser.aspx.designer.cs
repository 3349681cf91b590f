public partial class MailServer_ImapLockUser {
    protected global::Telerik.Web.UI.RadGrid LockGrid;
}
