using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin;
using SolreNix.SystemB;

namespace SolreNix.SystemB
{
    class WriteIvCalibrationCommand : UdpCommand
    {
        private const int GuidLength = 16;
        private const int TimeStampLength = 8;

        private const int FITTING_OPTION_BYTE = 0;
        private const int CALIBRATION_LENGTH_BYTE = 1;
        private const int CALIBRATION_DATA_START_BYTE = 2;
        private const int LINEAR_PIECEWISE_FIT = 1;
        //  data is a byte array with these options 
        //  if data[0] == LINEAR_PIECEWISE_FIT that indicates that it is the linear piecewise
        public WriteIvCalibrationCommand(int channel, TwoPointCalibration cal)
            : base(channel, SystemCommand.NVMCAL_WRITE_CRC)
        {
            // Layout: memory location high byte first, then 18 bytes of calibration data. The
            // source array must hold at least 18 bytes or BlockCopy throws.
            CommandArguments = new byte[20];

            CommandArguments[0] = (byte)((cal.MemoryLocation.Location >> 8) & 0xff);
            CommandArguments[1] = (byte)(cal.MemoryLocation.Location & 0xff);

            Buffer.BlockCopy(cal.GetCalibrationDataArray(), 0, CommandArguments, 2, 18);
        }

        /// <summary>
        /// Builds one command per calibration in dictionary order. An empty set gives an empty
        /// list.
        /// </summary>
        public static List<WriteIvCalibrationCommand> GetCommands(CalibrationSet cal, int channel)
        {
            var commands = new List<WriteIvCalibrationCommand>();
            foreach (TwoPointCalibration c in cal.calibrations.Values)
            {
                commands.Add(new WriteIvCalibrationCommand(channel, c));
            }
            return commands;
        }
        /// <summary>
        /// Channel 0xff addresses all channels.
        /// </summary>
        public static List<WriteIvCalibrationCommand> GetCommands(CalibrationSet cal)
        {
            return GetCommands(cal, 0xff);
        }

        /// <summary>
        /// Generates a NvMCal write command that stores a unique identifier and timestamp for the set.
        /// This should be included in writing to the iv device, and checked when reading from
        /// the eeprom to ensure that the calibration set that has been loaded is complete.
        /// This will avoid the possibility that the device stops in the middle of a write command.
        /// </summary>
        public static WriteNvmCommand GetHeader(int zeroBasedChannel, CalibrationSet cal)
        {
            //start by creating a byte array with all the information needed.

            var timeBytes = new long[]{cal.CalibrationPerformedTime.ToBinary(),DateTime.Now.ToBinary()};
            // The 32 bytes are the GUID in bytes 0-15, then two 8-byte DateTime binaries in bytes
            // 16-31: calibration time, then write time. GuidLength (16) equals the byte size of
            // the two longs. The block is written to NVM address 0x1000.
            byte[] data = new byte[32];

            Buffer.BlockCopy(cal.CalibrationUniqueIdentifier.ToByteArray(), 0, data, 0, GuidLength);
            Buffer.BlockCopy(timeBytes, 0, data, GuidLength, GuidLength);

            return new WriteNvmCommand(zeroBasedChannel, 0x1000, data);

        }
    }
}
