// Part of the SQL Server stand-in (stubs/SqlServer): builds the TDS tokens that SqlClient reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Column types the stand-in sends, each as SqlClient reads it back.</summary>
    enum ColumnType { Int, BigInt, Float, Bit, DateTime, NVarChar, VarBinary }

    class Column
    {
        public string Name;
        public ColumnType Type;
    }

    /// <summary>
    /// Writes the token stream of one response: COLMETADATA, ROW, DONE, ERROR, ENVCHANGE, LOGINACK.
    /// Integers in tokens are little-endian.
    /// </summary>
    class TdsWriter
    {
        public const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5, CmdOther = 0xE0;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly MemoryStream _s = new MemoryStream();

        public byte[] ToArray() { return _s.ToArray(); }
        public int Length { get { return (int)_s.Length; } }

        void U8(int v) { _s.WriteByte((byte)v); }
        void U16(int v) { U8(v); U8(v >> 8); }
        void U32(long v) { U16((int)v); U16((int)(v >> 16)); }
        void U64(long v) { U32(v); U32(v >> 32); }
        void Bytes(byte[] b) { _s.Write(b, 0, b.Length); }
        void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        public void EnvChangeDatabase(string database)
        {
            byte[] body = Body(w => { w.U8(1); w.BVarChar(database); w.BVarChar("master"); });
            U8(0xE3); U16(body.Length); Bytes(body);
        }

        public void EnvChangeCollation()
        {
            U8(0xE3); U16(1 + 1 + Collation.Length + 1);
            U8(7); U8(Collation.Length); Bytes(Collation); U8(0);
        }

        public void LoginAck()
        {
            byte[] body = Body(w =>
            {
                w.U8(1);
                w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                w.BVarChar("Microsoft SQL Server");
                w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            U8(0xAD); U16(body.Length); Bytes(body);
        }

        public void Error(int number, byte severity, string message)
        {
            byte[] body = Body(w =>
            {
                w.U32(number); w.U8(1); w.U8(severity);
                // The ERROR token always carries state 1, an empty procedure name and line number
                // 1, whatever the message. A real SQL Server fills these from where the error
                // arose, so SqlError.State, Procedure and LineNumber read back here as those fixed
                // values.
                w.UsVarChar(message); w.BVarChar("FENMELIN-SQL"); w.BVarChar(""); w.U32(1);
            });
            U8(0xAA); U16(body.Length); Bytes(body);
        }

        public void Done(byte token, ushort status, ushort command, long rows)
        {
            U8(token); U16(status); U16(command); U64(rows);
        }

        public void ReturnStatus(int value) { U8(0x79); U32(value); }

        public void ColMetadata(IList<Column> columns)
        {
            U8(0x81); U16(columns.Count);
            foreach (Column c in columns)
            {
                // Every column goes out with user type 0 and flags 0x0001, which is the nullable
                // bit alone, whatever its data. A real server sets these per column, so SqlClient
                // sees every column here as nullable and never as an identity column.
                U32(0); U16(0x0001);
                TypeInfo(c.Type);
                BVarChar(c.Name ?? "");
            }
        }

        public void Row(IList<Column> columns, object[] values)
        {
            U8(0xD1);
            for (int i = 0; i < columns.Count; i++) Value(columns[i].Type, values[i]);
        }

        /// <summary>The value of an OUTPUT parameter of a procedure call.</summary>
        public void ReturnValue(int ordinal, string name, ColumnType type, object value)
        {
            U8(0xAC); U16(ordinal); BVarChar(name); U8(0x01); U32(0); U16(0x0001);
            TypeInfo(type);
            Value(type, value);
        }

        void TypeInfo(ColumnType type)
        {
            switch (type)
            {
                case ColumnType.Int: U8(0x26); U8(4); break;
                case ColumnType.BigInt: U8(0x26); U8(8); break;
                case ColumnType.Float: U8(0x6D); U8(8); break;
                case ColumnType.Bit: U8(0x68); U8(1); break;
                case ColumnType.DateTime: U8(0x6F); U8(8); break;
                case ColumnType.NVarChar: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;
                case ColumnType.VarBinary: U8(0xA5); U16(0xFFFF); break;
            }
        }

        void Value(ColumnType type, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (type)
            {
                case ColumnType.Int:
                    if (isNull) U8(0); else { U8(4); U32(Convert.ToInt32(v)); }
                    break;
                case ColumnType.BigInt:
                    if (isNull) U8(0); else { U8(8); U64(Convert.ToInt64(v)); }
                    break;
                case ColumnType.Float:
                    if (isNull) U8(0); else { U8(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); }
                    break;
                case ColumnType.Bit:
                    if (isNull) U8(0); else { U8(1); U8(Convert.ToBoolean(v) ? 1 : 0); }
                    break;
                case ColumnType.DateTime:
                    if (isNull) U8(0);
                    else
                    {
                        DateTime d = (DateTime)v;
                        U8(8);
                        U32((long)(d.Date - new DateTime(1900, 1, 1)).TotalDays);
                        U32((long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    break;
                case ColumnType.NVarChar:
                    Plp(isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case ColumnType.VarBinary:
                    Plp(isNull ? null : (byte[])v);
                    break;
            }
        }

        /// <summary>A MAX-length value: total length, one chunk, terminator; all ones for NULL.</summary>
        void Plp(byte[] data)
        {
            if (data == null) { U64(-1); return; }
            U64(data.Length);
            if (data.Length > 0) { U32(data.Length); Bytes(data); }
            U32(0);
        }

        static byte[] Body(Action<TdsWriter> write)
        {
            var w = new TdsWriter();
            write(w);
            return w.ToArray();
        }
    }
}
