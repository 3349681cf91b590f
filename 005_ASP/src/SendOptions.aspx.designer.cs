public partial class Campaign_Relay_SendOptions {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::Campaign_Control_CampaignConfig CampaignConfigPage;
    protected global::Campaign_Control_HeloDomain HeloDomainPage;
    protected global::Campaign_Control_Retry RetryPage;
    protected global::Campaign_Control_Outbound OutboundPage;
    protected global::Campaign_Control_Dkim DkimPage;
    protected global::Campaign_Control_Etc EtcPage;
}
