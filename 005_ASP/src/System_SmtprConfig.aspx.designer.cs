public partial class System_SmtprConfig {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::System_Control_NetBind NetBindPage;
    protected global::System_Control_Auth AuthPage;
    protected global::System_Control_IpAccess IpAccessPage;
    protected global::System_Control_Etc EtcPgae;
}
