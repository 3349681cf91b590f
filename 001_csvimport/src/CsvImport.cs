/*
 * Imports users into a mail-server domain from a CSV file, using a connection string read from the
 * Windows registry. Initialize must run first, because it sets the connection string and the
 * encryption flag that TestDatabase and Import depend on. Import looks up the domain id and then
 * handles the file one line at a time. For each line it splits the fields, converts the megabyte
 * limits to bytes and checks the license. It stores the password as a SHA-256 hash, an encrypted
 * value or plain text, depending on configuration, then creates the user and mirrors it through an
 * LDAP connector.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.Crypt;
using TORVINIA.MailCarrier.StgBase;

namespace csvimport
{
	/// <summary>
	/// CSV import tool.
	/// </summary>
	public class CsvImport
	{
		private string _appPath;
		/// <summary>
		/// SqlClient connection string built by Initialize; it stays null unless Initialize
		/// succeeds, so every database call depends on that call coming first.
		/// </summary>
		private string _connString;
		/// <summary>
		/// True when the registry value UseEncryptPassword is 1; Import uses it only when one-way
		/// hashing is off.
		/// </summary>
		private bool _useEncPassword;

		/// <summary>
		/// Constructor.
		/// </summary>
		public CsvImport()
		{
		}

		/// <summary>
		/// Initialize class with reading configuration from Windows Registry.
		/// </summary>
		/// <returns>True if success.</returns>
		public bool Initialize()
		{
			string connect = "";
			using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7", false))
			{
				if (baseKey != null)
				{
					_appPath = baseKey.GetValue("") as string;
				}
			}
			using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7\\System", false))
			{
				if (baseKey != null)
				{
					connect = (string)baseKey.GetValue("Conn String", "");
					_useEncPassword = ((int)baseKey.GetValue("UseEncryptPassword", 0)) == 1;
				}
			}
			// Only a non-empty "Conn String" leads to success; a missing key or value returns
			// false and leaves _connString unset.
			if (connect != "")
			{
				string provider = GetPropValue(connect, "Provider");
				string data_source;//hostname or ip address
				string initial_catalog;//database family name
				string user_id;
				string password;
				// This is a substring test after dropping a version suffix ("SQLOLEDB.1"); an
				// empty Provider takes the ODBC keyword branch.
				if (provider != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(provider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0)
				{
					data_source = GetPropValue(connect, "Data Source");
					initial_catalog = GetPropValue(connect, "Initial Catalog");
					user_id = GetPropValue(connect, "User ID");
					password = GetPropValue(connect, "Password");
				}
				else
				{
					data_source = GetPropValue(connect, "Server");
					initial_catalog = GetPropValue(connect, "Database");
					user_id = GetPropValue(connect, "Uid");
					password = GetPropValue(connect, "Pwd");
				}
				// Whichever keyword set was read, the result uses SqlClient keywords, and an
				// absent key becomes an empty value, e.g. "Server=db1;Database=mc;UID=;PWD=".
				_connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", data_source, initial_catalog, user_id, password);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Test databse connection.
		/// </summary>
		/// <returns>True if success.</returns>
		public bool TestDatabase()
		{
			bool ret = false;
			Console.Write("Testing database...");
			SqlConnection conn = new SqlConnection(_connString);
			// Only SqlException is caught; any other exception from Open still closes the
			// connection in finally and then reaches the caller.
			try
			{
				conn.Open();
				ret = true;
				Console.WriteLine("OK");
			}
			catch(SqlException err)
			{
				Console.WriteLine("Database Error: {0}", err.Message);
			}
			finally
			{
				conn.Close();
			}
			return ret;
		}

		/// <summary>
		/// Running main procedure.
		/// </summary>
		/// <param name="csvFile">CSV data file.</param>
		/// <param name="domainName">Domain name where user assigned to.</param>
		public void Import(string csvFile, string domainName)
		{
			try
			{
				bool bOneway;
				bool bEvaluate;
				// Both flags are read once, before the loop, and apply to every line of the file.
				GetConfigValue("UseOnewayPassword", out bOneway);
				GetConfigValue("UseEvaluatePassword", out bEvaluate);
				Guid domainId = Guid.Empty;
				SqlConnection conn = new SqlConnection(_connString);
				//get domain id
				Console.Write("Testing domain({0})...", domainName);
				DataSet ds = Mcsp.McDomainSelectAll(conn);
				foreach(DataRow row in ds.Tables[0].Rows)
				{
					// Only the stored name is lowercased, so a match needs domainName already in
					// lower case, as Main passes it.
					if(((string)row["dm_name"]).ToLower()==domainName)
					{
						domainId = (Guid)row["dm_id"];
						break;
					}
				}
				if(domainId!=Guid.Empty)
				{
					Console.WriteLine("OK");
				}
				else
				{
					Console.WriteLine("ERR: doesnot exist.");
					return;
				}
				DomainUser user = new DomainUser(_connString);
				Guid accessGroupId = user.GetDomainUsersAccessGroup(domainId);
				// Counts physical lines for error messages; no header row is skipped, so a
				// five-field header is imported like any user.
				int nLines = 0;
				Encoding txtEnc = GetEncodingFromTextFile(csvFile);
				// StreamReader(path, encoding) still detects byte-order marks itself, so the
				// chosen encoding matters mainly for files without one.
				using (StreamReader sr = new StreamReader(csvFile, txtEnc)) 
				{
					String line;
					while ((line = sr.ReadLine()) != null) 
					{
						nLines++;
						string[] arr = SplitQuoted(line, ',');
						//[0]:userid, [1]:displayname, [2]:password, [3]:diskquota, [4]:maxmessagesize
						if(arr.Length!=5)
						{
							Console.WriteLine("ERR: Invalid csv field format");
							Console.WriteLine("ERR Line {0}: {1}", nLines, line);
							// Leaves the loop, so a line with the wrong field count, including an
							// empty line (one field), stops the import and no later line is
							// processed.
							break;
						}
						string userId = arr[0];
						string displayName = arr[1];
						string password = arr[2];
						long quotaMB;	//megabyte
						// A value that fails to parse leaves 0, so an empty or non-numeric column
						// gives a limit of 0 bytes.
						long.TryParse(arr[3], out quotaMB);
						long maxSizeMB;	//megabyte
						long.TryParse(arr[4], out maxSizeMB);
						// Example: "100" becomes 100 * 1024 * 1024 = 104857600 bytes.
						quotaMB = quotaMB * 1024 * 1024;	//convert megabyte to bytes
						maxSizeMB = maxSizeMB * 1024 * 1024;	//convert megabyte to bytes
						if(displayName=="")
							displayName = userId;
						if(password.Trim()=="")
							password = userId;
						Console.Write("Creating {0}@{1}...", userId, domainName);
						// The license is checked again for every line, so once the limit is
						// reached each remaining line reports "insufficient license" while the
						// loop continues.
						License lic = new License(_connString);
						if(lic.CanCreateUser())
						{
							string actPasswd = password;
							// Hashing takes precedence over encryption; with neither flag set, the
							// plain text reaches CreateUser.
							if(bOneway)
							{
								//must use the hash value instead of plain text password
								actPasswd = GetSha256Hash(userId, password);
							}
							else if(_useEncPassword)
							{
								actPasswd = CryptPassword.Encrypt(password);
							}
							Guid id = user.CreateUser(domainId, userId, displayName, actPasswd, Mcsp.UserForwardFlag.Normal, "", Mcsp.UserSpamFlag.Mark, Mcsp.UserServiceFlag.UseAll, quotaMB, maxSizeMB, accessGroupId);
							// An empty Guid is reported as a duplicate and skips both the
							// evaluation update and the LDAP step.
							if(id!=Guid.Empty)
							{
								// The evaluation is computed here from the plain password because,
								// in one-way mode, only the hash reaches the database.
								if(bOneway && bEvaluate && password.Length>0)
								{
									//update evaluation of plain text password. this may fail if the plain text password cannot be stored.
									int charCategoryCount = TORVINIA.MailCarrier.WebSDK.User.DomainUser.GetPasswordCharCategoryCount(password);
									int duplicateScore = TORVINIA.MailCarrier.WebSDK.User.DomainUser.EvalPasswordAccountDuplication(userId, password);
									try
									{
										// The connection created before the loop is opened and
										// closed around each update, so it is not left open
										// between lines.
										conn.Open();
										McspEx.McDomainUserUpdatePasswordEvaluate(conn, null, id, password.Length, charCategoryCount, duplicateScore);
									}
									finally
									{
										conn.Close();
									}
								}
								//create account in LDAP account adapter
								LdapConnector ldapConn = new LdapConnector(_connString, domainId);
								// LDAP receives the plain password (after the blank-password
								// fallback), not the hashed or encrypted form.
								ldapConn.CreateUser(userId, password, displayName);
								Console.WriteLine("OK");
							}
							else
							{
								Console.WriteLine("ERR: duplicate");
							}
						}
						else
						{
							Console.WriteLine("ERR: insufficient license");
						}
					}
					sr.Close();
				}
			}
			catch(Exception err)
			{
				// This catch spans the whole run, so an exception on any line ends the import and
				// skips all later lines.
				Console.WriteLine("Import Error: {0}", err.Message);
			}
		}

		#region private methods
		/// <summary>
		/// Returns a property value.
		/// </summary>
		/// <param name="source">source string.</param>
		/// <param name="name">property name.</param>
		/// <returns>property value.</returns>
		private string GetPropValue(string source, string name)
		{
			string val = "";
			// The name goes into the pattern as-is, matched case-insensitively; group 1 takes
			// everything up to the next semicolon. Example: "Provider=SQLOLEDB.1;Data Source=db1"
			// with "Data Source" yields "db1".
			Regex reg = new Regex(name + "=([^;]*);{0,1}", RegexOptions.IgnoreCase);
			Match m = reg.Match(source);
			if(m.Success)
			{
				val = m.Groups[1].ToString();
			}
			return val;
		}

		/// <summary>
		/// Splits on the delimiter only outside double quotes; each quote character toggles that
		/// state and is dropped. Example: a,"b,c",d gives ["a","b,c","d"], and a,,b gives an empty
		/// middle field. A doubled quote yields no character, and the result has at least one
		/// element even for an empty line.
		/// </summary>
		private static string[] SplitQuoted(string text, char delimiter)
		{
			ArrayList ret = new ArrayList();
			
			string str = "";
			bool bIsInQuote = false;
			foreach(char c in text.ToCharArray())
			{
				if(!bIsInQuote && c == delimiter)
				{
					ret.Add(str);
					str = "";
				}
				else if(c=='"')
				{
					if(bIsInQuote)
						bIsInQuote = false;
					else
						bIsInQuote = true;
				}
				else
				{
					str+=c;
				}
			}
			ret.Add(str);
			return (string[])ret.ToArray(typeof(String));
		}

		/// <summary>
		/// Each regex match is either a quoted run (group 1) or a run of characters not in
		/// delimiters (group 2); a non-empty group 2 wins. Runs of delimiters produce no empty
		/// entries, and null or empty delimiters default to space and tab.
		/// </summary>
		private static string[] SplitQuoted(string text, string delimiters)
		{
			if(text == null)
			{
				throw new ArgumentNullException("text", "text is null.");
			}

			if(delimiters == null || delimiters.Length < 1)
			{
				delimiters = " \t";
			}

			System.Collections.ArrayList ret = new ArrayList();
			string pattern = "\"([^\"\\\\]*[\\\\.[^\"\\\\]*]*)\"" + "|([^" + delimiters + "]+)";
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text, pattern))
			{
				string quoted = m.Groups[1].Value;
				string unquoted = m.Groups[2].Value;
				if(unquoted != null && unquoted.Length > 0)
				{
					ret.Add(unquoted);
				}
				else
				{
					ret.Add(quoted);
				}
			}

			return (string[])ret.ToArray(typeof(string));
		}

		/// <summary>
		/// Return encode from text file.
		/// </summary>
		/// <param name="txtFile">text file.</param>
		/// <returns>Encode value.</returns>
		private System.Text.Encoding GetEncodingFromTextFile(string txtFile)
		{
			System.Text.Encoding ret = null;
			// Reads up to four leading bytes in a separate stream, closed before returning; Import
			// then opens the file again from the start.
			System.IO.FileStream fs = new System.IO.FileStream(txtFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			if(fs.CanSeek)
			{
                byte[] bom = new byte[4];
				fs.Read(bom, 0, 4);
				if(bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)	//UTF-8
				{
					ret = System.Text.Encoding.Unicode;
				}
				else if(bom[0] == 0xFF && bom[1] == 0xFE)	//UCS-2 Little Endian
				{
					ret = System.Text.Encoding.Unicode;
				}
				else if(bom[0] == 0xFE && bom[1] == 0xFF)	//UCS-2 Big Endian
				{
					ret = System.Text.Encoding.Unicode;
				}
				else if(bom[0] == 0 && bom[1] == 0 && bom[2] == 0xFE && bom[3] == 0xFF)	//UCS-4 Big Endian
				{
					ret = System.Text.Encoding.Unicode;
				}
				else
				{
					// Any unmatched start, like a stream that cannot seek, falls back to the
					// system default ANSI code page.
					ret = System.Text.Encoding.GetEncoding(0);
				}
			}
			else
			{
				ret = System.Text.Encoding.GetEncoding(0);
			}
			fs.Close();
			return ret;
		}

		/// <summary>
		/// Get value of parameter in Globalconfig.
		/// </summary>
		/// <param name="name">parameter name.</param>
		/// <param name="value">parameter value.</param>
		private void GetConfigValue(string name, out bool value)
		{
			string val = "";
			SqlConnection conn = new SqlConnection(this._connString);
			try
			{
				conn.Open();
				Mcsp.McGlobalConfigGetValue(conn, name, out val);
			}
			finally
			{
				conn.Close();
			}
			// Only the exact string "true" gives true; "True" or any other text gives false.
			value = val=="true";
		}

		private string GetSha256Hash(string uid, string passwd)
		{
			// The user id is lowercased, so "Bob" and "pw" hash the text "bob:pw"; ASCII encoding
			// turns non-ASCII characters into '?' before hashing.
			string text = string.Format("{0}:{1}", uid.ToLower(), passwd);
			byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
			System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
			byte[] hashvalue = sha256.ComputeHash(data); //sha256 vector (256bits=32*8)
			StringBuilder hsb = new System.Text.StringBuilder();
			foreach (byte v in hashvalue)
			{
				// Each of the 32 bytes becomes two lowercase hex digits, giving a 64-character
				// string.
				hsb.AppendFormat("{0:x2}", v);
			}
			return hsb.ToString();
		}
		#endregion
	}
}
