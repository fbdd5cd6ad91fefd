namespace Fenmelin.Modbus
{
    /// <summary>
    /// Whether a ModbusRegister is logged as data.
    /// </summary>
    public enum RegisterDatalogType
    {
        NA,
        Data
    }

    /// <summary>
    /// How a ModbusRegister takes part in settings export.
    /// </summary>
    public enum RegisterExportType
    {
    }

    /// <summary>
    /// Whether an RdeRegister is logged as data, and for which channels.
    /// </summary>
    public enum RdeRegisterDatalogType
    {
        NA,
        Data,
        NotChannel1
    }

    /// <summary>
    /// Which settings export an RdeRegister belongs to. The default, DeviceSpecific, is what the
    /// network addresses use.
    /// </summary>
    public enum RdeRegisterExportType
    {
        DeviceSpecific,
        PartTypeSpecific,
        CustomerSpecific,
        HiddenImportOnly
    }
}
