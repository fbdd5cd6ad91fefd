namespace Fenmelin
{
    /// <summary>
    /// A ballast error code as the PLC reports it; 0 and 5 mean no error.
    /// </summary>
    public enum MadliError
    {
    }
}
