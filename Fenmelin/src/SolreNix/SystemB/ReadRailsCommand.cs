using Fenmelin.UDP_Messaging.UDP_Commands;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads a channel's high-voltage supply rails: the negative rail, then the positive one, as
    /// big-endian floats.
    /// </summary>
    public class ReadRailsCommand : UdpCommand
    {
        public ReadRailsCommand(int channel)
            : base(channel, SystemCommand.READ_RAILS)
        {
        }

        public static float ParseHvpsm(CommandResponse response)
        {
            return Heartbeat.GetFloat(response.GetResponseData(), 0);
        }

        public static float ParseHvpsp(CommandResponse response)
        {
            return Heartbeat.GetFloat(response.GetResponseData(), 4);
        }
    }
}
