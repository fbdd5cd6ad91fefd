using System;

namespace SolreNix.SystemB
{
    /// <summary>
    /// read is not well implemented, so we're passing destination 255 for controller. this allows the firmware
    /// to respond even if the board is set to the wrong channel.
    /// </summary>
    class ReadMacAddressCommand : UdpCommand
    {
        public ReadMacAddressCommand()
            : base(255, SystemCommand.GET_MAC_ADDRESS)
        {
        }

        /// <summary>
        /// Formats the first six data bytes as colon-separated uppercase hex, e.g.
        /// "00:1A:2B:3C:4D:5E".
        /// </summary>
        public static string GetMacString(CommandResponse response)
        {
            string str = "";
            for (int i = 0; i < 6; i++)
            {
                str += String.Format("{0:X2}", response.ReponseData[0].GetData()[i]);
                if (i < 5)
                {
                    str += ":";
                }
            }
            return str;
        }
    }
}
