/*
 * Builds the voltage ramp command, packing 12-bit start and end values, the step size, channels,
 * scale and mode, and flags into all twelve bytes. It also raises the timeout to 20 seconds.
 */
using System;

namespace SolreNix_System
{
    class VoltageRampIvCommand : IvSystemCommand
    {

        /// <param name="lowestScaleAndMode">Lower 3 bits encode the lowest autorange scale: 
        /// unused[2:0] = 0 ;
        /// 50UA[2:0] = 1 ;
        /// 10UA[2:0] = 2 ;
        /// 2UA [2:0] =3 ;
        /// 0.4UA[2:0] = 4 ;
        /// Upper two bits are used if the PS is in oscillation mode:
        /// Bit 6 = 0 -> Biasing mode. ionoff = 
        /// 0->reject oscillating cells;
        /// 1->accepts only (not others).
        /// Bits 7,6 = 01 -> Scanning mode. ionoff = 1 for speed
        /// </param>
        public VoltageRampIvCommand(int oneBasedChannel, byte viChannel, byte lowestScaleAndMode, bool changeVoltage, byte useHighVoltage, 
            bool autoscaling, UInt16 startValue, UInt16 endValue, UInt16 stepsize)
        {
            this.data[0] = (byte)CommandCode.COMMAND_VOLTAGERAMP; //Voltage Ramp command
            // Bits 8-11 of startValue fill the low nibble and 0xc0 sets the top two bits, so
            // startValue 0x0123 gives 0xC1 here and 0x23 in byte 2, and bits 12-15 are dropped.
            // endValue uses the same layout in bytes 3 and 4.
            this.data[1] = (byte)(((startValue & 0x0f00) >> 8) + 0xc0);
            this.data[2] = (byte)(startValue & 0x00ff);
            this.data[3] = (byte)(((endValue & 0x0f00) >> 8) + 0xc0);
            this.data[4] = (byte)(endValue & 0x00ff);
            // Only the low 8 bits of stepsize are sent, so 300 arrives as 44.
            this.data[5] = (byte)stepsize;
            this.data[6] = viChannel;
            this.data[7] = (byte)(oneBasedChannel - 1); //Channel Selection
            this.data[8] = lowestScaleAndMode;                   //lowscale                
            this.data[9] = Convert.ToByte(changeVoltage);   
            this.data[10] = useHighVoltage;
            this.data[11] = Convert.ToByte(autoscaling);   

            this.timeout = 20;
            this.retryAttempts = 3;
        }
    }
}
