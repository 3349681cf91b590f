public partial class Domain_PermitSend_Settings {
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::Telerik.Web.UI.RadNumericTextBox RetainDaysTextBox;
    protected global::System.Web.UI.WebControls.CheckBox FilterCheckBox0;
    protected global::System.Web.UI.WebControls.CheckBox FilterCheckBox1;
    protected global::System.Web.UI.WebControls.CheckBox FilterCheckBox2;
    protected global::System.Web.UI.WebControls.TextBox FilterUrlTextBox;
    protected global::System.Web.UI.WebControls.CheckBox RejectMailApplyCheckBox;
    protected global::System.Web.UI.WebControls.TextBox FromAddrTextBox;
    protected global::System.Web.UI.WebControls.TextBox FromNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox SubjectTextBox;
    protected global::System.Web.UI.WebControls.TextBox BodyTextBox;
}
