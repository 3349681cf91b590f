/*
 * Runs one server process for the whole test run, from the stubs/SqlServer build, and creates
 * databases on it. Each database gets the schema scripts, two McFileGroup rows and its own storage
 * folder. The first Database made starts the server, and later instances reuse the static server
 * and Port. Each constructor ends by writing its connection string into the registry, so the
 * programs under test use whichever database was made last or selected again through
 * UseInRegistry. Open, Scalar and Execute each open a fresh connection and close it before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Backend.Tests
{
    /// <summary>
    /// The SQL Server stand-in (stubs/SqlServer) on a free loopback port with a fresh data folder,
    /// and one database made from 011_Initializer/Schema the way the Initializer runs the scripts.
    /// "Conn String" in Mono's registry points the programs at it. Started once per test run.
    /// </summary>
    public sealed class Database
    {
        /// <summary>
        /// The MC7 database is made, and the server started, on the first read of Shared.
        /// </summary>
        static readonly Lazy<Database> shared = new Lazy<Database>(() => new Database("MC7"));
        public static Database Shared => shared.Value;

        /// <summary>Another database on the same server, for a test that reads whole tables; the registry points at it.</summary>
        public static Database New(string name)
        {
            // Shared is made first, so its UseInRegistry runs before this one's, and the registry
            // ends up pointing at the new database.
            _ = Shared;
            return new Database(name);
        }

        public static string RepoRoot
        {
            get
            {
                string dir = Tool.BinDir;
                // Climbs from the test binaries toward the root until a folder holds Backend.sln.
                // TrimEnd('/') makes GetDirectoryName return the real parent. At the filesystem
                // root GetDirectoryName returns null and Path.Combine throws.
                while (!File.Exists(Path.Combine(dir, "Backend.sln")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        public static readonly int Port = FreePort();
        static Process server;

        public string Name { get; }
        /// <summary>
        /// ADO.NET form for the tests. UseInRegistry writes the same server and database in OLE DB
        /// form for the programs.
        /// </summary>
        public string ConnString => $"Server=127.0.0.1,{Port};Database={Name};UID=sa;PWD=sa";
        public static string MasterConnString => $"Server=127.0.0.1,{Port};UID=sa;PWD=sa";
        /// <summary>The Storage folder of the install: the file groups' paths are under it.</summary>
        public string StoragePath { get; }

        Database(string name)
        {
            // Only the first instance starts the server; later ones find the static field set.
            if (server == null)
                StartServer();
            Name = name;
            StoragePath = Tool.NewFolder("storage");
            Create(name);
            using (var conn = Open())
            {
                // Two inserts in one batch. The paths are the same Filebox and Mailbox folders
                // under StoragePath that the tests use to build file paths.
                var cmd = new SqlCommand("INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('512162eb-889c-48eb-b1c3-887d27d63413', 2, 'Filebox', @fbPath, 100) " +
                    "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES ('7f1d19cb-9553-4785-836f-f3165d44a0f1', 1, 'Mailbox', @mbPath, 100)", conn);
                cmd.Parameters.AddWithValue("@fbPath", Path.Combine(StoragePath, "Filebox"));
                cmd.Parameters.AddWithValue("@mbPath", Path.Combine(StoragePath, "Mailbox"));
                cmd.ExecuteNonQuery();
            }
            UseInRegistry();
        }

        /// <summary>Points the programs' "Conn String" at this database.</summary>
        public void UseInRegistry()
        {
            using (var key = Tool.SystemKey())
                key.SetValue("Conn String", $"Provider=SQLOLEDB;Data Source=127.0.0.1,{Port};Initial Catalog={Name};User ID=sa;Password=sa");
        }

        public SqlConnection Open()
        {
            var conn = new SqlConnection(ConnString);
            conn.Open();
            return conn;
        }

        public object Scalar(string sql, params (string Name, object Value)[] args)
        {
            using (var conn = Open())
            {
                var cmd = new SqlCommand(sql, conn);
                foreach (var a in args)
                    cmd.Parameters.AddWithValue(a.Name, a.Value);
                return cmd.ExecuteScalar();
            }
        }

        public int Execute(string sql, params (string Name, object Value)[] args)
        {
            using (var conn = Open())
            {
                var cmd = new SqlCommand(sql, conn);
                foreach (var a in args)
                    cmd.Parameters.AddWithValue(a.Name, a.Value);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>A new database with the schema, seed rows, procedures and MIME map.</summary>
        static void Create(string name)
        {
            using (var conn = new SqlConnection(MasterConnString))
            {
                conn.Open();
                // Created through master, because the new database does not exist yet.
                new SqlCommand($"CREATE DATABASE [{name}]", conn).ExecuteNonQuery();
            }
            string schema = Path.Combine(RepoRoot, "011_Initializer", "Schema");
            using (var conn = new SqlConnection($"Server=127.0.0.1,{Port};Database={name};UID=sa;PWD=sa"))
            {
                conn.Open();
                // The files run in this order, and each file's batches in file order, so later
                // scripts can use what earlier ones made.
                foreach (string file in new[] { "Schema.sql", "Initialize.sql", "Sp.sql", "McMimeMap.sql" })
                {
                    foreach (string batch in Batches(Path.Combine(schema, file)))
                    {
                        // A failing batch is rethrown with its file name and full text, so the
                        // broken statement can be found.
                        try { new SqlCommand(batch, conn).ExecuteNonQuery(); }
                        catch (SqlException e) { throw new InvalidOperationException(file + ": " + e.Message + "\n" + batch, e); }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a script at lines that hold only GO, in any case. For example "a / go / b" gives
        /// "a\r\n" and "b\r\n". Blank batches are skipped, and GO inside a longer line does not
        /// split.
        /// </summary>
        static IEnumerable<string> Batches(string file)
        {
            var current = new StringBuilder();
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    if (current.ToString().Trim().Length > 0) yield return current.ToString();
                    current.Clear();
                }
                else
                    current.Append(line).Append("\r\n");
            }
            if (current.ToString().Trim().Length > 0) yield return current.ToString();
        }

        static void StartServer()
        {
            // The stub must already be built in Debug for the net10.0 target, or dotnet cannot
            // start it.
            string dll = Path.Combine(RepoRoot, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServer.dll");
            server = Tool.StartServer("dotnet", $"\"{dll}\" --port {Port} --data \"{Tool.NewFolder("sqldata")}\"");
            // Server errors are copied to the test output, prefixed with [sqlserver].
            server.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("[sqlserver] " + e.Data); };
            server.BeginErrorReadLine();
            // Blocks until the first output line, which serves as the sign that the server is
            // listening.
            server.StandardOutput.ReadLine();  // the listening line
            // Mono refuses BeginOutputReadLine after a synchronous read: drain the rest on a thread.
            new System.Threading.Thread(() => { while (server.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
        }

        /// <summary>A loopback port nothing listens on now.</summary>
        public static int FreePort()
        {
            // Port 0 makes the system choose a free port. Stopping the listener releases it for
            // the caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
