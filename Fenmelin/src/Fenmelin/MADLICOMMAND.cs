namespace Fenmelin
{
    /// <summary>
    /// Ballast commands of the MADLI serial protocol, sent as a 5-bit code.
    /// </summary>
    public enum MADLICOMMAND
    {
        ON,
        OFF,
        LOCK,
        SET_EE_ADDR,
        SET_EE_DATA,
        SET_ADDR,
        WRITE_ADDR,
        GET_RAM
    }
}
