public partial class Domain_Mailing_MailingConfig {
    protected global::System.Web.UI.WebControls.TextBox UserTextBox;
    protected global::System.Web.UI.WebControls.Label DomainLabel;
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.CheckBox OnlyAuthCheckBox;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    protected global::System.Web.UI.WebControls.ListBox MailingListBox;
    protected global::System.Web.UI.WebControls.TextBox EmailTextBox;
    protected global::System.Web.UI.WebControls.ListBox UserListBox;
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected global::Telerik.Web.UI.RadButton ApplyButton;
}
