public partial class MailServer_WebAccessLogList {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.DropDownList DomainList;
    protected global::System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected global::System.Web.UI.WebControls.TextBox MailAddrTextBox;
    protected global::System.Web.UI.WebControls.DropDownList OperationList;
    protected global::System.Web.UI.WebControls.TextBox PageTextBox;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
