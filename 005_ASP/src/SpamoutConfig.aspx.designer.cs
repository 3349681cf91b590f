public partial class Spamout_SpamoutConfig {
    protected global::Telerik.Web.UI.RadButton ApplyButton;
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected global::System.Web.UI.WebControls.TextBox SpamLimitTextBox;
    protected global::System.Web.UI.WebControls.TextBox HamLimitTextBox;
    protected global::System.Web.UI.WebControls.TextBox KeepDayTextBox;
    protected global::System.Web.UI.WebControls.Label EngineVersionLabel;
    protected global::System.Web.UI.WebControls.Label CorpusVersionLabel;
    protected global::System.Web.UI.WebControls.Label TotalCountLabel;
    protected global::System.Web.UI.WebControls.Label SpamCountLabel;
    protected global::System.Web.UI.WebControls.Label HamCountLabel;
    protected global::System.Web.UI.WebControls.Label HamCountRateLabel;
    protected global::System.Web.UI.WebControls.Label WordCountLabel;
}
