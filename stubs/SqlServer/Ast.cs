// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Syntax tree of the T-SQL subset: types, expressions, queries and statements.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SqlServerStandIn
{
    // A T-SQL data type such as nvarchar(50), decimal(18,2), uniqueidentifier.
    sealed class TypeSpec
    {
        public string Name;      // lower case base name
        public int Length;       // characters/bytes; -1 = max; 0 = not given
        public int Precision;
        public int Scale;

        /// <summary>
        /// Here datetime2 is folded into datetime, and xml into nvarchar(max) with no check that
        /// the text is well-formed. SQL Server keeps datetime2 to 100 nanoseconds and rejects
        /// malformed xml.
        /// </summary>
        public TypeSpec(string name, int length = 0, int precision = 0, int scale = 0)
        {
            Name = name.ToLowerInvariant(); Length = length; Precision = precision; Scale = scale;
            if (Name == "sysname") { Name = "nvarchar"; Length = 128; }
            if (Name == "numeric") Name = "decimal";
            if (Name == "integer") Name = "int";
            if (Name == "datetime2") Name = "datetime";            // kept to milliseconds
            if (Name == "xml") { Name = "nvarchar"; Length = -1; }
            if ((Name == "decimal") && Precision == 0) { Precision = 18; }
        }

        static readonly HashSet<string> Known = new HashSet<string> {
            "int", "bigint", "smallint", "tinyint", "bit", "uniqueidentifier", "datetime", "smalldatetime", "date",
            "nvarchar", "varchar", "nchar", "char", "ntext", "text", "float", "real", "money", "smallmoney",
            "decimal", "image", "varbinary", "binary" };
        public static bool IsKnown(string name) { var t = new TypeSpec(name); return Known.Contains(t.Name); }

        public bool IsString => Name is "nvarchar" or "varchar" or "nchar" or "char" or "ntext" or "text";
        public bool IsBinary => Name is "image" or "varbinary" or "binary";
        public bool IsInteger => Name is "int" or "bigint" or "smallint" or "tinyint";
        public bool IsDate => Name is "datetime" or "smalldatetime" or "date";
        public bool IsGuid => Name == "uniqueidentifier";
        public bool IsExactNumeric => IsInteger || Name is "decimal" or "money" or "smallmoney" or "bit";
        public bool IsNumeric => IsExactNumeric || Name is "float" or "real";

        public override string ToString()
        {
            if (Name == "decimal") return "decimal(" + Precision + "," + Scale + ")";
            if ((IsString && Name != "ntext" && Name != "text") || Name == "varbinary" || Name == "binary")
                return Length == -1 ? Name + "(max)" : Length > 0 ? Name + "(" + Length + ")" : Name;
            return Name;
        }

        // The declared type written into SQLite's CREATE TABLE ("max" kept as -1, which SQLite accepts).
        public string SqliteDecl() => ToString().Replace("(max)", "(-1)");

        // Parses a declared type as kept in SQLite ("nvarchar(50)", "decimal(18,2)").
        public static TypeSpec FromDeclared(string decl)
        {
            if (string.IsNullOrWhiteSpace(decl)) return null;
            decl = decl.Trim();
            int p = decl.IndexOf('(');
            string name = (p < 0 ? decl : decl.Substring(0, p)).Trim();
            if (!IsKnown(name)) return null;
            var t = new TypeSpec(name);
            if (p >= 0)
            {
                var inner = decl.Substring(p + 1).TrimEnd(')', ' ').Split(',');
                if (inner[0].Trim().Equals("max", StringComparison.OrdinalIgnoreCase)) t.Length = -1;
                else if (t.Name == "decimal")
                {
                    t.Precision = int.Parse(inner[0].Trim(), CultureInfo.InvariantCulture);
                    t.Scale = inner.Length > 1 ? int.Parse(inner[1].Trim(), CultureInfo.InvariantCulture) : 0;
                }
                else t.Length = int.Parse(inner[0].Trim(), CultureInfo.InvariantCulture);
            }
            return t;
        }

        public static readonly TypeSpec Int = new TypeSpec("int");
        public static readonly TypeSpec BigInt = new TypeSpec("bigint");
        public static readonly TypeSpec Bit = new TypeSpec("bit");
        public static readonly TypeSpec Float = new TypeSpec("float");
        public static readonly TypeSpec DateTime = new TypeSpec("datetime");
        public static readonly TypeSpec Guid = new TypeSpec("uniqueidentifier");
        public static readonly TypeSpec NVarChar = new TypeSpec("nvarchar", 4000);
        public static readonly TypeSpec NVarCharMax = new TypeSpec("nvarchar", -1);
        public static readonly TypeSpec VarChar = new TypeSpec("varchar", 8000);
        public static readonly TypeSpec VarBinaryMax = new TypeSpec("varbinary", -1);
        public static readonly TypeSpec Identity = new TypeSpec("decimal", 0, 38, 0);
        public static readonly TypeSpec Money = new TypeSpec("money");
    }

    // ---------- expressions ----------
    abstract class Expr { }
    sealed class LitExpr : Expr { public Tk Kind; public object Value; }          // Str/NStr/Int/Dec/Float/Binary; Value null = NULL
    sealed class ColExpr : Expr { public List<string> Parts; public string Column => Parts[^1]; public string Qualifier => Parts.Count > 1 ? Parts[^2] : null; }
    sealed class StarExpr : Expr { public string Qualifier; }
    sealed class VarExpr : Expr { public string Name; }                          // lower case, with @
    sealed class GlobalExpr : Expr { public string Name; }                       // upper case, with @@
    sealed class UnaryExpr : Expr { public string Op; public Expr E; }
    sealed class BinExpr : Expr { public string Op; public Expr L, R; }
    sealed class FuncExpr : Expr { public string Name; public List<Expr> Args = new(); public bool Distinct; public bool Star; }
    sealed class CastExpr : Expr { public Expr E; public TypeSpec Type; public Expr Style; }
    sealed class CaseExpr : Expr { public Expr Operand; public List<(Expr When, Expr Then)> Whens = new(); public Expr Else; }
    sealed class SubqueryExpr : Expr { public Query Q; }
    sealed class ExistsExpr : Expr { public Query Q; }
    sealed class InExpr : Expr { public Expr E; public bool Not; public List<Expr> List; public Query Q; }
    sealed class BetweenExpr : Expr { public Expr E; public bool Not; public Expr Lo, Hi; }
    sealed class LikeExpr : Expr { public Expr E; public bool Not; public Expr Pattern; public Expr Escape; }
    sealed class IsNullExpr : Expr { public Expr E; public bool Not; }
    sealed class WordExpr : Expr { public string Word; }                         // datepart argument: dd, hh, ...

    // ---------- queries ----------
    sealed class SelectItem { public Expr E; public string Alias; public string AssignVar; }
    abstract class TableSource { }
    sealed class TableRef : TableSource { public string Name; public string Alias; }
    sealed class DerivedTable : TableSource { public Query Q; public string Alias; }
    sealed class JoinSource : TableSource { public TableSource L, R; public string Kind; public Expr On; }
    sealed class SelectCore
    {
        public bool Distinct; public Expr Top; public List<SelectItem> Items = new();
        public List<TableSource> From = new(); public Expr Where; public List<Expr> GroupBy = new(); public Expr Having;
    }
    sealed class OrderItem { public Expr E; public bool Desc; }
    sealed class Query { public List<SelectCore> Cores = new(); public List<string> SetOps = new(); public List<OrderItem> OrderBy = new(); }

    // ---------- statements ----------
    abstract class Stmt { public int Line; }
    sealed class SelectStmt : Stmt { public Query Q; }
    sealed class InsertStmt : Stmt { public string Table; public List<string> Columns; public List<List<Expr>> Rows; public Query Select; public bool DefaultValues; }
    sealed class InsertBulkStmt : Stmt { public string Table; }
    sealed class SetClause { public string Column; public string Var; public Expr E; }
    sealed class UpdateStmt : Stmt { public string Target; public List<SetClause> Sets = new(); public List<TableSource> From = new(); public Expr Where; public Expr Top; }
    sealed class DeleteStmt : Stmt { public string Target; public List<TableSource> From = new(); public Expr Where; public Expr Top; }
    sealed class IfStmt : Stmt { public Expr Cond; public Stmt Then; public Stmt Else; }
    sealed class BlockStmt : Stmt { public List<Stmt> Body = new(); }
    sealed class WhileStmt : Stmt { public Expr Cond; public Stmt Body; }
    sealed class BreakStmt : Stmt { }
    sealed class ContinueStmt : Stmt { }
    sealed class DeclareStmt : Stmt { public List<(string Name, TypeSpec Type, Expr Init)> Vars = new(); }
    sealed class SetVarStmt : Stmt { public string Var; public string Op; public Expr E; }
    sealed class SetOptionStmt : Stmt { public string Option; public string Value; }
    sealed class ReturnStmt : Stmt { public Expr E; }
    sealed class ExecArg { public string Name; public Expr Value; public bool Output; }
    sealed class ExecStmt : Stmt { public string ReturnVar; public string Proc; public List<ExecArg> Args = new(); public Expr Dynamic; }
    sealed class TranStmt : Stmt { public string Kind; }                         // BEGIN, COMMIT, ROLLBACK
    sealed class ColumnDef
    {
        public string Name; public TypeSpec Type; public bool Identity; public long Seed = 1; public long Increment = 1;
        public bool NotNull; public Expr Default; public bool PrimaryKey; public bool Unique;
    }
    sealed class CreateTableStmt : Stmt { public string Name; public List<ColumnDef> Columns = new(); public List<string> PrimaryKey; public List<List<string>> Uniques = new(); }
    sealed class CreateViewStmt : Stmt { public string Name; public Query Q; }
    sealed class CreateIndexStmt : Stmt { public string Name; public string Table; public bool Unique; public List<(string Col, bool Desc)> Columns = new(); }
    sealed class ProcParam { public string Name; public TypeSpec Type; public Expr Default; public bool Output; }
    sealed class CreateProcStmt : Stmt { public string Name; public bool Alter; public List<ProcParam> Params = new(); public List<Stmt> Body = new(); public string Text; }
    sealed class DropStmt : Stmt { public string Kind; public string Name; public string Table; }
    sealed class AlterTableStmt : Stmt { public string Table; public ColumnDef AddColumn; public string DefaultFor; public Expr Default; }
    sealed class CreateDatabaseStmt : Stmt { public string Name; }
    sealed class AlterDatabaseStmt : Stmt { public string Name; }
    sealed class UseStmt : Stmt { public string Name; }
    sealed class UpdateTextStmt : Stmt { public string Table; public string Column; public Expr Pointer, Offset, DeleteLength, Data; }
    sealed class RaiserrorStmt : Stmt { public Expr Message, Severity, State; public List<Expr> Args = new(); }
    sealed class PrintStmt : Stmt { public Expr E; }
}
