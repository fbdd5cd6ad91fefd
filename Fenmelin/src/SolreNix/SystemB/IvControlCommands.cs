namespace SolreNix.SystemB
{
    /// <summary>
    /// SysCmd values of the unsolicited frames an IV tester sends to the PC. CHANGECHANNEL is the
    /// heartbeat that reports each channel's state.
    /// </summary>
    public enum IvControlCommands
    {
        CHANGECHANNEL = SystemCommand.HEARTBEAT
    }
}
