/*
 * Shows the DKIM entries for each domain in a grid and lets the user delete an entry, or open it
 * for editing through a script link. The grid loads every row whenever it needs data. An AJAX
 * request with the argument "Rebind" reloads it, so client script can refresh the list without a
 * full postback.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class System_DkimConfig : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
	}

	protected void DkimGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.DkimOptionSelectAll(conn);
		DkimGrid.DataSource = ds;
	}

	protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
	{
		if (e.Argument == "Rebind")
			DkimGrid.Rebind();
	}

	protected void DkimGrid_DeleteCommand(object source, GridCommandEventArgs e)
	{
		// The row's dk_id comes from the grid's data keys and must be a Guid, or the cast throws.
		Hashtable key = (Hashtable)e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex];
		Guid id = (Guid)key["dk_id"];
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			conn.Open();
			Tmsp.DkimOptionDelete(conn, null, id);
		}

		// The rebind runs only after the delete has finished and the connection is disposed, so
		// the reloaded grid no longer shows the entry.
		DkimGrid.Rebind();
	}

	protected string GetDomainName(Guid dkId, string domain)
	{
		return string.Format("<a href=\"javascript:EditDkim('{0}');\">{1}</a>", dkId.ToString(), HttpUtility.HtmlEncode(domain));
	}
}
