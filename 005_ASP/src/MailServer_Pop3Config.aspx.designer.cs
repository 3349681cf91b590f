public partial class MailServer_Pop3Config {
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected global::MailServer_NetBind NetBindPage;
    protected global::MailServer_Auth AuthPage;
    protected global::MailServer_IpAccess IpAccessPage;
    protected global::MailServer_UserLock LockPage;
    protected global::MailServer_Intranet IntranetPage;
    protected global::MailServer_LogOption LogOptionPage;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
