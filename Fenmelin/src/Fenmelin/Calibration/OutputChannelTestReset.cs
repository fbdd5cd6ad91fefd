/*
 * Records an output channel test reset by inserting the channel id, the current login from the
 * ActionsPermissionsManager and the local DateTime.Now.
 */
using System;

namespace Fenmelin.Calibration
{
    public class OutputChannelTestReset
    {
        public static void Reset(ActionsPermissionsManager apm, Database.BaseDb dl, int boardId)
        {
            dl.InsertRecord("insert into OUTPUT_CHANNEL_TEST_RESET(OUTPUT_CHANNEL_ID, LOGIN_ID, OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP) values(@0,@1,@2)", boardId, apm.GetCurrentLoginIdName(), DateTime.Now);
        }
    }
}
