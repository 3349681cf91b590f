public partial class MailServer_SmtprLockUser {
    protected global::Telerik.Web.UI.RadGrid LockGrid;
}
