/*
 * Builds the System B commands that read and set the SPI and I2C bus clocks. The Get commands
 * carry no arguments, and their static ParseResponse reads the rate at offset 0 of the answer
 * data.
 */
using Fenmelin.UDP_Messaging.UDP_Commands;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads or sets the clock of the controller's SPI or I2C bus, in Hz, as a big-endian 32-bit
    /// integer.
    /// </summary>
    public class GetSpiBaudRateCommand : UdpCommand
    {
        public GetSpiBaudRateCommand()
            : base(255, SystemCommand.GET_SPI_BAUD)
        {
        }

        public static int ParseResponse(CommandResponse response)
        {
            return Heartbeat.GetInt(response.GetResponseData(), 0);
        }
    }

    public class SetSpiBaudRateCommand : UdpCommand
    {
        public SetSpiBaudRateCommand(int baudRate)
            : base(255, SystemCommand.SET_SPI_BAUD)
        {
            // Most significant byte first: 400000 (0x00061A80) is sent as 00 06 1A 80. A negative
            // rate is sent as its two's-complement bytes.
            CommandArguments = new byte[] { (byte)(baudRate >> 24), (byte)(baudRate >> 16), (byte)(baudRate >> 8), (byte)baudRate };
        }
    }

    public class GetI2CBaudRateCommand : UdpCommand
    {
        public GetI2CBaudRateCommand()
            : base(255, SystemCommand.GET_I2C_BAUD)
        {
        }

        public static int ParseResponse(CommandResponse response)
        {
            return Heartbeat.GetInt(response.GetResponseData(), 0);
        }
    }

    public class SetI2CBaudRateCommand : UdpCommand
    {
        public SetI2CBaudRateCommand(int baudRate)
            : base(255, SystemCommand.SET_I2C_BAUD)
        {
            CommandArguments = new byte[] { (byte)(baudRate >> 24), (byte)(baudRate >> 16), (byte)(baudRate >> 8), (byte)baudRate };
        }
    }
}
