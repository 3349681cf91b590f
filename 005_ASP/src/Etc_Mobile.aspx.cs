/*
 * Lists the mobile devices in the sync key cache for system administrators in a Telerik RadGrid
 * and deletes the entry for a device when the grid sends a Delete command.
 */
using System;
using Telerik.Web.UI;
using System.Data.SqlClient;
using System.Data;
using System.Reflection.Emit;
using System.Web.Profile;

using TORVINIA.MailCarrier.StgBase;


public partial class Etc_Mobile : System.Web.UI.Page
{ 
    #region Property for StrongTypeDataSource Access
    protected new DefaultProfile Profile
    {
        get { return Context.Profile as DefaultProfile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return this.Context.ApplicationInstance as ASP.global_asax; }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
  
    }

    #region Event Handlers for MobileGrid Control
    protected void MobileGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // For non-administrators no DataSource is assigned, so the grid stays empty.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
        {
            return;
        }   
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.AsSyncKeyCacheSelectDevice(conn);
        MobileGrid.DataSource = ds;
    }

    protected void MobileGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        if (e.CommandName == "Delete")
        {
            int index = e.Item.ItemIndex;
            // Reading du_id and sc_deviceid requires the grid's data key names to include both
            // columns; the pair identifies the entry to delete.
            Guid duid = (Guid)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["du_id"];
            string deviceId = (string)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["sc_deviceid"];
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                Mcsp.AsSyncKeyCacheDelete(conn, duid, deviceId);
            }
            finally
            {
                conn.Close();
            }
        }
    }

    protected string GetSyncTime(DateTime syncTime)
    {
        // Converts to server local time and formats with "g" (short date and short time) in the
        // current thread culture.
        return syncTime.ToLocalTime().ToString("g");
    }

    #endregion
}
