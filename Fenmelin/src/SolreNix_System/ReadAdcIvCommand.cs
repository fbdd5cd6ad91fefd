/*
 * Builds an ADC read, using the fast code when fast16 is true. Byte 1 is the zero-based output
 * channel, bytes 3 and 4 are 0 or 1 from the flags, and bytes 5 to 7 stay zero.
 */
using System;

namespace SolreNix_System
{
    class ReadAdcIvCommand : IvSystemCommand
    {
        public ReadAdcIvCommand( bool fast16, int oneBasedOutputChannel, int channel, bool autoscale, bool driftCalibration, int averaging, int lowestAutoscale)
        {
            data[0] = fast16? (byte)CommandCode.COMMAND_FAST_READ : (byte)CommandCode.COMMAND_READ;
            data[1] = (byte)(oneBasedOutputChannel-1);
            data[2] = (byte)channel;
            data[3] = Convert.ToByte(autoscale);  
            data[4] = Convert.ToByte(driftCalibration);

            byte b;
            // Packs averaging into the high nibble and lowestAutoscale into the low one: averaging
            // 3 and lowestAutoscale 2 give 48 + 2 = 50 (0x32). Convert.ToByte throws
            // OverflowException if the sum passes 255.
            b = Convert.ToByte((byte)(averaging << 4));
            b = Convert.ToByte(b + lowestAutoscale);
            data[8] = Convert.ToByte(b);
        }
    }
}
