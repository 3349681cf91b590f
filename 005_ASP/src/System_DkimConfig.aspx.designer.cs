public partial class System_DkimConfig {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadGrid DkimGrid;
}
