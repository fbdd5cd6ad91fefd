namespace SolreNix.SystemB
{
    /// <summary>
    /// Stores the controller's MAC address (6 bytes); read back with ReadMacAddressCommand.
    /// </summary>
    public class WriteMacAddressCommand : UdpCommand
    {
        public WriteMacAddressCommand(byte[] macAddress)
            : base(255, SystemCommand.SET_MAC_ADDRESS)
        {
            CommandArguments = (byte[])macAddress.Clone();
        }
    }
}
