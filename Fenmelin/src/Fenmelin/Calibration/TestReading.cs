/*
 * Represents one test reading or, when aggregate, a group of readings whose averages and spread
 * are computed and saved. The aggregating constructor inserts an AGGREGATE_TEST_READING row at
 * once and keeps its id. Callers then fill AggregateReadings and call Aggregate. They may call
 * KickoutOutlierData, which re-aggregates on success, and then Persist(BaseDb) writes the results
 * into that row. Static helpers insert ramp readings, compute a sample standard deviation and load
 * a channel's reading history for a scale test point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    public class TestReading
    {
        public Int32 DatabaseId;
        public Double RawValue;
        public Double? CalibratedValue;
        public Int32 OutputChannelId;
        public String LoginId;
        public DateTime TestReadingTimestamp;
        public Int32 SoftwareVersionNumber;
        public Int32 FirmwareVersionNumber;
        public Int32? ScaleTestPointId;
        public Int32? ManualTestPointId;
        /// <summary>
        /// Id of the AGGREGATE_TEST_READING row; only the aggregating constructor sets it, and
        /// Persist(BaseDb) uses it as the row key.
        /// </summary>
        public Int32? AggregateReadingId;
        public Boolean IsAggregate;
        /// <summary>
        /// Filled by the caller on aggregate instances; Aggregate reads it and KickoutOutlierData
        /// may replace it with the subset it keeps.
        /// </summary>
        public List<TestReading> AggregateReadings;
        public Double AverageCalibrated;
        public Double AverageRaw;
        public Double? AverageReference;
        public Double StandardDeviation;
        public Double PercentageDeviation;
        public Double? ReferenceReading;
        public Double? ReferenceReading2;

        //these keep track of the multimeter that generated the reference readings.
        //they are not inserted into the database.
        public String ReferenceMeter1SerialNumber;
        public String ReferenceMeter2SerialNumber;

        /// <summary>
        /// With isAggregate the row is inserted immediately, and the channel id is resolved from
        /// its serial number inside the same statement. Without it, AggregateReadings stays null
        /// and AggregateReadingId unset.
        /// </summary>
        public TestReading(BaseDb dl, Boolean isAggregate, String outputChannelSerialNumber)
        {
            if (isAggregate)
            {
                IsAggregate = true;
                AggregateReadingId = dl.InsertRecord(
                    @"insert into AGGREGATE_TEST_READING (AGGREGATE_TEST_READING_TIMESTAMP, OUTPUT_CHANNEL_ID)
                      values(@0,(select OUTPUT_CHANNEL_ID from OUTPUT_CHANNEL where OUTPUT_CHANNEL_SERIAL_NUMBER = @1))",
                      DateTime.Now, outputChannelSerialNumber);

                AggregateReadings = new List<TestReading>();
            }
        }

        public TestReading() { }

        public void SetIsAggregate(Boolean IsAggregate)
        {
        }

        /// <summary>
        /// Averages calibrated, raw and reference values over AggregateReadings, then overwrites
        /// this reading's own RawValue, CalibratedValue and ReferenceReading with those averages.
        /// Example: calibrated values 1.0, 1.2 and 1.4 give an average of 1.2, a sample standard
        /// deviation of 0.2 and a percentage deviation of about 16.7.
        /// </summary>
        public void Aggregate()
        {
	        Double calAverage = 0;
            Double refAverage = 0;
            Double rawAverage = 0;
	        // Kept as Double so the divisions below are floating point; with an empty list count
	        // stays 0 and every average becomes NaN.
	        Double count = 0;
            List<Double> calList = new List<Double>();
	
	        foreach(TestReading reading in AggregateReadings)
	        {
                // A reading without a calibrated value contributes its raw value instead, so no
                // entry is skipped in the calibrated average or the deviation.
                Double calVal= reading.CalibratedValue == null ? reading.RawValue : (Double)reading.CalibratedValue;
                calAverage += calVal;
                // A missing reference counts as 0 while still adding to count, so it pulls the
                // reference average down.
                refAverage += reading.ReferenceReading ?? 0;
                rawAverage += reading.RawValue;

                calList.Add(calVal);

                count++;
	        }

	        calAverage /= count;
            refAverage /= count;
            rawAverage /= count;

	        AverageCalibrated = calAverage; 
            AverageReference = refAverage;
            AverageRaw = rawAverage;

            StandardDeviation = CalculateStdDev(calList);
            // Relative spread in percent; it is not finite when the calibrated average is 0.
            PercentageDeviation = (StandardDeviation / AverageCalibrated) * 100;
       
            RawValue = AverageRaw;
            CalibratedValue = AverageCalibrated;
            ReferenceReading = AverageReference;     
        }

        /// <summary>
        /// Keeps readings whose raw value differs from AverageRaw by at most
        /// allowedDeviationFromAverage times |AverageRaw|, so Aggregate must already have run. If
        /// the kept share is strictly greater than minimumPercentKeptData (a fraction), the list is
        /// replaced, Aggregate reruns and true is returned. Otherwise nothing changes and the
        /// result is false. Example: raw 9.4, 10.2 and 10.4 average 10; with an allowance of 0.05
        /// their deviations 0.06, 0.02 and 0.04 keep two readings, a share of about 0.67.
        /// </summary>
        public Boolean KickoutOutlierData(Double minimumPercentKeptData, Double allowedDeviationFromAverage)
        {
            // When AverageRaw is 0 each ratio is infinity or NaN, which fails the comparison for
            // any finite allowance, so no reading is kept.
            var safeAverage = Math.Abs(this.AverageRaw);
            var keepers = new List<TestReading>();

            foreach (TestReading reading in AggregateReadings)
            {
                double deviationFromAverage = Math.Abs(reading.RawValue - this.AverageRaw) / safeAverage;

                if (deviationFromAverage <= allowedDeviationFromAverage)
                {
                    keepers.Add(reading);
                }
            }

            double percentData = (double)keepers.Count / (double)this.AggregateReadings.Count;

            if (percentData > minimumPercentKeptData)
            {
                this.AggregateReadings = keepers;
                this.Aggregate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sample standard deviation, dividing by n - 1. Empty input returns 0, while a single
        /// value gives 0/0 and so NaN.
        /// </summary>
        public static Double CalculateStdDev(IEnumerable<Double> values)
        {
            double ret = 0;
	        if (values.Count() > 0) 
	        {
		        //Compute the Average
		        double avg = values.Average();
		        //Perform the Sum of (value-avg)_2_2
		        double sum = values.Sum(d => Math.Pow(d - avg, 2));
		        //Put it all together
		        ret = Math.Sqrt((sum) / (values.Count() - 1));
	        }
	        return ret;
        }

        /// <summary>
        /// Stores one ramp reading under a ramp result id and index, putting the measurement in the
        /// calibrated value column, and returns the id from InsertRecord.
        /// </summary>
        public static Int32 InsertTestReading(BaseDb dl, Int32 rampTestId, Int32 rampTestIndex, Int32 outputChannelId, Int32 outputChannelScaleId, Single measurement, Int32 softwareRev, Int32 firmwareRev)
        {
            //special filtering
            if ((measurement > -0.00000000000000000001 && measurement < 0.00000000000000000001) || Single.NaN.Equals(measurement))
            {
                // Magnitudes below 1e-20 and NaN are stored as 0, so NaN never reaches the column.
                measurement = 0;
            }

            return dl.InsertRecord(
		        "insert into TEST_READING(TEST_RAMP_RESULT_ID, TEST_RAMP_RESULT_INDEX, OUTPUT_CHANNEL_ID, OUTPUT_CHANNEL_SCALE_ID, TEST_READING_CALIBRATED_VALUE, TEST_READING_TIMESTAMP, SOFTWARE_VERSION_NUMBER, FIRMWARE_VERSION_NUMBER) \r\n                            values(@0,@1,@2,@3,@4,@5,@6,@7)",
		        rampTestId, rampTestIndex, outputChannelId, outputChannelScaleId, measurement, DateTime.Now, softwareRev, firmwareRev);
        }

        /// <summary>
        /// Inserts a manual test point reading with its two reference readings, login and software
        /// version, finding the channel from serialNumber inside the insert; the new id is not kept
        /// on this object.
        /// </summary>
        public void Persist(BaseDb dl, String login, Int32 softwareRev, String serialNumber)
        {
            dl.InsertRecord(
                "insert into TEST_READING(MANUAL_TEST_POINT_ID, LOGIN_ID, SOFTWARE_VERSION_NUMBER, REFERENCE_READING, REFERENCE_READING_2, TEST_READING_TIMESTAMP, OUTPUT_CHANNEL_ID) values(@0,@1,@2,@3,@4,@5,(select OUTPUT_CHANNEL_ID from OUTPUT_CHANNEL where OUTPUT_CHANNEL_SERIAL_NUMBER = @6))",
                ManualTestPointId, login, softwareRev, ReferenceReading, ReferenceReading2, DateTime.Now, serialNumber);
        }

        /// <summary>
        /// Same as the four-argument overload with includeResets set to true.
        /// </summary>
        public static List<TestReading> GetMeasurementHistory(BaseDb dl, Int32 scaleTestPointId, String outputChannelSerialNumber)
        {
            return TestReading.GetMeasurementHistory(dl, scaleTestPointId, outputChannelSerialNumber, true);
        }

        /// <summary>
        /// Returns readings of one scale test point on the channel with this serial number, newest
        /// first. With includeResets true, only readings later than the channel's most recent
        /// OUTPUT_CHANNEL_TEST_RESET timestamp are returned, and the coalesce default applies when
        /// no reset exists.
        /// </summary>
        public static List<TestReading> GetMeasurementHistory(BaseDb dl, Int32 scaleTestPointId, String outputChannelSerialNumber, Boolean includeResets)
        {
            List<TestReading> history = new List<TestReading>();

            DataReader reader = new DataReader(dl.GetDataReader(
                @"select 
                                                a.TEST_READING_ID,
                                                a.OUTPUT_CHANNEL_ID,
                                                a.TEST_READING_RAW_VALUE,
                                                a.TEST_READING_CALIBRATED_VALUE,
                                                a.LOGIN_ID,
                                                a.TEST_READING_TIMESTAMP,
                                                a.SOFTWARE_VERSION_NUMBER,
                                                a.FIRMWARE_VERSION_NUMBER
                                              from 
                                                TEST_READING a,
                                                OUTPUT_CHANNEL b
                                             where
                                                a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID
                                                and a.SCALE_TEST_POINT_ID = @0
                                                and b.OUTPUT_CHANNEL_SERIAL_NUMBER = @1" +
                                                (includeResets ? "    and a.TEST_READING_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)" : "") + 
                                                @" order by
                                                TEST_READING_TIMESTAMP DESC
                                                ", scaleTestPointId, outputChannelSerialNumber));

            while (reader.Read())
            {
                TestReading ap = new TestReading();
                // Ordinals follow the select list order; missing integer and raw values become -1,
                // and a missing timestamp becomes the current time.
                ap.DatabaseId = reader.GetInt(0, -1);
                ap.OutputChannelId = reader.GetInt(1, -1);
                ap.RawValue = reader.GetDouble(2, -1);
                ap.CalibratedValue = reader.GetDouble(3);
                ap.LoginId = reader.GetString(4);
                ap.TestReadingTimestamp = reader.GetDateTime(5, DateTime.Now);
                ap.SoftwareVersionNumber = reader.GetInt(6, -1);
                ap.FirmwareVersionNumber = reader.GetInt(7, -1);
                // Taken from the argument rather than the row, because every returned row matched
                // it in the query.
                ap.ScaleTestPointId = scaleTestPointId;
                
                history.Add(ap);
            }
            reader.Close();

            return history;
        }

        /// <summary>
        /// Writes the averages, standard deviation and average reference from Aggregate into the
        /// row created by the aggregating constructor, so Aggregate must run first;
        /// PercentageDeviation is not stored.
        /// </summary>
        public void Persist(BaseDb dl)
        {
            dl.Execute(@"update AGGREGATE_TEST_READING 
                            set AVERAGE_READING_VALUE = @0,
                                STANDARD_DEVIATION = @1,
                                AVERAGE_RAW_VALUE = @2,	
                                AVERAGE_REFERENCE_VALUE = @3                         
                         where AGGREGATE_TEST_READING_ID = @4",
                         AverageCalibrated, StandardDeviation, AverageRaw, AverageReference, AggregateReadingId);
        }
    }
}
