public partial class System_SmtpsConfig {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::System.Web.UI.WebControls.TextBox GlobalHostNameTextBox;
    protected global::System.Web.UI.WebControls.CheckBox TlsCheckBox;
}
