public partial class _Default {
    protected global::Telerik.Web.UI.RadMenu MainMenu;
    protected global::Telerik.Web.UI.RadPane RightPane;
}
