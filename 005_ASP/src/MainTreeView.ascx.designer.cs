public partial class Navigator_MainTreeView {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::Telerik.Web.UI.RadTreeView MainTreeView;
    protected global::Telerik.Web.UI.RadContextMenu Campaign2RootMenu;
    protected global::Telerik.Web.UI.RadContextMenu SecureContextMenu;
    protected global::Telerik.Web.UI.RadContextMenu Folder2ContextMenu;
}
