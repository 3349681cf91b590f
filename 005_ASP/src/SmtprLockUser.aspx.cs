/*
 * Shows SMTP user locks from Mcsp.McServerUserLockSelectSmtp in a grid and lets an operator lift
 * one. The delete command reads the row's server id, e-mail and IP from the grid's data keys,
 * queues an UNLOCK_USER command for that server, and then signals the SMTP option change.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Collections;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_SmtprLockUser : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        LockGrid.Rebind();
    }

    protected void LockGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection ConnCarrier = new SqlConnection(GlobalConfig.ConnString);
        DataSet qryResultSet = Mcsp.McServerUserLockSelectSmtp(ConnCarrier);

        LockGrid.DataSource = qryResultSet;
    }

    protected void LockGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int idx = e.Item.ItemIndex;
        // The grid's data keys must include svr_id, uc_email and uc_ip, or these lookups fail.
        Guid svrId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["svr_id"];
        string user = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["uc_email"];
        string clientIp = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["uc_ip"];

        SqlConnection myConnection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            myConnection.Open();
            // The command argument is "email|ip"; a SQL failure is swallowed, so the notification
            // and pause still run.
            Mcsp.McServerCmdQueueInsert(myConnection, null, svrId, "UNLOCK_USER", user + "|" + clientIp);
        }
        catch (SqlException)
        {
        }
        finally
        {
            myConnection.Close();
        }
        OptionNotifier.NotifySmtprOptionChange();
        Thread.Sleep(2000);
    }

    protected string GetConfirmText(string email, string ipAddr)
    {
        // Both values are JavaScript-escaped so that quotes in them cannot end the confirm string
        // literal.
        string msg = string.Format(Resources.QueryMsg.Unlock, System.Web.HttpUtility.JavaScriptStringEncode(email), System.Web.HttpUtility.JavaScriptStringEncode(ipAddr));
        return string.Format("return confirm('{0}');", msg);
    }
}
