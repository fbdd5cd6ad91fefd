using Fenmelin.UDP_Messaging.UDP_Commands;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads one ADC of a channel on a fixed range. Arguments: chip (1 current, 2 voltage), range
    /// index and the number of readings to average. The reply holds the calibrated value, then the
    /// raw ADC value, as big-endian floats.
    /// </summary>
    public class ReadPhyscialFixedScaleCommand : UdpCommand
    {
        public ReadPhyscialFixedScaleCommand(int channel, byte chip, byte range, byte averages)
            : base(channel, SystemCommand.READ)
        {
            CommandArguments = new byte[] { chip, range, averages };
            TimeoutInMilliseconds = 3000;
        }

        public static float ParseCalibratedValue(CommandResponse response)
        {
            return Heartbeat.GetFloat(response.GetResponseData(), 0);
        }

        public static float ParseRawValue(CommandResponse response)
        {
            return Heartbeat.GetFloat(response.GetResponseData(), 4);
        }
    }
}
