/*
 * Builds and parses Modbus frames in TCP and RTU framing. Callers fill TransactionIdentifer,
 * UnitIdentifier, FunctionCode and Data; GetBytes serialises them as a TCP frame with a big-endian
 * header, and GetRtuBytes frames them with the CRC from ModRTU_CRC instead. The parse methods work
 * the other way on a receive buffer that may still be partial, returning null (TCP) or a Timeout
 * frame (RTU) until enough bytes have arrived. RdeGetBytes stands apart and turns a single value
 * into bytes.
 */
using System;
using System.Linq;
using System.Text;
using Fenmelin;

namespace Fenmelin.Modbus
{
    public class ModbusFrame
    {
        /// <summary>
        /// The seven-byte header (transaction, protocol, length, unit) plus the function code byte,
        /// so Data always starts at offset 8.
        /// </summary>
        const int TcpOverheadBytes = 8;
        const int RtuOverheadBytes = 2;
        const int CrcBytes = 2;
        const UInt16 ProtocolIdentifier = 0x00;

        /// <summary>
        /// Byte offsets in a TCP frame; RegistersCount is the second 16-bit word of Data, where
        /// register requests carry their quantity.
        /// </summary>
        private enum TcpMap
        {
            TransactionIdentifier = 0,
            ProtocolIdentifier = 2,
            Length = 4,
            UnitIdentifier = 6,
            FunctionCode = 7,
            Data = 8,
            RegistersCount = 10
        }
        /// <summary>
        /// Byte offsets in an RTU frame, which has no header before the unit identifier.
        /// </summary>
        private enum RtuMap
        {
            UnitIdentifier = 0,
            FunctionCode = 1,
            Data = 2
        }

        public UInt16 TransactionIdentifer;
        public Byte UnitIdentifier;
        public FunctionCode FunctionCode;
        public Byte[] Data;
        public UInt16 Crc;

        /// <summary>
        /// Filled only when TcpParseByteArray runs with isServer true on a register function code.
        /// </summary>
        public UInt16 StartRegister;
        public UInt16 RegisterCount;

        public ModbusFrame()
        {

        }

        public ModbusFrame(Int32 transactionIdentifier, FunctionCode functionCode)
            : this(transactionIdentifier, functionCode, new byte[] {}){}

        public ModbusFrame(Int32 transactionIdentifier, FunctionCode functionCode, Byte[] data)
        {
            // The cast keeps the low 16 bits in an unchecked context, so 65537 becomes 1; the unit
            // identifier defaults to 1.
            this.TransactionIdentifer = (UInt16)transactionIdentifier;
            this.FunctionCode = functionCode;
            this.UnitIdentifier = 0x01;
            this.Data = data;
        }

        public byte[] GetBytes()
        {
            return GetTcpBytes();
        }

        /// <summary>
        /// Big-endian for Single, Int16, UInt16 and UInt32. Byte arrays
        /// and strings get one trailing zero byte, a Boolean becomes two bytes 00 0v, and an
        /// unknown type becomes an empty array.
        /// </summary>
        public static byte[] RdeGetBytes(object value)
        {
            // The switch compares full type-name strings, and a null value throws at GetType.
            switch (value.GetType().ToString())
            {
                case "System.Byte[]":
                    {
                        byte[] tmp1 = (byte[])value;
                        byte[] returnVal = new byte[tmp1.Length + 1];
                        Array.Copy(tmp1, returnVal, tmp1.Length);
                        return returnVal;
                    }
                case "System.Single":
                    {
                        Byte[] ptr = BitConverter.GetBytes((float)value);
                        Array.Reverse(ptr);
                        return ptr;
                    }
                case "System.Int16": { Byte[] ptr = BitConverter.GetBytes((Int16)value); Array.Reverse(ptr); return ptr; }
                case "System.UInt16": { Byte[] ptr = BitConverter.GetBytes((UInt16)value); Array.Reverse(ptr); return ptr; }
                case "System.UInt32": { Byte[] ptr = BitConverter.GetBytes((UInt32)value); Array.Reverse(ptr); return ptr; }
                // Encoding.Default depends on the runtime and platform, so the number of bytes per
                // character can vary.
                case "System.String": { byte[] tmp1 = Encoding.Default.GetBytes((String)value); byte[] returnVal = new byte[tmp1.Length + 1]; Array.Copy(tmp1, returnVal, tmp1.Length); return returnVal; }
                case "System.Boolean": { byte[] returnVal = new byte[2] { 0x00, ((bool)value == false ? (byte)0x00 : (byte)0x01) }; return returnVal; }
            }
            return new byte[] { };
        }

