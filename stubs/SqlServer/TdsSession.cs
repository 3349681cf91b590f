// Part of a stand-in for Microsoft SQL Server, used because none can be had here.
// One client connection: PRELOGIN (no encryption), LOGIN7, then SQL batches, RPC calls,
// transaction manager requests and attentions, each answered with a token stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Reads each request of one connection in order, runs it through the shared session and
    /// answers with one reply message; the PRELOGIN and LOGINACK replies carry fixed version and
    /// product values rather than those of a running server.
    /// </summary>
    sealed class TdsSession
    {
        readonly Server _server;
        readonly Stream _s;
        readonly Session _sess;
        int _packetSize = 4096;

        public TdsSession(Server server, NetworkStream stream)
        {
            _server = server;
            _s = stream;
            _sess = new Session(server, server.NextSpid());
        }

        void Send(TdsWriter w) => TdsMessage.Send(_s, TdsConst.PktReply, w.ToArray(), _packetSize, _sess.Spid);

        public void Run()
        {
            try
            {
                var pre = TdsMessage.Read(_s);
                if (pre == null || pre.Type != TdsConst.PktPrelogin) return;
                TdsMessage.Send(_s, TdsConst.PktReply, PreloginReply(), _packetSize, _sess.Spid);
                var login = TdsMessage.Read(_s);
                if (login == null || login.Type != TdsConst.PktLogin7) return;
                if (!Login(login.Data)) return;
                while (true)
                {
                    var m = TdsMessage.Read(_s);
                    if (m == null) break;
                    Handle(m);
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("session " + _sess.Spid + ": " + e); }
            finally
            {
                try { if (_sess.TranCount > 0) _sess.Reset(false); } catch { }
                _sess.Conn?.Dispose();
                _s.Dispose();
            }
        }

        static byte[] PreloginReply()
        {
            // VERSION(6), ENCRYPTION(1) = NOT_SUP, INSTOPT(1) = 0, THREADID(0), MARS(1) = 0
            var opts = new (byte Token, byte[] Data)[] {
                (0, new byte[] { 11, 0, 0x08, 0x34, 0, 0 }),
                (1, new byte[] { 2 }),
                (2, new byte[] { 0 }),
                (3, new byte[0]),
                (4, new byte[] { 0 }),
            };
            var ms = new MemoryStream();
            int offset = opts.Length * 5 + 1;
            foreach (var (tok, data) in opts)
            {
                ms.WriteByte(tok);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte((byte)(data.Length >> 8)); ms.WriteByte((byte)data.Length);
                offset += data.Length;
            }
            ms.WriteByte(0xFF);
            foreach (var (_, data) in opts) ms.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        bool Login(byte[] d)
        {
            string Field(int at)
            {
                int off = BitConverter.ToUInt16(d, at), len = BitConverter.ToUInt16(d, at + 2);
                return len == 0 ? "" : Encoding.Unicode.GetString(d, off, len * 2);
            }
            int packetSize = BitConverter.ToInt32(d, 8);
            string user = Field(40);
            int poff = BitConverter.ToUInt16(d, 44), plen = BitConverter.ToUInt16(d, 46);
            var pw = new byte[plen * 2];
            for (int i = 0; i < pw.Length; i++)
            {
                byte b = (byte)(d[poff + i] ^ 0xA5);
                pw[i] = (byte)((b << 4) | (b >> 4));
            }
            string password = Encoding.Unicode.GetString(pw);
            string database = Field(68);
            if (packetSize >= 512 && packetSize <= 32767) _packetSize = packetSize;

            var w = new TdsWriter();
            _sess.Out = w;
            _sess.User = user;
            string stored = null;
            try { stored = _server.GetPassword(user); } catch { }
            if (stored != null && stored != password)
            {
                w.Message(true, 18456, 1, 14, "Login failed for user '" + user + "'.", "", 1);
                w.Done(TdsConst.TokDone, TdsConst.DoneError, 0, 0);
                Send(w);
                return false;
            }
            var db = _server.Find(string.IsNullOrEmpty(database) ? "master" : database);
            if (db == null)
            {
                w.Message(true, 4060, 1, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", "", 1);
                w.Done(TdsConst.TokDone, TdsConst.DoneError, 0, 0);
                Send(w);
                return false;
            }
            _sess.LoginDb = db.Name;
            _sess.UseDatabase(db, false);
            w.EnvChange(1, db.Name, "master");
            w.EnvChangeBytes(7, TdsConst.Collation, null);
            w.LoginAck("Microsoft SQL Server");
            w.EnvChange(4, _packetSize.ToString(), "4096");
            w.Done(TdsConst.TokDone, 0, 0, 0);
            Send(w);
            return true;
        }

        void Handle(TdsMessage m)
        {
            var w = new TdsWriter();
            _sess.Out = w;
            switch (m.Type)
            {
                case TdsConst.PktAttention:
                    // SQL Server stops the running request when an attention arrives; here each
                    // request runs to completion before the next message is read, so this only
                    // sends a DONE token with the attention bit.
                    w.Done(TdsConst.TokDone, TdsConst.DoneAttn, 0, 0);
                    Send(w);
                    return;
                case TdsConst.PktSqlBatch:
                case TdsConst.PktRpc:
                case TdsConst.PktTm:
                    break;
                case TdsConst.PktBulk:
                    try { _sess.BulkLoad(m.Data); }
                    catch (Exception e) { Error(w, e, TdsConst.TokDone); }
                    Send(w);
                    return;
                default:
                    w.Message(true, 40000, 1, 16, "stand-in: unsupported TDS request type " + m.Type, "", 1);
                    w.Done(TdsConst.TokDone, TdsConst.DoneError, 0, 0);
                    Send(w);
                    return;
            }
            try
            {
                if ((m.Status & TdsConst.StatusReset) != 0) _sess.Reset(false);
                else if ((m.Status & TdsConst.StatusResetSkipTran) != 0) _sess.Reset(true);
            }
            catch (Exception e) when (e is not ReturnSignal) { Error(w, e, TdsConst.TokDone); Send(w); return; }

            var r = new TdsReader(m.Data);
            if (m.Type == TdsConst.PktSqlBatch)
            {
                r.SkipAllHeaders();
                string text = Encoding.Unicode.GetString(m.Data, r.Pos, m.Data.Length - r.Pos);
                try { _sess.ExecuteBatch(text); }
                catch (Exception e) when (e is not ReturnSignal) { Error(w, e, TdsConst.TokDone); }
                if (!w.LastIsDone) w.Done(TdsConst.TokDone, 0, 0, 0);
            }
            else if (m.Type == TdsConst.PktRpc)
            {
                r.SkipAllHeaders();
                Rpc(r, w);
            }
            else
            {
                r.SkipAllHeaders();
                try { TransactionRequest(r); }
                catch (Exception e) when (e is not ReturnSignal) { Error(w, e, TdsConst.TokDone); }
                if (!w.LastIsDone) w.Done(TdsConst.TokDone, 0, 0, 0);
            }
            Send(w);
        }

        void Error(TdsWriter w, Exception ex, byte doneToken)
        {
            var e = ex as SqlError;
            if (ex is Microsoft.Data.Sqlite.SqliteException se) e = _sess.Translate(se);
            if (e == null)
            {
                Console.Error.WriteLine("session " + _sess.Spid + ": " + ex);
                e = new SqlError(50000, "stand-in internal error: " + ex.Message);
            }
            w.Message(true, e.Number, e.State, e.Class, e.Message, "", 1);
            w.Done(doneToken, TdsConst.DoneError, 0, 0);
        }

        sealed class RpcParam { public string Name; public byte Status; public TdsTypeInfo Info; public object Value; }

        void Rpc(TdsReader r, TdsWriter w)
        {
            while (!r.AtEnd)
            {
                string procName = null;
                int procId = 0;
                var ps = new List<RpcParam>();
                try
                {
                    int nameLen = r.UShort();
                    if (nameLen == 0xFFFF) procId = r.UShort();
                    else procName = r.UnicodeChars(nameLen);
                    r.UShort(); // option flags
                    while (!r.AtEnd)
                    {
                        byte next = PeekByte(r);
                        if (next == 0x80 || next == 0xFF || next == 0xFE) { r.Byte(); break; }
                        var p = new RpcParam { Name = r.BVarChar(), Status = r.Byte() };
                        p.Info = r.TypeInfo();
                        p.Value = r.Value(p.Info);
                        ps.Add(p);
                    }
                }
                catch (Exception e) when (e is not ReturnSignal) { Error(w, e, TdsConst.TokDoneProc); return; }

                try
                {
                    // SQL Server also accepts its other special procedure ids, such as those for
                    // prepare, execute and cursor calls; this stub rejects every id but 10 with an
                    // error.
                    if (procName == null && procId != 10)
                        throw SqlError.Unsupported("RPC procedure id " + procId + " (only sp_executesql)");
                    var args = new List<ArgIn>();
                    foreach (var p in ps)
                        args.Add(new ArgIn
                        {
                            Name = string.IsNullOrEmpty(p.Name) ? null : p.Name.ToLowerInvariant(),
                            Value = p.Value,
                            Output = (p.Status & 0x01) != 0,
                            IsDefault = (p.Status & 0x02) != 0,
                        });
                    int status = _sess.CallProc(procName ?? "sp_executesql", args, new Frame());
                    w.ReturnStatus(status);
                    for (int i = 0; i < ps.Count; i++)
                    {
                        if (!args[i].Output) continue;
                        var type = ps[i].Info.ToTypeSpec();
                        var v = Values.Coerce(args[i].OutValue, type.IsString || type.IsBinary ? new TypeSpec(type.Name, -1) : type);
                        w.ReturnValue((ushort)i, ps[i].Name, TdsWriter.Wire(type, new[] { v }), v);
                    }
                    w.Done(TdsConst.TokDoneProc, 0, TdsConst.CmdExec, 0);
                }
                catch (Exception e) when (e is not ReturnSignal) { Error(w, e, TdsConst.TokDoneProc); return; }
                catch (ReturnSignal) { w.Done(TdsConst.TokDoneProc, 0, 0, 0); }
            }
        }

        static byte PeekByte(TdsReader r) { byte b = r.Byte(); r.Pos--; return b; }

        // Transaction manager request: begin (5), commit (7), rollback (8).
        void TransactionRequest(TdsReader r)
        {
            int type = r.UShort();
            switch (type)
            {
                case 5:
                    if (_sess.TranCount > 0) throw SqlError.Unsupported("BeginTransaction inside an open transaction");
                    _sess.BeginTran(true);
                    break;
                case 7:
                    if (_sess.TranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    while (_sess.TranCount > 0) _sess.CommitTran();
                    break;
                case 8:
                    if (_sess.TranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    _sess.RollbackTran();
                    break;
                default:
                    throw SqlError.Unsupported("transaction manager request " + type + " (distributed/save transactions)");
            }
        }
    }
}
