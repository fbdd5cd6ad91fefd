/*
 * Plain settings holders: one Rde device, plus its washer I/O unit with its own address, fake flag
 * and order.
 */
namespace Fenmelin.SMS
{
    public class RdeUserConfig
    {
        public bool IsFake;
        public bool IsReference;
        public string Name;
        public string IpAddress;
        public string Description;
        public int Order;
        public int RdeOrder;
        public WasherIoConfig WasherIoConfig;
        public bool AcquirePower;
    }

    public class WasherIoConfig
    {
        public string IpAddress;
        public bool IsFake;
        public int Order;
    }
}
