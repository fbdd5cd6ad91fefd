/*
 * Defines the software reset command, sent to channel 0xff with no arguments and a single attempt.
 */
namespace SolreNix.SystemB
{
    public class ResetSoftwareCommand : UdpCommand
    {
        public ResetSoftwareCommand()
            : base(0xff, SystemCommand.RST_SW)
        {
            NumberOfAttmempts = 1;
        }
    }
}
