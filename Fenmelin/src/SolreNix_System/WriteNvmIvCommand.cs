/*
 * Builds a calibration write for one address. Channel, address high byte first, scale channel, two
 * 24-bit values and the full-scale byte together fill all twelve bytes.
 */
using System;

namespace SolreNix_System
{
    class WriteNvmIvCommand : IvSystemCommand
    {
        public WriteNvmIvCommand(byte channel, byte scaleChannel, UInt16 address, UInt32 rawdata, UInt32 scaleddata, int fullscale)
        {
            this.data[0] = (byte)CommandCode.COMMAND_OC_NVMCAL_WRITE_2;

            this.data[1] = channel;
            this.data[2] = (byte)(address >> 8);         //3rd byte
            this.data[3] = (byte)(address & 0xff);       //4th byte
            this.data[4] = scaleChannel;

            // Each 32-bit value is sent as its low three bytes, most significant first: rawdata
            // 0x00123456 gives 0x12, 0x34, 0x56, and any top byte is dropped.
            this.data[5] = (byte)((rawdata & 0x00ff0000) >> 16);
            this.data[6] = (byte)((rawdata & 0x0000ff00) >> 8);
            this.data[7] = (byte)(rawdata & 0x000000ff);

            this.data[8] = (byte)((scaleddata & 0x00ff0000) >> 16);
            this.data[9] = (byte)((scaleddata & 0x0000ff00) >> 8);
            this.data[10] = (byte)(scaleddata & 0x000000ff);

            // Only the low 8 bits of fullscale are kept.
            this.data[11] = (byte)fullscale;
        }
    }
}
