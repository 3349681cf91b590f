public partial class System_Control_NetBind {
    protected global::System.Web.UI.WebControls.RadioButton AllowAllRadio;
    protected global::System.Web.UI.WebControls.RadioButton AllowIPRadio;
    protected global::System.Web.UI.WebControls.TextBox IPTextBox;
    protected global::System.Web.UI.WebControls.TextBox PortTextBox;
}
