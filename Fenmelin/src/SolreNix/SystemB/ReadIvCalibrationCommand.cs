using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads the two-point calibrations that WriteIvCalibrationCommand stores: at each location the
    /// 18 calibration bytes (type, count, 4 floats in the order GetCalibrationDataArray writes
    /// them) and the 2-byte checksum the device keeps 508 bytes further on.
    /// </summary>
    public static class ReadIvCalibrationCommand
    {
        /// <summary>The controller board's calibrations, on channel 255.</summary>
        public static Dictionary<CalibrationLocation, List<ReadNvmCommand>> GetReadCommands()
        {
            return CalibrationLocation.GetIv300ControllerBoardCalibrationLocations().Values.ToDictionary(l => l, l => GetCalibration(255, l));
        }

        /// <summary>The calibrations of one output channel.</summary>
        public static Dictionary<CalibrationLocation, List<ReadNvmCommand>> GetReadCommands(int zeroBasedChannel)
        {
            return CalibrationLocation.GetIv300OutputChannelCalibrationLocations().Values.ToDictionary(l => l, l => GetCalibration(zeroBasedChannel, l));
        }

        public static List<ReadNvmCommand> GetCalibration(int zeroBasedChannel, CalibrationLocation location)
        {
            return new List<ReadNvmCommand>
            {
                new ReadNvmCommand(zeroBasedChannel, location.Location, 18),
                new ReadNvmCommand(zeroBasedChannel, location.Location + 508, 2)
            };
        }

        /// <summary>
        /// One calibration per location whose data reads back complete and of the two-point type.
        /// </summary>
        public static CalibrationSet ParseResponses(Dictionary<CalibrationLocation, List<CommandResponse>> responses)
        {
            var set = new CalibrationSet();
            foreach (var location in responses)
            {
                if (location.Value.Count < 1 || location.Value[0].Status != CommandResponseStatus.Normal) continue;
                byte[] data = location.Value[0].GetResponseData();
                if (data.Length < 21 || data[3] != TwoPointCalibration.CALIBRATION_TYPE_CODE) continue;
                float[] values = new float[4];
                Buffer.BlockCopy(data, 5, values, 0, 16);
                var calibration = new TwoPointCalibration(values[0], values[1], values[2], values[3]) { MemoryLocation = location.Key };
                if (location.Value.Count > 1 && location.Value[1].Status == CommandResponseStatus.Normal)
                {
                    byte[] checksum = location.Value[1].GetResponseData();
                    if (checksum.Length >= 5) calibration.HardwareChecksum = (ushort)((checksum[3] << 8) | checksum[4]);
                }
                set.calibrations[location.Key] = calibration;
            }
            return set;
        }
    }
}
