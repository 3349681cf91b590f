public partial class Domain_Mailbox_MailboxList {
    protected global::Telerik.Web.UI.RadGrid MailboxGrid;
}
