/*
 * Builds the power supply enable command for channel 0xff. Argument byte 0 is a bitmask of the
 * three supplies, and bytes 1 to 4 are a rail value as a big-endian float.
 * LegacySetPowerSuppliesCommand decodes an existing bitmask back into the three flags.
 */
using System;
using System.Linq;
using System.Text;

namespace SolreNix.SystemB
{
    public class SetPowerSuppliesCommand : UdpCommand
    {
        private const byte NegativeSupplyBit = 0x01;
        private const byte FixedSupplyBit = 0x04;
        private const byte AdjustableSupplyBit = 0x02;

        public SetPowerSuppliesCommand(bool adjustableSupplyOn, bool fixedSupplyOn, bool negativeSupplyOn, float railVoltage)
            : base(0xff, SystemCommand.HV_PS_ON)
        {

            SetBytes(adjustableSupplyOn, fixedSupplyOn, negativeSupplyOn, railVoltage);

        }

        /// <summary>
        /// The ushort converts implicitly to float for SetBytes, so a DAC value of 1000 is sent as
        /// the float 1000.0.
        /// </summary>
        public SetPowerSuppliesCommand(bool adjustableSupplyOn, bool fixedSupplyOn, bool negativeSupplyOn, ushort dacValue)
            : base(0xff, SystemCommand.HV_PS_ON)
        {
            NumberOfAttmempts = 1;
            SetBytes(adjustableSupplyOn, fixedSupplyOn, negativeSupplyOn, dacValue);
        }

        private void SetBytes(bool adjustableSupplyOn, bool fixedSupplyOn, bool negativeSupplyOn, float railVoltage)
        {
            // Fixed is 0x04, adjustable 0x02 and negative 0x01, so adjustable plus negative gives
            // 0x03.
            int psEnables = fixedSupplyOn ? FixedSupplyBit : 0x00;
            psEnables |= adjustableSupplyOn ? AdjustableSupplyBit : 0x00;
            psEnables |= negativeSupplyOn ? NegativeSupplyBit : 0x00;

            CommandArguments = new byte[5];
            CommandArguments[0] = (byte)psEnables;

            Byte[] railVoltageBytes = BitConverter.GetBytes(railVoltage);
            Array.Reverse(railVoltageBytes);
            CommandArguments[1] = railVoltageBytes[0];
            CommandArguments[2] = railVoltageBytes[1];
            CommandArguments[3] = railVoltageBytes[2];
            CommandArguments[4] = railVoltageBytes[3];
        }

        public static SetPowerSuppliesCommand LegacySetPowerSuppliesCommand(UInt16 vCode, byte psEnables)
        {
            // A set bit counts as on: 0x06 turns on the fixed and adjustable supplies and leaves
            // the negative one off. Bits other than these three are ignored.
            bool negativeSupplyOn = (psEnables & NegativeSupplyBit) > 0;
            bool fixedSupplyOn = (psEnables & FixedSupplyBit) > 0;
            bool adjustableSupplyOn = (psEnables & AdjustableSupplyBit) > 0;


            return new SetPowerSuppliesCommand(adjustableSupplyOn, fixedSupplyOn, negativeSupplyOn,vCode);
        }
       
    }


}
