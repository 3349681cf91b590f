/*
 * Drives the import, export and update commands against the database. Initialize must run first:
 * it reads the install path and a stored connection string from the local machine registry, then
 * rebuilds that string into the static ConnString. TestDatabase, the organization lookup and the
 * caller all use ConnString. Each command then checks the organization chart ID by parsing it as a
 * GUID and looking it up in the database, which also yields the owning domain ID. It then hands
 * the work to the OrgzTree class of the matching namespace, passing rows read by CsvReader for
 * import and update.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace orztools
{
	class OrzTools
	{
        /// <summary>
        /// Holds the default value of the install registry key and stays null if that key is
        /// absent.
        /// </summary>
        public static string AppPath;
		/// <summary>
		/// Built by Initialize, and must be set before any database call here.
		/// </summary>
		public static string ConnString;

		// Constructor
		public OrzTools()
        {
        }

        // 初期化
        public bool Initialize()
        {
            string connectionString = "";

            using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7", false))
            {
                if (key != null)
                {
                    AppPath = key.GetValue("") as string;
                }
            }

            using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7\\System", false))
            {
                if (key != null)
                {
                    // A missing value reads as "", so the check below refuses it (null passed it
                    // and the parsing below threw on it).
                    connectionString = (string)key.GetValue("Conn String", "");
                }
            }

            // An absent key or value leaves the string empty, so Initialize returns false.
            if (connectionString != "")
            {
                // パラメータを分解する
                string dbprovider = GetPropValue(connectionString, "Provider");
                string dbserver;
                string dbdatabase;
                string dbuser;
                string dbpasswd;
                // This is a substring test on the joined list after dropping a version suffix
                // ("SQLOLEDB.1"), so a partial Provider such as "SQL" also selects the OLE DB key
                // names; an empty one selects the ODBC-style names.
                if (dbprovider != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(dbprovider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    dbserver = GetPropValue(connectionString, "Data Source");
                    dbdatabase = GetPropValue(connectionString, "Initial Catalog");
                    dbuser = GetPropValue(connectionString, "User ID");
                    dbpasswd = GetPropValue(connectionString, "Password");
                }
                else
                {
                    // These are the ODBC-style names such as Server and Uid. Any name not found
                    // comes back empty, so the rebuilt string can hold empty parts.
                    dbserver = GetPropValue(connectionString, "Server");
                    dbdatabase = GetPropValue(connectionString, "Database");
                    dbuser = GetPropValue(connectionString, "Uid");
                    dbpasswd = GetPropValue(connectionString, "Pwd");
                }

                // DBアクセスライブラリで解釈してくれるように再構築する
                OrzTools.ConnString = string.Format("Server={0};Database={1};UID={2};PWD={3}",
                    dbserver, dbdatabase, dbuser, dbpasswd);

                return true;
            }

            return false;
        }

        // 動作状況チェック
        public bool TestDatabase()
        {
            // Opening once proves the server and credentials. Only SqlException is reported, and
            // the connection is closed whether or not Open succeeds.
            bool state = false;
            Console.Write("Testing database...");
            SqlConnection cn = new SqlConnection(ConnString);
            try
            {
                cn.Open();

                state = true;
                Console.WriteLine("OK");
            }
            catch (SqlException sqlex)
            {
                Console.WriteLine("Database Error: {0}", sqlex.Message);
            }
            finally
            {
                cn.Close();
            }
            return state;
        }

        // Import
        public void Import(string orIdStr, bool ignoreNoAccount, string csvFile)
        {
            Guid orId = Guid.Empty;
            Guid domainId = Guid.Empty;
            // Stops on a bad ID or an unknown chart, because the helper has already printed the
            // error.
            if (!this.CheckMcRsOrganization(orIdStr, out orId, out domainId)) return;

            CsvReader csv = new CsvReader();
            CsvMemberItemList list = csv.Read(csvFile);
            // Zero items means the file was empty, could not be read or had a malformed row, and
            // Read already reported the last two.
            if (list.Count > 0)
            {
                orztools_import.OrgzTree orgz = new orztools_import.OrgzTree(domainId, orId);
                orgz.Import(list, ignoreNoAccount);
            }
        }

        // Export
        public void Export(string orIdStr, string csvFile)
        {
            Guid orId = Guid.Empty;
            Guid domainId = Guid.Empty;
            if (!this.CheckMcRsOrganization(orIdStr, out orId, out domainId)) return;

            // CSV出力
            orztools_export.OrgzTree orgz = new orztools_export.OrgzTree(domainId, orId);
            // Export needs no CSV input; the file name is handed to OrgzTree.Export.
            orgz.Export(csvFile);
        }

        // Update
        public void Update(string orIdStr, bool ignoreNoAccount, string csvFile)
        {
            Guid orId = Guid.Empty;
            Guid domainId = Guid.Empty;
            if (!this.CheckMcRsOrganization(orIdStr, out orId, out domainId)) return;

            CsvReader csv = new CsvReader();
            CsvMemberItemList list = csv.Read(csvFile);
            // This is the same empty-list guard as in Import.
            if (list.Count > 0)
            {
                orztools_update.OrgzTree orgz = new orztools_update.OrgzTree(domainId, orId);
                orgz.Update(list, ignoreNoAccount);
            }
        }

        private string GetPropValue(string source, string name)
        {
            string val = "";
            // Matching ignores case and the first match wins. For example, with
            // "Provider=SQLOLEDB.1;Data Source=srv;Initial Catalog=mc" and the name "Data Source",
            // the group captures "srv", and a name that is not found yields "".
            Regex re = new Regex(name + "=([^;]*);{0,1}", RegexOptions.IgnoreCase);
            Match m = re.Match(source);
            if (m.Success)
            {
                val = m.Groups[1].ToString();
            }
            return val;
        }

        // 組織図情報確認
        private bool CheckMcRsOrganization(string orIdStr, out Guid orId, out Guid domainId)
        {
            domainId = Guid.Empty;
            // GetGuid returns Guid.Empty for text it cannot parse, including an empty -orid value.
            orId = GetGuid(orIdStr);
            if (orId == Guid.Empty)
            {
                Console.Error.WriteLine("ERR: Invalid GUID of -orid argument");
                return false;
            }

            // 組織図情報確認
            using (var cn = new SqlConnection(OrzTools.ConnString))
            {
                // The first row of the first table is taken as the chart. Its or_owner_id column
                // must hold a Guid or the cast throws.
                DataSet ds = TORVINIA.MailCarrier.StgBase.Mcsp.McRsOrganizationSelectById(cn, orId);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    Console.Error.WriteLine("ERR: Not exist an organization chart with {0}", orIdStr);
                    return false;
                }

                DataRow row = ds.Tables[0].Rows[0];
                domainId = (Guid)row["or_owner_id"];
            }

            return true;
        }

        // GUIDに変換、不正形式の場合はGuid.Emptyで返す
        private Guid GetGuid(string guidStr)
        {
            Guid guid = Guid.Empty;

            try
            {
                // The constructor accepts the standard GUID text forms. Null or malformed input
                // throws, and the empty catch below swallows it.
                guid = new Guid(guidStr);
            }
            catch
            {
            }

            return guid;
        }
	}
}
