public partial class Campaign_Send_SendOptions {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::Campaign_Control_CampaignConfig CampaignConfigPage;
    protected global::Campaign_Control_HeloDomain HeloDomainPage;
    protected global::Campaign_Control_Retry RetryPage;
    protected global::Campaign_Control_Outbound OutboundPage;
    protected global::Campaign_Control_Dkim DkimPage;
    protected global::Campaign_Control_Etc EtcPage;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Label NoticeLabel;
    protected global::Control_HelpLinkButtonControl HelpLinkButtonControl1;
}
