public partial class Campaign_Report_LinkClickByDomain {
    protected global::System.Web.UI.WebControls.Label CampaignLabel;
    protected global::System.Web.UI.WebControls.HyperLink ReportLink;
    protected global::System.Web.UI.WebControls.Label LinkNameLabel;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
