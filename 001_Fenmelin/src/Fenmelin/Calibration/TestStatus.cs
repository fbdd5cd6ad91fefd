namespace Fenmelin.Calibration
{
    /// <summary>
    /// Pass/fail state of a test point, ramp or plan. The first four have status images.
    /// </summary>
    public enum TestStatus
    {
        NoData,
        PartialData,
        Failing,
        Passed,
        Pass,
        Fail,
        Blank,
        HAS_PASSED,
        HAS_NOT_PASSED,
        HAS_FAILED
    }
}
