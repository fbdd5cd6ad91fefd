/*
 * Carries three 4-byte addresses in the 12-byte data segment of the generic datagram format. The
 * constructor fixes SysCmd 253, Task 65535 and Channel 255. PackData lays IVaddress, PLCaddress
 * and PCaddress out at data offsets 0, 4 and 8. Parse reads them back from the same offsets after
 * the header is decoded.
 */
namespace SolreNix.SystemB.Communication.Data
{
    public class DiscoveryDatagram : GenericDatagram
    {
        public byte[] IVaddress, PLCaddress, PCaddress;

        public DiscoveryDatagram()
        {
            IVaddress = new byte[4];
            PLCaddress = new byte[4];
            PCaddress = new byte[4];

            SysCmd = 253;
            Task = 65535;
            Channel = 255;
        }

        protected override void PackData()
        {
            data = new byte[12];


            for (int i = 0; i < 4; i++)
            {
                data[i] = IVaddress[i];
                data[i + 4] = PLCaddress[i];
                data[i + 8] = PCaddress[i];
            }
        }

        /// <summary>
        /// Bytes must first be loaded with SetByteArray. The data segment needs 12 bytes, so a
        /// datagram whose length field is below 28 leaves data too short, and indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void Parse()
        {
            ParseByteArray();
            for (int i = 0; i < 4; i++)
            {
                IVaddress[i] = data[i];
                PLCaddress[i] = data[i + 4];
                PCaddress[i] = data[i + 8];
            }
        }
    }
}
