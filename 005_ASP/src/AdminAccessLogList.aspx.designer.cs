public partial class SysAdmin_AdminAccessLogList {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected global::System.Web.UI.WebControls.TextBox AccountTextBox;
    protected global::System.Web.UI.WebControls.DropDownList OperationList;
    protected global::System.Web.UI.WebControls.TextBox PageTextBox;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
