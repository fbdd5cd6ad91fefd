// Part of the SQL Server stand-in (stubs/SqlServer): reads LOGIN7 and RPC payloads.
using System;
using System.Text;

namespace SqlServerStandIn
{
    class TdsReader
    {
        readonly byte[] _b;
        public int Position;

        public TdsReader(byte[] buffer) { _b = buffer; }

        public byte U8() { return _b[Position++]; }
        public ushort U16() { ushort v = BitConverter.ToUInt16(_b, Position); Position += 2; return v; }
        public uint U32() { uint v = BitConverter.ToUInt32(_b, Position); Position += 4; return v; }
        public ulong U64() { ulong v = BitConverter.ToUInt64(_b, Position); Position += 8; return v; }
        public byte[] Bytes(int n) { byte[] v = new byte[n]; Buffer.BlockCopy(_b, Position, v, 0, n); Position += n; return v; }
        string Unicode(int chars) { return Encoding.Unicode.GetString(Bytes(chars * 2)); }
        public string BVarChar() { return Unicode(U8()); }

        /// <summary>A LOGIN7 string: offset and character count at the given place.</summary>
        public string StringAt(int place)
        {
            int offset = BitConverter.ToUInt16(_b, place), chars = BitConverter.ToUInt16(_b, place + 2);
            return Encoding.Unicode.GetString(_b, offset, chars * 2);
        }

        public void SkipAllHeaders() { if (_b.Length >= 4) Position = (int)BitConverter.ToUInt32(_b, 0); }

        /// <summary>The RPC's procedure: a name, or a well-known id (10 is sp_executesql).</summary>
        public string ProcedureName()
        {
            ushort length = U16();
            if (length != 0xFFFF) return Unicode(length);
            // Every well-known id but 10 becomes sp_unknown, while SQL Server also runs other
            // procedures by id, such as sp_prepare and sp_execute.
            return U16() == 10 ? "sp_executesql" : "sp_unknown";
        }

        /// <summary>Reads TYPE_INFO and the value of one RPC parameter; null for NULL.</summary>
        public object TypedValue()
        {
            byte type = U8();
            switch (type)
            {
                case 0x26: // INTN
                    {
                        U8(); int len = U8();
                        switch (len)
                        {
                            case 1: return (int)U8();
                            case 2: return (int)(short)U16();
                            case 4: return (int)U32();
                            case 8: return (long)U64();
                            default: return null;
                        }
                    }
                case 0x6D: // FLTN
                    {
                        U8(); int len = U8();
                        if (len == 4) { double v = BitConverter.ToSingle(_b, Position); Position += 4; return v; }
                        if (len == 8) { double v = BitConverter.ToDouble(_b, Position); Position += 8; return v; }
                        return null;
                    }
                case 0x68: // BITN
                    {
                        U8(); int len = U8();
                        return len == 0 ? (object)null : U8() != 0;
                    }
                case 0x6F: // DATETIMN
                    {
                        U8(); int len = U8();
                        var epoch = new DateTime(1900, 1, 1);
                        if (len == 4) { int days = U16(); int minutes = U16(); return epoch.AddDays(days).AddMinutes(minutes); }
                        if (len == 8) { int days = (int)U32(); uint ticks = U32(); return epoch.AddDays(days).AddMilliseconds(Math.Round(ticks / 0.3)); }
                        return null;
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        U8(); U8(); int scale = U8(); int len = U8();
                        if (len == 0) return null;
                        bool positive = U8() == 1;
                        byte[] magnitude = Bytes(len - 1);
                        decimal value = 0;
                        for (int i = magnitude.Length - 1; i >= 0; i--) value = value * 256 + magnitude[i];
                        for (int i = 0; i < scale; i++) value /= 10;
                        if (!positive) value = -value;
                        if (scale == 0 && value >= long.MinValue && value <= long.MaxValue) return (long)value;
                        // A value with a scale comes back as a double in this stub, while SQL
                        // Server keeps DECIMAL and NUMERIC values exact.
                        return (double)value;
                    }
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                    {
                        ushort max = U16(); Bytes(5);
                        byte[] data = max == 0xFFFF ? Plp() : Short();
                        return data == null ? null : Encoding.Unicode.GetString(data);
                    }
                case 0xA7: // VARCHAR
                case 0xAF: // CHAR
                    {
                        ushort max = U16(); Bytes(5);
                        byte[] data = max == 0xFFFF ? Plp() : Short();
                        // The five collation bytes are skipped and the text is always read as code
                        // page 1252, whereas SQL Server decodes it with the code page of the
                        // collation that was sent.
                        return data == null ? null : Encoding.GetEncoding(1252).GetString(data);
                    }
                case 0xA5: // VARBINARY
                case 0xAD: // BINARY
                    {
                        ushort max = U16();
                        return max == 0xFFFF ? Plp() : Short();
                    }
                case 0x63: // NTEXT
                case 0x23: // TEXT
                case 0x22: // IMAGE
                    {
                        U32();
                        if (type != 0x22) Bytes(5);
                        int len = (int)U32();
                        if (len < 0) return null;
                        byte[] data = Bytes(len);
                        if (type == 0x22) return data;
                        return type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data);
                    }
                case 0x29: // TIMEN
                case 0x2A: // DATETIME2N
                case 0x28: // DATEN
                    {
                        int scale = type == 0x28 ? 0 : U8();
                        int len = U8();
                        if (len == 0) return null;
                        TimeSpan time = TimeSpan.Zero;
                        if (type != 0x28)
                        {
                            int timeBytes = type == 0x2A ? len - 3 : len;
                            ulong units = 0;
                            byte[] t = Bytes(timeBytes);
                            for (int i = t.Length - 1; i >= 0; i--) units = units * 256 + t[i];
                            time = TimeSpan.FromTicks((long)(units * (ulong)Math.Pow(10, 7 - scale)));
                            if (type == 0x29) return time.ToString("c");
                        }
                        byte[] d = Bytes(3);
                        return new DateTime(1, 1, 1).AddDays(d[0] | (d[1] << 8) | (d[2] << 16)).Add(time);
                    }
                case 0x24: // GUID
                    {
                        U8(); int len = U8();
                        return len == 0 ? null : new Guid(Bytes(16)).ToString();
                    }
                default:
                    // Types not handled here, such as MONEY, XML, DATETIMEOFFSET and table-valued
                    // parameters, throw, though SQL Server accepts them as RPC parameters.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        byte[] Short()
        {
            ushort len = U16();
            return len == 0xFFFF ? null : Bytes(len);
        }

        byte[] Plp()
        {
            ulong total = U64();
            if (total == ulong.MaxValue) return null;
            var data = new System.IO.MemoryStream();
            for (uint chunk = U32(); chunk != 0; chunk = U32()) data.Write(Bytes((int)chunk), 0, (int)chunk);
            return data.ToArray();
        }
    }
}
