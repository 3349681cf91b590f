public partial class Campaign_Send_CampaignAttach {
    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
}
