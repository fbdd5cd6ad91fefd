/*
 * Builds the Voc tracking command by passing VOC_TRACK and the tracking parameters to
 * TrackingCommand.
 */
using SolreNix.SystemB;

namespace SolreNix.SystemB
{
    class VocTrackingModeCommand : TrackingCommand
    {
        public VocTrackingModeCommand(TrackingCommandParameterSet set)
            : base(SystemCommand.VOC_TRACK, set)
        {
        }
        /// <summary>
        /// Arguments keep TrackingCommand's order, with guess last, so it lands in bytes 23 to 26.
        /// </summary>
        public VocTrackingModeCommand(int channel, ushort updateInterval, ushort sampleInterval, ushort IVinterval, byte IntegOpts, float IVstart, float IVstop, float IVstep, float ivCompSink, float ivCompSource, float guess) :
            base(channel, SystemCommand.VOC_TRACK, 
            updateInterval, sampleInterval, IVinterval, IntegOpts, IVstart, IVstop, IVstep, ivCompSink, ivCompSource,  guess)
        {

        }
    }
}
