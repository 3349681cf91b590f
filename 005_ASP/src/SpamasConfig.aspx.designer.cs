public partial class Spamout_SpamasConfig {
    protected global::Telerik.Web.UI.RadButton ApplyButton;
    protected global::System.Web.UI.WebControls.CheckBox SpamAsCheckBox;
    protected global::System.Web.UI.WebControls.TextBox ScoreTextBox;
    protected global::System.Web.UI.WebControls.TextBox LimitTextBox;
    protected global::System.Web.UI.WebControls.TextBox WaitTextBox;
    protected global::System.Web.UI.WebControls.CheckBox RdnsCheckBox;
}
