/*
 * Picks one of three temperature-sensor setups and applies a linear slope-and-offset correction to
 * that sensor's reading. The string constructor maps a type name onto a configuration and stores
 * the slope and offset in the matching SimpleCalibration, leaving the other two at zero.
 * GetTemperature then takes the reading for the configured sensor and returns reading * Slope +
 * Offset. When that reading is null, it falls back to the raw thermocouple reading.
 */
using System;


namespace Fenmelin.Analysis
{
    public class CustomerTemperatureCalibration
    {
        public CustomerTemperatureConfiguration Configuration;

        public SimpleCalibration Rtd3WireCalibration = new SimpleCalibration();
        public SimpleCalibration Rtd4WireCalibration = new SimpleCalibration();
        public SimpleCalibration ThermocoupleCalibration = new SimpleCalibration();

        public CustomerTemperatureCalibration()
        {

        }

        /// <summary>
        /// The type is lowercased before matching, so "RTD_4_Wire" matches too. Any unrecognised
        /// string, including an empty one, falls through to the thermocouple case. A null type
        /// throws NullReferenceException at ToLower.
        /// </summary>
        public CustomerTemperatureCalibration(double slope, double offset, string type)
        {
            SimpleCalibration cal = null;
            switch (type.ToLower())
            {
                case "rtd_3_wire":
                case "three_wire_rtd":
                    cal = Rtd3WireCalibration;
                    Configuration = CustomerTemperatureConfiguration.ThreeWireRtd;
                    break;
                case "rtd_4_wire":
                case "four_wire_rtd":
                    cal = Rtd4WireCalibration;
                    Configuration = CustomerTemperatureConfiguration.FourWireRtd;
                    break;
                case "tc":
                case "thermocouple":
                default:
                    cal = ThermocoupleCalibration;
                    Configuration = CustomerTemperatureConfiguration.Thermocouple;
                    break;
            }

            cal.Slope = slope;
            cal.Offset = offset;
        }

        /// <summary>
        /// Example: with ThreeWireRtd, Slope 1.02, Offset -0.5 and rtd3Reading 100, the result is
        /// 100 * 1.02 - 0.5 = 101.5. The other two readings are ignored.
        /// </summary>
        public Double? GetTemperature(double? rtd3Reading, double? rtd4Reading, double? tcReading)
        {
            Double? o = null;
            SimpleCalibration c = null;

            switch (Configuration)
            {
                case CustomerTemperatureConfiguration.ThreeWireRtd:
                    o = rtd3Reading;
                    c = Rtd3WireCalibration;
                    break;
                case CustomerTemperatureConfiguration.FourWireRtd:
                    o = rtd4Reading;
                    c = Rtd4WireCalibration;
                    break;
                case CustomerTemperatureConfiguration.Thermocouple:
                    o = tcReading;
                    c = ThermocoupleCalibration;
                    break;
            }

            // A null reading for the chosen sensor returns tcReading uncalibrated, even when the
            // configuration is an RTD. c stays null only if Configuration matches no case.
            if (o == null || c == null)
            {
                return tcReading;
            }

            return (o * c.Slope) + c.Offset;
        }
    }
    /// <summary>
    /// Both fields default to 0, so a calibration that was never set maps every reading to 0.
    /// </summary>
    public class SimpleCalibration
    {
        public Double Slope;
        public Double Offset;
    }
}
