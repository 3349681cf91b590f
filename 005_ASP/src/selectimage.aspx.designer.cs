public partial class User_SelectImage {
    protected global::Telerik.Web.UI.RadAsyncUpload AsyncUpload;
    protected global::Telerik.Web.UI.RadImageEditor ImageEditor;
}
