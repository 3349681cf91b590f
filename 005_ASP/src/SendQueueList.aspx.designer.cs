public partial class Campaign_Report_SendQueueList {
    protected global::System.Web.UI.WebControls.Label CampaignLabel;
    protected global::Telerik.Web.UI.RadGrid QueueGrid;
}
