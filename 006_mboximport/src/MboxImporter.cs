/*
 * Imports an mbox file into one mailbox of a mail server user, storing each message through the
 * server's storage library. Initialize reads the connection string and optional impersonation
 * credentials from the registry and must run first, since every later step uses the rebuilt
 * _connString. Import resolves the user, sets the read/action flags shared through fields, then
 * ImportMbox splits the file into messages, writes each to a temporary .eml file and saves it into
 * the target folder. Mailboxes and folders missing by name are created on separate connections.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.WebSDK.Mail;

namespace mboximport
{
	/// <summary>
	/// CreateFolder and MarkUnread are read during Import, so they must be set before it is called.
	/// </summary>
	internal class MboxImporter
	{
		private const int LOGON_TYPE_INTERACTIVE = 2;
		private const int LOGON_TYPE_PROVIDER_DEFAULT = 0;

		private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Unicode)] 
		public static extern bool LogonUser(string userName, 
			string domain, 
			string passWord, 
			int logonType, 
			int logonProvider, 
			ref IntPtr accessToken); 

		public bool CreateFolder { get; set; }
		public bool MarkUnread { get; set; }

		public MboxImporter()
		{
		}

		/// <summary>
		/// Returns false only when no connection string is stored; impersonation settings are
		/// optional and stay empty if absent or malformed.
		/// </summary>
		public bool Initialize()
		{
			string connString = "";
			string impersonate = "";

			using(RegistryKey key =	Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
			{
				if(key != null)
				{
					_appPath = key.GetValue("") as string;
				}
			}
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System"))
			{
				if(key != null)
				{
					connString = (string) key.GetValue("Conn String", "");
					impersonate = (string) key.GetValue("Impersonation", "");
				}
			}

			// The value is expected as "account;password"; anything not splitting into exactly two
			// parts is ignored and no impersonation happens.
			if(impersonate != "")
			{
				string[] items = impersonate.Split(';');
				if(items.Length == 2)
				{
					_impersonateAccount = items[0];
					_impersonatePassword = items[1];
				}
			}

			if(connString != "")
			{
				string providor = this.GetPropValue(connString, "Provider");
				string dataSource, initialCatalog, userId, password;

				// A substring test on the provider list, after dropping a version suffix
				// ("SQLOLEDB.1"); an empty Provider value takes the ODBC-style key names.
				if(providor != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(providor.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0)
				{
					dataSource = GetPropValue(connString, "Data Source");
					initialCatalog = GetPropValue(connString, "Initial Catalog");
					userId = GetPropValue(connString, "User ID");
					password = GetPropValue(connString, "Password");
				}
				else
				{
					dataSource = GetPropValue(connString, "Server");
					initialCatalog = GetPropValue(connString, "Database");
					userId = GetPropValue(connString, "Uid");
					password = GetPropValue(connString, "Pwd");
				}

				// Rebuilds a SqlClient-style string from either OLE DB or ODBC key names, e.g.
				// "Data Source=db1;Initial Catalog=mail;User ID=sa;Password=x" becomes
				// "Server=db1;Database=mail;UID=sa;PWD=x"; missing keys yield empty values.
				_connString = string.Format(@"Server={0};Database={1};UID={2};PWD={3}",
					dataSource, initialCatalog, userId, password);

				// Initialize web sdk
				GlobalConfig.Initialize(_connString, "", false);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Only a SqlException is caught and reported; other exceptions from opening the connection
		/// propagate to the caller.
		/// </summary>
		public bool TestDatabase()
		{
			bool result = false;
			Console.Write("Testing database...");

			SqlConnection conn = new SqlConnection(_connString);
			try
			{
				conn.Open();
				result = true;
				Console.WriteLine("OK");
			}
			catch(SqlException ex)
			{
				Console.WriteLine("Database Error: {0}", ex.Message);
			}
			finally
			{
				conn.Close();
			}
			return result;
		}

		/// <summary>
		/// With no account configured the method succeeds without logging on, so the process keeps
		/// its own identity.
		/// </summary>
		public bool Impersonate()
		{
			bool result = false;
			if(_impersonateAccount != "")
			{
				Console.Write("Impersonate to {0}...", _impersonateAccount);

				IntPtr token = IntPtr.Zero;
				// Logs on with logon type 8 (network cleartext) and the default provider, passing
				// a null domain so the account name may carry one.
				if(LogonUser(_impersonateAccount, null, _impersonatePassword, LOGON32_LOGON_NETWORK_CLEARTEXT,
						LOGON_TYPE_PROVIDER_DEFAULT, ref token))
				{
					WindowsIdentity ident = new WindowsIdentity(token);
					// The impersonation is never undone, so the rest of the process, including
					// database access, runs under this identity.
					ident.Impersonate();

					Console.WriteLine("OK");
					result = true;
				}
				else
				{
					Console.WriteLine("Error: cannot impersonate to {0}.", _impersonateAccount);
				}
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Finds the first case-insensitive "name=value" pair and returns the text up to the next
		/// semicolon, e.g. "Provider=SQLOLEDB.1;Data Source=db1" with "Provider" gives
		/// "SQLOLEDB.1"; an absent name gives "".
		/// </summary>
		private string GetPropValue(string source, string name)
		{
			string result = "";
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(name + @"=([^;]*);{0,1}", 
				System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			System.Text.RegularExpressions.Match match = reg.Match(source);
			if(match.Success)
			{
				result = match.Groups[1].ToString();
			}
			return result;
		}

		/// <summary>
		/// Errors, including an unknown user or an unreadable file, are printed rather than
		/// rethrown, so the caller cannot tell whether the import succeeded.
		/// </summary>
		public void Import(string mailAddress, string mboxFile, string mboxName)
		{
			SqlConnection conn = new SqlConnection(_connString);
			try
			{
				_fileGroup = new FileGroup(_connString, "");
				conn.Open();

				Guid duId = GetDomainUserId(conn, mailAddress);
				// Sent and Temp folders always store messages as read with their own action flag;
				// every other folder honors MarkUnread.
				switch(mboxName)
				{
					case "mcInbox":
						_newFlag = MarkUnread ? Mcsp.MsgNewFlag.NewAndUnread : Mcsp.MsgNewFlag.NewAndRead;
						_actionFlag = Mcsp.MsgActionFlag.None;
						break;
					case "mcSent":
						_newFlag = Mcsp.MsgNewFlag.NewAndRead;
						_actionFlag = Mcsp.MsgActionFlag.Sent;
						break;
					case "mcSpam":
					case "mcTrash":
						_newFlag = MarkUnread ? Mcsp.MsgNewFlag.NewAndUnread : Mcsp.MsgNewFlag.NewAndRead;
						_actionFlag = Mcsp.MsgActionFlag.None;
						break;
					case "mcTemp":
						_newFlag = Mcsp.MsgNewFlag.NewAndRead;
						_actionFlag = Mcsp.MsgActionFlag.Temporary;
						break;
					default:
						_newFlag = MarkUnread ? Mcsp.MsgNewFlag.NewAndUnread : Mcsp.MsgNewFlag.NewAndRead;
						_actionFlag = Mcsp.MsgActionFlag.None;
						break;
				}
				ImportMbox(conn, duId, mboxFile, mboxName);
				Console.WriteLine("Importing is completed.");
			}
			catch(SqlException ex)
			{
				Console.WriteLine("Database Error: {0}", ex.Message);
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			finally
			{
				conn.Close();
			}
		}

		/// <summary>
		/// Each message runs from a line starting "From " up to the next such line or end of file;
		/// the separator line itself is not stored. A file whose first line is not a separator
		/// imports nothing, and an empty file throws.
		/// </summary>
		private void ImportMbox(SqlConnection conn, Guid duId, string mboxFile, string mboxName)
		{
			Guid mailboxId, folderId;

			GetMailboxInfo(conn, duId, mboxName, out mailboxId, out folderId);

			Guid destFolderId;
			string tempDir = Path.GetTempPath();
			int importedCount = 0;

			MailboxMsg save = new MailboxMsg(_connString, _fileGroup);
			string line;
			StringBuilder mailContents = new StringBuilder();

			using(FileStream fs = File.Open(mboxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			// Read and written as ISO-8859-1, byte for byte, so 8-bit headers and bodies are stored
			// as they came.
			using(StreamReader reader = new StreamReader(fs, Encoding.GetEncoding(28591)))
			{
				line = reader.ReadLine();
				if(line == null)
				{
					throw new Exception(string.Format("Cannot load '{0}'", mboxFile));
				}

				// The inner loop exits with line already holding the next separator or null, which
				// this condition then tests without reading again.
				while(line != null && line.IndexOf("From ") == 0)
				{
					mailContents.Clear();
					while(true)
					{
						line = reader.ReadLine();
						if(line == null || line.IndexOf("From ") == 0)
						{
							// One temporary file per process is reused for every message and
							// deleted after each save.
							string eml = string.Format(@"{0}mboximport_{1}.eml", tempDir, Process.GetCurrentProcess().Id);
							File.WriteAllText(eml, mailContents.ToString(), Encoding.GetEncoding(28591));

							destFolderId = Guid.Empty;
							if(CreateFolder)
							{
								Message msg = new Message(eml);
								msg.Load(true);
								// With -c, the first Gmail label chooses a subfolder under the
								// target folder, e.g. "Inbox,Important" uses "Inbox", created if
								// absent; no label keeps the target folder.
								string[] labels = msg.GetHeader("X-Gmail-Labels").Split(',');
								if(labels.Length > 0 && labels[0] != "")
								{
									destFolderId = GetMailboxFolderId(conn, mailboxId, folderId, labels[0]);
								}
							}
							if(destFolderId == Guid.Empty)
							{
								destFolderId = folderId;
							}

							if(save.SaveIntoFolder(eml, Guid.NewGuid(), destFolderId, _newFlag, _actionFlag, ""))
							{
								Console.Write('.');
								importedCount++;
							}
							File.Delete(eml);
							break;
						}
						mailContents.Append(line);
						// Lines are rejoined with CRLF regardless of the file's original line
						// endings.
						mailContents.Append("\r\n");
					}
				}
			}
			if(importedCount > 0)
			{
				Console.WriteLine("");
			}
			if(importedCount > 1)
			{
				Console.WriteLine("{0} messages are imported", importedCount);
			}
			else
			{
				Console.WriteLine("{0} message is imported", importedCount);
			}
		}

		/// <summary>
		/// The address must split into exactly two parts around '@' and match exactly one user row;
		/// otherwise it prints Fail and throws.
		/// </summary>
		private Guid GetDomainUserId(SqlConnection conn, string mailAddress)
		{
			Console.Write("Looking up {0}...", mailAddress);

			Guid result = Guid.Empty;
			string[] values = mailAddress.Split('@');
			if(values.Length == 2)
			{
				DataSet ds = Mcsp.McDomainUserSelectByUser(conn, values[0], values[1]);
				if(ds.Tables[0].Rows.Count == 1)
				{
					result = McspUtil.GetScalarGuid(ds, "du_id");
				}
			}

			if(result == Guid.Empty)
			{
				Console.WriteLine("Fail");
				throw new Exception(string.Format("The {0} does not exist.", mailAddress));
			}
			else
			{
				Console.WriteLine("OK");
			}
			return result;
		}

		/// <summary>
		/// A mailbox argument parsing as a GUID is taken as a folder id; otherwise it is matched
		/// exactly against the user's mailbox names and a new mailbox is created when none matches.
		/// An unknown folder GUID leaves both ids empty.
		/// </summary>
		private void GetMailboxInfo(SqlConnection conn, Guid duId, string mboxName, out Guid mailboxId, out Guid folderId)
		{
			mailboxId = Guid.Empty;
			folderId = Guid.Empty;

			Guid mailboxFolderId = Guid.Empty;

			try
			{
				mailboxFolderId = new Guid(mboxName);
			}
			catch {}

			if(mailboxFolderId != Guid.Empty)
			{
				// if it's a guid, use it as is
				DataSet ds = Mcsp.McMailboxFolderSelectById(conn, mailboxFolderId);
				if(ds.Tables[0].Rows.Count == 1)
				{
					mailboxId = (Guid) ds.Tables[0].Rows[0]["mb_id"];
					folderId = mailboxFolderId;
				}
			}
			else
			{
				foreach(DataRow row in Mcsp.McRsMailboxSelectByUser(conn, duId).Tables[0].Rows)
				{
					if((string) row["mb_name"] == mboxName)
					{
						mailboxId = (Guid) row["resourceId"];
						folderId = GetMailboxRootFolderId(conn, mailboxId);
						break;
					}
				}
				if(mailboxId == Guid.Empty)
				{
					Console.WriteLine("Creating mailbox '{0}'", mboxName);
					mailboxId = CreateNewMailbox(duId, mboxName);
					folderId = GetMailboxRootFolderId(conn, mailboxId);
				}
			}
		}

		/// <summary>
		/// The root folder is the only one whose parent is the empty GUID; zero or several such
		/// rows give Guid.Empty.
		/// </summary>
		private Guid GetMailboxRootFolderId(SqlConnection conn, Guid mailboxId)
		{
			DataTable folders = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId).Tables[0];
			DataRow[] rows = folders.Select(string.Format("md_parent='{0}'", Guid.Empty));

			if(rows.Length == 1)
			{
				return (Guid) rows[0]["md_id"];
			}
			else
			{
				return Guid.Empty;
			}
		}
		
		/// <summary>
		/// Looks for an exact, case-sensitive name among the parent's direct children and creates
		/// the folder when none matches.
		/// </summary>
		private Guid GetMailboxFolderId(SqlConnection conn, Guid mailboxId, Guid parentFolderId, string folderName)
		{
			DataSet ds = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId);

			foreach(DataRow row in ds.Tables[0].Select(string.Format("md_parent='{0}'", parentFolderId)))
			{
				if((string) row["md_name"] == folderName)
				{
					return (Guid) row["md_id"];
				}
			}
			return CreateNewFolder(mailboxId, parentFolderId, folderName);
		}

		/// <summary>
		/// Runs on its own connection in one transaction so the mailbox and its link to the user
		/// are committed together or rolled back together on a SqlException.
		/// </summary>
		private Guid CreateNewMailbox(Guid duId, string mboxName)
		{
			Guid mailboxId = Guid.Empty;
			SqlTransaction trans = null;
			SqlConnection conn = new SqlConnection(_connString);
			try
			{
				conn.Open();
				trans = conn.BeginTransaction();

				mailboxId = Mcsp.McRsMailboxInsert(conn, trans, duId, mboxName, "",
					ResourceType.Mailbox, 100);
				Mcsp.McResourceDomainUserInsert(conn, trans, duId, mailboxId, ResourcePermit.Mailbox);

				trans.Commit();
				return mailboxId;
			}
			catch(SqlException ex)
			{
				if(trans != null)
				{
					trans.Rollback();
				}
				throw ex;
			}
			finally
			{
				conn.Close();
			}
		}

		/// <summary>
		/// Inserts without a transaction on a separate connection from the one passed around during
		/// import.
		/// </summary>
		private Guid CreateNewFolder(Guid mailboxId, Guid parentFolderId, string folderName)
		{
			Guid folderId = Guid.Empty;

			SqlConnection conn = new SqlConnection(_connString);

			try
			{
				conn.Open();
				folderId = Mcsp.McMailboxFolderInsert(conn, (SqlTransaction) null, mailboxId, folderName, parentFolderId);
			}
			finally
			{
				conn.Close();
			}
			return folderId;
		}

		private string _appPath = "";
		private string _connString = "";
		private string _impersonateAccount = "";
		private string _impersonatePassword = "";

		private FileGroup _fileGroup;

		private Mcsp.MsgNewFlag _newFlag;
		private Mcsp.MsgActionFlag _actionFlag;
	}
}
