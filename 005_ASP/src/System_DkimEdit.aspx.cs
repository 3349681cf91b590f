using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// A domain's DKIM keys (DkimEdit.aspx?dkim=&lt;dk_id&gt;), opened from DkimConfig's list: the selector
/// and keys are changed, the domain is not. Save closes the window and has the list rebind.
/// </summary>
public partial class System_DkimEdit : System.Web.UI.Page
{
	protected Label DomainLabel;
	protected TextBox SelectorTextBox;
	protected TextBox PrivateKeyTextBox;
	protected TextBox PublicKeyTextBox;

	private Guid _dkim;

	protected void Page_Load(object sender, EventArgs e)
	{
		_dkim = WebParam.GetGuidParamValue("dkim");
		if (IsPostBack)
			return;
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			DataRow row = Tmsp.DkimOptionSelectById(conn, _dkim).Tables[0].Rows[0];
			DomainLabel.Text = HttpUtility.HtmlEncode((string)row["dk_domain"]);
			SelectorTextBox.Text = (string)row["dk_selector"];
			PrivateKeyTextBox.Text = row["dk_privatekey"] as string;
			PublicKeyTextBox.Text = row["dk_publickey"] as string;
		}
	}

	protected void SaveButton_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			conn.Open();
			Tmsp.DkimOptionUpdate(conn, null, _dkim, SelectorTextBox.Text.Trim(), PrivateKeyTextBox.Text, PublicKeyTextBox.Text);
		}
		ClientScript.RegisterStartupScript(GetType(), "Saved", "window.opener.$find('RadAjaxManager').ajaxRequest('Rebind'); window.close();", true);
	}
}
