namespace Fenmelin.SMS
{
    /// <summary>
    /// The washer inputs of a soiling monitoring station's remote I/O module.
    /// </summary>
    public enum SmsRemoteIoInput
    {
        WaterFlow,
        WaterLevel,
        SoapLevel,
        SoapFlow
    }
}
