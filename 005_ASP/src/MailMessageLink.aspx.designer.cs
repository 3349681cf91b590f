public partial class Campaign_Send_MailMessageLink {
    protected global::Telerik.Web.UI.RadTabStrip TargetingTabStrip;
    protected global::Telerik.Web.UI.RadGrid LinkGrid;
}
