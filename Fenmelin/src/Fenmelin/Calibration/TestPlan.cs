/*
 * Reads test plans with their type flags from TEST_PLAN and SETUP_TEST_PLAN_TYPE, works out the
 * pass/fail state of a channel's simple plans, and imports a plan with its points from an XML
 * file. Every read uses the shared select in PlanQuery, to which each caller appends its own join
 * and where clause, and then Read, which turns the retrieved rows into objects.
 * GetSimpleTestStatuses builds on GetTestPlans, first making a placeholder per simple plan and
 * then laying results over them. LoadFromXml inserts the plan row first, because every point row
 * it inserts afterwards needs the new plan id, and it turns DMM command texts into ids through
 * GetDmmCommandId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// One row of TEST_PLAN with its type from SETUP_TEST_PLAN_TYPE. The type's flags pick the form
    /// that runs the plan: manual points, a pass/fail check, or the automatic calibration.
    /// </summary>
    public class TestPlan
    {
        /// <summary>
        /// Set from TEST_PLAN_ID, or -1 when that column is null.
        /// </summary>
        public int DatabaseId;
        public String TestPlanName;
        public String TestPlanType;
        public bool IsManualTestPlan;
        public bool IsSimpleTestPlan;

        /// <summary>
        /// The left outer join keeps plans whose TEST_PLAN_TYPE_ID has no row in
        /// SETUP_TEST_PLAN_TYPE; for those plans the type columns are null, and Read sets both
        /// flags to false. The trailing space lets callers append a join or where clause directly.
        /// </summary>
        const string PlanQuery = @"select a.TEST_PLAN_ID, a.TEST_PLAN_NAME, b.TEST_PLAN_TYPE_NAME, b.IS_MANUAL_TEST_PLAN, b.IS_SIMPLE_TEST_PLAN
                                     from TEST_PLAN a left outer join SETUP_TEST_PLAN_TYPE b on a.TEST_PLAN_TYPE_ID = b.TEST_PLAN_TYPE_ID ";

        /// <summary>
        /// Controls that display objects through ToString show the plan's name.
        /// </summary>
        public override string ToString()
        {
            return TestPlanName;
        }

        /// <summary>
        /// The plans of the part type of the output channel with this serial number. With manual
        /// given, only the plans whose manual flag equals it.
        /// </summary>
        public static List<TestPlan> GetTestPlans(BaseDb dl, string serialNumber, bool? manual)
        {
            // The inner join keeps only plans whose part type matches the channel's, so an unknown
            // serial number gives an empty list; rows come in ascending plan id order.
            DataStore ds = new DataStore(dl, PlanQuery +
                @"inner join OUTPUT_CHANNEL c on c.OUTPUT_CHANNEL_TYPE_ID = a.OUTPUT_CHANNEL_TYPE_ID
                   where c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0 order by a.TEST_PLAN_ID");
            // The filter runs in memory after all rows are read. With manual null every plan
            // passes; otherwise only plans whose IsManualTestPlan equals manual.Value pass, so for
            // example false drops every plan whose manual flag is set.
            return Read(ds, ds.Retrieve(serialNumber)).Where(p => manual == null || p.IsManualTestPlan == manual.Value).ToList();
        }

        public static TestPlan GetPlanById(BaseDb dl, int testPlanId)
        {
            DataStore ds = new DataStore(dl, PlanQuery + "where a.TEST_PLAN_ID = @0");
            // Null when no plan has this id, since Read then returns an empty list.
            return Read(ds, ds.Retrieve(testPlanId)).FirstOrDefault();
        }

        /// <summary>
        /// Reads rows 0 to count-1 of the result just retrieved into ds; a null flag column reads
        /// as false.
        /// </summary>
        private static List<TestPlan> Read(DataStore ds, int count)
        {
            List<TestPlan> plans = new List<TestPlan>();
            for (int i = 0; i < count; i++)
            {
                plans.Add(new TestPlan
                {
                    DatabaseId = ds.GetInt("TEST_PLAN_ID", i, -1),
                    TestPlanName = ds.GetString("TEST_PLAN_NAME", i),
                    TestPlanType = ds.GetString("TEST_PLAN_TYPE_NAME", i),
                    IsManualTestPlan = ds.GetBoolean("IS_MANUAL_TEST_PLAN", i, false),
                    IsSimpleTestPlan = ds.GetBoolean("IS_SIMPLE_TEST_PLAN", i, false)
                });
            }
            return plans;
        }

        /// <summary>
        /// The pass/fail plans of the channel's part type, keyed by plan id, each with the result
        /// of its latest SIMPLE_TEST_RESULT since the channel's last reset, or NoData.
        /// </summary>
        public static Dictionary<int, TestPointStatus> GetSimpleTestStatuses(BaseDb dl, string serialNumber)
        {
            Dictionary<int, TestPointStatus> statuses = new Dictionary<int, TestPointStatus>();
            // Every simple plan starts as NoData, so a plan with no result since the last reset
            // still appears in the dictionary. The plan's id and name also fill the point fields.
            foreach (TestPlan plan in GetTestPlans(dl, serialNumber, null).Where(p => p.IsSimpleTestPlan))
            {
                statuses[plan.DatabaseId] = new TestPointStatus { TestPointId = plan.DatabaseId, TestPointName = plan.TestPlanName, TestPlanName = plan.TestPlanName, TestStatus = TestStatus.NoData };
            }

            // Only results newer than the channel's latest OUTPUT_CHANNEL_TEST_RESET row count;
            // with no reset row, coalesce gives 1900-01-01 and every result counts. The ascending
            // SIMPLE_TEST_RESULT_ID order matters because the loop overwrites, so the row with the
            // highest id for each plan is the one kept.
            DataStore ds = new DataStore(dl, @"select a.TEST_PLAN_ID, a.TEST_PASSED, a.SIMPLE_TEST_RESULT_TIMESTAMP
                                                 from SIMPLE_TEST_RESULT a inner join OUTPUT_CHANNEL b on a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID
                                                where b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                                                  and a.SIMPLE_TEST_RESULT_TIMESTAMP > (select coalesce(max(c.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET c where c.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)
                                                order by a.SIMPLE_TEST_RESULT_ID");
            int count = ds.Retrieve(serialNumber);
            for (int i = 0; i < count; i++)
            {
                int planId = ds.GetInt("TEST_PLAN_ID", i, -1);
                // Results for plans that are not simple plans of this part type are skipped.
                if (statuses.ContainsKey(planId))
                {
                    // For example, rows for plan 7 with TEST_PASSED 1 and then 0 leave plan 7
                    // Failing. A null TEST_PASSED counts as a failure.
                    statuses[planId].TestStatus = ds.GetBoolean("TEST_PASSED", i, false) ? TestStatus.Passed : TestStatus.Failing;
                    // A null timestamp shows as the current time.
                    statuses[planId].TestTime = ds.GetDateTime("SIMPLE_TEST_RESULT_TIMESTAMP", i, DateTime.Now);
                }
            }
            return statuses;
        }

        /// <summary>
        /// Imports a plan for a part type from a TEST_PLAN element (attributes TEST_PLAN_NAME and
        /// TEST_PLAN_TYPE_NAME) holding SCALE_TEST_POINT, TEST_RAMP and MANUAL_TEST_POINT elements
        /// whose attributes are the columns' names; scales, point types, DMM commands and power
        /// supplies are given by name. Returns the new plan's id, or null when the file could not
        /// be imported.
        /// </summary>
        public static int? LoadFromXml(string fileName, int outputChannelTypeId, BaseDb dl)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Stops the loader from fetching any external DTD or entity the file refers to.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlElement root = doc.DocumentElement;
                // Scales of this part type keyed by name; the points below name their scale, and
                // the lambda turns that name into an id. A null name gives a null id, while a name
                // missing from the dictionary throws KeyNotFoundException, which the catch turns
                // into a null result.
                Dictionary<string, OutputChannelScale> scales = OutputChannelScale.GetOutputChannelScales(dl, outputChannelTypeId);
                Func<string, int?> scaleId = name => name == null ? (int?)null : scales[name].ScaleId;

                // The plan row goes in first because every point row refers to its id. An unknown
                // TEST_PLAN_TYPE_NAME makes the scalar subquery return no row, so the type id is
                // stored as null.
                int planId = dl.InsertRecord(@"insert into TEST_PLAN(TEST_PLAN_NAME, OUTPUT_CHANNEL_TYPE_ID, TEST_PLAN_TYPE_ID)
                                               values(@0, @1, (select TEST_PLAN_TYPE_ID from SETUP_TEST_PLAN_TYPE where TEST_PLAN_TYPE_NAME = @2))",
                                             root.GetAttribute("TEST_PLAN_NAME"), outputChannelTypeId, root.GetAttribute("TEST_PLAN_TYPE_NAME"));

                // Point types and power supplies are looked up by name inside the insert itself.
                // The DMM setup and read texts are turned into ids first and added to DMM_COMMAND
                // when new. The arguments must stay in step with @0 to @25.
                foreach (ScaleTestPoint p in ScaleTestPoint.ParsePoints(root.SelectNodes("./SCALE_TEST_POINT")))
                {
                    dl.InsertRecord(@"insert into SCALE_TEST_POINT(TEST_PLAN_ID, OUTPUT_CHANNEL_SCALE_ID, SCALE_TEST_POINT_TYPE_ID, SCALE_TEST_POINT_NAME, SCALE_TEST_POINT_DESCRIPTION,
                                        ORDER_ID, LOWER_LIMIT, UPPER_LIMIT, USE_CALIBRATED_LIMITS, HVPS_PLUS, HVPS_MINUS, VF, REPEAT_COUNT, STANDARD_DEVIATION_PERCENTAGE_LIMIT,
                                        RESISTOR_ID, CTF_VOLTAGE_ON, DMM_SETUP_COMMAND_ID, DMM_READ_COMMAND_ID, EXPECTED_CALIBRATED_READING, EXPECTED_CALIBRATED_READING_TOLERANCE,
                                        INTEGRATION_TIME_ID, IS_CALIBRATION_POINT, EXTERNAL_POWER_SUPPLY_VOLTAGE_LIMIT, EXTERNAL_POWER_SUPPLY_CURRENT_LIMIT, ABSOLUTE_TEST_POINT_TOLERANCE,
                                        POWER_SUPPLY_ID)
                                      values(@0, @1, (select SCALE_TEST_POINT_TYPE_ID from SETUP_SCALE_TEST_POINT_TYPE where SCALE_TEST_POINT_TYPE_NAME = @2), @3, @4,
                                        @5, @6, @7, @8, @9, @10, @11, @12, @13, @14, @15, @16, @17, @18, @19, @20, @21, @22, @23, @24,
                                        (select POWER_SUPPLY_ID from SETUP_POWER_SUPPLY where POWER_SUPPLY_NAME = @25))",
                                    planId, scaleId(p.OutputChannelScaleName), p.ScaleTestPointTypeName, p.TestPointName, p.TestPointDescription,
                                    p.Order, p.LowerLimit, p.UpperLimit, p.UseCalibratedValue, p.HvpsPlusVoltage, p.HvpsMinusVoltage, p.VfVoltage, p.RepeatCount, p.StandardDeviationPercentageLimit,
                                    p.ResistorId, p.CtfVoltageOn, GetDmmCommandId(dl, p.DemmSetupCommandsFlat), GetDmmCommandId(dl, p.DmmReadCommand), p.ExpectedValue, p.ExpectedValueTolerance,
                                    p.IntegrationTimeId, p.IsCalibrationPoint, p.ExternalPowerSupplyVoltageLimit, p.ExternalPowerSupplyCurrentLimt, p.AbsoluteTolerance,
                                    p.PowerSupplyModel);
                }

                // A ramp names three scales, the scale under test and the voltage and current
                // scales, and each name is turned into an id, or into null when the name is null.
                foreach (TestRamp r in TestRamp.ParsePoints(root.SelectNodes("./TEST_RAMP")))
                {
                    dl.InsertRecord(@"insert into TEST_RAMP(TEST_PLAN_ID, TEST_RAMP_NAME, SCALE_UNDER_TEST, ORDER_ID, RESISTOR_ID, MULTIMETER_LOW_AMP_SCALE, RAMP_VOLTAGE_SCALE,
                                        RAMP_CURRENT_SCALE, RAMP_START_VOLTAGE, RAMP_END_VOLTAGE, RAMP_POINTS, INTEGRATION_TIME_ID)
                                      values(@0, @1, @2, @3, @4, @5, @6, @7, @8, @9, @10, @11)",
                                    planId, r.Name, scaleId(r.ScaleUnderTestName), r.OrderId, r.ResistorId, r.UseMeterLowAmpScale, scaleId(r.VoltageScaleName),
                                    scaleId(r.CurrentScaleName), r.StartVoltage, r.EndVoltage, r.NumberOfPoints, r.IntegrationTime);
                }

                // Both scale types are matched by name in SETUP_OUTPUT_CHANNEL_SCALE_TYPE; a name
                // with no match stores null.
                foreach (ManualTestPoint m in ManualTestPoint.ParsePoints(root.SelectNodes("./MANUAL_TEST_POINT")))
                {
                    dl.InsertRecord(@"insert into MANUAL_TEST_POINT(TEST_PLAN_ID, MANUAL_TEST_POINT_NAME, MANUAL_TEST_POINT_DESCRIPTION, USER_PROMPT, RESISTOR_ID,
                                        TEST_POINT_SCALE_TYPE, TEST_POINT_SCALE_TYPE_2, LOWER_LIMIT, UPPER_LIMIT, LOWER_LIMIT_2, UPPER_LIMIT_2, ORDER_ID, RESULT_COUNT)
                                      values(@0, @1, @2, @3, @4,
                                        (select OUTPUT_CHANNEL_SCALE_TYPE_ID from SETUP_OUTPUT_CHANNEL_SCALE_TYPE where OUTPUT_CHANNEL_SCALE_TYPE_NAME = @5),
                                        (select OUTPUT_CHANNEL_SCALE_TYPE_ID from SETUP_OUTPUT_CHANNEL_SCALE_TYPE where OUTPUT_CHANNEL_SCALE_TYPE_NAME = @6),
                                        @7, @8, @9, @10, @11, @12)",
                                    planId, m.Name, m.Description, m.UserPrompt, m.ResistorId, m.ScaleTypeName, m.ScaleTypeName2,
                                    m.LowerLimit, m.UpperLimit, m.LowerLimit2, m.UpperLimit2, m.OrderId, m.ResultCount);
                }
                // Reached only after every insert has succeeded.
                return planId;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file, bad XML, an unknown scale name or a
                // database error, is shown to the user and reported to the caller as null.
                MessageBox.Show("Error loading from XML:\n" + ex.ToString(), "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// The id of the DMM_COMMAND row with this text, added when there is none.
        /// </summary>
        private static int? GetDmmCommandId(BaseDb dl, string text)
        {
            // A null or empty command text stores null in the point's command column.
            if (string.IsNullOrEmpty(text))
                return null;
            DataStore ds = new DataStore(dl, "select DMM_COMMAND_ID from DMM_COMMAND where DMM_COMMAND_TEXT = @0");
            // An existing text reuses its id, so a repeated command shares one row; when there is
            // more than one match, the first row's id is used.
            if (ds.Retrieve(text) > 0)
                return ds.GetInt("DMM_COMMAND_ID", 0);
            // Returns the id of the row just added.
            return dl.InsertRecord("insert into DMM_COMMAND(DMM_COMMAND_TEXT) values(@0)", text);
        }
    }
}
