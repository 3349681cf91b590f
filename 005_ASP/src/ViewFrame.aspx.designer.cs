public partial class Mail_PermitSend_ViewFrame {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::Telerik.Web.UI.RadPane MainPane;
}
