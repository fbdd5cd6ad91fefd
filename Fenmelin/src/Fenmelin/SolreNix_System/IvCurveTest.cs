/*
 * Holds one device's I-V sweep and its settings, cleans and realigns the measured points, and
 * turns them into database rows. The caller builds the test, fills the settings and IvCurve, then
 * may run FilterLightIv or Align, which both re-sort and rewrite IvCurve before InsertIvDataPoints
 * writes each point through its own CreateRecord.
 */
using Fenmelin.Database;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Fenmelin.SolreNix_System {
    public class IvCurveTest {
        private float _voltageStart;
        private float _voltageEnd;
        private int _numberOfSteps;
        private int _measurementRange;

        /// <summary>
        /// DutProdName defaults to a single space, and the two-argument constructor leaves it that
        /// way.
        /// </summary>
        public string DutId = string.Empty;
        public string DutProdName = " ";
        public List<IvDataPoint> IvCurve = new List<IvDataPoint>();

        /// <summary>
        /// Allocates a new instance of IvCurveTest with a temperature of 25 and no error.
        /// </summary>
        /// <param name="dutId"></param>
        /// <param name="orientPositiveLightIvPower"></param>
        public IvCurveTest(string dutId, bool orientPositiveLightIvPower) {
            Error = string.Empty;
            Temperature = 25;
            DutId = dutId;
            PositivePower = orientPositiveLightIvPower;
        }
        public IvCurveTest(string id, string productName, bool orientPositiveLightIvPower) {
            Error = string.Empty;
            Temperature = 25;
            DutId = id;
            DutProdName = productName;
            PositivePower = orientPositiveLightIvPower;
        }
        /// <summary>
        /// Drops the first point of each sharp slope change: with points sorted by voltage, the
        /// increment is the change in absolute slope per volt, and a point goes when its increment
        /// exceeds 0.1 while the previous one did not. Example: (0,0),(1,1),(2,2),(3,4) gives
        /// slopes 1,1,2 and increments 0 then 1, so (3,4) is removed.
        /// </summary>
        public void FilterLightIv() {
            // Curves of five points or fewer are left unchanged.
            if (IvCurve.Count <= 5) { return; }
            List<IvDataPoint> outliers = new List<IvDataPoint>();
            IvCurve.Sort((dp1, dp2) => dp1.VoltageReading.CompareTo(dp2.VoltageReading));
            // The negative seeds make the first slope only prime lastSlope, and let the first
            // increment count as following a calm step.
            double lastSlope = -999.99;
            double lastIncrement = -999.99;
            const double outlierThreshHold = 0.1;
            // The last point is never a candidate, because i stops one short of the end.
            for (int i = 1; i < IvCurve.Count - 1; i++) {
                double slope = Math.Abs((IvCurve[i].CurrentReading - IvCurve[i - 1].CurrentReading) /
                                        (IvCurve[i].VoltageReading - IvCurve[i - 1].VoltageReading));
                if (lastSlope > 0) {
                    double increment = Math.Abs((slope - lastSlope) /
                                                (IvCurve[i].VoltageReading - IvCurve[i - 1].VoltageReading));
                    if ((increment > outlierThreshHold) && (lastIncrement <= outlierThreshHold)) {
                        outliers.Add(IvCurve[i]);
                    }
                    lastIncrement = increment;
                }
                lastSlope = slope;
            }
            // Points are removed only after the scan, so the indices stay valid during the loop.
            foreach (IvDataPoint outlier in outliers) {
                IvCurve.Remove(outlier);
            }
        }
        /// <summary>
        /// Pairs the ascending voltages, sign-flipped, with the ascending currents, and renumbers
        /// the points from 0. Example: (V 1, I 0.3) and (V 2, I 0.1) become (V -1, I 0.1) and (V
        /// -2, I 0.3).
        /// </summary>
        public void Align() {
            var newCurve = new List<IvDataPoint>();
            IvCurve.Sort((dp1, dp2) => dp1.VoltageReading.CompareTo(dp2.VoltageReading));
            var entries = 0;
            foreach (IvDataPoint voltageReading in IvCurve) {
                var temp = new IvDataPoint {
                    RawVoltageReading = voltageReading.RawVoltageReading,
                    VoltageReading = voltageReading.VoltageReading*-1,
                    MeasurementChannel = voltageReading.MeasurementChannel,
                    MeasurementNumber = entries
                };
                newCurve.Add(temp);
                entries++;
            }
            IvCurve.Sort((dp1, dp2) => dp1.CurrentReading.CompareTo(dp2.CurrentReading));
            entries = 0;
            foreach (IvDataPoint ivDataPoint in IvCurve) {
                // The new points keep the default sign factor, so the setters store the copied
                // currents unchanged.
                newCurve[entries].RawCurrentReading = ivDataPoint.RawCurrentReading;
                newCurve[entries].CurrentReading = ivDataPoint.CurrentReading;
                entries++;
            }
            IvCurve = newCurve;
        }
        public string Error { get; set; }
        public int Mode { get; set; }
        public int ComplianceSetting { get; set; }

        public double Temperature { get; set; }
        public bool PositivePower { get; set; }
        public void SetupParameters(float vStart, float vEnd, int numSteps, float averTimeMs, int range) {
            _voltageStart = vStart;
            _voltageEnd = vEnd;
            _numberOfSteps = numSteps;
        }

        public void SetMeasurementRange(int range) {
            _measurementRange = range;
        }

        private static string SqlEscape(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Quotes in DutId and DutProdName are doubled, the timestamp uses the current culture's
        /// format, and Temperature keeps up to four decimals, so 25.123456 becomes 25.1235.
        /// </summary>
        public string SqlCreateResultRecord(int smuID) {
            return string.Format("INSERT INTO Result (Result_Timestamp, DUT_PART_ID, DUT_PROD_NAME, SMU_ID, Module_Temp_C) VALUES(\'{0}\', \'{1}\', \'{2}\', \'{3}\', {4:0.####})",
                                 DateTime.Now, SqlEscape(DutId), SqlEscape(DutProdName), smuID, Temperature);
        }

        /// <summary>
        /// Each value is an INSERT prefix keyed by the parameter name and ending in a comma, so the
        /// caller must append the Parameter_ID value and the closing parenthesis. PositivePower is
        /// written as Tester Sink or Tester Source.
        /// </summary>
        public StringDictionary GetSqlCreateTestParameterStrings(int resultId, int testId) {
            var retVal = new StringDictionary();
            retVal.Add("Voltage Start",
                       string.Format(
                           "INSERT INTO Test_Parameters (Test_Timestamp, Value, Test_ID, Result_ID, Parameter_ID) VALUES ('{0}', '{1}', '{2}', '{3}', ",
                           DateTime.Now, _voltageStart, testId, resultId));
            retVal.Add("Voltage End",
                       string.Format(
                           "INSERT INTO Test_Parameters (Test_Timestamp, Value, Test_ID, Result_ID, Parameter_ID) VALUES ('{0}', '{1}', '{2}', '{3}', ",
                           DateTime.Now, _voltageEnd, testId, resultId));
            retVal.Add("Number Of Steps",
                       string.Format(
                           "INSERT INTO Test_Parameters (Test_Timestamp, Value, Test_ID, Result_ID, Parameter_ID) VALUES  ('{0}', '{1}', '{2}', '{3}', ",
                           DateTime.Now, _numberOfSteps, testId, resultId));
            retVal.Add("Measurement Range",
                       string.Format(
                           "INSERT INTO Test_Parameters (Test_Timestamp, Value, Test_ID, Result_ID, Parameter_ID) VALUES ('{0}', '{1}', '{2}', '{3}', ",
                           DateTime.Now, _measurementRange, testId, resultId));
            retVal.Add("Positive Current",
                       string.Format(
                           "INSERT INTO Test_Parameters (Test_Timestamp, Value, Test_ID, Result_ID, Parameter_ID) VALUES ('{0}', '{1}', '{2}', '{3}', ",
                           DateTime.Now, PositivePower ? "Tester Sink" : "Tester Source", testId, resultId));
            return retVal;
        }

        /// <summary>
        /// Each PARAMETER_ID is looked up by name in SETUP_PARAMETER, and PositivePower is stored
        /// as a bool rather than as text.
        /// </summary>
        public void InsertTestParameters(BaseDb dl, int resultId, int testId)
        {
            var getPara = "insert into IV_TEST_PARAMETER (IV_TEST_PARAMETER_TIMESTAMP, IV_TEST_PARAMETER_VALUE, IV_TEST_EXECUTION_ID, PARAMETER_ID) VALUES (@0,@1,@2,(select PARAMETER_ID from SETUP_PARAMETER where PARAMETER_NAME = @3))";

            dl.InsertRecord(getPara, DateTime.Now, _voltageStart, testId, "Voltage Start");
            dl.InsertRecord(getPara, DateTime.Now, _voltageEnd, testId, "Voltage End");
            dl.InsertRecord(getPara, DateTime.Now, _numberOfSteps, testId, "Number Of Steps");
            dl.InsertRecord(getPara, DateTime.Now, _measurementRange, testId, "Measurement Range");
            dl.InsertRecord(getPara, DateTime.Now, PositivePower, testId, "Positive Current");

        }

        /// <summary>
        /// The timestamp is taken once, so every point of the curve shares it.
        /// </summary>
        public void InsertIvDataPoints(BaseDb dl, int resultId) {
            var timeStamp = DateTime.Now;
            foreach (var dataPoint in IvCurve) {
                dataPoint.CreateRecord(dl, resultId, timeStamp);
            }
        }
    }
}
