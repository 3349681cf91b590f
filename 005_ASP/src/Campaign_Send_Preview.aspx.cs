/*
 * Fills a preview grid with rows from a campaign's data source. A Telerik AJAX request carries a
 * connection string and a query, and it is ignored unless the current user has a login row. The
 * code opens an ODBC connection when the string names a MySQL ODBC driver and an OLE DB connection
 * otherwise, then binds at most 100 rows to PreviewGrid. Any exception becomes a client alert,
 * passed through WebUtils.StripEscape first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_Preview : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected void RadAjaxManager_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        // Only the Mailer's login users, whose tree holds the campaigns, run a recipients query.
        if (Tmsp.LoginUserSelectByName(new SqlConnection(GlobalConfig.ConnString), User.Identity.Name).Tables[0].Rows.Count == 0)
            return;

        // The argument has the form "connection|query". args[1] holds only the text up to the next
        // '|'.
        String[] args = e.Argument.Split('|');

        String connStr = args[0];
        String query = args[1];

        //ODBC connectionString 확인
        Boolean isOdbc = IsODBCConnectionString(connStr);

        try
        {
            IDbConnection conn;
            IDbCommand cmd;

            if (isOdbc)
            {
                conn = new OdbcConnection(connStr);
                // Both branches assign the shared interfaces, so the open, execute and close steps
                // below work for either provider.
                cmd = new OdbcCommand(query, (conn as OdbcConnection));
            }
            else
            {
                conn = new OleDbConnection(connStr);
                cmd = new OleDbCommand(query, (conn as OleDbConnection));

            }
            conn.Open();
            IDataReader dr = cmd.ExecuteReader();
            
            // Step 2: Create the Datatable.
            PreviewGrid.DataSource = GetDataTable(dr);
            PreviewGrid.DataBind();

            dr.Close();
            conn.Close();
        }
        catch (Exception ex)
        {
            // When an exception is thrown, the grid is not bound and the reader and connection are
            // not closed here.
            RadAjaxManager.Alert(WebUtils.StripEscape(ex.Message));
        }
    }

    private Boolean IsODBCConnectionString(string connectionString)
    {
        Boolean isODBC = false;

        // This is a case-sensitive substring test. For example, "Driver={MySQL ODBC 5.1
        // Driver};Server=x" returns true, while "Provider=SQLOLEDB;..." returns false and goes to
        // OLE DB.
        if (connectionString.IndexOf("Driver={MySQL ODBC") != -1)
        {
            isODBC = true;
        }

        return isODBC;
    }

    private Object GetDataTable(IDataReader reader)
    {
        DataTable myTable;

        // Step 1 : Define a new instance of System.Data.Datatable
        myTable = new DataTable();
        // fnList keeps the column names in reader order, so each row can be copied field by field
        // by name.
        System.Collections.Generic.List<String> fnList = new System.Collections.Generic.List<string>();

        // Step 2: Create DataColoumns and add it to the datatable.
        for (int i = 0; i < reader.FieldCount; i++)
        {
            DataColumn myDataColumn = new DataColumn();
            // Step 3: Set the properties of the column

            myDataColumn.ColumnName = reader.GetName(i);
            fnList.Add(reader.GetName(i));

            // Step 4: Add the newly defined column to the datatable
            myTable.Columns.Add(myDataColumn);
        }
        int cnt = 0;
        while (reader.Read())
        {
            DataRow myDataRow = myTable.NewRow();

            foreach (String col in fnList)
                myDataRow[col] = reader[col];


            myTable.Rows.Add(myDataRow);

            // cnt counts rows already added, so the loop stops right after the 100th row and
            // leaves any further rows unread.
            if (++cnt >= 100)
                break;
        }
        // A DataView is returned as Object because it only feeds PreviewGrid.DataSource.
        return new DataView(myTable);
    }
}
