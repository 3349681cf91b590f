public partial class MailServer_Intranet {
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::System.Web.UI.WebControls.Label DescLabel1;
    protected global::System.Web.UI.WebControls.Label DescLabel2;
    protected global::System.Web.UI.WebControls.ListBox IntranetListBox;
    protected global::System.Web.UI.WebControls.Button RemoveButton;
}
