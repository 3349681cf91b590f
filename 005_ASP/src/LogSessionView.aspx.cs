/*
 * Shows each line of one day's protocol log that belongs to one session, chosen by the sid, date
 * and type query values. Page_Load picks one of four loaders by type; an unknown or missing type
 * leaves the label untouched. Each loader builds a path under an application folder read from the
 * registry, and CheckLogFilePath confirms the path stays inside the log folder. The loader then
 * streams the file and appends matching lines as HTML-encoded text, coloured when a pattern marks
 * them. Any failure, including a missing file or a rejected path, replaces the output with a
 * localized error plus the exception message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;

public partial class MailServer_LogSessionView : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
		if(!IsPostBack)
		{
			string sid = WebParam.GetStrParamValue("sid");
			string day = WebParam.GetStrParamValue("date");
			string type = WebParam.GetStrParamValue("type");

			switch(type)
			{
			case "smtpr":	LoadSmtprLog(sid, day); break;
			case "smtps":	LoadSmtpsLog(sid, day); break;
			case "pop3":	LoadPop3Log(sid, day); break;
			case "imap":	LoadImapLog(sid, day); break;
			}
		}
    }

	private void LoadSmtprLog(string sid, string date)
	{
		// Prepare log file path
		string logFolder = string.Format(@"{0}\LogFiles\SMTPR", GetAppPath());
		// The date value is used verbatim as the file name, so a date of abc reads SMTPR\abc.log.
		string logFileName = string.Format(@"{0}\{1}.log", logFolder, date);
		// The session id is matched together with its trailing comma, and that same token is later
		// removed from each shown line.
		string find = sid + ",";

		// Open and read file
		StringBuilder sb = new StringBuilder();
		try
		{
			CheckLogFilePath(logFolder, logFileName);

			// A line that matches the first pattern is shown red; otherwise a match on the second
			// pattern shows it green. The first test wins, and its pattern also matches successful
			// outcomes, so red marks authentication, MAIL and RCPT steps, not only failures.
			Regex regError = new Regex(@",(Authentication successful|Authentication exchange failed|MAIL command (successful|failed)|RCPT command (successful|failed))");
			Regex regNormal = new Regex(@",(HELO command|EHLO command|DATA command|DATA received|DATA processed|BDAT LAST received|BDAT processed|RSET command|QUIT command)");

			// FileShare.ReadWrite lets the file be read while another process still has it open
			// for writing.
			using (FileStream fs = File.Open(logFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader sr = new StreamReader(fs))
			{
				for (string line; (line = sr.ReadLine()) != null; )
				{
					// IndexOf > 0 requires the token to appear after the first character, so a
					// line that begins with it is skipped. For sid 7, the line "12:00:00,7,HELO
					// command" passes, becomes "12:00:00,HELO command" and is shown green.
					if (line.IndexOf(find) > 0)
					{
						Match mError = regError.Match(line);
						Match mNormal = regNormal.Match(line);

						line = line.Replace(find, "");
						// Encoding happens after the patterns are tested and the token is removed,
						// so only the span and br tags added below are live HTML.
						line = Server.HtmlEncode(line);

						if (mError.Success)
							sb.Append(string.Format("<span style='color:#ff3a00'>{0}</span><br/>", line));
						else if (mNormal.Success)
							sb.Append(string.Format("<span style='color:#21A535'>{0}</span><br/>", line));
						else
							sb.Append(string.Format("{0}<br/>", line));
					}
				}
			}

			LogLabel.Text = sb.ToString();
		}
		catch (Exception e)
		{
			LogLabel.Text = GetLocalResourceObject("Error01") + "<br/>" + e.Message;
		}
	}

	private void LoadSmtpsLog(string sid, string date)
	{
		// Prepare log file path
		string logFolder = string.Format(@"{0}\LogFiles\SMTPS", GetAppPath());
		// Outgoing session logs use a T suffix on the file name, and their lines get no colouring.
		string logFileName = string.Format(@"{0}\{1}T.log", logFolder, date);
		string find = sid + ",";

		// Open and read file
		StringBuilder sb = new StringBuilder();
		try
		{
			CheckLogFilePath(logFolder, logFileName);

			using (FileStream fs = File.Open(logFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader sr = new StreamReader(fs))
			{
				for (string line; (line = sr.ReadLine()) != null; )
				{
					if (line.IndexOf(find) > 0)
					{
						line = line.Replace(find, "");
						line = Server.HtmlEncode(line);

						sb.Append(string.Format("{0}<br/>", line));
					}
				}
			}

			LogLabel.Text = sb.ToString();
		}
		catch (Exception e)
		{
			LogLabel.Text = GetLocalResourceObject("Error01") + "<br/>" + e.Message;
		}
	}

	private void LoadPop3Log(string sid, string date)
	{
		// Prepare log file path
		string logFolder = string.Format(@"{0}\LogFiles\POP3", GetAppPath());
		string logFileName = string.Format(@"{0}\{1}.log", logFolder, date);
		string find = sid + ",";

		// Open and read file
		StringBuilder sb = new StringBuilder();
		try
		{
			CheckLogFilePath(logFolder, logFileName);

			// USER, PASS and APOP steps are shown red along with authentication results, while
			// RETR and DELE of any message number are shown green.
			Regex regError = new Regex(@",(Authentication successful|Authentication exchange failed|USER command|PASS command|APOP command)");
			Regex regNormal = new Regex(@",(RETR \d+ command|DELE \d+ command)");

			using (FileStream fs = File.Open(logFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader sr = new StreamReader(fs))
			{
				for (string line; (line = sr.ReadLine()) != null; )
				{
					if (line.IndexOf(find) > 0)
					{
						Match mError = regError.Match(line);
						Match mNormal = regNormal.Match(line);

						line = line.Replace(find, "");
						line = Server.HtmlEncode(line);

						if (mError.Success)
							sb.Append(string.Format("<span style='color:#ff3a00'>{0}</span><br/>", line));
						else if (mNormal.Success)
							sb.Append(string.Format("<span style='color:#21A535'>{0}</span><br/>", line));
						else
							sb.Append(string.Format("{0}<br/>", line));
					}
				}
			}

			LogLabel.Text = sb.ToString();
		}
		catch (Exception e)
		{
			LogLabel.Text = GetLocalResourceObject("Error01") + "<br/>" + e.Message;
		}
	}

	private void LoadImapLog(string sid, string date)
	{
		// Prepare log file path
		string logFolder = string.Format(@"{0}\LogFiles\IMAP", GetAppPath());
		string logFileName = string.Format(@"{0}\{1}.log", logFolder, date);
		string find = sid + ",";

		// Open and read file
		StringBuilder sb = new StringBuilder();
		try
		{
			CheckLogFilePath(logFolder, logFileName);

			// For IMAP, only authentication results are coloured; every other line of the session
			// is plain.
			Regex regError = new Regex(@",(AUTHENTICATE OK|AUTHENTICATE ERR)");

			using (FileStream fs = File.Open(logFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader sr = new StreamReader(fs))
			{
				for (string line; (line = sr.ReadLine()) != null; )
				{
					if (line.IndexOf(find) > 0)
					{
						Match mError = regError.Match(line);

						line = line.Replace(find, "");
						line = Server.HtmlEncode(line);

						if (mError.Success)
							sb.Append(string.Format("<span style='color:#ff3a00'>{0}</span><br/>", line));
						else
							sb.Append(string.Format("{0}<br/>", line));
					}
				}
			}

			LogLabel.Text = sb.ToString();
		}
		catch (Exception e)
		{
			LogLabel.Text = GetLocalResourceObject("Error01") + "<br/>" + e.Message;
		}
	}

	private static void CheckLogFilePath(string folder, string fileName)
	{
		// The folder gets exactly one trailing separator, so a sibling folder such as SMTPR2
		// cannot pass the prefix test. A date such as ..\..\x resolves outside the folder and
		// throws FileNotFoundException, which the caller shows as an error.
		string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		if (!Path.GetFullPath(fileName).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
			throw new FileNotFoundException(null, fileName);
	}

	private string GetAppPath()
	{
		// Stays empty when the key is absent, and becomes null when the default value is missing
		// or not a string. In either case the log folder path starts with a backslash.
		string appPath = "";

		// Read regitry
		using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false))
		{
			if (rk != null)
				appPath = (rk.GetValue("") as string);
		}

		return appPath;
	}

}
