// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Procedure calls: stored procedures kept in the database file, EXEC, sp_executesql and the
// few system procedures the project calls (sp_databases, sp_spaceused, sp_password).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed partial class Session
    {
        // EXEC proc args / EXEC (@sql)
        void ExecExec(ExecStmt x)
        {
            if (x.Dynamic != null)
            {
                string text = Values.ToText(Eval(x.Dynamic, TypeSpec.NVarCharMax));
                if (text == null) return;
                var stmts = new Parser(text).ParseBatch();
                RunList(stmts, new Frame { InProc = _frame.InProc, Depth = _frame.Depth + 1, ProcName = _frame.ProcName });
                return;
            }
            var args = new List<ArgIn>();
            foreach (var a in x.Args)
            {
                var arg = new ArgIn { Name = a.Name, Output = a.Output };
                if (a.Value == null) arg.IsDefault = true;
                else if (a.Value is VarExpr v) arg.Value = Lookup(v.Name).Value;
                else arg.Value = Eval(a.Value, null);
                args.Add(arg);
            }
            int status = CallProc(x.Proc, args, _frame);
            for (int i = 0; i < x.Args.Count; i++)
                if (x.Args[i].Output && x.Args[i].Value is VarExpr v)
                {
                    var target = Lookup(v.Name);
                    target.Value = Values.Coerce(args[i].OutValue, target.Type);
                }
            if (x.ReturnVar != null) Lookup(x.ReturnVar).Value = Values.Coerce(status, Lookup(x.ReturnVar).Type);
        }

        // The last part of a name such as [dbo].[P] or dbo.P, without brackets.
        static string Bare(string name)
        {
            var last = Lexer.Tokenize(name).LastOrDefault(t => t.Kind == Tk.Ident || t.Kind == Tk.QuotedIdent);
            return last?.Text ?? name;
        }

        // Calls a procedure; OUTPUT arguments get OutValue; returns the RETURN status.
        public int CallProc(string name, List<ArgIn> args, Frame caller)
        {
            name = Bare(name);
            if (caller.Depth >= 32) throw new SqlError(217, "Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).");
            switch (name.ToLowerInvariant())
            {
                case "sp_executesql": return ExecuteSql(args, caller);
                case "sp_databases": SpDatabases(caller); return 0;
                case "sp_spaceused": SpSpaceUsed(args, caller); return 0;
                case "sp_password": SpPassword(args); return 0;
                case "sp_tablecollations_100": SpTableCollations(args, caller); return 0;
            }
            if (name.StartsWith("sp_fulltext", StringComparison.OrdinalIgnoreCase))
                throw SqlError.Unsupported(name + ": there is no full-text service");
            var proc = Db.GetProc(Conn, name);
            if (proc == null)
            {
                if (name.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) || name.StartsWith("xp_", StringComparison.OrdinalIgnoreCase))
                    throw SqlError.Unsupported("system procedure " + name);
                throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            }
            var frame = new Frame { InProc = true, Depth = caller.Depth + 1, ProcName = proc.Name };
            var bound = new Dictionary<ProcParam, ArgIn>();
            int pos = 0;
            foreach (var a in args)
            {
                ProcParam p;
                if (a.Name == null)
                {
                    if (bound.Count > pos || pos >= proc.Params.Count)
                        throw new SqlError(8144, "Procedure or function " + proc.Name + " has too many arguments specified.");
                    p = proc.Params[pos++];
                }
                else
                {
                    p = proc.Params.FirstOrDefault(pp => pp.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new SqlError(8145, a.Name + " is not a parameter for procedure " + proc.Name + ".");
                }
                bound[p] = a;
            }
            foreach (var p in proc.Params)
            {
                object value;
                if (bound.TryGetValue(p, out var a) && !a.IsDefault) value = Values.Coerce(a.Value, p.Type);
                else if (p.Default != null) value = Values.Coerce(Eval(p.Default, p.Type), p.Type);
                else if (a != null && a.Output && !a.IsDefault) value = null;
                else throw new SqlError(201, "Procedure or function '" + proc.Name + "' expects parameter '" + p.Name + "', which was not supplied.");
                frame.Vars[p.Name] = new Variable { Type = p.Type, Value = value };
            }
            bool savedNoCount = NoCount;
            var saved = _frame;
            _frame = frame;
            int status = 0;
            try
            {
                foreach (var s in proc.Body) Exec(s);
            }
            catch (ReturnSignal r) { status = r.Value ?? 0; }
            finally { _frame = saved; NoCount = savedNoCount; }
            foreach (var (p, a) in bound)
                if (a.Output) a.OutValue = frame.Vars[p.Name].Value;
            return status;
        }

        // sp_executesql @stmt, @params, @p1 = v1, ...
        int ExecuteSql(List<ArgIn> args, Frame caller)
        {
            var rest = new List<ArgIn>(args);
            ArgIn Take(string pname)
            {
                var a = rest.FirstOrDefault(x => pname.Equals(x.Name, StringComparison.OrdinalIgnoreCase))
                        ?? (rest.Count > 0 && rest[0].Name == null ? rest[0] : null);
                if (a != null) rest.Remove(a);
                return a;
            }
            var stmtArg = Take("@stmt") ?? throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
            bool hasParams = rest.Count > 0;
            var declArg = hasParams ? Take("@params") : null;
            string text = Values.ToText(stmtArg.Value) ?? "";
            string declText = Values.ToText(declArg?.Value);
            var decls = string.IsNullOrWhiteSpace(declText) ? new List<ProcParam>() : new Parser(declText).ParseParamDecls();
            var frame = new Frame { InProc = true, Depth = caller.Depth + 1 };
            foreach (var d in decls) frame.Vars[d.Name] = new Variable { Type = d.Type, Value = d.Default != null ? Eval(d.Default, d.Type) : null };
            int pos = 0;
            var map = new List<(ArgIn, string)>();
            foreach (var a in rest)
            {
                string vn = a.Name;
                if (vn == null)
                {
                    if (pos >= decls.Count) throw new SqlError(8144, "Procedure or function sp_executesql has too many arguments specified.");
                    vn = decls[pos++].Name;
                }
                if (!frame.Vars.TryGetValue(vn, out var v))
                    throw new SqlError(8145, a.Name + " is not a parameter for procedure sp_executesql.");
                if (!a.IsDefault) v.Value = Values.Coerce(a.Value, v.Type);
                map.Add((a, vn));
            }
            var stmts = new Parser(text).ParseBatch();
            bool savedNoCount = NoCount;   // SET options of the statement end with it, as in a procedure
            try { RunList(stmts, frame); }
            finally { NoCount = savedNoCount; }
            foreach (var (a, vn) in map)
                if (a.Output) a.OutValue = frame.Vars[vn].Value;
            return 0;
        }

        string StringArg(List<ArgIn> args, string name, int position)
        {
            var a = args.FirstOrDefault(x => name.Equals(x.Name, StringComparison.OrdinalIgnoreCase));
            if (a == null)
            {
                var positional = args.Where(x => x.Name == null).ToList();
                if (position < positional.Count) a = positional[position];
            }
            return a == null || a.IsDefault ? null : Values.ToText(a.Value);
        }

        // sp_databases: DATABASE_NAME, DATABASE_SIZE (KB), REMARKS — one row per database file.
        void SpDatabases(Frame caller)
        {
            var rows = Server.All().Select(d =>
            {
                long size = new FileInfo(d.Path).Length + (File.Exists(d.Path + "-wal") ? new FileInfo(d.Path + "-wal").Length : 0);
                return new object[] { d.Name, size / 1024, null };
            }).ToList();
            WithFrame(caller, () => SendResult(new[] { "DATABASE_NAME", "DATABASE_SIZE", "REMARKS" },
                new[] { new TypeSpec("nvarchar", 128), TypeSpec.Int, new TypeSpec("varchar", 254) }, rows));
        }

        void WithFrame(Frame f, Action a)
        {
            var saved = _frame;
            _frame = new Frame { InProc = true, Depth = f.Depth + 1 };
            try { a(); } finally { _frame = saved; }
        }

        static string Kb(long bytes) => ((bytes + 1023) / 1024).ToString(CultureInfo.InvariantCulture) + " KB";

        // Bytes of data in a table, estimated from its values, in 8 KB pages.
        long TableBytes(TableInfo t, out long rows)
        {
            using var cmd = Conn.CreateCommand();
            string sum = t.Columns.Count == 0 ? "0" : string.Join(" + ", t.Columns.Select(c => "ifnull(length(CAST(" + Rewriter.Q(c.Name) + " AS BLOB)), 0)"));
            cmd.CommandText = "SELECT count(*), ifnull(sum(" + sum + " + 16), 0) FROM " + Rewriter.Q(t.Name);
            using var r = cmd.ExecuteReader();
            r.Read();
            rows = r.GetInt64(0);
            long bytes = r.GetInt64(1);
            return (bytes + 8191) / 8192 * 8192;
        }

        long IndexCount(TableInfo t)
        {
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'index' AND tbl_name = @t COLLATE NOCASE";
            cmd.Parameters.AddWithValue("@t", t.Name);
            return (long)cmd.ExecuteScalar();
        }

        // sp_spaceused [@objname]: sizes computed from the SQLite data.
        void SpSpaceUsed(List<ArgIn> args, Frame caller)
        {
            string obj = StringArg(args, "@objname", 0);
            if (obj != null)
            {
                obj = Bare(obj);
                var t = Catalog.Find(obj) ?? throw new SqlError(15009, "The object '" + obj + "' does not exist in database '" + Db.Name + "' or is invalid for this operation.");
                long data = TableBytes(t, out long rows);
                // Each index counts as one 8 KB page whenever the table has rows, whatever its
                // size, while SQL Server reports the pages its indexes really occupy.
                long index = rows > 0 ? IndexCount(t) * 8192 : 0;
                // unused is always "0 KB" in this stub, whereas SQL Server reports reserved space
                // that holds no data yet.
                var row = new object[] { t.Name, rows.ToString(CultureInfo.InvariantCulture), Kb(data + index), Kb(data), Kb(index), "0 KB" };
                var vt = new TypeSpec("varchar", 18);
                WithFrame(caller, () => SendResult(new[] { "name", "rows", "reserved", "data", "index_size", "unused" },
                    new[] { new TypeSpec("nvarchar", 128), new TypeSpec("char", 20), vt, vt, vt, vt }, new List<object[]> { row }));
                return;
            }
            long fileBytes = new FileInfo(Db.Path).Length + (File.Exists(Db.Path + "-wal") ? new FileInfo(Db.Path + "-wal").Length : 0);
            long pageBytes;
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "SELECT (SELECT page_count FROM pragma_page_count()) * (SELECT page_size FROM pragma_page_size())";
                pageBytes = (long)cmd.ExecuteScalar();
            }
            long dataBytes = 0;
            foreach (var t in Catalog.Tables.Values) dataBytes += TableBytes(t, out _);
            long reserved = Math.Max(pageBytes, dataBytes);
            string mb(long b) => (b / 1048576.0).ToString("0.00", CultureInfo.InvariantCulture) + " MB";
            var vt2 = new TypeSpec("varchar", 18);
            WithFrame(caller, () =>
            {
                SendResult(new[] { "database_name", "database_size", "unallocated space" },
                    new[] { new TypeSpec("nvarchar", 128), vt2, vt2 },
                    new List<object[]> { new object[] { Db.Name, mb(Math.Max(fileBytes, reserved)), mb(Math.Max(0, fileBytes - reserved)) } });
                // Here unused is again fixed at "0 KB", and index_size is only what is reserved
                // beyond the estimated data, not the index pages SQL Server would count.
                SendResult(new[] { "reserved", "data", "index_size", "unused" }, new[] { vt2, vt2, vt2, vt2 },
                    new List<object[]> { new object[] { Kb(reserved), Kb(dataBytes), Kb(Math.Max(0, reserved - dataBytes)), "0 KB" } });
            });
        }

        // sp_tablecollations_100 N'[dbo].[T]' (asked by SqlBulkCopy): colid, name, tds_collation_100, collation_100.
        void SpTableCollations(List<ArgIn> args, Frame caller)
        {
            string obj = StringArg(args, "@object", 0) ?? "";
            obj = Bare(obj);
            var t = Catalog.Find(obj) ?? throw new SqlError(208, "Invalid object name '" + obj + "'.");
            // Every string column gets the same fixed collation name, whereas SQL Server reports
            // the collation each column was declared with or took from its database.
            var rows = t.Columns.Select((c, i) => new object[] {
                i + 1, c.Name,
                c.Type != null && c.Type.IsString ? TdsConst.Collation : null,
                c.Type != null && c.Type.IsString ? "Korean_Wansung_CI_AS" : null }).ToList();
            WithFrame(caller, () => SendResult(new[] { "colid", "name", "tds_collation_100", "collation_100" },
                new[] { TypeSpec.Int, new TypeSpec("nvarchar", 128), new TypeSpec("varbinary", 5), new TypeSpec("nvarchar", 128) }, rows));
        }

        // The rows of a bulk load message (SqlBulkCopy) after INSERT BULK: COLMETADATA, ROWs, DONE.
        public void BulkLoad(byte[] data)
        {
            string table = PendingBulkTable ?? throw new SqlError(4804, "While reading current row from host, a premature end-of-message was encountered.");
            PendingBulkTable = null;
            var r = new TdsReader(data);
            if (r.Byte() != 0x81) throw SqlError.Unsupported("bulk load without column metadata");
            int n = r.UShort();
            var infos = new TdsTypeInfo[n];
            var names = new string[n];
            for (int i = 0; i < n; i++)
            {
                r.UInt(); r.UShort();                       // user type, flags
                infos[i] = r.TypeInfo();
                if (infos[i].Type is 0x22 or 0x23 or 0x63)   // text/ntext/image carry a table name
                    for (int parts = r.Byte(); parts > 0; parts--) r.UnicodeChars(r.UShort());
                names[i] = r.BVarChar();
            }
            var t = Catalog.Find(table);
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = "INSERT INTO " + Rewriter.Q(t.Name) + " (" + string.Join(", ", names.Select(Rewriter.Q)) + ") VALUES ("
                + string.Join(", ", names.Select((_, i) => "@b" + i)) + ")";
            var ps = names.Select((_, i) => cmd.Parameters.AddWithValue("@b" + i, DBNull.Value)).ToArray();
            Raw("SAVEPOINT standin_bulk");
            long count = 0;
            try
            {
                while (!r.AtEnd)
                {
                    byte tok = r.Byte();
                    if (tok != 0xD1) break;                   // DONE ends the rows
                    for (int i = 0; i < n; i++)
                    {
                        var col = t.Find(names[i]);
                        object v = r.Value(infos[i]);
                        ps[i].Value = Values.ToSqlite(col?.Type != null ? Values.Coerce(v, col.Type) : v);
                    }
                    count += cmd.ExecuteNonQuery();
                }
                Raw("RELEASE standin_bulk");
            }
            catch
            {
                Raw("ROLLBACK TO standin_bulk");
                Raw("RELEASE standin_bulk");
                throw;
            }
            Out.Done(TdsConst.TokDone, TdsConst.DoneCount, 0, count);
        }

        // sp_password [@old =] 'old', [@new =] 'new' [, [@loginame =] 'login']
        void SpPassword(List<ArgIn> args)
        {
            string old = StringArg(args, "@old", 0);
            string nw = StringArg(args, "@new", 1);
            string login = StringArg(args, "@loginame", 2) ?? User;
            string stored = Server.GetPassword(login);
            if (stored != null && old != null && stored != old)
                throw new SqlError(15211, "Old (current) password incorrect for user. The password was not changed.");
            // No permission is checked before another login's password is set, unlike SQL Server,
            // which needs ALTER ANY LOGIN to change a login other than the caller's own.
            Server.SetPassword(login, nw);
        }
    }
}
