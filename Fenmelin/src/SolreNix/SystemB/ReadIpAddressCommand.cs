using System.Net;

namespace SolreNix.SystemB
{
    /// <summary>
    /// read is not well implemented, so we're passing destination 255 for controller. this allows the firmware
    /// to respond even if the board is set to the wrong channel.
    /// </summary>
    class ReadIpAddressCommand : UdpCommand
    {
        public ReadIpAddressCommand()
            : base(255, SystemCommand.GET_IP_ADDR)
        {
        }

        /// <summary>
        /// The data holds the address at bytes 0 to 3, the mask at 4 to 7 and the gateway at 8 to
        /// 11.
        /// </summary>
        public static IPAddress ParseIpAddress(CommandResponse response)
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Fetches the data again for each byte; bytes stay in network order as IPAddress
                // expects.
                bytes[i] = response.ReponseData[0].GetData()[i];
            }
            return new IPAddress(bytes);
        }

        public static IPAddress ParseSubnetMask(CommandResponse response)
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                bytes[i] = response.ReponseData[0].GetData()[i + 4];
            }
            return new IPAddress(bytes);
        }

        public static IPAddress ParseDefaultGateway(CommandResponse response)
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                bytes[i] = response.ReponseData[0].GetData()[i + 8];
            }
            return new IPAddress(bytes);
        }


    }
}
