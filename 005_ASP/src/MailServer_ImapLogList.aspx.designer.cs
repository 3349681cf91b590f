public partial class MailServer_ImapLogList {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected global::System.Web.UI.WebControls.TextBox UserTextBox;
    protected global::System.Web.UI.WebControls.DropDownList ErrCodeList;
    protected global::System.Web.UI.WebControls.CheckBox ExceptRtdsCheckBox;
    protected global::System.Web.UI.WebControls.TextBox PageTextBox;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
