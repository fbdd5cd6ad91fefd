/*
 * Base for a binary datagram held in a 1024-byte buffer with a big-endian header. The header holds
 * RTC in bytes 0–3, Task 4–5, total length 6–7, Channel 8, SysCmd 9, DataLength 10–11 and
 * DataStartIndex 12–13, and the data starts at byte 14. Pack clears the buffer, writes the header,
 * lets the subclass's PackData fill data and its length fields, then copies data in and writes the
 * lengths. ParseByteArray reverses this after SetByteArray has loaded raw bytes. GetBytes returns
 * the first DatagramLength bytes.
 */
using System;

namespace SolreNix.SystemB.Communication.Data
{
    public abstract class GenericDatagram : ISolrizoDatagram
    {
        /// <summary>
        /// bytes is the wire buffer. data is a separate payload array that subclasses fill and that
        /// Pack copies into bytes.
        /// </summary>
        private byte[] bytes = new byte[1024];
        protected byte[] data = new byte[1];

        public UInt32 RTC { get; set; }
        public UInt16 Task { get; set; }
        public UInt16 DatagramLength { get; set; }
        public Byte Channel { get; set; }
        public Byte SysCmd { get; set; }
        public UInt16 DataLength { get; set; }
        public UInt16 DataStartIndex { get; set; }

        public GenericDatagram()
        {

        }

        public void ClearBytes()
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = 0;

            }
        }

        public virtual bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Header fields go first, then PackData, because a subclass may replace data and set
        /// DataLength and DataStartIndex. Those are written into bytes only afterwards.
        /// </summary>
        public void Pack()
        {
            //Clear Stale Bytes.
            ClearBytes();

            bytes[0] = (byte)((RTC >> 24) & 0xFF);
            bytes[1] = (byte)((RTC >> 16) & 0xFF);
            bytes[2] = (byte)((RTC >> 8) & 0xFF);
            bytes[3] = (byte)(RTC & 0xFF);
            bytes[4] = (byte)((Task >> 8) & 0xFF);
            bytes[5] = (byte)(Task & 0xFF);
            //Length is 6 & 7, but can't be set resent to data length
            bytes[8] = Channel;
            bytes[9] = SysCmd;

            PackData(); //packs data into data segment


            // Data longer than 1010 bytes (1024 − 14) runs past the buffer and throws
            // IndexOutOfRangeException.
            for (int i = 0; i < data.Length; i++)
            {
                bytes[i + 14] = data[i];
            }

            bytes[10] = (byte)((DataLength >> 8) & 0xFF);
            bytes[11] = (byte)(DataLength & 0xFF);
            bytes[12] = (byte)((DataStartIndex >> 8) & 0xFF);
            bytes[13] = (byte)(DataStartIndex & 0xFF);
            // The length counts 16 bytes plus the data, while data starts at 14, so the two bytes
            // after the data stay zero from ClearBytes. Example: 12 data bytes give DatagramLength
            // 28, with data in bytes 14–25 and bytes 26–27 zero.
            DatagramLength = (UInt16)(16 + data.Length);  //Length is total bytes.
            bytes[6] = (byte)((DatagramLength >> 8) & 0xFF);
            bytes[7] = (byte)(DatagramLength & 0xFF);

        }


        protected abstract void PackData();

        public void ParseByteArray()
        {
            // The length must lie between 16 and 1024 or FormatException is thrown, which keeps
            // the copy below inside the buffer. Example: bytes 6–7 of 0x00, 0x1C give 28, so 12
            // data bytes are copied from offset 14.
            UInt16 datagramLength = (UInt16)((bytes[6] << 8) + bytes[7]);
            if (datagramLength < 16 || datagramLength > bytes.Length)
            {
                throw new FormatException(string.Format("Datagram length {0} is outside the valid range 16 to {1}.", datagramLength, bytes.Length));
            }

            // A leading byte of 0x80 or more makes the shifted int negative. The unchecked cast to
            // UInt32 keeps the bit pattern, so the value is still correct.
            RTC = (UInt32)((bytes[0] << 24) + (bytes[1] << 16) + (bytes[2] << 8) + bytes[3]);
            Task = (UInt16)((bytes[4] << 8) + bytes[5]);
            DatagramLength = datagramLength;
            Channel = bytes[8];
            SysCmd = bytes[9];
            DataLength = (UInt16)((bytes[10] << 8) + bytes[11]);
            DataStartIndex = (UInt16)((bytes[12] << 8) + bytes[13]);

            // The data size comes from DatagramLength, not from the DataLength field.
            data = new byte[DatagramLength - 16];
            for (int i = 0; i < DatagramLength - 16; i++)
            {
                data[i] = bytes[i + 14];
            }
        }

        /// <summary>
        /// Input longer than 1024 bytes throws ArgumentException. Shorter input leaves the rest of
        /// the buffer zeroed by ClearBytes. Nothing is decoded until ParseByteArray runs.
        /// </summary>
        public void SetByteArray(byte[] b)
        {
            int length = b.Length;
            if (length > bytes.Length)
            {
                throw new ArgumentException(string.Format("Datagram of {0} bytes exceeds the maximum of {1} bytes.", length, bytes.Length));
            }
            ClearBytes();
            for (int i = 0; i < length; i++)
            {
                bytes[i] = b[i];
            }
        }
        /// <summary>
        /// DatagramLength comes from the last Pack or ParseByteArray. Before either it is 0, which
        /// yields an empty array.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] r = new byte[DatagramLength];
            for (int i = 0; i < DatagramLength; i++)
            {
                r[i] = bytes[i];
            }
            return r;
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the stored payload through it.
        /// </summary>
        public byte[] GetData()
        {
            byte[] r = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                r[i] = data[i];
            }
            return r;

        }
    }
}
