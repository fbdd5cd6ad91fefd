/*
 * Saves a two-point calibration as a CALIBRATION_RECORD row and links to it the test readings that
 * produced it.
 */
using System.Collections.Generic;
using System.Linq;
using Fenmelin.Database;
using SolreNix.SystemB;

namespace Fenmelin.Calibration
{
    class CalibrationRecord
    {
        public static void Persist(BaseDb dl, string outputChannelName, TwoPointCalibration cal, IList<ScaleTestPoint> calibrationPoints)
        {
            // The scale id comes from the first point only, and an empty list throws from First().
            int outputChannelScaleId = calibrationPoints.First().ScaleId;
            int outputChannelId = Part.GetOutputChannelId(dl, outputChannelName);
            // The row stores the low and high points' measured and truth values, and the timestamp
            // comes from the database's getdate().
            int calibrationRecordId = dl.InsertRecord("insert into CALIBRATION_RECORD (OUTPUT_CHANNEL_ID, OUTPUT_CHANNEL_SCALE_ID, RAW_ADC_VOLTAGE_LOW, REFERENCE_VALUE_LOW, RAW_ADC_VOLTAGE_HIGH, REFERENCE_VALUE_HIGH,CALIBRATION_RECORD_TIMESTAMP)\r\n" +
                                                              "values(@0,@1,@2,@3,@4,@5, getdate())", 
                          new object[]{outputChannelId, outputChannelScaleId, 
                                       cal.LowPoint.MeasuredValue, cal.LowPoint.TruthValue, 
                                       cal.HighPoint.MeasuredValue, cal.HighPoint.TruthValue});

            // Each point contributes its aggregate readings when present, otherwise just its last
            // reading, and all their ids go into one IN list.
            IEnumerable<int> testReadingIds = calibrationPoints.Select(s=>s.LastReading.AggregateReadings??new List<TestReading>{s.LastReading})
                                                               .SelectMany(s=>s)
                                                               .Select(s=>s.DatabaseId);
            string query = "update TEST_READING set CALIBRATION_RECORD_ID = @0 where TEST_READING_ID IN " + BaseDb.ListToIn(testReadingIds);
            dl.Execute(query, new object[] {calibrationRecordId});
        }
    }
}
