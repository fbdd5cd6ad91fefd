using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Fenmelin.Database;
using log4net;

namespace Fenmelin.Calibration
{
    public class TestRamp : ExecutableTest
    {
        public String Name;

        public String Description;

        public Int32? DatabaseId;

        public Int32? TestPlanId;

        /// <summary>
        /// Order index for the test, no gaps allowed and no adjacent test can
        /// have the same order number.
        /// </summary>
        public Int32 OrderId;

        /// <summary>
        /// The DatabaseId of the output scale under test
        /// </summary>
        public Int32 TestScaleId;

        /// <summary>
        /// The DatabaseId of the resistor being used 
        /// in measurement or feedback
        /// </summary>
        public Int32? ResistorId;

        /// <summary>
        /// On True, use the low amp sesnse scale. On false, have Labview use auto.
        /// </summary>
        public Boolean UseMeterLowAmpScale;

        /// <summary>
        /// The DatabaseId of the ramp voltage scale, named RAMP_VOLTAGE_SCALE in the db
        /// </summary>
        public Int32 VoltageScaleId;

        /// <summary>
        /// The DatabaseId of the current setting scale used in
        /// the ramp, named RAMP_CURRENT_SCALE in the db
        /// </summary>
        public Int32 CurrentScaleId;

        /// <summary>
        /// The begining of the voltage ramp, sent to the output channel
        /// in the scale units.
        /// </summary>
        public Double StartVoltage;

        /// <summary>
        /// The end of the voltage ramp.
        /// </summary>
        public Double EndVoltage;

        /// <summary>
        /// The total number of voltage points to ramp with.
        /// The core algorithims will give preference to 
        /// increments of 10%, so not necessarly = (EndVoltage - StartVoltage) / RampPoints
        /// </summary>
        public Int32 NumberOfPoints;

        /// <summary>
        /// The DatabaseId of the integration time to use.
        /// </summary>
        public Int32 IntegrationTime;


        public string[] DmmSetupCommands;
        public string DmmReadCommand;

        /// <summary>
        /// The name of the output channel scale unused for the ramp measurement process.
        /// Used in the MVC view layers for displaying user information.
        /// </summary>
        public string ScaleUnderTestName;//not in database

        /// <summary>
        /// The name of the voltage scale (of the test scale)
        /// used for the ramp measurement process. Used in MVC view layers
        /// to display user information.
        /// </summary>
        public string VoltageScaleName;//not in database

        /// <summary>
        /// The name of a current scale being used on the test scale, used
        /// as an input to the ramp. Used in MVC view layers to display information.
        /// </summary>
        public string CurrentScaleName;//not in database
       
       

        public static List<TestRamp> GetScaleTestRamps(BaseDb dl, Int32 scaleId, Int32 testPlanId)
        {
            // Rows come back sorted by ORDER_ID, so the returned list keeps the plan's execution
            // order.
            DataStore dt = new DataStore(dl, "select a.* from TEST_RAMP a where a.SCALE_UNDER_TEST = @0 and TEST_PLAN_ID = @1 order by ORDER_ID");
            Int32 rows = dt.Retrieve(scaleId, testPlanId);

            List<TestRamp> testPoints = new List<TestRamp>();

            for (int n = 0; n < rows; n++)
            {
                // Name and Description are not read here, so they stay null for ramps loaded from
                // the database.
                TestRamp tp = new TestRamp();

                tp.DatabaseId = dt.GetInt("TEST_RAMP_ID", n);
                tp.TestPlanId = testPlanId;

                // A missing column value falls back to -1, which marks the field as unset rather
                // than as a real id or voltage.
                tp.OrderId = dt.GetInt("ORDER_ID", n, -1);
                // The scale and plan ids come from the arguments, not from the row, since the
                // query already filters on both.
                tp.TestScaleId = scaleId;
                tp.ResistorId = dt.GetInt("RESISTOR_ID", n);
                tp.UseMeterLowAmpScale = dt.GetBoolean("MULTIMETER_LOW_AMP_SCALE", n, false);
                tp.VoltageScaleId = dt.GetInt("RAMP_VOLTAGE_SCALE", n, -1);
                tp.CurrentScaleId = dt.GetInt("RAMP_CURRENT_SCALE", n, -1);
                tp.StartVoltage = dt.GetDouble("RAMP_START_VOLTAGE", n, -1);
                tp.EndVoltage = dt.GetDouble("RAMP_END_VOLTAGE", n, -1);
                tp.NumberOfPoints = dt.GetInt("RAMP_POINTS", n, -1);
                tp.IntegrationTime = dt.GetInt("INTEGRATION_TIME_ID", n, -1);

                testPoints.Add(tp);
            }

            return testPoints;
        }

