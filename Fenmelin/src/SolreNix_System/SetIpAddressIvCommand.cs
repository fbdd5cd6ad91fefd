/*
 * Builds a command carrying a fixed four-byte address in bytes 1 to 4. It takes no arguments, so
 * sending a different address means changing these constants.
 */
namespace SolreNix_System
{
    class SetIpAddressIvCommand : IvSystemCommand
    {
        public SetIpAddressIvCommand()
        {
            this.data[0] = (byte)CommandCode.COMMAND_SET_IP_ADDRESS;
            this.data[1] = 10;  //bytes 1-4 are the IP address to save
            this.data[2] = 1;
            this.data[3] = 0xb7;
            this.data[4] = 10;
            for (byte i = 5; i < 12; i++)
                this.data[i] = i;  //unused bytes 5-11 allow testing to not reset the board accidentally.
        }
    }
}
