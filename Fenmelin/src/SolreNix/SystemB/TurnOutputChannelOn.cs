/*
 * Builds the command that turns one zero-based output channel on, with no argument bytes.
 */
namespace SolreNix.SystemB
{
    class TurnOutputChannelOn : UdpCommand
    {
        public TurnOutputChannelOn(int zeroBasedChannel)
            : base(zeroBasedChannel, SystemCommand.TURN_OUTPUT_ON)
        {
        }

    }
}
