namespace Fenmelin
{
    /// <summary>
    /// Writes a new device address; the frame's address byte holds the new value, not the current
    /// one.
    /// </summary>
    class WriteDeviceAddressCommand : IntensitySensorCommand
    {
        private const byte WRITE_DEVICE_ADDRESS_COMMAND = 0x42;

        public WriteDeviceAddressCommand(byte address) : base(WRITE_DEVICE_ADDRESS_COMMAND, address)
        {           
            setByte(0x2, 0x55); //must have this key for safety
            setByte(0x3, 0x44); //or it ignores the command
        }    
    
        /// <summary>
        /// The reply's address byte is taken as the address the device now uses.
        /// </summary>
        public byte getDevice(byte[] bytes)
        {
            return bytes[ADDRESS_BYTE];
        }
    }
}
