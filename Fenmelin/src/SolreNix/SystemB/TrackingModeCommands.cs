namespace SolreNix.SystemB
{
    /// <summary>
    /// MPP_TRACK variant: tracks the maximum power point.
    /// </summary>
    class MaxPowerTrackingModeCommand : TrackingCommand
    {
        public MaxPowerTrackingModeCommand(TrackingCommandParameterSet set)
            : base(SystemCommand.MPP_TRACK, set)
        {
        }
    }

    /// <summary>
    /// ISC_TRACK variant: holds the output at short circuit.
    /// </summary>
    class IscTrackingModeCommand : TrackingCommand
    {
        public IscTrackingModeCommand(TrackingCommandParameterSet set)
            : base(SystemCommand.ISC_TRACK, set)
        {
        }
    }

    /// <summary>
    /// CURRENT_TRACK variant: holds the current given in the guess slot.
    /// </summary>
    class CurrentTrackingModeCommand : TrackingCommand
    {
        public CurrentTrackingModeCommand(TrackingCommandParameterSet set)
            : base(SystemCommand.CURRENT_TRACK, set)
        {
        }
    }
}
