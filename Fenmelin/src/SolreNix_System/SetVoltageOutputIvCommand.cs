/*
 * Builds a set-output command for a 12-bit start value. Byte 1 carries bits 8-11 of the value plus
 * 0xc0 or 0x40 depending on useControllerBoardDac, and byte 4 is 1 or 0xff by the same flag. The
 * channel is sent one-based. For example, 0x0ABC with the controller DAC gives 0xCA, 0xBC.
 */
using System;

namespace SolreNix_System
{
    class SetVoltageOutputIvCommand : IvSystemCommand
    {

        public SetVoltageOutputIvCommand(int oneBasedOutputChannel, UInt16 startValue, bool useControllerBoardDac)
        {

            this.data[0] = (byte)CommandCode.COMMAND_SET_VOUT;
            this.data[1] = (byte)((startValue & 0x0f00) >> 8);
            this.data[1] += (byte)(useControllerBoardDac ? 0xc0 : 0x40);
            this.data[2] = (byte)(startValue & 0x00ff);
            this.data[3] = (byte)oneBasedOutputChannel;
            this.data[4] = useControllerBoardDac ? (byte)1 : (byte)0xff;
        }
    }
}
