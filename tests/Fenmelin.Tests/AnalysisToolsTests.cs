/*
 * Checks the analysis tools end to end against a synthetic one-diode module curve. DiodeCurve
 * supplies the points to the firmware fit, the regression run, the sandbox and StoreRecipeRun.
 * StoreRecipeRun writes the chain of rows a chamber run leaves, from RECIPE down to the measured
 * points and their analysis, and returns the IV_RESULT_ID. ModCalReporter and RecipeExplorer then
 * read that result through their forms, driven by WindowDriver. Tests that write to the shared
 * database give their DUT or recipe a name with six hex digits of a new Guid, so rows left by
 * earlier runs are not picked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin.Algorithms.FirmwareFitting;
using Fenmelin.Database;
using SolreNix.SystemB.Communication.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Fenmelin.Modcal_Reporter;
using Fenmelin.UI;
using SolreNix.SystemB;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The analysis tools: the firmware fit of the curve-fitting sandbox, ModCalReporter,
    /// RecipeExplorer, the regression run and the dark IV plug-in.
    /// </summary>
    public class AnalysisToolsTests
    {
        /// <summary>A 60-cell one-diode module: Isc 9 A, Voc 37.5 V, shunt 300 ohm.</summary>
        internal static List<MeasurementPoint> DiodeCurve(int count, double maxVoltage)
        {
            // vt is the module's thermal voltage: 0.0257 V per cell times ideality 1.2 times 60
            // cells, about 1.850 V. i0 is chosen so the diode term alone cancels the 9 A at 37.5
            // V. The shunt term still takes 37.5 / 300 = 0.125 A there, so the curve crosses zero
            // a little below 37.5 V, which is why the fit test accepts Voc from 37.3 V. At 0 V
            // both terms vanish and the current is exactly 9 A.
            double vt = 0.0257 * 1.2 * 60, i0 = 9 / (Math.Exp(37.5 / vt) - 1);
            // Voltages run evenly from 0 to maxVoltage with both ends included, so 41 points up to
            // 38 V step by 0.95 V. A count of 1 divides 0 by 0 and gives a NaN voltage. Currents
            // past the zero crossing come out negative.
            return Enumerable.Range(0, count).Select(k => k * maxVoltage / (count - 1))
                .Select(v => new MeasurementPoint((float)v, (float)(9 - i0 * (Math.Exp(v / vt) - 1) - v / 300))).ToList();
        }

        internal static DataLayer Connect()
        {
            var dl = new DataLayer();
            // The assert stops the test at a failed connection rather than at its first query.
            Assert.True(dl.IntializeDatabaseConnection(SystemInitializer.GetUnifiedDatabaseConnectionString()));
            return dl;
        }

        /// <summary>
        /// Stores what a chamber's recipe run stores for one IV sweep of a DUT on channel 2: the
        /// recipe, task and their executions, the IV CURVE test execution, the result with its
        /// points, and DataAnalyzer's analysis of it. Returns the IV_RESULT_ID.
        /// </summary>
        public static int StoreRecipeRun(BaseDb dl, string recipe, string dut, bool lightsOn)
        {
            // Each insert's returned ID feeds the next insert, so the order of these statements
            // follows the references from recipe to task, executions, IV system, channel and test
            // execution.
            int recipeId = dl.InsertRecord("insert into RECIPE (RECIPE_NAME, RECIPE_VERSION, RECIPE_ARCHIVED, RECIPE_TIMESTAMP) values (@0, 1, 0, @1)", recipe, DateTime.Now);
            int taskId = dl.InsertRecord("insert into TASK (RECIPE_ID, ORDER_ID, TASK_DESCRIPTION, TASK_TIMESTAMP) values (@0, 0, @1, @2)", recipeId, "Soak", DateTime.Now);
            int recipeExecution = dl.InsertRecord("insert into RECIPE_EXECUTION (RECIPE_ID, CHAMBER_ID, RECIPE_EXECUTION_TIMESTAMP) values (@0, 1, @1)", recipeId, DateTime.Now);
            int taskExecution = dl.InsertRecord("insert into TASK_EXECUTION (RECIPE_EXECUTION_ID, TASK_ID, TASK_STATUS_ID, TASK_EXECUTION_TIMESTAMP) values (@0, @1, 3, @2)", recipeExecution, taskId, DateTime.Now);
            int system = dl.InsertRecord("insert into IV_SYSTEM (IV_SYSTEM_IP, IV_SYSTEM_TIMESTAMP) values ('127.0.0.1', @0)", DateTime.Now);
            // The channel index 2 here and the DUT location 2 below match the channel 2 passed to
            // the analysis.
            int channel = dl.InsertRecord("insert into IV_SYSTEM_CHANNEL (IV_SYSTEM_ID, CHANNEL_INDEX, IV_SYSTEM_CHANNEL_TIMESTAMP) values (@0, 2, @1)", system, DateTime.Now);
            int execution = dl.InsertRecord("insert into IV_TEST_EXECUTION (IV_TEST_EXECUTION_TIMESTAMP, IV_SYSTEM_CHANNEL_ID, TASK_EXECUTION_ID, DUT_ID, CHAMBER_DUT_LOCATION) values (@0, @1, @2, @3, 2)",
                DateTime.Now, channel, taskExecution, dut);
            // The 'IV CURVE' parameter value is what RecipeExplorer shows after the DUT name in
            // the test execution's node.
            dl.InsertRecord("insert into IV_TEST_PARAMETER (IV_TEST_EXECUTION_ID, IV_TEST_PARAMETER_VALUE, IV_TEST_PARAMETER_TIMESTAMP) values (@0, 'IV CURVE', @1)", execution, DateTime.Now);
            // The light intensity stored with the result, 1000 or 0, is the same value given to
            // the analysis below.
            int result = dl.InsertRecord("insert into IV_RESULT (IV_RESULT_TIMESTAMP, IV_TEST_EXECUTION_ID, MODULE_TEMPERATURE, CHAMBER_LIGHT_INTENSITY) values (@0, @1, 25, @2)",
                DateTime.Now, execution, lightsOn ? 1000 : 0);
            // 41 points up to 38 V take the sweep past the curve's zero crossing just below 37.5
            // V.
            List<MeasurementPoint> points = DiodeCurve(41, 38);
            foreach (MeasurementPoint point in points)
                point.Save(dl, result, false);
            // The analysis runs on the same points and IV_RESULT_ID, so the stored result has both
            // data rows and an analysis for RecipeExplorer to show.
            DataAnalyzer.PerformAnalysis(dl, lightsOn, points, result, SystemCommand.INTERVAL_IV, 2, lightsOn ? 1000 : 0, 1.6,
                new Dictionary<int, Dictionary<string, string>>(), null);
            return result;
        }

        [Fact]
        public void FirmwareFitFindsTheCurvesIscVocAndMaximumPower()
        {
            var exceptions = new List<Exception>();
            IvParameters p = IvCurveFit.Fit(DiodeCurve(41, 38), new IvFitRules(), exceptions);

            // Isc is the curve's exact value at 0 V, so it must match to two decimal places.
            Assert.Equal(9.0, p.Isc, 2);
            Assert.InRange(p.Voc, 37.3, 37.6);
            Assert.InRange(p.Pmpp, 267, 272);
            Assert.InRange(p.Vmpp, 31.5, 32.6);
        }

        [Fact]
        public void FirmwareFitFlagsACurveWithTooFewPoints()
        {
            var exceptions = new List<Exception>();
            // With 5 points the step is 9.5 V (0, 9.5, 19, 28.5 and 38), so only a handful of
            // points lie near 0 V and near the maximum power point. The fit is expected to raise
            // the two point-count flags in its Result bit mask but not the power-span flag.
            IvParameters p = IvCurveFit.Fit(DiodeCurve(5, 38), new IvFitRules(), exceptions);

            Assert.NotEqual(0, p.Result & (int)FitResult.NotEnoughMppPoints);
            Assert.NotEqual(0, p.Result & (int)FitResult.NotEnoughIscPoints);
            Assert.Equal(0, p.Result & (int)FitResult.PowerSpanNotLargeEnough);
            // Besides setting the flags, the fit adds to the exceptions list it was given.
            Assert.NotEmpty(exceptions);
        }

        [Fact]
        public void MppExplorerTracksToTheModelsMaximumPowerPoint()
        {
            // The brute-force search below evaluates the model the generator is given, with isc 2
            // A and rshunt 4000 ohm. It uses the generator's own static iSat and sf, and voc 70 as
            // the divisor of sf in the exponent.
            var generator = new Fenmelin.Algorithms.IvCurveGenerator { isc = 2, voc = 70, rshunt = 4000 };
            ZedGraph.PointPairList v, i, p;
            generator.Mppt(0.1f, out v, out i, out p);

            // x steps by 0.01 V from 0 to 69.99 V. The largest value of x times the model current
            // is the model's maximum power to within that step.
            double best = Enumerable.Range(0, 7000).Select(k => k / 100.0)
                .Max(x => x * (2 - Fenmelin.Algorithms.IvCurveGenerator.iSat * Math.Exp(x * Fenmelin.Algorithms.IvCurveGenerator.sf / 70) - x / 4000));
            // Only the tracker's last power sample is compared, and it may lie up to 3% either
            // side of that maximum.
            Assert.InRange(p[p.Count - 1].Y, best * 0.97, best * 1.03);
        }

        [Fact]
        public void FakeDataGeneratorChartsNoisyValuesOnThreeChannels()
        {
            using (var form = new Fenmelin.UI.FakeDataGenerator())
            {
                form.Show();
                // The asserted band of 220 to 260 W is centred on 240 W, which is vC 30 times IC
                // 8.
                var values = new Dictionary<string, string> { { "numPoints", "20" }, { "secondsBetween", "5" }, { "vA", "0" }, { "vB", "0" }, { "vC", "30" },
                    { "IA", "0" }, { "IB", "0" }, { "IC", "8" }, { "temp1", "25" }, { "temp2", "26" }, { "temp3", "27" }, { "stdV", "0.1" }, { "stdI", "0.01" } };
                foreach (var value in values)
                    WindowDriver.Find<System.Windows.Forms.TextBox>(form, value.Key).Text = value.Value;
                WindowDriver.Click(form, "Generate");

                var channels = WindowDriver.All<Fenmelin.UI.IvChannelControl>(form).ToList();
                Assert.Equal(3, channels.Count);
                foreach (var channel in channels)
                {
                    // Each channel control's graph must hold a curve labelled P with one point per
                    // generated sample, 20 here.
                    ZedGraph.IPointList power = channel.Graph.GraphPane.CurveList["P"].Points;
                    Assert.Equal(20, power.Count);
                    Assert.InRange(power[19].Y, 220, 260);
                }
            }
        }

        [Fact]
        public void ModCalReporterWritesTheReportOfAStoredIvResult()
        {
            DataLayer dl = Connect();
            // The six hex digits of a new Guid make the DUT name new on every run, and so also the
            // module type names built from it.
            string dut = "MODCAL-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int result = StoreRecipeRun(dl, "ModCal " + dut, dut, true);
            using (var types = new EditModuleTypes(dl))
            {
                var table = WindowDriver.Find<DataWindow>(types, "dwTable");
                // Two module types are added through the editor grid, a DUT type and a REF type,
                // both named after the DUT. Each array fills grid columns 1 to 6 in order.
                foreach (var row in new[] { new object[] { dut + " DUT", "0.0005", "-0.003", "-0.004", "1", "0" }, new object[] { dut + " REF", "0.0005", "-0.003", "-0.004", "0", "1" } })
                {
                    int r = table.Insert();
                    for (int c = 0; c < row.Length; c++)
                        table[c + 1, r].Value = row[c];
                }
                // Save writes the inserted rows, which the report form later selects by name in
                // its module type combo boxes.
                table.Save();
            }
            using (var mismatches = new EditSpectralMismatchTypes(dl))
            {
                var table = WindowDriver.Find<DataWindow>(mismatches, "dwTable");
                int r = table.Insert();
                // The spectral mismatch type takes the DUT's own name, which the report form
                // selects below.
                table[1, r].Value = dut;
                table[2, r].Value = "1.0";
                table.Save();
            }
            // The REF type's ID is read back by name, since the grid does not hand it out.
            var type = new DataStore(dl, "select MODULE_TYPE_ID from MODULE_TYPE where MODULE_TYPE_NAME = @0");
            type.Retrieve(dut + " REF");
            int referenceType = type.GetInt("MODULE_TYPE_ID", 0, -1);
            // The reference data points at the same IV result with a calibrated Isc of 9 A and is
            // dated a day before now, so the stored curve serves as its own reference. The
            // report's Isc is therefore expected to read 9.0 followed by two more digits.
            dl.InsertRecord("insert into MOD_CAL_REFERENCE_DATA (MODULE_TYPE_ID, REFERENCE_DATA_TIMESTAMP, IV_RESULT_ID, CALIBRATED_ISC) values (@0, @1, @2, 9)",
                referenceType, DateTime.Now.AddDays(-1), result);
            // The template is copied, overwriting any earlier copy, into the same ModCal folder
            // where the report file is looked for afterwards.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fenmelin ModCal Template.rtf"), @"C:\Fenmelin\ModCal\Fenmelin ModCal Template.rtf", true);

            using (var form = new ModCalReporter())
            {
                form.Show();
                WindowDriver.Find<ComboBox>(form, "DUTID").Text = dut;
                WindowDriver.Click(form, "GO");
                WindowDriver.Find<ListView>(form, "listViewIvResults").Items[0].Selected = true;
                WindowDriver.Find<ComboBox>(form, "comboBoxModType").SelectedItem = dut + " DUT";
                WindowDriver.Find<ComboBox>(form, "comboBoxRefModType").SelectedItem = dut + " REF";
                WindowDriver.Find<ComboBox>(form, "comboBoxRefChannel").SelectedIndex = 0;
                WindowDriver.Find<ComboBox>(form, "comboBoxSpectral").SelectedItem = dut;
                // The list view's double-click handler is private, so it is called through
                // reflection with a null sender and null arguments.
                form.GetType().GetMethod("listViewIvResults_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
                // The answer for the ModCalReportInfo dialog is registered before the click that
                // opens it, so the handler is in place when the dialog appears.
                WindowDriver.Answer<ModCalReportInfo>(info =>
                {
                    info.textBoxModuleSN.Text = "SN-42";
                    info.textBoxCalReportNumber.Text = "R-7";
                    WindowDriver.Click(info, "DONE");
                });
                WindowDriver.Click(form, "Report Information");
                WindowDriver.Click(form, "Create Basic Report");
            }

            // The report file is named from the DUT and the IV_RESULT_ID. It is deleted before the
            // asserts run, so a failing assert leaves no file behind.
            string file = @"C:\Fenmelin\ModCal\" + dut + "_ID" + result + ".rtf";
            string report = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("Module serial number: SN-42", report);
            Assert.Contains("Calibration report: R-7", report);
            Assert.Matches(@"Isc: 9\.0\d\d A", report);
            // Pmax must read 260 to 279 W with three decimals, a range that holds the curve's
            // maximum of about 270 W.
            Assert.Matches(@"Pmax: 2[67]\d\.\d{3} W", report);
        }

        [Fact]
        public void RecipeExplorerShowsTheIvResultOfARecipeRun()
        {
            DataLayer dl = Connect();
            string recipe = "Explorer " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // A second run under the fixed name Explorer default puts at least one other recipe in
            // the tree, so the lookup by name below has to pick the right one.
            StoreRecipeRun(dl, "Explorer default", "DUT-0", true);
            StoreRecipeRun(dl, recipe, "DUT-E1", true);

            using (var explorer = new RecipeExplorer(dl))
            {
                explorer.Show();
                TreeView tree = WindowDriver.Find<TreeView>(explorer, "treeViewIVResults");
                // Recipe nodes read "Recipe Name:", then the name, then "- Vers. 1", the version
                // StoreRecipeRun writes. Single throws if the text matches no node or several.
                TreeNode execution = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Recipe Name: " + recipe + " - Vers. 1").Nodes[0];
                execution.Expand();
                // Below the recipe execution the tree holds the task execution and then the test
                // execution, whose text joins the DUT and the IV CURVE parameter stored for it.
                TreeNode testExecution = execution.Nodes[0].Nodes[0];
                Assert.Equal("DUT-E1: IV CURVE", testExecution.Text);
                // Selecting the result node under the test execution brings up its report control,
                // which the asserts below inspect.
                tree.SelectedNode = testExecution.Nodes[0];

                IvReportControl report = WindowDriver.All<IvReportControl>(explorer).Single();
                // The 41 rows are the 41 points StoreRecipeRun saved.
                Assert.Equal(41, report.dwData.RowCount);
                Assert.Contains(report.dwAnalysis.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[0].Value == "PMax");
                // The explorer's DataTab must be the very grid object shown as the report's
                // dwData.
                Assert.Same(report.dwData, explorer.DataTab);
            }
        }

        [Fact]
        public void RegressionRunReportsEachParameterAndCountsTheFailures()
        {
            var xml = new System.Text.StringBuilder("<curves><curve name=\"Mono60\"><parameters>");
            // Voc is given as 30 V although the curve crosses zero just below 37.5 V, so that
            // parameter must fail, while Isc, exactly 9 A at 0 V, passes.
            foreach (var expected in new Dictionary<string, double> { { "Isc", 9 }, { "Voc", 30 }, { "Pmpp", 269.86 }, { "Vmpp", 32.07 }, { "Impp", 8.41 }, { "Rsc", 300 }, { "Roc", 0.2 } })
                xml.AppendFormat("<parameter name=\"{0}\" value=\"{1}\"/>", expected.Key, expected.Value);
            xml.Append("</parameters><points>");
            // 81 points from 0 to 38 V give a step of 0.475 V.
            foreach (MeasurementPoint point in DiodeCurve(81, 38))
                xml.AppendFormat("<point v=\"{0}\" i=\"{1}\"/>", point.Voltage, point.Current);
            // The file is written to the working directory, and its name is passed to Main as the
            // only argument.
            File.WriteAllText("regression.xml", xml.Append("</points></curve></curves>").ToString());
            // The old report is deleted first, so the lines read below come from this run.
            File.Delete(Fenmelin.IvCurveTestCase.filepath);

            int failures = Fenmelin.IvCurveTestCase.Main(new[] { "regression.xml" });

            string[] report = File.ReadAllLines(Fenmelin.IvCurveTestCase.filepath);
            Assert.Equal("Mono60", report[0]);
            // An Isc line reads the name, the expected value 9, a measured value starting 8.99 or
            // 9.00, one further field and pass.
            Assert.Matches("^Isc,9,(8\\.99|9\\.00)[^,]*,[^,]*,pass$", report.Single(l => l.StartsWith("Isc,")));
            Assert.EndsWith(",fail", report.Single(l => l.StartsWith("Voc,")));
            // Main's return value must equal the number of report lines that end in fail.
            Assert.Equal(report.Count(l => l.EndsWith(",fail")), failures);
        }

        [Fact]
        public void DarkIvResultIsAnalysedByTheDarkIvPlugIn()
        {
            // The plug-in DLL is copied into the Analysis folder before the run, overwriting any
            // earlier copy.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DarkIvAnalysis.dll"), @"c:\Fenmelin\Analysis\DarkIvAnalysis.dll", true);
            string dut = "DARK-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // One timed task of 4 seconds runs with the lights off. Its IV profile ramps channel 2
            // from 0 to 38 V in 100 points, with 2 seconds between sweeps.
            var task = new Task { Description = "Dark", AreLightsOn = false, TaskRunMode = Mode.TIMED, TaskRunTime = TimeSpan.FromSeconds(4), LightProfile = new LightingProfile("Lights Off") };
            task.AddProfile(new IVProfile
            {
                Channel = 2, IvMode = "VOLTAGERAMP", IvAnalysis = "VOLTAGERAMP", StartVoltage = 0, EndVoltage = 38, NumberOfPoints = 100,
                TimeBetween = TimeSpan.FromSeconds(2), CurrentLimitSinking = 10, CurrentLimitSourcing = 10, ModuleArea = 1
            });
            // Rows are ordered by analysis and then by parameter name, so each analysis lists
            // Temperature before WorkFlowID. Rows 0 and 1 then belong to the first analysis,
            // provided it stores just these two parameters.
            var analysis = new DataStore(Connect(), @"select r.IV_RESULT_ID, r.MODULE_TEMPERATURE, s.PARAMETER_NAME, p.IV_ANALYSIS_PARAMETER_FIT_VALUE from IV_ANALYSIS a
                join IV_RESULT r on r.IV_RESULT_ID = a.IV_RESULT_ID join IV_TEST_EXECUTION e on e.IV_TEST_EXECUTION_ID = r.IV_TEST_EXECUTION_ID
                join IV_ANALYSIS_PARAMETER p on p.IV_ANALYSIS_ID = a.IV_ANALYSIS_ID join SETUP_PARAMETER s on s.PARAMETER_ID = p.PARAMETER_ID
                where e.DUT_ID = @0 and a.IV_ANALYSIS_TYPE = 'DotNET DarkIV' order by a.IV_ANALYSIS_ID, s.PARAMETER_NAME");
            // channel 2's sub id (USE_SUB_ID), whose workflow the plug-in looks up where Populate SubIDs finds the sub ids
            ChamberRunTests.OnStandaloneChamber("Dark " + dut, task, page =>
            {
                page.TabChamber.UseSubId = true;
                page.TabChamber.ApplicationCofiguration.DutIdPopulationConnectionString = SystemInitializer.GetUnifiedDatabaseConnectionString();
                page.TabChamber.DutIdChanged(2, dut);
                page.TabChamber.RunRecipe("Dark " + dut);
                // Retrieve returns the row count, so the condition becomes true once at least two
                // parameter rows exist. Until is given 30 as its limit.
                Assert.True(ChamberRunTests.Until(() => analysis.Retrieve(dut) >= 2, 30));
            });
            Assert.Equal("Temperature", analysis.GetString("PARAMETER_NAME", 0));
            // The fitted Temperature must equal the result's MODULE_TEMPERATURE to six decimal
            // places.
            Assert.Equal(analysis.GetDouble("MODULE_TEMPERATURE", 0, 0), analysis.GetDouble("IV_ANALYSIS_PARAMETER_FIT_VALUE", 0, 0), 6);
            Assert.Equal("WorkFlowID", analysis.GetString("PARAMETER_NAME", 1));
            // The WorkFlowID parameter must hold the IV_RESULT_ID of the analysed result.
            Assert.Equal(analysis.GetInt("IV_RESULT_ID", 1, 0), analysis.GetDouble("IV_ANALYSIS_PARAMETER_FIT_VALUE", 1, 0));
        }

        [Fact]
        public void SandboxGetsTheStoredCurvesFromTheDatabase()
        {
            DataLayer dl = Connect();
            // The result row has only a timestamp, and its three points go straight into IV_DATA
            // rather than through MeasurementPoint.Save.
            int result = dl.InsertRecord("insert into IV_RESULT (IV_RESULT_TIMESTAMP) values (@0)", DateTime.Now);
            // Three points from 0 to 30 V lie at 0, 15 and 30 V.
            foreach (MeasurementPoint point in DiodeCurve(3, 30))
                dl.Execute("insert into IV_DATA (IV_RESULT_ID, I, V, IV_DATA_TIMESTAMP) values (@0, @1, @2, @3)", result, point.Current, point.Voltage, DateTime.Now);

            // GetCurves returns the curves keyed by IV_RESULT_ID.
            List<MeasurementPoint> curve = TorvizoGrabber.GetCurves()[result];

            // The voltages are sorted before comparing, since the order in which the points come
            // back is not asserted.
            Assert.Equal(new[] { 0f, 15f, 30f }, curve.Select(s => s.Voltage).OrderBy(v => v));
        }
    }
}
