// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Runs parsed T-SQL statements for one client session: control flow and variables here,
// queries and DML rewritten to SQLite (Rewriter.cs); results go out as TDS tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class Variable { public TypeSpec Type; public object Value; }

    sealed class Frame
    {
        public readonly Dictionary<string, Variable> Vars = new(StringComparer.OrdinalIgnoreCase);
        public bool InProc;
        public int Depth;
        public string ProcName;
        public object ScopeIdentity;         // SCOPE_IDENTITY() of this batch/procedure
    }

    sealed class ReturnSignal : Exception { public int? Value; }
    sealed class LoopSignal : Exception { public bool Break; }

    // An argument of a procedure call (from an RPC request or an EXEC statement).
    sealed class ArgIn
    {
        public string Name;        // lower case with @, or null when positional
        public object Value;
        public bool IsDefault;     // EXEC p DEFAULT
        public bool Output;
        public object OutValue;
    }

    sealed partial class Session : IRewriteHost
    {
        public readonly Server Server;
        public Database Db;
        public SqliteConnection Conn;
        public string LoginDb;
        public string User;
        public readonly int Spid;
        public TdsWriter Out;

        public int TranCount;
        public bool ApiTran;
        long _tranSeq;
        public byte[] TranDescriptor = new byte[8];
        bool _ddlInTran;
        public bool NoCount;
        public bool FmtOnly;                 // SET FMTONLY ON: result sets without rows
        public string PendingBulkTable;      // set by INSERT BULK, used by the bulk load message
        public object LastIdentity;
        public long RowCount;
        Frame _frame = new Frame();

        public static string VersionText = "SQL Server stand-in (TDS 7.4 over SQLite " + SqliteVersion() + ") - not Microsoft SQL Server: " +
            "a stand-in used by the mail-server back end because no SQL Server can be had here";

        static string SqliteVersion()
        {
            using var c = new SqliteConnection("Data Source=:memory:");
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT sqlite_version()";
            return (string)cmd.ExecuteScalar();
        }

        public Session(Server server, int spid) { Server = server; Spid = spid; }

        // ---------- IRewriteHost ----------
        public Catalog Catalog => Db.GetCatalog(Conn);
        public string DatabaseName => Db.Name;

        public TypeSpec VarType(string name)
        {
            if (_frame.Vars.TryGetValue(name, out var v)) return v.Type;
            throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
        }

        public object GlobalValue(string name, out TypeSpec type)
        {
            switch (name)
            {
                case "@@IDENTITY": type = TypeSpec.Identity; return LastIdentity;
                case "SCOPE_IDENTITY": type = TypeSpec.Identity; return _frame.ScopeIdentity;
                case "@@ROWCOUNT": type = TypeSpec.Int; return (int)Math.Min(RowCount, int.MaxValue);
                case "@@TRANCOUNT": type = TypeSpec.Int; return TranCount;
                case "@@VERSION": type = new TypeSpec("nvarchar", 300); return VersionText;
                // @@ERROR is always 0 here. SQL Server gives the number of the error raised by the
                // previous statement, and 0 only when that statement succeeded.
                case "@@ERROR": type = TypeSpec.Int; return 0;
                case "@@SPID": type = new TypeSpec("smallint"); return (short)Spid;
                // @@SERVERNAME is the fixed text STANDIN here. SQL Server gives the name of the
                // local server instance.
                case "@@SERVERNAME": type = new TypeSpec("nvarchar", 128); return "STANDIN";
            }
            throw SqlError.Unsupported(name);
        }

        public object IdentCurrent(string table)
        {
            var t = Catalog.Find(table);
            if (t == null || t.IdentityColumn == null) return null;
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = "SELECT seq FROM sqlite_sequence WHERE name = @t COLLATE NOCASE";
            cmd.Parameters.AddWithValue("@t", t.Name);
            var v = cmd.ExecuteScalar();
            long seq = v == null || v is DBNull ? t.Seed : Math.Max((long)v, t.Seed);
            return (decimal)seq;
        }

        // ---------- session state ----------
        public void UseDatabase(Database db, bool announce)
        {
            if (Db != null && string.Equals(Db.Path, db.Path, StringComparison.Ordinal)) return;
            // A USE while a transaction is open fails here. SQL Server allows switching the
            // database inside a transaction.
            if (TranCount > 0) throw SqlError.Unsupported("USE inside an open transaction");
            string old = Db?.Name;
            var conn = Server.Open(db);
            Conn?.Dispose();
            Conn = conn;
            Db = db;
            if (announce) Out.EnvChange(1, db.Name, old);
        }

        public void Reset(bool keepTransaction)
        {
            if (!keepTransaction && TranCount > 0)
            {
                if (InSqliteTran) Raw("ROLLBACK");
                TranCount = 0;
                ApiTran = false;
                if (_ddlInTran) { Db.Invalidate(); _ddlInTran = false; }
            }
            NoCount = false;
            FmtOnly = false;
            PendingBulkTable = null;
            LastIdentity = null;
            RowCount = 0;
            var login = Server.Find(LoginDb) ?? Server.Find("master");
            if (TranCount == 0) UseDatabase(login, false);
        }

        bool InSqliteTran => SQLitePCL.raw.sqlite3_get_autocommit(Conn.Handle) == 0;

        void Raw(string sql)
        {
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = sql;
            try { cmd.ExecuteNonQuery(); }
            catch (SqliteException e) { throw Translate(e); }
        }

        public void BeginTran(bool api)
        {
            if (TranCount == 0)
            {
                Raw("BEGIN IMMEDIATE");
                if (api)
                {
                    ApiTran = true;
                    TranDescriptor = BitConverter.GetBytes(++_tranSeq + ((long)Spid << 32));
                    Out.EnvChangeBytes(8, TranDescriptor, null);
                }
            }
            TranCount++;
        }

        public void CommitTran()
        {
            if (TranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            TranCount--;
            if (TranCount == 0)
            {
                if (InSqliteTran) Raw("COMMIT");
                EndTran(9);
            }
        }

        public void RollbackTran()
        {
            if (TranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (InSqliteTran) Raw("ROLLBACK");
            TranCount = 0;
            EndTran(10);
        }

        void EndTran(byte envType)
        {
            if (_ddlInTran) { Db.Invalidate(); _ddlInTran = false; }
            if (ApiTran)
            {
                Out.EnvChangeBytes(envType, null, TranDescriptor);
                ApiTran = false;
            }
        }

        void DdlDone()
        {
            Db.Invalidate();
            if (TranCount > 0) _ddlInTran = true;
        }

        // ---------- batches ----------
        public void ExecuteBatch(string text)
        {
            var stmts = new Parser(text).ParseBatch();
            var frame = new Frame();
            RunList(stmts, frame);
        }

        void RunList(List<Stmt> stmts, Frame frame)
        {
            for (int i = 1; i < stmts.Count; i++)
                if (stmts[i] is CreateProcStmt)
                    throw new SqlError(111, "'CREATE/ALTER PROCEDURE' must be the first statement in a query batch.");
            var saved = _frame;
            _frame = frame;
            // A BREAK or CONTINUE that escapes every WHILE is reported here only when it is
            // reached, so earlier statements of the batch have already taken effect. CONTINUE also
            // gets the BREAK message here. SQL Server rejects either one when the batch is
            // compiled, so no statement of it runs, and it gives CONTINUE its own error number.
            try
            {
                foreach (var s in stmts) Exec(s);
            }
            catch (ReturnSignal) { }
            catch (LoopSignal) { throw new SqlError(135, "Cannot use a BREAK statement outside the scope of a WHILE statement."); }
            finally { _frame = saved; }
        }

        Rewriter NewRewriter() => new Rewriter(this);

        void Exec(Stmt s)
        {
            try
            {
                ExecInner(s);
            }
            catch (SqliteException e) { throw Translate(e); }
        }

        void ExecInner(Stmt s)
        {
            switch (s)
            {
                case SelectStmt x: ExecSelect(x); break;
                case InsertStmt x:
                    {
                        var rw = NewRewriter();
                        string sql = rw.EmitInsert(x, out var table);
                        long n = NonQuery(sql, rw);
                        if (table.IdentityColumn != null && n > 0)
                        {
                            using var cmd = Conn.CreateCommand();
                            cmd.CommandText = "SELECT last_insert_rowid()";
                            LastIdentity = _frame.ScopeIdentity = (decimal)(long)cmd.ExecuteScalar();
                        }
                        DmlDone(n, TdsConst.CmdInsert);
                        break;
                    }
                case InsertBulkStmt x:
                    PendingBulkTable = (Catalog.Find(x.Table) ?? throw new SqlError(208, "Invalid object name '" + x.Table + "'.")).Name;
                    break;
                case UpdateStmt x: { var rw = NewRewriter(); DmlDone(NonQuery(rw.EmitUpdate(x), rw), TdsConst.CmdUpdate); break; }
                case DeleteStmt x: { var rw = NewRewriter(); DmlDone(NonQuery(rw.EmitDelete(x), rw), TdsConst.CmdDelete); break; }
                case IfStmt x:
                    if (Cond(x.Cond)) Exec(x.Then);
                    else if (x.Else != null) Exec(x.Else);
                    break;
                case BlockStmt x: foreach (var b in x.Body) Exec(b); break;
                case WhileStmt x:
                    while (Cond(x.Cond))
                    {
                        try { Exec(x.Body); }
                        catch (LoopSignal ls) { if (ls.Break) break; }
                    }
                    break;
                case BreakStmt: throw new LoopSignal { Break = true };
                case ContinueStmt: throw new LoopSignal { Break = false };
                case DeclareStmt x:
                    // A DECLARE met again (inside a loop) keeps the variable, as T-SQL declares per batch.
                    foreach (var (name, type, init) in x.Vars)
                    {
                        if (!_frame.Vars.ContainsKey(name)) _frame.Vars[name] = new Variable { Type = type };
                        if (init != null) _frame.Vars[name].Value = Eval(init, type);
                    }
                    break;
                case SetVarStmt x:
                    {
                        var v = Lookup(x.Var);
                        Expr e = x.Op == "=" ? x.E : new BinExpr { Op = x.Op.Substring(0, 1), L = new VarExpr { Name = x.Var }, R = x.E };
                        v.Value = Eval(e, v.Type);
                        RowCount = 1;
                        break;
                    }
                // Any SET option other than NOCOUNT and FMTONLY is accepted and ignored here. SQL
                // Server applies options such as XACT_ABORT or ANSI_NULLS.
                case SetOptionStmt x:
                    if (x.Option == "NOCOUNT") NoCount = x.Value == "ON";
                    if (x.Option == "FMTONLY") FmtOnly = x.Value == "ON";
                    break;
                case ReturnStmt x:
                    throw new ReturnSignal { Value = x.E == null ? null : (int?)(int)(Eval(x.E, TypeSpec.Int) ?? 0) };
                case ExecStmt x: ExecExec(x); break;
                case TranStmt x:
                    if (x.Kind == "BEGIN") BeginTran(false);
                    else if (x.Kind == "COMMIT") CommitTran();
                    else RollbackTran();
                    break;
                case CreateTableStmt x: CreateTable(x); break;
                case CreateIndexStmt x:
                    {
                        var rw = NewRewriter();
                        NonQuery(rw.EmitCreateIndex(x), rw);
                        DdlDone();
                        break;
                    }
                case CreateProcStmt x: CreateProc(x); break;
                case CreateViewStmt x:
                    {
                        if (Catalog.Find(x.Name) != null) throw new SqlError(2714, "There is already an object named '" + x.Name + "' in the database.");
                        var rw = NewRewriter();
                        NonQuery(rw.EmitCreateView(x), rw);
                        DdlDone();
                        break;
                    }
                case DropStmt x: Drop(x); break;
                case AlterTableStmt x:
                    // ALTER TABLE ... ADD CONSTRAINT ... DEFAULT ... FOR always fails here. SQL
                    // Server adds the default constraint to the column.
                    throw SqlError.Unsupported("ALTER TABLE " + x.Table + " ADD CONSTRAINT ... DEFAULT ... FOR " + x.DefaultFor + " (write DEFAULT inline in CREATE TABLE)");
                case CreateDatabaseStmt x: Server.Create(x.Name); break;
                // ALTER DATABASE here only checks that the database exists and changes nothing.
                // SQL Server applies the requested setting.
                case AlterDatabaseStmt x:
                    if (Server.Find(x.Name) == null)
                        throw new SqlError(5011, "User does not have permission to alter database '" + x.Name + "', the database does not exist, or the database is not in a state that allows access checks.");
                    break;
                case UseStmt x:
                    {
                        var db = Server.Find(x.Name) ?? throw new SqlError(911, "Database '" + x.Name + "' does not exist. Make sure that the name is entered correctly.");
                        UseDatabase(db, true);
                        break;
                    }
                case UpdateTextStmt x: UpdateText(x); break;
                case RaiserrorStmt x: Raiserror(x); break;
                case PrintStmt x: Out.Message(false, 0, 1, 0, Values.ToText(Eval(x.E, TypeSpec.NVarCharMax)) ?? "", _frame.ProcName, x.Line); break;
                default: throw SqlError.Unsupported("statement " + s.GetType().Name);
            }
        }

        Variable Lookup(string name)
        {
            if (_frame.Vars.TryGetValue(name, out var v)) return v;
            throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
        }

        // ---------- running SQLite statements ----------
        SqliteCommand Command(string sql, Rewriter rw)
        {
            var cmd = Conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var v in rw.Vars) cmd.Parameters.AddWithValue(v, Values.ToSqlite(Lookup(v).Value));
            foreach (var kv in rw.Extra) cmd.Parameters.AddWithValue(kv.Key, kv.Value);
            return cmd;
        }

        long NonQuery(string sql, Rewriter rw)
        {
            using var cmd = Command(sql, rw);
            return cmd.ExecuteNonQuery();
        }

        List<object[]> Rows(string sql, Rewriter rw, out string[] names, out string[] decls)
        {
            using var cmd = Command(sql, rw);
            using var r = cmd.ExecuteReader();
            int n = r.FieldCount;
            names = new string[n];
            decls = new string[n];
            for (int i = 0; i < n; i++)
            {
                names[i] = r.GetName(i);
                try { decls[i] = r.GetDataTypeName(i); } catch { decls[i] = null; }
            }
            var rows = new List<object[]>();
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) { var v = r.GetValue(i); row[i] = v is DBNull ? null : v; }
                rows.Add(row);
            }
            return rows;
        }

        // Evaluates a scalar expression (through SQLite unless it is a literal or a variable).
        object Eval(Expr e, TypeSpec target)
        {
            if (e is LitExpr l && !(target != null && (target.IsDate || target.IsGuid) && l.Value is string)) return Values.Coerce(l.Value, target);
            if (e is VarExpr ve) return Values.Coerce(Lookup(ve.Name).Value, target);
            var rw = NewRewriter();
            var t = target != null ? rw.EmitScalarAs(e, target) : rw.EmitScalar(e);
            var rows = Rows("SELECT " + t.Sql, rw, out _, out _);
            var raw = rows.Count > 0 ? rows[0][0] : null;
            return Values.Coerce(raw, target ?? t.Type);
        }

        bool Cond(Expr e)
        {
            var rw = NewRewriter();
            var t = rw.EmitScalar(e);
            var rows = Rows("SELECT CASE WHEN " + t.Sql + " THEN 1 ELSE 0 END", rw, out _, out _);
            return rows.Count > 0 && rows[0][0] is long v && v == 1;
        }

        void DmlDone(long n, ushort cmd)
        {
            RowCount = n;
            Out.Done(_frame.InProc ? TdsConst.TokDoneInProc : TdsConst.TokDone, NoCount ? (ushort)0 : TdsConst.DoneCount, cmd, NoCount ? 0 : n);
        }

        // ---------- SELECT ----------
        void ExecSelect(SelectStmt s)
        {
            var rw = NewRewriter();
            var (sql, cols) = rw.EmitQuery(s.Q);
            bool assign = cols.Any(c => c.AssignVar != null);
            if (assign && cols.Any(c => c.AssignVar == null))
                throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
            var rows = Rows(sql, rw, out var names, out var decls);
            if (FmtOnly && !assign) rows.Clear();
            RowCount = rows.Count;
            if (assign)
            {
                foreach (var row in rows)
                    for (int i = 0; i < cols.Count; i++)
                    {
                        var v = Lookup(cols[i].AssignVar);
                        v.Value = Values.Coerce(row[i], v.Type);
                    }
                return;
            }
            SendResult(cols.Count == names.Length ? cols.Select(c => c.Name).ToArray() : names,
                       Enumerable.Range(0, names.Length).Select(i => (cols.Count == names.Length ? cols[i].Type : null) ?? TypeSpec.FromDeclared(decls[i])).ToArray(),
                       rows, cols.Count == names.Length ? cols.Select(c => c.Identity).ToArray() : null);
        }

        // Sends one result set: COLMETADATA, ROWs, DONE. Unknown column types come from the values.
        public void SendResult(string[] names, TypeSpec[] types, List<object[]> rows, bool[] identity = null)
        {
            int n = names.Length;
            var wire = new TypeSpec[n];
            for (int i = 0; i < n; i++)
            {
                var t = types[i] ?? Infer(rows, i);
                var full = t.IsString || t.IsBinary ? new TypeSpec(t.Name, -1) : t;
                foreach (var row in rows)
                {
                    row[i] = Values.Coerce(row[i], full);
                    if (t.Name is "char" or "nchar" && t.Length > 0 && row[i] is string cs && cs.Length < t.Length) row[i] = cs.PadRight(t.Length);
                }
                wire[i] = TdsWriter.Wire(t, rows.Select(r => r[i]));
            }
            Out.ColMetadata(names, wire, identity);
            foreach (var row in rows) Out.Row(wire, row);
            Out.Done(_frame.InProc ? TdsConst.TokDoneInProc : TdsConst.TokDone, NoCount ? (ushort)0 : TdsConst.DoneCount, TdsConst.CmdSelect, NoCount ? 0 : rows.Count);
            RowCount = rows.Count;
        }

        static TypeSpec Infer(List<object[]> rows, int i)
        {
            bool anyInt = false, anyReal = false, anyText = false, anyBlob = false, big = false;
            foreach (var r in rows)
            {
                switch (r[i])
                {
                    case null: break;
                    case long l: anyInt = true; if (l < int.MinValue || l > int.MaxValue) big = true; break;
                    case double: anyReal = true; break;
                    case byte[]: anyBlob = true; break;
                    default: anyText = true; break;
                }
            }
            if (anyText || (anyBlob && (anyInt || anyReal))) return TypeSpec.NVarCharMax;
            if (anyBlob) return TypeSpec.VarBinaryMax;
            if (anyReal) return TypeSpec.Float;
            if (anyInt) return big ? TypeSpec.BigInt : TypeSpec.Int;
            return TypeSpec.NVarChar;
        }

        // ---------- DDL ----------
        void CreateTable(CreateTableStmt x)
        {
            if (Catalog.Find(x.Name) != null) throw new SqlError(2714, "There is already an object named '" + x.Name + "' in the database.");
            var rw = NewRewriter();
            string sql = rw.EmitCreateTable(x, out var identity);
            NonQuery(sql, rw);
            if (identity != null)
            {
                using var cmd = Conn.CreateCommand();
                cmd.CommandText = "INSERT INTO standin_identity (tbl, col, type, seed) VALUES (@t, @c, @ty, @s)";
                cmd.Parameters.AddWithValue("@t", x.Name);
                cmd.Parameters.AddWithValue("@c", identity.Name);
                cmd.Parameters.AddWithValue("@ty", identity.Type.ToString());
                cmd.Parameters.AddWithValue("@s", identity.Seed);
                cmd.ExecuteNonQuery();
                if (identity.Seed != 1)
                {
                    cmd.CommandText = "INSERT INTO sqlite_sequence (name, seq) VALUES (@t, @s - 1)";
                    cmd.ExecuteNonQuery();
                }
            }
            DdlDone();
        }

        void CreateProc(CreateProcStmt x)
        {
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = "SELECT count(*) FROM standin_proc WHERE name = @n";
            cmd.Parameters.AddWithValue("@n", x.Name);
            bool exists = (long)cmd.ExecuteScalar() > 0;
            if (exists && !x.Alter) throw new SqlError(2714, "There is already an object named '" + x.Name + "' in the database.");
            if (!exists && x.Alter) throw new SqlError(208, "Invalid object name '" + x.Name + "'.");
            if (!exists && Catalog.Find(x.Name) != null) throw new SqlError(2714, "There is already an object named '" + x.Name + "' in the database.");
            cmd.CommandText = "INSERT INTO standin_proc (name, definition) VALUES (@n, @d) ON CONFLICT(name) DO UPDATE SET definition = excluded.definition";
            cmd.Parameters.AddWithValue("@d", x.Text);
            cmd.ExecuteNonQuery();
            DdlDone();
        }

        void Drop(DropStmt x)
        {
            using var cmd = Conn.CreateCommand();
            cmd.Parameters.AddWithValue("@n", x.Name);
            switch (x.Kind)
            {
                case "TABLE":
                    {
                        var t = Catalog.Find(x.Name) ?? throw new SqlError(3701, "Cannot drop the table '" + x.Name + "', because it does not exist or you do not have permission.");
                        cmd.CommandText = "DROP TABLE " + Rewriter.Q(t.Name) + "; DELETE FROM standin_identity WHERE tbl = @n;";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "DELETE FROM sqlite_sequence WHERE name = @n COLLATE NOCASE";
                        try { cmd.ExecuteNonQuery(); } catch (SqliteException) { }
                        break;
                    }
                case "VIEW":
                    {
                        var t = Catalog.Find(x.Name) ?? throw new SqlError(3701, "Cannot drop the view '" + x.Name + "', because it does not exist or you do not have permission.");
                        cmd.CommandText = "DROP VIEW " + Rewriter.Q(t.Name);
                        try { cmd.ExecuteNonQuery(); }
                        catch (SqliteException) { throw new SqlError(3701, "Cannot drop the view '" + x.Name + "', because it does not exist or you do not have permission."); }
                        break;
                    }
                case "PROCEDURE":
                    cmd.CommandText = "DELETE FROM standin_proc WHERE name = @n";
                    if (cmd.ExecuteNonQuery() == 0) throw new SqlError(3701, "Cannot drop the procedure '" + x.Name + "', because it does not exist or you do not have permission.");
                    break;
                case "INDEX":
                    {
                        if (x.Table == null) throw new SqlError(159, "Must specify the table name and index name for the DROP INDEX statement.");
                        var t = Catalog.Find(x.Table) ?? throw new SqlError(3701, "Cannot drop the index '" + x.Table + "." + x.Name + "', because it does not exist or you do not have permission.");
                        cmd.CommandText = "DROP INDEX " + Rewriter.Q(Rewriter.IndexName(t.Name, x.Name));
                        try { cmd.ExecuteNonQuery(); }
                        catch (SqliteException) { throw new SqlError(3701, "Cannot drop the index '" + x.Table + "." + x.Name + "', because it does not exist or you do not have permission."); }
                        break;
                    }
            }
            DdlDone();
        }

        // ---------- UPDATETEXT table.column @ptr offset delete_length data ----------
        void UpdateText(UpdateTextStmt x)
        {
            var t = Catalog.Find(x.Table) ?? throw new SqlError(208, "Invalid object name '" + x.Table + "'.");
            var col = t.Find(x.Column) ?? throw new SqlError(207, "Invalid column name '" + x.Column + "'.");
            long rowid = Functions.RowIdFromTextPtr(Eval(x.Pointer, null) as byte[]);
            var off = Eval(x.Offset, null);
            var del = Eval(x.DeleteLength, null);
            var data = x.Data != null ? Eval(x.Data, null) : null;
            object cur;
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "SELECT " + Rewriter.Q(col.Name) + " FROM " + Rewriter.Q(t.Name) + " WHERE rowid = @r";
                cmd.Parameters.AddWithValue("@r", rowid);
                using var r = cmd.ExecuteReader();
                if (!r.Read()) throw new SqlError(7123, "Invalid text, ntext, or image pointer value in UPDATETEXT.");
                cur = r.IsDBNull(0) ? null : r.GetValue(0);
            }
            object result;
            if (data is byte[] || cur is byte[] || col.Type == null || col.Type.IsBinary)
            {
                byte[] c = cur as byte[] ?? (cur is string cs ? Encoding.Unicode.GetBytes(cs) : Array.Empty<byte>());
                byte[] d = data as byte[] ?? (data is string ds ? Encoding.Unicode.GetBytes(ds) : Array.Empty<byte>());
                result = Splice(c.ToList(), d, off, del).ToArray();
            }
            else
            {
                string c = Values.ToText(cur) ?? "";
                string d = Values.ToText(data) ?? "";
                result = new string(Splice(c.ToList(), d.ToCharArray(), off, del).ToArray());
            }
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "UPDATE " + Rewriter.Q(t.Name) + " SET " + Rewriter.Q(col.Name) + " = @v WHERE rowid = @r";
                cmd.Parameters.AddWithValue("@r", rowid);
                cmd.Parameters.AddWithValue("@v", result);
                cmd.ExecuteNonQuery();
            }
            RowCount = 1;
        }

        static List<T> Splice<T>(List<T> cur, T[] data, object offset, object deleteLength)
        {
            int off = offset == null ? cur.Count : (int)Values.ToLong(offset);
            if (off < 0 || off > cur.Count)
                throw new SqlError(7124, "The offset and length specified in the UPDATETEXT statement is greater than the actual data length of " + cur.Count + ".");
            int del = deleteLength == null ? cur.Count - off : Math.Min((int)Values.ToLong(deleteLength), cur.Count - off);
            cur.RemoveRange(off, del);
            cur.InsertRange(off, data);
            return cur;
        }

        void Raiserror(RaiserrorStmt x)
        {
            string msg = Values.ToText(Eval(x.Message, TypeSpec.NVarCharMax)) ?? "";
            int sev = (int)(Eval(x.Severity, TypeSpec.Int) ?? 16);
            int state = (int)(Eval(x.State, TypeSpec.Int) ?? 1);
            var args = x.Args.Select(a => Eval(a, null)).ToList();
            int k = 0;
            // Each format specification takes the next argument as plain text, ignoring flags,
            // width, precision and the type letter. SQL Server formats the argument by its
            // specification, so %5d pads the number to five characters.
            msg = System.Text.RegularExpressions.Regex.Replace(msg, "%[-+ 0#]*\\d*(?:\\.\\d+)?(?:I64|h|l)?[disuxXo]", m =>
                k < args.Count ? Values.ToText(args[k++]) ?? "(null)" : m.Value);
            Out.Message(sev > 10, 50000, (byte)state, (byte)sev, msg, _frame.ProcName, x.Line);
            if (sev > 10) Out.Done(_frame.InProc ? TdsConst.TokDoneInProc : TdsConst.TokDone, TdsConst.DoneError, 0, 0);
        }

        // ---------- SQLite errors as SQL Server errors ----------
        public SqlError Translate(SqliteException e)
        {
            string m = e.Message;
            int a = m.IndexOf('\''), b = m.LastIndexOf('\'');
            string inner = a >= 0 && b > a ? m.Substring(a + 1, b - a - 1) : m;
            if (inner.StartsWith("UNIQUE constraint failed"))
                return Duplicate(inner.Substring(inner.IndexOf(':') + 1).Trim());
            if (inner.StartsWith("NOT NULL constraint failed"))
            {
                string col = inner.Substring(inner.LastIndexOf(':') + 1).Trim();
                return new SqlError(515, "Cannot insert the value NULL into column '" + col + "'; column does not allow nulls. (" + inner + ")");
            }
            if (inner.StartsWith("no such table")) return new SqlError(208, "Invalid object name '" + inner.Substring(inner.IndexOf(':') + 1).Trim() + "'.");
            if (inner.StartsWith("no such column")) return new SqlError(207, "Invalid column name '" + inner.Substring(inner.IndexOf(':') + 1).Trim() + "'.");
            if (e.SqliteErrorCode == 5 || e.SqliteErrorCode == 6) return new SqlError(1222, "Lock request time out period exceeded. (" + inner + ")");
            if (inner.StartsWith("Conversion failed") || inner.StartsWith("stand-in:") || inner.StartsWith("Arithmetic overflow"))
                return new SqlError(245, inner);
            return new SqlError(50000, "stand-in (SQLite): " + inner);
        }

        // A duplicate key as SQL Server words it: the unique index by the name its CREATE INDEX gave it
        // (2601), else the table's primary or unique key (2627). SQLite names only "table.column, ...".
        SqlError Duplicate(string failed)
        {
            var cols = failed.Split(',').Select(c => c.Trim()).ToList();
            string table = cols[0].Substring(0, Math.Max(0, cols[0].IndexOf('.')));
            string index = null, origin = "pk";
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "SELECT l.name, l.origin FROM pragma_index_list($t) l WHERE l.\"unique\" = 1 AND (SELECT group_concat(name, ',') FROM " +
                    "(SELECT i.name FROM pragma_index_info(l.name) i ORDER BY i.seqno)) = $k COLLATE NOCASE ORDER BY l.origin = 'c' DESC LIMIT 1";
                cmd.Parameters.AddWithValue("$t", table);
                cmd.Parameters.AddWithValue("$k", string.Join(",", cols.Select(c => c.Substring(c.IndexOf('.') + 1))));
                using var r = cmd.ExecuteReader();
                if (r.Read()) { index = r.GetString(0); origin = r.GetString(1); }
            }
            if (origin == "c")
                return new SqlError(2601, "Cannot insert duplicate key row in object 'dbo." + table + "' with unique index '" + index.Substring(index.IndexOf('$') + 1) + "'.", 14);
            // The constraint name in the message is PK_ or UQ_ followed by the table name. SQL
            // Server reports the constraint's declared or system-generated name.
            return new SqlError(2627, (origin == "u" ? "Violation of UNIQUE KEY constraint 'UQ_" : "Violation of PRIMARY KEY constraint 'PK_") + table +
                "'. Cannot insert duplicate key in object 'dbo." + table + "'.", 14);
        }
    }
}
