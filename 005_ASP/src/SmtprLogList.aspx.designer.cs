public partial class MailServer_SmtprLogList {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected global::System.Web.UI.WebControls.TextBox FromaddTextBox;
    protected global::System.Web.UI.WebControls.TextBox ToAddrTextBox;
    protected global::System.Web.UI.WebControls.DropDownList SpamTypeList;
    protected global::System.Web.UI.WebControls.CheckBox ExceptRtdsCheckBox;
    protected global::System.Web.UI.WebControls.TextBox PageTextBox;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
