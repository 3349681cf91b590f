public partial class MailServer_SmtpsLogList {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.TextBox FromTextBox;
    protected global::System.Web.UI.WebControls.TextBox ToTextBox;
    protected global::System.Web.UI.WebControls.DropDownList ErrTypeList;
    protected global::System.Web.UI.WebControls.TextBox PageTextBox;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
