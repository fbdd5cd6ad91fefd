/*
 * Builds a thermostat parameters command (code 0x0D) for an addressed intensity sensor. It fills
 * bytes 4 to 6 of the base command with an on/off byte (1 or 0) and the lower and upper limits.
 */
using System.Windows.Forms;
using Fenmelin.UDP_Messaging;
using Fenmelin.UDP_Messaging.UDP_Commands;
using Fenmelin.Database;
using Fenmelin.RDE_Client;

namespace Fenmelin
{
    internal class ThermostatParametersCommand : IntensitySensorCommand
    {
        private const byte COMMAND = 0x0D;
        private const int THERMOSTAT_ON_BYTE = 4;
        private const int LOWER_LIMIT_BYTE = 5;
        private const int UPPER_LIMIT_BYTE = 6;

        public ThermostatParametersCommand(byte Address,
                                            bool on,
                                            double lower_threshold,
                                            double upper_threshold) : base(COMMAND, Address)
        {
            setByte(THERMOSTAT_ON_BYTE, (byte)(on ? 1 : 0));
            // The byte cast drops the fraction, so 25.9 is sent as 25; limits only survive when
            // they are within 0 to 255.
            setByte(LOWER_LIMIT_BYTE, (byte)lower_threshold);
            setByte(UPPER_LIMIT_BYTE, (byte)upper_threshold);
        }
    }
}
