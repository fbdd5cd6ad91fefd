namespace TestFlexFieldControl
{
    /// <summary>
    /// An address entry control whose fields make up a byte array (an IP or MAC address).
    /// </summary>
    public interface IByteArraryControl
    {
        bool Visible { get; set; }
        byte[] GetAddressBytes();
    }
}
