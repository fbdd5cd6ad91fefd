namespace SolreNix.SystemB
{
    /// <summary>
    /// The tracking mode a channel reports as its next update in a heartbeat.
    /// </summary>
    public enum TrackingMode : byte
    {
    }
}
