namespace SolreNix.SystemB.Communication.Data
{
    /// <summary>
    /// A datagram of the System B protocol.
    /// </summary>
    public interface ISolrizoDatagram
    {
    }
}
