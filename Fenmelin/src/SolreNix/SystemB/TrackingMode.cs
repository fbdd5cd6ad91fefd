namespace SolreNix.SystemB
{
    /// <summary>
    /// The tracking mode a channel reports in a heartbeat: the SysCmd code of the tracking command
    /// (SystemCommand.MPP_TRACK and its siblings) whose data comes next.
    /// </summary>
    public enum TrackingMode : byte
    {
    }
}
