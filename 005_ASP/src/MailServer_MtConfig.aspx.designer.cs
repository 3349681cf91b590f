public partial class MailServer_MtConfig {
    protected global::MailServer_Maintenance MaintenancePage;
    protected global::MailServer_ProtectServer ProtectServerPage;
    protected global::MailServer_NotifyMail NotifyMailPage;
    protected global::MailServer_Pop3Retr Pop3RetrPage;
    protected global::MailServer_Ip4Domestic Ip4DomesticPage;
    protected global::MailServer_WebPush WebPushPage;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
