/*
 * Builds a Modbus read-holding-registers frame whose four-byte payload is the start address and
 * then the register count, each as a big-endian 16-bit number. The list constructor reads from the
 * lowest StartRegister to the farthest end among the registers, so any gaps between them are read
 * too.
 */
using System;
using System.Linq;

namespace Fenmelin.Modbus
{
    class ReadHoldingRegisters : ModbusFrame
    {
        public ReadHoldingRegisters(int transactionId, System.Collections.Generic.List<RdeRegister> registersToRead)
            : this(transactionId, registersToRead.Select(s => s.StartRegister).Min(), getLength(registersToRead))
        {
        }
        public ReadHoldingRegisters(int transactionId, int start, int length)
            : base(transactionId, FunctionCode.ReadHoldingRegisters, getData(start, length)) { }

        /// <summary>
        /// The end is the largest StartRegister+Length, which need not belong to the register with
        /// the largest start. For example, registers at 10 (Length 2) and 15 (Length 1) give 16-10
        /// = 6. An empty list throws.
        /// </summary>
        public static int getLength(System.Collections.Generic.List<RdeRegister> registersToRead)
        {
            var min = registersToRead.Select(s => s.StartRegister).Min();
            var max = registersToRead.Select(s => s.StartRegister + s.Length).Max();
            return max - min;
        }

        public static int getLength(System.Collections.Generic.List<ModbusRegister> registersToRead)
        {
            var min = registersToRead.Select(s => s.StartRegister).Min();
            var max = registersToRead.Select(s => s.StartRegister + s.Length).Max();
            return max - min;
        }

        /// <summary>
        /// Both values are truncated to ushort, so getData(300, 6) gives 01 2C 00 06.
        /// </summary>
        private static byte[] getData(int start, int length)
        {
            byte[] output = new byte[4];
            Array.Copy(System.BitConverter.GetBytes((ushort)start).Reverse().ToArray(), 0, output, 0, 2);
            Array.Copy(System.BitConverter.GetBytes((ushort)length).Reverse().ToArray(), 0, output, 2, 2);
            return output;
        }
    }
}
