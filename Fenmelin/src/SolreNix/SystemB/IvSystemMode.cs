namespace SolreNix.SystemB
{
    /// <summary>
    /// The operating mode an IV tester reports in its heartbeat and is put into by EnterModeCommand.
    /// </summary>
    public enum IvSystemMode : byte
    {
        Automatic,
        Engineering,
        FAULT
    }
}
