using System.Globalization;
using Fenmelin.Calibration;
using NationalInstruments.NI4882;

namespace Fenmelin.Agilent
{
    /// <summary>
    /// A bench supply on the GPIB bus, programmed with SCPI. The device is opened when the supply
    /// is made; Connect checks that it answers.
    /// </summary>
    public abstract class GpibPowerSupply : PowerSource
    {
        private readonly Device _device;

        protected GpibPowerSupply(int gpibBoard, byte gpibAddress)
        {
            _device = new Device(gpibBoard, gpibAddress);
        }

        /// <summary>
        /// Asks the supply for its identity; throws when nothing answers at the address.
        /// </summary>
        public override void Connect()
        {
            _device.Write("*IDN?");
            _device.ReadString();
        }

        public override void Disconnect()
        {
            _device.Dispose();
        }

        public override void SetOutputPower(bool on)
        {
            Write(on ? "OUTP ON" : "OUTP OFF");
        }

        /// <summary>
        /// Sends one command, its numbers written with a decimal point.
        /// </summary>
        protected void Write(string format, params object[] values)
        {
            _device.Write(string.Format(CultureInfo.InvariantCulture, format, values));
        }
    }
}
