using SolreNix.SystemB.Communication.Data;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads the voltage and current a channel measures now, as one 9-byte measurement point.
    /// </summary>
    public class ReadIvDataPoint : UdpCommand
    {
        public ReadIvDataPoint(int channel)
            : base(channel, SystemCommand.READ)
        {
        }

        public static MeasurementPoint ParseResponse(CommandResponse response)
        {
            return new MeasurementPoint(response.GetResponseData());
        }
    }
}
