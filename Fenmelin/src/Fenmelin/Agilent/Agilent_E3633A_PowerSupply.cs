namespace Fenmelin.Agilent
{
    /// <summary>
    /// Agilent E3633A single-output supply (8 V/20 A and 20 V/10 A ranges).
    /// </summary>
    public class Agilent_E3633A_PowerSupply : GpibPowerSupply
    {
        public const byte DefaultGpibAddress = 5;

        public Agilent_E3633A_PowerSupply() : this(0, DefaultGpibAddress)
        {
        }

        public Agilent_E3633A_PowerSupply(int gpibBoard, byte gpibAddress) : base(gpibBoard, gpibAddress)
        {
        }

        /// <summary>
        /// The low range is the 8 V/20 A one.
        /// </summary>
        public void SetRange(bool low)
        {
            Write(low ? "VOLT:RANG LOW" : "VOLT:RANG HIGH");
        }

        /// <summary>
        /// Sets the voltage and the current limit; the supply's own range bounds the voltage. A
        /// supply set to anything but zero is on until its output is turned off; zeroing it after
        /// that leaves it off.
        /// </summary>
        public override void SetSupply(double voltageLimit, double voltage, double current)
        {
            Write("APPL {0},{1}", voltage, current);
            SetOutputPower(voltage != 0 || current != 0);
        }
    }
}
