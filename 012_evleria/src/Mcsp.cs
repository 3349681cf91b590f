/*
 * Reads a database connection string from a machine-wide registry value, pulls out the server,
 * database, user and password with a regex, and rebuilds them into a SqlClient connection string
 * kept in a static property. Initialize has to run before TestDatabase or McGlobalConfigUpdate,
 * because those two open their own connections from that property. The other methods take a
 * connection from the caller and run single statements or a stored procedure against the global
 * config and notification tables. Results come back as DataSets filled through SqlDataAdapter, or
 * as scalar values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace evleria
{
    class Mcsp
    {
        public Mcsp()
        {

        }

        /// <summary>
        /// Shared by all instances, and stays null until Initialize finds a non-empty registry
        /// value.
        /// </summary>
        public static string ConnString { get; set; }

        public static void Initialize()
        {
            string connString = "";

            // OpenSubKey returns null when the key is absent, which leaves connString empty so
            // ConnString is never assigned.
            using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System"))
            {
                if (subKey != null)
                {
                    connString = (string)subKey.GetValue("Conn String", "");
                }
            }

            if (connString != "")
            {
                string provider = GetPropValue(connString, "Provider");

                String server;
                String database;
                String user;
                String password;

                // The OLE DB provider names use the Data Source, Initial Catalog, User ID and
                // Password keys. Any other provider falls through to the Server, Database, Uid and
                // Pwd keys, and so does an empty one when Provider is missing.
                if (string.Compare(provider, "SQLOLEDB", true) == 0 ||
                    string.Compare(provider, "SQLNCLI11", true) == 0 ||
                    string.Compare(provider, "MSOLEDBSQL", true) == 0)
                {
                    server = GetPropValue(connString, "Data Source");
                    database = GetPropValue(connString, "Initial Catalog");
                    user = GetPropValue(connString, "User ID");
                    password = GetPropValue(connString, "Password");
                }
                else
                {
                    server = GetPropValue(connString, "Server");
                    database = GetPropValue(connString, "Database");
                    user = GetPropValue(connString, "Uid");
                    password = GetPropValue(connString, "Pwd");
                }

                // A key that is absent comes back as an empty string, so a source string with no
                // Pwd key produces "PWD=" here.
                ConnString = String.Format("Server={0};Database={1};UID={2};PWD={3}",
                                                      server, database, user, password);
            }
        }

        public bool TestDatabase()
        {
            bool status = false;

            Console.Write("Testing database...");

            SqlConnection connection = new SqlConnection(Mcsp.ConnString);

            // Only SqlException is caught and reported as false. The finally block closes the
            // connection whether Open succeeded or not.
            try
            {
                connection.Open();
                status = true;
                Console.WriteLine("OK");
            }
            catch (SqlException x)
            {
                Console.WriteLine("Database Error: {0}", x.Message);
            }
            finally
            {
                connection.Close();
            }

            return status;
        }

        public void McGlobalConfigUpdate(String attrName, String attrValue)
        {
            using (SqlConnection connection = new SqlConnection(Mcsp.ConnString))
            {
                connection.Open();

                // Both values are sent as parameters. If no row has a matching gc_attrname,
                // nothing changes and no error is raised.
                SqlCommand sqlCommand = new SqlCommand("UPDATE dbo.McGlobalConfig SET " +
                                                       "gc_attrvalue=@attrValue WHERE gc_attrname=@attrName", connection);

                sqlCommand.Parameters.Add("@attrValue", SqlDbType.NVarChar);
                sqlCommand.Parameters.Add("@attrName", SqlDbType.NVarChar);

                sqlCommand.Parameters["@attrValue"].Value = attrValue;
                sqlCommand.Parameters["@attrName"].Value = attrName;

                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection must already be open. The stored procedure hands its result back through
        /// an output parameter of up to 260 characters.
        /// </summary>
        public String McGlobalConfigGetValue(SqlConnection connection, String attrName)
        {
            SqlCommand sqlCommand = new SqlCommand("McGlobalConfigGetValue", connection);
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.Add("@AttrName", SqlDbType.NVarChar, 40);
            sqlCommand.Parameters["@AttrName"].Value = attrName;
            sqlCommand.Parameters.Add("@AttrValue", SqlDbType.NVarChar, 260).Direction = ParameterDirection.Output;

            sqlCommand.ExecuteNonQuery();

            // A DBNull output value becomes an empty string.
            return IsNull(sqlCommand.Parameters["@AttrValue"].Value, "");
        }

        public DataSet WpuMailNotifyListSelect(SqlConnection connection)
        {
            SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(
                                                            "SELECT * FROM dbo.WpuMailNotifyList", connection));

            DataSet ds = new DataSet();
            dataAdapter.Fill(ds, "WpuMailNotifyList");
            return ds;
        }

        public void WpuMailNotifyListDelete(SqlConnection connection, String idList)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = connection;

            List<String> paramNames = new List<String>();
            // Entries that don't parse as a long are skipped. For example, "3, x,7" yields @id0=3
            // and @id1=7, giving "... in (@id0,@id1)".
            foreach (String id in (idList ?? "").Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                {
                    String paramName = "@id" + paramNames.Count;
                    sqlCommand.Parameters.Add(paramName, SqlDbType.BigInt).Value = value;
                    paramNames.Add(paramName);
                }
            }

            // A null list, or one with no numeric entries, returns without running a statement.
            if (paramNames.Count == 0)
                return;

            sqlCommand.CommandText = "DELETE dbo.WpuMailNotifyList WHERE mn_id in (" + String.Join(",", paramNames) + ")";
            sqlCommand.ExecuteNonQuery();
        }

        public void WpuMailNotifyListDeleteOld(SqlConnection connection)
        {
            // DATEDIFF with dd counts day boundaries crossed, not full 24-hour periods, so a row
            // is removed once mn_rstime is more than seven calendar days before the current UTC
            // date.
            SqlCommand sqlCommand = new SqlCommand("DELETE dbo.WpuMailNotifyList WHERE DATEDIFF(dd, mn_rstime, GETUTCDATE()) > 7", connection);
            sqlCommand.ExecuteNonQuery();
        }

        public int WpuMailNotifyListGetIdentity(SqlConnection connection)
        {
            // IDENT_CURRENT gives the last identity value generated for the table in any session.
            // It arrives as a decimal and is narrowed to int.
            SqlCommand sqlCommand = new SqlCommand("SELECT IDENT_CURRENT('WpuMailNotifyList')", connection);
            return Decimal.ToInt32((decimal)sqlCommand.ExecuteScalar());
        }

        public DataSet WpuUserSubscriptionSelect(SqlConnection connection)
        {
            // The implicit inner join drops subscriptions that have no matching domain user or
            // domain. The email address is built as user id, '@', then domain name.
            SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(
                "SELECT w.du_id, du_userId + '@' + dm_name as du_email, ud_scope, ud_subscription, ud_time FROM dbo.WpuUserSubscription w, McDomainUser u, McDomain d " +
                "WHERE w.du_id = u.du_id and u.dm_id = d.dm_id", connection

                ));

            DataSet ds = new DataSet();
            dataAdapter.Fill(ds, "WpuMailNotifyList");
            return ds;
        }

        public DataSet WpuUserNotifyRuleSelect(SqlConnection connection)
        {
            SqlDataAdapter dataAdapter = new SqlDataAdapter(new SqlCommand(
                "SELECT * FROM dbo.WpuUserNotifyRule", connection));

            DataSet ds = new DataSet();
            dataAdapter.Fill(ds, "WpuUserNotifyRule");
            return ds;
        }

        private static String GetPropValue(String source, String name)
        {
            string propValue = "";

            // The pattern matches the name, '=', and everything up to the next ';', ignoring case,
            // and the first match wins. With "Provider=SQLOLEDB;Data Source=db1;" and name "Data
            // Source", group 1 is "db1". No match returns "".
            Regex re = new Regex(name + @"=([^;]*);{0,1}",
                  RegexOptions.IgnoreCase);
            Match m = re.Match(source);

            if (m.Success)
            {
                propValue = m.Groups[1].ToString();
            }

            return propValue;
        }

        /// <summary>
        /// DBNull maps to the default value, and any other value is cast to string.
        /// </summary>
        private String IsNull(Object obj, String defaultValue)
        {
            if (obj is System.DBNull)
                return defaultValue;

            return (String)obj;
        }
    }
}
