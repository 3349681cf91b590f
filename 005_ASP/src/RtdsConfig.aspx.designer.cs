public partial class Rtds_RtdsConfig {
    protected global::Telerik.Web.UI.RadButton ApplyButton;
    protected global::System.Web.UI.WebControls.ListBox ExceptListBox;
    protected global::System.Web.UI.WebControls.CheckBox SmtpCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox Pop3CheckBox;
    protected global::System.Web.UI.WebControls.CheckBox ImapCheckBox;
}
