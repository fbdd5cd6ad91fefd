/*
 * Estimates irradiance from a reference cell's current and voltage readings plus a temperature.
 * The constructor precomputes two scale factors: irradiance at calibration divided by the current
 * at calibration, and divided by the voltage at calibration. The public Convert overloads funnel
 * into the private one. The temperature comes from CustomerRefCellCal and defaults to 25 when it
 * is null. Each reading is temperature-corrected with the Isc coefficient, scaled, and the two
 * terms are summed. CustomerRefCellCal must be assigned before any Convert call, or
 * CalculateTemperature throws NullReferenceException.
 */
using System;
using Math = System.Math;


namespace Fenmelin.Analysis
{
    /// <summary>
    /// Uses available parameters from the module and calibration factors to calculate an estimate of irradiance based on Energy and Temp
    /// </summary>
    public class Irradiance
    {
        public readonly Double _moduleIscTemperatureCoefficient; //[A/C_t]
        public readonly Double _iscAtCalibration; //[mAmps]
        public readonly Double _temperatureAtCalibration;
        public readonly Double _irradianceAtCalibration;
        public readonly Double _voltageAtCalibration;
        public CustomerTemperatureCalibration CustomerRefCellCal;

        private readonly Double iscScale;
        private readonly Double vScale;


        public Irradiance(Double moduleIscTemperatureCoefficient,
            Double iscAtCalibration,
            Double voltageAtCalibration,
            Double temperatureAtCalibration,
            Double irradianceAtCalibration
            )
        {
            _moduleIscTemperatureCoefficient = moduleIscTemperatureCoefficient;
            _iscAtCalibration = iscAtCalibration;
            _voltageAtCalibration = voltageAtCalibration;
            _temperatureAtCalibration = temperatureAtCalibration;
            _irradianceAtCalibration = irradianceAtCalibration;

            // A scale is 0 when its calibration value is not positive, which drops that term
            // instead of dividing by zero. Example: irradiance 1000 at Isc 50 gives iscScale 20.
            iscScale = _iscAtCalibration > 0 ? _irradianceAtCalibration / _iscAtCalibration : 0;
            vScale = _voltageAtCalibration > 0 ? _irradianceAtCalibration / _voltageAtCalibration : 0;
        }


        public Double? Convert(RefCellData refCellData)
        {
            return Convert(refCellData.I.GetValueOrDefault(),
                refCellData.V.GetValueOrDefault(),
                refCellData.Rtd3,
                refCellData.Rtd4,
                refCellData.TC);
        }

        public Double? Convert(double i, double v, double? rtd3_resistance, double? rtd4_resistance, double? tc)
        {
            double isc = i;
            double voltage = v;
            Double? temperature = CalculateTemperature(rtd3_resistance, rtd4_resistance, tc);

            // 25 is used whenever the calibration yields no temperature.
            return Convert(isc, voltage, temperature.HasValue ? temperature.Value : 25);
        }

        public Double? CalculateTemperature(double? rtd3_resistance, double? rtd4_resistance, double? tc)
        {
            return this.CustomerRefCellCal.GetTemperature(rtd3_resistance, rtd4_resistance, tc);

        }
        private Double? Convert(double isc, double voltage, double temperature)
        {

          
            // Example: isc 50, coefficient 0.0005, temperature 45, calibration temperature 25 and
            // iscScale 20 give a divisor of 1.01, so 50 / 1.01 * 20 ≈ 990.1. The voltage term
            // below uses the same Isc coefficient.
            double irradianceI = isc / (1 + _moduleIscTemperatureCoefficient * (temperature - _temperatureAtCalibration)) * iscScale;
            double irradianceV = voltage / (1 + _moduleIscTemperatureCoefficient * (temperature - _temperatureAtCalibration)) * vScale;


            // When only one scale is non-zero, the sum is just that term.
            return irradianceI + irradianceV;
        }
    }
}
