public partial class MailServer_SmtpsConfig {
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::MailServer_NetBind4Smtps NetBindPage;
    protected global::MailServer_Dns DnsPage;
    protected global::MailServer_Outbound OutboundPage;
    protected global::MailServer_SenderQueue SenderQueuePage;
    protected global::MailServer_BlockSending BlockSending;
    protected global::MailServer_LogOption4Smtps LogOption;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
