/*
 * Builds the board revision request: data[0] holds the command code, bytes 1 through 11 are copied
 * from the same positions of the local array, and the base timeout and retries apply.
 */
namespace SolreNix_System
{
    class ReadBoardRevIvCommand : IvSystemCommand
    {
        public ReadBoardRevIvCommand()
        {
            this.data[0] = (byte)CommandCode.COMMAND_BOARD_REV;

            byte[] channel12BoardRevIvCommand = { 102, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            for (int i = 1; i < 12; i++)
                this.data[i] = channel12BoardRevIvCommand[i];
        }
    }
}
