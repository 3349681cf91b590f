/*
 * Lists the messages waiting on one confirmer, named by the crid parameter, in the domain from the
 * domain parameter, and lets the operator approve or reject the selected rows in bulk. The list
 * mode is kept in ViewState: it is set to ListWait on first load and changed only by SetListMode.
 * Client Ajax commands arrive through RadAjaxManager1_AjaxRequest. Each handler updates state and
 * calls Rebind, which makes the grid call MsgGridView_NeedDataSource again with the current mode.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Filebox;
using TORVINIA.MailCarrier.WebSDK.Mail;
using TORVINIA.MailCarrier.WebSDK.User;

public partial class Domain_PermitSend_ConfirmerList : System.Web.UI.Page
{
    protected Guid _domainId;
    
    /// <summary>
    /// Runs before Page_Load, so the user's UI language controls both the date formatting in
    /// GetDate and GetStatus and the resources that GetLocalResourceObject returns.
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture( uiLanguage );
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo( uiLanguage );
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue( "domain" );
        
        if( !IsPostBack )
        {
            ViewState["ListMode"] = "ListWait";

            // This is set only on first load. Its text is reused in the approval and rejection log
            // messages, so those messages depend on the label keeping its text across postbacks.
            DomainUser du = new DomainUser( WebParam.GetGuidParamValue( "crid" ) );
            ConfirmerLabel.Text = string.Format( "{0}({1})", du.Name, du.MailAddress );
        }
    }
    
    /// <summary>
    /// The search values are always empty, so the rows depend only on the domain, the confirmer and
    /// the list mode. The connection is passed as created and is not opened here.
    /// </summary>
    protected void MsgGridView_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        Guid confirmerId = WebParam.GetGuidParamValue( "crid" );
        PermitSendEx ps = new PermitSendEx( _domainId );
        string searchField = "";
        string searchString = "";
        
        MsgGridView.DataSource = ps.PsConfirmListSelectByConfirmer( con, confirmerId,
            ( string ) ViewState["ListMode"], searchField, searchString );
    }
    
    /// <summary>
    /// For data rows, a cl_flag other than 0 disables that row's selection checkbox, so it can't be
    /// chosen for Confirm or Reject. These are the states that GetStatus shows with a confirm date.
    /// The checkbox is taken as the first control of the ClientSelectColumn cell.
    /// </summary>
    protected void MsgGridView_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if( e.Item is GridDataItem )
        {
            DataRow masterRow = ((DataRowView) e.Item.DataItem).Row;
            if( (int) masterRow["cl_flag"] != 0 )
            {
                System.Web.UI.WebControls.CheckBox cb = ((GridEditableItem) e.Item as GridDataItem)["ClientSelectColumn"].Controls[0] as System.Web.UI.WebControls.CheckBox;
                cb.Enabled = false;
            }
        }
    }
    
    /// <summary>
    /// The argument is split on '|'. The first part is the command, and only SetListMode reads a
    /// second part, e.g. "SetListMode|ListWait". Unknown commands fall through and do nothing.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] args = e.Argument.Split( '|' );
        string cmd = args[0];
        
        switch( cmd )
        {
            case "Confirm":
                Confirm();
                break;
            case "Reject":
                Reject();
                break;
            case "SetListMode":
                SetListMode( args[1] );
                break;
            case "SearchMessage":
                SearchMessage();
                break;
            case "Refresh":
                Refresh();
                break;
        }
    }
    
    /// <summary>
    /// Each selected row is handled on its own: the connection opens, the confirm runs in a
    /// transaction that is committed, and finally closes the connection. A SqlException on one row
    /// is therefore caught and the loop moves on to the next row. Only a result of 0 leads to
    /// reading the row back for its subject and writing the admin access log, after the commit and
    /// outside the transaction.
    /// </summary>
    private void Confirm()
    {
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        SqlTransaction trans = null;
        PermitSendEx ps = new PermitSendEx( _domainId );
        
        foreach( GridItem item in MsgGridView.SelectedItems )
        {
            Guid clId = new Guid( item.OwnerTableView.DataKeyValues[item.ItemIndex]["cl_id"].ToString() );
            
            try
            {
                con.Open();
                trans = con.BeginTransaction();
                int result = ps.PsConfirmListConfirm( con, trans, clId );
                trans.Commit();
                
                if( result == 0 )
                {
                    DataSet ds = ps.PsConfirmListSelectById( con, clId );
                    if( ds.Tables[0].Rows.Count == 1 )
                    {
                        DataRow row = ds.Tables[0].Rows[0];
                        string logMsg = string.Format( "발송 승인: {0}, 제목: {1}", ConfirmerLabel.Text, (string) row["cl_subject"] );
                        Mcsp.McAdminAccessLogInsert( con, null, WebUtil.GetClientIP(),
                            WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, logMsg );
                    }
                }
            }
            catch( SqlException )
            {
                if( trans != null) trans.Rollback();
            }
            finally
            {
                con.Close();
            }
        }

        MsgGridView.Rebind();
    }
    
    /// <summary>
    /// Follows the same per-row flow as Confirm. On a result of 0, the rejection notice is sent
    /// through SendRejectMail on the still-open connection before the row is read and logged.
    /// </summary>
    private void Reject()
    {
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        SqlTransaction trans = null;
        PermitSendEx ps = new PermitSendEx( _domainId );
        
        foreach( GridItem item in MsgGridView.SelectedItems )
        {
            Guid clId = new Guid( item.OwnerTableView.DataKeyValues[item.ItemIndex]["cl_id"].ToString() );
            try
            {
                con.Open();
                trans = con.BeginTransaction();
                int result = ps.PsConfirmListReject( con, trans, clId );
                trans.Commit();
                
                if( result == 0 )
                {
                    // 발송거부를 사용자에게 통지
                    ps.SendRejectMail( con, clId );

                    DataSet ds = ps.PsConfirmListSelectById( con, clId );
                    if( ds.Tables[0].Rows.Count == 1 )
                    {
                        DataRow row = ds.Tables[0].Rows[0];
                        string logMsg = string.Format( "발송 거부: {0}, 제목: {1}", ConfirmerLabel.Text, (string) row["cl_subject"] );
                        Mcsp.McAdminAccessLogInsert( con, null, WebUtil.GetClientIP(),
                            WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, logMsg );
                    }
                }
            }
            catch( SqlException )
            {
                if( trans != null) trans.Rollback();
            }
            finally
            {
                con.Close();
            }
        }

        MsgGridView.Rebind();
    }

    /// <summary>
    /// Returns to the first page, since the new mode may give fewer pages than the current index.
    /// </summary>
    private void SetListMode( string listMode )
    {
        ViewState["ListMode"] = listMode;
        MsgGridView.CurrentPageIndex = 0;
        MsgGridView.Rebind();
    }

    /// <summary>
    /// No search input is read, so this only resets to page one and reruns the same query.
    /// </summary>
    private void SearchMessage()
    {
        MsgGridView.CurrentPageIndex = 0;
        MsgGridView.Rebind();
    }
    
    private void Refresh()
    {
        MsgGridView.Rebind();
    }
    
    /// <summary>
    /// The subject is HTML-encoded before it goes into the link. The return false keeps the '#'
    /// href from navigating once MailViewPopup has run.
    /// </summary>
    protected string GetSubject( Guid clId, string subject )
    {
        String viewLink = string.Format( "<a href='#' onclick=\"MailViewPopup('{0}', this);return false;\">{1}</a>",
            clId, Server.HtmlEncode( subject ) );
        return viewLink;
    }

    protected string GetDate( DateTime date )
    {
        return date.ToLocalTime().ToString( "g" );
    }
    
    /// <summary>
    /// Flag 0 shows Status01 followed by the recipient count, e.g. text S with 5 gives "S(5)".
    /// Flags 1 to 3 use Status02 to Status04 as format strings with the local confirm date as {0},
    /// so confirmDate must hold a DateTime for them. Any other flag yields an empty string.
    /// </summary>
    protected string GetStatus( int flag, object confirmDate, int toCount )
    {
        string statusList = "";

        switch( flag )
        {
            case 0 :
                statusList = string.Format( "{0}({1})", GetLocalResourceObject( "Status01" ).ToString(), toCount );
                break;
            case 1 :
                statusList = string.Format( GetLocalResourceObject( "Status02" ).ToString(), ((System.DateTime) confirmDate).ToLocalTime() );
                break;
            case 2 :
                statusList = string.Format( GetLocalResourceObject( "Status03" ).ToString(), ((System.DateTime) confirmDate).ToLocalTime() );
                break;
            case 3:
                statusList = string.Format( GetLocalResourceObject( "Status04" ).ToString(), ((System.DateTime) confirmDate).ToLocalTime() );
                break;
        }

        return statusList;
    }
}
