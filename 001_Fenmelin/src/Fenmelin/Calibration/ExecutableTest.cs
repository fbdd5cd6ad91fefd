namespace Fenmelin.Calibration
{
    /// <summary>
    /// A test the station runs on an output channel: what the fixture and the meter need for it.
    /// </summary>
    public interface ExecutableTest
    {
        bool UseCtfDcDc();
        int? GetResistorId();
        bool? UseFlukeLowCurrentScale();
    }
}
