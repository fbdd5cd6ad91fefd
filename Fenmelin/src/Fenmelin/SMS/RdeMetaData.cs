/*
 * Snapshot of one Rde device's link state, sent with its configuration.
 */
namespace Fenmelin.SMS
{
    public class RdeMetaData
    {
        public bool Connected;
        public string FirmwareVersion;
        public string SerialNumber;
        public string PcbAserialNumber;
        public RdeUserConfig UserConfig;

    }
}
