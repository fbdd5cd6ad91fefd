/*
 * Runs recipes end to end through the chamber program: each test saves a recipe to the shared
 * database from Db(), writes a systems file that points a chamber at the local machine, opens
 * MainForm, starts the recipe from the chamber tab or its buttons, then polls the database until
 * the task executions, IV results or analyses it expects are recorded. Until is the common wait;
 * it pumps Windows Forms messages so the chamber's timers and UI handlers keep running on the test
 * thread. OnStandaloneChamber wraps setup and teardown for the virtual-PLC IV chamber tests, while
 * the last test writes its own systems file and downloads the recipe to a PLC. Unique names keep
 * each test's rows apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Fenmelin.Algorithms.FirmwareFitting;
using Fenmelin.Database;
using Fenmelin.Modcal_Reporter;
using Fenmelin.UI;
using Xunit;
using static Fenmelin.Tests.MainProgramTests;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>Recipe runs in the chamber program: a standalone IV chamber, and LS1 on the OPC stand-in.</summary>
    public class ChamberRunTests
    {
        /// <summary>Pumps the window's messages until found holds, at most the given seconds.</summary>
        internal static bool Until(Func<bool> found, int seconds)
        {
            // The condition is checked before each pump, so one that already holds returns at
            // once; with 100 ms sleeps, a 10 s wait polls about 100 times.
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                if (found()) return true;
                // The forms live on this thread, so without pumping, the handlers that update
                // labels and store results would never run while the test waits.
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            // One last check after the deadline, so a condition made true by the final pump still
            // counts.
            return found();
        }

        /// <summary>
        /// Saves a recipe of the task under the name and hands use the tab of the shipped standalone
        /// IV tester IV1 under that name on the tests' IV tester stand-in, once the chamber is
        /// connected to it.
        /// </summary>
        internal static void OnStandaloneChamber(string name, Task task, Action<SystemsTabPage> use)
        {
            // The recipe is saved before MainForm opens, so the chamber can find it by name.
            var recipe = new Recipe(name);
            recipe.AddTask(task);
            recipe.Save(Db());
            string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "systems.xml"));
            // The non-greedy, Singleline match keeps only the IV1 block up to its first closing
            // tag; it is renamed to the recipe name and its tester address is redirected to the
            // local host.
            File.WriteAllText(SystemInitializer.DefaultSystemsFilePath, "<systems>" + Regex.Match(shipped, "<system name=\"IV1\".*?</system>", RegexOptions.Singleline).Value
                .Replace("\"IV1\"", "\"" + name + "\"").Replace("127.0.0.2", "127.0.0.1") + "</systems>");
            try
            {
                // The finally below deletes the systems file even when an assertion fails, so
                // later tests do not load this chamber.
                using (var main = new MainForm())
                {
                    main.Show();
                    Application.DoEvents();
                    var page = (SystemsTabPage)All<SystemsTabControl>(main).Single().TabPages[0];
                    // The steps passed in as use rely on the virtual PLC, whose IDLE state ends
                    // each run.
                    Assert.Equal(PlcType.Virtual, page.TabChamber.PlcType);
                    // The null check comes first because the tester object may not exist yet; the
                    // connection gets up to 20 s.
                    Assert.True(Until(() => page.TabChamber.SolrizoIv != null && page.TabChamber.SolrizoIv.IsConnected(), 20));
                    use(page);
                    main.Close();
                }
            }
            finally { File.Delete(SystemInitializer.DefaultSystemsFilePath); }
        }

        [Fact]
        public void VoltageRampTaskOnAStandaloneIvChamberStoresItsIntervalSweepsTheirAnalysisAndTheReferenceCellsIntensity()
        {
            BaseDb dl = Db();
            string name = Unique("Ramp");
            // Sweeps channel 2 from 0 to 51 V in 52 points, which gives 1 V steps, with 2 s
            // between steps.
            var ramp = new IVProfile
            {
                Channel = 2, IvMode = "VOLTAGERAMP", IvAnalysis = "VOLTAGERAMP", StartVoltage = 0, EndVoltage = 51, NumberOfPoints = 52,
                TimeBetween = TimeSpan.FromSeconds(2), CurrentLimitSinking = 10, CurrentLimitSourcing = 10, ModuleArea = 1
            };
            var task = new Task { Description = "Ramp", TaskRunMode = Mode.TIMED, TaskRunTime = TimeSpan.FromSeconds(8), LightProfile = new LightingProfile("Lights Off") };
            task.AddProfile(ramp);
            OnStandaloneChamber(name, task, page =>
            {
                // as the tab's "Light Int." shows it, once a heartbeat has brought the reference cell readings
                Assert.True(Until(() => page.TabChamber.GetIntensity() > 0, 10));
                // Started only after the intensity reads above zero, so the stored result carries
                // the reference cell intensity.
                page.TabChamber.RunRecipe(name);
                // The joins go from analysis to result, test execution, task execution, task and
                // recipe, so only rows for this recipe are returned.
                var analyses = new DataStore(dl, @"select a.ISC, a.VOC, r.IV_RESULT_ID, r.CHAMBER_LIGHT_INTENSITY from IV_ANALYSIS a join IV_RESULT r on r.IV_RESULT_ID = a.IV_RESULT_ID
                    join IV_TEST_EXECUTION t on t.IV_TEST_EXECUTION_ID = r.IV_TEST_EXECUTION_ID join TASK_EXECUTION e on e.TASK_EXECUTION_ID = t.TASK_EXECUTION_ID
                    join TASK k on k.TASK_ID = e.TASK_ID join RECIPE c on c.RECIPE_ID = k.RECIPE_ID where c.RECIPE_NAME = @0");
                // Retrieve returns the row count, so this waits up to 30 s for the first analysis.
                Assert.True(Until(() => analyses.Retrieve(name) > 0, 30));
                Assert.InRange(analyses.GetDouble("VOC", 0, 0), 35, 40);
                // the reference cell readings of the heartbeats through IV1's referenceCellCalibration
                Assert.InRange(analyses.GetDouble("CHAMBER_LIGHT_INTENSITY", 0, 0), 990, 1010);
                // ModCal's measured Voc, the firmware fit of the stored sweep past Voc, agrees with the analysis
                double fitVoc = IvCurveFit.Fit(IvCurveGrabber.GetIvPoints(dl, analyses.GetInt("IV_RESULT_ID", 0, 0)), new IvFitRules(), new List<Exception>()).Voc;
                // Allows 1 % either way; for example, a stored Voc of 37.0 accepts a fitted value
                // from 36.63 to 37.37.
                Assert.InRange(fitVoc, analyses.GetDouble("VOC", 0, 0) * 0.99, analyses.GetDouble("VOC", 0, 0) * 1.01);
            });
        }

        [Fact]
        public void LoopCountOfTwoRunsTheRecipeTwiceOnAStandaloneIvChamberAndClearsTheLoopLabel()
        {
            string name = Unique("Loop");
            OnStandaloneChamber(name, new Task { Description = "Soak", TaskRunMode = Mode.TIMED, TaskRunTime = TimeSpan.FromSeconds(1), LightProfile = new LightingProfile("Lights Off") }, page =>
            {
                // Reads private fields of the tab by name, so renaming one of them makes GetField
                // return null and the test fail.
                Func<string, object> field = f => typeof(SystemsTabPage).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                // Reloads the combo box so the recipe saved just now can be selected.
                page.UpdateRecipeList();
                ((ComboBox)field("_comboBoxSelectedRecipe")).SelectedItem = name;
                var label = (Label)field("_labelCurrentRecipeLoopNumber");
                // Play opens a modal prompt, so its answer has to be registered first; it enters 2
                // into the text box found by "1".
                Answer<UserPrompt>(prompt => { Find<TextBox>(prompt, "1").Text = "2"; Click(prompt, "OK"); });
                ((Button)field("_buttonPlay")).PerformClick();
                // The label is already set when PerformClick returns, before any run has ended.
                Assert.Equal("Loop 1 of 2", label.Text);
                // each run's end (the virtual PLC's IDLE after it) starts the next loop, and the last clears the label
                Assert.True(Until(() => label.Text == "Loop 2 of 2", 30));
                Assert.True(Until(() => label.Text == "", 30));
                var runs = new DataStore(Db(), @"select s.TASK_STATUS_NAME from TASK_EXECUTION e join TASK t on t.TASK_ID = e.TASK_ID join RECIPE r on r.RECIPE_ID = t.RECIPE_ID
                    join SETUP_TASK_STATUS s on s.TASK_STATUS_ID = e.TASK_STATUS_ID where r.RECIPE_NAME = @0");
                // One task execution row for each loop.
                Assert.Equal(2, runs.Retrieve(name));
                Assert.Equal(new[] { "ENDED", "ENDED" }, new[] { runs.GetString("TASK_STATUS_NAME", 0), runs.GetString("TASK_STATUS_NAME", 1) });
            });
        }

        [Fact]
        public void IvSweepDebugOptionKeepsTheMainWindowAnsweringSoATrackingRunStoresItsResults()
        {
            string name = Unique("Debug");
            var task = new Task { Description = "Track", TaskRunMode = Mode.TIMED, TaskRunTime = TimeSpan.FromSeconds(20), LightProfile = new LightingProfile("Lights Off") };
            // Six channels track the maximum power point once a second and sweep every 5 s.
            for (int channel = 1; channel <= 6; channel++)
                task.AddProfile(new IVProfile
                {
                    Channel = channel, IvMode = "MPPT", IvAnalysis = "LIGHTIV", StartVoltage = 0, EndVoltage = 51, NumberOfPoints = 52, TimeBetween = TimeSpan.FromSeconds(1),
                    IvSweepInterval = TimeSpan.FromSeconds(5), CurrentLimitSinking = 10, CurrentLimitSourcing = 10, ModuleArea = 1
                });
            // Set before MainForm opens so the debug window is created; the finally turns it off
            // again for the other tests.
            SystemInitializer.SetConfigurationString("ENABLE_IV_SWEEP_DEBUG", "true");
            try
            {
                OnStandaloneChamber(name, task, page =>
                {
                    Assert.True(Until(() => Application.OpenForms.OfType<IvDebugWindow>().Any(), 10));
                    page.TabChamber.RunRecipe(name);
                    var results = new DataStore(Db(), @"select r.IV_RESULT_ID from IV_RESULT r join IV_TEST_EXECUTION t on t.IV_TEST_EXECUTION_ID = r.IV_TEST_EXECUTION_ID
                        join TASK_EXECUTION e on e.TASK_EXECUTION_ID = t.TASK_EXECUTION_ID join TASK k on k.TASK_ID = e.TASK_ID join RECIPE c on c.RECIPE_ID = k.RECIPE_ID where c.RECIPE_NAME = @0");
                    // Waits for the run to start and then up to 40 s for a 20 s task to finish.
                    Assert.True(Until(page.TabChamber.isRecipeRunning, 10));
                    Assert.True(Until(() => !page.TabChamber.isRecipeRunning(), 40));
                    // a tracking point a second and a sweep each 5 s on six channels, each stored
                    // once the tab has drawn it: about 7 a second while the window answers
                    Assert.InRange(results.Retrieve(name), 100, 200);
                    // Closed here so the debug windows do not outlive the test.
                    foreach (IvDebugWindow window in Application.OpenForms.OfType<IvDebugWindow>().ToList()) window.Close();
                });
            }
            finally { SystemInitializer.SetConfigurationString("ENABLE_IV_SWEEP_DEBUG", "false"); }
        }

        [Fact]
        public void StopOnAStandaloneIvChamberEndsTheTaskAbortedAndTheLoopAndTheNextPlayRuns()
        {
            string name = Unique("Stop");
            OnStandaloneChamber(name, new Task { Description = "Soak", TaskRunMode = Mode.TIMED, TaskRunTime = TimeSpan.FromSeconds(60), LightProfile = new LightingProfile("Lights Off") }, page =>
            {
                Func<string, object> field = f => typeof(SystemsTabPage).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                page.UpdateRecipeList();
                ((ComboBox)field("_comboBoxSelectedRecipe")).SelectedItem = name;
                var label = (Label)field("_labelCurrentRecipeLoopNumber");
                // Ordered by execution ID, so index 0 is the first run and index 1 the second.
                var runs = new DataStore(Db(), @"select s.TASK_STATUS_NAME from TASK_EXECUTION e join TASK t on t.TASK_ID = e.TASK_ID join RECIPE r on r.RECIPE_ID = t.RECIPE_ID
                    join SETUP_TASK_STATUS s on s.TASK_STATUS_ID = e.TASK_STATUS_ID where r.RECIPE_NAME = @0 order by e.TASK_EXECUTION_ID");
                Answer<UserPrompt>(prompt => { Find<TextBox>(prompt, "1").Text = "2"; Click(prompt, "OK"); });
                ((Button)field("_buttonPlay")).PerformClick();
                // Waits for the first run's row to reach RUNNING before Stop is clicked.
                Assert.True(Until(() => runs.Retrieve(name) == 1 && runs.GetString("TASK_STATUS_NAME", 0) == "RUNNING", 20));
                ((Button)field("_buttonStop")).PerformClick();
                // the stopped task's row ends ABORTED, and the loop ends without a second run
                Assert.True(Until(() => label.Text == "", 20));
                // Exactly one row shows that Stop ended the loop before a second run began.
                Assert.Equal(1, runs.Retrieve(name));
                Assert.Equal("ABORTED", runs.GetString("TASK_STATUS_NAME", 0));

                // Accepts the prompt's default loop count.
                Answer<UserPrompt>(prompt => Click(prompt, "OK"));
                ((Button)field("_buttonPlay")).PerformClick();
                Assert.True(Until(() => runs.Retrieve(name) == 2 && runs.GetString("TASK_STATUS_NAME", 1) == "RUNNING", 20));
                ((Button)field("_buttonStop")).PerformClick();
                // Stopping again and waiting leaves the chamber idle before the form closes.
                Assert.True(Until(() => !page.TabChamber.isRecipeRunning(), 20));
            });
        }

        [Fact]
        public void RecipeDownloadedToAnAllenBradleyChamberRunsItsTasksInTurnAndIsRecordedUntilItEnds()
        {
            BaseDb dl = Db();
            string name = Unique("Steps");
            // Two timed 3 s tasks, each holding 50 with a tolerance of 3.
            var recipe = new Recipe(name);
            foreach (string step in new[] { "Warm", "Soak" })
                recipe.AddTask(new Task
                {
                    Description = step, TaskRunMode = Mode.TIMED, TaskRunTime = TimeSpan.FromSeconds(3), LightProfile = new LightingProfile("Lights Off"),
                    TempProfile = new TemperatureProfile("Hold") { Setpoint = 50, SetpointTolerance = 3 }
                });
            recipe.Save(dl);
            // Loaded back from the database to get the task IDs it assigned.
            var saved = new Recipe(name);
            saved.LoadRecipe(dl);
            int[] taskIds = saved.GetTasks().Select(t => t.TaskId).ToArray();

            // The archetype and model numbers are used as they stand; the PLC and the IV system
            // both point at the local host.
            File.WriteAllText(SystemInitializer.DefaultSystemsFilePath, "<systems><system name=\"" + name + "\" enabled=\"true\" chamberArchetype=\"1049\" opcTopicName=\""
                + name + "\" plcIpAddress=\"127.0.0.1\"><ivSystem model=\"101\" ipAddress=\"127.0.0.1\"/></system></systems>");
            try
            {
                using (var main = new MainForm())
                {
                    main.Show();
                    Application.DoEvents();
                    Chamber chamber = ((SystemsTabPage)All<SystemsTabControl>(main).Single().TabPages[0]).TabChamber;
                    // Ten recipe names with this recipe at index 1 and the others empty.
                    chamber.SetSystemRecipeNames(new[] { "", name }.Concat(Enumerable.Repeat("", 8)));
                    using (var download = new RecipeDownloadForm(chamber))
                    {
                        download.Show();
                        // Index 0 selects the only recipe the combo box lists.
                        Find<ComboBox>(download, "comboBoxRecipes").SelectedIndex = 0;
                        Click(download, "Download to PLC");
                    }
                    // the chamber's next PLC pass downloads the recipe the PLC asks for, and shows its first task
                    Assert.True(Until(() => chamber.GetAbPlc().GetFirstLoadedTask() == taskIds[0], 30));
                    // readTaskIds(3) returns the task count followed by the two task IDs in order.
                    Assert.Equal(new short[] { 2, (short)taskIds[0], (short)taskIds[1] }, chamber.GetAbPlc().readTaskIds(3));

                    // null runs the recipe already loaded on the PLC rather than one chosen by
                    // name.
                    chamber.RunRecipe(null);
                    Assert.True(Until(chamber.isRecipeRunning, 10));
                    Assert.True(Until(() => !chamber.isRecipeRunning(), 30));
                    var steps = new DataStore(dl, @"select e.RECIPE_EXECUTION_ID, e.TASK_ID, s.TASK_STATUS_NAME from TASK_EXECUTION e join TASK t on t.TASK_ID = e.TASK_ID
                        join RECIPE r on r.RECIPE_ID = t.RECIPE_ID join SETUP_TASK_STATUS s on s.TASK_STATUS_ID = e.TASK_STATUS_ID where r.RECIPE_NAME = @0 order by e.TASK_EXECUTION_ID");
                    Assert.Equal(2, steps.Retrieve(name));
                    Assert.Equal(taskIds, new[] { steps.GetInt("TASK_ID", 0, 0), steps.GetInt("TASK_ID", 1, 0) });
                    // Both tasks belong to a single recipe execution; the default of -1 keeps a
                    // missing value from matching.
                    Assert.Equal(steps.GetInt("RECIPE_EXECUTION_ID", 0, 0), steps.GetInt("RECIPE_EXECUTION_ID", 1, -1));
                    // each task's row ends in the state the PLC reports at the task's end
                    Assert.Equal(new[] { "ENDED", "ENDED" }, new[] { steps.GetString("TASK_STATUS_NAME", 0), steps.GetString("TASK_STATUS_NAME", 1) });

                    // played again and stopped in its first task, whose row ends in the ABORTED the PLC reports before it clears the recipe
                    chamber.RunRecipe(null);
                    // A third row shows that the second play has begun its first task.
                    Assert.True(Until(() => steps.Retrieve(name) == 3, 10));
                    chamber.StopRecipe();
                    // The row count must still be 3, which proves the second task never started.
                    Assert.True(Until(() => !chamber.isRecipeRunning() && steps.Retrieve(name) == 3 && steps.GetString("TASK_STATUS_NAME", 2) == "ABORTED", 10));
                    main.Close();
                }
            }
            finally { File.Delete(SystemInitializer.DefaultSystemsFilePath); }
        }
    }
}
