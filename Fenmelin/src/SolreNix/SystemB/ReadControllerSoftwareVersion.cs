/*
 * Requests the controller software revision and turns its first 16 data bytes into four big-endian
 * unsigned 32-bit numbers, joined with dots after the word Version. The one-argument overload
 * discards the numbers and returns only the text.
 */
using System;
using System.Linq;
using System.Text;

namespace SolreNix.SystemB
{
    public class ReadControllerSoftwareVersion : UdpCommand
    {
        #region constructor

        /// <summary>
        /// constructor. note that there is no channel required to get the software revision.
        /// </summary>
        public ReadControllerSoftwareVersion()
            : base(255, SystemCommand.SW_REV)
        {
        }
        #endregion

        #region methods

        public static string ParseSoftwareRev(CommandResponse response)
        {
            uint[] asBytes;
            return ParseSoftwareRev(response, out asBytes);
        }

        public static string ParseSoftwareRev(CommandResponse response, out uint[] asBytes)
        {
            asBytes = new uint[4];
            // An empty string is returned for a null response or no data, and asBytes then stays
            // all zeros.
            if (response == null || response.ReponseData.Count < 1)
            {
                return String.Empty;
            }

            byte[] recieveBytes = response.ReponseData[0].GetData();
            StringBuilder ret = new StringBuilder("Version: ");
            String delim = "";

            byte[] tmpBytes = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Fills tmpBytes backwards so BitConverter on a little-endian machine reads
                    // the 4 bytes big-endian; bytes 00 00 01 02 give 258, and values 1, 2, 0, 258
                    // print as Version: 1.2.0.258.
                    tmpBytes[3 - j] = recieveBytes[(i * 4) + j];
                }
                asBytes[i] = BitConverter.ToUInt32(tmpBytes, 0);
                ret.Append(delim).Append(asBytes[i]);
                delim = ".";
            }

            return ret.ToString();
        }
        #endregion
    }
}
