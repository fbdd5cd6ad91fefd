namespace SolreNix.SystemB
{
    /// <summary>
    /// Reads bytes of a channel's non-volatile memory. Arguments: length, then the address high
    /// byte first. The reply echoes those 3 bytes before the data.
    /// </summary>
    public class ReadNvmCommand : UdpCommand
    {
        public ReadNvmCommand(int channel, int address, int length)
            : base(channel, SystemCommand.NVMCAL_READ)
        {
            CommandArguments = new byte[3];
            CommandArguments[0] = (byte)length;
            UIntToArray((ushort)address, ref CommandArguments, 1);
        }

        /// <summary>The first data byte after the 3-byte echo.</summary>
        public static byte ParseReponse(CommandResponse response)
        {
            return response.GetResponseData()[3];
        }
    }
}
