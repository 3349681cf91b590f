using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Principal;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.AuxNet;

namespace emlimport
{
	/// <summary>
	/// Imports .eml files into a user's mailbox. Main runs it in this order: Initialize, then
	/// Impersonate, then TestDatabase, then the property setters, then Import.
	/// </summary>
	internal class EmlImporter
	{
		private string _appPath;
		private string _connString;
		private string _impersonateAccount;
		private string _impersonatePassword;
		private FileGroup _fileGroup;
		private MailboxMsg _mboxMsg;
		private Mcsp.MsgNewFlag _newFlag;
		private Mcsp.MsgActionFlag _actionFlag;
		private bool _travSubfolder;
		private bool _createNewMailbox;
		private bool _markUnread;
		private bool _datePass;
		private DateTime _passDate;

		[DllImport("advapi32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		public static extern bool LogonUser(string userName, string domain, string passWord, int logonType, int logonProvider, ref IntPtr accessToken);
		private const int LOGON_TYPE_INTERACTIVE = 2;
		private const int LOGON_TYPE_PROVIDER_DEFAULT = 0;
		private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

		/// <summary>
		/// Dig down into sub-folder is true, otherwise is false.
		/// </summary>
		/// <value>travese eml file</value>
		public bool TraverseSubFolder
		{
			get { return _travSubfolder; }
			set { _travSubfolder = value; }
		}

		/// <summary>
		/// Create new mailbox if specified mailbox does not exist.
		/// </summary>
		/// <value>create new mailbox if not exist</value>
		public bool CreateNew
		{
			get { return _createNewMailbox; }
			set { _createNewMailbox = value; }
		}

		/// <summary>
		/// Unread is true then specified messages are marked as unread.
		/// </summary>
		/// <value>mark mail as unread mail</value>
		public bool MarkUnread
		{
			get { return _markUnread; }
			set { _markUnread = value; }
		}

		/// <summary>
		/// Only imports that eml files are passed the specified date.
		/// </summary>
		/// <value>pass eml file filtering by sent date</value>
		public bool DatePass
		{
			get { return _datePass; }
			set { _datePass = value; }
		}

		/// <summary>
		/// The passed date.
		/// </summary>
		/// <value>passed date for file filtering</value>
		public DateTime PassDate
		{
			get { return _passDate; }
			set { _passDate = value; }
		}

		/// <summary>
		/// EmlImport Constructor
		/// </summary>
		public EmlImporter()
		{
			_connString = "";
			_impersonateAccount = "";
			_impersonatePassword = "";
		}

		/// <summary>
		/// To initialize instance.
		/// </summary>
		/// <remarks>
		/// Read the application path and make the database connection string
		/// from the registry.
		/// </remarks>
		/// <returns>The result of initialization</returns>
		public bool Initialize()
		{
			// check the application path
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7")) {
				if (key != null)
					_appPath = key.GetValue(null) as string;
			}

			// make the connection string
			string connString = "";
			string impersonation = "";
			using (RegistryKey systemKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7\\System")) {
				if (systemKey != null) {
					connString = (string)systemKey.GetValue("Conn String", "");
					impersonation = (string)systemKey.GetValue("Impersonation", "");
				}
			}
			// Impersonation is stored as "account;password". Any other number of ';'-separated
			// parts leaves impersonation off.
			if (impersonation != "") {
				string[] parts = impersonation.Split(new char[]{';'});
				if (parts.Length == 2) {
					_impersonateAccount = parts[0];
					_impersonatePassword = parts[1];
				}
			}
			if (connString != "") {
				string provider = GetPropValue(connString, "Provider");
				string source, catalog, user, password;
				// This is a substring test, not a list lookup, after dropping a version suffix
				// ("SQLOLEDB.1"). A fragment such as "OLEDB" matches; an empty Provider value
				// takes the ODBC-style key names.
				if (provider != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(provider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0) {
					source = GetPropValue(connString, "Data Source");
					catalog = GetPropValue(connString, "Initial Catalog");
					user = GetPropValue(connString, "User ID");
					password = GetPropValue(connString, "Password");
				}
				else {
					// These are the ODBC-style key names, used for any provider not matched above.
					source = GetPropValue(connString, "server");
					catalog = GetPropValue(connString, "database");
					user = GetPropValue(connString, "uid");
					password = GetPropValue(connString, "pwd");
				}
				_connString = string.Format("Server={0};Database={1};UID={2};PWD={3}",
					source,
					catalog,
					user,
					password);
				// Initialize returns true only when a connection string was built. A missing or
				// empty "Conn String" value returns false, and Main then stops.
				GlobalConfig.Initialize(_connString, "", false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Test connection to the database.
		/// </summary>
		/// <returns>The connection can be made is true, otherwise is false.</returns>
		public bool TestDatabase()
		{
			bool result = false;
			Console.Write("Testing database...");
			SqlConnection conn = new SqlConnection(_connString);
			try {
				conn.Open();
				result = true;
				Console.WriteLine("OK");
			}
			catch (SqlException se) {
				Console.WriteLine("Database Error: {0}", se.Message);
			}
			finally {
				conn.Close();
			}
			return result;
		}

		/// <summary>
		/// Impersonate import operation to the specified Windows NT account.
		/// </summary>
		/// <returns>succeeded in is true, otherwise is false.</returns>
		public bool Impersonate()
		{
			bool result = false;
			if (_impersonateAccount != "") {
				Console.Write("Impersonate to {0}...", _impersonateAccount);
				IntPtr userToken = IntPtr.Zero;
				// Logon type 8 (network cleartext) is passed, not LOGON_TYPE_INTERACTIVE. The
				// domain is null, so the account name must carry any domain itself. The token
				// handle is never closed.
				if (LogonUser(_impersonateAccount, null, _impersonatePassword,
					LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON_TYPE_PROVIDER_DEFAULT, ref userToken)) {
					WindowsIdentity identity = new WindowsIdentity(userToken);
					// The impersonation context is not undone, so every later file and database
					// access runs as this account until the process exits.
					identity.Impersonate();
					Console.WriteLine("OK");
					result = true;
				}
				else {
					Console.WriteLine("Error: cannot impersonate to {0}.", _impersonateAccount);
				}
			}
			else
				result = true;

			return result;
		}

		/// <summary>
		/// Get value from the property string
		/// </summary>
		/// <param name="source">property string</param>
		/// <param name="name">name of property</param>
		/// <returns>value of specified property</returns>
		private string GetPropValue(string source, string name)
		{
			string result = "";
			// Name is matched case-insensitively as a substring, so "server" also matches "Data
			// Server=...". The first match wins, and a value ends at the next ';'. Example:
			// "uid=sa;pwd=x" with "uid" gives "sa".
			Regex rx = new Regex(name + "=([^;]*);{0,1}", RegexOptions.IgnoreCase);
			Match match = rx.Match(source);
			if (match.Success)
				result = match.Groups[1].ToString();
			return result;
		}

		/// <summary>
		/// Import eml files from an indicated folder to a mailbox
		/// </summary>
		/// <param name="mailAddress">mailbox owner</param>
		/// <param name="emlFolder">eml folder</param>
		/// <param name="mboxName">'mcInbox','mcSent','mcSpam','mcTemp','mcTrash'</param>
		public void Import(string mailAddress, string emlFolder, string mboxName)
		{
			SqlConnection conn = new SqlConnection(_connString);
			try {
				_fileGroup = new FileGroup(_connString, "");

				conn.Open();
				Guid duId = GetDomainUserId(conn, mailAddress);
				// The sent folder is stored read with IncomingMsg, and the temp folder as a read
				// Draft. Every other mailbox name honours the -u flag.
				switch (mboxName) {
					case "mcInbox":
						_newFlag = _markUnread ? Mcsp.MsgNewFlag.Unread : Mcsp.MsgNewFlag.Read;
						_actionFlag = Mcsp.MsgActionFlag.None;
						break;
					case "mcSent":
						_newFlag = Mcsp.MsgNewFlag.Read;
						_actionFlag = Mcsp.MsgActionFlag.IncomingMsg;
						break;
					case "mcSpam":
					case "mcTrash":
						_newFlag = _markUnread ? Mcsp.MsgNewFlag.Unread : Mcsp.MsgNewFlag.Read;
						_actionFlag = Mcsp.MsgActionFlag.None;
						break;
					case "mcTemp":
						_newFlag = Mcsp.MsgNewFlag.Read;
						_actionFlag = Mcsp.MsgActionFlag.Draft;
						break;
					default:
						_newFlag = _markUnread ? Mcsp.MsgNewFlag.Unread : Mcsp.MsgNewFlag.Read;
						_actionFlag = Mcsp.MsgActionFlag.None;
						break;
				}
				ImportMailbox(conn, duId, emlFolder, mboxName);
				Console.WriteLine("Importing is completed.");
			}
			catch (SqlException se) {
				Console.WriteLine("Database Error: {0}", se.Message);
			}
			catch (System.Exception ex) {
				Console.WriteLine(ex.Message);
			}
			finally {
				conn.Close();
			}
		}

		/// <summary>
		/// Get a domain user ID from the mail address
		/// </summary>
		/// <param name="mailAddress">mail address</param>
		/// <returns>domain user ID</returns>
		private Guid GetDomainUserId(SqlConnection conn, string mailAddress)
		{
			Console.Write("Looking up {0}...", mailAddress);
			Guid duId = Guid.Empty;
			DataSet ds;
			// The address must split into exactly user and domain on '@'. The lookup must return
			// exactly one row, otherwise the method throws.
			string[] parts = mailAddress.Split(new char[]{'@'});
			if (parts.Length == 2) {
				ds = Mcsp.McDomainUserSelectByUser(conn, parts[0], parts[1]);
				if (ds.Tables[0].Rows.Count == 1)
					duId = McspUtil.GetScalarGuid(ds, "du_id");
			}
			if (duId == Guid.Empty) {
				Console.WriteLine("Fail");
				throw new System.Exception(string.Format("The {0} does not exist.", mailAddress));
			}

			Console.WriteLine("OK");
			return duId;
		}

		/// <summary>
		/// Import mail files in subdirectories of indicated folder to mailbox folder of domain user
		/// </summary>
		/// <param name="duId">domain user ID</param>
		/// <param name="emlFolder">eml folder</param>
		/// <param name="mboxName">`mcInbox,`mcSent,`mcSpam,`mcTemp,`mcTrash</param>
		private void ImportMailbox(SqlConnection conn, Guid duId, string emlFolder, string mboxName)
		{
			Guid mailboxFolderId = Guid.Empty;
			// A mailbox argument that parses as a Guid is taken as a folder ID. Any other text is
			// treated as a mailbox name.
			try {
				mailboxFolderId = new Guid(mboxName);
			}
			catch { // ignore exception
			}

			Guid mailboxId;
			Guid folderId;
			if (mailboxFolderId != Guid.Empty) {
				// With a folder ID, the mailbox ID stays empty. Subfolders then go through the
				// overload that looks the mailbox up from the parent folder.
				mailboxId = Guid.Empty;
				folderId = mailboxFolderId;
				Console.WriteLine("Importing into the folder({0}) from {1}", folderId, emlFolder);
			}
			else {
				Console.WriteLine("Importing into {0} from {1}", mboxName, emlFolder);
				GetMailboxInfo(conn, duId, mboxName, out mailboxId, out folderId);
			}

			_mboxMsg = new MailboxMsg(_connString, _fileGroup);
			int num = 0;
			DirectoryInfo dirInfo;
			FileInfo[] fileInfos;
			// A path with an extension that is no folder is imported as a single file, whatever that
			// extension is. A bare file name is in the current folder.
			if (Path.HasExtension(emlFolder) && !Directory.Exists(emlFolder)) {
				dirInfo = new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(emlFolder)));
				fileInfos = new FileInfo[] {new FileInfo(emlFolder)};
			}
			else {
				dirInfo = new DirectoryInfo(emlFolder);
				fileInfos = dirInfo.GetFiles("*.eml");
			}

			foreach (FileInfo file in fileInfos) {
				if (IsPassDate(file.FullName)) {
					Guid msgId = Guid.NewGuid();
					if (_mboxMsg.SaveIntoFolder(file.FullName, msgId, folderId, _newFlag, _actionFlag, "")) {
						Console.Write('.');
						num++;
					}
				}
			}
			if (num > 0)
				Console.WriteLine("");

			// Zero and one share the singular wording.
			if (num <= 1)
				Console.WriteLine("{0} message is imported", num);
			else
				Console.WriteLine("{0} messages are imported", num);

			if (_travSubfolder) {
				DirectoryInfo[] mboxFolders = dirInfo.GetDirectories();
				if (mailboxId == Guid.Empty) {
					foreach (DirectoryInfo mboxFolder in mboxFolders) {
						ImportMailboxFolder(conn, duId, folderId, mboxFolder);
					}
				}
				else {
					foreach (DirectoryInfo mboxFolder in mboxFolders) {
						ImportMailboxFolder(conn, duId, mailboxId, folderId, mboxFolder);
					}
				}
			}
		}

		/// <summary>
		/// Check mail folder in a folder to import mails
		/// </summary>
		/// <param name="conn">SqlConnection object</param>
		/// <param name="duId">domain user ID</param>
		/// <param name="parentFolderId">parent folder ID to save files</param>
		/// <param name="di">DirectoryInfo object to be imported to DB</param>
		private void ImportMailboxFolder(SqlConnection conn, Guid duId, Guid parentFolderId, DirectoryInfo di)
		{
			Console.WriteLine("Importing into {0} from {1}", di.Name, di.FullName);
			Guid fid = GetMailboxFolderId(conn, parentFolderId, di.Name);

			int num = 0;
			FileInfo[] fileInfos = di.GetFiles("*.eml");
			foreach (FileInfo file in fileInfos) {
				if (IsPassDate(file.FullName)) {
					Guid msgId = Guid.NewGuid();
					if (_mboxMsg.SaveIntoFolder(file.FullName, msgId, fid, _newFlag, _actionFlag, "")) {
						Console.Write('.');
						num++;
					}
					else {
						Console.WriteLine();
						Console.WriteLine(file.FullName);
					}
				}
			}
			if (num > 0)
				Console.WriteLine("");

			if (num <= 1)
				Console.WriteLine("{0} message is imported", num);
			else
				Console.WriteLine("{0} messages are imported", num);

			DirectoryInfo[] subFolders = di.GetDirectories();
			foreach (DirectoryInfo subFolder in subFolders) {
				ImportMailboxFolder(conn, duId, fid, subFolder);
			}
		}

		private void ImportMailboxFolder(SqlConnection conn, Guid duId, Guid mailboxId, Guid parentFolderId, DirectoryInfo di)
		{
			Console.WriteLine("Importing into {0} from {1}", di.Name, di.FullName);
			Guid fid = GetMailboxFolderId(conn, mailboxId, parentFolderId, di.Name);

			int num = 0;
			FileInfo[] fileInfos = di.GetFiles("*.eml");
			foreach (FileInfo file in fileInfos) {
				if (IsPassDate(file.FullName)) {
					Guid msgId = Guid.NewGuid();
					if (_mboxMsg.SaveIntoFolder(file.FullName, msgId, fid, _newFlag, _actionFlag, "")) {
						Console.Write('.');
						num++;
					}
				}
			}
			if (num > 0)
				Console.WriteLine("");

			if (num <= 1)
				Console.WriteLine("{0} message is imported", num);
			else
				Console.WriteLine("{0} messages are imported", num);

			DirectoryInfo[] subFolders = di.GetDirectories();
			foreach (DirectoryInfo subFolder in subFolders) {
				ImportMailboxFolder(conn, duId, mailboxId, fid, subFolder);
			}
		}

		/// <summary>
		/// Get mailbox information of domain user
		/// </summary>
		/// <returns>mailbox ID and mail folder ID</returns>
		private void GetMailboxInfo(SqlConnection conn, Guid duId, string mboxName, out Guid mailboxId, out Guid folderId)
		{
			DataSet ds = Mcsp.McRsMailboxSelectByUser(conn, duId);
			foreach (DataRow row in ds.Tables[0].Rows) {
				// The name comparison is exact and case-sensitive.
				if ((string)row["mb_name"] == mboxName) {
					mailboxId = (Guid)row["resourceId"];
					// The root folder can come back empty when the mailbox does not have exactly
					// one folder with an empty parent.
					folderId = GetMailboxRootFolderId(conn, mailboxId);
					return;
				}
			}
			if (_createNewMailbox) {
				Console.WriteLine("Creating mailbox '{0}'", mboxName);
				mailboxId = CreateNewMailbox(duId, mboxName);
				folderId = GetMailboxRootFolderId(conn, mailboxId);
				return;
			}
			throw new System.Exception(string.Format("The mailbox '{0}' does not exist.", mboxName));
		}

		/// <summary>
		/// Get root folder ID of domain user's mailbox
		/// </summary>
		/// <returns>root folder ID</returns>
		private Guid GetMailboxRootFolderId(SqlConnection conn, Guid mailboxId)
		{
			DataTable dtFolder = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId).Tables[0];
			// The root folder is the one whose md_parent is the empty Guid.
			DataRow[] rows = dtFolder.Select(string.Format("md_parent='{0}'", Guid.Empty.ToString()));
			if (rows.Length == 1)
				return (Guid)rows[0]["md_id"];
			return Guid.Empty;
		}

		/// <summary>
		/// Get folder ID from name
		/// </summary>
		/// <param name="parentFolderId">parent folder ID</param>
		/// <param name="folderName">folder name</param>
		/// <returns>folder ID</returns>
		private Guid GetMailboxFolderId(SqlConnection conn, Guid parentFolderId, string folderName)
		{
			string sql = "SELECT md_id, md_name, mb_id FROM dbo.McMailboxFolder WHERE md_parent=@parentid";
			SqlCommand cmdGet = new SqlCommand(sql, conn);
			cmdGet.Parameters.Add("@parentid", SqlDbType.UniqueIdentifier);
			cmdGet.Parameters["@parentid"].Value = parentFolderId;
			SqlDataAdapter da = new SqlDataAdapter(cmdGet);
			DataSet ds = new DataSet();
			da.Fill(ds, "McMailboxFolder");
			foreach (DataRow row in ds.Tables[0].Rows) {
				if ((string)row["md_name"] == folderName)
					return (Guid)row["md_id"];
			}
			if (_createNewMailbox) {
				// Reaching this point requires the parent folder's row to exist, because Rows[0]
				// throws on an empty result.
				ds = Mcsp.McMailboxFolderSelectById(conn, parentFolderId);
				Guid mailboxId = (Guid)ds.Tables[0].Rows[0]["mb_id"];
				return CreateNewFolder(mailboxId, parentFolderId, folderName);
			}
			// Without -c a missing folder yields Guid.Empty, and the messages are saved with that
			// folder ID.
			return Guid.Empty;
		}

		private Guid GetMailboxFolderId(SqlConnection conn, Guid mailboxId, Guid parentFolderId, string folderName)
		{
			DataSet ds = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId);
			DataRow[] rows = ds.Tables[0].Select(string.Format("md_parent='{0}'", parentFolderId.ToString()));
			foreach (DataRow row in rows) {
				if ((string)row["md_name"] == folderName)
					return (Guid)row["md_id"];
			}
			if (_createNewMailbox)
				return CreateNewFolder(mailboxId, parentFolderId, folderName);
			return Guid.Empty;
		}

		/// <summary>
		///  create a mailbox of domain user
		/// </summary>
		/// <param name="duId">domain user ID</param>
		/// <param name="mboxName">mailbox name</param>
		/// <returns>mailbox ID</returns>
		private Guid CreateNewMailbox(Guid duId, string mboxName)
		{
			Guid mailboxId = Guid.Empty;
			SqlTransaction trans = null;
			// A separate connection is opened so that the mailbox insert and its user permission
			// commit or roll back together.
			SqlConnection conn = new SqlConnection(_connString);
			try {
				conn.Open();
				trans = conn.BeginTransaction();

				mailboxId = Mcsp.McRsMailboxInsert(conn, trans, duId, mboxName, "", ResourceType.Mailbox, 100);
				Mcsp.McResourceDomainUserInsert(conn, trans, duId, mailboxId, ResourcePermit.Mailbox);
				trans.Commit();
				return mailboxId;
			}
			catch (SqlException se) {
				if (trans != null)
					trans.Rollback();
				// Rethrowing with "throw se" resets the stack trace. Exceptions other than
				// SqlException skip the rollback.
				throw se;
			}
			finally {
				conn.Close();
			}
		}

		/// <summary>
		/// Create a folder
		/// </summary>
		/// <param name="mailboxId">mailbox ID</param>
		/// <param name="parentFolderId">parent folder ID</param>
		/// <param name="folderName">folder name</param>
		/// <returns>ID of the created folder</returns>
		private Guid CreateNewFolder(Guid mailboxId, Guid parentFolderId, string folderName)
		{
			Guid folderId = Guid.Empty;
			SqlConnection conn = new SqlConnection(_connString);
			try {
				conn.Open();

				folderId = Mcsp.McMailboxFolderInsert(conn, null, mailboxId, folderName, parentFolderId);
			}
			finally {
				conn.Close();
			}
			return folderId;
		}

		/// <summary>
		/// Check eml date.
		/// </summary>
		/// <param name="emlPath">eml path for checking</param>
		/// <returns>
		/// If _datePass property is true, this methos is checking the eml date
		/// with _pass date and return true if the email date is not older than _pass date,
		/// otherwise this method returns false. Unless _datePass property is true,
		/// returns true.
		/// </returns>
		/// <remarks>
		/// This method is checking the email date if date filter is vaild.
		/// </remarks>
		private bool IsPassDate(string emlPath)
		{
			bool result = false;
			try {
				if (_datePass) {
					AuxMailParser parser = new AuxMailParser(true);
					if (parser.ParseHeader(emlPath)) {
						// Messages sent at or after PassDate pass. A header that fails to parse is
						// skipped, but an exception while parsing lets the file through.
						if (_passDate <= parser.SentTime)
							result = true;
					}
				}
				else
					result = true;
			}
			catch {
				result = true;
			}
			return result;
		}
	}
}
