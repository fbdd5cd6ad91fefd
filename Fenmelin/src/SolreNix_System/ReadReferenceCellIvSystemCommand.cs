/*
 * Builds the reference cell read with the point count in byte 1 and the channel in byte 2, leaving
 * all later bytes zero.
 */
namespace SolreNix_System
{
    class ReadReferenceCellIvSystemCommand:IvSystemCommand
    {
        public ReadReferenceCellIvSystemCommand(byte channel, byte numberofpoints)
        {
            this.data[0] = (byte)CommandCode.COMMAND_SET_READ_REF;
            this.data[1] = numberofpoints;
            this.data[2] = channel;
            this.data[3] = 0;
        }
    }
}
