namespace SolreNix.SystemB
{
    /// <summary>
    /// How a command's response came back: not yet sent, whole, in part, or not at all.
    /// </summary>
    public enum CommandResponseStatus
    {
        Unitialized,
        Normal,
        TimedOutWithPartialResponse,
        TimedOutWithNoResponse
    }
}
