/*
 * Loads the tool's settings from the local machine registry and prepares the process for database
 * work. Initialize opens the optional log, reads the install path, the stored connection string
 * and an optional account;password pair. It then rebuilds the connection string in
 * Server/Database/UID/PWD form, choosing key names by the Provider value. Impersonate then logs on
 * as the stored account, if there is one, and switches the thread to it. TestDatabase opens one
 * connection to prove the rebuilt string works. Main calls them in that order, and the checker
 * reads the resulting properties and the shared LogWriter.
 */
namespace stgchk {
    using System;
    using Microsoft.Win32;
    using System.Text.RegularExpressions;
    using System.Security.Principal;
    using System.Runtime.InteropServices;
    using System.Data.SqlClient;

    internal class AppConfig {
        /// <summary>
        /// Win32 logon call; on success it writes a handle for the new logon session into
        /// accessToken, and SetLastError lets a failure code be read afterwards through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(
            string userName,
            string domain,
            string passWord,
            int logonType,
            int logonProvider,
            ref IntPtr accessToken);

        /// <summary>
        /// Stays null until Initialize finds the install key; unlike the other strings it gets no
        /// empty default in the constructor.
        /// </summary>
        private string _appPath;
        /// <summary>
        /// Holds the rebuilt Server/Database/UID/PWD string, not the raw registry value, and stays
        /// empty when Initialize returns false.
        /// </summary>
        private string _connString;
        private string _databaseName;
        /// <summary>
        /// Account and password stay empty unless the registry value splits into exactly two parts;
        /// an empty account makes Impersonate succeed without changing identity.
        /// </summary>
        private string _impersonateAccount;
        private string _impersonatePassword;
        private LogWriter _logw;

        // from winbase.h
        private const int LOGON_TYPE_INTERACTIVE = 2;
        private const int LOGON_TYPE_PROVIDER_DEFAULT = 0;
        private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

        public string AppPath {
            get { return _appPath; }
        }

        public string ConnString {
            get { return _connString; }
        }

        public string DatabaseName {
            get { return _databaseName; }
        }

        public string ImpersonateAccount {
            get { return _impersonateAccount; }
        }

        public string ImpersonatePassword {
            get { return _impersonatePassword; }
        }

        public LogWriter logWriter {
            get { return _logw; }
        }

        /// <summary>
        /// Empty defaults let Impersonate compare the account against "" even if Initialize found
        /// nothing; the log writer exists from the start but writes nothing until Open succeeds.
        /// </summary>
        public AppConfig() {
            _connString = "";
            _impersonateAccount = "";
            _impersonatePassword = "";

            _logw = new LogWriter();
        }

