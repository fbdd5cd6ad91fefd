namespace Fenmelin.Modbus
{
    /// <summary>
    /// Modbus function codes, plus two codes that never go on the wire: Timeout and ReadError mark
    /// a frame that did not arrive or did not pass its check.
    /// </summary>
    public enum FunctionCode : byte
    {
        ReadDiscreteInput = 2,
        ReadHoldingRegisters = 3,
        ReadInputRegister = 4,
        WriteSingleRegister = 6,
        WriteMultipleRegisters = 16,
        ReadWriteMultipleRegisters = 23,
        Timeout = 0xF0,
        ReadError = 0xF1
    }
}
