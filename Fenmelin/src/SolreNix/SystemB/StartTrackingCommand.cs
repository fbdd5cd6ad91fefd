/*
 * Builds the start-tracking command for channel 0, with three zero argument bytes and one attempt.
 */
namespace SolreNix.SystemB
{
	class StartTrackingCommand:UdpCommand
	{
        public StartTrackingCommand()
            : base(0, SystemCommand.START_TRACK)
        {
            NumberOfAttmempts = 1;
            CommandArguments = new byte[3];
		}
	}
}
