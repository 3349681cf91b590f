public partial class Media_ImageManager_ResourceView {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::System.Web.UI.WebControls.Image Image1;
}