        public byte[] GetRtuBytes()
        {
            // Layout is unit id, function code, Data, then two CRC bytes; the CRC covers
            // everything before them and is stored low byte first, as Modbus RTU expects.
            byte[] message = new byte[RtuOverheadBytes + Data.Length + CrcBytes];
            // Copy data to buffer
            Buffer.BlockCopy(Data, 0, message, RtuOverheadBytes, Data.Length);

            message[(int)RtuMap.UnitIdentifier] = UnitIdentifier;
            message[(int)RtuMap.FunctionCode] = (byte)FunctionCode;

            UInt16 crc = ModRTU_CRC(message, message.Length - CrcBytes);
            message[message.Length - 1] = (byte)(crc >> 8);
            message[message.Length - CrcBytes] = (byte)(crc & 0xFF);
            return message;
        }

        public byte[] GetTcpBytes()
        {
            byte[] message = new byte[(TcpOverheadBytes + Data.Length)];

            // The length field counts the unit id, function code and Data, the bytes after the
            // field itself: 4 data bytes give a 12-byte message and a length of 6.
            UInt16 length = (UInt16)(message.Length - 6);
            // Block copies from UInt16 arrays write in host byte order; the swap loop below
            // reverses each of the first three pairs, so on a little-endian host the header words
            // go out big-endian.
            Buffer.BlockCopy(new UInt16[] { TransactionIdentifer }, 0, message, (int)TcpMap.TransactionIdentifier, 2);
            Buffer.BlockCopy(new UInt16[] { ProtocolIdentifier }, 0, message, (int)TcpMap.ProtocolIdentifier, 2);
            Buffer.BlockCopy(new UInt16[] { length }, 0, message, (int)TcpMap.Length, 2);

            // Copy data to buffer
            Buffer.BlockCopy(Data, 0, message, TcpOverheadBytes, Data.Length);

            message[(int)TcpMap.UnitIdentifier] = UnitIdentifier;
            message[(int)TcpMap.FunctionCode] = (byte)FunctionCode;

            // swap bytes
            for (int i = 0; i < 6; i += 2)
            {
                byte tmp = message[i];
                message[i] = message[i + 1];
                message[i + 1] = tmp;
            }
            return message;
        }

        public static ModbusFrame ParseByteArray(byte[] data, int length)
        {
            return TcpParseByteArray(data, length, true);
        }

        public static ModbusFrame ParseByteArray(byte[] data, int length, bool isServer)
        {
            return TcpParseByteArray(data, length, isServer);
        }

        /// <summary>
        /// Returns null until the buffer holds a complete frame, so callers can retry as more bytes
        /// arrive; bytes beyond the declared frame are ignored.
        /// </summary>
        public static ModbusFrame TcpParseByteArray(byte[] data, int length, Boolean isServer)
        {
            //received bytes does not give a complete response yet
            if (length < TcpOverheadBytes)
                return null;

            //header does not match
            if (BitConverter.ToUInt16(data, (int)TcpMap.ProtocolIdentifier) != ProtocolIdentifier)
                return null;

            ModbusFrame frame = new ModbusFrame();

            //read variables
            byte[] temp1 = new byte[2];
            // Header words arrive big-endian, so each pair is reversed before BitConverter reads
            // it on a little-endian host.
            Buffer.BlockCopy(data, (int)TcpMap.TransactionIdentifier, temp1, 0, 2);
            Array.Reverse(temp1);
            frame.TransactionIdentifer = BitConverter.ToUInt16(temp1, 0);
            Buffer.BlockCopy(data, (int)TcpMap.Length, temp1, 0, 2);
            Array.Reverse(temp1);
            // The declared length includes the unit id and function code, so 2 is subtracted: a
            // field of 6 gives 4 data bytes and a 12-byte frame. The result is an int, so fields
            // of 0 or 1 give a negative len that the next check rejects.
            var len = BitConverter.ToUInt16(temp1, 0) - 2;

            //declared length is invalid or not all bytes have been received yet
            if (len < 0 || len > length - TcpOverheadBytes || TcpOverheadBytes + len > data.Length)
                return null;

            frame.UnitIdentifier = data[(int)TcpMap.UnitIdentifier];
            frame.FunctionCode = (FunctionCode)data[(int)TcpMap.FunctionCode];

            // copy data
            frame.Data = new byte[len];

            // Register request fields are read only in the server role and with at least two data
            // bytes, each big-endian from offsets 8 and 10.
            if (isServer && frame.Data.Length >= 2)
            {
                switch (frame.FunctionCode)
                {
                    case FunctionCode.ReadHoldingRegisters:
                    case FunctionCode.ReadInputRegister:
                    case FunctionCode.WriteSingleRegister:
                    case FunctionCode.WriteMultipleRegisters:
                    case FunctionCode.ReadWriteMultipleRegisters:
                        {
                            byte[] temp2 = new byte[2];
                            Buffer.BlockCopy(data, (int)TcpMap.Data, temp2, 0, 2);
                            Array.Reverse(temp2);
                            frame.StartRegister = BitConverter.ToUInt16(temp2, 0);
                        }
                        break;
                }

                switch (frame.FunctionCode)
                {
                    case FunctionCode.ReadHoldingRegisters:
                    case FunctionCode.ReadInputRegister:
                    case FunctionCode.WriteSingleRegister:
                    case FunctionCode.WriteMultipleRegisters:
                    case FunctionCode.ReadWriteMultipleRegisters:
                        // The count is the second data word, so it needs at least 4 data bytes.
                        if (frame.Data.Length >= 4)
                        {
                            byte[] temp3 = new byte[2];
                            Buffer.BlockCopy(data, (int)TcpMap.RegistersCount, temp3, 0, 2);
                            Array.Reverse(temp3);
                            frame.RegisterCount = BitConverter.ToUInt16(temp3, 0);
                        }
                        break;
                }
            }

            // Data receives the len bytes right after the function code, in either role.
            Buffer.BlockCopy(data, (int)TcpMap.Data, frame.Data, 0, len);

            return frame;
        }

