// The controls of OrgzExtItem.aspx that its code-behind uses.
public partial class Domain_Organization_OrgzExtItem
{
	protected global::System.Web.UI.WebControls.TextBox NameTextBox;
	protected global::System.Web.UI.WebControls.TextBox MailAddrTextBox;
	protected global::Telerik.Web.UI.RadComboBox TitleComboBox;
}
