/*
 * Base GPIB multimeter built on the NI-488.2 Device class. The board-and-address constructor keeps
 * opening the device and sending *IDN? until a reply is read or the user cancels the retry prompt.
 * _isConnected records that outcome and is checked by Disconnect and by the derived setup and
 * write methods. Replies are parsed as invariant-culture numbers, and QueryVoltage shares
 * QueryCurrent's path.
 */
using NationalInstruments.NI4882;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.Calibration
{
    class FlukeMultimeter
    {
        protected Device device;
        protected int GpibBoard;
        protected byte GpibAddress;
        protected bool _isConnected = false;

        public FlukeMultimeter()
        {
        }

        public FlukeMultimeter(int gpibBoard, byte gpibAddress)
        {
            GpibBoard = gpibBoard;
            GpibAddress = gpibAddress;

            // Only a completed *IDN? write and read counts as connected. Choosing Cancel leaves
            // the loop with _isConnected false.
            while (!_isConnected)
            {
                try
                {
                    device = new Device(GpibBoard, GpibAddress);
                    device.ReaddressingEnabled = true;
                    device.Write("*IDN?");
                    device.ReadString();
                    _isConnected = true;
                }
                catch (Exception e)
                {
                    Exception ex = new FenmelinException(e);
                    // Retry discards the device and tries again; the loop has no attempt limit.
                    if (MessageBox.Show("Please connect NI 488 GPIB from Fluke to PC via USB", "Missing NI488", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        break;
                    else
                        device = null;
                }
            }
        }

        public virtual void Connect()
        { }

        public virtual void Disconnect()
        {
            // Nothing is disposed when the meter never connected.
            if (!_isConnected) return;
            if (device != null) device.Dispose();
            _isConnected = false;
        }

        public virtual void setupFluke()
        { }

        public virtual void WriteCommand(string command)
        {
            // Strings of one character or less, empty ones included, are not sent.
            if (command.Length > 1)
            {
                device.Write(command);
            }    
        }

        /// <summary>
        /// The base version ignores the range hints and forwards the command unchanged.
        /// </summary>
        public virtual void WriteCommand(string command, double expectedMaxValue, bool currentMeas)
        {
            WriteCommand(command);
        }

        /// <summary>
        /// Sends a setup command as it stands.
        /// </summary>
        public void WriteString(string command)
        {
            device.Write(command);
        }

        /// <summary>
        /// Starts a reading by sending the read command, so that several meters measure together
        /// before each is queried.
        /// </summary>
        public void TriggerCurentRead(string readCommand)
        {
            WriteCommand(readCommand);
        }

        /// <summary>
        /// Reads the answer to the read command sent by TriggerCurentRead; a command that is not a
        /// query is followed by FETCH?. NaN when the reply is not a number.
        /// </summary>
        public double QueryCurrent(string readCommand)
        {
            if (!readCommand.Contains("?")) WriteCommand("FETCH?");
            return ReadValue() ?? double.NaN;
        }

        public double QueryVoltage(string readCommand)
        {
            return QueryCurrent(readCommand);
        }

        public virtual double? ReadValue()
        {
            double value;
            // Accepts exponents and thousands separators and parses with the invariant culture, so
            // a reply like 1.234E-3 reads the same under any locale.
            if (double.TryParse(device.ReadString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value)) return value;
            return null;
        }

        /// <summary>
        /// True when any command, upper-cased, names SENS, CURR and RANG and also contains 1E-3 or
        /// .1. "sens:curr:rang 1e-3" and "SENS:CURR:RANG 0.1" match, "SENS:CURR:RANG 10" does not,
        /// and an empty list gives false.
        /// </summary>
        public static bool DoesCommandUseLowCurrentScale(IEnumerable<string> commands)
        {
            foreach (string command in commands)
            {
                string fixedCommand = command.ToUpper();
                if (fixedCommand.Contains("SENS") && fixedCommand.Contains("CURR") && fixedCommand.Contains("RANG"))
                {
                    if (fixedCommand.Contains("1E-3") || fixedCommand.Contains(".1"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
