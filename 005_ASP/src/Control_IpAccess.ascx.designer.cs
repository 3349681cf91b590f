public partial class System_Control_IpAccess {
    protected global::System.Web.UI.WebControls.RadioButton AllowButton;
    protected global::System.Web.UI.WebControls.RadioButton DenyButton;
    protected global::System.Web.UI.WebControls.ListBox AllowExListBox;
    protected global::System.Web.UI.WebControls.ListBox DenyExListBox;
}
