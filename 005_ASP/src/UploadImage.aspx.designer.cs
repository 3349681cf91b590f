public partial class Media_ImageManager_UploadImage {
    protected global::Telerik.Web.UI.RadToolBar AddrBookToolBar;
    protected global::Telerik.Web.UI.RadUpload RadUpload1;
}
