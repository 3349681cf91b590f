public partial class Etc_Mobile {
    protected global::Telerik.Web.UI.RadGrid MobileGrid;
}
