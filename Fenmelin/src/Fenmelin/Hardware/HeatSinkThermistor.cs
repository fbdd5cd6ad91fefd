using System;

namespace Fenmelin.Hardware
{
    /// <summary>
    /// An output channel's heat sink thermistor: a 10 kOhm NTC (beta 3950) under a 10 kOhm resistor
    /// from a 2.5 V reference, read as the voltage across the NTC.
    /// </summary>
    public static class HeatSinkThermistor
    {
        const double Reference = 2.5, SeriesOhms = 10000, NominalOhms = 10000, Beta = 3950, NominalKelvin = 298.15;

        /// <summary>The temperature in degrees Celsius of a thermistor voltage; NaN outside 0 to 2.5 V.</summary>
        public static double Calibrate(double volts)
        {
            double ohms = SeriesOhms * volts / (Reference - volts);
            return 1 / (1 / NominalKelvin + Math.Log(ohms / NominalOhms) / Beta) - 273.15;
        }
    }
}
