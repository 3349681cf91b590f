public partial class Spamout_MailView {
    protected global::System.Web.UI.WebControls.Label FromNameLabel;
    protected global::System.Web.UI.WebControls.Label FromAddrLabel;
    protected global::System.Web.UI.WebControls.Label ToNameLabel;
    protected global::System.Web.UI.WebControls.Label ToAddrLabel;
    protected global::System.Web.UI.WebControls.Label RecvDateLabel;
    protected global::System.Web.UI.WebControls.Label SubjectLabel;
    protected global::System.Web.UI.WebControls.PlaceHolder MsgBodyHolder;
}
