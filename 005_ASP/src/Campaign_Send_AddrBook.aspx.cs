/*
 * Code-behind for a page that lists address books in a Telerik grid and tracks which rows are
 * selected. The grid loads its rows through NeedDataSource, where the signed-in user's account
 * type decides whether every address book or only the user's own is returned. Checkbox handlers
 * keep each row's selection in step with its own checkbox and with a select-all checkbox.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.Profile;
using TORVINIA.Mailer.StgBase;
using Telerik.Web.UI;

public partial class Campaign_Send_AddrBook : System.Web.UI.Page {
    protected void Page_Load(object sender, EventArgs e) {}

    /// <summary>
    /// Account type 1 gets all address books. Any other type, including 0 when no login user row
    /// exists, gets only books owned by the login name.
    /// </summary>
    protected void AddrBookGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e) {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string loginId = HttpContext.Current.User.Identity.Name;
        int accountType = GetAccountType(loginId);
        DataSet ds;
        if (accountType == 1) {
            ds = Tmsp.AddrBookSelectAll(conn);
            AddrBookGrid.DataSource = ds;
            return;
        }
        ds = Tmsp.AddrBookSelectByOwnerId(conn, loginId);
        AddrBookGrid.DataSource = ds;
    }

    /// <summary>
    /// Reads lu_type from the first row returned for the login name, and returns 0 when no row is
    /// found.
    /// </summary>
    private int GetAccountType(string loginId) {
        int accountType = 0;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.LoginUserSelectByName(conn, loginId);
        if (ds.Tables[0].Rows.Count > 0) {
            DataRow row = ds.Tables[0].Rows[0];
            accountType = (int)row["lu_type"];
        }
        return accountType;
    }

    /// <summary>
    /// Uses the item two parents above the checkbox as its grid row, and sets that row's selection
    /// to the checkbox state.
    /// </summary>
    protected void ToggleRowSelection(object sender, EventArgs e) {
        CheckBox checkBox = sender as CheckBox;
        (checkBox.Parent.Parent as GridItem).Selected = checkBox.Checked;
    }

    /// <summary>
    /// Copies the sender checkbox state to CheckBox1 and to the selection of each item currently in
    /// the master table view.
    /// </summary>
    protected void ToggleSelectedState(object sender, EventArgs e) {
        if ((sender as CheckBox).Checked) {
            foreach (GridDataItem item in AddrBookGrid.MasterTableView.Items) {
                (item.FindControl("CheckBox1") as CheckBox).Checked = true;
                item.Selected = true;
            }
        } else {
            foreach (GridDataItem item in AddrBookGrid.MasterTableView.Items) {
                (item.FindControl("CheckBox1") as CheckBox).Checked = false;
                item.Selected = false;
            }
        }
    }
}
