// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Recursive-descent parser for the T-SQL subset the project sends: statements, control flow,
// DDL for tables/indexes/views/procedures, and queries. Anything else is a syntax error or an
// "unsupported" error naming the construct.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SqlServerStandIn
{
    sealed class Parser
    {
        readonly List<Token> _t;
        readonly string _src;
        int _p;

        static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","FROM","WHERE","GROUP","ORDER","HAVING","UNION","ALL","EXCEPT","INTERSECT","INSERT","UPDATE",
            "DELETE","INTO","VALUES","SET","IF","ELSE","BEGIN","END","WHILE","RETURN","DECLARE","EXEC","EXECUTE",
            "AND","OR","NOT","NULL","IS","IN","LIKE","BETWEEN","EXISTS","CASE","WHEN","THEN","AS","ON","JOIN",
            "INNER","LEFT","RIGHT","FULL","OUTER","CROSS","DISTINCT","TOP","BY","ASC","DESC","CREATE","DROP",
            "ALTER","TABLE","PROCEDURE","PROC","INDEX","USE","COMMIT","ROLLBACK","TRAN","TRANSACTION","PRINT",
            "RAISERROR","BREAK","CONTINUE","GOTO","UPDATETEXT","TRUNCATE","WITH","OPTION","FOR","PRIMARY","KEY",
            "DEFAULT","CONSTRAINT","COLLATE","ESCAPE","GO","UNIQUE","CLUSTERED","NONCLUSTERED","SAVE","FETCH",
            "OPEN","CLOSE","DEALLOCATE","CURSOR","WAITFOR","REFERENCES","FOREIGN","CHECK","IDENTITY","APPLY","OVER" };

        public Parser(string src) { _src = src; _t = Lexer.Tokenize(src); }

        Token Peek(int k = 0) => _t[Math.Min(_p + k, _t.Count - 1)];
        Token Next() => _t[Math.Min(_p++, _t.Count - 1)];
        bool AtEnd => Peek().Kind == Tk.End;
        bool Is(string kw, int k = 0) => Peek(k).Is(kw);
        bool IsOp(string op, int k = 0) => Peek(k).IsOp(op);
        bool Accept(string kw) { if (Is(kw)) { _p++; return true; } return false; }
        bool AcceptOp(string op) { if (IsOp(op)) { _p++; return true; } return false; }
        void Expect(string kw) { if (!Accept(kw)) throw Syntax(); }
        void ExpectOp(string op) { if (!AcceptOp(op)) throw Syntax(); }
        /// <summary>
        /// The token's line goes into the message text itself; SQL Server keeps the message to the
        /// token and reports the line number as a separate field of the error.
        /// </summary>
        SqlError Syntax() => new SqlError(102, "Incorrect syntax near '" + Peek() + "'" + (AtEnd ? "" : " (line " + Peek().Line + ")") + ".");

        bool IsNameToken(Token t) => t.Kind == Tk.QuotedIdent || (t.Kind == Tk.Ident && !Reserved.Contains(t.Text));

        string Name()
        {
            var t = Peek();
            if (t.Kind == Tk.QuotedIdent || t.Kind == Tk.Ident) { _p++; return t.Text; }
            throw Syntax();
        }

        // Multi-part object name ([db].[dbo].[T], dbo.T, T, master..sp_x); returns the last part.
        string ObjectName()
        {
            while (IsOp(".")) _p++;   // ..sp_x (current database)
            string n = Name();
            while (IsOp("."))
            {
                _p++;
                if (IsOp(".")) continue;
                n = Name();
            }
            // Database and schema parts are dropped, so [otherdb].dbo.T and x.T both come back as
            // the bare name T, whereas SQL Server resolves each part of the name.
            return n;
        }

        // ================= batches and statements =================
        public List<Stmt> ParseBatch()
        {
            var list = new List<Stmt>();
            // A procedure called without EXEC as the first statement of a batch.
            while (AcceptOp(";")) { }
            if (Peek().Kind == Tk.QuotedIdent || (Peek().Kind == Tk.Ident && !Reserved.Contains(Peek().Text)))
            {
                var ex = new ExecStmt { Line = Peek().Line };
                ParseExecBody(ex);
                list.Add(ex);
            }
            while (true)
            {
                while (AcceptOp(";")) { }
                if (AtEnd) break;
                list.Add(ParseStatement());
            }
            return list;
        }

        public Stmt ParseStatement()
        {
            while (AcceptOp(";")) { }
            var t = Peek();
            int line = t.Line;
            Stmt s = ParseStatementInner();
            s.Line = line;
            return s;
        }

        Stmt ParseStatementInner()
        {
            var t = Peek();
            if (t.IsOp("(") && (Is("SELECT", 1) || IsOp("(", 1))) return new SelectStmt { Q = ParseQuery() };
            if (t.Kind != Tk.Ident) throw Syntax();
            switch (t.Text.ToUpperInvariant())
            {
                case "SELECT": return new SelectStmt { Q = ParseQuery() };
                case "INSERT": return ParseInsert();
                case "UPDATE": return ParseUpdate();
                case "DELETE": return ParseDelete();
                case "IF":
                    {
                        _p++;
                        var s = new IfStmt { Cond = ParseExpr() };
                        s.Then = ParseStatement();
                        while (AcceptOp(";")) { }
                        if (Accept("ELSE")) s.Else = ParseStatement();
                        return s;
                    }
                case "WHILE":
                    {
                        _p++;
                        var s = new WhileStmt { Cond = ParseExpr() };
                        s.Body = ParseStatement();
                        return s;
                    }
                case "BREAK": _p++; return new BreakStmt();
                case "CONTINUE": _p++; return new ContinueStmt();
                case "BEGIN":
                    {
                        _p++;
                        if (Accept("TRAN") || Accept("TRANSACTION"))
                        {
                            SkipTranName();
                            return new TranStmt { Kind = "BEGIN" };
                        }
                        if (Is("TRY") || Is("CATCH") || Is("DISTRIBUTED")) throw SqlError.Unsupported("BEGIN " + Peek().Text.ToUpperInvariant());
                        var b = new BlockStmt();
                        while (true)
                        {
                            while (AcceptOp(";")) { }
                            if (Accept("END")) break;
                            if (AtEnd) throw Syntax();
                            b.Body.Add(ParseStatement());
                        }
                        return b;
                    }
                case "COMMIT":
                case "ROLLBACK":
                    {
                        _p++;
                        if (!Accept("TRAN") && !Accept("TRANSACTION")) Accept("WORK");
                        SkipTranName();
                        return new TranStmt { Kind = t.Text.ToUpperInvariant() };
                    }
                case "DECLARE": return ParseDeclare();
                case "SET": return ParseSet();
                case "RETURN":
                    {
                        _p++;
                        var s = new ReturnStmt();
                        if (StartsExpression()) s.E = ParseExpr();
                        return s;
                    }
                case "EXEC":
                case "EXECUTE":
                    {
                        _p++;
                        var s = new ExecStmt();
                        if (IsOp("("))
                        {
                            _p++;
                            s.Dynamic = ParseExpr();
                            ExpectOp(")");
                            return s;
                        }
                        ParseExecBody(s);
                        return s;
                    }
                case "CREATE": return ParseCreate();
                case "ALTER": return ParseAlter();
                case "DROP": return ParseDrop();
                case "USE": _p++; return new UseStmt { Name = Name() };
                case "UPDATETEXT": return ParseUpdateText();
                case "RAISERROR": return ParseRaiserror();
                case "PRINT": _p++; return new PrintStmt { E = ParseExpr() };
                case "END": throw Syntax();
                default:
                    if (Reserved.Contains(t.Text)) throw SqlError.Unsupported("statement " + t.Text.ToUpperInvariant());
                    throw new SqlError(2812, "Could not find stored procedure '" + t.Text + "'.");
            }
        }

        void SkipTranName()
        {
            if (Peek().Kind == Tk.Var || (Peek().Kind == Tk.Ident && !Reserved.Contains(Peek().Text) && !IsStatementStart(Peek())))
                _p++;
        }

        static readonly HashSet<string> StatementWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","INSERT","UPDATE","DELETE","IF","ELSE","WHILE","BEGIN","END","DECLARE","SET","RETURN","EXEC",
            "EXECUTE","COMMIT","ROLLBACK","CREATE","ALTER","DROP","USE","UPDATETEXT","RAISERROR","PRINT","BREAK","CONTINUE" };
        static bool IsStatementStart(Token t) => t.Kind == Tk.Ident && StatementWords.Contains(t.Text);

        bool StartsExpression()
        {
            var t = Peek();
            if (t.Kind == Tk.End || IsStatementStart(t)) return false;
            if (t.Kind == Tk.Ident && Reserved.Contains(t.Text) && !(t.Is("NULL") || t.Is("CASE") || t.Is("NOT") || t.Is("EXISTS"))) return false;
            if (t.Kind == Tk.Op) return t.Text == "(" || t.Text == "-" || t.Text == "+" || t.Text == "~";
            return true;
        }

        // ---------- DECLARE / SET ----------
        Stmt ParseDeclare()
        {
            _p++;
            var d = new DeclareStmt();
            do
            {
                var v = Peek();
                if (v.Kind != Tk.Var) throw Syntax();
                _p++;
                Accept("AS");
                if (Is("TABLE") || Is("CURSOR")) throw SqlError.Unsupported("DECLARE " + Peek().Text.ToUpperInvariant() + " variables");
                var type = ParseType();
                Expr init = null;
                if (AcceptOp("=")) init = ParseExpr();
                d.Vars.Add((v.Text.ToLowerInvariant(), type, init));
            } while (AcceptOp(","));
            return d;
        }

        Stmt ParseSet()
        {
            _p++;
            var t = Peek();
            if (t.Kind == Tk.Var)
            {
                _p++;
                string op = Peek().Kind == Tk.Op ? Peek().Text : "";
                if (op != "=" && op != "+=" && op != "-=" && op != "*=" && op != "/=") throw Syntax();
                _p++;
                return new SetVarStmt { Var = t.Text.ToLowerInvariant(), Op = op, E = ParseExpr() };
            }
            if (t.Kind != Tk.Ident) throw Syntax();
            string opt = t.Text.ToUpperInvariant();
            _p++;
            switch (opt)
            {
                case "NOCOUNT":
                case "ANSI_NULLS":
                case "QUOTED_IDENTIFIER":
                case "ANSI_PADDING":
                case "ANSI_WARNINGS":
                case "ARITHABORT":
                case "CONCAT_NULL_YIELDS_NULL":
                case "XACT_ABORT":
                case "FMTONLY":
                    {
                        var v = Name().ToUpperInvariant();
                        if (v != "ON" && v != "OFF") throw Syntax();
                        return new SetOptionStmt { Option = opt, Value = v };
                    }
                case "IDENTITY_INSERT":
                    {
                        var tbl = ObjectName();
                        // The word after the table name is kept as it is, without checking it; SQL
                        // Server rejects anything but ON or OFF for IDENTITY_INSERT.
                        var v = Name().ToUpperInvariant();
                        return new SetOptionStmt { Option = opt, Value = v + " " + tbl };
                    }
                case "TRANSACTION":
                    {
                        // SET TRANSACTION ISOLATION LEVEL ... : accepted, SQLite serializes writers.
                        Expect("ISOLATION"); Expect("LEVEL");
                        while (Peek().Kind == Tk.Ident && !IsStatementStart(Peek()) && (Is("READ") || Is("COMMITTED") || Is("UNCOMMITTED") || Is("REPEATABLE") || Is("SERIALIZABLE") || Is("SNAPSHOT"))) _p++;
                        // Any run of the level words is skipped, so an invalid combination such as
                        // READ SERIALIZABLE is accepted, and the chosen level is not kept in the
                        // statement; SQL Server rejects invalid levels and switches to the one
                        // named.
                        return new SetOptionStmt { Option = "ISOLATION", Value = "" };
                    }
                default:
                    throw SqlError.Unsupported("SET " + opt);
            }
        }

        // ---------- EXEC ----------
        void ParseExecBody(ExecStmt s)
        {
            if (Peek().Kind == Tk.Var && IsOp("=", 1))
            {
                s.ReturnVar = Next().Text.ToLowerInvariant();
                _p++;
            }
            if (Peek().Kind == Tk.Var)
            {
                throw SqlError.Unsupported("EXEC of a procedure name held in a variable");
            }
            s.Proc = ObjectName();
            // arguments: [@name =] value [OUTPUT], ...
            if (!StartsExecArg()) return;
            do
            {
                var a = new ExecArg();
                if (Peek().Kind == Tk.Var && IsOp("=", 1))
                {
                    a.Name = Next().Text.ToLowerInvariant();
                    _p++;
                }
                var t = Peek();
                if (t.Is("DEFAULT")) { _p++; a.Value = null; }
                else if (t.Kind == Tk.Ident && !Reserved.Contains(t.Text) && !Peek(1).IsOp("(") && !Peek(1).IsOp("."))
                {
                    // An unquoted word is taken as a string (exec sp_spaceused SendLog_1).
                    _p++;
                    a.Value = new LitExpr { Kind = Tk.NStr, Value = t.Text };
                }
                else a.Value = ParseUnary();
                if (Accept("OUTPUT") || Accept("OUT")) a.Output = true;
                s.Args.Add(a);
            } while (AcceptOp(","));
        }

        bool StartsExecArg()
        {
            var t = Peek();
            switch (t.Kind)
            {
                case Tk.End: return false;
                case Tk.Var: case Tk.Str: case Tk.NStr: case Tk.Int: case Tk.Dec: case Tk.Float: case Tk.Binary: case Tk.GlobalVar: return true;
                case Tk.Op: return t.Text == "-" || t.Text == "+";
                case Tk.QuotedIdent: return false;
                case Tk.Ident: return t.Is("NULL") || t.Is("DEFAULT") || (!Reserved.Contains(t.Text) && !IsStatementStart(t));
            }
            return false;
        }

        // ---------- INSERT / UPDATE / DELETE ----------
        Stmt ParseInsert()
        {
            _p++;
            if (Accept("BULK"))
            {
                // SqlBulkCopy: "insert bulk T ([a] Type, ...)"; the rows follow as a bulk load message.
                var b = new InsertBulkStmt { Table = ObjectName() };
                while (!AtEnd) _p++;
                return b;
            }
            Accept("INTO");
            var s = new InsertStmt { Table = ObjectName() };
            if (IsOp("(") && !Is("SELECT", 1))
            {
                _p++;
                s.Columns = new List<string>();
                do s.Columns.Add(Name()); while (AcceptOp(","));
                ExpectOp(")");
            }
            if (Accept("VALUES"))
            {
                s.Rows = new List<List<Expr>>();
                do
                {
                    ExpectOp("(");
                    var row = new List<Expr>();
                    do
                    {
                        if (Is("DEFAULT")) throw SqlError.Unsupported("DEFAULT inside VALUES (leave the column out instead)");
                        row.Add(ParseExpr());
                    } while (AcceptOp(","));
                    ExpectOp(")");
                    s.Rows.Add(row);
                } while (AcceptOp(","));
            }
            else if (Is("SELECT") || IsOp("(")) s.Select = ParseQuery();
            else if (Accept("DEFAULT")) { Expect("VALUES"); s.DefaultValues = true; }
            else if (Is("EXEC") || Is("EXECUTE")) throw SqlError.Unsupported("INSERT ... EXEC");
            else throw Syntax();
            return s;
        }

        Expr ParseTopClause()
        {
            if (!Accept("TOP")) return null;
            Expr e;
            // The bare TOP n form without parentheses is read here for UPDATE and DELETE as well,
            // since they share this method; SQL Server accepts that form only in SELECT.
            if (AcceptOp("(")) { e = ParseExpr(); ExpectOp(")"); }
            else e = ParsePrimary();
            if (Is("PERCENT")) throw SqlError.Unsupported("TOP ... PERCENT");
            if (Is("WITH") && Is("TIES", 1)) throw SqlError.Unsupported("TOP ... WITH TIES");
            return e;
        }

        Stmt ParseUpdate()
        {
            _p++;
            var s = new UpdateStmt();
            s.Top = ParseTopClause();
            s.Target = ObjectName();
            SkipTableHints();
            Expect("SET");
            do
            {
                var c = new SetClause();
                if (Peek().Kind == Tk.Var)
                {
                    c.Var = Next().Text.ToLowerInvariant();
                    // SQL Server's UPDATE form @v = column = expression is not recognised: the
                    // rest is read as one expression, so column = expression becomes an equality
                    // test assigned to the variable.
                    ExpectOp("=");
                }
                else
                {
                    var parts = new List<string> { Name() };
                    while (AcceptOp(".")) parts.Add(Name());
                    c.Column = parts[^1];
                    if (!AcceptOp("="))
                    {
                        if (IsOp("+=") || IsOp("-=")) throw SqlError.Unsupported("compound assignment in UPDATE SET");
                        throw Syntax();
                    }
                }
                c.E = ParseExpr();
                s.Sets.Add(c);
            } while (AcceptOp(","));
            if (Accept("FROM")) s.From = ParseSources();
            if (Accept("WHERE")) s.Where = ParseExpr();
            if (Is("OPTION")) throw SqlError.Unsupported("OPTION (...)");
            return s;
        }

        Stmt ParseDelete()
        {
            _p++;
            var s = new DeleteStmt();
            s.Top = ParseTopClause();
            Accept("FROM");
            s.Target = ObjectName();
            SkipTableHints();
            if (Accept("FROM")) s.From = ParseSources();
            if (Accept("WHERE")) s.Where = ParseExpr();
            return s;
        }

        void SkipTableHints()
        {
            if (Is("WITH") && IsOp("(", 1)) { _p++; }
            // Hints are skipped only when the first one is one of these lock hints, and they are
            // not kept in the statement, so they have no effect here, unlike SQL Server, which
            // honours them.
            if (IsOp("(") && Peek(1).Kind == Tk.Ident && (Is("NOLOCK", 1) || Is("ROWLOCK", 1) || Is("UPDLOCK", 1) || Is("READPAST", 1) || Is("HOLDLOCK", 1) || Is("TABLOCK", 1) || Is("READUNCOMMITTED", 1)))
            {
                while (!IsOp(")") && !AtEnd) _p++;
                ExpectOp(")");
            }
        }

        // ---------- UPDATETEXT table.column @ptr offset delete_length data ----------
        Stmt ParseUpdateText()
        {
            _p++;
            var parts = new List<string> { Name() };
            while (AcceptOp(".")) parts.Add(Name());
            if (parts.Count < 2) throw Syntax();
            var s = new UpdateTextStmt { Table = parts[^2], Column = parts[^1] };
            if (Is("WITH")) throw SqlError.Unsupported("UPDATETEXT ... WITH LOG");
            s.Pointer = ParseUnary();
            s.Offset = ParseUnary();
            s.DeleteLength = ParseUnary();
            if (StartsExpression()) s.Data = ParseUnary();
            return s;
        }

        Stmt ParseRaiserror()
        {
            _p++;
            ExpectOp("(");
            var s = new RaiserrorStmt { Message = ParseExpr() };
            ExpectOp(","); s.Severity = ParseExpr();
            ExpectOp(","); s.State = ParseExpr();
            while (AcceptOp(",")) s.Args.Add(ParseExpr());
            ExpectOp(")");
            // Options such as NOWAIT, LOG or SETERROR are read and dropped; in SQL Server SETERROR
            // sets @@ERROR and NOWAIT sends the message at once.
            if (Accept("WITH")) { Name(); while (AcceptOp(",")) Name(); }
            return s;
        }

        // ---------- CREATE / ALTER / DROP ----------
        Stmt ParseCreate()
        {
            int start = Peek().Pos;
            _p++;
            if (Accept("TABLE")) return ParseCreateTable();
            if (Accept("PROCEDURE") || Accept("PROC")) return ParseCreateProc(start, false);
            if (Accept("VIEW"))
            {
                var v = new CreateViewStmt { Name = ObjectName() };
                if (IsOp("(")) throw SqlError.Unsupported("CREATE VIEW with a column list (alias the columns in the SELECT)");
                if (Is("WITH")) throw SqlError.Unsupported("CREATE VIEW ... WITH");
                Expect("AS");
                v.Q = ParseQuery();
                return v;
            }
            if (Accept("DATABASE"))
            {
                var s = new CreateDatabaseStmt { Name = Name() };
                // ON PRIMARY (...) LOG ON (...) COLLATE x: file placement and collation are accepted.
                while (!AtEnd && !IsStatementStart(Peek()))
                {
                    if (IsOp("(")) SkipParens(); else _p++;
                }
                return s;
            }
            bool unique = Accept("UNIQUE");
            if (!Accept("CLUSTERED")) Accept("NONCLUSTERED");
            if (Accept("INDEX"))
            {
                var s = new CreateIndexStmt { Unique = unique, Name = Name() };
                Expect("ON");
                s.Table = ObjectName();
                ExpectOp("(");
                do
                {
                    var c = Name();
                    bool desc = Accept("DESC");
                    if (!desc) Accept("ASC");
                    s.Columns.Add((c, desc));
                } while (AcceptOp(","));
                ExpectOp(")");
                if (Is("INCLUDE")) throw SqlError.Unsupported("CREATE INDEX ... INCLUDE");
                SkipIndexOptions();
                return s;
            }
            throw SqlError.Unsupported("CREATE " + Peek().Text.ToUpperInvariant());
        }

        void SkipParens()
        {
            int depth = 0;
            do
            {
                if (IsOp("(")) depth++;
                else if (IsOp(")")) depth--;
                if (AtEnd) throw Syntax();
                _p++;
            } while (depth > 0);
        }

        // WITH (FILLFACTOR = 90, ...) / WITH FILLFACTOR = 90 / ON [PRIMARY] / TEXTIMAGE_ON [PRIMARY]
        void SkipIndexOptions()
        {
            while (true)
            {
                if (Is("WITH"))
                {
                    _p++;
                    if (IsOp("(")) SkipParens();
                    else { Name(); if (AcceptOp("=")) _p++; }
                }
                else if (Is("ON") || Is("TEXTIMAGE_ON"))
                {
                    _p++; Name();
                    if (IsOp("(")) SkipParens();
                }
                else return;
            }
        }

        Stmt ParseCreateTable()
        {
            var s = new CreateTableStmt { Name = ObjectName() };
            if (s.Name.StartsWith("#")) throw SqlError.Unsupported("temporary tables");
            ExpectOp("(");
            do
            {
                if (IsOp(")")) break; // trailing comma
                if (Is("CONSTRAINT") || Is("PRIMARY") || Is("UNIQUE"))
                {
                    if (Accept("CONSTRAINT")) Name();
                    bool pk = Accept("PRIMARY");
                    if (pk) Expect("KEY"); else Expect("UNIQUE");
                    if (!Accept("CLUSTERED")) Accept("NONCLUSTERED");
                    ExpectOp("(");
                    var cols = new List<string>();
                    do { cols.Add(Name()); if (!Accept("ASC")) Accept("DESC"); } while (AcceptOp(","));
                    ExpectOp(")");
                    SkipIndexOptions();
                    if (pk) s.PrimaryKey = cols; else s.Uniques.Add(cols);
                    continue;
                }
                if (Is("FOREIGN") || Is("CHECK")) throw SqlError.Unsupported(Peek().Text.ToUpperInvariant() + " constraints");
                var c = new ColumnDef { Name = Name() };
                c.Type = ParseType();
                // COLLATE on a column is read and its name dropped, so the column keeps no
                // collation of its own, unlike SQL Server, where the collation governs comparison
                // and sorting of that column.
                while (true)
                {
                    if (Accept("IDENTITY"))
                    {
                        c.Identity = true;
                        if (AcceptOp("("))
                        {
                            c.Seed = Convert.ToInt64(ParseSignedNumber(), CultureInfo.InvariantCulture);
                            ExpectOp(",");
                            c.Increment = Convert.ToInt64(ParseSignedNumber(), CultureInfo.InvariantCulture);
                            ExpectOp(")");
                        }
                    }
                    else if (Accept("NOT")) { Expect("NULL"); c.NotNull = true; }
                    else if (Accept("NULL")) { }
                    else if (Accept("COLLATE")) Name();
                    else if (Accept("ROWGUIDCOL")) { }
                    else if (Is("CONSTRAINT") && (Is("DEFAULT", 2) || Is("PRIMARY", 2) || Is("UNIQUE", 2))) { _p++; Name(); }
                    else if (Accept("DEFAULT")) c.Default = ParseUnary();
                    else if (Accept("PRIMARY"))
                    {
                        Expect("KEY"); c.PrimaryKey = true;
                        if (!Accept("CLUSTERED")) Accept("NONCLUSTERED");
                        SkipIndexOptions();
                    }
                    else if (Accept("UNIQUE"))
                    {
                        c.Unique = true;
                        if (!Accept("CLUSTERED")) Accept("NONCLUSTERED");
                    }
                    else if (Is("REFERENCES") || Is("CHECK") || Is("FOREIGN")) throw SqlError.Unsupported(Peek().Text.ToUpperInvariant() + " constraints");
                    else break;
                }
                s.Columns.Add(c);
            } while (AcceptOp(","));
            ExpectOp(")");
            SkipIndexOptions();
            return s;
        }

        object ParseSignedNumber()
        {
            bool neg = AcceptOp("-");
            var t = Next();
            if (t.Kind != Tk.Int) throw Syntax();
            long v = long.Parse(t.Text, CultureInfo.InvariantCulture);
            return neg ? -v : v;
        }

        Stmt ParseCreateProc(int start, bool alter)
        {
            var s = new CreateProcStmt { Name = ObjectName(), Alter = alter };
            if (IsOp(";")) throw SqlError.Unsupported("numbered procedures");
            bool paren = AcceptOp("(");
            if (Peek().Kind == Tk.Var)
            {
                do
                {
                    var v = Next();
                    if (v.Kind != Tk.Var) throw Syntax();
                    Accept("AS");
                    var p = new ProcParam { Name = v.Text.ToLowerInvariant(), Type = ParseType() };
                    if (Accept("VARYING")) throw SqlError.Unsupported("cursor parameters");
                    if (AcceptOp("=")) p.Default = ParseUnary();
                    if (Accept("OUTPUT") || Accept("OUT")) p.Output = true;
                    if (Accept("READONLY")) throw SqlError.Unsupported("table-valued parameters");
                    s.Params.Add(p);
                } while (AcceptOp(","));
            }
            if (paren) ExpectOp(")");
            // Each option after WITH is read as one name and dropped, so options such as RECOMPILE
            // or ENCRYPTION change nothing here, while SQL Server applies them.
            if (Accept("WITH")) { Name(); while (AcceptOp(",")) Name(); }
            if (Accept("FOR")) throw SqlError.Unsupported("FOR REPLICATION");
            Expect("AS");
            while (true)
            {
                while (AcceptOp(";")) { }
                if (AtEnd) break;
                s.Body.Add(ParseStatement());
            }
            s.Text = _src.Substring(start);
            return s;
        }

        Stmt ParseAlter()
        {
            int start = Peek().Pos;
            _p++;
            if (Accept("DATABASE"))
            {
                var s = new AlterDatabaseStmt { Name = Name() };
                // SET RECOVERY SIMPLE, AUTO_SHRINK ON, ...: accepted as options without effect.
                Expect("SET");
                while (!AtEnd && !IsStatementStart(Peek())) _p++;
                return s;
            }
            if (Accept("PROCEDURE") || Accept("PROC"))
            {
                var cp = (CreateProcStmt)ParseCreateProc(start, true);
                return cp;
            }
            if (Accept("TABLE"))
            {
                var s = new AlterTableStmt { Table = ObjectName() };
                Expect("ADD");
                if (Accept("CONSTRAINT"))
                {
                    Name();
                    if (!Accept("DEFAULT")) throw SqlError.Unsupported("ALTER TABLE ... ADD CONSTRAINT other than DEFAULT");
                    s.Default = ParseUnary();
                    Expect("FOR");
                    s.DefaultFor = Name();
                    return s;
                }
                throw SqlError.Unsupported("ALTER TABLE ... ADD column (write the column into CREATE TABLE)");
            }
            throw SqlError.Unsupported("ALTER " + Peek().Text.ToUpperInvariant());
        }

        Stmt ParseDrop()
        {
            _p++;
            if (Accept("TABLE")) return new DropStmt { Kind = "TABLE", Name = ObjectName() };
            if (Accept("VIEW")) return new DropStmt { Kind = "VIEW", Name = ObjectName() };
            if (Accept("PROCEDURE") || Accept("PROC")) return new DropStmt { Kind = "PROCEDURE", Name = ObjectName() };
            if (Accept("INDEX"))
            {
                var n = Name();
                string table = null;
                if (AcceptOp(".")) { table = n; n = Name(); }
                else if (Accept("ON")) table = ObjectName();
                return new DropStmt { Kind = "INDEX", Name = n, Table = table };
            }
            throw SqlError.Unsupported("DROP " + Peek().Text.ToUpperInvariant());
        }

        // ---------- types ----------
        // inCast: CAST/CONVERT, where a string type without length is 30 long (else 1).
        public TypeSpec ParseType(bool inCast = false)
        {
            var t = Peek();
            if (t.Kind != Tk.Ident && t.Kind != Tk.QuotedIdent) throw Syntax();
            _p++;
            string name = t.Text;
            if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && AcceptOp(".")) name = Name();
            if (name.Equals("double", StringComparison.OrdinalIgnoreCase) && Accept("precision")) name = "float";
            if (!TypeSpec.IsKnown(name)) throw SqlError.Unsupported("data type " + name);
            var ts = new TypeSpec(name);
            if (AcceptOp("("))
            {
                if (Accept("MAX")) ts.Length = -1;
                else
                {
                    var a = Next();
                    if (a.Kind != Tk.Int) throw Syntax();
                    // The length is taken as given, with no upper bound checked; SQL Server
                    // rejects lengths over 8000 for char, varchar, binary and varbinary and over
                    // 4000 for nchar and nvarchar.
                    int n = int.Parse(a.Text, CultureInfo.InvariantCulture);
                    // For a type named float the number in parentheses is read and dropped, so
                    // float(24) stays float, whereas SQL Server treats float(1) to float(24) as
                    // real.
                    if (ts.Name == "decimal")
                    {
                        ts.Precision = n; ts.Scale = 0;
                        if (AcceptOp(",")) { var b = Next(); if (b.Kind != Tk.Int) throw Syntax(); ts.Scale = int.Parse(b.Text, CultureInfo.InvariantCulture); }
                    }
                    else if (ts.Name == "float") { /* float(53) */ }
                    else ts.Length = n;
                }
                ExpectOp(")");
            }
            else if ((ts.Name is "char" or "nchar" or "binary" or "varchar" or "nvarchar" or "varbinary") && ts.Length == 0) ts.Length = inCast ? 30 : 1;
            return ts;
        }

        // Parses "@a int, @b nvarchar(10) OUTPUT" (the sp_executesql parameter list).
        public List<ProcParam> ParseParamDecls()
        {
            var list = new List<ProcParam>();
            if (AtEnd) return list;
            do
            {
                var v = Next();
                if (v.Kind != Tk.Var) throw Syntax();
                Accept("AS");
                var p = new ProcParam { Name = v.Text.ToLowerInvariant(), Type = ParseType() };
                if (AcceptOp("=")) p.Default = ParseUnary();
                if (Accept("OUTPUT") || Accept("OUT")) p.Output = true;
                list.Add(p);
            } while (AcceptOp(","));
            if (!AtEnd) throw Syntax();
            return list;
        }

        // ================= queries =================
        public Query ParseQuery()
        {
            var q = new Query();
            q.Cores.Add(ParseCoreOrParen(q));
            while (true)
            {
                if (Accept("UNION")) q.SetOps.Add(Accept("ALL") ? "UNION ALL" : "UNION");
                else if (Accept("EXCEPT")) q.SetOps.Add("EXCEPT");
                else if (Accept("INTERSECT")) q.SetOps.Add("INTERSECT");
                else break;
                q.Cores.Add(ParseCoreOrParen(q));
            }
            if (Accept("ORDER"))
            {
                Expect("BY");
                do
                {
                    var o = new OrderItem { E = ParseExpr() };
                    if (Accept("DESC")) o.Desc = true; else Accept("ASC");
                    q.OrderBy.Add(o);
                } while (AcceptOp(","));
            }
            if (Is("FOR") && (Is("XML", 1) || Is("BROWSE", 1))) throw SqlError.Unsupported("FOR " + Peek(1).Text.ToUpperInvariant());
            if (Is("OPTION")) throw SqlError.Unsupported("OPTION (...)");
            if (Is("COMPUTE")) throw SqlError.Unsupported("COMPUTE");
            return q;
        }

        SelectCore ParseCoreOrParen(Query q)
        {
            if (IsOp("("))
            {
                _p++;
                var inner = ParseQuery();
                ExpectOp(")");
                if (inner.Cores.Count != 1 || inner.OrderBy.Count > 0) throw SqlError.Unsupported("parenthesized set operations");
                return inner.Cores[0];
            }
            return ParseCore();
        }

        SelectCore ParseCore()
        {
            Expect("SELECT");
            var c = new SelectCore();
            if (Accept("DISTINCT")) c.Distinct = true; else Accept("ALL");
            c.Top = ParseTopClause();
            do c.Items.Add(ParseSelectItem()); while (AcceptOp(","));
            if (Is("INTO")) throw SqlError.Unsupported("SELECT ... INTO");
            if (Accept("FROM")) c.From = ParseSources();
            if (Accept("WHERE")) c.Where = ParseExpr();
            if (Accept("GROUP"))
            {
                Expect("BY");
                do c.GroupBy.Add(ParseExpr()); while (AcceptOp(","));
                if (Is("WITH")) throw SqlError.Unsupported("GROUP BY ... WITH ROLLUP/CUBE");
            }
            if (Accept("HAVING")) c.Having = ParseExpr();
            return c;
        }

        SelectItem ParseSelectItem()
        {
            var t = Peek();
            if (t.Kind == Tk.Var && IsOp("=", 1))
            {
                _p += 2;
                return new SelectItem { AssignVar = t.Text.ToLowerInvariant(), E = ParseExpr() };
            }
            if (IsNameToken(t) && IsOp("=", 1))
            {
                _p += 2;
                return new SelectItem { Alias = t.Text, E = ParseExpr() };
            }
            if (t.Kind == Tk.Str && IsOp("=", 1))
            {
                _p += 2;
                return new SelectItem { Alias = t.Text, E = ParseExpr() };
            }
            var item = new SelectItem { E = ParseExpr() };
            if (Accept("AS"))
            {
                var a = Next();
                if (a.Kind != Tk.Ident && a.Kind != Tk.QuotedIdent && a.Kind != Tk.Str) throw Syntax();
                item.Alias = a.Text;
            }
            else if (IsNameToken(Peek()) || Peek().Kind == Tk.Str)
            {
                item.Alias = Next().Text;
            }
            return item;
        }

        List<TableSource> ParseSources()
        {
            var list = new List<TableSource>();
            do list.Add(ParseJoined()); while (AcceptOp(","));
            return list;
        }

        TableSource ParseJoined()
        {
            var left = ParseSourcePrimary();
            while (true)
            {
                string kind = null;
                if (Accept("JOIN")) kind = "INNER";
                else if (Is("INNER") && Is("JOIN", 1)) { _p += 2; kind = "INNER"; }
                else if ((Is("LEFT") || Is("RIGHT") || Is("FULL")) && (Is("JOIN", 1) || (Is("OUTER", 1) && Is("JOIN", 2))))
                {
                    kind = Next().Text.ToUpperInvariant();
                    Accept("OUTER"); Expect("JOIN");
                }
                else if (Is("CROSS") && Is("JOIN", 1)) { _p += 2; kind = "CROSS"; }
                else if ((Is("CROSS") || Is("OUTER")) && Is("APPLY", 1)) throw SqlError.Unsupported("APPLY");
                else break;
                var right = ParseSourcePrimary();
                Expr on = null;
                if (kind != "CROSS") { Expect("ON"); on = ParseExpr(); }
                left = new JoinSource { L = left, R = right, Kind = kind, On = on };
            }
            return left;
        }

        TableSource ParseSourcePrimary()
        {
            if (IsOp("("))
            {
                if (Is("SELECT", 1))
                {
                    _p++;
                    var q = ParseQuery();
                    ExpectOp(")");
                    Accept("AS");
                    return new DerivedTable { Q = q, Alias = Name() };
                }
                _p++;
                var j = ParseJoined();
                ExpectOp(")");
                return j;
            }
            if (Peek().Kind == Tk.Var) throw SqlError.Unsupported("table variables");
            var name = ObjectName();
            if (IsOp("(")) throw SqlError.Unsupported("table-valued function " + name);
            if (name.StartsWith("#")) throw SqlError.Unsupported("temporary tables");
            var r = new TableRef { Name = name };
            if (Accept("AS")) r.Alias = Name();
            else if (IsNameToken(Peek()) && !Is("WITH")) r.Alias = Name();
            SkipTableHints();
            return r;
        }

        // ================= expressions =================
        public Expr ParseExpr() => ParseOr();

        Expr ParseOr()
        {
            var e = ParseAnd();
            while (Accept("OR")) e = new BinExpr { Op = "OR", L = e, R = ParseAnd() };
            return e;
        }

        Expr ParseAnd()
        {
            var e = ParseNot();
            while (Accept("AND")) e = new BinExpr { Op = "AND", L = e, R = ParseNot() };
            return e;
        }

        Expr ParseNot()
        {
            if (Accept("NOT")) return new UnaryExpr { Op = "NOT", E = ParseNot() };
            return ParsePredicate();
        }

        Expr ParsePredicate()
        {
            if (Is("EXISTS"))
            {
                _p++;
                ExpectOp("(");
                var q = ParseQuery();
                ExpectOp(")");
                return new ExistsExpr { Q = q };
            }
            var e = ParseAdditive();
            while (true)
            {
                var t = Peek();
                if (t.Kind == Tk.Op && (t.Text is "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=" or "!<" or "!>"))
                {
                    _p++;
                    string op = t.Text switch { "!=" => "<>", "!<" => ">=", "!>" => "<=", _ => t.Text };
                    if (Is("ALL") || Is("ANY") || Is("SOME")) throw SqlError.Unsupported(Peek().Text.ToUpperInvariant() + " comparisons");
                    e = new BinExpr { Op = op, L = e, R = ParseAdditive() };
                    continue;
                }
                bool not = false;
                if (Is("NOT") && (Is("IN", 1) || Is("LIKE", 1) || Is("BETWEEN", 1))) { _p++; not = true; }
                if (Accept("IN"))
                {
                    ExpectOp("(");
                    var ie = new InExpr { E = e, Not = not };
                    if (Is("SELECT")) ie.Q = ParseQuery();
                    else { ie.List = new List<Expr>(); do ie.List.Add(ParseExpr()); while (AcceptOp(",")); }
                    ExpectOp(")");
                    e = ie;
                    continue;
                }
                if (Accept("LIKE"))
                {
                    var le = new LikeExpr { E = e, Not = not, Pattern = ParseAdditive() };
                    if (Accept("ESCAPE")) le.Escape = ParseAdditive();
                    e = le;
                    continue;
                }
                if (Accept("BETWEEN"))
                {
                    var lo = ParseAdditive();
                    Expect("AND");
                    e = new BetweenExpr { E = e, Not = not, Lo = lo, Hi = ParseAdditive() };
                    continue;
                }
                if (not) throw Syntax();
                if (Accept("IS"))
                {
                    bool n = Accept("NOT");
                    Expect("NULL");
                    e = new IsNullExpr { E = e, Not = n };
                    continue;
                }
                return e;
            }
        }

        Expr ParseAdditive()
        {
            var e = ParseMul();
            while (true)
            {
                var t = Peek();
                if (t.Kind == Tk.Op && (t.Text is "+" or "-" or "&" or "|" or "^"))
                {
                    _p++;
                    e = new BinExpr { Op = t.Text, L = e, R = ParseMul() };
                }
                else return e;
            }
        }

        Expr ParseMul()
        {
            var e = ParseUnary();
            while (true)
            {
                var t = Peek();
                if (t.Kind == Tk.Op && (t.Text is "*" or "/" or "%"))
                {
                    _p++;
                    e = new BinExpr { Op = t.Text, L = e, R = ParseUnary() };
                }
                else return e;
            }
        }

        Expr ParseUnary()
        {
            var t = Peek();
            if (t.Kind == Tk.Op && (t.Text is "-" or "+" or "~"))
            {
                _p++;
                var inner = ParseUnary();
                if (t.Text == "-" && inner is LitExpr l && l.Value != null && (l.Kind == Tk.Int || l.Kind == Tk.Dec || l.Kind == Tk.Float))
                {
                    l.Value = l.Value switch { long v => -v, decimal d => -d, double f => -f, _ => l.Value };
                    return l;
                }
                if (t.Text == "+") return inner;
                return new UnaryExpr { Op = t.Text, E = inner };
            }
            var e = ParsePrimary();
            // The collation name after COLLATE is read and dropped, so it has no effect on
            // comparisons, unlike SQL Server, which uses it for that expression.
            if (Is("COLLATE")) { _p++; Name(); }
            return e;
        }

        Expr ParsePrimary()
        {
            var t = Next();
            switch (t.Kind)
            {
                case Tk.Str: return new LitExpr { Kind = Tk.Str, Value = t.Text };
                case Tk.NStr: return new LitExpr { Kind = Tk.NStr, Value = t.Text };
                case Tk.Int:
                    {
                        // Any integer literal that fits in a long becomes a 64-bit integer here;
                        // SQL Server types an integer constant as int only up to 2147483647 and
                        // treats larger ones, such as 2147483648, as decimal.
                        if (long.TryParse(t.Text, NumberStyles.None, CultureInfo.InvariantCulture, out var v))
                            return new LitExpr { Kind = Tk.Int, Value = v };
                        return new LitExpr { Kind = Tk.Dec, Value = decimal.Parse(t.Text, CultureInfo.InvariantCulture) };
                    }
                case Tk.Dec: return new LitExpr { Kind = Tk.Dec, Value = decimal.Parse(t.Text, CultureInfo.InvariantCulture) };
                case Tk.Float: return new LitExpr { Kind = Tk.Float, Value = double.Parse(t.Text, CultureInfo.InvariantCulture) };
                case Tk.Binary: return new LitExpr { Kind = Tk.Binary, Value = Convert.FromHexString(t.Text.Length % 2 == 1 ? "0" + t.Text : t.Text) };
                case Tk.Var: return new VarExpr { Name = t.Text.ToLowerInvariant() };
                case Tk.GlobalVar: return new GlobalExpr { Name = t.Text.ToUpperInvariant() };
                case Tk.Op:
                    if (t.Text == "(")
                    {
                        if (Is("SELECT"))
                        {
                            var q = ParseQuery();
                            ExpectOp(")");
                            return new SubqueryExpr { Q = q };
                        }
                        var e = ParseExpr();
                        ExpectOp(")");
                        return e;
                    }
                    if (t.Text == "*") return new StarExpr();
                    _p--; throw Syntax();
                case Tk.QuotedIdent:
                    return ParseNameExpr(t);
                case Tk.Ident:
                    {
                        string u = t.Text.ToUpperInvariant();
                        if (u == "NULL") return new LitExpr { Kind = Tk.Str, Value = null };
                        if (u == "CASE") return ParseCase();
                        if (u == "CAST")
                        {
                            ExpectOp("(");
                            var e = ParseExpr();
                            Expect("AS");
                            var ty = ParseType(true);
                            ExpectOp(")");
                            return new CastExpr { E = e, Type = ty };
                        }
                        if (u == "CONVERT")
                        {
                            ExpectOp("(");
                            var ty = ParseType(true);
                            ExpectOp(",");
                            var e = ParseExpr();
                            Expr style = null;
                            if (AcceptOp(",")) style = ParseExpr();
                            ExpectOp(")");
                            return new CastExpr { E = e, Type = ty, Style = style };
                        }
                        if (u == "CURRENT_TIMESTAMP") return new FuncExpr { Name = "GETDATE" };
                        if (IsOp("(") && (u == "LEFT" || u == "RIGHT" || !Reserved.Contains(u))) return ParseFunction(u);
                        if (Reserved.Contains(u)) { _p--; throw Syntax(); }
                        return ParseNameExpr(t);
                    }
            }
            _p--;
            throw Syntax();
        }

        static readonly HashSet<string> DatePartFuncs = new HashSet<string> { "DATEDIFF", "DATEADD", "DATEPART", "DATENAME" };

        Expr ParseFunction(string name)
        {
            ExpectOp("(");
            var f = new FuncExpr { Name = name };
            if (AcceptOp(")"))
            {
                if (Is("OVER")) throw SqlError.Unsupported("window functions (OVER)");
                return f;
            }
            if (IsOp("*") && IsOp(")", 1)) { _p += 2; f.Star = true; return f; }
            if (Accept("DISTINCT")) f.Distinct = true; else Accept("ALL");
            bool first = true;
            do
            {
                if (first && DatePartFuncs.Contains(name) && Peek().Kind == Tk.Ident)
                    f.Args.Add(new WordExpr { Word = Next().Text.ToLowerInvariant() });
                else f.Args.Add(ParseExpr());
                first = false;
            } while (AcceptOp(","));
            ExpectOp(")");
            if (Is("OVER")) throw SqlError.Unsupported("window functions (OVER)");
            return f;
        }

        Expr ParseNameExpr(Token first)
        {
            var parts = new List<string> { first.Text };
            while (IsOp("."))
            {
                _p++;
                if (IsOp("*")) { _p++; return new StarExpr { Qualifier = parts[^1] }; }
                if (IsOp(".")) continue;
                parts.Add(Name());
            }
            if (IsOp("("))
            {
                // dbo.fn(...) user functions are not supported
                throw SqlError.Unsupported("function " + string.Join(".", parts));
            }
            return new ColExpr { Parts = parts };
        }

        Expr ParseCase()
        {
            var c = new CaseExpr();
            if (!Is("WHEN")) c.Operand = ParseExpr();
            while (Accept("WHEN"))
            {
                var w = ParseExpr();
                Expect("THEN");
                c.Whens.Add((w, ParseExpr()));
            }
            if (Accept("ELSE")) c.Else = ParseExpr();
            Expect("END");
            return c;
        }
    }
}
