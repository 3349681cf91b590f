/*
 * Holds one SQL Server login's settings and turns them into an OLE DB connection string, which it
 * writes to and reads from the local machine registry. The form sets Driver, Server, Database, Uid
 * and Pwd, then must call MakeDatabaseConnectionString before SaveDatabaseConnectionString,
 * because saving writes whatever _connString already holds. Loading works the other way: it reads
 * a registry value into _connString and parses it back into the fields. A second value under the
 * same key, "Init Conn String", uses a shorter Server=/Database=/Uid=/Pwd=/IsWindowAuth= format
 * with its own save and parse methods.
 */
using System;

namespace Initializer
{
    public class DBConnStr
    {
        /// <summary>
        /// Only the "Init Conn String" format stores and reads this flag; the OLE DB string built
        /// here has no part for it.
        /// </summary>
        private bool _isWindowsAuth;

        // DBMS Driver
        public string Driver
        {
            get
            {
                return _driver;
            }
            set
            {
                // The driver name is stored in upper case, so "msoledbsql19" becomes
                // "MSOLEDBSQL19" and matches the exact comparison in
                // MakeMssqlserverConnectionString.
                _driver = value.ToUpper();
            }
        }

        // 서버 이름
        public string Server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
            }
        }

        // 데이터베이스 이름
        public string Database
        {
            get
            {
                return _database;
            }
            set
            {
                _database = value;
            }
        }

        // 로그인 계정
        public string Uid
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
            }
        }

        // 로그인 암호
        public string Pwd
        {
            get
            {
                return _pwd;
            }
            set
            {
                _pwd = value;
            }
        }

        // 데이터베이스 연결문자열
        public string ConnString
        {
            get
            {
                return _connString;
            }
            set
            {
                _connString = value;
            }
        }

        // Windows NT 인증사용 여부
        public bool IsWindowsAuth
        {
            get
            {
                return _isWindowsAuth;
            }
            set
            {
                _isWindowsAuth = value;
            }
        }

        // 데이터베이스 연결문자열 생성
        public void MakeDatabaseConnectionString()
        {
            // Writes the result straight into _connString, which SaveDatabaseConnectionString and
            // the form's test connection both read.
            MakeDatabaseConnectionString(ref _connString, false);
        }

        // 데이터베이스 연결문자열 설정
        public void SaveDatabaseConnectionString()
        {
            // Opening SOFTWARE for writing needs rights to the local machine hive; the form
            // catches any exception thrown here and shows its message.
            Microsoft.Win32.RegistryKey lm =
                            Microsoft.Win32.Registry.LocalMachine;

            Microsoft.Win32.RegistryKey s =
                            lm.OpenSubKey("SOFTWARE", true);

            Microsoft.Win32.RegistryKey k =
                            s.CreateSubKey("Tab\\MailCarrier Enterprise\\7\\System");

            k.SetValue("Conn String", _connString);
            k.Close();

            // If a Wow6432Node key exists, the same value is also written under it, so both the
            // 64-bit and the 32-bit registry views hold the same string.
            Microsoft.Win32.RegistryKey w6432 =
                            s.OpenSubKey("Wow6432Node", true);

            if (w6432 != null)
            {
                Microsoft.Win32.RegistryKey k64 =
                                s.CreateSubKey("Wow6432Node\\Tab\\MailCarrier Enterprise\\7\\System");

                k64.SetValue("Conn String", _connString);
                k64.Close();
                w6432.Close();
            }

            s.Close();
            lm.Close();
        }

        public void SaveInitDatabaseConnectionString()
        {
            Microsoft.Win32.RegistryKey s =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE", true);

            Microsoft.Win32.RegistryKey k =
                s.CreateSubKey("Tab\\MailCarrier Enterprise\\7\\System");

            // The flag is written through string.Format, giving "True" or "False", which is the
            // text bool.Parse accepts when ParseInitDatabaseConnectionString reads it back.
            string text = string.Format("Server={0};Database={1};Uid={2};Pwd={3};IsWindowAuth={4}", _server, _database, _uid, _pwd, _isWindowsAuth);

            k.SetValue("Init Conn String", text);
        }

        /// <summary>
        /// Returns false if the key is missing or "Conn String" is absent, not a string, or empty.
        /// Otherwise it returns true with every field filled from the parsed string.
        /// </summary>
        public bool LoadDatabaseConnectionString()
        {
            Microsoft.Win32.RegistryKey lm =
                            Microsoft.Win32.Registry.LocalMachine;

            Microsoft.Win32.RegistryKey k =
                            lm.OpenSubKey("SOFTWARE\\" +
                                          "Tab\\" +
                                          "MailCarrier Enterprise\\" +
                                          "7\\" +
                                          "System");

            if (k == null)
            {
                return false;
            }

            // The as cast turns a missing value or a value of another registry type into null,
            // which the empty check below treats as no stored string.
            _connString = k.GetValue("Conn String") as string;

            if (string.IsNullOrEmpty(_connString))
            {
                return false;
            }

            ParseDatabaseConnectionString();

            k.Close();
            lm.Close();

            return true;
        }

        /// <summary>
        /// Same lookup as LoadDatabaseConnectionString but for "Init Conn String". The form calls
        /// it only when the normal load left Server empty.
        /// </summary>
        public bool InitLoadDatabaseConnectionString()
        {
            Microsoft.Win32.RegistryKey lm =
                            Microsoft.Win32.Registry.LocalMachine;

            Microsoft.Win32.RegistryKey k =
                            lm.OpenSubKey("SOFTWARE\\" +
                                          "Tab\\" +
                                          "MailCarrier Enterprise\\" +
                                          "7\\" +
                                          "System");

            if (k == null)
            {
                return false;
            }

            _connString = k.GetValue("Init Conn String") as string;

            if (string.IsNullOrEmpty(_connString))
            {
                return false;
            }

            ParseInitDatabaseConnectionString();

            k.Close();
            lm.Close();

            return true;
        }

        // 데이터베이스 연결문자열 생성 메쏘드 본체 (암호 마스킹 유무 설정 가능)
        private void MakeDatabaseConnectionString(ref string connString, bool isHidePwd)
        {
            // pwd is the password itself, or, when masking is asked for and the password has two
            // or more characters, its first character padded with asterisks to the same length, so
            // "secret" gives "s*****".
            string pwd = "";

            if (isHidePwd &&
                _pwd.Length >= 2)
            {
                pwd = _pwd[0].ToString();
                pwd = pwd.PadRight(_pwd.Length, '*');
            }
            else
            {
                pwd = _pwd;
            }

            MakeMssqlserverConnectionString(ref connString, pwd);
        }

        // MS SQLSERVER 연결문자열 생성
        private void MakeMssqlserverConnectionString(ref string connString, string password)
        {
            // For driver SQLOLEDB, server db1, database main, uid sa and password x, this gives
            // "PROVIDER=SQLOLEDB;Data Source=db1;Initial Catalog=main;User ID=sa;Password=x;".
            string fmt = "PROVIDER={0};" +
                         "Data Source={1};" +
                         "Initial Catalog={2};" +
                         "User ID={3};" +
                         "Password={4};";

            // DB 커넥션 문자열 만들기
            if (Array.FindIndex("SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".Split(','),
                                d => string.Equals(d, _driver, StringComparison.OrdinalIgnoreCase)) == -1)
            {
                // Any driver outside the four listed names, including an empty one, falls back to
                // SQLOLEDB, and the field itself is changed, not just the string.
                _driver = "SQLOLEDB";
            }

            // MSOLEDBSQL19는 SSL을 위한 메시지 암호화가 안 되므로 추가 설정
            if (_driver == "MSOLEDBSQL19")
            {
                // MSOLEDBSQL19 is the only driver that gets this extra part appended after
                // Password.
                fmt += "Use Encryption for Data=no;";
            }

            connString = string.Format(fmt, _driver, _server, _database, _uid, _pwd);
        }

        private string _driver = "SQLOLEDB";     // DBMS 드라이버
        private string _server = "";            // 데이터베이스 호스트(서버 이름)
        private string _database = "";          // 데이터베이스(데이터베이스 이름)
        private string _uid = "";               // 로그인 계정
        private string _pwd = "";               // 로그인 암호
        private string _connString = "";        // 데이터베이스 연결문자열


        private void ParseInitDatabaseConnectionString()
        {
            string[] splitString = _connString.Split(';');

            foreach (string item in splitString)
            {
                string[] kv = item.Split('=');
                // Keys are matched exactly by case here. Parts with no '=', such as the empty one
                // after a trailing ';', match no case and are skipped.
                switch (kv[0])
                {
                    case "Server":
                        _server = item.Split('=')[1];
                        break;
                    case "Database":
                        _database = item.Split('=')[1];
                        break;
                    case "Uid":
                        _uid = item.Split('=')[1];
                        break;
                    case "Pwd":
                        // The password takes everything after the first '=', so a password that
                        // contains '=' is kept whole, while the other fields keep only the text up
                        // to their next '='.
                        _pwd = item.Substring(item.IndexOf('=') + 1);
                        break;
                    case "IsWindowAuth":
                        // bool.Parse throws on any text other than true or false in any letter
                        // case, and the caller does not catch it.
                        _isWindowsAuth = bool.Parse(item.Split('=')[1]);
                        break;
                }
            }
        }

        // 데이터베이스 연결문자열 파싱
        private void ParseDatabaseConnectionString()
        {
            ParseMssqlserverConnectionString();
        }

        // MS SQLSERVER 연결문자열 파싱
        private void ParseMssqlserverConnectionString()
        {
            // DB 커넥션 문자열 파싱
            string[] splitString = _connString.Split(';');

            // Each part is split on '='. The key is lowered before matching, so "Data Source" and
            // "DATA SOURCE" are read the same way.
            foreach (string item in splitString)
            {
                string key = item.Split('=')[0];
                switch (key.ToLower())
                {
                    case "provider":
                        _driver = item.Split('=')[1];
                        break;
                    case "data source":
                        _server = item.Split('=')[1];
                        break;
                    case "initial catalog":
                        _database = item.Split('=')[1];
                        break;
                    case "user id":
                        _uid = item.Split('=')[1];
                        break;
                    case "password":
                        // As in the init parser, taking the substring after the first '=' keeps a
                        // password such as "a=b" intact.
                        _pwd = item.Substring(item.IndexOf('=') + 1);
                        break;
                }
            }
        }
    }
}
