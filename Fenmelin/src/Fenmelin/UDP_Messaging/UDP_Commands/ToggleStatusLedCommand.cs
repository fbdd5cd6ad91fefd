/*
 * Builds a UDP command whose base is given ModuleCommand.DUMMY_MODULE and SystemCommand.LED_ON.
 */
using SolreNix.SystemB;

namespace Fenmelin.UDP_Messaging.UDP_Commands
{
    public class ToggleStatusLedCommand : UdpCommand
    {

        public ToggleStatusLedCommand()
            : base(ModuleCommand.DUMMY_MODULE, SystemCommand.LED_ON)
        {

        }
    }
}
