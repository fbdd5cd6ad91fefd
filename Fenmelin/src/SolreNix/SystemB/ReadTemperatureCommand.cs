/*
 * Builds the temperature read command and decodes temperature replies in three formats. These are
 * two 24-bit ADC codes converted through shared thermocouple and thermistor models, a single
 * big-endian float, or three big-endian floats for calibrated output channel readings. The ADC
 * path turns each code into a voltage with GetVoltage, converts each voltage with its model and
 * adds the two temperatures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin;

namespace SolreNix.SystemB
{
	class ReadTemperatureCommand:UdpCommand
	{
        /// <summary>
        /// The single argument byte is the channel; the command uses three attempts with a 5000 ms
        /// timeout each.
        /// </summary>
        public ReadTemperatureCommand(int channel)
            : base(channel, SystemCommand.TEMP_READ)
        {
            CommandArguments = new byte[1];
            CommandArguments[0] = (byte)channel;
            NumberOfAttmempts = 3;

            TimeoutInMilliseconds = 5000;
        }

        /// <summary>
        /// Shared by every static parse method below and built once with fixed arguments.
        /// </summary>
        private static K_Thermocouple thermocouple = new K_Thermocouple("Test",0);
        private static Thermistor thermistor = new Thermistor("Test", 0);
	

        /// <summary>
        /// Returns -1 when there are no datagrams. Otherwise only the first datagram's data is
        /// read. Without iv300, bytes 1 to 3 and 4 to 6 are big-endian 24-bit codes; with iv300,
        /// bytes 0 to 3 are a big-endian float.
        /// </summary>
        public static double ParseResponse(CommandResponse commandResponse, bool iv300)
        {
            double ret;

            if (commandResponse.ReponseData.Count < 1)
            {
                return -1;
            }

            if (!iv300)
            {
                int TemperatureThermocoupleAdcCode = commandResponse.ReponseData[0].GetData()[1] << 16 | commandResponse.ReponseData[0].GetData()[2] << 8 | commandResponse.ReponseData[0].GetData()[3];
                uint TemperatureThermistorAdcCode =
                    (uint)commandResponse.ReponseData[0].GetData()[4] << 16 |
                    (uint)commandResponse.ReponseData[0].GetData()[5] << 8 |
                    commandResponse.ReponseData[0].GetData()[6];


                 ret = ConvertToPhysicalValues((uint)TemperatureThermocoupleAdcCode, TemperatureThermistorAdcCode);
            }
            else
            {
                byte[] tempArray = commandResponse.ReponseData[0].GetData().Take(4).ToArray();
                // BitConverter reads in host byte order, so reversing the bytes turns big-endian
                // data into the order a little-endian host expects.
                Array.Reverse(tempArray);
                ret = BitConverter.ToSingle(tempArray, 0);
            }


           return ret;
        }

        /// <summary>
        /// Reads the same two 24-bit codes from fixed offsets 10 to 12 and 13 to 15 of a heartbeat
        /// payload, and returns -1000 if the conversion throws. The array must hold at least 16
        /// bytes, because reading the codes happens outside the try.
        /// </summary>
        public static float ParseHeartbeatTemperature(byte[] tempData)
        {
            uint TemperatureThermocoupleAdcCode =
                  (uint)tempData[10] << 16 |
                    (uint)tempData[11] << 8 |
                    tempData[12];
            uint TemperatureThermistorAdcCode =
                   (uint)tempData[13] << 16 |
                   (uint)tempData[14] << 8 |
                   tempData[15];


            var temperature = -1000f;
            try
            {
                temperature = (float)ConvertToPhysicalValues((uint)TemperatureThermocoupleAdcCode, TemperatureThermistorAdcCode);
            }
            catch
            {
            }

            return temperature;
        }


        public enum Iv300OutputChannelTemperatureReadings
        {
            TC_RAW,
            TC_CALIBRATED,
            RTD_3_WIRE_RAW,
            RTD_4_WIRE_RAW,
            RTD_3_WIRE_CALIBRATED,
            RTD_4_WIRE_CALIBRATED,

        }

        /// <summary>
        /// Fills only the three calibrated entries, from big-endian floats at offsets 0, 4 and 8.
        /// It returns an empty dictionary for a null or empty response or for data shorter than 12
        /// bytes.
        /// </summary>
        public static Dictionary<Iv300OutputChannelTemperatureReadings, double> ParseResponse(CommandResponse response)
        {
            var ret = new Dictionary<Iv300OutputChannelTemperatureReadings, double>();

            if (response == null || response.ReponseData == null || response.ReponseData.Count < 1)
            {
                return ret;
            }

            byte[] data = response.ReponseData[0].GetData();

            if (data.Length < 12) return ret;
         
            byte[] tempArray = new byte[4];
            int j = 0;
            for (int i = 0; i < 4; i++)
            {
                tempArray[i] = data[i + j];
            }
            Array.Reverse(tempArray);
            ret[Iv300OutputChannelTemperatureReadings.TC_CALIBRATED] = BitConverter.ToSingle(tempArray, 0);

            j = 4;
            for (int i = 0; i < 4; i++)
            {
                tempArray[i] = data[i + j];
            }
            Array.Reverse(tempArray);
            ret[Iv300OutputChannelTemperatureReadings.RTD_3_WIRE_CALIBRATED] = BitConverter.ToSingle(tempArray, 0);

            j = 8;
            for (int i = 0; i < 4; i++)
            {
                tempArray[i] = data[i + j];
            }
            Array.Reverse(tempArray);
            ret[Iv300OutputChannelTemperatureReadings.RTD_4_WIRE_CALIBRATED] = BitConverter.ToSingle(tempArray, 0);
            return ret;
        }

        /// <summary>
        /// The reported temperature is the sum of the thermocouple result and the thermistor
        /// result.
        /// </summary>
        private static double ConvertToPhysicalValues(uint thermocoupleAdcReading, uint thermistorAdcReading)
        {
            float thermocoupleVoltage = GetVoltage(thermocoupleAdcReading);
            float thermistorVoltage = GetVoltage(thermistorAdcReading);
            double thermocoupleT = thermocouple.getValue(thermocoupleVoltage);
            double thermistorT = thermistor.getValue(thermistorVoltage);

            return thermocoupleT + thermistorT;
        }

        /// <summary>
        /// Maps a 24-bit code linearly onto -2.5 V to +2.5 V. Code 0 gives -2.5, 8388608 (half of
        /// 2^24) gives 0, and 16777215 gives just under +2.5.
        /// </summary>
        public static float GetVoltage(uint vCode)
        {
            var refV = 2.5f;
            // 24-bit
            return (float)(refV * 2 * (float)vCode / ((int)1 << 24) - refV);
        }

        public static double GetTemperature(float voltage)
        {
            return thermocouple.getValue(voltage);

        }

        public static double ParseCalibrated(CommandResponse commandResponse, double offset, double scale)
        {
            return -1;
        }
    }
}
