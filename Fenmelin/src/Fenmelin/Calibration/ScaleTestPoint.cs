/*
 * Loads the settings of one calibration test point from the database or from XML attributes, and
 * works out whether each point has passed for one output channel, found by its serial number.
 * GetScaleTestPoints reads the points of one scale and test plan. It then runs four pass queries
 * in a fixed order: aggregate, scalar, Agilent and temperature. They fill one shared dictionary of
 * id to timestamp, and that timestamp becomes LastPassForCurrentDut. GetTestPointStatuses turns
 * those timestamps into statuses for every plan and scale of the channel, then replaces them with
 * the verification results from GetVerifications. The expected-value limit helpers and ParsePoints
 * work on single instances and need no database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using Fenmelin.Calibration;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Each instance holds one test point's limits, instrument settings and power settings. Points
    /// built by GetScaleTestPoints carry database ids and DMM command lists. Points built by
    /// ParsePoints carry only the attributes present in the XML, so DatabaseId stays 0 and
    /// DmmSetupCommands stays null.
    /// </summary>
    public class ScaleTestPoint : ExecutableTest
    {
        /// <summary>
        /// Key of the dictionaries in GetScaleTestPoints and GetTestPointStatuses. The database
        /// load passes -1 as the fallback when the id column gives no value.
        /// </summary>
        public int DatabaseId;
        public int ScaleId;
        /// <summary>
        /// The database load passes -1.0 to GetDouble as the fallback for both limits. ParsePoints
        /// leaves a limit null when its text is not a number.
        /// </summary>
        public double? LowerLimit;
        public double? UpperLimit;
        public bool UseCalibratedValue;
        public String TestPointDescription;
        public String TestPointName;
        public int? Order;
        /// <summary>
        /// Timestamp of the most recent passing reading found by the four pass queries for the
        /// channel whose serial number was given. Null means none of them found a pass, which
        /// GetTestPointStatuses reports as HAS_NOT_PASSED.
        /// </summary>
        public DateTime? LastPassForCurrentDut;
        public double? HvpsPlusVoltage;
        public double? HvpsMinusVoltage;
        public double? VfVoltage;
        public int? RepeatCount;
        public double? StandardDeviationPercentageLimit;
        public int? ResistorId;
        public String ScaleTestPointTypeName;
        /// <summary>
        /// After a database load this is never null, because empty setup text still splits into one
        /// empty string. ParsePoints never sets it.
        /// </summary>
        public IEnumerable<String> DmmSetupCommands;
        public String DmmReadCommand;
        public double? ExpectedValue;
        public double? ExpectedValueTolerance;
        public int? IntegrationTimeId;
        public string OutputChannelScaleName;
        /// <summary>
        /// Set only by ParsePoints, from the SETUP_DMM attribute, as the unsplit text.
        /// </summary>
        public string DemmSetupCommandsFlat;
        public bool UsePercentStandardDeviation;
        public bool CtfVoltageOn;
        public bool IsCalibrationPoint;
        public double? ExternalPowerSupplyVoltageLimit;
        public double? ExternalPowerSupplyCurrentLimt;
        public double? AbsoluteTolerance;
        public int? PowerSupplyModelId;
        public string PowerSupplyModel;
        public TestReading LastReading;

        public bool UseCtfDcDc() {
            return CtfVoltageOn;
        }

        /// <summary>
        /// Returns the points of one scale in one test plan, each with the time of its last pass
        /// for the given channel. The points are returned in the order the dictionary yields its
        /// values, not by ORDER_ID.
        /// </summary>
        public static IList<ScaleTestPoint> GetScaleTestPoints(BaseDb dl, int scaleId, String ocSerialNumber, int testPlanId) {

            Dictionary<int, ScaleTestPoint> ret = new Dictionary<int, ScaleTestPoint>();
            // Arguments bind by position: scaleId to @0, ocSerialNumber to @1 and testPlanId to
            // @2. The column indexes read in the loop below follow the order of this select list,
            // so a column added or moved here shifts every index after it.
            DataReader r = new DataReader(dl.GetDataReader(@"select 
	                                              e.SCALE_TEST_POINT_ID,
                                                  e.OUTPUT_CHANNEL_SCALE_ID,
                                                  e.SETPOINT,
                                                  e.LOWER_LIMIT,
                                                  e.UPPER_LIMIT,
                                                  e.USE_CALIBRATED_LIMITS,
                                                  e.SCALE_TEST_POINT_DESCRIPTION,
                                                  e.SCALE_TEST_POINT_NAME,
                                                  e.ORDER_ID,
	                                              e.HVPS_PLUS float,
	                                              e.HVPS_MINUS float,
	                                              e.VF,
                                                  e.REPEAT_COUNT,
                                                  e.STANDARD_DEVIATION_PERCENTAGE_LIMIT,
                                                  e.RESISTOR_ID,
                                                  e.CTF_VOLTAGE_ON, 
                                                  f.SCALE_TEST_POINT_TYPE_NAME,
                                                  g.DMM_COMMAND_TEXT as DMM_SETUP,
                                                  h.DMM_COMMAND_TEXT as DMM_READ,
                                                  e.EXPECTED_CALIBRATED_READING,
                                                  e.EXPECTED_CALIBRATED_READING_TOLERANCE,
                                                  e.INTEGRATION_TIME_ID,
                                                  e.IS_CALIBRATION_POINT,
                                                  e.EXTERNAL_POWER_SUPPLY_VOLTAGE_LIMIT,
                                                  e.EXTERNAL_POWER_SUPPLY_CURRENT_LIMIT,
                                                  e.ABSOLUTE_TEST_POINT_TOLERANCE,
                                                  e.POWER_SUPPLY_ID                                             
                                            from 
                                                SCALE_TEST_POINT e
                                                inner join SETUP_SCALE_TEST_POINT_TYPE f on e.SCALE_TEST_POINT_TYPE_ID = f.SCALE_TEST_POINT_TYPE_ID
                                                left outer join DMM_COMMAND g on g.DMM_COMMAND_ID = e.DMM_SETUP_COMMAND_ID
                                                left outer join DMM_COMMAND h on h.DMM_COMMAND_ID = e.DMM_READ_COMMAND_ID
                                            where e.OUTPUT_CHANNEL_SCALE_ID = @0 and e.TEST_PLAN_ID = @2
                                            order by ORDER_ID", scaleId, ocSerialNumber, testPlanId));

            while (r.Read()) {
                ScaleTestPoint pt = new ScaleTestPoint();
                // Nullable fields read without a fallback take whatever GetDouble or GetInt
                // returns for a missing value. Fields read with a fallback get -1, -1.0 or false
                // instead.
                pt.DatabaseId = r.GetInt(0, -1);
                pt.ScaleId = r.GetInt(1, -1);
                pt.LowerLimit = r.GetDouble(3, -1.0);
                pt.UpperLimit = r.GetDouble(4, -1.0);
                pt.UseCalibratedValue = r.GetBoolean(5, false);
                pt.TestPointDescription = r.GetString(6);
                pt.TestPointName = r.GetString(7);
                pt.HvpsPlusVoltage = r.GetDouble(9);
                pt.HvpsMinusVoltage = r.GetDouble(10);
                pt.VfVoltage = r.GetDouble(11);
                pt.RepeatCount = r.GetInt(12, -1);
                pt.StandardDeviationPercentageLimit = r.GetDouble(13, -1.0);
                pt.ResistorId = r.GetInt(14);
                pt.CtfVoltageOn = r.GetBoolean(15, false);
                pt.ScaleTestPointTypeName = r.GetString(16);
                // Splits comma-separated setup text into separate commands, so "A,B" gives two
                // commands. A null or empty value gives a single empty string.
                pt.DmmSetupCommands = (r.GetString(17) ?? "").Split(',');
                pt.DmmReadCommand = r.GetString(18);
                pt.ExpectedValue = r.GetDouble(19);
                pt.ExpectedValueTolerance = r.GetDouble(20);
                pt.IntegrationTimeId = r.GetInt(21);
                pt.IsCalibrationPoint = r.GetBoolean(22, false);
                pt.ExternalPowerSupplyVoltageLimit = r.GetDouble(23);
                pt.ExternalPowerSupplyCurrentLimt = r.GetDouble(24);
                pt.AbsoluteTolerance = r.GetDouble(25);
                pt.PowerSupplyModelId = r.GetInt(26);
                pt.UsePercentStandardDeviation = false;
                // Rows are keyed by id, so a repeated id keeps only the last row read.
                ret[pt.DatabaseId] = pt;
            }
            r.Close();

            Dictionary<int, DateTime?> lastPasses = new Dictionary<int, DateTime?>();
            // The four queries share one dictionary and write into it in this order. When more
            // than one finds a pass for the same point, the query run later decides the timestamp:
            // temperature wins over Agilent, Agilent over scalar, and scalar over aggregate.
            lastPasses = ScaleTestPoint.GetLastPassingAggregateTests(null, dl, ret.Values.Select(t => t.DatabaseId).ToList(), ocSerialNumber);
            lastPasses = ScaleTestPoint.GetLastPassingScalarTests(lastPasses, dl, ret.Values.Select(t => t.DatabaseId).ToList(), ocSerialNumber);
            lastPasses = ScaleTestPoint.GetLastPassingAgilentTests(lastPasses, dl, ret.Values.Select(t => t.DatabaseId).ToList(), ocSerialNumber);
            lastPasses = ScaleTestPoint.GetLastPassingTemperatureTests(lastPasses, dl, ret.Values.Select(t => t.DatabaseId).ToList(), ocSerialNumber);

            // Each pass query limits its rows to the ids just loaded, so every key found here is
            // expected to exist in ret.
            foreach (int k in lastPasses.Keys) {
                ret[k].LastPassForCurrentDut = lastPasses[k];
            }
            return ret.Values.ToList();
        }

        /// <summary>
        /// Finds passing RTD or TC readings for the channel. A reading passes when its raw value
        /// lies within the point's absolute tolerance of the reference, both ends included. For
        /// example, reference 25 and tolerance 0.5 accept 24.5 to 25.5. This query does not pick
        /// the latest reading or apply the reset cutoff. When a point has several passing rows, the
        /// one read last sets the timestamp.
        /// </summary>
        private static Dictionary<int, DateTime?> GetLastPassingTemperatureTests(Dictionary<int, DateTime?> ret, BaseDb dl, IList<int> testPointIds, String ocSerialNumber) {
            string sql = @"select 
                            a.SCALE_TEST_POINT_ID,
	                        b.TEST_READING_TIMESTAMP,	
	                        a.IS_CALIBRATION_POINT,
	                        a.ABSOLUTE_TEST_POINT_TOLERANCE,
	                        b.REFERENCE_READING,
	                        b.TEST_READING_RAW_VALUE
                        from
	                        SCALE_TEST_POINT a
	                        inner join TEST_READING b on a.SCALE_TEST_POINT_ID = b.SCALE_TEST_POINT_ID
                            inner join OUTPUT_CHANNEL c on c.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID
                        where
	                        a.SCALE_TEST_POINT_TYPE_ID in (select SCALE_TEST_POINT_TYPE_ID from SETUP_SCALE_TEST_POINT_TYPE where SCALE_TEST_POINT_TYPE_NAME in ('RTD Reading','TC Reading'))
                            and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                            and a.SCALE_TEST_POINT_ID in " + BaseDb.ListToIn(testPointIds) + " and ( b.test_reading_raw_value >= (b.reference_reading - a.absolute_test_point_tolerance)  and b.TEST_READING_RAW_VALUE <= (b.REFERENCE_READING + a.ABSOLUTE_TEST_POINT_TOLERANCE)) ";

            return GetTestPointPasses(ret, dl, sql, ocSerialNumber, testPointIds);
        }

        /// <summary>
        /// Checks only the latest reading of each "Agilent Point" without a repeat count, taken
        /// after the channel's most recent reset. The calibrated value is used unless
        /// USE_CALIBRATED_LIMITS is 0. It must lie within both the point's lower and upper limits
        /// and the reference plus or minus the absolute tolerance. A null limit, reference or
        /// tolerance makes the SQL comparison unknown, so that reading does not count as a pass.
        /// </summary>
        private static Dictionary<int, DateTime?> GetLastPassingAgilentTests(Dictionary<int, DateTime?> ret, BaseDb dl, IList<int> testPointIds, String ocSerialNumber) {
            string sql = @"select
                *
                from (
                    select
			        a.TEST_READING_TIMESTAMP,
			        case when COALESCE(b.USE_CALIBRATED_LIMITS,1) = 1 then a.TEST_READING_CALIBRATED_VALUE else a.TEST_READING_RAW_VALUE end as value,
			        b.UPPER_LIMIT,
			        b.LOWER_LIMIT,
			        b.SCALE_TEST_POINT_ID,
                    a.REFERENCE_READING,
                    b.ABSOLUTE_TEST_POINT_TOLERANCE as tolerance
		            from
			        TEST_READING a, SCALE_TEST_POINT b, OUTPUT_CHANNEL c
		            where
                    b.REPEAT_COUNT is null
			        and a.SCALE_TEST_POINT_ID = b.SCALE_TEST_POINT_ID
                    and a.OUTPUT_CHANNEL_ID = c.OUTPUT_CHANNEL_ID
                    and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                    and a.TEST_READING_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)
                    and b.SCALE_TEST_POINT_TYPE_ID = (select SCALE_TEST_POINT_TYPE_ID from SETUP_SCALE_TEST_POINT_TYPE where SCALE_TEST_POINT_TYPE_NAME = 'Agilent Point')
                    and not exists
					    (select 1 from TEST_READING eee
						    where eee.SCALE_TEST_POINT_ID = a.SCALE_TEST_POINT_ID
						    and eee.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID
						    and eee.TEST_READING_TIMESTAMP > a.TEST_READING_TIMESTAMP)
                   ) d
                   where 
                      d.value <= d.UPPER_LIMIT
                      and d.value >= d.LOWER_LIMIT 
                      and d.value <= d.REFERENCE_READING + d.tolerance
                      and d.value >= d.REFERENCE_READING - d.tolerance 
                  and d.SCALE_TEST_POINT_ID in " + BaseDb.ListToIn(testPointIds);
            return GetTestPointPasses(ret, dl, sql, ocSerialNumber, testPointIds);
        }

        /// <summary>
        /// Same latest-reading and reset rules as the Agilent query, for every other point type
        /// without a repeat count. Only the lower and upper limits are checked. For example,
        /// calibrated value 4.98 with limits 4.95 and 5.05 passes.
        /// </summary>
        private static Dictionary<int, DateTime?> GetLastPassingScalarTests(Dictionary<int, DateTime?> ret, BaseDb dl, IList<int> testPointIds, String ocSerialNumber) {
            string sql = @"select
                *
                from (
                    select
			        a.TEST_READING_TIMESTAMP,
			        case when COALESCE(b.USE_CALIBRATED_LIMITS,1) = 1 then a.TEST_READING_CALIBRATED_VALUE else a.TEST_READING_RAW_VALUE end as value,
			        b.UPPER_LIMIT,
			        b.LOWER_LIMIT,
			        b.SCALE_TEST_POINT_ID
		            from
			        TEST_READING a, SCALE_TEST_POINT b, OUTPUT_CHANNEL c
		            where
                    b.REPEAT_COUNT is null
			        and a.SCALE_TEST_POINT_ID = b.SCALE_TEST_POINT_ID
                    and a.OUTPUT_CHANNEL_ID = c.OUTPUT_CHANNEL_ID
                    and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                    and a.TEST_READING_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)
                    and b.SCALE_TEST_POINT_TYPE_ID <> (select SCALE_TEST_POINT_TYPE_ID from SETUP_SCALE_TEST_POINT_TYPE where SCALE_TEST_POINT_TYPE_NAME = 'Agilent Point')
                    and not exists
					    (select 1 from TEST_READING eee
						    where eee.SCALE_TEST_POINT_ID = a.SCALE_TEST_POINT_ID
						    and eee.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID
						    and eee.TEST_READING_TIMESTAMP > a.TEST_READING_TIMESTAMP)
                   ) d
                   where d.value <= d.UPPER_LIMIT and d.value >= d.LOWER_LIMIT and d.SCALE_TEST_POINT_ID in " + BaseDb.ListToIn(testPointIds);

            return GetTestPointPasses(ret, dl, sql, ocSerialNumber, testPointIds);
        }

        /// <summary>
        /// Uses the latest aggregate result per point and channel, chosen by aggregate timestamp
        /// after the last reset. When the average reference is null or 0, the standard deviation is
        /// tested against the plain limits. Otherwise the average reading is tested against
        /// reference plus or minus the absolute tolerance. If the tolerance is null, that sum is
        /// null and coalesce falls back to the point's upper and lower limits. For example,
        /// reference 10 and tolerance 0.2 accept averages from 9.8 to 10.2.
        /// </summary>
        private static Dictionary<int, DateTime?> GetLastPassingAggregateTests(Dictionary<int, DateTime?> ret, BaseDb dl, IList<int> testPointIds, String ocSerialNumber) {
            string sql = @"select
                *
                from (
                    select
                        d.AGGREGATE_TEST_READING_TIMESTAMP as TEST_READING_TIMESTAMP,
                        case 
                            when d.AVERAGE_REFERENCE_VALUE is null or average_reference_value = 0
                                then d.STANDARD_DEVIATION
					        else
                                d.AVERAGE_READING_VALUE					        
				        end as value,
                        coalesce(b.ABSOLUTE_TEST_POINT_TOLERANCE+AVERAGE_REFERENCE_VALUE, b.UPPER_LIMIT) as UPPER_LIMIT,
                        coalesce(AVERAGE_REFERENCE_VALUE-b.ABSOLUTE_TEST_POINT_TOLERANCE, b.LOWER_LIMIT) as LOWER_LIMIT,
                        b.SCALE_TEST_POINT_ID
                      from
                        TEST_READING a,
                        SCALE_TEST_POINT b,
                        OUTPUT_CHANNEL c,
                        AGGREGATE_TEST_READING d
                      where
			            a.AGGREGATE_TEST_READING_ID = d.AGGREGATE_TEST_READING_ID
                        and a.SCALE_TEST_POINT_ID = b.SCALE_TEST_POINT_ID
                        and a.OUTPUT_CHANNEL_ID = c.OUTPUT_CHANNEL_ID
                        and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                        and a.TEST_READING_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)
                        and not exists
					        (select 1 from TEST_READING eee, AGGREGATE_TEST_READING fff
						        where eee.SCALE_TEST_POINT_ID = a.SCALE_TEST_POINT_ID
						        and eee.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID
						        and eee.AGGREGATE_TEST_READING_ID = fff.AGGREGATE_TEST_READING_ID
						        and fff.AGGREGATE_TEST_READING_TIMESTAMP > d.AGGREGATE_TEST_READING_TIMESTAMP
						        )
                        ) d
 
                where d.value <= d.UPPER_LIMIT and d.value >= d.LOWER_LIMIT and d.SCALE_TEST_POINT_ID in " + BaseDb.ListToIn(testPointIds);

            return GetTestPointPasses(ret, dl, sql, ocSerialNumber, testPointIds);
        }

        private static Dictionary<int, DateTime?> GetTestPointPasses(Dictionary<int, DateTime?> ret, BaseDb dl, String sql, String ocSerialNumber, IList<int> testPointIds) {
            if (ret == null) {
                ret = new Dictionary<int, DateTime?>();
            }
            // With no ids the query is never run, and ret comes back unchanged.
            if (testPointIds.Count < 1) {
                return ret;
            }
            DataStore ds = new DataStore(dl, sql);
            int numRows = ds.Retrieve(ocSerialNumber);
            for (int i = 0; i < numRows; i++) {
                int scaleTestPointId = ds.GetInt("SCALE_TEST_POINT_ID", i, -1);
                ret[scaleTestPointId] = ds.GetDateTime("TEST_READING_TIMESTAMP", i);
            }
            return ret;
        }

        /// <summary>
        /// Builds a status for every non-calibration test point of each test plan and scale pair
        /// that applies to the channel's type. A pair counts only when it has at least one point.
        /// GetScaleTestPoints runs once per pair, so each pair costs its own set of queries.
        /// </summary>
        public static Dictionary<int, TestPointStatus> GetTestPointStatuses(BaseDb dl, String ocSerialNumber) {
            Dictionary<int, TestPointStatus> ret = new Dictionary<int, TestPointStatus>();
            DataStore ds = new DataStore(dl, @"select 
	                                        a.TEST_PLAN_ID,
                                            a.TEST_PLAN_NAME,
	                                        c.OUTPUT_CHANNEL_SCALE_ID,
                                            c.OUTPUT_CHANNEL_SCALE_NAME
                                          from
	                                        TEST_PLAN a
	                                        inner join OUTPUT_CHANNEL b on a.OUTPUT_CHANNEL_TYPE_ID = b.OUTPUT_CHANNEL_TYPE_ID
	                                        cross join OUTPUT_CHANNEL_SCALE c
                                         where
	                                        b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
	                                        and exists(select 1 
	                                                     from SCALE_TEST_POINT d 
	                                                    where d.TEST_PLAN_ID = a.TEST_PLAN_ID
			                                          and d.OUTPUT_CHANNEL_SCALE_ID = c.OUTPUT_CHANNEL_SCALE_ID)");

            int numRows = ds.Retrieve(ocSerialNumber);
            for (int i = 0; i < numRows; i++) {
                int testPlanId = ds.GetInt("TEST_PLAN_ID", i, -1);
                String testPlanName = ds.GetString("TEST_PLAN_NAME", i);
                int scaleId = ds.GetInt("OUTPUT_CHANNEL_SCALE_ID", i, -1);
                String scale = ds.GetString("OUTPUT_CHANNEL_SCALE_NAME", i);
                foreach (ScaleTestPoint pt in GetScaleTestPoints(dl, scaleId, ocSerialNumber, testPlanId)) {
                    // Points whose type name is exactly "Calibration" get no status entry at all.
                    if (pt.ScaleTestPointTypeName != "Calibration") {
                        ret[pt.DatabaseId] = new TestPointStatus {
                            Scale = scale,
                            TestPlanName = testPlanName,
                            TestPointId = pt.DatabaseId,
                            TestPointName = pt.TestPointName,
                            TestStatus = pt.LastPassForCurrentDut != null ? TestStatus.HAS_PASSED : TestStatus.HAS_NOT_PASSED
                        };
                    }
                }
            }

            // A verification result replaces the pass/not-passed status, which is how HAS_FAILED
            // can appear. Verification ids without an entry are ignored.
            Dictionary<int, TestStatus> verifications = GetVerifications(dl, ocSerialNumber);
            foreach (int i in verifications.Keys) {
                if (ret.ContainsKey(i)) {
                    ret[i].TestStatus = verifications[i];
                }
            }

            return ret;
        }

        /// <summary>
        /// Judges the latest reading of each 'Verification' point for the channel, chosen by the
        /// highest reading id after the last reset. Both checks below must hold for HAS_PASSED.
        /// </summary>
        public static Dictionary<int, TestStatus> GetVerifications(BaseDb dl, string serialNumber) {
            DataStore ds = new DataStore(dl, @"select 
                                                            a.SCALE_TEST_POINT_ID,
                                                            a.EXPECTED_CALIBRATED_READING,
                                                            a.EXPECTED_CALIBRATED_READING_TOLERANCE,
                                                            b.TEST_READING_CALIBRATED_VALUE,
                                                            b.REFERENCE_READING,
                                                            e.PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION,
                                                            e.PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION
                                                      from 
		                                                    SCALE_TEST_POINT a
		                                                    inner join TEST_READING b on b.SCALE_TEST_POINT_ID = a.SCALE_TEST_POINT_ID
		                                                    inner join SETUP_SCALE_TEST_POINT_TYPE c on c.SCALE_TEST_POINT_TYPE_ID = a.SCALE_TEST_POINT_TYPE_ID
		                                                    inner join OUTPUT_CHANNEL d on d.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID
		                                                    inner join OUTPUT_CHANNEL_SCALE e on e.OUTPUT_CHANNEL_SCALE_ID = a.OUTPUT_CHANNEL_SCALE_ID
                                                     where
		                                                    c.SCALE_TEST_POINT_TYPE_Name = 'Verification'
		                                                    and 
                                                            d.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                                                            and not exists
					                                                    (select 1 from TEST_READING eee
						                                                     where eee.SCALE_TEST_POINT_ID = a.SCALE_TEST_POINT_ID
              			                                                       and eee.OUTPUT_CHANNEL_ID = d.OUTPUT_CHANNEL_ID
							                                                       and eee.TEST_READING_ID > b.TEST_READING_ID)
	                                                        and b.TEST_READING_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = d.OUTPUT_CHANNEL_ID)");
            int numRows = ds.Retrieve(serialNumber);
            Dictionary<int, TestStatus> ret = new Dictionary<int, TestStatus>();
            for (int i = 0; i < numRows; i++) {
                int scaleTestPointId = ds.GetInt("SCALE_TEST_POINT_ID", i, -1);
                // These fallbacks feed straight into the checks. A missing reading of -2000
                // against a missing reference of -200 differs by 1800, so it fails unless the
                // allowed spread is at least that wide.
                double readingValue = ds.GetDouble("TEST_READING_CALIBRATED_VALUE", i, -2000.0);
                double reference = ds.GetDouble("REFERENCE_READING", i, -200.0);
                double expected = ds.GetDouble("EXPECTED_CALIBRATED_READING", i, -4000.0);
                double expectedTolerance = ds.GetDouble("EXPECTED_CALIBRATED_READING_TOLERANCE", i, 0.0);
                double percentOfFullScale = ds.GetDouble("PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION", i, 0.0);
                double percentOfReading = ds.GetDouble("PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION", i, 0.0);
                
                // Relative band around the expected value. Expected 10 with tolerance 0.01 gives
                // 0.1, so readings from 9.9 to 10.1 pass. A zero tolerance or zero expected value
                // skips this check.
                double upper = Math.Abs(expected*expectedTolerance);

                bool passed = true;
                if (upper > 0) {
                    if (readingValue < (expected - upper) || readingValue > (expected + upper)) {
                        passed = false;
                    }
                }

                // The full-scale percentage is added as stored, while the reading percentage is
                // taken of the reference. For example, 0.5 plus 1% of reference 10 gives 0.6, so
                // readings from 9.4 to 10.6 pass. With both percentages 0, only a reading equal to
                // the reference passes.
                upper = percentOfFullScale + Math.Abs(percentOfReading/100.0*reference);
                if (Math.Abs(reference - readingValue) > upper) {
                    passed = false;
                }
                ret[scaleTestPointId] = passed ? TestStatus.HAS_PASSED : TestStatus.HAS_FAILED;
            }
            return ret;
        }

        /// <summary>
        /// Returns null when no setup commands were loaded, which is the case for points built by
        /// ParsePoints.
        /// </summary>
        public bool? UseFlukeLowCurrentScale() {
            if (DmmSetupCommands == null) return null;
            return FlukeMultimeter.DoesCommandUseLowCurrentScale(DmmSetupCommands);
        }

        public int? GetResistorId() {
            return ResistorId;
        }

        /// <summary>
        /// Scales the expected value by one minus the tolerance, with the tolerance's sign flipped
        /// for non-positive values, so the result is always the lower end. For 10 and 0.05: 0.95 ×
        /// 10 = 9.5. For -10: 1.05 × -10 = -10.5. A null value or tolerance gives null, and an
        /// expected value of 0 gives 0.
        /// </summary>
        public double? GetExpectedValueLowerLimit() {
            double? ret = (ExpectedValue > 0 ? 1 : -1) * ExpectedValueTolerance;
            ret = 1 - ret;
            return ret*ExpectedValue;
        }

        /// <summary>
        /// Mirror of the lower limit. For 10 and 0.05: 1.05 × 10 = 10.5. For -10: 0.95 × -10 =
        /// -9.5.
        /// </summary>
        public double? GetExpectedValueUpperLimit() {
            double? ret = (ExpectedValue > 0 ? 1 : -1) * ExpectedValueTolerance;
            ret = 1 + ret;
            return ret*ExpectedValue;
        }

        /// <summary>
        /// Builds one point per XML node from attribute names that match the database column names.
        /// Attributes a node lacks leave their fields at the type defaults.
        /// </summary>
        public static List<ScaleTestPoint> ParsePoints(XmlNodeList points) {
            List<ScaleTestPoint> ret = new List<ScaleTestPoint>();
            foreach (XmlNode node in points) {
                ScaleTestPoint p = new ScaleTestPoint();
                foreach (XmlAttribute n in node.Attributes) {
                    int val;
                    double v;
                    bool b;
                    switch (n.LocalName) {
                        case "SCALE_TEST_POINT_NAME":
                            p.TestPointName = n.InnerText;
                            break;
                        case "SCALE_TEST_POINT_DESCRIPTION":
                            p.TestPointDescription = n.InnerText;
                            break;
                        case "OUTPUT_CHANNEL_SCALE_NAME":
                            p.OutputChannelScaleName = n.InnerText;
                            break;
                        case "SCALE_TEST_POINT_TYPE_NAME":
                            p.ScaleTestPointTypeName = n.InnerText;
                            break;
                        case "RESISTOR_ID":
                            // Integers are parsed with the current culture, unlike doubles. Text
                            // that is not a number leaves the field null.
                            p.ResistorId = int.TryParse(n.InnerText, out val) ? val : (int?)null;
                            break;
                        case "INTEGRATION_TIME_ID":
                            p.IntegrationTimeId = int.TryParse(n.InnerText, out val) ? val : (int?)null;
                            break;
                        case "LOWER_LIMIT":
                            // Numbers in the file use a decimal point whatever the machine's
                            // culture; text that is no number leaves the limit null.
                            p.LowerLimit = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "UPPER_LIMIT":
                            p.UpperLimit = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "USE_CALIBRATED_LIMITS":
                            // bool.TryParse accepts only true or false in any letter case. "1" or
                            // "yes" leaves the flag false.
                            p.UseCalibratedValue = bool.TryParse(n.InnerText, out b) ? b : false;
                            break;
                        case "HVPS_PLUS":
                            p.HvpsPlusVoltage = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "HVPS_MINUS":
                            p.HvpsMinusVoltage = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "ORDER_ID":
                            p.Order = int.TryParse(n.InnerText, out val) ? val : (int?)null;
                            break;
                        case "VF":
                            p.VfVoltage = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "REPEAT_COUNT":
                            p.RepeatCount = int.TryParse(n.InnerText, out val) ? val : (int?)null;
                            break;
                        case "STANDARD_DEVIATION_PERCENTAGE_LIMIT":
                            p.StandardDeviationPercentageLimit = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "SETUP_DMM":
                            p.DemmSetupCommandsFlat = n.InnerText;
                            break;
                        case "READ_DMM":
                            p.DmmReadCommand = n.InnerText;
                            break;
                        case "EXPECTED_CALIBRATED_READING":
                            p.ExpectedValue = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "EXPECTED_CALIBRATED_READING_TOLERANCE":
                            p.ExpectedValueTolerance = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "CTF_VOLTAGE_ON":
                            p.CtfVoltageOn = bool.TryParse(n.InnerText, out b) ? b : false;
                            break;
                        case "IS_CALIBRATION_POINT":
                            p.IsCalibrationPoint = bool.TryParse(n.InnerText, out b) ? b : false;
                            break;
                        case "EXTERNAL_POWER_SUPPLY_VOLTAGE_LIMIT":
                            p.ExternalPowerSupplyVoltageLimit = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "EXTERNAL_POWER_SUPPLY_CURRENT_LIMIT":
                            p.ExternalPowerSupplyCurrentLimt = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        case "ABSOLUTE_TEST_POINT_TOLERANCE":
                            p.AbsoluteTolerance = double.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
                            break;
                        // Only the model name is taken from the XML. PowerSupplyModelId stays
                        // null.
                        case "POWER_SUPPLY_NAME":
                            p.PowerSupplyModel = n.InnerText;
                            break;
                        default:
                            new FenmelinException("Unknown column:" + n);
                            break;
                    }
                }
                // Nodes are returned in document order, whatever their ORDER_ID values.
                ret.Add(p);
            }
            return ret;
        }
    }
}
