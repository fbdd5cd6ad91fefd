namespace SolreNix.SystemB
{
    /// <summary>
    /// Measurement time of each point of a sweep, by the codes of IvSweepParameterSet.MeasurementTime.
    /// </summary>
    public enum IntegrationOption : byte
    {
        SeventeenPlusMillisecs = 0,
        SixPointFiveMillisec = 1,
        ThirteenMillisec = 2,
        OneHundredSixtyMillisec = 3
    }
}
