/*
 * Edits SMTP delivery limits for each destination domain. Two defaults, a maximum connection count
 * and a timeout in seconds, are stored as named rows in the SMTP configuration; per-domain
 * overrides are listed in two grids. On first load both defaults are read and preselected in their
 * drop-down lists, and changing a list writes the new value at once. Client script adds an
 * override through an AJAX request, which inserts the row and rebinds the matching grid. The
 * grids' DeleteSelected command removes all checked rows in one transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Threading;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class System_DomainConfig : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			// An empty string means the setting has not been found yet, which the loop below uses
			// to stop early.
			string maxConnCount = "";
			string maxTimeoutSec = "";
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			DataSet ds = Tmsp.SmtpConfigSelectAll(conn);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				if ((row["s_attr_name"] as string) == "MaxDomainConn")
					maxConnCount = row["s_attr_value"] as string;
				else if ((row["s_attr_name"] as string) == "MaxTimeoutSec")
					maxTimeoutSec = row["s_attr_value"] as string;

				// Scanning stops once both names are found; if either name is missing, all rows
				// are read and that list gets no selection here.
				if (maxConnCount != "" && maxTimeoutSec != "")
					break;
			}

			// Matches the stored text exactly: a stored "10" selects the item whose value is "10",
			// while " 10" or a value with no item leaves the list's default selection.
			foreach (ListItem item in DomainConnList.Items)
				if (item.Value == maxConnCount)
				{
					item.Selected = true;
					break;
				}

			foreach (ListItem item in DomainTimeoutList.Items)
				if (item.Value == maxTimeoutSec)
				{
					item.Selected = true;
					break;
				}
		}
	}

	protected void DomainConnList_TextChanged(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		// The update runs outside any transaction, so trans stays null.
		SqlTransaction trans = null;
		try
		{
			conn.Open();
			Tmsp.SmtpConfigValueUpdate(conn, trans, "MaxDomainConn", DomainConnList.SelectedValue);
		}
		finally
		{
			conn.Close();
		}

		Thread.Sleep(1000);
	}

	protected void DomainTimeoutList_TextChanged(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;
		try
		{
			conn.Open();
			Tmsp.SmtpConfigValueUpdate(conn, trans, "MaxTimeoutSec", DomainTimeoutList.SelectedValue);
		}
		finally
		{
			conn.Close();
		}

		Thread.Sleep(1000);
	}

	protected void DomainConnGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.MaxDomainConnSelectAll(conn);
		DomainConnGrid.DataSource = ds;
	}

	protected void DomainTimeoutGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Tmsp.MaxDomainTimeoutSelectAll(conn);
		DomainTimeoutGrid.DataSource = ds;
	}

	protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
	{
		// The argument has the form flag|domain|value; for example InsertMaxDomainTimeout with the
		// value 30 stores a 30-second timeout for that domain. Fewer than three parts, or a value
		// that is not a number, throws here. An unrecognized flag is still parsed but does
		// nothing.
		string[] arg = e.Argument.Split('|');
		string argFlag = arg[0];
		string domain = arg[1];
		int value = int.Parse(arg[2]);
		switch (argFlag)
		{
			case "InsertMaxDomainConn":
				InsertMaxDomainConn(domain, value);
				break;

			case "InsertMaxDomainTimeout":
				InsertMaxDomainTimeout(domain, value);
				break;
		}
	}

	protected void DomainConnGrid_ItemCommand(object source, GridCommandEventArgs e)
	{
		// Only DeleteSelected is acted on; other command names are ignored by this handler.
		if (e.CommandName == "DeleteSelected")
			DeleteMaxDomainConn(e);
	}

	protected void DomainTimeoutGrid_ItemCommand(object source, GridCommandEventArgs e)
	{
		if (e.CommandName == "DeleteSelected")
			DeleteMaxDomainTimeout(e);
	}

	private void InsertMaxDomainConn(string domain, int maxConn)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			Tmsp.MaxDomainConnInsert(conn, null, domain, maxConn);
		}
		finally
		{
			conn.Close();
		}

		// Rebinding reloads the grid through DomainConnGrid_NeedDataSource, so the inserted row
		// appears in the same response.
		DomainConnGrid.Rebind();
	}

	private void InsertMaxDomainTimeout(string domain, int maxTimeout)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			Tmsp.MaxDomainTimeoutInsert(conn, null, domain, maxTimeout);
		}
		finally
		{
			conn.Close();
		}

		DomainTimeoutGrid.Rebind();
	}

	private void DeleteMaxDomainConn(GridCommandEventArgs e)
	{

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;
		try
		{
			conn.Open();
			trans = conn.BeginTransaction();
			// Deletes by the m_domain data key of every selected row. With nothing selected, the
			// transaction commits with no changes.
			foreach (GridItem item in DomainConnGrid.SelectedItems)
			{
				Hashtable key = (Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex];
				string domain = key["m_domain"] as string;
				Tmsp.MaxDomainConnDelete(conn, trans, domain);
			}
			trans.Commit();
		}
		catch
		{
			// Any failure undoes every deletion in the batch, so either all selected domains are
			// removed or none are. The error is not rethrown, and the grid is rebound either way.
			if (trans != null)
				trans.Rollback();
		}
		finally
		{
			conn.Close();
		}

		DomainConnGrid.Rebind();
	}

	private void DeleteMaxDomainTimeout(GridCommandEventArgs e)
	{

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;
		try
		{
			conn.Open();
			trans = conn.BeginTransaction();
			// Same per-row delete as DeleteMaxDomainConn, applied to the timeout overrides and
			// keyed by m_domain.
			foreach (GridItem item in DomainTimeoutGrid.SelectedItems)
			{
				Hashtable key = (Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex];
				string domain = key["m_domain"] as string;
				Tmsp.MaxDomainTimeoutDelete(conn, trans, domain);
			}
			trans.Commit();
		}
		catch
		{
			if (trans != null)
				trans.Rollback();
		}
		finally
		{
			conn.Close();
		}

		DomainTimeoutGrid.Rebind();
	}
}
