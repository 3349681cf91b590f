public partial class Campaign_Relay_SendProperties {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;
    protected global::System.Web.UI.Timer SendQTimer;
    protected global::System.Web.UI.WebControls.Label CampaignNameLabel;
    protected global::System.Web.UI.WebControls.Label CampaignDescLabel;
    protected global::System.Web.UI.WebControls.Label CampaignIDLabel;
    protected global::System.Web.UI.WebControls.Label CampaignNoLabel;
    protected global::System.Web.UI.WebControls.Label CreateTimeLabel;
    protected global::System.Web.UI.WebControls.Label StatusLabel;
    protected global::System.Web.UI.WebControls.Button ChangeStatusButton;
    protected global::System.Web.UI.WebControls.Label DatabaseUsageLabel;
    protected global::System.Web.UI.WebControls.Label LogUsageLabel;
    protected global::System.Web.UI.WebControls.Label SendQueueUsageLabel;
    protected global::System.Web.UI.WebControls.HyperLink SendQueueSizeLink;
    protected global::System.Web.UI.WebControls.HyperLink SendLogLink;
    protected global::System.Web.UI.WebControls.Panel SummaryPanel;
    protected global::Telerik.Web.UI.RadGrid SummaryGrid;
    protected global::Telerik.Web.UI.RadGrid EventLogGrid;
}
