namespace Fenmelin.Calibration
{
    /// <summary>
    /// Pass/fail state of a test point, ramp or plan. The first four have status images; Pass and
    /// HAS_PASSED are Passed, Fail and HAS_FAILED are Failing, HAS_NOT_PASSED is NoData.
    /// </summary>
    public enum TestStatus
    {
        NoData,
        PartialData,
        Failing,
        Passed,
        Blank,
        Pass = Passed,
        Fail = Failing,
        HAS_PASSED = Passed,
        HAS_NOT_PASSED = NoData,
        HAS_FAILED = Failing
    }
}
