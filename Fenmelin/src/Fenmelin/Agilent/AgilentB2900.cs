namespace Fenmelin.Agilent
{
    /// <summary>
    /// Agilent B2900 source/measure unit: it sources either a voltage with a current compliance or
    /// a current with a voltage compliance.
    /// </summary>
    public partial class AgilentB2900 : GpibPowerSupply
    {
        public const byte DefaultGpibAddress = 23;

        public AgilentB2900() : this(DefaultGpibAddress)
        {
        }

        public AgilentB2900(byte gpibAddress) : base(0, gpibAddress)
        {
        }

        /// <summary>
        /// True when the unit answers at its address.
        /// </summary>
        public bool canTalk()
        {
            try
            {
                Connect();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Floats the output's low terminal, so that two units can be put in series.
        /// </summary>
        public void floatGrounds()
        {
            Write("OUTP:LOW FLO");
        }

        public override void SetSupply(double voltageLimit, double voltage, double current)
        {
            SetSupply("Voltage", voltage, current);
        }

        /// <summary>
        /// "Current" sources the current with the voltage as compliance; anything else sources the
        /// voltage with the current as compliance.
        /// </summary>
        public void SetSupply(string mode, double voltage, double current)
        {
            if (mode == "Current")
            {
                Write("SOUR:FUNC:MODE CURR");
                Write("SOUR:CURR {0}", current);
                Write("SENS:VOLT:PROT {0}", voltage);
            }
            else
            {
                Write("SOUR:FUNC:MODE VOLT");
                Write("SOUR:VOLT {0}", voltage);
                Write("SENS:CURR:PROT {0}", current);
            }
        }
    }
}
