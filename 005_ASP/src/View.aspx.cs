/*
 * Renders one pending message, given by clid, for review. It finds the stored eml file through
 * PermitSendEx, parses it with Message using the chosen charset, and fills the header labels,
 * attachment links and body. The charset starts as auto and is kept in ViewState across postbacks;
 * a SetCharset Ajax request reloads the message with a new one. Recipients recorded for the
 * message that appear in neither To nor Cc are shown as Bcc. The CSS class fields are set during
 * rendering so the markup can hide empty rows with hide-row.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.WebSDK.Filebox;
using TORVINIA.MailCarrier.WebSDK.Mail;
using Telerik.Web.UI;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

public partial class Mail_PermitSend_View : System.Web.UI.Page
{
    /// <summary>
    /// Caps how many To and Cc entries are written. Any extra entries are replaced by a trailing ";
    /// ......".
    /// </summary>
    protected const int MAX_RECIPIENTS = 5;
    
    protected Guid _clId;
    protected string _charset;
    protected string _ccCssClass;
    protected string _bccCssClass;
    protected string _bodyHrCssClass;
    protected string _attachCssClass;
    protected string _zipAttachCssClass;
    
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
        // With no id, the page renders nothing and no charset is stored.
        if( _clId == Guid.Empty ) return;

        if( !IsPostBack )
        {
            _charset = "auto";
            LoadMailMessage();
            // Stored after loading so the value survives postbacks. Fields are reset on every
            // request, so the else branch reads it back.
            ViewState["_charset"] = _charset;
        }
        else
        {
            _charset = (string) ViewState["_charset"];
        }
    }
    
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] args = e.Argument.Split( '|' );
        
        switch( args[0] )
        {
            case "SetCharset" :
                SetCharset( args[1] );
                break;
        }
    }

    protected void SetCharset(string argument)
    {
        _charset = argument;
        ViewState["_charset"] = _charset;
        if( _clId != Guid.Empty ) LoadMailMessage();
    }

    /// <summary>
    /// Returns without filling anything when the item has no eml file id or the file path is empty.
    /// Every cm_to value is lowercased into toAddrs with value 0, so the values must be unique
    /// after lowercasing, since Dictionary.Add throws on a repeated key. A LoadFailException leaves
    /// the page empty. SetReadStatus runs only after the display succeeds.
    /// </summary>
    private void LoadMailMessage()
    {
        string eml = "";
        SqlConnection con = new SqlConnection( GlobalConfig.ConnString );
        PermitSendEx ps = new PermitSendEx( WebParam.GetGuidParamValue( "domain" ) );

        Guid fileId = ps.GetEmlFileID( con, _clId );
        if( fileId != Guid.Empty )
        {
            FileboxFile ff = new FileboxFile( fileId );
            ff.Load();
            eml = ff.Path;
        }
        
        if( eml == "" ) return;
        
        // To 필드에 포함된 수신자 목록을 얻는다.
        DataSet ds = ps.PsConfirmListMsgSelect( con, _clId );
        Dictionary<string, int> toAddrs = new Dictionary<string, int>();
        foreach( DataRow row in ds.Tables[0].Rows )
        {
            toAddrs.Add( (row["cm_to"] as string).ToLower(), 0 );
        }

        Message msg = new Message( eml );

        try
        {
            msg.Charset = _charset;
            msg.Load();
            ShowMailMessage( msg, toAddrs );
            msg.SetReadStatus( true );
        }
        catch( LoadFailException )
        {
        }            
    }

    private void ShowMailMessage(Message message, Dictionary<string, int> toAddrs)
    {
        // 보낸 사람
        FromAddrLabel.Text = GetMailFromString( message.FromName.Trim(), message.FromAddress );
        
        // 받은 사람
        ToAddrLabel.Text = GetRecipientsString( message.To, MAX_RECIPIENTS );
        CcAddrLabel.Text = GetRecipientsString( message.Cc, MAX_RECIPIENTS );
        _ccCssClass = ( CcAddrLabel.Text == "" ) ? "hide-row" : "";
        
        // To, Cc에 있는 수신자는 숨은 참조에서 제외시킨다.
        foreach( Recipient r in message.To )
        {
            // Lowercasing matches the keys built in LoadMailMessage, so differences in case don't
            // matter. Addresses missing from toAddrs are ignored.
            string key = r.Address.ToLower();
            if( toAddrs.ContainsKey( key ) ) toAddrs[key] = 1;
        }
        foreach( Recipient r in message.Cc )
        {
            string key = r.Address.ToLower();
            if( toAddrs.ContainsKey( key ) ) toAddrs[key] = 1;
        }
        
        BccAddrLabel.Text = "";
        // The entries still at 0 are HTML-encoded and joined with "; ", e.g. {a:1, b:0, c:0} gives
        // "b; c", in the dictionary's enumeration order.
        foreach( KeyValuePair<string, int> r in toAddrs )
        {
            if( r.Value == 0 )
            {
                if( BccAddrLabel.Text.Length == 0 )
                {
                    BccAddrLabel.Text += Server.HtmlEncode( r.Key );
                }
                else
                {
                    BccAddrLabel.Text += "; " + Server.HtmlEncode( r.Key );
                }
            }
        }
        
        _bccCssClass = ( BccAddrLabel.Text == "" ) ? "hide-row" : "";
        
        // 받은 시간
        try
        {
            // If reading or converting SentTime throws, the raw Date header is shown instead,
            // HTML-encoded.
            RecvDateLabel.Text = message.SentTime.ToLocalTime().ToString( "F" );
        }
        catch
        {
            RecvDateLabel.Text = Server.HtmlEncode( message.GetHeader( "Date" ) );
        }

        // 제목
        string subject = WebUtil.GetFormattedPlainText( message.Subject );
        subject = ( subject != "" ) ? subject : GetLocalResourceObject( "NoSubject" ).ToString();
        SubjectLabel.Text = subject;
        
        // 첨부파일
        int attachLinkCount = 0;
        int attachImageCount = 0;
        bool hasEmbededItem = false;
        
        if( message.Attachments.Length > 0 )
        {
            foreach( Attachment att in message.Attachments )
            {
                // An attachment with a content id counts as inline when it is a body attachment or
                // its id occurs in the HTML body after position 0. An inline attachment gets no
                // link, but it turns on the cid rewrite below. A match at index 0 does not count.
                if( att.ContentID != "" && (att.Type == Attachment.AttachType.BodyAttachment || message.HtmlBody.IndexOf( att.ContentID ) > 0) )
                {
                    hasEmbededItem = true;
                    continue;                    
                }

                // An attachment with a content id that isn't referenced is still listed as a link,
                // and it also turns on the cid rewrite.
                if( att.ContentID != "" ) hasEmbededItem = true;
                if( IsImage( att.FileName ) ) attachImageCount++;
                
                string attachLink = string.Format( "<img src='../../Images/Archive/attach.gif' style='vertical-align: middle' />&nbsp;" +
                    "<a href=\"Download.ashx?file={0}&name={1}\">{2}({3})</a>&nbsp; ",
                    att.FilePath, Server.UrlEncode( att.FileName ), Server.HtmlEncode( att.FileName ), WebUtil.GetFormattedFileSize( att.Size ) );
                AttachPane.Controls.Add( new LiteralControl( attachLink ) );
                attachLinkCount++;
            }
        }

        // The attachment row is hidden when no link was added, even if inline items exist.
        if( attachLinkCount > 0 )
            _attachCssClass = "";
        else
            _attachCssClass = "hide-row";

        if( message.HtmlBody != "" )
        {
            HtmlStripper hs = new HtmlStripper();
            hs.NoImageTag = "<img src='../../Styles/Images/Mail/noimage.gif'>";
            string body = hs.StripBodyTag( message.HtmlBody );

            // 수신연결 요청 차단 처리
            Regex r = new Regex(@"MailRead\x2eashx\x3fread=[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}", RegexOptions.IgnoreCase);
            body = r.Replace(body, "MailRead.ashx?read=00000000-0000-0000-0000-000000000000");

            // 포함된 첨부파일로 <img> 태그 바꾸기
            if( hasEmbededItem )
            {
                // Sorting by ContentID in descending order replaces an id before any shorter id
                // that is its prefix. For example, cid:img10 is rewritten before cid:img1, which
                // could otherwise change part of it.
                Array.Sort( message.Attachments, ( i1, i2 ) => i2.ContentID.CompareTo( i1.ContentID ) );
                foreach( Attachment att in message.Attachments )
                {
                    if( att.ContentID != "" )
                    {
                        string origStr = "cid:" + att.ContentID;
                        string replaced = "Download.ashx?content=" + att.FilePath;
                        body = body.Replace( origStr, replaced );
                    }
                }
            }
            
            // The processed body is added as raw HTML.
            MsgBodyHolder.Controls.Add( new LiteralControl( body ) );
        }
        else
        {
            string body = WebUtil.GetFormattedPlainText( message.TextBody, true );
            MsgBodyHolder.Controls.Add( new LiteralControl( body ) );
        }
    }

    /// <summary>
    /// Checks the extension for png, jpg, jpeg and gif without regard to case. A name that
    /// Path.GetExtension throws on is caught and returns false.
    /// </summary>
    private bool IsImage( string fileName )
    {
        try
        {
            string ext = Path.GetExtension( fileName ).ToLower();
            
            if( ext == ".png" || ext == ".jpg" || ext == ".gif" || ext == ".jpeg" )
                return true;
        }
        catch
        {
        }

        return false;
    }

    private string GetMailFromString( string name, string address )
    {
        if( name != "" )
            return string.Format( "\"{0}\" ({1})", Server.HtmlEncode( name ), Server.HtmlEncode( address ) );
        else
            return Server.HtmlEncode( address );
    }

    /// <summary>
    /// When both a name and an address are present, both are shown. Otherwise whichever one is
    /// non-empty is shown, HTML-encoded.
    /// </summary>
    private string GetRecipientString( string name, string address )
    {
        if( name != "" && address != "" ) return string.Format( "\"{0}\" ({1})", Server.HtmlEncode( name ), Server.HtmlEncode( address ) );
        else if( name != "" ) return Server.HtmlEncode( name );
        else return Server.HtmlEncode( address );
    }

    /// <summary>
    /// Writes at most maxRecipients entries separated by "; ". With 7 recipients and a cap of 5,
    /// entries 0 to 4 are written and "; ......" follows. With no recipients the result is empty,
    /// which is what hides the Cc row.
    /// </summary>
    private string GetRecipientsString(Recipient[] recipients, int maxRecipients)
    {
        StringBuilder builder = new StringBuilder( 1024 );
        
        for( int i = 0; (i < recipients.Length) && (i < maxRecipients); i++ )
        {
            Recipient rcpt = recipients[i];
            if( i != 0 ) builder.Append( "; " );
            builder.Append( GetRecipientString( rcpt.Name, rcpt.Address ) );

        }
        
        if( recipients.Length > maxRecipients ) builder.Append( "; ......" );
        return builder.ToString();
    }
}
