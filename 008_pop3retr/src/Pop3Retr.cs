/*
 * Turns a database connection string stored under the local machine registry into a
 * Server/Database/UID/PWD form, then runs one POP3 retrieval through the SDK and prints its counts
 * and outcome to the console. The constructor builds _connString. Process passes it to
 * GlobalConfig.Initialize before any SDK call and calls Uninitialize afterwards. GetPropValue
 * pulls each key's value out of the stored string.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;


using TORVINIA.MailCarrier.WebSDK;

using TORVINIA.MailCarrier.WebSDK.User;

namespace pop3retr
{
    internal class Pop3Retr
    {
        /// <summary>
        /// Stays empty when the registry key or its "Conn String" value is missing, and Process
        /// then initializes the SDK with that empty string.
        /// </summary>
        string _connString = "";

        public Pop3Retr()
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false))
            {
                string connString = "";
                if (key != null)
                {
                    connString = (string)key.GetValue("Conn String", "");
                }

                if (connString != "")
                {
                    string provider = GetPropValue(connString, "Provider");
                    string datasrc;
                    string db;
                    string uid;
                    string pwd;
                    // A version suffix ("SQLOLEDB.1") is dropped before the list is searched; no
                    // Provider means the ODBC-style key names.
                    if (provider != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(provider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // For "Provider=SQLOLEDB.1;Data Source=srv;Initial Catalog=mc", this gives
                        // datasrc "srv" and db "mc", and keys that are not present come back as
                        // "".
                        datasrc = GetPropValue(connString, "Data Source");
                        db = GetPropValue(connString, "Initial Catalog");
                        uid = GetPropValue(connString, "User ID");
                        pwd = GetPropValue(connString, "Password");
                    }
                    else
                    {
                        datasrc = GetPropValue(connString, "Server");
                        db = GetPropValue(connString, "Database");
                        uid = GetPropValue(connString, "Uid");
                        pwd = GetPropValue(connString, "Pwd");
                    }

                    // Both namings are rewritten into one fixed set of keys, so an absent part
                    // appears as an empty value such as "UID=;".
                    _connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", datasrc, db, uid, pwd);
                }
            }
        }

        public void Process(Guid duId, Guid pop3Id, int maxRetrCount, int timeoutSec)
        {
            GlobalConfig.Initialize(_connString, Path.GetTempPath(), false);

            int totalCount = 0;
            int invalidCount = 0;
            string err = null;

            ExternalPop3 pop3 = new ExternalPop3(pop3Id);
            // GetMails fills the counts and err by reference, so both branches print the totals as
            // GetMails left them.
            if (pop3.GetMails(duId, timeoutSec, maxRetrCount, ref totalCount, ref invalidCount, ref err))
            {
                Console.WriteLine("The number of messages retrieved: {0}", totalCount);
                Console.WriteLine("The number of messages infected: {0}", invalidCount);
                Console.WriteLine("No error occurred.");
            }
            else
            {
                Console.WriteLine("The number of messages retrieved: {0}", totalCount);
                Console.WriteLine("The number of messages infected: {0}", invalidCount);
                Console.WriteLine("Error occurred: {0}", err);
            }

            GlobalConfig.Uninitialize();
        }


        private string GetPropValue(string source, string name)
        {
            string val = "";
            // The name is matched case-insensitively anywhere in the source, and the value runs up
            // to the next ';' or the end of the string. Only the first match is used.
            Regex regex = new Regex(name + "=([^;]*);{0,1}", RegexOptions.IgnoreCase);
            Match m = regex.Match(source);
            if (m.Success)
            {
                val = m.Groups[1].ToString();
            }

            return val;
        }
    }
}
