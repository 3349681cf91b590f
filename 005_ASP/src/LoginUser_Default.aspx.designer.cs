public partial class LoginUser_Default {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadGrid LoginUserGrid;
}
