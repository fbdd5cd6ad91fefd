/*
 * Works out calibration test results for manual test points. Test point rows are loaded from the
 * database or parsed from XML attributes, and each stored reading is judged against the point's
 * lower and upper limits. ManualTestPoint.GetTestStatus holds the pass rule for one reading, and
 * GetTestPointStatuses reuses it by building a limits-only point for each reading row.
 * ManualTestStatus.GetStatus applies the same rule inline for one test plan and serial number,
 * then rolls the point results into one overall status held in a TestingStatus. Only readings
 * newer than the channel's latest test reset count, and a point without such a reading is reported
 * as NoData; TestingStatus also maps each status to a light image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Fenmelin.Database;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// One manual test point of a test plan: its prompt, its limits for one or two readings, and
    /// how many readings it takes.
    /// </summary>
    public class ManualTestPoint
    {
        /// <summary>
        /// Set from MANUAL_TEST_POINT_ID in GetTestPoints; ParsePoints reads no id attribute, so
        /// parsed points keep it null.
        /// </summary>
        public int? Id;
        public string Name;
        public string Description;
        public int? TestPlanId;
        public string UserPrompt;
        public int? ResistorId;
        /// <summary>
        /// Scale type ids for the first and second reading; GetTestPoints fills the matching names
        /// below from the joined scale type table, while ParsePoints sets only the names.
        /// </summary>
        public int? ScaleTypeId;
        public int? ScaleTypeId2;
        /// <summary>
        /// Bounds for the first reading; the fields ending in 2 bound the second reading and are
        /// checked only when ResultCount is above 1.
        /// </summary>
        public double? LowerLimit;
        public double? LowerLimit2;
        public double? UpperLimit;
        public double? UpperLimit2;
        /// <summary>
        /// Number of readings the point takes; above 1, GetTestStatus also checks the second
        /// reading, while null, 0 or 1 check only the first.
        /// </summary>
        public int? ResultCount;
        public int? OrderId;

        // NON DATA BASE FIELDS
        public string ScaleTypeName;
        public string ScaleTypeName2;

        /// <summary>
        /// Gets a list of the test points for the given test plan id.
        /// </summary>
        public static List<ManualTestPoint> GetTestPoints(BaseDb dl, int testPlanId)
        {
            // The left outer joins keep a point whose scale type id is null or matches no scale
            // type row; its TYPE or TYPE_2 column is then null in the result.
            DataStore ds = new DataStore(dl, @"select a.*, b.OUTPUT_CHANNEL_SCALE_TYPE_NAME as TYPE, c.OUTPUT_CHANNEL_SCALE_TYPE_NAME as TYPE_2 from manual_test_point a 
                                            left outer join SETUP_OUTPUT_CHANNEL_SCALE_TYPE b on a.TEST_POINT_SCALE_TYPE = b.OUTPUT_CHANNEL_SCALE_TYPE_ID 
                                            left outer join SETUP_OUTPUT_CHANNEL_SCALE_TYPE c on a.TEST_POINT_SCALE_TYPE_2 = c.OUTPUT_CHANNEL_SCALE_TYPE_ID 
                                            where a.test_plan_id = @0");
            // Retrieve binds testPlanId to @0 and returns the row count, which bounds the loop
            // below; rows come back in query order, as the query has no ORDER BY.
            int count = ds.Retrieve(testPlanId);
            List<ManualTestPoint> points = new List<ManualTestPoint>();
            for (int i = 0; i < count; i++)
            {
                ManualTestPoint t = new ManualTestPoint
                {
                    Id = ds.GetInt("MANUAL_TEST_POINT_ID", i),
                    Name = ds.GetString("MANUAL_TEST_POINT_NAME", i),
                    Description = ds.GetString("MANUAL_TEST_POINT_DESCRIPTION", i),
                    TestPlanId = ds.GetInt("TEST_PLAN_ID", i),
                    UserPrompt = ds.GetString("USER_PROMPT", i),
                    ResistorId = ds.GetInt("RESISTOR_ID", i),
                    ScaleTypeId = ds.GetInt("TEST_POINT_SCALE_TYPE", i),
                    ScaleTypeId2 = ds.GetInt("TEST_POINT_SCALE_TYPE_2", i),
                    LowerLimit = ds.GetDouble("LOWER_LIMIT", i),
                    UpperLimit = ds.GetDouble("UPPER_LIMIT", i),
                    LowerLimit2 = ds.GetDouble("LOWER_LIMIT_2", i),
                    UpperLimit2 = ds.GetDouble("UPPER_LIMIT_2", i),
                    OrderId = ds.GetInt("ORDER_ID", i),
                    ResultCount = ds.GetInt("RESULT_COUNT", i),
                    ScaleTypeName = ds.GetString("TYPE", i),
                    ScaleTypeName2 = ds.GetString("TYPE_2", i)
                };
                points.Add(t);
            }
            return points;
        }

        /// <summary>
        /// A reading passes when the first value lies within LowerLimit to UpperLimit inclusive
        /// and, for ResultCount above 1, the second value lies within its own pair. Lifted
        /// comparisons are false when either side is null, so a null limit leaves that side open,
        /// while a null reading is caught by the explicit null test. Example: limits 9.9 to 10.1,
        /// ResultCount 1, reading 10.05 passes and 10.2 fails. Only Passed or Failing is ever
        /// returned.
        /// </summary>
        public TestStatus GetTestStatus(TestReading reading)
        {
            bool testPasses = true;
            if (reading.ReferenceReading < LowerLimit
                || reading.ReferenceReading > UpperLimit
                || reading.ReferenceReading == null)
            {
                testPasses = false;
            }

            // A null ResultCount compares false here, so such a point is judged on the first
            // reading alone.
            if (ResultCount > 1)
            {
                if (reading.ReferenceReading2 < LowerLimit2
                    || reading.ReferenceReading2 > UpperLimit2
                    || reading.ReferenceReading2 == null)
                {
                    testPasses = false;
                }
            }

            if (!testPasses)
            {
                return TestStatus.Failing;
            }

            return TestStatus.Passed;

        }


        /// <summary>
        /// Returns one TestPointStatus per manual test point whose test plan targets the output
        /// channel type of the given serial number, keyed by point id. The first query seeds every
        /// such point as NoData; the second fetches the latest reading per point for this serial
        /// and overwrites that status with Passed or Failing from GetTestStatus.
        /// </summary>
        public static Dictionary<int, TestPointStatus> GetTestPointStatuses(BaseDb dl, string _serialNumber)
        {

            Dictionary<int, TestPointStatus> testResults = new Dictionary<int, TestPointStatus>();

            DataStore ds = new DataStore(dl, @"select 
                                                        a.MANUAL_TEST_POINT_ID,
	                                                    b.TEST_PLAN_NAME,
                                                        a.MANUAL_TEST_POINT_NAME 
                                                 from
	                                            MANUAL_TEST_POINT a
	                                             inner join TEST_PLAN b on a.TEST_PLAN_ID = b.TEST_PLAN_ID
	                                             inner join OUTPUT_CHANNEL c on c.OUTPUT_CHANNEL_TYPE_ID = b.OUTPUT_CHANNEL_TYPE_ID
                                              where 
	                                             c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0");

            int count = ds.Retrieve(_serialNumber);
            
            for (int i = 0; i < count; i++)
            {
                // The three-argument GetInt returns a plain int, which the dictionary needs as a
                // key; a repeated point id just overwrites the earlier entry.
                int testId = ds.GetInt("MANUAL_TEST_POINT_ID", i, -1);
                testResults[testId] = new TestPointStatus
                {
                    TestPointId = testId,
                    TestPointName = ds.GetString("MANUAL_TEST_POINT_NAME", i),
                    TestPlanName = ds.GetString("TEST_PLAN_NAME", i),
                    TestStatus = TestStatus.NoData
                };

            }

            // For each point and channel only the reading with the highest TEST_READING_ID passes
            // the not-exists filter, and it must also be newer than the channel's latest test
            // reset. With no reset row the cutoff falls back to 1900-01-01, so that latest reading
            // always qualifies.
            ds = new DataStore(dl, @"select
                                                    a.MANUAL_TEST_POINT_ID, 
	                                                a.REFERENCE_READING,
	                                                a.REFERENCE_READING_2,
	                                                c.LOWER_LIMIT,
	                                                c.UPPER_LIMIT,
	                                                c.LOWER_LIMIT_2,
	                                                c.UPPER_LIMIT_2,
	                                                c.RESULT_COUNT,
	                                                a.TEST_READING_TIMESTAMP
                                                from 
	                                                test_reading a
	                                                inner join output_channel b on a.output_channel_id = b.output_channel_id
	                                                inner join manual_test_point c on a.manual_test_point_id = c.manual_test_point_id
                                                where
	                                                b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0

	                                                and not exists(select 1 from TEST_READING tr 
	                                                                where tr.output_channel_id = a.output_channel_id
	                                                                      and tr.manual_test_point_id = a.manual_test_point_id
	                                                                      and tr.test_reading_id > a.test_reading_id
	                                                               )
	                                                and a.TEST_READING_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)");

            count = ds.Retrieve(_serialNumber);

            for (int i = 0; i < count; i++)
            {
                int testId = ds.GetInt("MANUAL_TEST_POINT_ID", i, -1);
                // Readings for points outside the seeded set, such as points of a plan for another
                // channel type, are skipped rather than added.
                if (!testResults.ContainsKey(testId))
                {
                    continue;
                }
                TestReading rdg = new TestReading
                {
                    ReferenceReading = ds.GetDouble("REFERENCE_READING", i),
                    ReferenceReading2 = ds.GetDouble("REFERENCE_READING_2", i)
                };

                // This point is built only to carry limits and the result count, so
                // GetTestStatus checks the second reading for two-result points.
                ManualTestPoint mtp = new ManualTestPoint
                {
                    ResultCount = ds.GetInt("RESULT_COUNT", i),
                    LowerLimit = ds.GetDouble("LOWER_LIMIT", i),
                    UpperLimit = ds.GetDouble("UPPER_LIMIT", i),
                    LowerLimit2 = ds.GetDouble("LOWER_LIMIT_2", i),
                    UpperLimit2 = ds.GetDouble("UPPER_LIMIT_2", i)
                };

                testResults[testId].TestStatus = mtp.GetTestStatus(rdg);
            }

            return testResults;
        }

        /// <summary>
        /// Builds one point per XML node from its attributes, matched by local name; unknown
        /// attributes are ignored and an absent attribute leaves its field null. Numeric text that
        /// fails to parse also yields null. Doubles use the invariant culture with
        /// NumberStyles.Float, so "0.5" and "1e-3" parse the same on any machine, while the integer
        /// fields use the current-culture default of int.TryParse. Id, TestPlanId and both scale
        /// type ids are never set here.
        /// </summary>
        public static List<ManualTestPoint> ParsePoints(XmlNodeList points)
        {

            List<ManualTestPoint> retVal = new List<ManualTestPoint>();

            foreach (XmlNode point in points)
            {
                ManualTestPoint outPoint = new ManualTestPoint();
                foreach (XmlAttribute att in point.Attributes)
                {
                    int tempValue = 0;
                    double tempDouble = 0;
                    switch (att.LocalName)
                    {
                        case "MANUAL_TEST_POINT_NAME":
                            outPoint.Name = att.InnerText;
                            break;
                        case "MANUAL_TEST_POINT_DESCRIPTION":
                            outPoint.Description = att.InnerText;
                            break;
                        case "USER_PROMPT":
                            outPoint.UserPrompt = att.InnerText;
                            break;
                        case "RESISTOR_ID":
                            outPoint.ResistorId = int.TryParse(att.InnerText, out tempValue) ? (int?)tempValue : null;
                            break;
                        case "SCALE_1_TYPE":
                            outPoint.ScaleTypeName = att.InnerText;
                            break;
                        case "SCALE_2_TYPE":
                            outPoint.ScaleTypeName2 = att.InnerText;
                            break;
                        case "LOWER_LIMIT":
                            outPoint.LowerLimit = double.TryParse(att.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble) ? (double?)tempDouble : null;
                            break;
                        case "UPPER_LIMIT":
                            outPoint.UpperLimit = double.TryParse(att.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble) ? (double?)tempDouble : null;
                            break;
                        case "LOWER_LIMIT_2":
                            outPoint.LowerLimit2 = double.TryParse(att.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble) ? (double?)tempDouble : null;
                            break;
                        case "UPPER_LIMIT_2":
                            outPoint.UpperLimit2 = double.TryParse(att.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble) ? (double?)tempDouble : null;
                            break;
                        case "RESULT_COUNT":
                            outPoint.ResultCount = int.TryParse(att.InnerText, out tempValue) ? (int?)tempValue : null;
                            break;
                        case "ORDER_ID":
                            outPoint.OrderId = int.TryParse(att.InnerText, out tempValue) ? (int?)tempValue : null;
                            break;
                    }
                }
                retVal.Add(outPoint);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Overall status for one test plan and serial number, plus each point's status keyed by point
    /// id, as filled by ManualTestStatus.GetStatus.
    /// </summary>
    public class TestingStatus
    {
        public TestStatus TestStatus;

        public Dictionary<int, TestStatus> PointStatuses = new Dictionary<int, TestStatus>();

        /// <summary>
        /// Shared by all callers and built once, by GetImageList.
        /// </summary>
        static ImageList _imageList;

        /// <summary>
        /// Any value outside the four known statuses gets the NoLight image, the same as NoData.
        /// </summary>
        public static Image GetTestStatusImage(TestStatus status)
        {
            switch (status)
            {
                case TestStatus.NoData:
                    return Properties.Resources.NoLight;
                case TestStatus.PartialData:
                    return Properties.Resources.YellowLight;
                case TestStatus.Failing:
                    return Properties.Resources.RedLight;
                case TestStatus.Passed:
                    return Properties.Resources.GreenLight;
                default:
                    return Properties.Resources.NoLight;
            }
        }

        /// <summary>
        /// Builds the list on the first call and returns the same instance afterwards; images are
        /// keyed by enum name, so a control can select one with status.ToString().
        /// </summary>
        public static ImageList GetImageList()
        {
            if (_imageList == null)
            {
                _imageList = new ImageList();
                _imageList.Images.Add(TestStatus.NoData.ToString(), Properties.Resources.NoLight);
                _imageList.Images.Add(TestStatus.PartialData.ToString(), Properties.Resources.YellowLight);
                _imageList.Images.Add(TestStatus.Failing.ToString(), Properties.Resources.RedLight);
                _imageList.Images.Add(TestStatus.Passed.ToString(), Properties.Resources.GreenLight);
            }

            return _imageList;
        }
    }
    /// <summary>
    /// Computes a plan-level status for one serial number from the latest readings of the plan's
    /// points.
    /// </summary>
    class ManualTestStatus
    {

        /// <summary>
        /// Returns NoData, PartialData, Failing or Passed for the plan, with each point's own
        /// status in PointStatuses.
        /// </summary>
        public static TestingStatus GetStatus(BaseDb dl, int testPlanId, string serialNumber)
        {
            TestingStatus _ts = new TestingStatus();

            // The first union branch returns, per point, the reading for this serial with no later
            // timestamp on the same channel and newer than the latest reset. The second branch
            // returns points with no post-reset reading for the serial, with null reading columns.
            // A point shows up more than once if two readings share the latest timestamp with
            // different values.
            DataStore ds = new DataStore(dl,
                @"
                                            select
	                                            a.MANUAL_TEST_POINT_ID,
	                                            a.RESULT_COUNT,
	                                            a.LOWER_LIMIT,
	                                            a.LOWER_LIMIT_2,
	                                            a.UPPER_LIMIT,
	                                            a.UPPER_LIMIT_2,
	                                            b.REFERENCE_READING,
	                                            b.REFERENCE_READING_2,
                                                b.TEST_READING_TIMESTAMP
                                             from 
                                                MANUAL_TEST_POINT a left outer join
                                                TEST_READING b on a.MANUAL_TEST_POINT_ID = b.MANUAL_TEST_POINT_ID left outer join
                                                OUTPUT_CHANNEL c on c.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID
                                            where 
                                                a.TEST_PLAN_ID = @0
                                                and (c.OUTPUT_CHANNEL_SERIAL_NUMBER = @1)
                                                and b.TEST_READING_TIMESTAMP > (select coalesce(max(OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET re where re.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID)
                                                and not exists(select 1 from TEST_READING d where d.TEST_READING_TIMESTAMP > b.TEST_READING_TIMESTAMP and d.MANUAL_TEST_POINT_ID = a.MANUAL_TEST_POINT_ID and c.OUTPUT_CHANNEL_ID = d.OUTPUT_CHANNEL_ID)
 
                                            union

                                              select 
  	                                            a.MANUAL_TEST_POINT_ID,
	                                            a.RESULT_COUNT,
	                                            a.LOWER_LIMIT,
	                                            a.LOWER_LIMIT_2,
	                                            a.UPPER_LIMIT,
	                                            a.UPPER_LIMIT_2,
	                                            null,
	                                            null,
                                                null
                                              from
	                                            MANUAL_TEST_POINT a 
	                                            where not exists (select 1 
                                                                    from TEST_READING b,
                                                                         OUTPUT_CHANNEL c
                                                                   where 
                                                                         b.MANUAL_TEST_POINT_ID = a.MANUAL_TEST_POINT_ID
                                                                         and b.OUTPUT_CHANNEL_ID = c.OUTPUT_CHANNEL_ID
                                                                         and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @2
                                                                         and b.TEST_READING_TIMESTAMP > (
                                                                            select
                                                                                coalesce(max(OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01')
                                                                              from 
                                                                                OUTPUT_CHANNEL_TEST_RESET res
                                                                             where 
                                                                                res.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID)
                                                                    )
                                                and a.TEST_PLAN_ID = @3");

            
            // Parameters bind in order: @0 the plan id, @1 and @2 the serial number, @3 the plan
            // id again.
            int count = ds.Retrieve(testPlanId, serialNumber, serialNumber, testPlanId);
            Dictionary<int, TestPointResult> pointRslts = new Dictionary<int, TestPointResult>();

            for (int i = 0; i < count; i++)
            {
                double? LowerLimit = ds.GetDouble("LOWER_LIMIT", i);
                double? LowerLimit2 = ds.GetDouble("LOWER_LIMIT_2", i);
                double? UpperLimit = ds.GetDouble("UPPER_LIMIT", i);
                double? UpperLimit2 = ds.GetDouble("UPPER_LIMIT_2", i);
                int? ResultCount = ds.GetInt("RESULT_COUNT", i);
                int testPointId = ds.GetInt("MANUAL_TEST_POINT_ID", i, -1);

                double? ReferenceReading = ds.GetDouble("REFERENCE_READING", i);
                double? ReferenceReading2 = ds.GetDouble("REFERENCE_READING_2", i);
                DateTime? testTimestamp = ds.GetDateTime("TEST_READING_TIMESTAMP", i);

                bool testPasses = true;

                // A null timestamp marks a row from the second union branch, that is no reading;
                // the limit checks are skipped and the point stays NoData.
                if (testTimestamp.HasValue)
                {

                    // Same rule as ManualTestPoint.GetTestStatus: inclusive bounds, a null limit
                    // leaves that side open, and a null reading fails.
                    if (ReferenceReading < LowerLimit
                        || ReferenceReading > UpperLimit
                        || ReferenceReading == null)
                    {
                        testPasses = false;
                    }

                    if (ResultCount > 1)
                    {
                        if (ReferenceReading2 < LowerLimit2
                            || ReferenceReading2 > UpperLimit2
                            || ReferenceReading2 == null)
                        {
                            testPasses = false;
                        }
                    }
                }

                var result = new TestPointResult
                                 {
                                     TestPointId = testPointId,
                                     TestStatus = TestStatus.NoData
                                 };

                if (testTimestamp.HasValue)
                {
                    result.TestStatus = testPasses ? TestStatus.Passed : TestStatus.Failing;
                }

                // Insert or replace depending on state.
                if (!pointRslts.ContainsKey(testPointId))
                {
                    pointRslts[testPointId] = result;
                }
                else if (pointRslts[testPointId].TestStatus == TestStatus.Failing)
                {
                    // A stored Failing result is replaced by whatever row comes next, so when tied
                    // readings disagree a later non-failing row wins; a stored Passed or NoData is
                    // kept.
                    pointRslts[testPointId] = result;
                }

            }

            // The rollup starts at NoData. Any Failing point makes the plan Failing and no later
            // case lowers it, a mix of Passed and NoData becomes PartialData, and all points
            // Passed gives Passed. Example: statuses Passed, NoData and Passed give PartialData in
            // either visiting order, with passedCount 2 of 3.
            _ts.TestStatus = TestStatus.NoData;


            int passedCount = 0;
            foreach(TestPointResult r in pointRslts.Values)
            {
                _ts.PointStatuses[r.TestPointId] = r.TestStatus;
                switch (r.TestStatus)
                {
                    case TestStatus.Failing:
                        _ts.TestStatus = TestStatus.Failing;
                        break;
                    case TestStatus.NoData:
                        if (_ts.TestStatus == TestStatus.Passed)
                        {
                            _ts.TestStatus = TestStatus.PartialData;
                        }
                        break;
                    case TestStatus.Passed:
                        if (_ts.TestStatus == TestStatus.NoData)
                        {
                            _ts.TestStatus = TestStatus.PartialData;
                        }
                        passedCount++;
                        break;
                }
            }

            // With no rows at all both counts are 0, so the plan reports Passed.
            if (passedCount == pointRslts.Count())
            {
                _ts.TestStatus = TestStatus.Passed;
            }

            return _ts;
        }

        /// <summary>
        /// Per-point result used only inside GetStatus to merge duplicate rows before the rollup.
        /// </summary>
        private class TestPointResult
        {
            public int TestPointId;
            public TestStatus TestStatus;
        }
    }
}
