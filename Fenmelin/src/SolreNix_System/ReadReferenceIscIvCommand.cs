/*
 * Builds a command carrying two 16-bit limits, each high byte first in bytes 1-2 and 3-4, plus the
 * reference channel in byte 5; lowerLimit 0x0203 gives bytes 0x02, 0x03.
 */
using System;

namespace SolreNix_System
{
    class ReadReferenceIscIvCommand:IvSystemCommand
    {
        public ReadReferenceIscIvCommand(UInt16 lowerLimit, UInt16 upperLimit, byte refChannel)
        {
            this.data[0] = (byte)CommandCode.COMMAND_SET_REFERENCE_VOLTAGE;
            this.data[1] = (byte)(lowerLimit >> 8);
            this.data[2] = (byte)(lowerLimit & 0xff);
            this.data[3] = (byte)(upperLimit >> 8);
            this.data[4] = (byte)(upperLimit & 0xff);
            this.data[5] = refChannel;
        }
    }
}
