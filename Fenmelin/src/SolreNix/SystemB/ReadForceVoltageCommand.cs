using Fenmelin.UDP_Messaging.UDP_Commands;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads the voltage a channel forces on its output, as a big-endian float. The channel is
    /// given one-based.
    /// </summary>
    public class ReadForceVoltageCommand : UdpCommand
    {
        public ReadForceVoltageCommand(int oneBasedChannel)
            : base(oneBasedChannel - 1, SystemCommand.READ_VF)
        {
        }

        public static float ParseResponse(CommandResponse response)
        {
            return Heartbeat.GetFloat(response.GetResponseData(), 0);
        }
    }
}
