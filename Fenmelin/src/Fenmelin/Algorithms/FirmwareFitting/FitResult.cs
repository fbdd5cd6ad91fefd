namespace Fenmelin.Algorithms.FirmwareFitting
{
    /// <summary>
    /// Why an IV fit did not meet its rules; each value is one bit of IvParameters.Result.
    /// </summary>
    public enum FitResult
    {
        NotEnoughVocPoints = 1,
        NotEnoughIscPoints = 2,
        NotEnoughMppPoints = 4,
        SmallestCurrentPointNotSmallEnough = 8,
        CurrentSpanNotLargeEnough = 16,
        SmallestVoltagePointNotSmallEnough = 32,
        VoltageSpanNotLargeEnough = 64,
        PowerSpanNotLargeEnough = 128
    }
}
