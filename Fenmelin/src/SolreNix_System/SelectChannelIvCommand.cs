/*
 * Builds a channel select command, turning the one-based channel into a zero-based byte, so
 * channel 1 is sent as 0.
 */
namespace SolreNix_System
{
    class SelectChannelIvCommand : IvSystemCommand
    {
        public SelectChannelIvCommand(int channel)
        {
            this.data[0] = (byte)CommandCode.COMMAND_SET_OC_CHANNEL;
            this.data[1] = (byte)(channel - 1);
        }
    }
}
