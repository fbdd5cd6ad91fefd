// Part of the SQL Server stand-in (stubs/SqlServer): one client connection. It answers
// pre-login and login, then SQL batches and RPC calls (sp_executesql and stored procedures), with
// or without MARS session framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    class TdsConnection
    {
        /// <summary>
        /// Replies are always split at 4096 bytes, because the packet size the client asks for in
        /// LOGIN7 is never read, whereas SQL Server agrees a size with the client and reports it in
        /// an ENVCHANGE.
        /// </summary>
        const int PacketSize = 4096;
        readonly Stream _stream;
        readonly Server _server;
        readonly object _sendLock = new object();
        Database _database;
        bool _mars;

        public TdsConnection(TcpClient client, Server server)
        {
            client.NoDelay = true;
            _stream = client.GetStream();
            _server = server;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte[] message = ReadRawMessage(out type);
                    if (message == null) return;
                    if (type == 0x12) { SendRaw(Prelogin(message)); continue; }
                    if (type == 0x10)
                    {
                        byte[] reply = Login(message);
                        SendRaw(reply);
                        if (_database == null) return;
                        if (_mars) { RunMars(); return; }
                        continue;
                    }
                    SendRaw(Dispatch(type, message));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally { _stream.Dispose(); }
        }

        // ---- plain framing -------------------------------------------------------------------

        byte[] ReadRawMessage(out byte type)
        {
            var body = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExactly(8);
                if (header == null) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] data = ReadExactly(length - 8);
                if (data == null) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }

        static List<byte[]> Packets(byte[] tokens)
        {
            var packets = new List<byte[]>();
            int offset = 0, id = 1;
            do
            {
                int n = Math.Min(PacketSize - 8, tokens.Length - offset);
                byte[] p = new byte[n + 8];
                p[0] = 0x04;
                p[1] = (byte)(offset + n >= tokens.Length ? 0x01 : 0x00);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[6] = (byte)id++;
                Buffer.BlockCopy(tokens, offset, p, 8, n);
                packets.Add(p);
                offset += n;
            } while (offset < tokens.Length);
            return packets;
        }

        void SendRaw(byte[] tokens)
        {
            lock (_sendLock)
                foreach (byte[] p in Packets(tokens)) _stream.Write(p, 0, p.Length);
        }

        // ---- MARS (session multiplexing) -----------------------------------------------------

        class Session
        {
            public ushort Id;
            public uint SendSeq, ReceivedSeq, Window = 4;
            public readonly MemoryStream Pending = new MemoryStream();
            public byte PendingType;
            public readonly object Lock = new object();
        }

        readonly Dictionary<ushort, Session> _sessions = new Dictionary<ushort, Session>();

        void RunMars()
        {
            while (true)
            {
                byte[] header = ReadExactly(16);
                if (header == null) return;
                byte flags = header[1];
                ushort sid = BitConverter.ToUInt16(header, 2);
                int length = BitConverter.ToInt32(header, 4);
                uint seq = BitConverter.ToUInt32(header, 8), window = BitConverter.ToUInt32(header, 12);
                byte[] payload = ReadExactly(length - 16);
                if (payload == null) return;

                Session s;
                lock (_sessions)
                {
                    if (!_sessions.TryGetValue(sid, out s)) _sessions[sid] = s = new Session { Id = sid };
                }
                lock (s.Lock) { s.Window = Math.Max(s.Window, window); Monitor.PulseAll(s.Lock); }
                if ((flags & 0x04) != 0) { lock (_sessions) _sessions.Remove(sid); continue; }
                if ((flags & 0x08) == 0) continue;

                s.ReceivedSeq = seq;
                s.PendingType = payload[0];
                s.Pending.Write(payload, 8, payload.Length - 8);
                if ((payload[1] & 0x01) == 0) { SendSmp(s, 0x02, null); continue; }

                byte type = s.PendingType;
                byte[] message = s.Pending.ToArray();
                s.Pending.SetLength(0);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        byte[] tokens = Dispatch(type, message);
                        foreach (byte[] p in Packets(tokens)) SendSmp(s, 0x08, p);
                    }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                });
            }
        }

        /// <summary>Sends one SMP frame; DATA frames wait for the client's window, at most 5 s.</summary>
        void SendSmp(Session s, byte flags, byte[] payload)
        {
            uint seq;
            lock (s.Lock)
            {
                if (flags == 0x08)
                {
                    DateTime until = DateTime.UtcNow.AddSeconds(5);
                    while (s.SendSeq + 1 > s.Window && DateTime.UtcNow < until) Monitor.Wait(s.Lock, 100);
                    s.SendSeq++;
                }
                seq = s.SendSeq;
            }
            int length = 16 + (payload == null ? 0 : payload.Length);
            byte[] frame = new byte[length];
            frame[0] = 0x53; frame[1] = flags;
            BitConverter.GetBytes(s.Id).CopyTo(frame, 2);
            BitConverter.GetBytes(length).CopyTo(frame, 4);
            BitConverter.GetBytes(seq).CopyTo(frame, 8);
            BitConverter.GetBytes(s.ReceivedSeq + 4).CopyTo(frame, 12);
            if (payload != null) payload.CopyTo(frame, 16);
            lock (_sendLock) _stream.Write(frame, 0, frame.Length);
        }

        // ---- pre-login and login -------------------------------------------------------------

        byte[] Prelogin(byte[] request)
        {
            byte mars = 0;
            for (int p = 0; p < request.Length && request[p] != 0xFF; p += 5)
                if (request[p] == 4) mars = request[(request[p + 1] << 8) | request[p + 2]];
            _mars = mars == 1;
            var option = new MemoryStream();
            var data = new List<byte>();
            int offset = 3 * 5 + 1;
            Action<byte, byte[]> add = (token, value) =>
            {
                option.WriteByte(token);
                option.WriteByte((byte)((offset + data.Count) >> 8)); option.WriteByte((byte)(offset + data.Count));
                option.WriteByte((byte)(value.Length >> 8)); option.WriteByte((byte)value.Length);
                data.AddRange(value);
            };
            add(0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 });
            // Encryption is always answered 2, not supported, so no TLS handshake follows, unlike
            // SQL Server, which normally offers at least login encryption.
            add(1, new byte[] { 2 });
            add(4, new byte[] { mars });
            option.WriteByte(0xFF);
            option.Write(data.ToArray(), 0, data.Count);
            return option.ToArray();
        }

        byte[] Login(byte[] login)
        {
            // The user name and password are never checked, so any login naming an existing
            // database succeeds, unlike SQL Server, which rejects unknown users and wrong
            // passwords.
            var reader = new TdsReader(login);
            string database = reader.StringAt(68);
            if (string.IsNullOrEmpty(database)) database = "master";
            var w = new TdsWriter();
            _database = _server.Open(database);
            if (_database == null)
            {
                w.Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                w.Done(0xFD, TdsWriter.DoneError, 0, 0);
                return w.ToArray();
            }
            w.EnvChangeDatabase(_database.Name);
            w.EnvChangeCollation();
            w.LoginAck();
            w.Done(0xFD, TdsWriter.DoneFinal, 0, 0);
            return w.ToArray();
        }

        // ---- requests -----------------------------------------------------------------------

        byte[] Dispatch(byte type, byte[] message)
        {
            var w = new TdsWriter();
            switch (type)
            {
                case 0x01:
                    {
                        var r = new TdsReader(message);
                        r.SkipAllHeaders();
                        string sql = Encoding.Unicode.GetString(message, r.Position, message.Length - r.Position);
                        WriteResults(w, _database.ExecuteBatch(sql, new Dictionary<string, object>()), false);
                        break;
                    }
                case 0x03:
                    Rpc(w, message);
                    break;
                // An attention only gets a DONE with the attention flag and no running request is
                // stopped, while SQL Server cancels the current batch before it answers.
                case 0x06:
                    w.Done(0xFD, TdsWriter.DoneAttention, 0, 0);
                    break;
                default:
                    w.Done(0xFD, TdsWriter.DoneFinal, 0, 0);
                    break;
            }
            return w.ToArray();
        }

        void Rpc(TdsWriter w, byte[] message)
        {
            var r = new TdsReader(message);
            r.SkipAllHeaders();
            string procedure = r.ProcedureName();
            r.U16();
            var parameters = new List<KeyValuePair<string, object>>();
            var outputs = new List<int>();
            while (r.Position < message.Length)
            {
                string name = r.BVarChar();
                if ((r.U8() & 0x01) != 0) outputs.Add(parameters.Count);
                parameters.Add(new KeyValuePair<string, object>(name, r.TypedValue()));
            }

            List<StatementResult> results;
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 2; i < parameters.Count; i++) named[parameters[i].Key] = parameters[i].Value;
                results = _database.ExecuteBatch(parameters.Count > 0 ? (string)parameters[0].Value : "", named);
            }
            else
            {
                results = _database.ExecuteProcedure(procedure, parameters);
            }
            WriteResults(w, results, true, () =>
            {
                // An OUTPUT parameter takes the value of the same-named column of the last row.
                foreach (int ordinal in outputs)
                {
                    string name = parameters[ordinal].Key;
                    StatementResult last = results.LastOrDefault(x => x.Rows != null && x.Rows.Count > 0 && x.Columns.Any(c => c.Name.Equals(name.TrimStart('@'), StringComparison.OrdinalIgnoreCase)));
                    Column column = last == null ? new Column { Type = ColumnType.Int } : last.Columns.First(c => c.Name.Equals(name.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
                    object value = last == null ? null : last.Rows.Last()[last.Columns.IndexOf(column)];
                    w.ReturnValue(ordinal, name, column.Type, value);
                }
            });
        }

        static void WriteResults(TdsWriter w, List<StatementResult> results, bool rpc, Action writeOutputs = null)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            bool failed = false;
            for (int i = 0; i < results.Count; i++)
            {
                StatementResult result = results[i];
                bool last = i == results.Count - 1 && !rpc;
                ushort more = last ? TdsWriter.DoneFinal : TdsWriter.DoneMore;
                if (result.ErrorMessage != null)
                {
                    failed = true;
                    w.Error(result.ErrorNumber, 16, result.ErrorMessage);
                    w.Done(done, (ushort)(more | TdsWriter.DoneError), 0, 0);
                }
                else if (result.Columns != null)
                {
                    w.ColMetadata(result.Columns);
                    foreach (object[] row in result.Rows) w.Row(result.Columns, row);
                    w.Done(done, (ushort)(more | TdsWriter.DoneCount), TdsWriter.CmdSelect, result.Rows.Count);
                }
                else if (result.RowsAffected >= 0)
                    w.Done(done, (ushort)(more | TdsWriter.DoneCount), result.Command, result.RowsAffected);
                else
                    w.Done(done, more, TdsWriter.CmdOther, 0);
            }
            if (rpc)
            {
                // The return status is always 0 in this stub, whereas SQL Server sends the value
                // the procedure returned.
                w.ReturnStatus(0);
                if (writeOutputs != null) writeOutputs();
                w.Done(0xFE, failed ? TdsWriter.DoneError : TdsWriter.DoneFinal, 0, 0);
            }
            else if (results.Count == 0)
                w.Done(0xFD, TdsWriter.DoneFinal, 0, 0);
        }
    }
}
