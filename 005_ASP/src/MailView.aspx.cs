/*
 * Shows one archived mail message for the archive user stored in session. The message is fetched
 * from the archive server, written to an .eml file under WebTemp, and parsed to fill the sender,
 * recipient, date and subject labels, the attachment links and the body. GetConnInfo supplies the
 * archive server's address and port from global config, with fixed fallbacks. Attachment and
 * inline-image links point at Download.ashx using saved file names the parser produces under the
 * same prefix as the .eml file. Any failure leaves the page blank except the license and
 * server-down cases, which run a client script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.IO;

using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxNet;

public class MailServer_Archive_MailView : System.Web.UI.Page, IRequiresSessionState
{
	/// <summary>
	/// The most To or Cc entries shown; any beyond this add a trailing ellipsis entry.
	/// </summary>
	private const int MAX_RECIPIENTS = 5;

	private string _webTemp;

	protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
	protected global::System.Web.UI.WebControls.Literal Literal1;
	protected global::System.Web.UI.WebControls.Label FromAddrLabel;
	protected global::System.Web.UI.WebControls.Literal Literal2;
	protected global::System.Web.UI.WebControls.Label RecvDateLabel;
	protected global::System.Web.UI.WebControls.Literal Literal3;
	protected global::System.Web.UI.WebControls.Label ToAddrLabel;
	protected global::System.Web.UI.WebControls.Literal Literal4;
	protected global::System.Web.UI.WebControls.Label CcAddrLabel;
	protected global::System.Web.UI.WebControls.Literal Literal5;
	protected global::System.Web.UI.WebControls.Label SubjectLabel;
	protected global::System.Web.UI.WebControls.Literal Literal6;
	protected global::System.Web.UI.WebControls.Panel AttachPane;
	protected global::System.Web.UI.WebControls.PlaceHolder MsgBodyHolder;
	protected global::System.Web.UI.WebControls.Panel MsgViewPanel;
	protected global::System.Web.UI.HtmlControls.HtmlForm form1;

	#region Handling Events

	protected override void InitializeCulture()
	{
		string uiLang = WebUser.CurrentUser.UiLanguage;

		System.Threading.Thread.CurrentThread.CurrentCulture =
			CultureInfo.CreateSpecificCulture(uiLang);
		System.Threading.Thread.CurrentThread.CurrentUICulture =
			new CultureInfo(uiLang);

		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// Set on every request before anything uses it, since both the .eml write and the parser
		// put files into this folder.
		_webTemp = Server.MapPath("~/WebTemp");

		if (!IsPostBack)
			LoadMailMessage();
	}

	#endregion

	#region Sever-side codes

	private void LoadMailMessage()
	{
		// Without the archive user id in session, a non-empty message id, and a mailbox of exactly
		// "inbox" or "sent", the page renders with empty labels.
		object sessionDuid = Session["archive-duid"];
		if (sessionDuid == null)
			return;
		System.Guid archiveDuid = (System.Guid) sessionDuid;
		System.Guid mailId = WebParam.GetGuidParamValue("mid");
		string mailFolder = WebParam.GetStrParamValue("mbox");

		if (mailId == Guid.Empty || (mailFolder != "inbox" && mailFolder != "sent"))
			return;

		// The client IP, the auditing user name and the action "view" go to the archive server
		// with the request.
		string clientIp = Request.UserHostAddress;
		string auditor = this.Context.User.Identity.Name;
		
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			string serverIp;
			int port;

			GetConnInfo(conn, out serverIp, out port);
			ArchiveClient archiveClient = new ArchiveClient(serverIp, port);

			byte[] rawMail;
			if (archiveClient.GetMessage(archiveDuid, mailFolder, mailId,
				clientIp, auditor, "view", out rawMail))
			{
				// For mailbox inbox the file is WebTemp\inbox_<message id>.eml. The same prefix is
				// passed to the parser for extracted parts, and FileMode.Create overwrites the
				// file when the same message is viewed again.
				string attachPrefix = string.Format("{0}_{1}", mailFolder, mailId.ToString("D"));
				string filePath = string.Format("{0}\\{1}.eml", _webTemp, attachPrefix);
				using (FileStream fs = new FileStream(filePath, FileMode.Create))
				using (BinaryWriter wr = new BinaryWriter(fs))
				{
					wr.Write(rawMail);
					wr.Close();
				}

				LoadMailMessageFromEml(filePath, attachPrefix);
			}
			else
			{
				// Only the license and server-not-running codes reach the client, through startup
				// scripts; other codes, and any exception caught below, leave the page empty.
				switch (archiveClient.LastErrorCode)
				{
				case ArchiveClient.ReturnCode.ERROR_LICENSE:
					ScriptManager.RegisterStartupScript(this, this.Page.GetType(),
						"ShowLicenseError", "ShowLicenseError();", true);
					break;				
				case ArchiveClient.ReturnCode.SERVER_NOT_RUNNING:
					ScriptManager.RegisterStartupScript(this, this.Page.GetType(),
						"ShowNetworkError", "ShowNetworkError();", true);
					break;
				}
			}
		}
		catch
		{
		}
		finally
		{
			conn.Close();
		}
	}

	private void LoadMailMessageFromEml(string emlPath, string attachPrefix)
	{
		AuxMailParser parser = new AuxMailParser(GlobalConfig.Support8BitMime);

		// The single charset query value, empty when absent, is applied to header, HTML and text
		// parts alike.
		string charSet = WebParam.GetStrParamValue("charset", "");
		parser.HeaderCharset = charSet;
		parser.HtmlCharset = charSet;
		parser.TextCharset = charSet;

		parser.ParseAll(emlPath, _webTemp, attachPrefix, AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATYPE);
		
		/* 메일 상단에 보내는 사람, 받는 사람, 날짜, 제목, 첨부파일 정보를 표시 */
		FromAddrLabel.Text = Server.HtmlEncode(GetMailFromString(parser.FromName.Trim(), parser.FromAddress));
		ToAddrLabel.Text = Server.HtmlEncode(GetRecipientsString(parser.To, MAX_RECIPIENTS));
		CcAddrLabel.Text = Server.HtmlEncode(GetRecipientsString(parser.Cc, MAX_RECIPIENTS));
		// An empty Cc list is shown as "-", while an empty To stays blank.
		if (CcAddrLabel.Text.Length == 0)
			CcAddrLabel.Text = "-";
		RecvDateLabel.Text = Server.HtmlEncode(parser.FindFieldValue("Date:"));

		string strMailSubject = WebUtil.GetFormattedPlainText(parser.Subject, false);
		// A subject that formats to an empty string falls back to the NoSubject local resource.
		strMailSubject = (strMailSubject != "") ? strMailSubject : GetLocalResourceObject("NoSubject").ToString();
		SubjectLabel.Text = strMailSubject;
		

		bool hasInlineAttach = false;
		if (parser.Attachments.Count > 0)
		{
			foreach (AuxAttachContent attach in parser.Attachments)
			{
				// Inline parts with a content id are not listed. Every other part is listed, and
				// one that still has a content id marks the body for cid rewriting. If every part
				// is inline the pane stays empty, because NoAttach appears only when there are no
				// parts at all.
				if (attach.ContentId != "" && attach.Type == AuxAttachContent.AttachType.INLINE)
					hasInlineAttach = true;
				else
				{
					if (attach.ContentId != "")
						hasInlineAttach = true;

					string strAttach = string.Format(
						"<img src='../../Images/Archive/attach.gif' style='vertical-align: middle' /><a href=\"Download.ashx?file={0}&name={1}\">{2}({3})</a>&nbsp;&nbsp;",
						Server.UrlEncode(attach.SaveFileName), Server.UrlEncode(attach.FileName), Server.HtmlEncode(attach.FileName),
						WebUtil.GetFormattedFileSize(attach.FileSize));

					AttachPane.Controls.Add(new LiteralControl(strAttach));
				}
			}
		}
		else
			AttachPane.Controls.Add(new LiteralControl(GetLocalResourceObject("NoAttach").ToString()));

		/* 메일 본문을 표시 */
		if (parser.HtmlText != "")
		{
			HtmlStripper strip = new HtmlStripper();

			// NoImageTag is set before StripMailReadImageTag, which receives the HTML after its
			// body tag has been stripped.
			string html = strip.StripBodyTag(parser.HtmlText);
			strip.NoImageTag = "<img src='../../Images/Archive/empty.gif'>";
			html = strip.StripMailReadImageTag(html);

			if (hasInlineAttach)
			{
				//	Make content_id's source code
				AuxAttachContent[] attachArray = parser.Attachments.ToArray();
				// Content ids are sorted descending so a longer id is replaced before a shorter id
				// that is its prefix. With img10 and img1, cid:img10 is rewritten first;
				// otherwise, replacing cid:img1 would leave a link followed by a stray 0.
				Array.Sort(attachArray, delegate(AuxAttachContent i1, AuxAttachContent i2) { return i2.ContentId.CompareTo(i1.ContentId); });

				foreach (AuxAttachContent attach in attachArray)
				{
					if (attach.ContentId != "")
					{
						string findSource = "cid:" + attach.ContentId;
						string replaceSource = "Download.ashx?content=" + attach.SaveFileName;
						html = html.Replace(findSource, replaceSource);
					}
				}
			}
			MsgBodyHolder.Controls.Add(new LiteralControl(html));
		}
		else
		{
			// Without an HTML part, the plain text part is formatted and shown instead.
			string text = WebUtil.GetFormattedPlainText(parser.Text, true);
			MsgBodyHolder.Controls.Add(new LiteralControl(text));
		}
	}

	/// <summary>
	/// 보낸 사람 스트링 [주소]을 만든다.
	/// : name이 주어졌을때는 name(address) 형태로 만들고, 아니면 address만 사용한다.
	/// </summary>
	private string GetMailFromString(string name, string address)
	{
		// Name N with address A gives N(A); an empty name gives A alone.
		if (name != "")
			return string.Format("{0}({1})", name, address);
		return address;
	}

	/// <summary>
	/// 수신자 스트링 [주소]을 만든다.
	/// : { name, address }이 주어졌을때는 "name" (address) 형태로 만든다.
	///   { name, ""}만 주어진 경우는 어쩔 수 없이 name을 주소방에 넣는다.
	/// </summary>
	private string GetRecipientString(string name, string address)
	{
		// Both parts give "N" (A); a name alone or an address alone is shown by itself, and when
		// both are empty the result is an empty string.
		if (name != "" && address != "")
			return string.Format("\"{0}\" ({1})", name, address);
		else if (name != "")
			return name;
		else
			return address;
	}

	/// <summary>
	/// maximum개에 해당하는 수신자 [표시]용 스트링을 만든다.
	///  : address 형태의 컨테이너로 각각 넘어온 값을 조합해 "name" (address) 형태로 만든다.
	/// </summary>
	/// <param name="recipients">AuxRecipient클래스 엔트리를 가진 수신인 리스트</param>
	/// <param name="maxRecipients">최대 수신자 수</param>
	private string GetRecipientsString(List<AuxRecipient> recipients, int maxRecipients)
	{
		StringBuilder strRecipient = new StringBuilder(1024);
		
		// Entries are joined with "; ". With seven recipients and a limit of five, five entries
		// are shown followed by "; ......", while exactly five shows no ellipsis.
		for (int i = 0; i < recipients.Count && i < maxRecipients; i++)
		{
			AuxRecipient recipient = recipients[i];
			if (i != 0)
				strRecipient.Append("; ");
			strRecipient.Append(GetRecipientString(recipient.Name, recipient.Address));
		}

		if (recipients.Count > maxRecipients)
			strRecipient.Append("; ......");

		return strRecipient.ToString();
	}

	/// <summary>
	/// Opens the connection, reads MajServerIP and MajListenPort, then closes it. Any failure,
	/// including a non-numeric port, replaces both outputs with the loopback address and a fixed
	/// port, so the caller always receives values.
	/// </summary>
	private void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
	{
		try
		{
			conn.Open();
			Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
			string strPort;
			Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out strPort);
			port = int.Parse(strPort);
		}
		catch
		{
			serverIp = "127.0.0.1";
			port = 19997;
		}
		finally
		{
			conn.Close();
		}
	}

	#endregion

	#region Properties

	protected new System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile) Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax) Context.ApplicationInstance; }
	}

	#endregion
}
