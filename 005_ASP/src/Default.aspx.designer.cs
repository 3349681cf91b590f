public partial class Media_ImageManager_Default {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadTreeView MainTreeView;
}
