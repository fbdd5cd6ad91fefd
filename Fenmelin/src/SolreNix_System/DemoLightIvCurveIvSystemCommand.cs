/*
 * Builds the fixed demo light IV command: data[0] takes the command code and positions 1 through
 * 11 of the local array fill the rest, with a 15-second timeout and three retries.
 */
namespace SolreNix_System
{
    class DemoLightIvCurveIvSystemCommand : IvSystemCommand
    {
        public DemoLightIvCurveIvSystemCommand()
        {
            this.data[0] = (byte)CommandCode.COMMAND_DEMO_LIGHT_IV;

            byte[] channel12DemoIvCommand = { 102, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            for (int i = 1; i < 12; i++)
                this.data[i] = channel12DemoIvCommand[i];

            this.timeout = 15;
            this.retryAttempts = 3;
        }
    }
}
