/*
 * Builds command 3 frames in one of two layouts, chosen by byte 2. With a sensor index,
 * setConstants stores four values as 32-bit codes at bytes 4, 8, 12 and 16. With
 * CALIBRATION_INFO_INDEX, setCalibrationInfo stores the serial number at bytes 4 to 7 and the
 * model number at 8 to 11. It also stores two dates as month, day and year-minus-offset bytes at
 * 12 to 17. The two layouts overlap, so a frame carries only one of them. ReadCalibrationCommand
 * decodes replies with the same offsets.
 */
using System;

namespace Fenmelin
{
    class WriteCalibrationCommand : IntensitySensorCommand
    {
        private const byte WRITE_CALIBRATION_COMMAND = 0x3;

        private const Int32 SENSOR_INDEX_BYTE = 0x2;

        public const byte CALIBRATION_INFO_INDEX = 0x7;

        public const Int32 SERIAL_NUMBER_BYTE = 0x4;
        public const Int32 MODEL_NUMBER_BYTE = 0x8;

        public const Int32 CALIBRATED_MONTH_BYTE = 0xC;
        public const Int32 CALIBRATED_DAY_BYTE = 0xD;
        public const Int32 CALIBRATED_YEAR_BYTE = 0xE;

        public const Int32 CALIBRATION_DUE_MONTH_BYTE = 0xF;
        public const Int32 CALIBRATION_DUE_DAY_BYTE = 0x10;
        public const Int32 CALIBRATION_DUE_YEAR_BYTE = 0x11;

        public const Int32 ADDRESS_A = 0x4;
        public const Int32 ADDRESS_B = 0x8;
        public const Int32 ADDRESS_C = 0xC;
        public const Int32 ADDRESS_D = 0x10;

        /// <summary>
        /// Stored years are the year minus this offset. The byte cast wraps any year below the
        /// offset, or 256 or more above it.
        /// </summary>
        public const Int32 YEAR_OFFSET = 0x7D0;

        public WriteCalibrationCommand(byte address, byte sensorIndex) : base(WRITE_CALIBRATION_COMMAND, address)
        {
            setByte(SENSOR_INDEX_BYTE, sensorIndex);
        }

        /// <summary>
        /// Targets the info record. Use setCalibrationInfo to fill it.
        /// </summary>
        public WriteCalibrationCommand(byte address) : this(address, CALIBRATION_INFO_INDEX)
        {           
        }

        public void setConstants(Double a, Double b, Double c, Double d)
        {
            set32BitDouble(a, ADDRESS_A);
            set32BitDouble(b, ADDRESS_B);
            set32BitDouble(c, ADDRESS_C);
            set32BitDouble(d, ADDRESS_D);           
        }

        /// <summary>
        /// Converts the value with Sensor.convertToNVMCode and copies the first four bytes of the
        /// result, in BitConverter's machine byte order, starting at offset.
        /// </summary>
        private void set32BitDouble(Double value, Int32 offset)
        {
            byte[] converted = BitConverter.GetBytes(Sensor.convertToNVMCode(value));

            for (int i = 0; i < 4; i++)
            {
                setByte(i + offset, converted[i]);
            }
        }

        /// <summary>
        /// Forces byte 2 to the info index even when the command was built for a sensor. Both
        /// numbers are written in BitConverter's machine byte order.
        /// </summary>
        public void setCalibrationInfo(UInt32 serialNumber, UInt32 modelNumber, DateTime currentCalibrationDate, DateTime nextCalibrationDueDate)
        {
            setByte(SENSOR_INDEX_BYTE, CALIBRATION_INFO_INDEX);

            byte[] converted = BitConverter.GetBytes(serialNumber);
            for (int i = 0; i < 4; i++)
            {
                setByte(i + SERIAL_NUMBER_BYTE, converted[i]);
            }

            converted = BitConverter.GetBytes(modelNumber);
            for (int i = 0; i < 4; i++)
            {
                setByte(i + MODEL_NUMBER_BYTE, converted[i]);
            }

            setByte(CALIBRATED_MONTH_BYTE, (byte)currentCalibrationDate.Month);
            setByte(CALIBRATED_DAY_BYTE, (byte)currentCalibrationDate.Day);
            setByte(CALIBRATED_YEAR_BYTE, (byte)(currentCalibrationDate.Year - YEAR_OFFSET));

            setByte(CALIBRATION_DUE_MONTH_BYTE, (byte)nextCalibrationDueDate.Month);
            setByte(CALIBRATION_DUE_DAY_BYTE, (byte)nextCalibrationDueDate.Day);
            setByte(CALIBRATION_DUE_YEAR_BYTE, (byte)(nextCalibrationDueDate.Year - YEAR_OFFSET));

        }
    }
}
