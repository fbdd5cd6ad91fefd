namespace SolreNix.SystemB
{
    /// <summary>
    /// Stops whatever tracking a channel runs.
    /// </summary>
    class ExitTrackingModeCommand : UdpCommand
    {
        public ExitTrackingModeCommand(int channel)
            : base(channel, SystemCommand.EXIT_TRACK)
        {
        }

        public ExitTrackingModeCommand(TrackingCommandParameterSet set)
            : this(set.Channel)
        {
        }
    }
}
