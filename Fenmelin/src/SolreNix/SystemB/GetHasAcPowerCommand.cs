namespace SolreNix.SystemB
{
    /// <summary>
    /// Asks whether the tester runs on AC power; the reply is one byte, non-zero for yes.
    /// </summary>
    public class GetHasAcPowerCommand : UdpCommand
    {
        public GetHasAcPowerCommand()
            : base(255, SystemCommand.GET_AC_POWER)
        {
        }

        public static bool ParseReponse(CommandResponse response)
        {
            return response.GetResponseData()[0] != 0;
        }
    }

    public class SetHasAcPowerCommand : UdpCommand
    {
        public SetHasAcPowerCommand(bool hasAcPower)
            : base(255, SystemCommand.SET_AC_POWER)
        {
            CommandArguments = new byte[] { (byte)(hasAcPower ? 1 : 0) };
        }
    }
}
