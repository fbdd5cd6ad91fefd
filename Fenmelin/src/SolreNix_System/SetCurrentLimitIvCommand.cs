/*
 * Builds a current limit command from the low 16 bits of code, high byte first, so 0x1234 is sent
 * as 0x12, 0x34 and any higher bits are dropped.
 */
namespace SolreNix_System
{
    class SetCurrentLimitIvCommand : IvSystemCommand
    {
        public SetCurrentLimitIvCommand(uint code)
        {
            this.data[0] = (byte)CommandCode.COMMAND_SET_CURRENT_LIMIT;
            this.data[1] = (byte)((code & 0xff00) >> 8);
            this.data[2] = (byte)(code & 0x00ff);
            this.data[3] = 0;
        }
    }
}
