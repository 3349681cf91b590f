public partial class AddrBook_Default {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadGrid AddrBookGrid;
}
