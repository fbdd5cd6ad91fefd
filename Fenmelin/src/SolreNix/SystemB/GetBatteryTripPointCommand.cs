/*
 * Requests the battery trip point from the controller and decodes it as a 32-bit float stored
 * big-endian at bytes 14 to 17 of the response bytes, widened to double.
 */
using System;
using System.Linq;
using System.Text;

namespace SolreNix.SystemB
{
    class GetBatteryTripPointCommand : UdpCommand
    {
        #region constructor

        /// <summary>
        /// constructor. note that there is no channel required for this command.
        /// </summary>
        public GetBatteryTripPointCommand()
            : base(255, SystemCommand.GET_BATT_TRIP)
        {
        }
        #endregion

        #region methods

        public static double ParseResponse(CommandResponse response)
        {
            if (response.ReponseData != null && response.ReponseData.Count > 0)
            {
                byte[] responseBytes = response.ReponseData[0].GetBytes();

                if (responseBytes != null && responseBytes.Length >= 1)
                {
                    byte[] float32 = new byte[4];
                    for (int i = 0; i < 4; i++)
                        float32[i] = responseBytes[i + 14];

                    // On a little-endian machine, reversing puts the big-endian field into the
                    // order BitConverter reads.
                    Array.Reverse(float32);
                    return Convert.ToDouble(BitConverter.ToSingle(float32, 0));

                }
            }
            // Returned when the response carries no data.
            return 1000.0;
        }

        #endregion
    }
}
