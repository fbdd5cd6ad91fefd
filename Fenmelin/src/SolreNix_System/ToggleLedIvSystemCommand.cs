/*
 * Builds the LED toggle command, which carries only its code while every other byte stays zero.
 */
namespace SolreNix_System
{
    class ToggleLedIvSystemCommand : IvSystemCommand
    {
        public ToggleLedIvSystemCommand()
        {
            this.data[0] = (byte)CommandCode.COMMAND_TOGGLE_LED;
        }
    }
}
