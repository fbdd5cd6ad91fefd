/*
 * Builds command 2 with address 0. The reply's byte 1 holds the device's address.
 */
namespace Fenmelin
{
    class ReadDeviceAddressCommand : IntensitySensorCommand
    {
        private const byte DEVICE_AVAILABLE_COMMAND = 0x2;

        public ReadDeviceAddressCommand() : base(DEVICE_AVAILABLE_COMMAND, (byte)0x0)
        {
        }

        public byte getDevice( byte[] bytes )
        {
            return bytes[ADDRESS_BYTE];
        }
    }
}
