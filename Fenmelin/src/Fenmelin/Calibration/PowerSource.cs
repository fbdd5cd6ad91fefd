/*
 * Abstract power supply that can connect, set a voltage limit, voltage and current, switch its
 * output, and disconnect.
 */
namespace Fenmelin.Calibration
{
    public abstract class PowerSource
    {
        public abstract void Connect();
        public abstract void Disconnect();
        public abstract void SetSupply(double voltageLimit, double voltage, double current);
        public abstract void SetOutputPower(bool on);       
    }

    /// <summary>
    /// Every override is empty, so calls return at once and touch no device.
    /// </summary>
    public class PowerSourceSimulated : PowerSource
    {
        #region Overrides of PowerSource

        public override void Connect()
        {
        }

        public override void Disconnect()
        {
        }

        public override void SetSupply(double voltageLimit, double voltage, double current)
        {
           
        }

        public override void SetOutputPower(bool on)
        {
           
        }

        #endregion
    }

}
