/*
 * Round-trips a read-holding-registers frame through the RTU encoder and parser, then checks that
 * a corrupted byte is reported as ReadError and a frame cut to five bytes as Timeout.
 */
using Fenmelin.Modbus;
using Xunit;

namespace Fenmelin.Tests
{
    public class ModbusFrameTests
    {
        [Fact]
        public void RtuReadResponseParsesAndBadFramesAreFlagged()
        {
            // A read-holding-registers answer: byte count 4, then two registers.
            var sent = new ModbusFrame(0, FunctionCode.ReadHoldingRegisters, new byte[] { 4, 0x12, 0x34, 0x56, 0x78 }) { UnitIdentifier = 1 };
            byte[] bytes = sent.GetRtuBytes();

            ModbusFrame parsed = ModbusFrame.RtuParseByteArray(bytes, bytes.Length);
            Assert.Equal(FunctionCode.ReadHoldingRegisters, parsed.FunctionCode);
            Assert.Equal(new byte[] { 4, 0x12, 0x34, 0x56, 0x78 }, parsed.Data);

            // Index 3 holds the first register byte, after the unit, function code and byte count;
            // flipping all its bits without updating the trailing CRC makes the checksum fail.
            bytes[3] ^= 0xFF;
            Assert.Equal(FunctionCode.ReadError, ModbusFrame.RtuParseByteArray(bytes, bytes.Length).FunctionCode);
            Assert.Equal(FunctionCode.Timeout, ModbusFrame.RtuParseByteArray(bytes, 5).FunctionCode);
        }
    }
}
