public partial class Domain_Addrbook_AddrbookConfig {
    protected global::System.Web.UI.WebControls.Label IDLabel;
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.TextBox DescTextBox;
    protected global::System.Web.UI.WebControls.TextBox ShowOrder;
    protected global::System.Web.UI.WebControls.CheckBox LdapCheckBox;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected global::Domain_Access_ResourceAccess ResAccess;
    protected global::Telerik.Web.UI.RadButton ApplyButton;
}