        /// <summary>
        /// Never returns null: incomplete input gives a frame whose function code is Timeout and
        /// whose Data is null, and a CRC mismatch gives ReadError.
        /// </summary>
        public static ModbusFrame RtuParseByteArray(byte[] data, int length)
        {
            ModbusFrame frame = new ModbusFrame();

            //if we dont have the complete string, just return a timeout fault
            if (length < 7)
            {
                frame.FunctionCode = FunctionCode.Timeout;
                return frame;
            }

            //read variables
            frame.UnitIdentifier = data[(int)RtuMap.UnitIdentifier];
            frame.FunctionCode = (FunctionCode)data[(int)RtuMap.FunctionCode];

            // Codes below 5 are read replies whose third byte is a byte count, so Data spans the
            // count byte plus that many bytes; other codes get a fixed 4. A count of 4 gives 5
            // data bytes and needs 9 bytes in all.
            int functionLength = (int)frame.FunctionCode < 5 ? data[2] + 1 : 4;

            //if the declared data and crc are not complete, just return a timeout fault
            if (RtuOverheadBytes + functionLength + CrcBytes > length || RtuOverheadBytes + functionLength + CrcBytes > data.Length)
            {
                frame.FunctionCode = FunctionCode.Timeout;
                return frame;
            }

            // copy data
            frame.Data = new byte[functionLength];
            Buffer.BlockCopy(data, (int)RtuMap.Data, frame.Data, 0, frame.Data.Length);

            // copy crc
            var crcBuffer = new byte[2];
            Buffer.BlockCopy(data, 2 + frame.Data.Length, crcBuffer, 0, 2);

            // On a little-endian host BitConverter reads the low byte first, matching the order
            // GetRtuBytes writes.
            frame.Crc = BitConverter.ToUInt16(crcBuffer, 0);

            // Recomputed over the unit id, function code and Data.
            if (ModRTU_CRC(data, 2 + frame.Data.Length) != frame.Crc)
                frame.FunctionCode = FunctionCode.ReadError;

            return frame;
        }

        /// <summary>
        /// The standard Modbus CRC-16 over the first len bytes of buf, starting from 0xFFFF.
        /// </summary>
        static ushort ModRTU_CRC(byte[] buf, int len)
        {
            ushort crc = 0xFFFF;

            for (int pos = 0; pos < len; pos++)
            {
                crc ^= (ushort)buf[pos];          // XOR byte into least sig. byte of crc

                for (int i = 8; i != 0; i--)
                {    // Loop over each bit
                    if ((crc & 0x0001) != 0)
                    {      // If the LSB is set
                        crc >>= 1;                    // Shift right and XOR 0xA001
                        crc ^= 0xA001;
                    }
                    else                            // Else LSB is not set
                        crc >>= 1;                    // Just shift right
                }
            }
            // Note, this number has low and high bytes swapped, so use it accordingly (or swap bytes)
            return crc;
        }
    }
}
