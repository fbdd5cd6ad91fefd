namespace Fenmelin.Agilent
{
    /// <summary>
    /// Agilent E3631A triple-output supply; the +25 V output is the one used.
    /// </summary>
    public class Agilent_E3631A_PowerSupply : GpibPowerSupply
    {
        public const byte DefaultGpibAddress = 6;

        public Agilent_E3631A_PowerSupply() : base(0, DefaultGpibAddress)
        {
        }

        public override void SetSupply(double voltageLimit, double voltage, double current)
        {
            Write("APPL P25V,{0},{1}", voltage, current);
        }
    }
}
