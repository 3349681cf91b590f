// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// T-SQL built-in functions registered as SQLite functions (tsql_*), working on the
// stand-in's storage formats (see Values.cs).
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Functions
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Register(SqliteConnection c)
        {
            c.CreateFunction("tsql_getdate", () => Values.FormatDate(DateTime.Now), false);
            c.CreateFunction("tsql_getutcdate", () => Values.FormatDate(DateTime.UtcNow), false);
            c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString("D"), false);
            c.CreateFunction<string, object, object, object>("tsql_datediff", DateDiff, true);
            c.CreateFunction<string, object, object, object>("tsql_dateadd", DateAdd, true);
            c.CreateFunction<string, object, object>("tsql_datepart", DatePart, true);
            c.CreateFunction<object, object>("tsql_len", v => IsNull(v) ? null : (object)(long)Values.ToText(v).TrimEnd(' ').Length, true);
            // For text the stub always counts two bytes per character and for numbers the length
            // of their text. SQL Server counts one byte per character for varchar and the type's
            // fixed size for numbers, such as 4 for int.
            c.CreateFunction<object, object>("tsql_datalength", v => IsNull(v) ? null : v is byte[] b ? b.Length : v is string s ? (object)(long)(s.Length * 2) : (long)Values.ToText(v).Length, true);
            c.CreateFunction<object>("tsql_charindex", CharIndex, true);
            c.CreateFunction<object, object, object>("tsql_patindex", PatIndex, true);
            c.CreateFunction<object, object, object>("tsql_left", (s, n) => IsNull(s) || IsNull(n) ? null : Left(Values.ToText(s), (int)Values.ToLong(n)), true);
            c.CreateFunction<object, object, object>("tsql_right", (s, n) => IsNull(s) || IsNull(n) ? null : Right(Values.ToText(s), (int)Values.ToLong(n)), true);
            c.CreateFunction<object, object>("tsql_lower", v => IsNull(v) ? null : Values.ToText(v).ToLowerInvariant(), true);
            c.CreateFunction<object, object>("tsql_upper", v => IsNull(v) ? null : Values.ToText(v).ToUpperInvariant(), true);
            c.CreateFunction<object, object, object>("tsql_add", Add, true);
            c.CreateFunction<object, object, object>("tsql_like", (s, p) => IsNull(s) || IsNull(p) ? null : (object)(LikeRegex(Values.ToText(p)).IsMatch(Values.ToText(s)) ? 1L : 0L), true);
            c.CreateFunction<object>("tsql_cast", Cast, true);
            c.CreateFunction<object, object>("tsql_textptr", r => IsNull(r) ? null : TextPtr(Values.ToLong(r)), true);
            // Only the part after the last dot is looked up, so the schema is ignored, and a
            // procedure's id is its row id negated. SQL Server resolves the schema and gives
            // positive ids for user procedures.
            c.CreateFunction<object, object>("tsql_object_id", n => IsNull(n) ? null : ObjectId(c, Values.ToText(n)), false);
        }

        static bool IsNull(object v) => v == null || v is DBNull;

        // OBJECT_ID('[dbo].[name]'): the table's, view's or procedure's row id, or NULL where none is so named.
        static object ObjectId(SqliteConnection c, string name)
        {
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT rowid FROM sqlite_master WHERE type IN ('table', 'view') AND name = @n COLLATE NOCASE " +
                "UNION ALL SELECT -rowid FROM standin_proc WHERE name = @n";
            cmd.Parameters.AddWithValue("@n", name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']'));
            return cmd.ExecuteScalar();
        }

        static string Left(string s, int n) => n < 0 ? throw new SqlError(536, "Invalid length parameter passed to the LEFT function.") : s.Length <= n ? s : s.Substring(0, n);
        static string Right(string s, int n) => n < 0 ? throw new SqlError(536, "Invalid length parameter passed to the RIGHT function.") : s.Length <= n ? s : s.Substring(s.Length - n);

        /// <summary>
        /// The 16-byte pointer is the row id in the first eight bytes and fixed marker bytes after;
        /// RowIdFromTextPtr accepts only that layout, whereas SQL Server's text pointer is opaque.
        /// </summary>
        public static byte[] TextPtr(long rowid)
        {
            var b = new byte[16];
            BitConverter.GetBytes(rowid).CopyTo(b, 0);
            Encoding.ASCII.GetBytes("stand-in").CopyTo(b, 8);
            return b;
        }

        public static long RowIdFromTextPtr(byte[] p)
        {
            if (p == null || p.Length != 16 || Encoding.ASCII.GetString(p, 8, 8) != "stand-in")
                throw new SqlError(7133, "NULL textptr (text, ntext, or image pointer) passed to UpdateText function.");
            return BitConverter.ToInt64(p, 0);
        }

        // T-SQL '+': string concatenation when either side is text, else addition.
        static object Add(object a, object b)
        {
            // SQL Server converts the text side to the number's type when the other side is
            // numeric, so '1' + 1 gives 2. This stub concatenates and gives '11'.
            if (IsNull(a) || IsNull(b)) return null;
            if (a is string || b is string) return Values.ToText(a) + Values.ToText(b);
            if (a is long x && b is long y) return x + y;
            return Values.ToDouble(a, null) + Values.ToDouble(b, null);
        }

        static object CharIndex(object[] a)
        {
            if (a.Length < 2 || IsNull(a[0]) || IsNull(a[1])) return null;
            string needle = Values.ToText(a[0]), hay = Values.ToText(a[1]);
            int start = a.Length > 2 && !IsNull(a[2]) ? Math.Max(1, (int)Values.ToLong(a[2])) : 1;
            if (start > hay.Length) return 0L;
            return (long)(hay.IndexOf(needle, start - 1, StringComparison.OrdinalIgnoreCase) + 1);
        }

        // T-SQL LIKE pattern (%, _, [abc], [^a]) as an anchored, case-insensitive regex.
        public static Regex LikeRegex(string p)
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[')
                {
                    int j = p.IndexOf(']', i + 1);
                    if (j < 0) { sb.Append(Regex.Escape("[")); continue; }
                    string set = p.Substring(i + 1, j - i - 1);
                    bool neg = set.StartsWith("^");
                    if (neg) set = set.Substring(1);
                    sb.Append('[').Append(neg ? "^" : "").Append(set.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                    i = j;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            sb.Append('$');
            return new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }

        static object PatIndex(object pattern, object value)
        {
            if (IsNull(pattern) || IsNull(value)) return null;
            string p = Values.ToText(pattern), s = Values.ToText(value);
            if (!p.StartsWith("%")) return LikeRegex(p).IsMatch(s) ? 1L : 0L;
            var rest = LikeRegex(p.Substring(1));
            for (int i = 0; i < s.Length; i++)
                if (rest.IsMatch(s.Substring(i))) return (long)(i + 1);
            return 0L;
        }

        static string Part(string p) => p.ToLowerInvariant() switch
        {
            "year" or "yy" or "yyyy" => "year",
            "quarter" or "qq" or "q" => "quarter",
            "month" or "mm" or "m" => "month",
            "dayofyear" or "dy" or "y" => "dayofyear",
            "day" or "dd" or "d" => "day",
            "week" or "wk" or "ww" => "week",
            "weekday" or "dw" or "w" => "weekday",
            "hour" or "hh" => "hour",
            "minute" or "mi" or "n" => "minute",
            "second" or "ss" or "s" => "second",
            "millisecond" or "ms" => "millisecond",
            _ => throw new SqlError(155, "'" + p + "' is not a recognized datepart option."),
        };

        static readonly DateTime Sunday = new DateTime(1899, 12, 31); // a Sunday before 1900-01-01

        static object DateDiff(string part, object a, object b)
        {
            if (IsNull(a) || IsNull(b)) return null;
            DateTime x = Values.ParseDate(a), y = Values.ParseDate(b);
            switch (Part(part))
            {
                case "year": return (long)(y.Year - x.Year);
                case "quarter": return (long)((y.Year * 4 + (y.Month - 1) / 3) - (x.Year * 4 + (x.Month - 1) / 3));
                case "month": return (long)((y.Year * 12 + y.Month) - (x.Year * 12 + x.Month));
                case "day":
                case "dayofyear":
                case "weekday": return (long)(y.Date - x.Date).TotalDays;
                case "week": return (long)(Math.Floor((y.Date - Sunday).TotalDays / 7) - Math.Floor((x.Date - Sunday).TotalDays / 7));
                case "hour": return Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour);
                case "minute": return Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute);
                case "second": return Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond);
                default: return Trunc(y, TimeSpan.TicksPerMillisecond) - Trunc(x, TimeSpan.TicksPerMillisecond);
            }
        }

        static long Trunc(DateTime d, long unit) => d.Ticks / unit;

        static object DateAdd(string part, object n, object d)
        {
            if (IsNull(n) || IsNull(d)) return null;
            DateTime x = Values.ParseDate(d);
            long k = Values.ToLong(n);
            DateTime r = Part(part) switch
            {
                "year" => x.AddYears((int)k),
                "quarter" => x.AddMonths((int)k * 3),
                "month" => x.AddMonths((int)k),
                "week" => x.AddDays(k * 7),
                "hour" => x.AddHours(k),
                "minute" => x.AddMinutes(k),
                "second" => x.AddSeconds(k),
                "millisecond" => x.AddMilliseconds(k),
                _ => x.AddDays(k),
            };
            return Values.FormatDate(r);
        }

        static object DatePart(string part, object d)
        {
            if (IsNull(d)) return null;
            DateTime x = Values.ParseDate(d);
            // Week and weekday always count from Sunday as day 1. SQL Server's DATEPART week and
            // weekday follow SET DATEFIRST, which this stub ignores.
            return Part(part) switch
            {
                "year" => (long)x.Year,
                "quarter" => (long)((x.Month - 1) / 3 + 1),
                "month" => (long)x.Month,
                "dayofyear" => (long)x.DayOfYear,
                "day" => (long)x.Day,
                "week" => (long)((x.DayOfYear + (int)new DateTime(x.Year, 1, 1).DayOfWeek - 1) / 7 + 1),
                "weekday" => (long)x.DayOfWeek + 1,
                "hour" => (long)x.Hour,
                "minute" => (long)x.Minute,
                "second" => (long)x.Second,
                _ => (long)x.Millisecond,
            };
        }

        // tsql_cast(value, 'target type', style, 'source type'): CAST/CONVERT in storage form.
        static object Cast(object[] a)
        {
            object v = a[0];
            if (IsNull(v)) return null;
            var target = TypeSpec.FromDeclared((string)a[1]);
            long style = a.Length > 2 && !IsNull(a[2]) ? Values.ToLong(a[2]) : 0;
            var source = a.Length > 3 && !IsNull(a[3]) ? TypeSpec.FromDeclared((string)a[3]) : null;
            if (target.IsString)
            {
                string s;
                if (source != null && source.IsDate) s = FormatDateStyle(Values.ParseDate(v), style);
                else if (source != null && source.IsGuid) s = Values.ToText(v).ToUpperInvariant();
                else if (source != null && source.Name == "bit") s = Values.ToBool(v) ? "1" : "0";
                else if (source != null && (source.Name == "money" || source.Name == "smallmoney")) s = Values.ToDecimal(v, source).ToString("0.00", Inv);
                else if (source != null && source.Name == "decimal") s = Values.ToDecimal(v, source).ToString("F" + source.Scale, Inv);
                else if (v is byte[] b) s = Encoding.Unicode.GetString(b);
                else s = Values.ToText(v);
                if (target.Length > 0 && s.Length > target.Length) s = s.Substring(0, target.Length);
                return s;
            }
            if (target.IsDate && v is string ds && (style == 112 || style == 12) && ds.Trim().Length >= 6)
                return Values.ToSqlite(Values.Coerce(DateTime.ParseExact(ds.Trim(), style == 112 ? "yyyyMMdd" : "yyMMdd", Inv), target));
            if (target.IsInteger && v is double dv) v = Math.Truncate(dv);
            return Values.ToSqlite(Values.Coerce(v, target));
        }

        /// <summary>
        /// Styles not listed here throw. SQL Server's CONVERT accepts further date styles, such as
        /// 104.
        /// </summary>
        static string FormatDateStyle(DateTime d, long style) => style switch
        {
            101 => d.ToString("MM/dd/yyyy", Inv),
            1 => d.ToString("MM/dd/yy", Inv),
            102 => d.ToString("yyyy.MM.dd", Inv),
            2 => d.ToString("yy.MM.dd", Inv),
            103 => d.ToString("dd/MM/yyyy", Inv),
            111 => d.ToString("yyyy/MM/dd", Inv),
            11 => d.ToString("yy/MM/dd", Inv),
            112 => d.ToString("yyyyMMdd", Inv),
            12 => d.ToString("yyMMdd", Inv),
            108 or 8 => d.ToString("HH:mm:ss", Inv),
            120 or 20 => d.ToString("yyyy-MM-dd HH:mm:ss", Inv),
            121 or 21 or 25 => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv),
            23 => d.ToString("yyyy-MM-dd", Inv),
            126 or 127 => d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv),
            0 or 100 => d.ToString("MMM dd yyyy h:mmtt", Inv).Replace(" 0", "  "),
            _ => throw SqlError.Unsupported("CONVERT style " + style),
        };
    }
}
