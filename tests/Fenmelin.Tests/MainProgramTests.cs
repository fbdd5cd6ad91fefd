/*
 * Drives the chamber program's WinForms windows in process, the way a user would, and checks what
 * they leave behind in the database, the PLC registers or a written file. Each test works on its
 * own chamber or on names made unique by Unique, so rows left by other tests or earlier runs
 * cannot match. WithForm shows a form, lets its load handlers run, hands it to the test body and
 * then closes and disposes it. Dismiss wraps any step that opens a modal message box, answering
 * the box and returning its text. Chamber1049, UpdatePass, Find, Click and All come from the
 * statically imported helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fenmelin.Custom.Bravavex;
using Fenmelin.Database;
using Fenmelin.PLC;
using Fenmelin.UI;
using Xunit;
using static Fenmelin.Tests.ChamberTests;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The chamber program's menus (recipes, logins, CSV report) and its recipe runs, against the stand-ins.</summary>
    public class MainProgramTests
    {
        /// <summary>
        /// The connection is asserted to open, so a database that cannot be reached fails here
        /// rather than later inside a form.
        /// </summary>
        internal static BaseDb Db()
        {
            var dl = new DataLayer();
            Assert.True(dl.IntializeDatabaseConnection(SystemInitializer.GetUnifiedDatabaseConnectionString()));
            return dl;
        }

        /// <summary>
        /// Appends a space and the first 8 hex digits of a new GUID, giving names such as "Editor"
        /// followed by eight hex digits, so each run's rows differ from earlier ones.
        /// </summary>
        internal static string Unique(string prefix)
        {
            return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        static void WithForm<T>(T form, Action<T> use) where T : Form
        {
            using (form)
            {
                form.Show();
                // DoEvents processes the queued show and load messages, so the controls are filled
                // before the test body touches them.
                Application.DoEvents();
                use(form);
                // A question on closing (unsaved changes) is dismissed rather than left waiting.
                if (!form.IsDisposed) Dismiss(form.Close);
            }
        }

        /// <summary>Runs act, pressing OK on the message box it shows; returns the box's text, or null when none showed.</summary>
        static string Dismiss(Action act)
        {
            string text = null;
            // A WinForms timer ticks on the UI thread, and it still ticks while act sits in a
            // modal message box because that box runs its own message loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The message box is found by its type name among the visible open forms, since
                // the test cannot get a reference to it any other way.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                // The timer stops at the first box found, so only one box is answered for each
                // call.
                timer.Stop();
                // The text is read from the box's private msgbox_text field by reflection, since
                // only that field holds it.
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
            };
            timer.Start();
            // If act shows no box, text stays null; the finally disposes the timer even when act
            // throws.
            try { act(); }
            finally { timer.Dispose(); }
            return text;
        }

        [Fact]
        public void RecipeMadeInTheEditorIsListedAndItsTaskLoadsBack()
        {
            // Chamber1049 builds the test chamber on the given database; the unique recipe name
            // keeps this recipe apart from any others.
            Chamber chamber = Chamber1049("EditorChamber", Db());
            string name = Unique("Editor");
            WithForm(new RecipeEditor(chamber, 1.0), editor =>
            {
                Find<TextBox>(editor, "textBoxName").Text = name;
                // Adding a task shows exactly one TaskEditor, which Single below relies on.
                Click(editor, "Add Task");
                Find<TextBox>(editor, "textBoxDescription").Text = "Soak";
                TaskEditor task = All<TaskEditor>(editor).Single();
                Find<ComboBox>(task, "lightingProfileNameComboBox").SelectedItem = "Lights Off";
                Find<TextBox>(task, "setPointTemp").Text = "45";
                Find<TextBox>(task, "textBoxTemperatureTolerance").Text = "2";
                // Two end hours is stored as a task run time of exactly two hours, checked after
                // reloading.
                Find<NumericUpDown>(task, "endHours").Value = 2;
                // Save confirms with a message box, so it runs inside Dismiss, and the returned
                // text is the confirmation.
                Assert.Equal("Recipe " + name + " saved.", Dismiss(() => Click(editor, "Save")));
            });
            // Passing true as the first flag lists only recipes that are not archived, as the
            // archive test shows.
            Assert.Contains(name, Recipe.GetRecipeNames(chamber.Dl, true, true));
            // The recipe is read back through a new Recipe object, so the values come from the
            // database, not from the editor.
            var recipe = new Recipe(name);
            recipe.LoadRecipe(chamber.Dl);
            Task loaded = recipe.GetTasks().Single();
            Assert.Equal("Soak", loaded.Description);
            Assert.Equal("Lights Off", loaded.LightProfile.Name);
            Assert.Equal(45, loaded.TempProfile.Setpoint);
            Assert.Equal(TimeSpan.FromHours(2), loaded.TaskRunTime);
        }

        [Fact]
        public void LightAndDarkTasksOfAStandaloneIvChamberReopenAsSaved()
        {
            // A chamber of the Null archetype with a single row of channels 1 to 3 and its own
            // unique name; SetDataStore gives it the database afterwards.
            var chamber = new Chamber(ChamberArchetypeEnum.Null, SolreNix_System.IvSystemModelEnum.Iv101, null, "", Unique("Standalone"), "127.0.0.1", 0, "")
            {
                ChannelLayout = new List<List<int>> { new List<int> { 1, 2, 3 } },
                ApplicationCofiguration = new ApplicationConfiguration()
            };
            chamber.SetDataStore(Db());
            string name = Unique("Lighting");
            WithForm(new RecipeEditor(chamber, 1.0), editor =>
            {
                Find<TextBox>(editor, "textBoxName").Text = name;
                Click(editor, "Add Task");
                // The first task is switched to Dark; adding a second task replaces the shown
                // editor, whose Light button is checked by default.
                Find<RadioButton>(All<TaskEditor>(editor).Single(), "radioButtonDark").Checked = true;
                Click(editor, "Add Task");
                Assert.True(Find<RadioButton>(All<TaskEditor>(editor).Single(), "radioButtonLight").Checked);
                Assert.Equal("Recipe " + name + " saved.", Dismiss(() => Click(editor, "Save")));
            });
            // Saving on a chamber without lamp control stores the first lighting profile offered,
            // here the stand-in's only one, Lights Off, whatever the task's Light/Dark choice.
            WithForm(new RecipeEditor(chamber, 1.0), editor =>
            {
                Find<ComboBox>(editor, "comboBoxRecipes").SelectedItem = name;
                Click(editor, "Open");
                var tasks = Find<ListView>(editor, "listViewTasks");
                // Selecting a row in the task list swaps the single TaskEditor to that task, so
                // each check reads the task just selected.
                tasks.Items[0].Selected = true;
                Assert.True(Find<RadioButton>(All<TaskEditor>(editor).Single(), "radioButtonDark").Checked);
                tasks.Items[1].Selected = true;
                Assert.True(Find<RadioButton>(All<TaskEditor>(editor).Single(), "radioButtonLight").Checked);
            });
        }

        [Fact]
        public void ArchivedRecipeIsNoLongerOffered()
        {
            Chamber chamber = Chamber1049("ArchiveChamber", Db());
            string name = Unique("Archive");
            // The recipe is saved directly, without the editor, so the test depends only on the
            // manager window.
            new Recipe(name).Save(chamber.Dl);
            WithForm(new RecipeManager(chamber), manager =>
            {
                // Checking the row marks the recipe, and Apply archives every checked row.
                Find<ListView>(manager, "listViewRecipes").Items.Cast<ListViewItem>().Single(i => i.Text == name).Checked = true;
                Click(manager, "Apply");
            });
            Assert.DoesNotContain(name, Recipe.GetRecipeNames(chamber.Dl, true, true));
            // With the first flag false, archived recipes are listed as well, so the recipe is
            // archived, not deleted.
            Assert.Contains(name, Recipe.GetRecipeNames(chamber.Dl, false, true));
        }

        [Fact]
        public void LoginFormLogsInOnlyWithTheRightPassword()
        {
            // The login is created through the manager before the form opens, so the form checks
            // against a stored login.
            var permissions = new ActionsPermissionsManager(Db(), () => { }, 600);
            string login = Unique("user");
            permissions.CreateLogin(login, "secret");
            string before = permissions.GetCurrentLoginIdName();
            WithForm(new LoginForm(permissions), form =>
            {
                Find<TextBox>(form, "textBoxUserName").Text = login;
                Find<TextBox>(form, "textBoxPassword").Text = "wrong";
                // A wrong password shows a message box and leaves the current login as it was
                // before.
                Assert.Equal("Invalid user name or password.", Dismiss(() => Click(form, "Login")));
                Assert.Equal(before, permissions.GetCurrentLoginIdName());
                Find<TextBox>(form, "textBoxPassword").Text = "secret";
                // A right password shows no box, so this Click is not wrapped in Dismiss.
                Click(form, "Login");
            });
            Assert.Equal(login, permissions.GetCurrentLoginIdName());
        }

        [Fact]
        public void LoginAddedInManageLoginsIsKnownAfterReloading()
        {
            string login = Unique("operator");
            WithForm(new ManagePermissions(new ActionsPermissionsManager(Db(), () => { }, 600)), form =>
            {
                Find<TextBox>(form, "textBoxLogin").Text = login;
                Find<TextBox>(form, "textBoxPassword").Text = "pass";
                Click(form, "Add Login");
                Click(form, "Save");
            });
            // A new manager on a new connection reads the logins again from the database, so
            // success shows that Save stored the login.
            Assert.True(new ActionsPermissionsManager(Db(), () => { }, 600).Login(login, "pass"));
        }

        [Fact]
        public void CsvReportHoldsTheIvResultOfTheCheckedTaskExecution()
        {
            Chamber chamber = Chamber1049("CsvChamber", Db());
            BaseDb dl = chamber.Dl;
            string recipe = Unique("Csv");
            // The chamber's id is looked up by its customer name; Retrieve returns the row count,
            // and exactly one row means that name is unique.
            var chamberRow = new DataStore(dl, "select CHAMBER_ID from CHAMBER where CHAMBER_CUSTOMER_NAME = @0");
            Assert.Equal(1, chamberRow.Retrieve(chamber.Name));
            // The rows are inserted in foreign-key order: recipe, task, recipe execution, task
            // execution, IV test execution and IV result, each using the id returned by the insert
            // before it.
            int recipeId = dl.InsertRecord("insert into RECIPE (RECIPE_NAME, RECIPE_VERSION, RECIPE_ARCHIVED, RECIPE_TIMESTAMP) values (@0, 1, 0, getdate())", recipe);
            int taskId = dl.InsertRecord("insert into TASK (RECIPE_ID, ORDER_ID, TASK_DESCRIPTION, TASK_TIMESTAMP) values (@0, 0, @1, getdate())", recipeId, "Soak");
            int recipeExecution = dl.InsertRecord("insert into RECIPE_EXECUTION (RECIPE_ID, CHAMBER_ID, RECIPE_EXECUTION_TIMESTAMP) values (@0, @1, getdate())",
                recipeId, chamberRow.GetInt("CHAMBER_ID", 0));
            int taskExecution = dl.InsertRecord("insert into TASK_EXECUTION (RECIPE_EXECUTION_ID, TASK_ID, TASK_STATUS_ID, TASK_EXECUTION_TIMESTAMP) values (@0, @1, 1, getdate())",
                recipeExecution, taskId);
            // DUT location 3 and the DUT id reappear as columns of the report line.
            int ivExecution = dl.InsertRecord("insert into IV_TEST_EXECUTION (TASK_EXECUTION_ID, DUT_ID, CHAMBER_DUT_LOCATION, IV_TEST_EXECUTION_TIMESTAMP) values (@0, @1, 3, getdate())",
                taskExecution, "DUT-7");
            int result = dl.InsertRecord("insert into IV_RESULT (IV_TEST_EXECUTION_ID, IV_RESULT_TIMESTAMP, MODULE_TEMPERATURE) values (@0, @1, @2)",
                ivExecution, new DateTime(2026, 5, 6, 7, 8, 9), 41.5);

            string message = null;
            WithForm(new CsvReportResultIdSelectionForm(chamber), form =>
            {
                // The list rows carry the task execution id in Tag, so the row to check is found
                // by that id rather than by its text.
                Find<ListView>(form, "listViewResults").Items.Cast<ListViewItem>().Single(i => (int)i.Tag == taskExecution).Checked = true;
                message = Dismiss(() => Click(form, "Generate Report"));
            });
            Assert.StartsWith("Report written to ", message);
            // The path is everything after the fixed prefix of the confirmation message.
            string file = message.Substring("Report written to ".Length);
            try
            {
                // The line after the header must be the only data row and must hold the joined
                // values in this column order, with the result timestamp written as year-month-day
                // hours:minutes:seconds.
                Assert.Contains(string.Join(",", taskExecution, chamber.Name, recipe, "Soak", 3, "DUT-7", result, "2026-05-06 07:08:09", "41.5"),
                    File.ReadAllLines(file).Skip(1).Single());
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void RecipeTheChamberAsksForIsDownloadedIntoThePlcTaskFiles()
        {
            Chamber chamber = Chamber1049("DownloadChamber", Db());
            string name = Unique("Download");
            var task = new Task
            {
                Description = "Soak",
                TaskRunMode = Mode.TIMED,
                TaskRunTime = new TimeSpan(1, 30, 0),
                LightProfile = new LightingProfile("Lights Off"),
                TempProfile = new TemperatureProfile("Hold") { Setpoint = 50, SetpointTolerance = 3 }
            };
            var recipe = new Recipe(name);
            recipe.AddTask(task);
            recipe.Save(chamber.Dl);
            var saved = new Recipe(name);
            saved.LoadRecipe(chamber.Dl);
            // The recipe is reloaded because only the database assigns the task id that the PLC
            // tables must hold.
            int taskId = saved.GetTasks().Single().TaskId;

            var registers = new PlcRegisterDirectory(new AllenBradley(new OpcControl(), "DownloadChamber"));
            // Writing the recipe name into NAME_RECIPE_TO_LOAD is how the chamber asks for a
            // recipe; loadRecipe reads it from there.
            registers.getStringRegister("NAME_RECIPE_TO_LOAD").write(name);
            AbMl1400Chamber plc = chamber.GetAbPlc();
            // A null result from Dismiss means the download raised no message box, that is, no
            // error.
            Assert.Null(Dismiss(() => plc.loadRecipe(new ProgressWindow())));

            Assert.Equal(new short[] { 1, (short)taskId }, plc.readTaskIds(2));
            // The second entry of each table belongs to the task: 1 hour 30 minutes is stored as
            // 5400 seconds, and the 50-degree setpoint as 50.
            Assert.Equal(new[] { 1, 5400 }, plc.readTaskHoldTimes(2));
            Assert.Equal(new short[] { 1, 50 }, plc.readTaskEndTemps(2));
            Assert.Equal(new short[] { 1, 200 }, plc.readTaskProfiles(2));
            // PC_LOAD_COMPLETE must be set once the download finishes.
            Assert.True(registers.getBitRegister("PC_LOAD_COMPLETE").read());
        }

        [Fact]
        public void ConditionalStartTaskWithoutAStartTemperatureLoadsBack()
        {
            BaseDb dl = Db();
            string name = Unique("Conditional");
            var recipe = new Recipe(name);
            // The conditional start task has no StartThreshold set, and the test checks it loads
            // back as null rather than as a number.
            recipe.AddTask(new Task { Description = "Wait", TaskStartMode = Mode.CONDITIONAL, TaskRunMode = Mode.TIMED, LightProfile = new LightingProfile("Lights Off") });
            recipe.Save(dl);

            var saved = new Recipe(name);
            saved.LoadRecipe(dl);
            Task loaded = saved.GetTasks().Single();
            Assert.Equal(Mode.CONDITIONAL, loaded.TaskStartMode);
            Assert.Null(loaded.StartThreshold);
        }

        [Fact]
        public void FullScaleCurrentLimitIsDownloadedAsFullScale()
        {
            Chamber chamber = Chamber1049("ComplianceChamber", Db());
            string name = Unique("Compliance");
            var task = new Task
            {
                Description = "Sweep",
                TaskRunMode = Mode.TIMED,
                LightProfile = new LightingProfile("Lights Off"),
                TempProfile = new TemperatureProfile("Hold") { Setpoint = 50, SetpointTolerance = 3 }
            };
            // Both current limits are 20 A, which must be sent as the 0xFFFF full-scale value
            // checked below.
            task.AddProfile(new IVProfile { Channel = 1, IvMode = "VOLTAGERAMP", StartVoltage = 0, EndVoltage = 50, NumberOfPoints = 50, CurrentLimitSinking = 20, CurrentLimitSourcing = 20 });
            var recipe = new Recipe(name);
            recipe.AddTask(task);
            recipe.Save(chamber.Dl);

            new PlcRegisterDirectory(new AllenBradley(new OpcControl(), "ComplianceChamber")).getStringRegister("NAME_RECIPE_TO_LOAD").write(name);
            AbMl1400Chamber plc = chamber.GetAbPlc();
            Assert.Null(Dismiss(() => plc.loadRecipe(new ProgressWindow())));

            // Channel 1's block of task 1, byte by byte (each word low byte first); the sinking and
            // sourcing limits are 16-bit big-endian in bytes 21-22 and 23-24, 0xFFFF at 20 A.
            byte[] block = plc.readTaskIvData(1, 15).SelectMany(w => new[] { (byte)w, (byte)(w >> 8) }).ToArray();
            Assert.Equal(0xFFFF, block[21] << 8 | block[22]);
            Assert.Equal(0xFFFF, block[23] << 8 | block[24]);
        }

        [Fact]
        public void PlayStartsTheRecipeInThePlcAndStopCancelsIt()
        {
            // No database is passed, since starting and stopping go only through PLC registers.
            Chamber chamber = Chamber1049("PlayChamber", null);
            var registers = new PlcRegisterDirectory(new AllenBradley(new OpcControl(), "PlayChamber"));
            chamber.RunRecipe(null);
            Assert.True(registers.getBitRegister("HMI_RUN_RECIPE").read());
            // UpdatePass reads the PLC state into the chamber, so isRecipeRunning reflects the run
            // bit only after a pass.
            UpdatePass(chamber);
            Assert.True(chamber.isRecipeRunning());

            chamber.StopRecipe();
            Assert.True(registers.getBitRegister("HMI_CANCEL_RECIPE").read());
            // Stopping is seen only after later update passes, so Until repeats a pass until the
            // recipe stops or its limit of 5 runs out.
            Assert.True(ChamberRunTests.Until(() => { UpdatePass(chamber); return !chamber.isRecipeRunning(); }, 5));
        }
    }
}
