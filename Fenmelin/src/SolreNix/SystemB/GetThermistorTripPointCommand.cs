/*
 * Requests thermistor trip points from the controller and decodes one of two big-endian 32-bit
 * floats in the response bytes, chosen by thermistor number, as a double.
 */
using System;
using System.Linq;
using System.Text;

namespace SolreNix.SystemB
{
    class GetThermistorTripPointCommand : UdpCommand
    {
        #region constructor

        /// <summary>
        /// constructor. note that there is no channel required for this command.
        /// </summary>
        public GetThermistorTripPointCommand()
            : base(255, SystemCommand.GET_THERM_TRIP)
        {
        }
        #endregion

        #region methods

        public static double GetThermTripValue(CommandResponse response, int ThermistorNumber)
        {
            if (response.ReponseData != null && response.ReponseData.Count > 0)
            {
                byte[] responseBytes = response.ReponseData[0].GetBytes();

                if (responseBytes != null && responseBytes.Length >= 1)
                {
                    byte[] float32 = new byte[4];

                    // Thermistor 0 reads bytes 14 to 17; any other number, not only 1, reads bytes
                    // 18 to 21.
                    if(ThermistorNumber == 0)
                    {
                        for (int i = 0; i < 4; i++)
                            float32[i] = responseBytes[i + 14];
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                            float32[i] = responseBytes[i + 18];
                    }

                    // Reversed into BitConverter's order on a little-endian machine before
                    // conversion.
                    Array.Reverse(float32);
                    return Convert.ToDouble(BitConverter.ToSingle(float32, 0));

                }
            }
            // Fallback when no response data is present.
            return 1000.0;
        }

        #endregion
    }
}
