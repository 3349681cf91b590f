public partial class SysAdmin_AdminInfo {
    protected global::System.Web.UI.WebControls.Label IdLabel;
    protected global::System.Web.UI.WebControls.Label NameLabel;
    protected global::System.Web.UI.WebControls.Label LastLogonLabel;
}
