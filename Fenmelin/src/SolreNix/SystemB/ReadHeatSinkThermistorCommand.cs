using System.Collections.Generic;
using Fenmelin.Calibration;
using Fenmelin.UDP_Messaging.UDP_Commands;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads a channel's heat-sink thermistors, main first: for each, the raw thermistor voltage
    /// and the temperature in degrees C, as big-endian floats.
    /// </summary>
    public class ReadHeatSinkThermistorCommand : UdpCommand
    {
        public ReadHeatSinkThermistorCommand(int channel)
            : base(channel, SystemCommand.READ_HEATSINK_THERMISTORS)
        {
        }

        /// <summary>The temperatures, main heat sink first.</summary>
        public static List<double> ParseResponses(CommandResponse response)
        {
            var temperatures = new List<double>();
            foreach (TestReading reading in GetMeasurements(response))
                temperatures.Add(reading.CalibratedValue.Value);
            return temperatures;
        }

        /// <summary>One reading per thermistor: the raw voltage and its temperature.</summary>
        public static List<TestReading> GetMeasurements(CommandResponse response)
        {
            byte[] data = response.GetResponseData();
            var readings = new List<TestReading>();
            for (int i = 0; i + 8 <= data.Length; i += 8)
                readings.Add(new TestReading { RawValue = Heartbeat.GetFloat(data, i), CalibratedValue = Heartbeat.GetFloat(data, i + 4) });
            return readings;
        }
    }
}
