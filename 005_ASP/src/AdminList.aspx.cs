/*
 * Lists the system administrator accounts and lets the user delete them. Only a user in the
 * SystemAdmin group whose id is exactly "sa" may view the page; Page_Load sends anyone else to
 * AdminInfo.aspx. The grid loads every admin row, and deleting a row removes the account by its
 * sa_id key. The delete then writes an access-log entry over the same open connection. Row binding
 * hides the delete button on the "sa" account's own row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;
using Telerik.Web.UI.GridExcelBuilder;

using TORVINIA.MailCarrier.StgBase;
using Mcsp = TORVINIA.MailCarrier.StgBase.Mcsp;

public partial class SysAdmin_AdminList : System.Web.UI.Page
{
    /// <summary>
    /// Computed in Page_Load on every request, before the grid events read it.
    /// </summary>
    bool _isSa;

    protected override void InitializeCulture()
    {
        string langCulture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langCulture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCulture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        // Both conditions are required: SystemAdmin group membership alone is not enough, and
        // the user id must be exactly "sa".
        _isSa = ((user.GroupType == Mcsp.AccessGroupType.SystemAdmin) &&
                 (user.UserId == "sa"));

        // SA 이외의 사용자는 목록 확인 불가; AdminInfo 로 이동함.
        if (_isSa == false)
            Response.Redirect("AdminInfo.aspx");
    }

    protected void AdminGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) 
    {
        // Guards the query with the same flag, so the list is loaded only for the sa user.
        if (_isSa)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McSystemAdminSelectAll(conn);

            AdminGrid.DataSource = ds;
        }
    }

    protected void AdminGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        // The row's sa_id key is read from DataKeyValues at the item's index and cast to string.
        string id = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["sa_id"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            // One open connection serves both the delete and the log insert; the finally block
            // closes it even if either call throws.
            conn.Open();

            Mcsp.McSystemAdminDelete(conn, id);

            // Logged only after the delete returns; if the delete throws, no log entry is written.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                string.Format("시스템 관리 계정 삭제: {0}", id));
        }
        finally
        {
            conn.Close();
        }
    }

    protected void AdminGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridDataItem)
        {
            GridDataItem item = e.Item as GridDataItem;
            int itemIndex = e.Item.ItemIndex;
            string id = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["sa_id"];

            ImageButton delButton = (ImageButton)item["DeleteColumn"].Controls[0];
            // Only the row whose id is exactly "sa" loses its delete button; every other row keeps
            // it.
            delButton.Visible = (id != "sa");
        }
    }
}
