// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// TDS 7.4 wire format: packet framing, the response token writer (COLMETADATA, ROW, DONE,
// ERROR, ENVCHANGE, LOGINACK, RETURNSTATUS, RETURNVALUE) and the reader of typed values
// that clients send (RPC parameters).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    static class TdsConst
    {
        public const byte PktSqlBatch = 1, PktRpc = 3, PktReply = 4, PktAttention = 6, PktBulk = 7, PktTm = 14, PktLogin7 = 16, PktPrelogin = 18;
        public const byte StatusEom = 0x01, StatusReset = 0x08, StatusResetSkipTran = 0x10;
        public const byte TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5, CmdExec = 0xE0;
        // Korean_Wansung_CI_AS: LCID 0x0412, ignore case/kana/width, sort id 0.
        public static readonly byte[] Collation = { 0x12, 0x04, 0xD0, 0x00, 0x00 };
    }

    // Reads whole messages (one or more packets up to EOM).
    sealed class TdsMessage
    {
        public byte Type;
        public byte Status;   // status of the first packet (RESETCONNECTION flags)
        public byte[] Data;

        public static TdsMessage Read(Stream s)
        {
            var msg = new TdsMessage();
            var ms = new MemoryStream();
            bool first = true;
            var hdr = new byte[8];
            while (true)
            {
                if (!ReadExact(s, hdr, 8)) return null;
                int len = (hdr[2] << 8) | hdr[3];
                if (len < 8) throw new IOException("bad TDS packet length");
                var body = new byte[len - 8];
                if (!ReadExact(s, body, body.Length)) return null;
                if (first) { msg.Type = hdr[0]; msg.Status = hdr[1]; first = false; }
                ms.Write(body, 0, body.Length);
                if ((hdr[1] & TdsConst.StatusEom) != 0) break;
            }
            msg.Data = ms.ToArray();
            return msg;
        }

        static bool ReadExact(Stream s, byte[] b, int n)
        {
            int off = 0;
            while (off < n)
            {
                int r = s.Read(b, off, n - off);
                if (r <= 0) return false;
                off += r;
            }
            return true;
        }

        public static void Send(Stream s, byte type, byte[] data, int packetSize, int spid)
        {
            int max = Math.Max(512, packetSize) - 8;
            int off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n >= data.Length;
                var pkt = new byte[n + 8];
                pkt[0] = type;
                pkt[1] = (byte)(last ? TdsConst.StatusEom : 0);
                pkt[2] = (byte)((n + 8) >> 8); pkt[3] = (byte)(n + 8);
                pkt[4] = (byte)(spid >> 8); pkt[5] = (byte)spid;
                pkt[6] = id++; pkt[7] = 0;
                Buffer.BlockCopy(data, off, pkt, 8, n);
                s.Write(pkt, 0, pkt.Length);
                off += n;
            } while (off < data.Length);
            s.Flush();
        }
    }

    // Builds a response token stream; DONE tokens get DONE_MORE when more tokens follow.
    sealed class TdsWriter
    {
        readonly MemoryStream _ms = new();
        readonly BinaryWriter _w;
        int _lastDone = -1;
        public bool LastIsDone => _lastDone >= 0;
        public long Length => _ms.Length;

        public TdsWriter() { _w = new BinaryWriter(_ms, Encoding.Unicode); }

        void Begin(byte token)
        {
            if (_lastDone >= 0)
            {
                _w.Flush();
                var buf = _ms.GetBuffer();
                buf[_lastDone + 1] |= (byte)TdsConst.DoneMore;
                _lastDone = -1;
            }
            _w.Write(token);
        }

        public byte[] ToArray() { _w.Flush(); return _ms.ToArray(); }

        void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s.Substring(0, 255); _w.Write((byte)s.Length); _w.Write(Encoding.Unicode.GetBytes(s)); }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            Begin(token);
            _w.Flush();
            _lastDone = (int)_ms.Position - 1;
            _w.Write(status);
            _w.Write(curCmd);
            _w.Write((ulong)count);
        }

        public void Message(bool error, int number, byte state, byte cls, string msg, string proc, int line)
        {
            var body = new MemoryStream();
            var bw = new BinaryWriter(body);
            bw.Write(number); bw.Write(state); bw.Write(cls);
            msg ??= "";
            if (msg.Length > 4000) msg = msg.Substring(0, 4000);
            bw.Write((ushort)msg.Length); bw.Write(Encoding.Unicode.GetBytes(msg));
            // The server name in every message token is fixed here, whereas SQL Server sends its
            // own instance name.
            string server = "STANDIN";
            bw.Write((byte)server.Length); bw.Write(Encoding.Unicode.GetBytes(server));
            proc ??= "";
            if (proc.Length > 128) proc = proc.Substring(0, 128);
            bw.Write((byte)proc.Length); bw.Write(Encoding.Unicode.GetBytes(proc));
            bw.Write(line);
            bw.Flush();
            Begin(error ? (byte)0xAA : (byte)0xAB);
            _w.Write((ushort)body.Length);
            _w.Write(body.ToArray());
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            var nv = Encoding.Unicode.GetBytes(newValue ?? ""); var ov = Encoding.Unicode.GetBytes(oldValue ?? "");
            Begin(0xE3);
            _w.Write((ushort)(1 + 1 + nv.Length + 1 + ov.Length));
            _w.Write(type);
            _w.Write((byte)(nv.Length / 2)); _w.Write(nv);
            _w.Write((byte)(ov.Length / 2)); _w.Write(ov);
        }

        public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
        {
            newValue ??= Array.Empty<byte>(); oldValue ??= Array.Empty<byte>();
            Begin(0xE3);
            _w.Write((ushort)(1 + 1 + newValue.Length + 1 + oldValue.Length));
            _w.Write(type);
            _w.Write((byte)newValue.Length); _w.Write(newValue);
            _w.Write((byte)oldValue.Length); _w.Write(oldValue);
        }

        public void LoginAck(string progName)
        {
            Begin(0xAD);
            _w.Write((ushort)(1 + 4 + 1 + progName.Length * 2 + 4));
            _w.Write((byte)1);                                  // SQL_TSQL
            _w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });     // TDS 7.4
            BVarChar(progName);
            // The reported server version never changes here, whereas SQL Server reports its own
            // build.
            _w.Write(new byte[] { 11, 0, 0x08, 0x34 });          // 11.0.2100
        }

        public void ReturnStatus(int value) { Begin(0x79); _w.Write(value); }

        public void ReturnValue(ushort ordinal, string name, TypeSpec wire, object value)
        {
            Begin(0xAC);
            _w.Write(ordinal);
            BVarChar(name);
            _w.Write((byte)0x01);          // output parameter
            _w.Write((uint)0);             // user type
            _w.Write((ushort)0x0001);      // nullable
            TypeInfo(wire);
            Value(wire, value);
        }

        public void ColMetadata(IList<string> names, IList<TypeSpec> wire, bool[] identity = null)
        {
            Begin(0x81);
            _w.Write((ushort)names.Count);
            for (int i = 0; i < names.Count; i++)
            {
                _w.Write((uint)0);
                // Every column is flagged nullable (0x0001), with 0x0010 added for an identity
                // column, whereas SQL Server clears the nullable bit for NOT NULL columns.
                _w.Write((ushort)(identity != null && identity[i] ? 0x0011 : 0x0001));
                TypeInfo(wire[i]);
                BVarChar(names[i]);
            }
        }

        public void Row(IList<TypeSpec> wire, object[] values)
        {
            Begin(0xD1);
            for (int i = 0; i < wire.Count; i++) Value(wire[i], values[i]);
        }

        // ---- types on the wire ----
        // The type sent for a column/parameter of T-SQL type t holding these values: strings go as
        // nvarchar(n) or nvarchar(max), binaries as varbinary(n) or varbinary(max).
        public static TypeSpec Wire(TypeSpec t, IEnumerable<object> values)
        {
            // Every string type, including varchar, char and text, goes out as nvarchar and every
            // binary type as varbinary, whereas SQL Server keeps each column's declared type. A
            // declared length that a value exceeds is widened here: nvarchar(10) holding a
            // 20-character value is sent as nvarchar(4000), and one holding 5000 characters as
            // nvarchar(max).
            if (t.IsString)
            {
                int n = t.Name is "ntext" or "text" || t.Length <= 0 || t.Length > 4000 ? -1 : t.Length;
                if (n > 0 && values.Any(v => v is string s && s.Length > n)) n = values.Max(v => v is string s ? s.Length : 0) <= 4000 ? 4000 : -1;
                return new TypeSpec("nvarchar", n);
            }
            if (t.IsBinary)
            {
                int n = t.Name == "image" || t.Length <= 0 || t.Length > 8000 ? -1 : t.Length;
                if (n > 0 && values.Any(v => v is byte[] b && b.Length > n)) n = values.Max(v => v is byte[] b ? b.Length : 0) <= 8000 ? 8000 : -1;
                return new TypeSpec("varbinary", n);
            }
            return t;
        }

        static byte DecimalLen(int prec) => prec <= 9 ? (byte)5 : prec <= 19 ? (byte)9 : prec <= 28 ? (byte)13 : (byte)17;

        void TypeInfo(TypeSpec t)
        {
            switch (t.Name)
            {
                case "tinyint": _w.Write((byte)0x26); _w.Write((byte)1); break;
                case "smallint": _w.Write((byte)0x26); _w.Write((byte)2); break;
                case "int": _w.Write((byte)0x26); _w.Write((byte)4); break;
                case "bigint": _w.Write((byte)0x26); _w.Write((byte)8); break;
                case "bit": _w.Write((byte)0x68); _w.Write((byte)1); break;
                case "float": _w.Write((byte)0x6D); _w.Write((byte)8); break;
                case "real": _w.Write((byte)0x6D); _w.Write((byte)4); break;
                case "money": _w.Write((byte)0x6E); _w.Write((byte)8); break;
                case "smallmoney": _w.Write((byte)0x6E); _w.Write((byte)4); break;
                case "decimal": _w.Write((byte)0x6A); _w.Write(DecimalLen(t.Precision)); _w.Write((byte)t.Precision); _w.Write((byte)t.Scale); break;
                case "datetime": _w.Write((byte)0x6F); _w.Write((byte)8); break;
                case "smalldatetime": _w.Write((byte)0x6F); _w.Write((byte)4); break;
                case "date": _w.Write((byte)0x28); break;
                case "uniqueidentifier": _w.Write((byte)0x24); _w.Write((byte)16); break;
                // Every nvarchar column, return value and parameter is described with the one
                // fixed collation, whereas SQL Server sends the collation of each column or value.
                case "nvarchar": _w.Write((byte)0xE7); _w.Write((ushort)(t.Length < 0 ? 0xFFFF : t.Length * 2)); _w.Write(TdsConst.Collation); break;
                case "varbinary": _w.Write((byte)0xA5); _w.Write((ushort)(t.Length < 0 ? 0xFFFF : t.Length)); break;
                // Any other type throws here, while SQL Server also has wire forms for types such
                // as datetime2, time, datetimeoffset and xml.
                default: throw new InvalidOperationException("no wire type for " + t);
            }
        }

        static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        void Value(TypeSpec t, object v)
        {
            if (v == null)
            {
                if (t.Name == "nvarchar" || t.Name == "varbinary")
                {
                    if (t.Length < 0) _w.Write(ulong.MaxValue); else _w.Write((ushort)0xFFFF);
                }
                else _w.Write((byte)0);
                return;
            }
            switch (t.Name)
            {
                case "tinyint": _w.Write((byte)1); _w.Write(Convert.ToByte(v)); break;
                case "smallint": _w.Write((byte)2); _w.Write(Convert.ToInt16(v)); break;
                case "int": _w.Write((byte)4); _w.Write(Convert.ToInt32(v)); break;
                case "bigint": _w.Write((byte)8); _w.Write(Convert.ToInt64(v)); break;
                case "bit": _w.Write((byte)1); _w.Write((byte)((bool)v ? 1 : 0)); break;
                case "float": _w.Write((byte)8); _w.Write(Convert.ToDouble(v)); break;
                case "real": _w.Write((byte)4); _w.Write(Convert.ToSingle(v)); break;
                case "money":
                    {
                        long m = (long)Math.Round((decimal)v * 10000m, MidpointRounding.AwayFromZero);
                        _w.Write((byte)8); _w.Write((int)(m >> 32)); _w.Write((uint)m);
                        break;
                    }
                case "smallmoney": _w.Write((byte)4); _w.Write((int)Math.Round((decimal)v * 10000m, MidpointRounding.AwayFromZero)); break;
                case "decimal":
                    {
                        byte len = DecimalLen(t.Precision);
                        var mag = Values.ScaledMagnitude((decimal)v, t.Scale, out bool neg);
                        var bytes = mag.ToByteArray(isUnsigned: true, isBigEndian: false);
                        if (bytes.Length > len - 1) throw new SqlError(8115, "Arithmetic overflow error converting numeric to data type numeric.");
                        _w.Write(len);
                        _w.Write((byte)(neg ? 0 : 1));
                        var padded = new byte[len - 1];
                        Buffer.BlockCopy(bytes, 0, padded, 0, bytes.Length);
                        _w.Write(padded);
                        break;
                    }
                case "datetime":
                    {
                        var d = (DateTime)v;
                        int days = (int)(d.Date - Epoch1900).TotalDays;
                        long ticks = (long)Math.Round(d.TimeOfDay.Ticks / (double)TimeSpan.TicksPerMillisecond * 0.3, MidpointRounding.AwayFromZero);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        _w.Write((byte)8); _w.Write(days); _w.Write((uint)ticks);
                        break;
                    }
                case "smalldatetime":
                    {
                        var d = (DateTime)v;
                        // Seconds are dropped here, whereas SQL Server rounds a value to the
                        // nearest minute when it is converted to smalldatetime.
                        _w.Write((byte)4); _w.Write((ushort)(d.Date - Epoch1900).TotalDays); _w.Write((ushort)(d.Hour * 60 + d.Minute));
                        break;
                    }
                case "date":
                    {
                        int days = (int)(((DateTime)v).Date - DateTime.MinValue).TotalDays;
                        _w.Write((byte)3); _w.Write((byte)days); _w.Write((byte)(days >> 8)); _w.Write((byte)(days >> 16));
                        break;
                    }
                case "uniqueidentifier": _w.Write((byte)16); _w.Write(((Guid)v).ToByteArray()); break;
                case "nvarchar": Var(t, Encoding.Unicode.GetBytes((string)v)); break;
                case "varbinary": Var(t, (byte[])v); break;
                default: throw new InvalidOperationException("no wire type for " + t);
            }
        }

        void Var(TypeSpec t, byte[] b)
        {
            if (t.Length >= 0) { _w.Write((ushort)b.Length); _w.Write(b); return; }
            _w.Write((ulong)b.Length);
            if (b.Length > 0) { _w.Write((uint)b.Length); _w.Write(b); }
            _w.Write((uint)0);
        }
    }

    // Type information of a value sent by the client (RPC parameter).
    sealed class TdsTypeInfo
    {
        public byte Type; public int MaxLen; public byte Precision, Scale; public byte[] Collation; public bool Plp;

        // The T-SQL type this declares.
        public TypeSpec ToTypeSpec()
        {
            switch (Type)
            {
                case 0x30: return new TypeSpec("tinyint");
                case 0x34: return new TypeSpec("smallint");
                case 0x38: return TypeSpec.Int;
                case 0x7F: return TypeSpec.BigInt;
                case 0x26: return MaxLen switch { 1 => new TypeSpec("tinyint"), 2 => new TypeSpec("smallint"), 8 => TypeSpec.BigInt, _ => TypeSpec.Int };
                case 0x32: case 0x68: return TypeSpec.Bit;
                case 0x3B: return new TypeSpec("real");
                case 0x3E: return TypeSpec.Float;
                case 0x6D: return MaxLen == 4 ? new TypeSpec("real") : TypeSpec.Float;
                case 0x3C: return TypeSpec.Money;
                case 0x7A: return new TypeSpec("smallmoney");
                case 0x6E: return MaxLen == 4 ? new TypeSpec("smallmoney") : TypeSpec.Money;
                case 0x6A: case 0x6C: return new TypeSpec("decimal", 0, Precision, Scale);
                case 0x3D: return TypeSpec.DateTime;
                case 0x3A: return new TypeSpec("smalldatetime");
                case 0x6F: return MaxLen == 4 ? new TypeSpec("smalldatetime") : TypeSpec.DateTime;
                case 0x28: return new TypeSpec("date");
                // A datetime2 parameter becomes datetime here, whereas SQL Server keeps it as
                // datetime2, with its wider range and up to seven fractional digits.
                case 0x2A: return TypeSpec.DateTime;
                case 0x24: return TypeSpec.Guid;
                case 0xE7: return new TypeSpec("nvarchar", Plp ? -1 : MaxLen / 2);
                case 0xEF: return new TypeSpec("nchar", MaxLen / 2);
                case 0xA7: return new TypeSpec("varchar", Plp ? -1 : MaxLen);
                case 0xAF: return new TypeSpec("char", MaxLen);
                case 0x63: return new TypeSpec("ntext");
                case 0x23: return new TypeSpec("text");
                // An xml parameter becomes nvarchar(max) here, whereas SQL Server types it as xml.
                case 0xF1: return TypeSpec.NVarCharMax;
                case 0xA5: return new TypeSpec("varbinary", Plp ? -1 : MaxLen);
                case 0xAD: return new TypeSpec("binary", MaxLen);
                case 0x22: return new TypeSpec("image");
            }
            throw SqlError.Unsupported("parameter TDS type 0x" + Type.ToString("X2"));
        }
    }

    // Reads little-endian primitives and typed values from a request payload.
    sealed class TdsReader
    {
        readonly byte[] _b;
        public int Pos;
        public TdsReader(byte[] b, int pos = 0) { _b = b; Pos = pos; }
        public bool AtEnd => Pos >= _b.Length;
        public byte Byte() => _b[Pos++];
        public ushort UShort() { ushort v = BitConverter.ToUInt16(_b, Pos); Pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(_b, Pos); Pos += 4; return v; }
        public uint UInt() { uint v = BitConverter.ToUInt32(_b, Pos); Pos += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(_b, Pos); Pos += 8; return v; }
        public ulong ULong() { ulong v = BitConverter.ToUInt64(_b, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(_b, Pos, r, 0, n); Pos += n; return r; }
        public string UnicodeChars(int n) { var s = Encoding.Unicode.GetString(_b, Pos, n * 2); Pos += n * 2; return s; }
        public string BVarChar() => UnicodeChars(Byte());

        public void SkipAllHeaders()
        {
            int total = Int();
            Pos += total - 4;
        }

        public TdsTypeInfo TypeInfo()
        {
            var ti = new TdsTypeInfo { Type = Byte() };
            switch (ti.Type)
            {
                case 0x30: ti.MaxLen = 1; break;
                case 0x32: ti.MaxLen = 1; break;
                case 0x34: ti.MaxLen = 2; break;
                case 0x38: ti.MaxLen = 4; break;
                case 0x7F: ti.MaxLen = 8; break;
                case 0x3A: ti.MaxLen = 4; break;
                case 0x3B: ti.MaxLen = 4; break;
                case 0x3C: ti.MaxLen = 8; break;
                case 0x3D: ti.MaxLen = 8; break;
                case 0x3E: ti.MaxLen = 8; break;
                case 0x7A: ti.MaxLen = 4; break;
                case 0x1F: ti.MaxLen = 0; break;
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                    ti.MaxLen = Byte(); break;
                case 0x6A: case 0x6C:
                    ti.MaxLen = Byte(); ti.Precision = Byte(); ti.Scale = Byte(); break;
                case 0x28: break;
                // Time (0x29) and datetimeoffset (0x2B) parameters are read here, but ToTypeSpec
                // and Value throw for them, whereas SQL Server accepts such parameters.
                case 0x29: case 0x2A: case 0x2B: ti.Scale = Byte(); break;
                case 0xA5: case 0xAD:
                    ti.MaxLen = UShort(); ti.Plp = ti.MaxLen == 0xFFFF; break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    ti.MaxLen = UShort(); ti.Plp = ti.MaxLen == 0xFFFF; ti.Collation = Bytes(5); break;
                case 0x22:
                    ti.MaxLen = Int(); break;
                case 0x23: case 0x63:
                    ti.MaxLen = Int(); ti.Collation = Bytes(5); break;
                case 0xF1:
                    ti.Plp = true;
                    // The schema collection named for an xml parameter is read past and not used,
                    // whereas SQL Server validates typed xml against it.
                    if (Byte() != 0) { BVarChar(); BVarChar(); UnicodeChars(UShort()); }
                    break;
                default:
                    throw SqlError.Unsupported("parameter TDS type 0x" + ti.Type.ToString("X2"));
            }
            return ti;
        }

        static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

        public object Value(TdsTypeInfo ti)
        {
            switch (ti.Type)
            {
                case 0x1F: return null;
                case 0x30: return Byte();
                case 0x32: return Byte() != 0;
                case 0x34: return (short)UShort();
                case 0x38: return Int();
                case 0x7F: return Long();
                case 0x3B: { float f = BitConverter.ToSingle(_b, Pos); Pos += 4; return (double)f; }
                case 0x3E: { double d = BitConverter.ToDouble(_b, Pos); Pos += 8; return d; }
                case 0x3C: return Money8();
                case 0x7A: return Int() / 10000m;
                case 0x3D: return DateTime8();
                case 0x3A: return DateTime4();
                case 0x26:
                    {
                        int n = Byte();
                        return n switch { 0 => null, 1 => Byte(), 2 => (short)UShort(), 4 => Int(), 8 => (object)Long(), _ => throw new IOException("bad INTN") };
                    }
                case 0x68: { int n = Byte(); return n == 0 ? null : Byte() != 0; }
                case 0x6D:
                    {
                        int n = Byte();
                        if (n == 0) return null;
                        if (n == 4) { float f = BitConverter.ToSingle(_b, Pos); Pos += 4; return (double)f; }
                        double d = BitConverter.ToDouble(_b, Pos); Pos += 8; return d;
                    }
                case 0x6E: { int n = Byte(); return n == 0 ? null : n == 4 ? Int() / 10000m : Money8(); }
                case 0x6F: { int n = Byte(); return n == 0 ? null : n == 4 ? DateTime4() : DateTime8(); }
                case 0x6A:
                case 0x6C:
                    {
                        int n = Byte();
                        if (n == 0) return null;
                        bool pos = Byte() == 1;
                        var mag = new BigInteger(Bytes(n - 1), isUnsigned: true, isBigEndian: false);
                        decimal d = (decimal)mag;
                        for (int i = 0; i < ti.Scale; i++) d /= 10m;
                        return pos ? d : -d;
                    }
                case 0x24: { int n = Byte(); return n == 0 ? null : new Guid(Bytes(16)); }
                case 0x28: { int n = Byte(); return n == 0 ? null : Date3(); }
                case 0x2A:
                    {
                        int n = Byte();
                        if (n == 0) return null;
                        int tlen = n - 3;
                        var tb = Bytes(tlen);
                        ulong units = 0;
                        for (int i = tlen - 1; i >= 0; i--) units = (units << 8) | tb[i];
                        long ticks = (long)units;
                        for (int i = ti.Scale; i < 7; i++) ticks *= 10;
                        return Date3().AddTicks(ticks);
                    }
                case 0xE7:
                case 0xEF:
                    {
                        var b = ti.Plp ? Plp() : UShortBytes();
                        return b == null ? null : Encoding.Unicode.GetString(b);
                    }
                case 0xA7:
                case 0xAF:
                    {
                        var b = ti.Plp ? Plp() : UShortBytes();
                        return b == null ? null : CodePage(ti.Collation).GetString(b);
                    }
                case 0xA5:
                case 0xAD: return ti.Plp ? Plp() : UShortBytes();
                case 0x63: { var b = LongBytes(); return b == null ? null : Encoding.Unicode.GetString(b); }
                case 0x23: { var b = LongBytes(); return b == null ? null : CodePage(ti.Collation).GetString(b); }
                case 0x22: return LongBytes();
                case 0xF1:
                    {
                        var b = Plp();
                        if (b == null) return null;
                        if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE) return Encoding.Unicode.GetString(b, 2, b.Length - 2);
                        return Encoding.Unicode.GetString(b);
                    }
            }
            throw SqlError.Unsupported("parameter TDS type 0x" + ti.Type.ToString("X2"));
        }

        static Encoding CodePage(byte[] collation)
        {
            int lcid = collation == null ? 0 : collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
            // Only a Korean collation picks code page 949 and every other collation picks 1252,
            // whereas SQL Server uses the code page that belongs to each collation's locale.
            try { return Encoding.GetEncoding(lcid == 0x0412 ? 949 : 1252); } catch { return Encoding.Latin1; }
        }

        decimal Money8() { int hi = Int(); uint lo = UInt(); return (((long)hi << 32) | lo) / 10000m; }
        DateTime DateTime8() { int days = Int(); uint t = UInt(); return Epoch1900.AddDays(days).AddMilliseconds((int)(t / 0.3 + 0.5)); }
        DateTime DateTime4() { ushort days = UShort(); ushort mins = UShort(); return Epoch1900.AddDays(days).AddMinutes(mins); }
        DateTime Date3() { int d = Byte() | (Byte() << 8) | (Byte() << 16); return DateTime.MinValue.AddDays(d); }

        byte[] UShortBytes()
        {
            int n = UShort();
            if (n == 0xFFFF) return null;
            return Bytes(n);
        }

        byte[] LongBytes()
        {
            int n = Int();
            if (n == -1) return null;
            return Bytes(n);
        }

        byte[] Plp()
        {
            ulong total = ULong();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int n = Int();
                if (n == 0) break;
                ms.Write(_b, Pos, n);
                Pos += n;
            }
            return ms.ToArray();
        }
    }
}
