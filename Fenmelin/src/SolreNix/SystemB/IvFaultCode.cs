namespace SolreNix.SystemB
{
    /// <summary>
    /// The fault an IV tester in FAULT mode reports.
    /// </summary>
    public enum IvFaultCode
    {
        NO_FAULT,
        CHANNEL_190_FAULT_HANDSHAKE,
        CHANNEL_190_FAULT_VOLTAGE_CURRENT,
        CHANNEL_190_FAULT_POWER
    }
}
