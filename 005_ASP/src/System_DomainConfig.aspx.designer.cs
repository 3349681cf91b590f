public partial class System_DomainConfig {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::System.Web.UI.WebControls.DropDownList DomainConnList;
    protected global::System.Web.UI.WebControls.DropDownList DomainTimeoutList;
    protected global::Telerik.Web.UI.RadGrid DomainConnGrid;
    protected global::Telerik.Web.UI.RadGrid DomainTimeoutGrid;
}
