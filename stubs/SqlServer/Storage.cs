// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Databases as SQLite files (DIR/<name>.db), their catalog (tables, columns with their
// T-SQL types, identity columns) and stored procedure texts; logins in master.db.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class ColumnInfo { public string Name; public TypeSpec Type; public bool Identity; }

    sealed class TableInfo
    {
        public string Name;
        public List<ColumnInfo> Columns = new();
        public ColumnInfo IdentityColumn;
        public long Seed = 1;
        public ColumnInfo Find(string name) => Columns.FirstOrDefault(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    sealed class Catalog
    {
        public Dictionary<string, TableInfo> Tables = new(StringComparer.OrdinalIgnoreCase);
        public TableInfo Find(string name) => name != null && Tables.TryGetValue(name, out var t) ? t : null;
    }

    sealed class Database
    {
        public string Name;
        public string Path;
        readonly object _lock = new();
        Catalog _catalog;
        readonly Dictionary<string, CreateProcStmt> _procs = new(StringComparer.OrdinalIgnoreCase);

        public const string MetaSql =
            "CREATE TABLE IF NOT EXISTS standin_identity (tbl TEXT PRIMARY KEY COLLATE NOCASE, col TEXT, type TEXT, seed INTEGER);" +
            "CREATE TABLE IF NOT EXISTS standin_proc (name TEXT PRIMARY KEY COLLATE NOCASE, definition TEXT);";

        public void Invalidate()
        {
            lock (_lock) { _catalog = null; _procs.Clear(); }
        }

        public Catalog GetCatalog(SqliteConnection conn)
        {
            lock (_lock)
            {
                if (_catalog != null) return _catalog;
            }
            var cat = new Catalog();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText =
                    "SELECT m.name, p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p " +
                    "WHERE m.type IN ('table', 'view') AND m.name NOT LIKE 'sqlite\\_%' ESCAPE '\\' AND m.name NOT LIKE 'standin\\_%' ESCAPE '\\' ORDER BY m.name, p.cid";
                using var r = cmd.ExecuteReader();
                while (r.Read())
                {
                    string tn = r.GetString(0);
                    if (!cat.Tables.TryGetValue(tn, out var t)) cat.Tables[tn] = t = new TableInfo { Name = tn };
                    t.Columns.Add(new ColumnInfo { Name = r.GetString(1), Type = TypeSpec.FromDeclared(r.IsDBNull(2) ? "" : r.GetString(2)) });
                }
            }
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT tbl, col, type, seed FROM standin_identity";
                using var r = cmd.ExecuteReader();
                while (r.Read())
                {
                    var t = cat.Find(r.GetString(0));
                    var c = t?.Find(r.GetString(1));
                    if (c == null) continue;
                    c.Identity = true;
                    c.Type = TypeSpec.FromDeclared(r.GetString(2));
                    t.IdentityColumn = c;
                    t.Seed = r.GetInt64(3);
                }
            }
            lock (_lock) { _catalog = cat; }
            return cat;
        }

        public CreateProcStmt GetProc(SqliteConnection conn, string name)
        {
            lock (_lock)
            {
                if (_procs.TryGetValue(name, out var p)) return p;
            }
            string text;
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT definition FROM standin_proc WHERE name = @n";
                cmd.Parameters.AddWithValue("@n", name);
                text = cmd.ExecuteScalar() as string;
            }
            if (text == null) return null;
            var stmts = new Parser(text).ParseBatch();
            var proc = (CreateProcStmt)stmts[0];
            lock (_lock) { _procs[name] = proc; }
            return proc;
        }
    }

    sealed class Server
    {
        public readonly string DataDir;
        readonly ConcurrentDictionary<string, Database> _dbs = new(StringComparer.OrdinalIgnoreCase);
        readonly object _createLock = new();
        int _nextSpid = 51;

        public Server(string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            if (Find("master") == null) CreateFile("master");
            using var c = Open(Find("master"));
            using var cmd = c.CreateCommand();
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS standin_login (name TEXT PRIMARY KEY COLLATE NOCASE, password TEXT)";
            cmd.ExecuteNonQuery();
        }

        public int NextSpid() => System.Threading.Interlocked.Increment(ref _nextSpid);

        // The database of that name (case-insensitive), or null.
        public Database Find(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith(".")) return null;
            if (_dbs.TryGetValue(name, out var db) && File.Exists(db.Path)) return db;
            var file = Directory.EnumerateFiles(DataDir, "*.db")
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
            if (file == null) { _dbs.TryRemove(name, out _); return null; }
            db = new Database { Name = Path.GetFileNameWithoutExtension(file), Path = file };
            return _dbs.GetOrAdd(name, db);
        }

        public IEnumerable<Database> All() =>
            Directory.EnumerateFiles(DataDir, "*.db").Select(f => Find(Path.GetFileNameWithoutExtension(f))).Where(d => d != null)
                .OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase);

        public Database Create(string name)
        {
            lock (_createLock)
            {
                if (Find(name) != null)
                    throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith("."))
                    throw new SqlError(102, "Incorrect database name '" + name + "'.");
                CreateFile(name);
                return Find(name);
            }
        }

        void CreateFile(string name)
        {
            string path = Path.Combine(DataDir, name + ".db");
            using var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "PRAGMA journal_mode=WAL;" + Database.MetaSql;
            cmd.ExecuteNonQuery();
        }

        public SqliteConnection Open(Database db)
        {
            var c = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = db.Path,
                Mode = SqliteOpenMode.ReadWrite,
                Pooling = false,
                DefaultTimeout = 30,
            }.ToString());
            c.Open();
            using (var cmd = c.CreateCommand())
            {
                // Foreign key constraints are not enforced on these connections, whereas SQL
                // Server enforces them unless a constraint is disabled.
                cmd.CommandText = "PRAGMA busy_timeout=30000; PRAGMA foreign_keys=OFF; PRAGMA journal_mode=WAL;" + Database.MetaSql;
                cmd.ExecuteNonQuery();
            }
            Functions.Register(c);
            return c;
        }

        // ---- logins (master.db) ----
        public string GetPassword(string login)
        {
            using var c = Open(Find("master"));
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT password FROM standin_login WHERE name = @n";
            cmd.Parameters.AddWithValue("@n", login ?? "");
            return cmd.ExecuteScalar() as string;
        }

        public void SetPassword(string login, string password)
        {
            using var c = Open(Find("master"));
            using var cmd = c.CreateCommand();
            // The password is stored as given, whereas SQL Server keeps only a hash of a login's
            // password.
            cmd.CommandText = "INSERT INTO standin_login (name, password) VALUES (@n, @p) ON CONFLICT(name) DO UPDATE SET password = excluded.password";
            cmd.Parameters.AddWithValue("@n", login ?? "");
            cmd.Parameters.AddWithValue("@p", (object)password ?? DBNull.Value);
            cmd.ExecuteNonQuery();
        }
    }
}
