/*
 * Builds command 5 for the given address. The reply's byte 2 is the revision, returned as 0 to
 * 255.
 */
using System;

namespace Fenmelin
{
    class ReadDeviceRevisionCommand : IntensitySensorCommand
    {
        private const byte REVISION_COMMAND = 0x5;
        private const Int32 REVISION_BYTE = 0x2;

        public ReadDeviceRevisionCommand(byte address) : base(REVISION_COMMAND, address)
        {
            
        }

        public Int32 getRevision(byte[] bytes)
        {
            return bytes[REVISION_BYTE];
        }
    }
}
