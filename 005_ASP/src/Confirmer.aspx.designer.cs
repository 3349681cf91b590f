public partial class Domain_PermitSend_Confirmer {
    protected global::Telerik.Web.UI.RadComboBox ConfirmerComboBox;
    protected global::System.Web.UI.WebControls.TextBox DescTextBox;
    protected global::System.Web.UI.WebControls.CheckBox AutoApvCheckBox;
    protected global::Telerik.Web.UI.RadListBox UserListBox;
    protected global::Telerik.Web.UI.RadListBox ConfirmListBox;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
}
