public partial class MailServer_Pop3LockUser {
    protected global::Telerik.Web.UI.RadGrid LockGrid;
}
