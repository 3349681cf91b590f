public partial class Domain_Approval_AppLineEdit {
    protected global::Telerik.Web.UI.RadGrid ApvLineGrid;
    protected global::Telerik.Web.UI.RadComboBox RightsComboBox;
    protected global::Telerik.Web.UI.RadNumericTextBox StepNoTextBox;
}
