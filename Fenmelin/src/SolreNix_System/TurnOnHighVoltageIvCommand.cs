/*
 * Builds the high-voltage on command: the enable bits go into byte 1 as given, and Vcode is split
 * high byte first, so 0x0ABC becomes 0x0A, 0xBC.
 */
using System;

namespace SolreNix_System
{
    class TurnOnHighVoltageIvCommand : IvSystemCommand
    {
        public TurnOnHighVoltageIvCommand(UInt16 Vcode, byte PSEnables)
        {
            this.data[0] = (byte)CommandCode.COMMAND_TURNON_HV;
            this.data[1] = PSEnables;  //0 = disable everything, 1 = enable main supply.
            this.data[2] = (byte)(Vcode >> 8); //3rd byte
            this.data[3] = (byte)(Vcode & 0xff);   //4th byte
        }
    }
}
