public partial class Campaign_Relay_ReportingFrame {
    protected global::Telerik.Web.UI.RadPane ContentPane;
    protected global::System.Web.UI.WebControls.Label CampaignNameLabel;
    protected global::System.Web.UI.WebControls.Label CampaignDescLabel;
    protected global::System.Web.UI.WebControls.Label CreateTimeLabel;
}
