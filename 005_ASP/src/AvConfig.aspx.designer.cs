public partial class Antivirus_AvConfig {
    protected global::Telerik.Web.UI.RadButton ApplyButton;
    protected global::System.Web.UI.WebControls.RadioButton AvastButton;
    protected global::System.Web.UI.WebControls.RadioButton ClamavButton;
    protected global::System.Web.UI.WebControls.RadioButton MseButton;
    protected global::System.Web.UI.WebControls.CheckBox SophosCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox PreVirusCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox DenyCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox DenyVbaCheckBox;
    protected global::System.Web.UI.WebControls.Label UnsafeAttachLabel;
    protected global::System.Web.UI.WebControls.TextBox UnsafeAttach2;
}
