/*
 * Data access for the push notification service. Initialize must run first: it reads a connection
 * string from the registry, rewrites it into SqlClient form in the static ConnString and loads
 * SchemaVersion. Most other methods take an already open SqlConnection from the caller and run one
 * query against the mail, calendar, board or approval notify lists, user subscriptions or notify
 * rules. The calendar-reading methods hand command building to SqlCommandGenerator, marked by the
 * attributes declared at the end. Id lists passed in as text are reduced to numeric entries before
 * they are placed into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using evleria.Calendar;
using TORVINIA.Mailer.StgBase;

namespace evleria.StgBase
{
    class Mcsp
    {
        /// <summary>
        /// Static, so every Mcsp instance shares what Initialize stored; it stays null when the
        /// registry value is missing or empty.
        /// </summary>
        public static string ConnString { get; set; }
        public static int SchemaVersion { get; set; }
        /// <summary>
        /// Bit flags that may be combined, e.g. Mail | SharedCalendar = 0x5; ShareCalendar is
        /// another name for SharedCalendar.
        /// </summary>
        [Flags]
        public enum WpuServiceType
        {
            None = 0x00000000,
            Mail = 0x00000001,
            PrivateCalendar = 0x00000002,
            SharedCalendar = 0x00000004,
            ShareCalendar = SharedCalendar
        };

        public void Initialize()
        {
            string connString = "";
            // Opened read-only; a missing key leaves connString empty, and the rest of the setup
            // is skipped.
            using (RegistryKey child = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7\\System", false))
            {
                if (child != null)
                {
                    connString = (string)child.GetValue("Conn String", "");
                }
            }
            if (connString != "")
            {
                string provider = GetPropValue(connString, "Provider");
                string server;
                string database;
                string uid;
                string pwd;
                // A version suffix ("SQLOLEDB.1") is dropped before the list is searched; no
                // Provider means the ODBC-style key names.
                if (provider != "" && "SQLOLEDB,SQLNCLI11,MSOLEDBSQL,MSOLEDBSQL19".IndexOf(provider.Split('.')[0], StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    server = GetPropValue(connString, "Data Source");
                    database = GetPropValue(connString, "Initial Catalog");
                    uid = GetPropValue(connString, "User ID");
                    pwd = GetPropValue(connString, "Password");
                }
                else
                {
                    server = GetPropValue(connString, "Server");
                    database = GetPropValue(connString, "Database");
                    uid = GetPropValue(connString, "Uid");
                    pwd = GetPropValue(connString, "Pwd");
                }
                // Both key styles are rewritten into one SqlClient string; a key absent from the
                // source becomes an empty value here.
                ConnString = string.Format("Server={0};Database={1};UID={2};PWD={3}", server, database, uid, pwd);
                using (SqlConnection conn = new SqlConnection(ConnString))
                {
                    conn.Open();
                    // A NULL stored value comes back as "", and int.Parse throws on it, so
                    // Initialize fails instead of leaving a version of 0.
                    SchemaVersion = int.Parse(McGlobalConfigGetValue(conn, "SchemaVersion"));
                }
            }
        }

        /// <summary>
        /// Opens and closes a connection only to report on the console whether ConnString works;
        /// only SqlException is caught, and other failures propagate.
        /// </summary>
        public bool TestDatabase()
        {
            bool retVal = false;
            Console.Write("Testing database...");

            SqlConnection conn = new SqlConnection(ConnString);
            try
            {
                conn.Open();
                retVal = true;
                Console.WriteLine("OK");

            }
            catch (SqlException thrownException)
            {
                Console.WriteLine("Database Error: {0}", thrownException.Message);
            }
            finally
            {
                // Runs whether or not Open succeeded; closing a connection that never opened does
                // nothing.
                conn.Close();
            }
            return retVal;
        }
        
        /// <summary>
        /// Opens its own connection, unlike the methods below; when attrName has no row, nothing is
        /// changed and nothing is inserted.
        /// </summary>
        public void McGlobalConfigUpdate(string attrName, string attrValue)
        {
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                conn.Open();

                SqlCommand updateCommand = new SqlCommand(
                   "UPDATE dbo.McGlobalConfig SET "
                       + "gc_attrvalue=@attrValue "
                       + "WHERE gc_attrname=@attrName", conn);
                updateCommand.Parameters.Add("@attrValue", SqlDbType.NVarChar);
                updateCommand.Parameters.Add("@attrName", SqlDbType.NVarChar);

                updateCommand.Parameters["@attrValue"].Value = attrValue;
                updateCommand.Parameters["@attrName"].Value = attrName;
                updateCommand.ExecuteNonQuery();
            }
        }
        
        
        /// <summary>
        /// Reads one setting through a stored procedure; the output parameter holds up to 260
        /// characters, and a NULL result is returned as "".
        /// </summary>
        public string McGlobalConfigGetValue(SqlConnection connection, string attrName)
        {
            SqlCommand command = new SqlCommand("McGlobalConfigGetValue", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@AttrName", SqlDbType.NVarChar, 40);
            command.Parameters["@AttrName"].Value = attrName;
            command.Parameters.Add("@AttrValue", SqlDbType.NVarChar, 260).Direction = ParameterDirection.Output;
            command.ExecuteNonQuery();

            return IsNull(command.Parameters["@AttrValue"].Value, "");
        }


        public DataSet WpuMailNotifyListSelect(SqlConnection connection)
        {
            // Newest first by mn_id; inside the returned set the table is named WpuMailNotifyList.
            SqlCommand command = new SqlCommand("SELECT * FROM dbo.WpuMailNotifyList ORDER BY mn_id DESC", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuMailNotifyList");

            return ds;
        }
        
        
        public void WpuMailNotifyListDelete(SqlConnection connection, string idList)
        {
            // Example: "5, 9,x" becomes "5,9" before it is placed in the IN list.
            SqlCommand command = new SqlCommand("DELETE dbo.WpuMailNotifyList WHERE mn_id in (" + SanitizeIdList(idList) + ")", connection);
            command.ExecuteNonQuery();
        }


        public void WpuMailNotifyListDeleteOld(SqlConnection connection)
        {
            // DATEDIFF with dd counts the day boundaries crossed, here measured against UTC: a row
            // stamped late on day 1 is removed once the date reaches day 9.
            SqlCommand command = new SqlCommand("DELETE dbo.WpuMailNotifyList WHERE DATEDIFF(dd, mn_rstime, GETUTCDATE()) > 7", connection);
            command.ExecuteNonQuery();
        }        

        public int WpuMailNotifyListGetIdentity(SqlConnection connection)
        {
            // IDENT_CURRENT returns a numeric value that reaches .NET as decimal, hence the cast
            // before converting to int.
            SqlCommand command = new SqlCommand("SELECT IDENT_CURRENT('WpuMailNotifyList')", connection);

            return Decimal.ToInt32((decimal)command.ExecuteScalar());
        }


        /***************************************************************************************/

        public DataSet WpuCalendarNotifyListSelect(SqlConnection connection)
        {
            // Reads only rows not yet marked as notified, oldest id first;
            // WpuCalendarNotifyListUpdate sets that mark, so the same rows are not read twice.
            SqlCommand command = new SqlCommand("SELECT * FROM dbo.WpuCalendarNotifyList WHERE cn_notified=0 ORDER BY cn_id", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuCalendarNotifyList");

            return ds;
        }

        public void WpuCalendarNotifyListUpdate(SqlConnection connection, string idList)
        {
            // Marks rows as sent instead of deleting them; removal is left to
            // WpuCalendarNotifyListDeleteOld.
            SqlCommand command = new SqlCommand("UPDATE dbo.WpuCalendarNotifyList SET cn_notified=1 WHERE cn_id in (" + SanitizeIdList(idList) + ")", connection);
            command.ExecuteNonQuery();
        }


        public int WpuCalendarNotifyListGetIdentity(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("SELECT IDENT_CURRENT('WpuCalendarNotifyList')", connection);

            return Decimal.ToInt32((decimal)command.ExecuteScalar());
        }


        public void WpuCalendarNotifyListDeleteOld(SqlConnection connection)
        {
            // Uses local server time and a 14-day limit, twice that of the other lists, measured
            // from the insert date.
            SqlCommand command = new SqlCommand("DELETE dbo.WpuCalendarNotifyList WHERE DATEDIFF(dd, cn_indate, GETDATE()) > 14", connection);
            command.ExecuteNonQuery();
        }


        /***************************************************************************************/
        public DataSet WpuBoardNotifyListSelect(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("SELECT * FROM dbo.WpuBoardNotifyList ORDER BY bn_id", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuBoardNotifyList");

            return ds;
        }

        public void WpuBoardNotifyListDelete(SqlConnection connection, string idList)
        {
            SqlCommand command = new SqlCommand("DELETE dbo.WpuBoardNotifyList WHERE bn_id in (" + SanitizeIdList(idList) + ")", connection);
            command.ExecuteNonQuery();
        }


        public void WpuBoardNotifyListDeleteOld(SqlConnection connection)
        {
            // Same 7-day window as the mail list, but measured in local server time.
            SqlCommand command = new SqlCommand("DELETE dbo.WpuBoardNotifyList WHERE DATEDIFF(dd, bn_indate, GETDATE()) > 7", connection);
            command.ExecuteNonQuery();
        }


        public int WpuBoardNotifyListGetIdentity(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("SELECT IDENT_CURRENT('WpuBoardNotifyList')", connection);

            return Decimal.ToInt32((decimal)command.ExecuteScalar());
        }

        /***************************************************************************************/

        public DataSet WpuApvNotifyListSelect(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("SELECT * FROM dbo.WpuApvNotifyList ORDER BY an_id", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuApvNotifyList");

            return ds;
        }

        public void WpuApvNotifyListDelete(SqlConnection connection, string idList)
        {
            SqlCommand command = new SqlCommand("DELETE dbo.WpuApvNotifyList WHERE an_id in (" + SanitizeIdList(idList) + ")", connection);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes every approval notice for one user; the id is sent as a typed parameter instead
        /// of being written into the text.
        /// </summary>
        public void WpuApvNotifyListDeleteByDuId(SqlConnection connection, Guid duId)
        {
            SqlCommand command = new SqlCommand("DELETE dbo.WpuApvNotifyList WHERE du_id=@duId", connection);
            command.Parameters.Add("@duId", SqlDbType.UniqueIdentifier);
            command.Parameters["@duId"].Value = duId;
            command.ExecuteNonQuery();
        }

        public void WpuApvNotifyListDeleteOld(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("DELETE dbo.WpuApvNotifyList WHERE DATEDIFF(dd, an_actdate, GETDATE()) > 7", connection);
            command.ExecuteNonQuery();
        }

        public int WpuApvNotifyListGetIdentity(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("SELECT IDENT_CURRENT('WpuApvNotifyList')", connection);

            return Decimal.ToInt32((decimal)command.ExecuteScalar());
        }

        /***************************************************************************************/

        public DataSet WpuUserSubscriptionSelect(SqlConnection connection)
        {
            // The implicit inner joins leave out any subscription whose user row or domain row is
            // missing. du_email is built as user id, "@", domain name. The result table is named
            // WpuMailNotifyList, so callers read it under that name.
            SqlCommand command = new SqlCommand("SELECT w.du_id, du_userId + '@' + dm_name as du_email, ud_id, ud_scope, ud_subscription, ud_time " +
                "FROM dbo.WpuUserSubscription w, McDomainUser u, McDomain d WHERE w.du_id = u.du_id and u.dm_id = d.dm_id", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuMailNotifyList");

            return ds;
        }

        public DataSet WpuUserSubscriptionSelect2(SqlConnection connection)
        {
            // Returns one row per distinct pair of user and service value.
            SqlCommand command = new SqlCommand("SELECT DISTINCT du_id, ud_service FROM dbo.WpuUserSubscription", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuUserSubscription");

            return ds;
        }
       
        public void WpuUserSubscriptionDelete(SqlConnection connection, int id)
        {
            // The id is an int, so it is formatted straight into the command text.
            SqlCommand command = new SqlCommand(String.Format("DELETE dbo.WpuUserSubscription WHERE ud_id in ({0})", id), connection);
            command.ExecuteNonQuery();
        }

        /***************************************************************************************/
        public DataSet WpuUserNotifyRuleSelect(SqlConnection connection)
        {
            SqlCommand command = new SqlCommand("SELECT * FROM dbo.WpuUserNotifyRule", connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "WpuUserNotifyRule");

            return ds;
        }

#region Helper Function
        /// <summary>
        /// Pulls one key's value out of a "key=value;" string, ignoring case: with "Data
        /// Source=db1;Initial Catalog=mc" and name "Data Source" it returns "db1". The value stops
        /// at the next ';' or at the end of the string; a missing key returns "".
        /// </summary>
        private static string GetPropValue(string source, string name)
        {
            string retVal = "";
            Regex regEx = new Regex(name + "=([^;]*);{0,1}", RegexOptions.IgnoreCase);
            Match match = regEx.Match(source);
            if (match.Success)
            {
                retVal = match.Groups[1].ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Keeps only the entries that parse as long after trimming and rejoins them with commas: "
        /// 3, x,17" gives "3,17". Null, or an input with no numeric entries, gives "".
        /// </summary>
        private static string SanitizeIdList(string idList)
        {
            List<string> ids = new List<string>();
            foreach (string item in (idList ?? "").Split(','))
            {
                long id;
                if (long.TryParse(item.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids);
        }

        public bool IsNull(object obj)
        {
            return (obj is System.DBNull);
        }

        /// <summary>
        /// DBNull maps to the default; any other value is cast to string, which throws for values
        /// that are not strings.
        /// </summary>
        private string IsNull(object obj, string defaultValue)
        {
            return (obj is System.DBNull) ? defaultValue : (string)obj;
        }
#endregion

        /// <summary>
        /// NoInlining keeps this method from being inlined into its caller. The connection, marked
        /// NonCommandParameter, is left out of the value array. The remaining arguments are passed
        /// in their declared order, with null as the second argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SqlCommandMethod(CommandType.StoredProcedure)]
        public DataSet McRsCalendarSelectById([NonCommandParameter] SqlConnection connection, Guid id)
        {
            SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, new object[] { id });

            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "McRsCalendar");

            return ds;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [SqlCommandMethod(CommandType.StoredProcedure)]
        public DataSet McRsCalendarSelectByUser([NonCommandParameter] SqlConnection connection, Guid userId)
        {
            // Same pattern as McRsCalendarSelectById, with the user id as the only value.
            SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, new object[] { userId });

            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "McRsCalendar");

            return ds;
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SqlCommandMethod(CommandType.StoredProcedure)]
        public DataSet McCalendarSelectByDate([NonCommandParameter] SqlConnection connection, Guid cId, DateTime beginDate, DateTime endDate)
        {
            // The value order cId, beginDate, endDate follows the method's own parameter order.
            SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, new object[] { cId, beginDate, endDate });

            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "McCalendar");

            return ds;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [SqlCommandMethod(CommandType.StoredProcedure)]
        public DataSet McCalendarRecur2SelectByCalendarId([NonCommandParameter] SqlConnection connection, Guid calendarId)
        {
            // Reads the recurrence rows of one calendar into a table named McCalendarRecur2.
            SqlCommand cmd = SqlCommandGenerator.GenerateCommand(connection, null, new object[] { calendarId });

            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "McCalendarRecur2");

            return ds;
        }
        /***************************************************************************************/

        /// <summary>
        /// Calendar 알림 정보 저장 (Insert)
        /// </summary>
        public void WpuCalendarNotifyListInsert(SqlConnection connection, Guid duId, string key, string calName, string subject)
        {
            // The insert is skipped when the user already has a row with this key, so repeated
            // calls for one event add a single row; new rows start unnotified, stamped with the
            // local insert time.
            SqlCommand command = new SqlCommand(
                "IF NOT EXISTS(SELECT * FROM dbo.WpuCalendarNotifyList WHERE du_id=@duid AND cn_key=@key) INSERT INTO dbo.WpuCalendarNotifyList (du_id, cn_key, cn_calname, cn_subject, cn_indate, cn_notified) " +
                "VALUES (@duid, @key, @calname, @subject, GETDATE(), 0)", connection);
            command.Parameters.Add("@duid", SqlDbType.UniqueIdentifier);
            command.Parameters.Add("@key", SqlDbType.NVarChar);
            command.Parameters.Add("@calname", SqlDbType.NVarChar);
            command.Parameters.Add("@subject", SqlDbType.NVarChar);

            command.Parameters["@duid"].Value = duId;
            command.Parameters["@key"].Value = key;
            command.Parameters["@calname"].Value = calName;
            command.Parameters["@subject"].Value = subject;

            command.ExecuteNonQuery();
        }
    }

#region SqlCommandMethodAttribute
    /// <summary>
    /// Declares the command type and optional command text for a data access method, as read
    /// together with SqlCommandGenerator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SqlCommandMethodAttribute : Attribute
    {
        public SqlCommandMethodAttribute(CommandType commandType) : this(commandType, null) { }

        public SqlCommandMethodAttribute(CommandType commandType, string commandText)
        {
            _commandText = commandText;
            _commandType = commandType;
        }

        public string CommandText
        {
            get
            {
                // Never returns null: text that was not set reads as string.Empty.
                return (_commandText != null) ? _commandText : string.Empty;
            }
            set
            {
                _commandText = value;
            }
        }

        public CommandType CommandType
        {
            get
            {
                return _commandType;
            }
            set
            {
                _commandType = value;
            }
        }

        private string _commandText;
        private CommandType _commandType;
    }
#endregion

#region NonCommandParameterAttribute
    /// <summary>
    /// Put on a parameter, here the connection, to set it apart from the values listed in the
    /// command's argument array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NonCommandParameterAttribute : Attribute { }
#endregion
}
