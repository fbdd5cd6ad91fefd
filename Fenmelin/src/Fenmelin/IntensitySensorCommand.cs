/*
 * Builds the fixed 22-byte frame used by every device command and checks the checksum of received
 * frames. A new frame holds the command code in byte 0, the address in byte 1, the terminator 255
 * in byte 21 and zeros elsewhere. Subclasses fill the bytes in between through setByte.
 */
using System;

namespace Fenmelin
{
    class IntensitySensorCommand
    {
        public const Int32 COMMAND_SIZE = 22;

        public const Int32 COMMAND_BYTE = 0;
        public const Int32 ADDRESS_BYTE = 1;

        public const byte COMMAND_TERMINATOR = 255;

        private byte[] Bytes;
        public IntensitySensorCommand(byte Command, byte Address)
        {
            Bytes = new byte[COMMAND_SIZE];

            Bytes[COMMAND_SIZE - 1] = COMMAND_TERMINATOR;

            //set all but the last bytes to be 0
            for (Int32 i = COMMAND_SIZE - 2; i >= 0; i--)
            {
                Bytes[i] = 0;
            }

            Bytes[COMMAND_BYTE] = Command;
            Bytes[ADDRESS_BYTE] = Address;
        }

        public void setByte(Int32 byteNumber, byte data)
        {
            Bytes[byteNumber] = data;
        }

        /// <summary>
        /// Returns the frame array itself rather than a copy, so later setByte calls change what a
        /// caller already holds.
        /// </summary>
        public byte[] getBytes()
        {
            return Bytes;
        }

        /// <summary>
        /// Byte 20 must equal the sum of the other 21 bytes modulo 255. Example: 6 in byte 0, 160
        /// in byte 1, 255 in byte 21 and zeros elsewhere sum to 421, and 421 % 255 = 166.
        /// </summary>
        public static bool validateChecksum(byte[] data)
        {
            Int32 SUM = 0;

            byte checksum = data[COMMAND_SIZE - 2];

            for (Int32 i = 0; i < COMMAND_SIZE; i++)
            {
                if (i != COMMAND_SIZE - 2)
                {
                    SUM += data[i];
                }
            }

            if (checksum == (byte)(SUM % COMMAND_TERMINATOR))
            {
                return true;
            }
            return false;
        }
    }
}
