/*
 * Shows the confirmation rules of one domain, taken from the value parameter, in a paged grid. The
 * grid's delete command removes a rule and writes an admin access log. Page_Load restores the
 * starting page from the page parameter. The data source refuses to load another domain's rules
 * for a domain administrator.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_PermitSend_List : System.Web.UI.Page
{
    protected Guid _domainId;
    protected int _page;
    
    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture( uiLanguage );
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo( uiLanguage );
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue( "value" );
        // Defaults to 0 when the page parameter is absent. It is applied only on first load, so
        // the grid's own paging takes over afterwards.
        _page = WebParam.GetIntParamValue( "page", 0 );

        if( !IsPostBack )
        {
            PsGrid.PageSize = AppSetting.GridDefaultPageSize;
            PsGrid.CurrentPageIndex = _page;
        }
    }
    
    protected void PsGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // The method returns before any data source is set, so the grid gets no rows from this
        // call.
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        
        // 도메인 관리자는 자신의 도메인이 아니면 읽지 못한다.
        if( ai.GroupType == Mcsp.AccessGroupType.DomainAdmin && ai.DmId != _domainId )
        {
            return;
        }
        
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        DataSet ds = McspPs.PsConfirmRuleSelectByDmId( con, _domainId );

        PsGrid.DataSource = ds;
    }
    
    /// <summary>
    /// The rule is read before it is deleted so the log can name its user from du_name and
    /// du_userid. If the lookup doesn't return exactly one row, the logged text after the colon is
    /// empty, but the delete and the log still run. No exception is caught here; finally only
    /// closes the connection.
    /// </summary>
    protected void PsGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        Guid crId = (Guid) e.Item.OwnerTableView.DataKeyValues[itemIndex]["cr_id"];
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        
        try
        {
            con.Open();
            string logMsg = "";
            DataSet ds = McspPs.PsConfirmRuleSelectById( con, crId );
            if( ds.Tables[0].Rows.Count == 1 )
            {
                DataRow row = ds.Tables[0].Rows[0];
                logMsg = string.Format( "{0} ({1})", (string) row["du_name"], (string) row["du_userid"] );
            }
            McspPs.PsConfirmRuleDelete( con, null, crId );
            Mcsp.McAdminAccessLogInsert( con, null, WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, string.Format( "발송 승인자 삭제: {0}", logMsg ) );
        }
        finally
        {
            con.Close();
        }
    }
}
