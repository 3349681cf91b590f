public partial class Campaign_Send_Preview {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadGrid PreviewGrid;
}
