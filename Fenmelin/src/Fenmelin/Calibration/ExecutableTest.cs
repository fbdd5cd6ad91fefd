namespace Fenmelin.Calibration
{
    /// <summary>
    /// A test point or ramp that TestAndCalibration sets the fixture up for before it measures:
    /// the CTF's DC/DC supply, the load resistor and the meter's low current scale.
    /// </summary>
    public interface ExecutableTest
    {
        bool UseCtfDcDc();

        int? GetResistorId();

        bool? UseFlukeLowCurrentScale();
    }
}
