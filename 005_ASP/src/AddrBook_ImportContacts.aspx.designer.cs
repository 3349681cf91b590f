public partial class AddrBook_ImportContacts {
    protected global::Telerik.Web.UI.RadToolBar DomainConnToolBar;
    protected global::Telerik.Web.UI.RadProgressArea UploadProgressArea;
    protected global::System.Web.UI.WebControls.FileUpload FileUpload;
    protected global::System.Web.UI.WebControls.RadioButton DupProc1;
    protected global::System.Web.UI.WebControls.RadioButton DupProc2;
    protected global::System.Web.UI.WebControls.Label ResultLabel1;
    protected global::System.Web.UI.WebControls.Label ResultLabel2;
    protected global::System.Web.UI.WebControls.Panel ResultPanel;
}
