using Fenmelin.UDP_Messaging.UDP_Commands;
using SolreNix.SystemB.Communication.Data;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads the reference cell on the controller: one 9-byte measurement point.
    /// </summary>
    public class ReadRefCellCommand : UdpCommand
    {
        public ReadRefCellCommand()
            : base(255, SystemCommand.REF_CELL_READ)
        {
        }

        public static MeasurementPoint ParseResponse(CommandResponse response)
        {
            return new MeasurementPoint(response.GetResponseData());
        }
    }

    /// <summary>
    /// Reads the reference cell's RTD: the 3-wire, then the 4-wire temperature in degrees C, as
    /// big-endian floats.
    /// </summary>
    public class ReadRefCellRtdCommand : UdpCommand
    {
        public ReadRefCellRtdCommand()
            : base(255, SystemCommand.REF_CELL_RTD_READ)
        {
        }

        public static double ParseResponse(CommandResponse response, bool threeWire)
        {
            return Heartbeat.GetFloat(response.GetResponseData(), threeWire ? 0 : 4);
        }
    }
}
