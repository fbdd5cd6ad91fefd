/*
 * Builds the command that turns one zero-based output channel off; it carries no argument bytes.
 */
namespace SolreNix.SystemB
{
    class TurnOutputChannelOff : UdpCommand
    {
        public TurnOutputChannelOff(int zeroBasedChannel)
            : base(zeroBasedChannel, SystemCommand.TURN_OUTPUT_OFF)
        {
        }

    }
}
