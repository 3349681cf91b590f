/*
 * Lists locked web-access entries in a grid and lets an administrator remove a lock. Refresh asks
 * the grid to rebind. NeedDataSource loads the locked rows, and the delete command removes one
 * lock by the wlk_id key of its row. GetConfirmText builds the client-side confirmation shown
 * before an unlock.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public class MailServer_WebAccessLockUser : System.Web.UI.Page, IRequiresSessionState
{
    protected RadScriptManager RadScriptManager1;
    protected Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected RadButton RefreshButton;
    protected RadGrid LockGrid;
    protected RadAjaxManager RadAjaxManager1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;

        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        LockGrid.Rebind();
    }

    protected void LockGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // When SchemaVersion is below 741, no data source is assigned.
        if (GlobalConfig.SchemaVersion >= 741)
        {
            SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Mcsp.McWebAccessLockSelectLocked(sconn);
            LockGrid.DataSource = ds;
        }
    }

    protected void LockGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int rowIndex = e.Item.ItemIndex;
        // The key is looked up through the row's index in DataKeyValues. If wlk_id is not one of
        // the grid's data keys, the lookup yields null and the int cast throws.
        int wkey = (int)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[rowIndex])["wlk_id"];

        SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            // A SqlException is caught and ignored, so a failed delete gives the user no error.
            // The finally block closes the connection on both paths.
            sconn.Open();
            Mcsp.McWebAccessLockDelete(sconn, null, wkey);
        }
        catch (SqlException)
        {
        }
        finally
        {
            sconn.Close();
        }
    }

    protected string GetConfirmText(string email, string ipAddr)
    {
        string confirmText = string.Format(Resources.QueryMsg.Unlock, email, ipAddr);
        // JavaScriptStringEncode escapes quotes and control characters, so an email address or IP
        // address in the message cannot end the single-quoted JavaScript string early. The
        // returned script cancels the action when the user declines.
        return string.Format("return confirm('{0}');", System.Web.HttpUtility.JavaScriptStringEncode(confirmText));
    }
}
