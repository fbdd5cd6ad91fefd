/*
 * Builds the command that sets a channel's output from a raw DAC value, sent as two bytes with the
 * high byte first.
 */
namespace SolreNix.SystemB
{
	class SetOutputVoltageFromDacValueCommand:UdpCommand
	{

        public SetOutputVoltageFromDacValueCommand(int channel, ushort dacValue)
            : base(channel, SystemCommand.SET_V_OUT)
        {

            CommandArguments = new byte[2];
            UIntToArray(dacValue, ref CommandArguments, 0);
		}

	}
}
