/*
 * Builds a read of one 16-bit address on a channel, with the address high byte first in bytes 2
 * and 3, and fills bytes 4 to 11 with their own index values.
 */
using System;

namespace SolreNix_System
{
    class ReadNvmIvCommand : IvSystemCommand
    {
        public ReadNvmIvCommand(byte channel, UInt16 address)
        {
            this.data[0] = (byte)CommandCode.COMMAND_OC_NVMCAL_READ;

            this.data[1] = channel;
            this.data[2] = (byte)(address >> 8);     //3rd byte
            this.data[3] = (byte)(address & 0xff);   //4th byte

            for (byte i = 4; i < 12; i++)
                this.data[i] = i;
        }
    }
}
