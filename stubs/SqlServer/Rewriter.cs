// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Rewrites parsed T-SQL queries, DML and DDL into SQLite SQL, and works out the T-SQL type
// of each result column from the catalog (declared column types) and the expressions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    sealed class OutCol { public string Name; public TypeSpec Type; public string AssignVar; public bool Identity; }

    interface IRewriteHost
    {
        Catalog Catalog { get; }
        TypeSpec VarType(string name);                     // throws when not declared
        object GlobalValue(string name, out TypeSpec type); // @@IDENTITY, @@ROWCOUNT, ...
        object IdentCurrent(string table);                  // decimal or null
        string DatabaseName { get; }
    }

    readonly struct Typed
    {
        public readonly string Sql; public readonly TypeSpec Type;
        public Typed(string sql, TypeSpec type) { Sql = sql; Type = type; }
        public override string ToString() => Sql;
    }

    sealed class Rewriter
    {
        sealed class ScopeTable { public string Alias; public string Table; public List<ColumnInfo> Cols; }
        sealed class Scope { public Scope Parent; public List<ScopeTable> Tables = new(); }

        readonly IRewriteHost _h;
        public readonly HashSet<string> Vars = new();
        public readonly Dictionary<string, object> Extra = new();
        int _n;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public Rewriter(IRewriteHost host) { _h = host; }

        public static string Q(string ident) => "\"" + ident.Replace("\"", "\"\"") + "\"";
        static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        string AddParam(object value)
        {
            string n = "@__p" + _n++;
            Extra[n] = Values.ToSqlite(value);
            return n;
        }

        // ================= queries =================
        public (string Sql, List<OutCol> Cols) EmitQuery(Query q) => EmitQuery(q, null);

        (string Sql, List<OutCol> Cols) EmitQuery(Query q, Scope outer)
        {
            if (q.Cores.Count > 1 && q.Cores.Any(c => c.Top != null)) throw SqlError.Unsupported("TOP inside UNION/EXCEPT/INTERSECT");
            var sb = new StringBuilder();
            List<OutCol> cols = null;
            Scope first = null;
            for (int i = 0; i < q.Cores.Count; i++)
            {
                var (sql, c, scope) = EmitCore(q.Cores[i], outer);
                if (i == 0) { cols = c; first = scope; sb.Append(sql); }
                else
                {
                    // The count check runs only when both select lists are known. A star over a
                    // table with no known columns gives an empty list, so a mismatch then gets
                    // through here, while SQL Server always raises error 205.
                    if (c.Count != cols.Count && cols.Count > 0 && c.Count > 0)
                        throw new SqlError(205, "All queries combined using a UNION, INTERSECT or EXCEPT operator must have an equal number of expressions in their target lists.");
                    for (int j = 0; j < Math.Min(c.Count, cols.Count); j++) if (cols[j].Type == null) cols[j].Type = c[j].Type;
                    sb.Append(' ').Append(q.SetOps[i - 1]).Append(' ').Append(sql);
                }
            }
            if (q.OrderBy.Count > 0)
            {
                sb.Append(" ORDER BY ");
                for (int i = 0; i < q.OrderBy.Count; i++)
                {
                    if (i > 0) sb.Append(", ");
                    var e = q.OrderBy[i].E;
                    string s;
                    if (q.Cores.Count > 1)
                        s = e is ColExpr ce ? Q(ce.Column) : Emit(e, first).Sql;
                    else if (e is ColExpr ce2 && ce2.Qualifier == null && Resolve(first, ce2).Table == null
                             && cols.Any(oc => Eq(oc.Name, ce2.Column)))
                        s = Q(cols.First(oc => Eq(oc.Name, ce2.Column)).Name);
                    else s = Emit(e, first).Sql;
                    sb.Append(s);
                    if (q.OrderBy[i].Desc) sb.Append(" DESC");
                }
            }
            if (q.Cores[0].Top != null)
                sb.Append(" LIMIT ").Append(Emit(q.Cores[0].Top, outer ?? new Scope()).Sql);
            return (sb.ToString(), cols);
        }

        (string, List<OutCol>, Scope) EmitCore(SelectCore core, Scope outer)
        {
            var scope = new Scope { Parent = outer };
            string from = core.From.Count > 0 ? string.Join(", ", core.From.Select(ts => EmitSource(ts, scope, outer))) : null;
            var items = new List<string>();
            var cols = new List<OutCol>();
            bool unknownStar = false;
            foreach (var it in core.Items)
            {
                if (it.E is StarExpr st)
                {
                    var tables = st.Qualifier == null ? scope.Tables
                        : scope.Tables.Where(t => Eq(t.Alias, st.Qualifier) || Eq(t.Table, st.Qualifier)).Take(1).ToList();
                    if (tables.Count == 0)
                    {
                        if (st.Qualifier != null) throw new SqlError(107, "The column prefix '" + st.Qualifier + "' does not match with a table name or alias name used in the query.");
                        throw new SqlError(263, "Must specify table to select from.");
                    }
                    foreach (var t in tables)
                    {
                        if (t.Cols == null) { unknownStar = true; items.Add(Q(t.Alias) + ".*"); continue; }
                        foreach (var c in t.Cols)
                        {
                            items.Add(Q(t.Alias) + "." + Q(c.Name));
                            cols.Add(new OutCol { Name = c.Name, Type = c.Type, Identity = c.Identity });
                        }
                    }
                    continue;
                }
                var e = Emit(it.E, scope);
                string name = it.Alias ?? (it.E is ColExpr ce ? ce.Column : "");
                items.Add(it.Alias != null ? e.Sql + " AS " + Q(it.Alias) : e.Sql);
                cols.Add(new OutCol { Name = name, Type = e.Type, AssignVar = it.AssignVar });
            }
            if (unknownStar) cols = new List<OutCol>(); // names and types come from SQLite then
            var sb = new StringBuilder("SELECT ");
            if (core.Distinct) sb.Append("DISTINCT ");
            sb.Append(string.Join(", ", items));
            if (from != null) sb.Append(" FROM ").Append(from);
            if (core.Where != null) sb.Append(" WHERE ").Append(Emit(core.Where, scope).Sql);
            if (core.GroupBy.Count > 0) sb.Append(" GROUP BY ").Append(string.Join(", ", core.GroupBy.Select(g => Emit(g, scope).Sql)));
            if (core.Having != null) sb.Append(" HAVING ").Append(Emit(core.Having, scope).Sql);
            return (sb.ToString(), cols, scope);
        }

        string EmitSource(TableSource ts, Scope scope, Scope outer)
        {
            switch (ts)
            {
                case TableRef r:
                    {
                        var t = _h.Catalog.Find(r.Name);
                        // sqlite_master is accepted even though it is not in the catalog. SQL
                        // Server has no object by that name and would raise error 208.
                        if (t == null && !Eq(r.Name, "sqlite_master")) throw new SqlError(208, "Invalid object name '" + r.Name + "'.");
                        scope.Tables.Add(new ScopeTable { Alias = r.Alias ?? r.Name, Table = r.Name, Cols = t?.Columns });
                        return Q(t?.Name ?? r.Name) + (r.Alias != null ? " AS " + Q(r.Alias) : "");
                    }
                case DerivedTable d:
                    {
                        var (sql, cols) = EmitQuery(d.Q, outer);
                        scope.Tables.Add(new ScopeTable
                        {
                            Alias = d.Alias,
                            Cols = cols.Count == 0 ? null : cols.Select(c => new ColumnInfo { Name = c.Name, Type = c.Type }).ToList(),
                        });
                        return "(" + sql + ") AS " + Q(d.Alias);
                    }
                case JoinSource j:
                    {
                        string l = EmitSource(j.L, scope, outer);
                        string r = EmitSource(j.R, scope, outer);
                        if (j.Kind == "CROSS") return l + " CROSS JOIN " + r;
                        return l + " " + (j.Kind == "INNER" ? "JOIN" : j.Kind + " JOIN") + " " + r + " ON " + Emit(j.On, scope).Sql;
                    }
            }
            throw SqlError.Unsupported("table source");
        }

        (ScopeTable Table, ColumnInfo Col) Resolve(Scope s, ColExpr c)
        {
            for (var sc = s; sc != null; sc = sc.Parent)
            {
                if (c.Qualifier != null)
                {
                    var t = sc.Tables.FirstOrDefault(x => Eq(x.Alias, c.Qualifier)) ?? sc.Tables.FirstOrDefault(x => Eq(x.Table, c.Qualifier));
                    if (t != null) return (t, t.Cols?.FirstOrDefault(x => Eq(x.Name, c.Column)));
                }
                else
                {
                    // An unqualified name goes to the first table in scope that has the column,
                    // searching inner scopes first. SQL Server instead raises error 209 when two
                    // tables in one scope both have it.
                    foreach (var t in sc.Tables)
                    {
                        var col = t.Cols?.FirstOrDefault(x => Eq(x.Name, c.Column));
                        if (col != null) return (t, col);
                    }
                }
            }
            return (null, null);
        }

        // ================= expressions =================
        public Typed EmitScalar(Expr e) => Emit(e, new Scope());
        public Typed EmitScalarAs(Expr e, TypeSpec target) => EmitAs(e, new Scope(), target);

        // Emits e; a string literal meant for a datetime/uniqueidentifier/bit target is normalized
        // to the stored form (so '2016-1-1' compares right with stored datetimes).
        Typed EmitAs(Expr e, Scope s, TypeSpec target)
        {
            if (target != null && e is LitExpr l && l.Value is string str && (l.Kind == Tk.Str || l.Kind == Tk.NStr))
            {
                if (target.IsDate)
                {
                    var d = Values.Coerce(str, target);
                    return new Typed(Lit(Values.FormatDate((DateTime)d)), target);
                }
                if (target.IsGuid && Guid.TryParse(str.Trim(), out var g)) return new Typed(Lit(g.ToString("D")), target);
                if (target.Name == "bit" && (Eq(str, "true") || Eq(str, "false"))) return new Typed(Eq(str, "true") ? "1" : "0", target);
            }
            return Emit(e, s);
        }

        static bool IsText(TypeSpec t) => t != null && (t.IsString || t.IsGuid);

        static readonly string[] NumericOrder = { "bit", "tinyint", "smallint", "int", "bigint", "smallmoney", "money", "decimal", "real", "float" };
        static TypeSpec Wider(TypeSpec a, TypeSpec b)
        {
            if (a == null) return b;
            if (b == null) return a;
            int ia = Array.IndexOf(NumericOrder, a.Name), ib = Array.IndexOf(NumericOrder, b.Name);
            // Only the position in NumericOrder decides, and the winning type is kept unchanged.
            // On a tie the left type wins, so decimal(5,2) + decimal(10,0) gives decimal(5,2)
            // here, while SQL Server works out a new precision and scale.
            var w = ia >= ib ? a : b;
            if (w.Name == "bit") return TypeSpec.Int;
            if (w.Name == "tinyint" || w.Name == "smallint") return TypeSpec.Int;
            return w;
        }

        Typed Emit(Expr e, Scope s)
        {
            switch (e)
            {
                case LitExpr l: return EmitLiteral(l);
                case VarExpr v:
                    {
                        var t = _h.VarType(v.Name);
                        Vars.Add(v.Name);
                        return new Typed(v.Name, t);
                    }
                case GlobalExpr g:
                    {
                        var val = _h.GlobalValue(g.Name, out var t);
                        return new Typed(AddParam(val), t);
                    }
                case ColExpr c:
                    {
                        var (tbl, col) = Resolve(s, c);
                        string sql = c.Qualifier != null ? Q(c.Qualifier) + "." + Q(c.Column) : Q(c.Column);
                        // A column found in no scope is still emitted, with a null type. No error
                        // 207 is raised here as SQL Server would; any failure is left to SQLite.
                        return new Typed(sql, col?.Type);
                    }
                case StarExpr: throw new SqlError(102, "Incorrect syntax near '*'.");
                case UnaryExpr u:
                    {
                        var x = Emit(u.E, s);
                        return u.Op switch
                        {
                            "NOT" => new Typed("(NOT " + x.Sql + ")", TypeSpec.Bit),
                            "-" => new Typed("(-" + x.Sql + ")", x.Type),
                            "~" => new Typed("(~" + x.Sql + ")", x.Type),
                            _ => x,
                        };
                    }
                case BinExpr b: return EmitBinary(b, s);
                case FuncExpr f: return EmitFunction(f, s);
                case CastExpr c:
                    {
                        var x = Emit(c.E, s);
                        string style = c.Style != null ? Emit(c.Style, s).Sql : "NULL";
                        return new Typed("tsql_cast(" + x.Sql + ", " + Lit(c.Type.ToString()) + ", " + style + ", " + (x.Type != null ? Lit(x.Type.ToString()) : "NULL") + ")", c.Type);
                    }
                case CaseExpr c:
                    {
                        var sb = new StringBuilder("(CASE");
                        Typed op = default;
                        if (c.Operand != null) { op = Emit(c.Operand, s); sb.Append(' ').Append(op.Sql); if (IsText(op.Type)) sb.Append(" COLLATE NOCASE"); }
                        TypeSpec type = null;
                        foreach (var (w, th) in c.Whens)
                        {
                            var wt = c.Operand != null ? EmitAs(w, s, op.Type) : Emit(w, s);
                            var tt = Emit(th, s);
                            // The CASE type is the first known THEN type, or else the ELSE type.
                            // SQL Server picks the highest-precedence type among all results, so
                            // CASE WHEN x THEN 1 ELSE 2.5 END is int here but numeric there.
                            type ??= tt.Type;
                            sb.Append(" WHEN ").Append(wt.Sql).Append(" THEN ").Append(tt.Sql);
                        }
                        if (c.Else != null) { var el = Emit(c.Else, s); type ??= el.Type; sb.Append(" ELSE ").Append(el.Sql); }
                        sb.Append(" END)");
                        return new Typed(sb.ToString(), type);
                    }
                case SubqueryExpr sq:
                    {
                        var (sql, cols) = EmitQuery(sq.Q, s);
                        return new Typed("(" + sql + ")", cols.Count > 0 ? cols[0].Type : null);
                    }
                case ExistsExpr ex:
                    {
                        var (sql, _) = EmitQuery(ex.Q, s);
                        return new Typed("EXISTS (" + sql + ")", TypeSpec.Bit);
                    }
                case InExpr ie:
                    {
                        var x = Emit(ie.E, s);
                        string lhs = x.Sql + (IsText(x.Type) && !(ie.E is ColExpr) ? " COLLATE NOCASE" : "");
                        string rhs;
                        if (ie.Q != null) rhs = EmitQuery(ie.Q, s).Sql;
                        else rhs = string.Join(", ", ie.List.Select(item => EmitAs(item, s, x.Type).Sql));
                        return new Typed("(" + lhs + (ie.Not ? " NOT IN (" : " IN (") + rhs + "))", TypeSpec.Bit);
                    }
                case BetweenExpr be:
                    {
                        var x = Emit(be.E, s);
                        var lo = EmitAs(be.Lo, s, x.Type);
                        var hi = EmitAs(be.Hi, s, x.Type);
                        string coll = IsText(x.Type) ? " COLLATE NOCASE" : "";
                        return new Typed("(" + x.Sql + coll + (be.Not ? " NOT BETWEEN " : " BETWEEN ") + lo.Sql + " AND " + hi.Sql + ")", TypeSpec.Bit);
                    }
                case LikeExpr le:
                    {
                        var x = Emit(le.E, s);
                        var p = Emit(le.Pattern, s);
                        if (le.Escape != null)
                            return new Typed("(" + x.Sql + (le.Not ? " NOT LIKE " : " LIKE ") + p.Sql + " ESCAPE " + Emit(le.Escape, s).Sql + ")", TypeSpec.Bit);
                        if (le.Pattern is LitExpr pl && pl.Value is string ps && ps.Contains('['))
                            return new Typed("(" + (le.Not ? "NOT " : "") + "tsql_like(" + x.Sql + ", " + p.Sql + "))", TypeSpec.Bit);
                        return new Typed("(" + x.Sql + (le.Not ? " NOT LIKE " : " LIKE ") + p.Sql + ")", TypeSpec.Bit);
                    }
                case IsNullExpr n:
                    {
                        var x = Emit(n.E, s);
                        return new Typed("(" + x.Sql + (n.Not ? " IS NOT NULL)" : " IS NULL)"), TypeSpec.Bit);
                    }
                case WordExpr w: return new Typed(Q(w.Word), null);
            }
            throw SqlError.Unsupported("expression " + e.GetType().Name);
        }

        Typed EmitLiteral(LitExpr l)
        {
            if (l.Value == null) return new Typed("NULL", null);
            switch (l.Kind)
            {
                case Tk.Str: { var s = (string)l.Value; return new Typed(Lit(s), new TypeSpec("varchar", Math.Max(1, s.Length))); }
                case Tk.NStr: { var s = (string)l.Value; return new Typed(Lit(s), new TypeSpec("nvarchar", Math.Max(1, s.Length))); }
                case Tk.Int:
                    {
                        long v = (long)l.Value;
                        return new Typed(v.ToString(Inv), v >= int.MinValue && v <= int.MaxValue ? TypeSpec.Int : new TypeSpec("decimal", 0, 19, 0));
                    }
                case Tk.Dec:
                    {
                        var d = (decimal)l.Value;
                        int scale = (decimal.GetBits(d)[3] >> 16) & 0xFF;
                        return new Typed(d.ToString(Inv), new TypeSpec("decimal", 0, Math.Max(scale + 1, Math.Min(38, d.ToString(Inv).Replace("-", "").Replace(".", "").Length)), scale));
                    }
                case Tk.Float: return new Typed(((double)l.Value).ToString("R", Inv), TypeSpec.Float);
                case Tk.Binary: return new Typed("X'" + Convert.ToHexString((byte[])l.Value) + "'", new TypeSpec("varbinary", Math.Max(1, ((byte[])l.Value).Length)));
            }
            throw SqlError.Unsupported("literal");
        }

        Typed EmitBinary(BinExpr b, Scope s)
        {
            switch (b.Op)
            {
                case "AND":
                case "OR":
                    return new Typed("(" + Emit(b.L, s).Sql + " " + b.Op + " " + Emit(b.R, s).Sql + ")", TypeSpec.Bit);
                case "=": case "<>": case "<": case ">": case "<=": case ">=":
                    {
                        var l = Emit(b.L, s);
                        var r = EmitAs(b.R, s, l.Type);
                        if (b.L is LitExpr) l = EmitAs(b.L, s, r.Type);
                        string coll = IsText(l.Type) || IsText(r.Type) ? " COLLATE NOCASE" : "";
                        return new Typed("(" + l.Sql + " " + b.Op + " " + r.Sql + coll + ")", TypeSpec.Bit);
                    }
                case "+":
                    {
                        var l = Emit(b.L, s);
                        var r = Emit(b.R, s);
                        bool ls = l.Type != null && l.Type.IsString, rs = r.Type != null && r.Type.IsString;
                        bool ln = l.Type != null && l.Type.IsNumeric, rn = r.Type != null && r.Type.IsNumeric;
                        if ((ls && !rn) || (rs && !ln))
                        {
                            var t = ls ? l.Type : r.Type;
                            bool unicode = (l.Type?.Name is "nvarchar" or "nchar" or "ntext") || (r.Type?.Name is "nvarchar" or "nchar" or "ntext");
                            // A concatenation is typed varchar(max) or nvarchar(max) whatever its
                            // inputs. SQL Server adds the input lengths, so varchar(10) +
                            // varchar(5) is varchar(15) there.
                            return new Typed("(" + l.Sql + " || " + r.Sql + ")", new TypeSpec(unicode ? "nvarchar" : "varchar", -1));
                        }
                        if (ln && rn) return new Typed("(" + l.Sql + " + " + r.Sql + ")", Wider(l.Type, r.Type));
                        if (l.Type != null && l.Type.IsDate && rn) return new Typed("tsql_dateadd('day', " + r.Sql + ", " + l.Sql + ")", l.Type);
                        if (ls || rs) return new Typed("(" + l.Sql + " + " + r.Sql + ")", ln ? l.Type : r.Type);
                        return new Typed("tsql_add(" + l.Sql + ", " + r.Sql + ")", l.Type ?? r.Type);
                    }
                case "-": case "*": case "/": case "%":
                    {
                        var l = Emit(b.L, s);
                        var r = Emit(b.R, s);
                        if (b.Op == "-" && l.Type != null && l.Type.IsDate && r.Type != null && r.Type.IsNumeric)
                            return new Typed("tsql_dateadd('day', -(" + r.Sql + "), " + l.Sql + ")", l.Type);
                        var t = Wider(l.Type, r.Type);
                        // Division whose wider type is not an integer goes through REAL, so
                        // decimal and money quotients pick up floating-point rounding. SQL Server
                        // divides decimals exactly at a computed scale.
                        if (b.Op == "/" && t != null && !t.IsInteger)
                            return new Typed("(CAST(" + l.Sql + " AS REAL) / " + r.Sql + ")", t);
                        return new Typed("(" + l.Sql + " " + b.Op + " " + r.Sql + ")", t);
                    }
                case "&": case "|":
                    {
                        var l = Emit(b.L, s); var r = Emit(b.R, s);
                        return new Typed("(" + l.Sql + " " + b.Op + " " + r.Sql + ")", Wider(l.Type, r.Type));
                    }
                case "^":
                    {
                        var l = Emit(b.L, s); var r = Emit(b.R, s);
                        return new Typed("((" + l.Sql + " | " + r.Sql + ") - (" + l.Sql + " & " + r.Sql + "))", Wider(l.Type, r.Type));
                    }
            }
            throw SqlError.Unsupported("operator " + b.Op);
        }

        void Args(FuncExpr f, int min, int max)
        {
            if (f.Args.Count < min || f.Args.Count > max || f.Star)
                throw new SqlError(174, "The " + f.Name.ToLowerInvariant() + " function requires " + (min == max ? min.ToString() : min + " to " + max) + " argument(s).");
        }

        Typed EmitFunction(FuncExpr f, Scope s)
        {
            string n = f.Name;
            List<Typed> A() => f.Args.Select(a => Emit(a, s)).ToList();
            string J(List<Typed> a) => string.Join(", ", a.Select(x => x.Sql));
            string Part(Expr e) => e is WordExpr w ? Lit(w.Word) : throw new SqlError(1023, "Invalid parameter 1 specified for " + n.ToLowerInvariant() + ".");
            switch (n)
            {
                case "COUNT":
                case "COUNT_BIG":
                    {
                        var t = n == "COUNT" ? TypeSpec.Int : TypeSpec.BigInt;
                        if (f.Star) return new Typed("count(*)", t);
                        Args(f, 1, 1);
                        return new Typed("count(" + (f.Distinct ? "DISTINCT " : "") + Emit(f.Args[0], s).Sql + ")", t);
                    }
                case "SUM":
                case "AVG":
                case "MIN":
                case "MAX":
                    {
                        Args(f, 1, 1);
                        var x = Emit(f.Args[0], s);
                        var t = x.Type;
                        if (n == "SUM" || n == "AVG")
                        {
                            // A bit operand is accepted for SUM and AVG and typed int. SQL Server
                            // rejects bit for these aggregates with error 8117.
                            if (t != null && (t.Name is "tinyint" or "smallint" or "int" or "bit")) t = TypeSpec.Int;
                            else if (t != null && t.Name == "decimal") t = new TypeSpec("decimal", 0, 38, t.Scale);
                            else if (t != null && t.Name == "real") t = TypeSpec.Float;
                        }
                        string sql = n.ToLowerInvariant() + "(" + (f.Distinct ? "DISTINCT " : "") + x.Sql + ")";
                        if (n == "AVG" && t != null && t.IsInteger) sql = "CAST(" + sql + " AS INTEGER)";
                        return new Typed(sql, t);
                    }
                case "ISNULL":
                    {
                        Args(f, 2, 2);
                        var a = Emit(f.Args[0], s);
                        var b = EmitAs(f.Args[1], s, a.Type);
                        return new Typed("ifnull(" + a.Sql + ", " + b.Sql + ")", a.Type ?? b.Type);
                    }
                case "COALESCE":
                    {
                        if (f.Args.Count < 2) Args(f, 2, 2);
                        var a = A();
                        // The type is the first known argument type. SQL Server uses the
                        // highest-precedence argument type, so COALESCE(int_col, 1.5) is numeric
                        // there and int here.
                        return new Typed("coalesce(" + J(a) + ")", a.Select(x => x.Type).FirstOrDefault(t => t != null));
                    }
                case "NULLIF":
                    {
                        Args(f, 2, 2);
                        var a = Emit(f.Args[0], s);
                        var b = EmitAs(f.Args[1], s, a.Type);
                        return new Typed("nullif(" + a.Sql + ", " + b.Sql + ")", a.Type);
                    }
                case "GETDATE": Args(f, 0, 0); return new Typed("tsql_getdate()", TypeSpec.DateTime);
                case "GETUTCDATE": Args(f, 0, 0); return new Typed("tsql_getutcdate()", TypeSpec.DateTime);
                case "NEWID": Args(f, 0, 0); return new Typed("tsql_newid()", TypeSpec.Guid);
                case "OBJECT_ID": Args(f, 1, 1); return new Typed("tsql_object_id(" + J(A()) + ")", TypeSpec.Int);
                case "DATEDIFF":
                    {
                        Args(f, 3, 3);
                        var a = EmitAs(f.Args[1], s, TypeSpec.DateTime); var b = EmitAs(f.Args[2], s, TypeSpec.DateTime);
                        return new Typed("tsql_datediff(" + Part(f.Args[0]) + ", " + a.Sql + ", " + b.Sql + ")", TypeSpec.Int);
                    }
                case "DATEADD":
                    {
                        Args(f, 3, 3);
                        var k = Emit(f.Args[1], s); var d = EmitAs(f.Args[2], s, TypeSpec.DateTime);
                        return new Typed("tsql_dateadd(" + Part(f.Args[0]) + ", " + k.Sql + ", " + d.Sql + ")", d.Type != null && d.Type.IsDate ? d.Type : TypeSpec.DateTime);
                    }
                case "DATEPART":
                    {
                        Args(f, 2, 2);
                        return new Typed("tsql_datepart(" + Part(f.Args[0]) + ", " + EmitAs(f.Args[1], s, TypeSpec.DateTime).Sql + ")", TypeSpec.Int);
                    }
                case "YEAR":
                case "MONTH":
                case "DAY":
                    Args(f, 1, 1);
                    return new Typed("tsql_datepart('" + n.ToLowerInvariant() + "', " + EmitAs(f.Args[0], s, TypeSpec.DateTime).Sql + ")", TypeSpec.Int);
                case "LEN": Args(f, 1, 1); return new Typed("tsql_len(" + J(A()) + ")", TypeSpec.Int);
                case "DATALENGTH": Args(f, 1, 1); return new Typed("tsql_datalength(" + J(A()) + ")", TypeSpec.Int);
                case "CHARINDEX": Args(f, 2, 3); return new Typed("tsql_charindex(" + J(A()) + ")", TypeSpec.Int);
                case "PATINDEX": Args(f, 2, 2); return new Typed("tsql_patindex(" + J(A()) + ")", TypeSpec.Int);
                case "SUBSTRING":
                    {
                        Args(f, 3, 3);
                        var a = A();
                        return new Typed("substr(" + J(a) + ")", a[0].Type != null && (a[0].Type.IsString || a[0].Type.IsBinary) ? a[0].Type : TypeSpec.NVarChar);
                    }
                case "LEFT":
                case "RIGHT":
                    {
                        Args(f, 2, 2);
                        var a = A();
                        return new Typed("tsql_" + n.ToLowerInvariant() + "(" + J(a) + ")", a[0].Type != null && a[0].Type.IsString ? a[0].Type : TypeSpec.NVarChar);
                    }
                case "LOWER":
                case "UPPER":
                case "LTRIM":
                case "RTRIM":
                    {
                        Args(f, 1, 1);
                        var a = A();
                        string fn = n is "LOWER" or "UPPER" ? "tsql_" + n.ToLowerInvariant() : n.ToLowerInvariant();
                        return new Typed(fn + "(" + a[0].Sql + ")", a[0].Type != null && a[0].Type.IsString ? a[0].Type : TypeSpec.NVarChar);
                    }
                case "REPLACE":
                    {
                        Args(f, 3, 3);
                        var a = A();
                        return new Typed("replace(" + J(a) + ")", a[0].Type != null && a[0].Type.IsString ? new TypeSpec(a[0].Type.Name, -1) : TypeSpec.NVarCharMax);
                    }
                case "CHAR":
                case "NCHAR": Args(f, 1, 1); return new Typed("char(" + J(A()) + ")", new TypeSpec(n == "CHAR" ? "char" : "nchar", 1));
                case "ABS":
                case "FLOOR":
                case "CEILING":
                case "SIGN":
                    {
                        Args(f, 1, 1);
                        var a = A();
                        string fn = n == "CEILING" ? "ceil" : n.ToLowerInvariant();
                        string sql = fn + "(" + a[0].Sql + ")";
                        if ((n == "FLOOR" || n == "CEILING") && a[0].Type != null && !(a[0].Type.Name is "float" or "real")) sql = "CAST(" + sql + " AS INTEGER)";
                        return new Typed(sql, a[0].Type);
                    }
                case "ROUND":
                    {
                        // ROUND takes exactly two arguments here. SQL Server also accepts a third,
                        // which truncates instead of rounding when it is not 0.
                        Args(f, 2, 2);
                        var a = A();
                        string sql = "round(" + J(a) + ")";
                        if (a[0].Type != null && a[0].Type.IsInteger) sql = "CAST(" + sql + " AS INTEGER)";
                        return new Typed(sql, a[0].Type);
                    }
                case "IDENT_CURRENT":
                    {
                        Args(f, 1, 1);
                        // Only a string literal is accepted, whereas SQL Server evaluates any
                        // expression. A schema prefix and brackets are then dropped, so 'dbo.[T]'
                        // looks up T.
                        if (!(f.Args[0] is LitExpr tl && tl.Value is string tn)) throw SqlError.Unsupported("IDENT_CURRENT with a non-literal argument");
                        int dot = tn.LastIndexOf('.');
                        if (dot >= 0) tn = tn.Substring(dot + 1);
                        tn = tn.Trim('[', ']');
                        return new Typed(AddParam(_h.IdentCurrent(tn)), TypeSpec.Identity);
                    }
                case "SCOPE_IDENTITY":
                    {
                        Args(f, 0, 0);
                        return new Typed(AddParam(_h.GlobalValue("SCOPE_IDENTITY", out var t)), t);
                    }
                case "FULLTEXTSERVICEPROPERTY":
                    Args(f, 1, 1);
                    // Gives 0 for every property name without looking at the argument. SQL
                    // Server's answer depends on the property asked for.
                    return new Typed("0", TypeSpec.Int); // there is no full-text service
                case "DB_NAME":
                    Args(f, 0, 0);
                    // DB_NAME takes no argument here. SQL Server also accepts a database id.
                    return new Typed(AddParam(_h.DatabaseName), new TypeSpec("nvarchar", 128));
                case "TEXTPTR":
                    {
                        Args(f, 1, 1);
                        if (!(f.Args[0] is ColExpr c)) throw new SqlError(102, "TEXTPTR takes a column.");
                        var (tbl, col) = Resolve(s, c);
                        if (tbl == null || col == null) throw new SqlError(207, "Invalid column name '" + c.Column + "'.");
                        return new Typed("tsql_textptr(" + Q(tbl.Alias) + ".rowid)", new TypeSpec("varbinary", 16));
                    }
            }
            throw SqlError.Unsupported("function " + n);
        }

        // ================= DML =================
        public string EmitInsert(InsertStmt s, out TableInfo table)
        {
            var t = _h.Catalog.Find(s.Table) ?? throw new SqlError(208, "Invalid object name '" + s.Table + "'.");
            table = t;
            if (s.DefaultValues) return "INSERT INTO " + Q(t.Name) + " DEFAULT VALUES";
            var cols = (s.Columns ?? t.Columns.Where(c => !c.Identity).Select(c => c.Name).ToList())
                .Select(n => t.Find(n) ?? throw new SqlError(207, "Invalid column name '" + n + "'.")).ToList();
            var sb = new StringBuilder("INSERT INTO ").Append(Q(t.Name)).Append(" (").Append(string.Join(", ", cols.Select(c => Q(c.Name)))).Append(") ");
            if (s.Rows != null)
            {
                sb.Append("VALUES ");
                for (int i = 0; i < s.Rows.Count; i++)
                {
                    var row = s.Rows[i];
                    if (row.Count != cols.Count)
                        throw new SqlError(row.Count > cols.Count ? 110 : 109, row.Count > cols.Count
                            ? "There are fewer columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement."
                            : "There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                    if (i > 0) sb.Append(", ");
                    sb.Append('(').Append(string.Join(", ", row.Select((e, k) => EmitAs(e, new Scope(), cols[k].Type).Sql))).Append(')');
                }
            }
            else
            {
                var (sql, qc) = EmitQuery(s.Select, null);
                if (qc.Count > 0 && qc.Count != cols.Count)
                    throw new SqlError(121, "The select list for the INSERT statement contains " + (qc.Count > cols.Count ? "more" : "fewer") + " items than the insert list. The number of SELECT values must match the number of INSERT columns.");
                sb.Append(sql);
            }
            return sb.ToString();
        }

        // Flattens FROM a, b JOIN c ON x into sources and join conditions (inner joins only).
        static void Flatten(TableSource ts, List<TableSource> list, List<Expr> conds)
        {
            if (ts is JoinSource j)
            {
                // Only inner and cross joins can be flattened here. SQL Server also allows outer
                // joins in UPDATE ... FROM and DELETE ... FROM.
                if (j.Kind != "INNER" && j.Kind != "CROSS") throw SqlError.Unsupported(j.Kind + " JOIN in UPDATE/DELETE ... FROM");
                Flatten(j.L, list, conds);
                Flatten(j.R, list, conds);
                if (j.On != null) conds.Add(j.On);
            }
            else list.Add(ts);
        }

        static TableRef FindTarget(List<TableSource> list, string target) =>
            list.OfType<TableRef>().FirstOrDefault(r => Eq(r.Alias, target)) ?? list.OfType<TableRef>().FirstOrDefault(r => r.Alias == null && Eq(r.Name, target));

        public string EmitUpdate(UpdateStmt s)
        {
            // UPDATE TOP is rejected, as is DELETE TOP below, though SQL Server supports both.
            if (s.Top != null) throw SqlError.Unsupported("UPDATE TOP");
            var scope = new Scope();
            var others = new List<TableSource>();
            var conds = new List<Expr>();
            string tableName = s.Target, alias = null;
            foreach (var ts in s.From) Flatten(ts, others, conds);
            var tr = FindTarget(others, s.Target);
            if (tr != null) { others.Remove(tr); tableName = tr.Name; alias = tr.Alias; }
            var t = _h.Catalog.Find(tableName) ?? throw new SqlError(208, "Invalid object name '" + tableName + "'.");
            scope.Tables.Add(new ScopeTable { Alias = alias ?? t.Name, Table = t.Name, Cols = t.Columns });
            string from = others.Count > 0 ? string.Join(", ", others.Select(o => EmitSource(o, scope, null))) : null;
            var sb = new StringBuilder("UPDATE ").Append(Q(t.Name));
            if (alias != null) sb.Append(" AS ").Append(Q(alias));
            sb.Append(" SET ");
            for (int i = 0; i < s.Sets.Count; i++)
            {
                var c = s.Sets[i];
                // Assigning a variable in the SET list of an UPDATE is rejected. SQL Server allows
                // it.
                if (c.Var != null) throw SqlError.Unsupported("SET @variable inside UPDATE");
                var col = t.Find(c.Column) ?? throw new SqlError(207, "Invalid column name '" + c.Column + "'.");
                if (i > 0) sb.Append(", ");
                sb.Append(Q(col.Name)).Append(" = ").Append(EmitAs(c.E, scope, col.Type).Sql);
            }
            if (from != null) sb.Append(" FROM ").Append(from);
            var where = new List<string>();
            foreach (var e in conds) where.Add(Emit(e, scope).Sql);
            if (s.Where != null) where.Add(Emit(s.Where, scope).Sql);
            if (where.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", where));
            return sb.ToString();
        }

        public string EmitDelete(DeleteStmt s)
        {
            if (s.Top != null) throw SqlError.Unsupported("DELETE TOP");
            if (s.From.Count == 0)
            {
                var t = _h.Catalog.Find(s.Target) ?? throw new SqlError(208, "Invalid object name '" + s.Target + "'.");
                var scope = new Scope();
                scope.Tables.Add(new ScopeTable { Alias = t.Name, Table = t.Name, Cols = t.Columns });
                return "DELETE FROM " + Q(t.Name) + (s.Where != null ? " WHERE " + Emit(s.Where, scope).Sql : "");
            }
            var list = new List<TableSource>();
            var conds = new List<Expr>();
            foreach (var ts in s.From) Flatten(ts, list, conds);
            var tr = FindTarget(list, s.Target) ?? throw SqlError.Unsupported("DELETE ... FROM whose target is not in the FROM list");
            var tt = _h.Catalog.Find(tr.Name) ?? throw new SqlError(208, "Invalid object name '" + tr.Name + "'.");
            var sc = new Scope();
            string from = string.Join(", ", list.Select(o => EmitSource(o, sc, null)));
            var where = conds.Select(e => Emit(e, sc).Sql).ToList();
            if (s.Where != null) where.Add(Emit(s.Where, sc).Sql);
            return "DELETE FROM " + Q(tt.Name) + " WHERE rowid IN (SELECT " + Q(tr.Alias ?? tr.Name) + ".rowid FROM " + from
                + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "") + ")";
        }

        // ================= DDL =================
        public string EmitCreateTable(CreateTableStmt s, out ColumnDef identity)
        {
            identity = null;
            foreach (var c in s.Columns.Where(c => c.Identity))
            {
                if (identity != null) throw new SqlError(2744, "Multiple identity columns specified for table '" + s.Name + "'. Only one identity column per table is allowed.");
                if (!c.Type.IsInteger && !(c.Type.Name == "decimal" && c.Type.Scale == 0))
                    throw new SqlError(2749, "Identity column '" + c.Name + "' must be of data type int, bigint, smallint, tinyint, or decimal or numeric with a scale of 0.");
                // Only an increment of 1 is accepted. SQL Server allows any nonzero increment.
                if (c.Increment != 1) throw SqlError.Unsupported("IDENTITY increment other than 1");
                identity = c;
            }
            var pk = s.PrimaryKey;
            var inlinePk = s.Columns.Where(c => c.PrimaryKey).ToList();
            if (inlinePk.Count > 1 || (inlinePk.Count == 1 && pk != null))
                throw new SqlError(8110, "Cannot add multiple PRIMARY KEY constraints to table '" + s.Name + "'.");
            if (inlinePk.Count == 1) pk = new List<string> { inlinePk[0].Name };
            var defs = new List<string>();
            foreach (var c in s.Columns)
            {
                var sb = new StringBuilder(Q(c.Name)).Append(' ');
                // The identity column always becomes the SQLite INTEGER PRIMARY KEY, so it is the
                // table's key even when none was declared, while in SQL Server an identity column
                // needs no key. A separately declared primary key is then kept only as a UNIQUE
                // constraint.
                if (c == identity) sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT");
                else
                {
                    sb.Append(c.Type.SqliteDecl());
                    // Text and uniqueidentifier columns compare case-insensitively through NOCASE,
                    // which folds only ASCII letters. SQL Server instead follows the column or
                    // database collation.
                    if (IsText(c.Type)) sb.Append(" COLLATE NOCASE");
                    bool inPk = pk != null && pk.Any(p => Eq(p, c.Name));
                    if (c.NotNull || inPk) sb.Append(" NOT NULL");
                    if (c.Default != null) sb.Append(" DEFAULT (").Append(EmitAs(c.Default, new Scope(), c.Type).Sql).Append(')');
                    if (c.Unique) sb.Append(" UNIQUE");
                }
                defs.Add(sb.ToString());
            }
            if (pk != null && !(identity != null && pk.Count == 1 && Eq(pk[0], identity.Name)))
            {
                foreach (var p in pk)
                    if (!s.Columns.Any(c => Eq(c.Name, p))) throw new SqlError(1911, "Column name '" + p + "' does not exist in the target table or view.");
                defs.Add((identity != null ? "UNIQUE (" : "PRIMARY KEY (") + string.Join(", ", pk.Select(Q)) + ")");
            }
            foreach (var u in s.Uniques) defs.Add("UNIQUE (" + string.Join(", ", u.Select(Q)) + ")");
            return "CREATE TABLE " + Q(s.Name) + " (" + string.Join(", ", defs) + ")";
        }

        public string EmitCreateView(CreateViewStmt s)
        {
            var (sql, cols) = EmitQuery(s.Q);
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in cols)
                if (string.IsNullOrEmpty(c.Name) || !names.Add(c.Name))
                    throw new SqlError(4511, "Create View or Function failed because no column name was specified for column " + (cols.IndexOf(c) + 1) + " (or the name is duplicated).");
            return "CREATE VIEW " + Q(s.Name) + " AS " + sql;
        }

        /// <summary>
        /// The table name is prefixed because SQLite index names share one namespace per database,
        /// while SQL Server needs an index name to be unique only within its table. For example,
        /// table Orders and index IX_Date give orders$IX_Date.
        /// </summary>
        public static string IndexName(string table, string index) => table.ToLowerInvariant() + "$" + index;

        public string EmitCreateIndex(CreateIndexStmt s)
        {
            var t = _h.Catalog.Find(s.Table) ?? throw new SqlError(1088, "Cannot find the object \"" + s.Table + "\" because it does not exist or you do not have permissions.");
            foreach (var (c, _) in s.Columns)
                if (t.Find(c) == null) throw new SqlError(1911, "Column name '" + c + "' does not exist in the target table or view.");
            return "CREATE " + (s.Unique ? "UNIQUE " : "") + "INDEX " + Q(IndexName(t.Name, s.Name)) + " ON " + Q(t.Name) + " ("
                + string.Join(", ", s.Columns.Select(c => Q(t.Find(c.Col).Name) + (c.Desc ? " DESC" : ""))) + ")";
        }
    }
}
