public partial class Mail_PermitSend_View {
    protected global::System.Web.UI.WebControls.Label FromAddrLabel;
    protected global::System.Web.UI.WebControls.Label ToAddrLabel;
    protected global::System.Web.UI.WebControls.Label CcAddrLabel;
    protected global::System.Web.UI.WebControls.Label BccAddrLabel;
    protected global::System.Web.UI.WebControls.Label RecvDateLabel;
    protected global::System.Web.UI.WebControls.Label SubjectLabel;
    protected global::System.Web.UI.WebControls.PlaceHolder AttachPane;
    protected global::System.Web.UI.WebControls.PlaceHolder MsgBodyHolder;
}
