public partial class Campaign_Send_ReportingFrame {
    protected global::Telerik.Web.UI.RadPane ContentPane;
    protected global::System.Web.UI.WebControls.Label CampaignNameLabel;
    protected global::System.Web.UI.WebControls.Label CampaignDescLabel;
    protected global::System.Web.UI.WebControls.Label CreateTimeLabel;
}
