/*
 * Scales measured Isc, Pmax and Voc to reference irradiance and temperature. Each method
 * multiplies by an irradiance factor and by a linear temperature factor, with the coefficient
 * given in percent per degree.
 */
using System;

namespace Fenmelin.Modcal_Reporter
{
    public class IvParameterTranslation
    {
        public static double correctedIsc(
            double measuredIsc,
            double referenceIrradiance,
            double measuredIrradiance,
            double iscTemperatureCoefficient,
            double measuredTemperature,
            double referenceTemperature)
        {
            // For example, Isc 8 at 800 against a reference of 1000, with coefficient 0.05 and 45
            // against 25 degrees, gives 8 × 1.25 × (1 − 0.0005 × 20) = 9.9.
            return measuredIsc * (referenceIrradiance / measuredIrradiance) * (1 - (iscTemperatureCoefficient / 100) * (measuredTemperature - referenceTemperature));
        }

        public static double correctedPmax(
            double measuredPmax,
            double referenceIrradiance,
            double measuredIrradiance,
            double pmaxTemperatureCoefficient,
            double measuredTemperature,
            double referenceTemperature)
        {
            return measuredPmax * (referenceIrradiance / measuredIrradiance) * (1 - (pmaxTemperatureCoefficient / 100) * (measuredTemperature - referenceTemperature));
        }

        public static double correctedVoc(
            double measuredVoc,
            double referenceIrradiance,
            double measuredIrradiance,
            double vocTemperatureCoefficient,
            double measuredTemperature,
            double referenceTemperature)
        {
            // Voc scales by the ratio of the natural logarithms of the irradiances rather than the
            // plain ratio; 1000 against 800 gives 6.908 / 6.685 ≈ 1.033.
            return measuredVoc * (Math.Log(referenceIrradiance) / Math.Log(measuredIrradiance)) * (1 - (vocTemperatureCoefficient / 100) * (measuredTemperature - referenceTemperature));
        }
    }
}
