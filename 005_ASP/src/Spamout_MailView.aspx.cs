/*
 * Reads fgId and msgId from the query on every request and, on the first request only, loads that
 * message for display. When the file group keeps messages on disk, the message file is parsed, and
 * the sender, first recipient, sent time, subject and body are written to the page's labels and
 * body holder.
 */
using System;
using System.Web.UI;

// add for file group
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxNet;
// add for file group

public partial class Spamout_MailView : System.Web.UI.Page
{
    #region Member

    protected Guid _fgId;
    protected Guid _msgId;

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        _fgId = WebParam.GetGuidParamValue("fgId");
        _msgId = WebParam.GetGuidParamValue("msgId");

        if (!this.IsPostBack)
        {
            LoadMailMessage(_fgId, _msgId);
        }
    }

    // add for file group [2005.02.18]
    protected void LoadMailMessage(Guid fgId, Guid msgId)
    {
        // file group : DB or file system
        if (GlobalConfig.FileGroup.IsStoreMsgDB)
        {
            LoadMailMessageFromDB(msgId);
        }
        else
        {
            LoadMailMessageFromFileSystem(fgId, msgId);
        }
    }

    protected void LoadMailMessageFromDB(Guid msgId)
    {
        // not implemented yet 2005.02.18 - db
    }

    protected void LoadMailMessageFromFileSystem(Guid fgId, Guid msgId)
    {
        string msgPath = GlobalConfig.FileGroup.GetMsgFilePath(fgId, msgId);

        AuxMailParser mailParser = new AuxMailParser(false);

        // When ParseAll returns false, nothing is shown: the labels keep their markup values and
        // no body is added.
        if (mailParser.ParseAll(msgPath, null, null, AuxMailParser.AttachFlag.None))
        {
            ShowMailMessage(mailParser);
        }
    }

    protected void ShowMailMessage(AuxMailParser mailParser)
    {
        this.FromNameLabel.Text = mailParser.FromName;
        this.FromAddrLabel.Text = mailParser.FromAddress;

        string toAddr;
        string toName;
        // Only the first To recipient is shown; with no recipients both labels are empty.
        if (mailParser.To.Count > 0)
        {
            toAddr = mailParser.To[0].Address;
            toName = mailParser.To[0].Name;
        }
        else
        {
            toAddr = "";
            toName = "";
        }
        this.ToNameLabel.Text = toName;
        this.ToAddrLabel.Text = toAddr;
        this.RecvDateLabel.Text = string.Format("{0:F}", mailParser.SentTime);
        this.SubjectLabel.Text = mailParser.Subject;

        // An HTML part is shown instead of the text part, with its scripts stripped before it is
        // written as raw markup.
        if (mailParser.HtmlText != "")
        {
            this.MsgBodyHolder.Controls.Add(new LiteralControl(new TORVINIA.MailCarrier.AuxLib.HtmlStripper().StripScripts(mailParser.HtmlText)));
            return;
        }

        // mailParser.Text : up to 1MB ... truncated
        string strBody = mailParser.Text;

        // & is escaped first, or the entities added next would be escaped again: "a<b" becomes
        // "a&lt;b", not "a&amp;lt;b".
        strBody = strBody.Replace("&", "&amp;"); // firstly
        strBody = strBody.Replace(">", "&gt;");
        strBody = strBody.Replace("<", "&lt;");
        // CRLF is replaced before a lone LF, so a CRLF pair becomes one <br /> with no stray
        // carriage return.
        strBody = strBody.Replace("\r\n", "<br />");
        strBody = strBody.Replace("\n", "<br />");

        this.MsgBodyHolder.Controls.Add(new LiteralControl(strBody));
    }
}
