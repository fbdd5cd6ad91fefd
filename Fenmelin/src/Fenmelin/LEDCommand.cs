/*
 * Builds command 7 for an address; turnOn sets byte 2 to 1 for on or 0 for off.
 */
using System;

namespace Fenmelin
{
    class LedCommand : IntensitySensorCommand
    {
        private const byte LED_COMMAND = 0x7;

        private const byte LED_ON = 0x1;
        private const byte LED_OFF = 0x0;

        private const Int32 ON_OFF_BYTE = 0x2;

        public LedCommand(byte Address) : base(LED_COMMAND, Address)
        {
        }

        public void turnOn(bool turnOn)
        {
            byte b;
            b = (turnOn) ? LED_ON : LED_OFF;
            setByte(ON_OFF_BYTE, b);
        }
    }
}
