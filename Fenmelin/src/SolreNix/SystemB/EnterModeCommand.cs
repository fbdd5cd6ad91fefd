namespace SolreNix.SystemB
{
    /// <summary>
    /// Puts the whole tester into a mode: Automatic for recipes, Engineering for direct control.
    /// </summary>
    public class EnterModeCommand : UdpCommand
    {
        public EnterModeCommand(IvSystemMode mode)
            : base(255, SystemCommand.ENTER_MODE)
        {
            CommandArguments = new byte[] { (byte)mode };
        }
    }
}
