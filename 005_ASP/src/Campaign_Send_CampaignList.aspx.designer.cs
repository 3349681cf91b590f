public partial class Campaign_Send_CampaignList {
    protected global::System.Web.UI.WebControls.Label PageTitle;
    protected global::System.Web.UI.WebControls.Button UpdateSpaceButton;
    protected global::Telerik.Web.UI.RadGrid SendCampaign;
}
