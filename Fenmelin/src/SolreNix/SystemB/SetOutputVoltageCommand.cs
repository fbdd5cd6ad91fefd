/*
 * Builds the command that sets one channel's output voltage.
 */
using System;
using System.Text;

namespace SolreNix.SystemB
{
	class SetOutputVoltageCommand:UdpCommand
	{
        private const int MaxVoltageSearchIterations = 0;

        public SetOutputVoltageCommand(int zeroBasedChannel, float voltage)
            : base(zeroBasedChannel, SystemCommand.SET_V_OUT_PHYSICAL)
        {

            // Bytes 0 to 3 hold the voltage as a big-endian float on a little-endian host, read
            // from the BitConverter bytes from the end; byte 4 stays 0.
            CommandArguments = new byte[5];

            for (int j = 0; j < 4; j++)
            {
                CommandArguments[j] = BitConverter.GetBytes(voltage)[3-j];
            }
            CommandArguments[4] = 0;
		}
	}
}
