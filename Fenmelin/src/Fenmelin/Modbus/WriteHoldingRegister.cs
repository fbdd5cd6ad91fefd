/*
 * Builds a Modbus write-multiple-registers frame from a start address and raw data bytes.
 */
using System;
using System.Linq;
using System.Text;
using Fenmelin.Modbus;

namespace Fenmelin.Modbus
{
    class WriteHoldingRegister : ModbusFrame
    {
        public WriteHoldingRegister(int transactionId, int start, byte[] data)
            : base(transactionId, Fenmelin.Modbus.FunctionCode.WriteMultipleRegisters, getData((UInt16)start, data))
        {
        }

        private static byte[] getData(UInt16 start, byte[] value)
        {
            // The frame starts with five header bytes. First comes the start address, high byte
            // first. Next is the register quantity in two bytes, with the high byte 0. Last is the
            // byte count. For example, start 300 with four data bytes gives 01 2C 00 02 04, then
            // the data.
            byte[] bytes = new byte[value.Length + 5];
            byte[] regBytes = BitConverter.GetBytes(start);
            Array.Reverse(regBytes);
            Array.Copy(regBytes, bytes, 2);
            bytes[2] = 0x00; bytes[3] = (byte)(value.Length / 2); //Quantity of registers
            bytes[4] = (byte)value.Length; //Length
            Array.Copy(value, 0, bytes, 5, value.Length);
            return bytes;
        }
    }
}
