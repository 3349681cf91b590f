public partial class Navigator_MainTree {
    protected global::Telerik.Web.UI.RadTreeView MainTreeView;
}
