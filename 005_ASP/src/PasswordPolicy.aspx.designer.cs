public partial class Domain_PasswordPolicy {
    protected global::System.Web.UI.WebControls.TextBox MinLenTextBox;
    protected global::System.Web.UI.WebControls.TextBox MaxAgeTextBox;
    protected global::System.Web.UI.WebControls.DropDownList MatchCountDropDownList;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Button ApplyAllButton;
}
