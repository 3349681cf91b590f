/*
 * Hosts the message view for one pending item in a pane and handles the approve and reject actions
 * for it. On first load the pane points at View.aspx with the same domain and clid. Confirm and
 * Reject run through Ajax commands and reply with client script. On success the opener is
 * refreshed and the window closed; otherwise an alert explains the result.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Mail;
using TORVINIA.MailCarrier.WebSDK.User;

public partial class Mail_PermitSend_ViewFrame : Page
{
    /// <summary>
    /// Read from clid on every request, so both Ajax handlers act on the item named in the URL.
    /// </summary>
    protected Guid _clId;
    
    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture( uiLanguage );
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo( uiLanguage );
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _clId = WebParam.GetGuidParamValue( "clid" );

        if( !IsPostBack )
        {
            MainPane.ContentUrl = string.Format( "View.aspx?domain={0}&clid={1}", WebParam.GetGuidParamValue( "domain" ).ToString(), _clId.ToString() );
        }
    }
    
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Only the first '|'-separated part is used. Any other command is ignored.
        string[] args = e.Argument.Split( '|' );

        switch( args[0] )
        {
            case "Confirm" :
                Confirm();
                break;
            case "Reject" :
                Reject();
                break;
        }
    }
    
    /// <summary>
    /// Confirms the single item in a transaction that is committed before any follow-up work. On
    /// result 0, the row is read back and the confirmer named by cl_rulerid is loaded for the log
    /// text. The access log is then written outside the transaction, and RefreshOpenerAndClose is
    /// queued. Result 1 alerts Msg03, and any other nonzero result, such as 2, alerts Msg04. On a
    /// SqlException, the transaction is rolled back if one was begun, and the exception message is
    /// shown in an alert.
    /// </summary>
    private void Confirm()
    {
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        SqlTransaction trans = null;
        PermitSendEx ps = new PermitSendEx( WebParam.GetGuidParamValue( "domain" ) );
        
        try
        {
            con.Open();
            trans = con.BeginTransaction();
            int result = ps.PsConfirmListConfirm( con, trans, _clId );
            trans.Commit();
            
            if( result == 0 )
            {
                DataSet ds = ps.PsConfirmListSelectById( con, _clId );
                if( ds.Tables[0].Rows.Count == 1 )
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    DomainUser du = new DomainUser( (Guid) row["cl_rulerid"] );
                    string logMsg = string.Format( "발송 승인: {0}({1}), 제목: {2}", du.Name, du.MailAddress, (string) row["cl_subject"] );
                    Mcsp.McAdminAccessLogInsert( con, null, WebUtil.GetClientIP(),
                        WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, logMsg );
                }
                
                RadAjaxManager1.ResponseScripts.Add( "RefreshOpenerAndClose()" );
            }
            else
            {
                string msg = ( result == 1 ) ? GetLocalResourceObject( "Msg03" ).ToString() : GetLocalResourceObject( "Msg04" ).ToString();
                RadAjaxManager1.ResponseScripts.Add( string.Format( "alert('{0}')", msg ) );
            }
        }
        catch( SqlException ex )
        {
            if( trans != null) trans.Rollback();
            RadAjaxManager1.ResponseScripts.Add( string.Format( "alert('{0}')", ex.Message ) );
        }
        finally
        {
            con.Close();
        }
    }
    
    /// <summary>
    /// Follows the same flow as Confirm, using PsConfirmListReject. On success, the rejection mail
    /// is sent through SendRejectMail on the same open connection before the row is read and
    /// logged.
    /// </summary>
    private void Reject()
    {
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        SqlTransaction trans = null;
        PermitSendEx ps = new PermitSendEx( WebParam.GetGuidParamValue( "domain" ) );
        
        try
        {
            con.Open();
            trans = con.BeginTransaction();
            int result = ps.PsConfirmListReject( con, trans, _clId );
            trans.Commit();
            
            if( result == 0 )
            {
                // 발송거부를 사용자에게 통지
                ps.SendRejectMail( con, _clId );

                DataSet ds = ps.PsConfirmListSelectById( con, _clId );
                if( ds.Tables[0].Rows.Count == 1 )
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    DomainUser du = new DomainUser( (Guid) row["cl_rulerid"] );
                    string logMsg = string.Format( "발송 거부: {0}({1}), 제목: {2}", du.Name, du.MailAddress, (string) row["cl_subject"] );
                    Mcsp.McAdminAccessLogInsert( con, null, WebUtil.GetClientIP(),
                        WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, logMsg );
                }

                // The window is refreshed and closed only on success, so after an alert the
                // reviewer stays on the page.
                RadAjaxManager1.ResponseScripts.Add( "RefreshOpenerAndClose()" );
            }
            else
            {
                string msg = ( result == 1 ) ? GetLocalResourceObject( "Msg03" ).ToString() : GetLocalResourceObject( "Msg04" ).ToString();
                RadAjaxManager1.ResponseScripts.Add( string.Format( "alert('{0}')", msg ) );
            }
        }
        catch( SqlException ex )
        {
            if( trans != null) trans.Rollback();
            RadAjaxManager1.ResponseScripts.Add( string.Format( "alert('{0}')", ex.Message ) );
        }
        finally
        {
            con.Close();
        }
    }
}
