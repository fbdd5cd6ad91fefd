/*
 * Builds a version query for one channel. Bytes 2 and 3 are set to zero explicitly, and the rest
 * stay zero from the base buffer.
 */
namespace SolreNix_System
{
    class ReadVersionIvCommand : IvSystemCommand
    {
        public ReadVersionIvCommand(byte channel)
        {
            this.data[0] = (byte)CommandCode.COMMAND_OC_READ_VERSION;
            this.data[1] = channel;
            this.data[2] = 0x00;
            this.data[3] = 0x00;
        }
    }
}
