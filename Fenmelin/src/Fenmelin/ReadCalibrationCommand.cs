/*
 * Requests and decodes stored calibration data. The two-argument constructor puts a sensor index
 * in byte 2 and asks for that sensor's four constants. The one-argument form uses index 7 to ask
 * for the info record instead. The reply offsets match the layout that WriteCalibrationCommand
 * writes: four 32-bit values at bytes 4, 8, 12 and 16, or serial number, model number and two
 * dates.
 */
using System;

namespace Fenmelin
{
    /// <summary>
    /// Decoded info record. A date whose bytes do not form a valid date keeps default(DateTime).
    /// </summary>
    public class CalibrationMetaData
    {
        public UInt32 serialNumber;
        public UInt32 modelNumer;

        public DateTime calibrationDate;
        public DateTime calibrationDueDate;
    }
    class ReadCalibrationCommand : IntensitySensorCommand
    {
        private const byte READ_CALIBRATION_COMMAND = 0x4;

        private const Int32 SENSOR_INDEX_BYTE = 2;

        private byte sensorIndex;

        public ReadCalibrationCommand(byte deviceAddress):this(deviceAddress,WriteCalibrationCommand.CALIBRATION_INFO_INDEX)
        {                        
        }

        public ReadCalibrationCommand(byte deviceAddress, byte sensorIndex)
            : base(READ_CALIBRATION_COMMAND, deviceAddress)
        {
            this.sensorIndex = sensorIndex;
            setByte(SENSOR_INDEX_BYTE, sensorIndex);
        }

        /// <summary>
        /// i steps through 4, 8, 12 and 16 while j fills slots 0 to 3. Each value is read as a
        /// 32-bit integer in BitConverter's machine byte order and passed to
        /// Sensor.convertToNVMVoltage.
        /// </summary>
        public Double[] getCalibrationConstants(byte[] bytes)
        {
            Double[] constants = new Double[4];
            int j = 0;
            for (int i = 4; j < 4; i+=4)
            {
                constants[j] = Sensor.convertToNVMVoltage(BitConverter.ToInt32(bytes, i));
                j++;
                
            }
            return constants;
        }

        /// <summary>
        /// Months, days and years are one byte each; a stored year is added to YEAR_OFFSET. A date
        /// that cannot be built is left at default(DateTime) rather than failing the read. For
        /// example, a month byte of 0 makes the DateTime constructor throw.
        /// </summary>
        public CalibrationMetaData getCalibrationMetaData(byte[] bytes)
        {
            CalibrationMetaData md = new CalibrationMetaData();

            md.modelNumer = BitConverter.ToUInt32(bytes, 8);
            md.serialNumber = BitConverter.ToUInt32(bytes, 4);

            try
            {
                //Note that the year number is not zero indexed in the device
                md.calibrationDate = new DateTime((Int32)bytes[14] + WriteCalibrationCommand.YEAR_OFFSET,
                                                                (Int32) bytes[12],
                                                                (Int32) bytes[13]);
            }
            catch (ArgumentOutOfRangeException)
            {
                
            }
            try
            {
                md.calibrationDueDate = new DateTime((Int32)bytes[17] + WriteCalibrationCommand.YEAR_OFFSET,
                                                                (Int32) bytes[15],
                                                                (Int32) bytes[16]);
            }
            catch (ArgumentOutOfRangeException)
            {
                
            }
            return md;
        }
    }
}
