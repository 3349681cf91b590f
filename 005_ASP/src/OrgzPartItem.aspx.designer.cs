// The controls of OrgzPartItem.aspx that its code-behind uses.
public partial class Domain_Organization_OrgzPartItem
{
	protected global::System.Web.UI.WebControls.TextBox NameTextBox;
	protected global::Telerik.Web.UI.RadNumericTextBox ViewOrderTextBox;
}
