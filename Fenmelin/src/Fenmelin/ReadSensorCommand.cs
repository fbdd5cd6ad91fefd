/*
 * Builds a sensor read request and decodes the reply. Byte 2 selects the sensor and byte 3 the
 * number of averages. A calibrated read replaces command code 6 with 12. The reply holds three
 * big-endian 16-bit values: photodiode in bytes 4 and 5, thermistor in 6 and 7, calibrated value
 * in 8 and 9.
 */
using System;
using Fenmelin;

namespace Fenmelin
{
    class ReadSensorCommand : IntensitySensorCommand
    {
        private const byte READ_SENSORS_COMMAND = 0x6;
        private const byte READ_SENSORS_CALIBRATED_COMMAND = 0xC;

        private const Int32 AVERAGES_BYTE = 0x3;
        private const Int32 DEVICE_BYTE = 0x2;

        private const Int32 MSB_TEMP = 0x6;
        private const Int32 LSB_TEMP = 0x7;
        private const Int32 MSB_PHOT = 0x4;
        private const Int32 LSB_PHOT = 0x5;        

        private const Int32 MSB_CALVALUE = 0x8;
        private const Int32 LSB_CALVALUE = 0x9;

        public ReadSensorCommand(byte Address, byte device, byte Averages, bool isReadCalibrated) : base(READ_SENSORS_COMMAND, Address)
        {
            setByte(DEVICE_BYTE, device);
            setByte(AVERAGES_BYTE, Averages);
            if ( isReadCalibrated)
            {
                setByte(COMMAND_BYTE, READ_SENSORS_CALIBRATED_COMMAND);
            }
        }

        /// <summary>
        /// Each getter returns 0 to 65535. For example, 0x01 in byte 4 and 0x2C in byte 5 give 256
        /// + 44 = 300.
        /// </summary>
        public Int32 GetPhotodiodeVoltage(byte[] bytes)
        {
            return ((int)bytes[MSB_PHOT] << 8) + (int)bytes[LSB_PHOT];
        }

        public Int32 GetThermistorReading(byte[] bytes)
        {
            return ((int)bytes[MSB_TEMP] << 8) + (int)bytes[LSB_TEMP];
        }

        public Int32 GetCalibratedReading(byte[] bytes )
        {
            return ((int)bytes[MSB_CALVALUE] << 8) + (int)bytes[LSB_CALVALUE];
        }

        /// <summary>
        /// Values 0 and 1 match the sensor bytes that readSensors sends.
        /// </summary>
        public enum sensors
        {
            PHOTODIODE_1 = 0,

            PHOTODIODE_2 = 1
        }
    }
}
