/*
 * Builds commands that write a block of bytes at an address. Byte 0 is the length, bytes 1-2 are
 * the address high byte first, and the data follows.
 */
namespace SolreNix.SystemB
{
    public class WriteNvmCommand : UdpCommand
    {
        public WriteNvmCommand(int channel, int address, byte[] data)
            : base(channel, SystemCommand.NVMCAL_WRITE_2)
        {
            CommandArguments = new byte[ 3 + data.Length];

            // The length is cast to a byte, so data longer than 255 bytes reports its length
            // modulo 256.
            CommandArguments[0] = (byte)data.Length;
            UIntToArray((ushort)address,ref CommandArguments, 1);
            for (int i = 0; i < data.Length; i++)
            {
                CommandArguments[3 + i] = data[i];
            }
        }
    }

    public class WriteControllerFlashCommand : WriteNvmCommand
    {
        public WriteControllerFlashCommand(int address, byte[] data)
            : base(255, address, data)
        {
            // Keeps the same payload layout and sends to channel 255. The command code is replaced
            // with FIRMWARE_CHECK after the base constructor has set it.
            SysCommand = (byte)SystemCommand.FIRMWARE_CHECK;
        }

    }
}
