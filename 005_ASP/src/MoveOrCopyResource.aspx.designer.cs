public partial class Media_ImageManager_MoveOrCopyResource {
    protected global::Telerik.Web.UI.RadTreeView ResourceTreeView;
}
