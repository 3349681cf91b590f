public partial class Domain_Mailing_MailingList {
    protected global::Telerik.Web.UI.RadGrid MailingGrid;
}
