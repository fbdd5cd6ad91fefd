namespace Fenmelin.Analysis
{
    /// <summary>
    /// Which sensor gives the module temperature that a customer's analysis uses.
    /// </summary>
    public enum CustomerTemperatureConfiguration
    {
        ThreeWireRtd,
        FourWireRtd,
        Thermocouple
    }
}
