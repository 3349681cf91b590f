public partial class MailServer_LogOption4Smtps {
    protected global::System.Web.UI.WebControls.CheckBox FileCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox DbCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox DetailCheckBox;
    protected global::System.Web.UI.WebControls.Label DescLabel1;
    protected global::System.Web.UI.WebControls.Label DescLabel2;
}
