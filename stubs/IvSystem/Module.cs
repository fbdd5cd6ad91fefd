// Part of the IV tester stand-in (stubs/IvSystem): the PV module on a channel, as a one-diode
// model, and the channel's settings.
using System;

namespace IvSystemStandIn
{
    /// <summary>
    /// A 60-cell module: I = Isc - I0 (exp(V / (n Ns Vt)) - 1). The tester reports current with
    /// the tester-as-sink sign, so a module that delivers power gives a negative current.
    /// </summary>
    class Module
    {
        public double Isc = 9.2, Voc = 37.8;
        const double ThermalVoltage = 0.025693, Ideality = 1.3, Cells = 60;

        public double Temperature = 25.0;

        double NVt { get { return Ideality * Cells * ThermalVoltage * (273.15 + Temperature) / 298.15; } }
        double SaturationCurrent { get { return Isc / (Math.Exp(Voc / NVt) - 1); } }

        /// <summary>The current the tester measures at voltage v, with the tester's sign.</summary>
        public double MeasuredCurrent(double v)
        {
            return -(Isc - SaturationCurrent * (Math.Exp(v / NVt) - 1));
        }

        /// <summary>The voltage at which the module delivers most power.</summary>
        public double MaximumPowerVoltage()
        {
            double best = 0, bestPower = 0;
            for (double v = 0; v <= Voc; v += Voc / 2000)
            {
                double p = -v * MeasuredCurrent(v);
                if (p > bestPower) { bestPower = p; best = v; }
            }
            return best;
        }

        /// <summary>The voltage at which the module delivers the given current.</summary>
        public double VoltageAt(double current)
        {
            double i = Math.Min(Isc, Math.Max(0, -current));
            return NVt * Math.Log((Isc - i) / SaturationCurrent + 1);
        }
    }

    class Channel
    {
        public readonly Module Module = new Module();
        public readonly byte[] Nvm = new byte[0x10000];
        public bool OutputOn;
        public double SetVoltage;
        public byte HvpsMinus, SenseResistor;

        // tracking: the mode's SysCmd, 0 for none, and the 27-byte parameters of TrackingCommand
        public byte TrackingMode;
        public ushort TaskId, IvInterval, UpdateInterval, SampleInterval;
        public float IvStart, IvStop, IvStep, Guess;
        public DateTime NextUpdate, NextSweep;
        public double OperatingVoltage;
    }
}
