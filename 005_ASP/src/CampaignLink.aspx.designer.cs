public partial class Campaign_Send_CampaignLink {
    protected global::Telerik.Web.UI.RadToolBar ActionToolbar;
    protected global::System.Web.UI.WebControls.TextBox LinkIDTextBox;
    protected global::System.Web.UI.WebControls.TextBox LinkNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox DestURLTextBox;
    protected global::System.Web.UI.WebControls.TextBox CreatedLinkTextBox;
}
