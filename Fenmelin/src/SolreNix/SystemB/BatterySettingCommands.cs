using System;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Sets the battery voltage at which the tester shuts down, as a big-endian float; read back
    /// with GetBatteryTripPointCommand.
    /// </summary>
    public class SetBatteryTripPointCommand : UdpCommand
    {
        public SetBatteryTripPointCommand(float volts)
            : base(255, SystemCommand.SET_BATT_TRIP)
        {
            CommandArguments = BitConverter.GetBytes(volts);
            Array.Reverse(CommandArguments);
        }
    }

    /// <summary>
    /// Sets the capacity, in percent, below which the battery recharges; one byte, read back with
    /// GetBatteryRechargeCapacityCommand.
    /// </summary>
    public class SetBatteryRechargeCapacityCommand : UdpCommand
    {
        public SetBatteryRechargeCapacityCommand(int percent)
            : base(255, SystemCommand.SET_BATT_RECHARGE)
        {
            CommandArguments = new byte[] { (byte)percent };
        }
    }
}
