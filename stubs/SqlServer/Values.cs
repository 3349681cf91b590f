// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// Value conversions between T-SQL types (.NET values), SQLite storage and text.
// Storage: uniqueidentifier as lower-case text, datetime as 'yyyy-MM-dd HH:mm:ss.fff',
// bit as 0/1, money/decimal as SQLite numbers, binary as blobs.
using System;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    static class Values
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static readonly string[] DateFormats = {
            "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyy-M-d H:m:s.fff", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy-M-d",
            "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss.FFFFFFF",
            "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff", "yyyy/M/d", "yyyy/M/d H:m:s", "yyyy.M.d",
            "M/d/yyyy", "M/d/yyyy H:m:s", "M/d/yyyy h:m:s tt", "MMM d yyyy h:mmtt", "MMM d yyyy",
        };

        public static string FormatDate(DateTime d) => d.ToString(DateFormat, Inv);

        public static bool TryParseDate(string s, out DateTime d)
        {
            s = s.Trim();
            if (DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            return DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d);
        }

        public static DateTime ParseDate(object v)
        {
            if (v is DateTime dt) return dt;
            if (v is string s && TryParseDate(s, out var d)) return d;
            throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
        }

        // A .NET value as SQLite stores it.
        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case DBNull: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case byte x: return (long)x;
                case short x: return (long)x;
                case int x: return (long)x;
                case long x: return x;
                case float f: return (double)f;
                case double f: return f;
                case decimal m:
                    if (m == decimal.Truncate(m) && m >= long.MinValue && m <= long.MaxValue) return (long)m;
                    return (double)m;
                case Guid g: return g.ToString("D");
                case DateTime d: return FormatDate(d);
                case string s: return s;
                case byte[] b: return b;
            }
            return v.ToString();
        }

        // Converts a value (from SQLite or .NET) to the .NET value of the T-SQL type.
        public static object Coerce(object v, TypeSpec t)
        {
            if (v == null || v is DBNull) return null;
            if (t == null) return v is DBNull ? null : v;
            try
            {
                switch (t.Name)
                {
                    case "tinyint": { long x = ToLong(v, t); if (x < 0 || x > 255) throw Overflow(t); return (byte)x; }
                    case "smallint": { long x = ToLong(v, t); if (x < short.MinValue || x > short.MaxValue) throw Overflow(t); return (short)x; }
                    case "int": { long x = ToLong(v, t); if (x < int.MinValue || x > int.MaxValue) throw Overflow(t); return (int)x; }
                    case "bigint": return ToLong(v, t);
                    case "bit": return ToBool(v);
                    // Only the scale is applied here, with no precision check; SQL Server raises
                    // arithmetic overflow 8115 when the value has more digits than the declared
                    // precision allows.
                    case "decimal": return Math.Round(ToDecimal(v, t), Math.Min(t.Scale, 28), MidpointRounding.AwayFromZero);
                    case "money":
                    // Neither money nor smallmoney is range-checked here, while SQL Server gives
                    // an overflow error for values outside either type's range.
                    case "smallmoney": return Math.Round(ToDecimal(v, t), 4, MidpointRounding.AwayFromZero);
                    case "float": return ToDouble(v, t);
                    case "real": return (float)ToDouble(v, t);
                    // SQL Server rounds datetime values to increments of .000, .003 or .007
                    // seconds; this keeps the parsed value's full precision.
                    case "datetime": return ParseDate(v is string || v is DateTime ? v : throw Bad(v, t));
                    // SQL Server rounds smalldatetime up from 29.999 seconds; this looks only at
                    // whole seconds, so 29.999 seconds rounds down here.
                    case "smalldatetime": { var d = ParseDate(v is string || v is DateTime ? v : throw Bad(v, t)); return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0).AddMinutes(d.Second >= 30 ? 1 : 0); }
                    case "date": return ParseDate(v is string || v is DateTime ? v : throw Bad(v, t)).Date;
                    case "uniqueidentifier":
                        if (v is Guid) return v;
                        if (v is byte[] gb && gb.Length == 16) return new Guid(gb);
                        if (v is string gs && Guid.TryParse(gs.Trim(), out var g)) return g;
                        throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                    case "image":
                    case "varbinary":
                    case "binary":
                        {
                            byte[] b = v switch
                            {
                                byte[] x => x,
                                string s => Encoding.Unicode.GetBytes(s),
                                Guid g2 => g2.ToByteArray(),
                                long l => BigEndian(l, 8),
                                int i => BigEndian(i, 4),
                                _ => throw Bad(v, t),
                            };
                            if (t.Length > 0 && b.Length > t.Length) Array.Resize(ref b, t.Length);
                            return b;
                        }
                    default:
                        if (t.IsString)
                        {
                            string s = ToText(v);
                            if (t.Length > 0 && s.Length > t.Length) s = s.Substring(0, t.Length);
                            return s;
                        }
                        throw Bad(v, t);
                }
            }
            catch (FormatException) { throw Bad(v, t); }
            catch (OverflowException) { throw Overflow(t); }
        }

        static byte[] BigEndian(long v, int n)
        {
            var b = new byte[n];
            for (int i = n - 1; i >= 0; i--) { b[i] = (byte)v; v >>= 8; }
            return b;
        }

        static SqlError Overflow(TypeSpec t) => new SqlError(8115, "Arithmetic overflow error converting expression to data type " + t.Name + ".");
        static SqlError Bad(object v, TypeSpec t) =>
            new SqlError(245, "Conversion failed when converting the value '" + Short(ToTextSafe(v)) + "' to data type " + t.Name + ".");
        static string Short(string s) => s.Length > 60 ? s.Substring(0, 60) + "..." : s;
        static string ToTextSafe(object v) { try { return ToText(v); } catch { return v.GetType().Name; } }

        public static long ToLong(object v, TypeSpec t = null)
        {
            switch (v)
            {
                case long l: return l;
                case int i: return i;
                case short s: return s;
                case byte b: return b;
                case bool b2: return b2 ? 1 : 0;
                case double d: return (long)Math.Truncate(d);
                case float f: return (long)Math.Truncate(f);
                case decimal m: return (long)decimal.Truncate(m);
                case string str:
                    str = str.Trim();
                    if (long.TryParse(str, NumberStyles.AllowLeadingSign, Inv, out var x)) return x;
                    throw new FormatException();
            }
            throw new FormatException();
        }

        public static bool ToBool(object v)
        {
            switch (v)
            {
                case bool b: return b;
                case string s:
                    s = s.Trim();
                    if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                    if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                    return ToDecimal(s, null) != 0;
                case double d: return d != 0;
                case decimal m: return m != 0;
                case byte[]: throw new FormatException();
                default: return ToLong(v) != 0;
            }
        }

        public static decimal ToDecimal(object v, TypeSpec t)
        {
            switch (v)
            {
                case decimal m: return m;
                case double d: return decimal.Parse(d.ToString("R", Inv), NumberStyles.Float, Inv);
                case float f: return (decimal)f;
                case bool b: return b ? 1 : 0;
                case string s: return decimal.Parse(s.Trim(), NumberStyles.Float, Inv);
                case byte[]: throw new FormatException();
                case Guid: throw new FormatException();
                case DateTime: throw new FormatException();
                default: return ToLong(v);
            }
        }

        public static double ToDouble(object v, TypeSpec t)
        {
            switch (v)
            {
                case double d: return d;
                case float f: return f;
                case decimal m: return (double)m;
                case string s: return double.Parse(s.Trim(), NumberStyles.Float, Inv);
                case byte[]: throw new FormatException();
                case Guid: throw new FormatException();
                case DateTime: throw new FormatException();
                default: return ToLong(v);
            }
        }

        public static string ToText(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return s;
                // SQL Server's default float-to-text conversion gives at most six significant
                // digits, switching to scientific form for large values; the round-trip format
                // used here keeps every digit.
                case double d: return d.ToString("R", Inv);
                case float f: return f.ToString("R", Inv);
                case decimal m: return m.ToString(Inv);
                case bool b: return b ? "1" : "0";
                case Guid g: return g.ToString("D");
                case DateTime d: return FormatDate(d);
                // SQL Server's default conversion of binary to character data reinterprets the
                // bytes as characters; this 0x hex form matches its style 1 conversion instead.
                case byte[] b: return "0x" + Convert.ToHexString(b);
                case IFormattable f: return f.ToString(null, Inv);
            }
            return v.ToString();
        }

        // Type of a value when no declared type is known (integer fitting int32 → int, …).
        public static TypeSpec TypeOfValue(object v) => v switch
        {
            null => null,
            DBNull => null,
            long l => l >= int.MinValue && l <= int.MaxValue ? TypeSpec.Int : TypeSpec.BigInt,
            int => TypeSpec.Int,
            short => new TypeSpec("smallint"),
            byte => new TypeSpec("tinyint"),
            bool => TypeSpec.Bit,
            double => TypeSpec.Float,
            float => new TypeSpec("real"),
            decimal => new TypeSpec("decimal", 0, 38, 10),
            Guid => TypeSpec.Guid,
            DateTime => TypeSpec.DateTime,
            byte[] => TypeSpec.VarBinaryMax,
            _ => TypeSpec.NVarCharMax,
        };

        // Splits a decimal into magnitude scaled to `scale` digits and sign.
        public static BigInteger ScaledMagnitude(decimal d, int scale, out bool negative)
        {
            negative = d < 0;
            d = Math.Abs(Math.Round(d, Math.Min(scale, 28), MidpointRounding.AwayFromZero));
            int[] bits = decimal.GetBits(d);
            int curScale = (bits[3] >> 16) & 0xFF;
            var mant = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            if (scale > curScale) mant *= BigInteger.Pow(10, scale - curScale);
            else if (scale < curScale) mant /= BigInteger.Pow(10, curScale - scale);
            return mant;
        }
    }
}
