public partial class Domain_Approval_CaptionDialog {
    protected global::System.Web.UI.WebControls.TextBox CaptionTextBox;
}
