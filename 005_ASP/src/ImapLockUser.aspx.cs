/*
 * Shows the IMAP user locks held by the mail server in a grid and lets an administrator lift one.
 * The grid pulls its rows from McServerUserLockSelectImap whenever it needs data, and the refresh
 * button forces that pull again. Deleting a row does not delete a database row directly: it queues
 * an UNLOCK_USER command for the server named in that row, then signals an IMAP option change.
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
using System.Globalization;
using System.Web.Profile;
using ASP;
using System.Threading;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class MailServer_ImapLockUser : System.Web.UI.Page
{
    #region HelperProperties
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }

    protected override void InitializeCulture()
    {
        // The admin's own UI language sets both the formatting culture and the resource culture
        // before the controls load, so grid text and resource messages follow that language.
        string uiCulture = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiCulture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);

        base.InitializeCulture();
    }
    #endregion

    #region  Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    #endregion

    #region  Grid Event Handler
    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        LockGrid.Rebind();
    }

    protected void LockGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McServerUserLockSelectImap(conn);

        LockGrid.DataSource = ds;
    }

    protected void LockGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        // The server id, email and client IP are read from the grid's DataKeyValues, so svr_id,
        // uc_email and uc_ip must be data keys of the grid or these casts fail.
        Guid svrId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["svr_id"];
        string email = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["uc_email"];
        string ipAddr = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["uc_ip"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            Mcsp.McServerCmdQueueInsert(conn, null, svrId, "UNLOCK_USER", email + "|" + ipAddr);
        }
        catch (SqlException)
        {

        }
        finally
        {
            conn.Close();
        }

        OptionNotifier.NotifyImapOptionChange();
        // After the command is queued and the change announced, the request waits two seconds
        // before the response is built.
        System.Threading.Thread.Sleep(2000);
    }

    protected string GetConfirmText(string email, string ipAddr)
    {
        string text = String.Format(Resources.QueryMsg.Unlock, email, ipAddr);

        // The message is JavaScript-encoded so quotes in the email, the IP or the resource text
        // cannot break the single-quoted confirm call.
        return string.Format("return confirm('{0}');", HttpUtility.JavaScriptStringEncode(text));
    }
    #endregion
}
