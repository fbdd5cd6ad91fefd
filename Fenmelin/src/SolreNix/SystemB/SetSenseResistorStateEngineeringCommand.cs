namespace SolreNix.SystemB
{
    /// <summary>
    /// Engineering mode: switches a channel's current-sense resistor (0 off, 1 on).
    /// </summary>
    public class SetSenseResistorStateEngineeringCommand : UdpCommand
    {
        public SetSenseResistorStateEngineeringCommand(int channel, int state)
            : base(channel, SystemCommand.SET_SENSE_RESISTOR_ENG)
        {
            CommandArguments = new byte[] { (byte)state };
        }
    }
}
