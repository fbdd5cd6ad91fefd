namespace Fenmelin.Modbus
{
    /// <summary>
    /// A device whose holding registers ModbusServer serves.
    /// </summary>
    public interface IModbusDevice
    {
        ushort[] ReadRegisters(int startRegister, int count);

        /// <summary>Stores a written value; true when the write asks the firmware to restart.</summary>
        bool SetValue(int startRegister, object value);
    }
}
