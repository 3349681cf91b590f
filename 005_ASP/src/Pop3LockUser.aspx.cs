/*
 * Lists locked POP3 users in a Telerik grid and lets an operator unlock one. The grid loads its
 * rows from Mcsp.McServerUserLockSelectPop3 whenever it needs data, and the refresh button forces
 * that by calling Rebind. Deleting a row reads the server id, address and IP from the row's data
 * keys and queues an UNLOCK_USER command for that server. It then signals a POP3 option change and
 * waits before the request finishes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class MailServer_Pop3LockUser : System.Web.UI.Page
{
    /// <summary>
    /// UI 언어에 따라 동적으로 culture 설정
    /// </summary>
    protected override void InitializeCulture()
    {
        string language;

        language = WebUser.CurrentUser.UiLanguage;

        // CurrentCulture gets a specific culture so dates and numbers can be formatted, and
        // CreateSpecificCulture turns a neutral name such as "ko" into "ko-KR"; the UI culture
        // takes the language string as given.
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(language);

        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(language);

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
        SqlConnection myConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McServerUserLockSelectPop3(myConn);

        // The handler only assigns the data set, and the grid calls it on first binding and after
        // every Rebind.
        LockGrid.DataSource = ds;
    }
    protected void LockGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        // The row's position indexes DataKeyValues; the casts need svr_id to be a Guid and
        // uc_email and uc_ip to be strings.
        System.Guid svrId = (System.Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["svr_id"];
        string email = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["uc_email"];
        string ipAddr = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["uc_ip"];
        SqlConnection myConn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            myConn.Open();
            Mcsp.McServerCmdQueueInsert(myConn, null, svrId, "UNLOCK_USER", email + "|" + ipAddr);
        }
        catch (SqlException)
        {
        }
        finally
        {
            myConn.Close();
        }

        OptionNotifier.NotifyPop3OptionChange();
        // The request thread is blocked for two seconds after the option-change notification.
        System.Threading.Thread.Sleep(2000);
    }
    protected string GetConfirmText(string email, string ipAddr)
    {
        string confirmMsg = String.Format(Resources.QueryMsg.Unlock, email, ipAddr);

        // JavaScriptStringEncode escapes quotes in the formatted message so it fits inside the
        // single-quoted confirm literal; the returned script returns false when the user declines.
        return String.Format("return confirm('{0}');", HttpUtility.JavaScriptStringEncode(confirmMsg));
    }
}
