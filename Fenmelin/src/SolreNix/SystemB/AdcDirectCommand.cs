using System;
using System.Text;

namespace SolreNix.SystemB
{
    /// <summary>
    /// This command allows the computer directly drive the Analog Devices ADE7913 analog to digital converters on the 
    /// control board.
    /// *** WARNING ***  Only use this command if you really know what you are doing.  Passing invalid commands to this engineering
    /// function can damage sensitive electronics and void your instrument's warranty!
    /// </summary>
    public class AdcDirectCommand : UdpCommand
    {
        #region constructor
        /// <summary>
        /// Arguments are the chip byte, the command count byte, then the raw command bytes; both
        /// integers are cut to one byte.
        /// </summary>
        public AdcDirectCommand(Int32 zeroBasedChannel, Int32 chip, int numberOfCommands, byte[] cmds)
            :base(zeroBasedChannel, SystemCommand.ADC_DIRECT_ENG)
        {
            this.CommandArguments = new byte[2 + cmds.Length];
            // A 2000 ms timeout is set for this command.
            this.TimeoutInMilliseconds = 2000;
            Array.Copy(new byte[] { (byte)chip, (byte)numberOfCommands }, 0, CommandArguments, 0, 2);
            Array.Copy(cmds, 0, CommandArguments, 2, cmds.Length);
        }
        #endregion

        #region methods
        public static string GetDataString(CommandResponse response)
        {
            // Assumes at least one data block is present; otherwise the indexing throws.
            return ByteArrayToString(response.ReponseData[0].GetData());
        }

        public static string ByteArrayToString(byte[] ba)
        {
            // Two lowercase hex characters per byte, e.g. {0x0A, 0xFF} becomes "0aff".
            StringBuilder hex = new StringBuilder(ba.Length * 2);

            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }
        #endregion
    }
}
