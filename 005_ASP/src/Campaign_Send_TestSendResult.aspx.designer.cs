public partial class Campaign_Send_TestSendResult {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::System.Web.UI.WebControls.Label AlertMsgLabel;
    protected global::Telerik.Web.UI.RadGrid CampaignTestResultGrid;
}
