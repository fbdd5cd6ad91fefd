/*
 * Drives a Fluke 8845A over GPIB. setupFluke fixes the DC current range and sets slow integration.
 * WriteCommand either forwards a stored command string piece by piece or, when that string is
 * empty, builds a MEAS query whose range follows the expected maximum reading.
 */
using System;
using System.Linq;
using System.Text;

namespace Fenmelin.Calibration
{
    class Fluke8845A_DMM : FlukeMultimeter
    {
        /// <summary>
        /// The meter's GPIB address on board 0 when none is given.
        /// </summary>
        public const byte DefaultGpibAddress = 1;

        /// <summary>
        /// Uses GPIB board 0 at DefaultGpibAddress; the base constructor tries to reach the meter
        /// before this returns.
        /// </summary>
        public Fluke8845A_DMM() : this(0, DefaultGpibAddress)
        {
        }

        public Fluke8845A_DMM(int gpibBoard, byte gpibAddress) : base(gpibBoard, gpibAddress)
        {  
        }

        public override void setupFluke()
        {
          if(_isConnected)
          {
              // Turns DC current autorange off and sets 100 power-line cycles of integration for
              // DC current and voltage. Nothing is sent while disconnected.
              device.Write("SENS:CURR:DC:RANG:AUTO OFF");
              device.Write("SENS:CURR:DC:NPLC 100");
              device.Write("SENS:VOLT:DC:NPLC 100");
          }
        }

        public override void WriteCommand(string command, double expectedMaxValue, bool currentMeas)
        {
            if (!_isConnected) return;
            if (command != string.Empty)
            {
                // The command is split at semicolons and each trimmed part is sent alone. The base
                // WriteCommand drops parts of one character or less, such as the empty piece after
                // a trailing semicolon.
                var parts = command.Split(';');
                foreach (var additionalCommand in parts)
                {
                    WriteCommand(additionalCommand.Trim());
                }
            }
            else
            {
                StringBuilder commandBuilder = new StringBuilder();
                if (currentMeas)
                {
                    commandBuilder.Append("Meas:curr:dc? ");
                    // Picks the smallest listed range above the expected value: 0.5 gives "1" and
                    // 3 gives "5". At or below 0.0001, no range follows the query.
                    if (expectedMaxValue > 5)
                        commandBuilder.Append("10");
                    else if (expectedMaxValue > 2)
                        commandBuilder.Append("5");
                    else if (expectedMaxValue > 1)
                        commandBuilder.Append("2");
                    else if (expectedMaxValue > .1)
                        commandBuilder.Append("1");
                    else if (expectedMaxValue > .01)
                        commandBuilder.Append("0.1");
                    else if (expectedMaxValue > .001)
                        commandBuilder.Append(".01");
                    else if (expectedMaxValue > .0001)
                        commandBuilder.Append(".001");

                    // The sense range is written before the query: 10 for anything above 0.001,
                    // otherwise 1e-3.
                    if (expectedMaxValue > .001) device.Write("SENS:CURR:RANG 10");
                    else device.Write("SENS:CURR:RANG 1e-3");
                }
                else
                {
                    commandBuilder.Append("Meas:volt:dc? ");
                    // Voltage works the same way: 15 gives "20", 250 gives "500", and anything at
                    // or below 2 gives "2".
                    if (expectedMaxValue > 200)
                        commandBuilder.Append("500");
                    else if (expectedMaxValue > 20)
                        commandBuilder.Append("200");
                    else if (expectedMaxValue > 2)
                        commandBuilder.Append("20");
                    else
                        commandBuilder.Append("2");
                    device.Write("SENS:VOLT:RANG 1000");
                }
                WriteCommand(commandBuilder.ToString());
            }
        }
    }
}
