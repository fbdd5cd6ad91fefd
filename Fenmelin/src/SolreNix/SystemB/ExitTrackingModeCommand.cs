namespace SolreNix.SystemB
{
    /// <summary>
    /// Stops whatever tracking a channel runs. Given a parameter set, it sends the set's 27 bytes as
    /// a tracking command does, so the channel keeps the interval sweeps the set asks for.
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
            CommandArguments = new TrackingCommand(SystemCommand.EXIT_TRACK, set).GetCommandArguments();
        }
    }
}
