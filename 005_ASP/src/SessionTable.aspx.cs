/*
 * Lists the sessions of the service chosen in ServiceList in a Telerik grid and lets the user
 * close one. The refresh button, timer tick and list change all call Rebind, which raises
 * NeedDataSource. That handler opens a SessionTable for the chosen service, copies each
 * SessionInfo into a new DataTable and binds it. The delete command reads the session id and port
 * from the grid's data keys and asks the same service to close that session.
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
using Telerik.Web.UI;
using TORVINIA.MailCarrier.AuxLib;

public partial class MailServer_SessionTable : System.Web.UI.Page
{
    /// <summary>
    /// UI 언어에 따라 동적으로 culture 설정
    /// </summary>
    protected override void InitializeCulture()
    {
        string language;

        language = WebUser.CurrentUser.UiLanguage;

        // Set per request, so the Resources.QueryMsg texts follow the user's language.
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
        SessionTableGrid.Rebind();
    }
    protected void Timer1_Tick(object sender, EventArgs e)
    {
        SessionTableGrid.Rebind();
    }
    protected void ServiceList_SelectedIndexChanged(object sender, EventArgs e)
    {
        SessionTableGrid.Rebind();
    }
    /// <summary>
    /// Always supplies a table, so a service that cannot be opened shows an empty grid instead of
    /// old rows.
    /// </summary>
    protected void SessionTableGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        DataTable dt = new DataTable("sstbl");
        DataColumn col;
        col = new DataColumn();
        // Keeps the library's GUID type, so DeleteCommand can cast the "SessionId" data key
        // straight back to SessionTable.GUID.
        col.DataType = typeof(TORVINIA.MailCarrier.AuxLib.SessionTable.GUID);
        col.ColumnName = "SessionId";
        dt.Columns.Add(col);

        col = new DataColumn();
        col.DataType = System.Type.GetType("System.String");
        col.ColumnName = "ClientIP";
        dt.Columns.Add(col);

        col = new DataColumn();
        col.DataType = System.Type.GetType("System.Int32");
        col.ColumnName = "Port";
        dt.Columns.Add(col);

        col = new DataColumn();
        col.DataType = System.Type.GetType("System.DateTime");
        col.ColumnName = "ConnTime";
        dt.Columns.Add(col);

        col = new DataColumn();
        col.DataType = System.Type.GetType("System.DateTime");
        col.ColumnName = "LastRequestTime";
        dt.Columns.Add(col);

        col = new DataColumn();
        col.DataType = System.Type.GetType("System.String");
        col.ColumnName = "UserId";
        dt.Columns.Add(col);

        col = new DataColumn();
        col.DataType = System.Type.GetType("System.String");
        col.ColumnName = "LastRequest";
        dt.Columns.Add(col);

        string svr = ServiceList.SelectedValue;
        SessionTable st = new TORVINIA.MailCarrier.AuxLib.SessionTable();
        // If Open fails, no rows are added and Close is not called.
        if (st.Open(svr) == true)
        {
            System.Collections.Generic.List<SessionTable.SessionInfo> li = st.GetSessionInfoList();
            foreach (SessionTable.SessionInfo si in li)
            {
                DataRow dr = dt.NewRow();
                dr["SessionId"] = si.SessionId;
                dr["ClientIP"] = si.ClientIP;
                dr["Port"] = si.Port;
                dr["ConnTime"] = si.ConnTime;
                dr["LastRequestTime"] = si.LastRequestTime;
                dr["UserId"] = si.UserId;
                dr["LastRequest"] = si.LastRequest;
                dt.Rows.Add(dr);
            }
            st.Close();
        }

        SessionTableGrid.DataSource = dt;
    }
    protected void SessionTableGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        string svr = ServiceList.SelectedValue;
        int itemIndex = e.Item.ItemIndex;
        // ItemIndex selects this row's Hashtable in DataKeyValues. The casts expect the types
        // given to the columns in NeedDataSource: GUID and Int32.
        SessionTable.GUID sessionId = (SessionTable.GUID)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["SessionId"];
        int port = (int)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["Port"];

        SessionTable st = new SessionTable();
        if (st.Open(svr) == true)
        {
            st.CloseSession(sessionId, port);
            st.Close();
            // Holds the response for 2000 ms after the close request; this happens only when Open
            // succeeded.
            System.Threading.Thread.Sleep(2000);
        }
    }
    protected string GetConfirmText(string clientIp, int port)
    {
        // DeleteSession is formatted with {0} as the client IP and {1} as the port. Placed in a
        // returned confirm call, it lets the click go ahead only when the user confirms.
        string confirmMsg = String.Format(Resources.QueryMsg.DeleteSession, clientIp, port.ToString());

        return String.Format("return confirm('{0}');", confirmMsg);
    }
}
