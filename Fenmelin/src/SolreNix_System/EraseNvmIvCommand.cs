/*
 * Builds the erase command for one channel's address range, each 16-bit address split high byte
 * first; start 0x0102 becomes 0x01 in byte 2 and 0x02 in byte 3.
 */
using System;

namespace SolreNix_System
{
    class EraseNvmIvCommand : IvSystemCommand
    {
        public EraseNvmIvCommand(byte channel, UInt16 start, UInt16 end)
        {
            this.data[0] = (byte)CommandCode.COMMAND_OC_NVMCAL_WRITEZEROS;
            this.data[1] = channel;
            this.data[2] = (byte)(start >> 8);
            this.data[3] = (byte)(start & 0xff);
            this.data[4] = (byte)(end >> 8);
            this.data[5] = (byte)(end&0xff);
        }
    }
}
