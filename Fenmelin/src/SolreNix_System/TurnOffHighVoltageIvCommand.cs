/*
 * Builds the high-voltage off command. The mask on byte 1 evaluates to 0x07, the three low bits
 * set, and bytes 2 and 3 are zero.
 */
namespace SolreNix_System
{
    class TurnOffHighVoltageIvCommand : IvSystemCommand
    {
        public TurnOffHighVoltageIvCommand()
        {
            this.data[0] = (byte)CommandCode.COMMAND_TURNOFF_HV;
            this.data[1] = 0x00ff & 0x07; //disables all 3 HV supplies, sets HVA and HVB to 0V
            this.data[2] = 0;
            this.data[3] = 0;
        }
    }
}
