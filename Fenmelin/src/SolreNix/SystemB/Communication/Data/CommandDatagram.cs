using System;

namespace SolreNix.SystemB.Communication.Data
{
    /// <summary>
    /// Outgoing command frame; the empty constructor starts with a 32-byte zeroed data segment.
    /// </summary>
    public class CommandDatagram : GenericDatagram
    {
        public DateTime LocalTimestamp = DateTime.Now; //this is arguably more interesting if taken in pack
        //rather than Execute, but doing it that way could have a couple ms of lag in generation and arbitrary queing between task queue
        //and sending via UDP.
        public CommandDatagram()
        {
            data = new byte[32];
        }
        /// <summary>
        /// Builds a frame from raw bytes; throws if the bytes are longer than 1024 or the header
        /// length is out of range.
        /// </summary>
        public CommandDatagram(byte[] bytes)
        {
            SetByteArray(bytes);
            ParseByteArray();
        }
        public CommandDatagram(UdpCommand command)
            : this()
        {
            Channel = command.Channel;
            SysCmd = command.SysCommand;
            SetData(command.GetCommandArguments());

            // The tick count is cast to int before dividing, so the value keeps only the low 32
            // bits of Ticks; it serves as a wrapping stamp, not a wall clock.
            long t = ((int)DateTime.Now.Ticks / 10000);
            RTC = (UInt32)(t & 0xFFFFFFFF);
            Task = command.TaskId;
            // Pack must run last so the header is built from the fields set above.
            Pack();
        }

        public void SetData(byte[] newData)
        {
            data = new byte[newData.Length];
            for (int i = 0; i < newData.Length; i++)
            {
                data[i] = newData[i];
            }
        }


        protected override void PackData()
        {
            DataLength = Convert.ToUInt16(data.Length);
            DataStartIndex = 0;
        }
    }
}
