/*
 * Asks the controller (destination 255, no channel) for battery recharge capacity and reads the
 * answer as the first data byte, 0 to 255.
 */
namespace SolreNix.SystemB
{
    class GetBatteryRechargeCapacityCommand : UdpCommand
    {
        #region constructor

        /// <summary>
        /// constructor. note that there is no channel required for this command.
        /// </summary>
        public GetBatteryRechargeCapacityCommand()
            : base(255, SystemCommand.GET_BATT_RECHARGE)
        {
        }
        #endregion

        #region methods

        public static int ParseResponse(CommandResponse response)
        {
            if (response.ReponseData != null && response.ReponseData.Count > 0)
            {
                byte[] responseBytes = response.ReponseData[0].GetData();

                if (responseBytes != null && responseBytes.Length >= 1)
                {
                    return responseBytes[0];
                }
            }
            // Also returned when no data came back, so it cannot be told apart from a reported
            // zero.
            return 0;
        }

        #endregion
    }
}
