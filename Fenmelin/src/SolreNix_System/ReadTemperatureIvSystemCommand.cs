/*
 * Builds a temperature card read. The byte order puts each channel before its chip (TC channel, TC
 * chip, CJC channel, CJC chip), the reverse of the parameter order.
 */
namespace SolreNix_System
{
    class ReadTemperatureIvSystemCommand : IvSystemCommand
    {
        public ReadTemperatureIvSystemCommand(byte TCchip, byte TCchannel, byte CJCchip, byte CJCChannel, bool scaled)
        {
            this.data[0] = (byte)CommandCode.COMMAND_READ_TEMP_CARD;
            this.data[1] = TCchannel;
            this.data[2] = TCchip;
            this.data[3] = CJCChannel;
            this.data[4] = CJCchip;
        }
    }
}
