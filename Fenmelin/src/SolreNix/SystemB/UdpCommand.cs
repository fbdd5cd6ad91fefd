/*
 * Base for every device command. It holds the channel byte, the command code, the argument bytes,
 * and the timeout and attempt count that BlockingCommandInterpreter.Execute uses.
 */
namespace SolreNix.SystemB
{
    public class UdpCommand
    {
        public ushort TaskId;

        public byte Channel { get; protected set; }
		public byte SysCommand { get; protected set; }

        public byte[] GetCommandArguments()
        {
            return CommandArguments;
        }
        public int TimeoutInMilliseconds { get; protected set; }
        public int NumberOfAttmempts {get;protected set;}
        public int PauseBetweenRetriesInMilliseconds { get; protected set;}
        protected byte[] CommandArguments = new byte[0];
        /// <summary>
        /// Defaults are one attempt, a 1000 ms timeout and a 200 ms retry pause. A channel of -1
        /// becomes 0xff; other values are truncated to a byte, so 256 becomes 0.
        /// </summary>
        public UdpCommand(int channel, SystemCommand command)
        {
            NumberOfAttmempts = 1;
            PauseBetweenRetriesInMilliseconds = 200;
            //default allows most commands to time out in 1 second
			TimeoutInMilliseconds = 1000; 
            channel = channel == -1 ? 0xff : channel;
            Channel = (byte)channel;
            SysCommand = (byte)command;
        }
        /// <summary>
        /// Writes the low 16 bits of value, high byte first, at outputStartIndex and the next
        /// index. Higher bits are dropped, so 0x12345 writes 0x23 and then 0x45.
        /// </summary>
        public void UIntToArray(uint value, ref byte[] output, int outputStartIndex)
        {
            output[outputStartIndex] = (byte)((value >> 8) & 0xff);
            output[outputStartIndex + 1] = (byte)(value & 0xff);
        }
    }
}