        /// <summary>
        /// Always false for a test ramp.
        /// </summary>
        public bool UseCtfDcDc()
        {
            return false;
        }

        public Int32? GetResistorId()
        {
            return this.ResistorId;
        }

        /// <summary>
        /// Returns null when no DMM setup commands are set, so callers can tell "unknown" apart
        /// from "not low current".
        /// </summary>
        public bool? UseFlukeLowCurrentScale()
        {
            return this.DmmSetupCommands == null ? (bool?)null :
                FlukeMultimeter.DoesCommandUseLowCurrentScale(this.DmmSetupCommands);
        }
        
        /// <summary>
        /// Get the current status of each ramp for the given serial number.
        /// </summary>
        /// <param name="dl"></param>
        /// <param name="serialNumer"></param>
        /// <returns></returns>
        public static Dictionary<int, TestPointStatus> GetRampTestStatuses(BaseDb dl, string serialNumer)
        {
            // First pass lists every ramp in the plans for this serial number's channel type, so
            // ramps with no result still show up as NoData.
            String query = @"select
	                         TEST_RAMP_ID,
	                         TEST_RAMP_NAME,
	                         OUTPUT_CHANNEL_SCALE_NAME,
                             TEST_PLAN_NAME
                          from
	                         TEST_RAMP a 
	                         inner join OUTPUT_CHANNEL_SCALE b on a.SCALE_UNDER_TEST = b.OUTPUT_CHANNEL_SCALE_ID
	                         inner join TEST_PLAN c on c.TEST_PLAN_ID = a.TEST_PLAN_ID
	                         inner join OUTPUT_CHANNEL d on d.OUTPUT_CHANNEL_TYPE_ID = c.OUTPUT_CHANNEL_TYPE_ID
                          where 
	                         d.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                        order by 
	                         b.ORDER_ID, a.ORDER_ID";

            DataStore ds = new DataStore(dl, query);
            int count = ds.Retrieve(serialNumer);
            Dictionary<int, TestPointStatus> history = new Dictionary<int, TestPointStatus>();

            for (int n = 0; n < count; n++)
            {
                int testRampId = ds.GetInt("TEST_RAMP_ID", n, -1);
                string testRampName = ds.GetString("TEST_RAMP_NAME", n);
                string scale = ds.GetString("OUTPUT_CHANNEL_SCALE_NAME", n);
                string testPlanName = ds.GetString("TEST_PLAN_NAME", n);

                // The indexer overwrites, so a ramp id that appears twice keeps only its last row.
                history[testRampId] = new TestPointStatus() { 
                    TestPointId = testRampId, 
                    TestPointName = testRampName, 
                    Scale = scale, 
                    TestStatus = TestStatus.NoData,
                    TestPlanName = testPlanName 
                    
                };
            }

            // Second pass has one row per ramp result, looking only at result index 1 and only at
            // results after the channel's latest test reset. Results from before a reset are
            // ignored. AllTests is the minimum over the joined readings, so it is 1 only when
            // every reading row passed all three checks.
            query = @"select 
                         min(c.OUTPUT_CHANNEL_SERIAL_NUMBER) as SerialNumber,
					     min(a.TEST_RAMP_RESULT_TIMESTAMP) as Time,
                         min(e.OUTPUT_CHANNEL_SCALE_NAME) as CurrentScale,
                         min(d.TEST_RAMP_NAME) as RampName, 
                         min(d.TEST_RAMP_ID) as RampId,
                         --TEST_RAMP_RESULT_INDEX,
                         min(cast(MINIMUM_TEST_PASSED as int)) as MinPassed,
                         min(cast(MAXIMUM_TEST_PASSED as int)) as MaxPassed,
                         min(cast(RESIDUAL_TEST_PASSED as int)) as ResidualPassed,
                         min(case
	                         when MINIMUM_TEST_PASSED = 1
	                              and MAXIMUM_TEST_PASSED = 1
	                              and RESIDUAL_TEST_PASSED = 1
	                         then 1
	                         else 0
                          end) as AllTests
                        from  
                         TEST_RAMP_RESULT a
                         inner join TEST_READING b on a.TEST_RAMP_RESULT_ID = b.TEST_RAMP_RESULT_ID
                         inner join OUTPUT_CHANNEL c on b.OUTPUT_CHANNEL_ID = c.OUTPUT_CHANNEL_ID 
                         inner join TEST_RAMP d on d.TEST_RAMP_ID = a.TEST_RAMP_ID
                         inner join OUTPUT_CHANNEL_SCALE e on d.SCALE_UNDER_TEST = e.OUTPUT_CHANNEL_SCALE_ID
                        where
                           1=1 
                           and TEST_RAMP_RESULT_INDEX = 1
                           and a.TEST_RAMP_RESULT_TIMESTAMP > (select coalesce(max(bbb.OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET bbb where bbb.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID)
                           and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
                           
                          group by a.TEST_RAMP_RESULT_ID";

            ds = new DataStore(dl, query);
            count = ds.Retrieve(serialNumer);

            for (int n = 0; n < count; n++)
            {
                int testRampId = ds.GetInt("RampId", n, -1);
                int allPassed  = ds.GetInt("AllTests", n, 0);
                // A missing timestamp becomes the current time, which makes that result count as
                // the newest.
                DateTime testTime = ds.GetDateTime("Time", n, DateTime.Now);

                // Results for ramps not in the first pass are dropped.
                if (history.ContainsKey(testRampId))
                {
                    // Keeps only the latest result per ramp. Query order does not matter, because
                    // each row is compared with the time stored so far.
                    if (history[testRampId].TestTime < testTime)
                    {
                        history[testRampId].TestStatus = (allPassed == 1) ?
                            TestStatus.Pass : TestStatus.Fail;
                        history[testRampId].TestTime = testTime;
                    }
                }
            }

            return history;
        }

        /// <summary>
        /// Parse a set of nodes contining test ramp parameters.
        /// </summary>
        /// <param name="points">A set of nodes. Each node should represent
        /// a complete set of parameters for a single test ramp.</param>
        public static List<TestRamp> ParsePoints(XmlNodeList points)
        {
            // Each node becomes one ramp, in document order. Unknown attributes are ignored.
            List<TestRamp> parsedPoints = new List<TestRamp>(points.Count);

            foreach (XmlNode node in points)
            {
                TestRamp tp = new TestRamp();

                // Only attributes are read, never child elements. An attribute that is missing
                // leaves its field at the default.
                foreach (XmlAttribute attr in node.Attributes)
                {
                    String attrName  = attr.LocalName;
                    Boolean attrBool = false;
                    Int32   attrInt  = 0;
                    Double  attrDoub = 0;

                    switch (attrName)
                    {
                        case "TEST_RAMP_NAME":
                            tp.Name = attr.InnerText;
                            break;
                        case "TEST_RAMP_DESCRIPTION":
                            tp.Description = attr.InnerText;
                            break;
                        case "RESISTOR_ID":
                            // A value that does not parse gives null here, while the other numeric
                            // fields fall back to 0.
                            tp.ResistorId = Int32.TryParse(attr.InnerText, out attrInt) ? (int?)attrInt : (int?)null;                           
                            break;
                        case "MULTIMETER_LOW_AMP_SCALE":
                            // Boolean.TryParse accepts only "True" or "False" in any casing. "1"
                            // or "yes" gives false.
                            tp.UseMeterLowAmpScale = Boolean.TryParse(attr.InnerText, out attrBool) ? attrBool : false;
                            break;
                        case "INTEGRATION_TIME_ID":
                            tp.IntegrationTime = Int32.TryParse(attr.InnerText, out attrInt) ? attrInt : 0;
                            break;
                        // The XML holds scale names, not ids, so the id fields stay 0 and the
                        // names fill the display fields.
                        case "SCALE_UNDER_TEST": 
                            tp.ScaleUnderTestName = attr.InnerText;                          
                            break;
                        case "RAMP_VOLTAGE_SCALE":
                            tp.VoltageScaleName = attr.InnerText;
                            break;
                        case "RAMP_CURRENT_SCALE":
                            tp.CurrentScaleName = attr.InnerText;
                            break;
                        case "RAMP_START_VOLTAGE":
                            // Numbers in the file use a decimal point whatever the machine's
                            // culture.
                            tp.StartVoltage = Double.TryParse(attr.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out attrDoub) ? attrDoub : 0;
                            break;
                        case "RAMP_END_VOLTAGE":
                            tp.EndVoltage = Double.TryParse(attr.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out attrDoub) ? attrDoub : 0;
                            break;
                        case "RAMP_POINTS":
                            tp.NumberOfPoints = Int32.TryParse(attr.InnerText, out attrInt) ? attrInt : 0;
                            break;
                        case "ORDER_ID":
                            tp.OrderId = Int32.TryParse(attr.InnerText, out attrInt) ? attrInt : 0;
                            break;
                        default:
                            break;
                    }
                }

                parsedPoints.Add(tp);
            }

            return parsedPoints;
        }

    }

}
