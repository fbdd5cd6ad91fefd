/*
 * Requests the controller board temperature and reads it as a big-endian 32-bit float.
 */
using System;
using System.Linq;

namespace SolreNix.SystemB
{
    class ReadContollerBoardTempCommand : UdpCommand
    {
        #region constructor

        public ReadContollerBoardTempCommand()
            : base(-1, SystemCommand.READ_CONTROLLER_BOARD_TEMPERATURE)
        {
        }
        #endregion

        #region methods

        public static float ParseResponse(CommandResponse response)
        {
            // Reversing the whole data and reading from index 0 takes the last four bytes in
            // reverse order, so a 4-byte reply is simply byte-swapped.
            var data = response.ReponseData[0].GetData().Reverse().ToArray();
            return BitConverter.ToSingle(data, 0);
        }

        #endregion
    }
}
