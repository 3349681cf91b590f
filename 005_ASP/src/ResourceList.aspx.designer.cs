public partial class Media_ImageManager_ResourceList {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::System.Web.UI.WebControls.DataList ResourceList;
    protected global::System.Web.UI.WebControls.HiddenField DeletedFilesHiddenField;
}