        /// <summary>
        /// Returns false when a named log file cannot be opened or when no connection string is
        /// stored. An empty logFile is allowed and leaves logging off, because LogWriter.Write does
        /// nothing without an open file.
        /// </summary>
        public bool Initialize(string logFile) {
            if (logFile != "") {
                if (!_logw.Open(logFile)) {
                    return false;
                }
            }

            _logw.Write("Initializing");

            string connString = "";
            string impersonateString = "";

            // Get Application path
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false)) {
                if (rk != null) {
                    // Reads the key's default (unnamed) value; the as-cast leaves null when it is
                    // missing or not a string.
                    _appPath = rk.GetValue("") as string;
                    _logw.Write("\tApplication path = " + _appPath);
                }
            }

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false)) {
                if (rk != null) {
                    // A missing value gives null, which the checks below treat the same as an
                    // empty string.
                    connString = (string)rk.GetValue("Conn String");
                    impersonateString = (string)rk.GetValue("Impersonation");
                }
            }

            if (impersonateString != null && impersonateString != "") {
                // Expects exactly one semicolon: "acct;pw" gives two parts and is used, while a
                // value with a second ';' gives three parts and is ignored, leaving impersonation
                // off.
                string[] account = impersonateString.Split(';');
                if (account.Length == 2) {
                    _impersonateAccount = account[0];
                    _impersonatePassword = account[1];
                    _logw.Write("\tImpersonation account = " + _impersonateAccount);
                }
            }

            if (!String.IsNullOrEmpty(connString)) {
                // GetPropValue returns "" when there is no Provider key, which sends parsing to
                // the ODBC-style key names in the else branch.
                string provider = GetPropValue(connString, "Provider");
                string dataSource, databaseName, userId, password;

                // This is a substring test against the comma list, so a provider such as "SQLNCLI"
                // also matches. A version suffix ("SQLOLEDB.1") is dropped first; an empty or
                // missing Provider takes the ODBC-style key names.
                if (provider != "" && @"SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(provider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0) {
                    dataSource = GetPropValue(connString, "Data Source");
                    databaseName = GetPropValue(connString, "Initial Catalog");
                    userId = GetPropValue(connString, "User ID");
                    password = GetPropValue(connString, "Password");
                }
                else {
                    dataSource = GetPropValue(connString, "Server");
                    databaseName = GetPropValue(connString, "Database");
                    userId = GetPropValue(connString, "Uid");
                    password = GetPropValue(connString, "Pwd");
                }

                // Rebuilt for SqlClient, which rejects the OLE DB Provider keyword; keys not found
                // become empty, so a source with only a server and database gives "UID=;PWD=".
                _connString = String.Format("Server={0};Database={1};UID={2};PWD={3}", dataSource, databaseName, userId, password);
                // Kept on its own so the checker can read the database name.
                _databaseName = databaseName;

                _logw.Write("Initializing...OK");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only if a connection opens; a SqlException is printed and logged and turns
        /// into false, and the connection is closed either way. Main runs this after Impersonate,
        /// so it opens under whatever identity that call left on the thread.
        /// </summary>
        public bool TestDatabase() {
            bool retVal = false;

            Console.Write("Testing database...");
            _logw.Write("Testing database");

            SqlConnection conn = new SqlConnection(_connString);
            try {
                conn.Open();
                retVal = true;
                Console.WriteLine("OK");

                _logw.Write("Testing database...OK");
            }
            catch (SqlException ex) {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tDatabase Error: " + ex.Message);
            }
            finally {
                conn.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when no account is configured; otherwise true only if LogonUser succeeds.
        /// The domain argument is null, so the account string itself must identify the domain, for
        /// example in user@domain form.
        /// </summary>
        public bool Impersonate() {
            bool retVal = false;

            if (_impersonateAccount != "") {
                Console.Write("Impersonate to {0}...", _impersonateAccount);
                _logw.Write("Impersonate to " + _impersonateAccount);

                IntPtr token = IntPtr.Zero;

                // Uses the network-cleartext logon type with the default provider; the token is
                // used only to build the identity.
                if (LogonUser(_impersonateAccount, null, _impersonatePassword, LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON_TYPE_PROVIDER_DEFAULT, ref token)) {
                    WindowsIdentity wi = new WindowsIdentity(token);
                    // The returned impersonation context is not kept, so the thread keeps this
                    // identity for the rest of the run.
                    wi.Impersonate();

                    Console.WriteLine("OK");
                    _logw.Write("Impersonate to " + _impersonateAccount + "...OK");

                    retVal = true;
                }
                else {
                    Console.WriteLine("\nLogon fail");
                    _logw.Write("Logon fail");
                }
            }
            else {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the text after the first case-insensitive "name=" up to the next ';' or the end,
        /// or "" when there is no match. For example, with "Server=db1;Database=mc", the name
        /// "database" yields "mc". The name goes into the pattern unescaped, and the first
        /// occurrence wins.
        /// </summary>
        private string GetPropValue(string source, string name) {
            string retVal = "";

            Regex pattern = new Regex(name + @"=([^;]*);{0,1}", RegexOptions.IgnoreCase);
            Match match = pattern.Match(source);
            if (match.Success) {
                retVal = match.Groups[1].ToString();
            }

            return retVal;
        }
    }
}
