/*
 * Decodes one current/voltage measurement record from a device byte array into public fields,
 * reading floats and integers in the machine's byte order.
 */
using System;

namespace Fenmelin.RDE_Client
{
    public class RDE_IV_MeasurementPoint
    {
        public byte iRange;
        public byte vRange;
        public float voltage = -1000.0f;
        public float current = -1000.0f;

        public float voltageAdcVoltage = -1000.0f;
        public float currentAdcVoltage = -1000.0f;

        public double measure_time = -1;    // Measure Time in seconds

        public double elapsed_time = -1;    // Elapsed Time in milliseconds


        public RDE_IV_MeasurementPoint(byte[] ivData)
        {
            // Arrays shorter than 28 bytes are ignored, which leaves the -1000 and -1 defaults as
            // markers of a point that was not decoded. Bytes 10 and 11 are never read.
            if (ivData.Length >= 28)
            {
                voltage = BitConverter.ToSingle(ivData, 0);
                current = BitConverter.ToSingle(ivData, 4);
                iRange = ivData[8];
                vRange = ivData[9];
                voltageAdcVoltage = BitConverter.ToSingle(ivData, 12);
                currentAdcVoltage = BitConverter.ToSingle(ivData, 16);
                // The raw integer is in microseconds; for example, 2500000 becomes 2.5 seconds.
                measure_time = BitConverter.ToInt32(ivData, 20) * 1.0E-6;  // in seconds
                elapsed_time = BitConverter.ToInt32(ivData, 24);    // in milliseconds
            }
        }


    }
}
