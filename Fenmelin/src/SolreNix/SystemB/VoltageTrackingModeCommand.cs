/*
 * Builds the voltage tracking command; the target value travels in TrackingCommand's guess slot,
 * bytes 23 to 26.
 */
using SolreNix.SystemB;

namespace SolreNix.SystemB
{
    class VoltageTrackingModeCommand:TrackingCommand
    {
        public VoltageTrackingModeCommand(TrackingCommandParameterSet set)
            : base(SystemCommand.VOLTAGE_TRACK, set)
        {
        }
        /// <summary>
        /// value is listed second here but is forwarded as the last argument, the guess.
        /// </summary>
        public VoltageTrackingModeCommand(int channel, float value, ushort updateInterval, ushort sampleInterval, ushort IVinterval, byte IntegOpts, float IVstart, float IVstop, float IVstep, float ivCompSink, float ivCompSource) :
			base(channel, SystemCommand.VOLTAGE_TRACK, 
			updateInterval, sampleInterval, IVinterval, IntegOpts, IVstart, IVstop, IVstep, ivCompSink, ivCompSource, value)
			{
			
		
			}
    }
}
