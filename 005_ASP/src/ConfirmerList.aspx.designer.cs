public partial class Domain_PermitSend_ConfirmerList {
    protected global::System.Web.UI.WebControls.Label ConfirmerLabel;
    protected global::Telerik.Web.UI.RadGrid MsgGridView;
}
