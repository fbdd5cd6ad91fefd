using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fenmelin.Calibration;
using Fenmelin.Database;
using SolreNix.SystemB;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The calibration station's windows on the FenmelinCalibration database of the SQL Server stand-in.</summary>
    public class CalibrationStationTests : IDisposable
    {
        /// <summary>Leaves the shared IV tester stand-in in automatic mode, as the other tests expect it.</summary>
        public void Dispose()
        {
            // A separate interpreter is opened for this one command and closed right after, so the
            // tester is back in automatic mode whatever the test left it in.
            var bci = new BlockingCommandInterpreter(System.Net.IPAddress.Loopback, 15457);
            bci.Execute(new EnterModeCommand(IvSystemMode.Automatic));
            bci.Close();
        }

        static DataLayer Connect()
        {
            var dl = new DataLayer();
            Assert.True(dl.IntializeDatabaseConnection(@"Server=.\SQLEXPRESS;Database=FenmelinCalibration;User ID=fenmelin;Password=fenmelin"));
            return dl;
        }

        static void ClickMenu(Form form, params string[] path)
        {
            // Walks the main menu one level per text, going into each matched item's
            // DropDownItems. Single throws when a level has no item with that text, or more than
            // one.
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
        }

        /// <summary>A row typed into each editor's grid is in its table after File > Save.</summary>
        [Theory]
        [InlineData(typeof(ManagePermissionsDw), "SETUP_ACTION_ID", "ACTION_ID", "VIEW_REPORTS")]
        [InlineData(typeof(AssignSerialNumbers), "OUTPUT_CHANNEL", "OUTPUT_CHANNEL_SERIAL_NUMBER", "77001")]
        [InlineData(typeof(ManageTestFixtureTypes), "SETUP_TEST_FIXTURE_TYPE", "TEST_FIXTURE_TYPE_NAME", "CTF rev B")]
        [InlineData(typeof(ManageScaleTypes), "SETUP_OUTPUT_CHANNEL_SCALE_TYPE", "OUTPUT_CHANNEL_SCALE_TYPE_ID", "9")]
        [InlineData(typeof(ManageTestPlanTypes), "SETUP_TEST_PLAN_TYPE", "TEST_PLAN_TYPE_NAME", "Burn-in")]
        [InlineData(typeof(ManageTestPointTypes), "SETUP_SCALE_TEST_POINT_TYPE", "SCALE_TEST_POINT_TYPE_NAME", "Drift")]
        [InlineData(typeof(ManageColumns), "SETUP_COLUMN_ID", "COLUMN_ID", "ORDER_ID")]
        [InlineData(typeof(ManageTestFixtures), "TEST_FIXTURE", "TEST_FIXTURE_SERIAL_NUMBER", "F-0012")]
        [InlineData(typeof(ManageTestLoads), "TEST_LOAD", "TEST_LOAD_NAME", "0.5 ohm")]
        [InlineData(typeof(ManageTestPlans), "TEST_PLAN", "TEST_PLAN_NAME", "Final check")]
        [InlineData(typeof(ManageDmmCommands), "DMM_COMMAND", "DMM_COMMAND_TEXT", "CONF:CURR:DC 10")]
        [InlineData(typeof(ManageScaleTestPoints), "SCALE_TEST_POINT", "SCALE_TEST_POINT_NAME", "I2 at 5 A")]
        [InlineData(typeof(ManageManualPoints), "MANUAL_TEST_POINT", "MANUAL_TEST_POINT_NAME", "Lamp voltage")]
        [InlineData(typeof(ManageWorkInstructions), "WORK_INSTRUCTION", "WORK_INSTRUCTION_TEXT", "Fit the probe")]
        [InlineData(typeof(ManageTestRamps), "TEST_RAMP", "TEST_RAMP_NAME", "V0 sweep")]
        public void EachTableEditorSavesATypedRow(Type editorType, string table, string column, string value)
        {
            DataLayer dl = Connect();
            // The editor is built by reflection with the DataLayer as its only argument, so each
            // editor type listed must have a constructor that takes one.
            using (var editor = (TableEditor)Activator.CreateInstance(editorType, dl))
            {
                editor.Show();
                DataWindow grid = Find<DataWindow>(editor, "dwTable");
                int row = grid.Insert();
                grid[column, row].Value = value;
                // Beside the column under test, only these two tables get a second value: a name
                // for the scale type row and an id for the test point type row.
                if (table == "SETUP_OUTPUT_CHANNEL_SCALE_TYPE")
                    grid["OUTPUT_CHANNEL_SCALE_TYPE_NAME", row].Value = "Resistance";
                if (table == "SETUP_SCALE_TEST_POINT_TYPE")
                    grid["SCALE_TEST_POINT_TYPE_ID", row].Value = "20";
                ClickMenu(editor, "File", "Save");
                // The grid must still show the typed value after the save, in whichever row it now
                // sits.
                Assert.Contains(Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid[column, r].Value)), v => v == value);
            }
            // The value is passed as parameter @0, not spliced into the text. The count Retrieve
            // returns must be exactly one, so the saved row is in the table once.
            var check = new DataStore(dl, "select " + column + " from " + table + " where " + column + " = @0");
            Assert.Equal(1, check.Retrieve(value));
        }

        [Fact]
        public void SerialNumberAssignmentGivesANewSerialItsPartType()
        {
            DataLayer dl = Connect();
            // InsertRecord's result is used as the new type's key, and it is what the dialog's
            // choice must end up stored as.
            int typeId = dl.InsertRecord("insert into SETUP_OUTPUT_CHANNEL_TYPE(OUTPUT_CHANNEL_TYPE_NAME) values(@0)", "Assigned board");
            using (var dialog = new SerialNumberAssignment(dl, null, "55123"))
            {
                dialog.Show();
                var types = Find<ComboBox>(dialog, "comboBoxPartType");
                // Matches by prefix because the list item's text need not equal the type name.
                // When no item matches, FindIndex gives -1 and the selection is cleared.
                types.SelectedIndex = types.Items.Cast<object>().ToList().FindIndex(t => t.ToString().StartsWith("Assigned board"));
                Click(dialog, "OK");
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            // The assignment must have made serial 55123 a board of the chosen type.
            Assert.Equal(typeId, Part.GetOutputChannelTypeId(dl, "55123"));
        }
    
        /// <summary>A part type with a voltage and a current scale, and a board of it.</summary>
        internal static int NewBoard(DataLayer dl, string serial)
        {
            // The type name carries the serial, so every board gets a part type of its own. The
            // returned key links the OUTPUT_CHANNEL row to it.
            int typeId = dl.InsertRecord("insert into SETUP_OUTPUT_CHANNEL_TYPE(OUTPUT_CHANNEL_TYPE_NAME) values(@0)", "Board " + serial);
            dl.InsertRecord("insert into OUTPUT_CHANNEL(OUTPUT_CHANNEL_SERIAL_NUMBER, OUTPUT_CHANNEL_TYPE_ID) values(@0, @1)", serial, typeId);
            return typeId;
        }

        internal static int? Import(DataLayer dl, int typeId, string xml)
        {
            // LoadFromXml reads a file path, so the XML is written to a temp file first. The
            // returned plan id is null when no plan was loaded.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            return TestPlan.LoadFromXml(file, typeId, dl);
        }

        internal static ActionsPermissionsManager Admin(DataLayer dl)
        {
            // The callback does nothing, and 3600 is passed as it stands. The admin login with an
            // empty password must succeed, or the test stops here.
            var apm = new ActionsPermissionsManager(dl, () => { }, 3600);
            Assert.True(apm.Login("admin", ""));
            return apm;
        }

        [Fact]
        public void ImportedManualPlanIsRunAndItsStatusChecked()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "31001");
            // The file's decimal points hold on a machine whose culture writes a decimal comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE formats and parses with a decimal comma, so the import must read
            // LOWER_LIMIT='0.1' without the thread's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Import(dl, typeId, @"<TEST_PLAN TEST_PLAN_NAME='Fan check' TEST_PLAN_TYPE_NAME='Manual'>
                                       <MANUAL_TEST_POINT MANUAL_TEST_POINT_NAME='Fan current' SCALE_1_TYPE='Current' LOWER_LIMIT='0.1' UPPER_LIMIT='0.3' ORDER_ID='1'/>
                                     </TEST_PLAN>");
            }
            finally
            {
                // Restored in finally, so the rest of the test and later tests on this thread keep
                // their culture even when the import throws.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            TestPlan plan = TestPlan.GetTestPlans(dl, "31001", null).Single();
            Assert.True(plan.IsManualTestPlan);
            // The limits must come back as 0.1 and 0.3, not as 1 and 3 or as a parse failure under
            // the comma culture.
            Assert.Equal(new double?[] { 0.1, 0.3 }, ManualTestPoint.GetTestPoints(dl, plan.DatabaseId).Select(p => new[] { p.LowerLimit, p.UpperLimit }).Single());

            using (var form = new ManualTestForm(dl, Admin(dl), "31001"))
            {
                form.Show();
                var plans = Find<ListView>(form, "listViewTestPlan");
                plans.Items[0].Selected = true;
                var points = Find<DataGridView>(form, "dataGridViewManualTestPoints");
                Assert.Equal("Fan current", points["ManualTestPointNameColumn", 0].Value);
                // 0.45 lies above the 0.3 upper limit, so the saved reading fails the point and
                // the board's status below shows FAILED.
                points["ManualTestPointValueColumn", 0].Value = "0.45";
                // The row is made current before Save Current Row is clicked from the context
                // menu.
                points.CurrentCell = points["ManualTestPointValueColumn", 0];
                points.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Save Current Row").PerformClick();
            }
            using (var check = new PartTypeStatusCheck(dl, "31001"))
                Assert.Equal("FAILED", Find<Label>(check, "labelStatus").Text);
        }

        [Fact]
        public void TestStartRunsAPassFailPlanWhoseResultShowsUntilTheBoardIsReset()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "31002");
            // Value throws if the import gave no plan id, so a failed import ends the test here.
            int planId = Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Visual inspection' TEST_PLAN_TYPE_NAME='Pass/Fail'/>").Value;
            // The login dialog is answered as admin while the start window opens, and the window's
            // title then carries that user.
            using (var start = StartAndLogIn())
            {
                Assert.Equal("Fenmelin Testing - admin", start.Text);
                Find<TextBox>(start, "textBoxSerialNumber").Text = "31002";
                Click(start, "Load Test Plans");
                Assert.Equal("Visual inspection", Find<ComboBox>(start, "comboBoxTestPlans").Text);
                // Set up before Begin Test, whose run opens the pass/fail window, so Pass is
                // clicked as soon as it shows.
                Answer<SimplePassFailTest>(test => Click(test, "Pass"));
                Click(start, "Begin Test");
            }
            using (var check = new PartTypeStatusCheck(dl, "31002"))
                Assert.Equal("Passed", Find<Label>(check, "labelStatus").Text);

            // Puts the reset more than a second after the passed result. Afterwards the plan's
            // status must be NoData.
            System.Threading.Thread.Sleep(1100);
            OutputChannelTestReset.Reset(Admin(dl), dl, Part.GetOutputChannelId(dl, "31002"));
            Assert.Equal(TestStatus.NoData, TestPlan.GetSimpleTestStatuses(dl, "31002")[planId].TestStatus);
        }

        [Fact]
        public void ResetAfterScanningAnotherSerialLeavesThePreviousBoardsResults()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "32601");
            Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Visual inspection' TEST_PLAN_TYPE_NAME='Pass/Fail'/>");
            using (var start = StartAndLogIn())
            {
                Find<TextBox>(start, "textBoxSerialNumber").Text = "32601";
                Click(start, "Load Test Plans");
                // The serial box now holds 32602 while 32601's plans are still loaded. The
                // confirmation is answered Yes before the reset button is clicked.
                Find<TextBox>(start, "textBoxSerialNumber").Text = "32602";
                AnswerMessageBox("Yes");
                Click(start, "buttonReset");
            }
            var resets = new DataStore(dl, "select OUTPUT_CHANNEL_TEST_RESET_ID from OUTPUT_CHANNEL_TEST_RESET where OUTPUT_CHANNEL_ID = @0");
            // No reset row may be recorded for 32601: the reset must not touch the board whose
            // plans were loaded before the new serial was typed.
            Assert.Equal(0, resets.Retrieve(Part.GetOutputChannelId(dl, "32601")));
        }

        /// <summary>The serial's calibration plan on the IV tester stand-in's 20 V range, connected to the tester through Find IV Systems.</summary>
        static TestAndCalibration OpenCalibration(DataLayer dl, string serial)
        {
            int typeId = NewBoard(dl, serial);
            // V1 is scale type 1 on the 20 range, with verification percentages and a measuring
            // span of -15 to 15. I0 below is type 2 on the same range, spanning 1 to 8.
            dl.InsertRecord("insert into OUTPUT_CHANNEL_SCALE(OUTPUT_CHANNEL_SCALE_NAME, OUTPUT_CHANNEL_SCALE_TYPE_ID, OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_SCALE_RANGE, PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION, PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION, MINIMUM_MEASUREMENT, MAXIMUM_MEASUREMENT) values('V1', 1, @0, 20, 0.01, 0.05, -15, 15)", typeId);
            dl.InsertRecord("insert into OUTPUT_CHANNEL_SCALE(OUTPUT_CHANNEL_SCALE_NAME, OUTPUT_CHANNEL_SCALE_TYPE_ID, OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_SCALE_RANGE, MINIMUM_MEASUREMENT, MAXIMUM_MEASUREMENT) values('I0', 2, @0, 20, 1, 8)", typeId);
            // Shared opening attributes of every V1 point. Each use appends the point's own name,
            // type and forced voltage and closes the element.
            string point = "<SCALE_TEST_POINT OUTPUT_CHANNEL_SCALE_NAME='V1' HVPS_PLUS='12' HVPS_MINUS='-22' READ_DMM='MEAS:VOLT:DC? 20' ";
            // Two calibration points at -8 V and 8 V, a verification point expecting 5 within
            // 0.01, and an accuracy point at 10 V with calibrated limits 9.99 to 10.01, plus a
            // 10-point ramp on I0 from 0 to 30 V.
            Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Calibration' TEST_PLAN_TYPE_NAME='Calibration'>" +
                point + "SCALE_TEST_POINT_NAME='V1 low' SCALE_TEST_POINT_TYPE_NAME='Calibration' VF='-8'/>" +
                point + "SCALE_TEST_POINT_NAME='V1 high' SCALE_TEST_POINT_TYPE_NAME='Calibration' VF='8'/>" +
                point + "SCALE_TEST_POINT_NAME='V1 at 5 V' SCALE_TEST_POINT_TYPE_NAME='Verification' VF='5' EXPECTED_CALIBRATED_READING='5' EXPECTED_CALIBRATED_READING_TOLERANCE='0.01'/>" +
                point + "SCALE_TEST_POINT_NAME='V1 at 10 V' SCALE_TEST_POINT_TYPE_NAME='Accuracy' VF='10' LOWER_LIMIT='9.99' UPPER_LIMIT='10.01' USE_CALIBRATED_LIMITS='True'/>" +
                "<TEST_RAMP TEST_RAMP_NAME='I0 ramp' SCALE_UNDER_TEST='I0' RAMP_VOLTAGE_SCALE='V1' RAMP_CURRENT_SCALE='I0' RAMP_START_VOLTAGE='0' RAMP_END_VOLTAGE='30' RAMP_POINTS='10'/></TEST_PLAN>");
            return Open(dl, serial);
        }

        /// <summary>Test and Calibration for the serial, connected to the IV tester stand-in through Find IV Systems, on its first test plan.</summary>
        static TestAndCalibration Open(DataLayer dl, string serial)
        {
            var form = new TestAndCalibration(dl, Admin(dl), serial, new CTFUSB());
            form.Show();
            Answer<FindIvSystems>(f => { Find<TextBox>(f, "textBoxAddress").Text = "127.0.0.1"; Click(f, "Connect"); });
            form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "IV System").DropDownItems[0].PerformClick();
            // Selecting the first plan fills the form's scales and points, which the tests use
            // next.
            Find<ListView>(form, "listViewTestPlans").Items[0].Selected = true;
            return form;
        }

        static TestStart StartAndLogIn()
        {
            // Set up before TestStart is created and shown, so the login dialog is answered with
            // admin when the start window asks for it.
            Answer<Fenmelin.UI.LoginForm>(login =>
            {
                Find<TextBox>(login, "textBoxUserName").Text = "admin";
                Click(login, "Login");
            });
            var start = new TestStart();
            start.Show();
            return start;
        }

        static void SelectScale(TestAndCalibration form, string scale)
        {
            // Single throws when no scale, or more than one, has that text.
            Find<ListView>(form, "listViewScales").Items.Cast<ListViewItem>().Single(i => i.Text == scale).Selected = true;
        }

        static void ShowTab(TestAndCalibration form, string tab)
        {
            TabControl tabs = Find<TabControl>(form, "tabControlTests");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == tab);
            // Lets the messages queued by the tab change run, so the page's controls are ready
            // before the test touches them.
            Application.DoEvents();
        }

        /// <summary>Clicks a context menu's item, which raises the menu's ItemClicked as the user's click does.</summary>
        static void ClickItem(ContextMenuStrip menu, string name)
        {
            // Looked up by the item's Name, not its Text. The protected OnItemClicked of the
            // ToolStrip base is called through reflection with that item.
            ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Name == name);
            typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                             .Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(item) });
        }

        /// <summary>The calibration of channel 1's scale, read back from the IV tester stand-in.</summary>
        static TwoPointCalibration WrittenCalibration(string scale)
        {
            // Each CalibrationLocation is found from the scale's name.
            CalibrationLocation location = CalibrationLocation.GetLocation(scale);
            var bci = new BlockingCommandInterpreter(System.Net.IPAddress.Loopback, 15457);
            // GetCalibration(0, location) builds the read commands for channel index 0. Each
            // command runs on the blocking interpreter, and the responses are parsed under the
            // location key used to fetch the result below.
            var written = ReadIvCalibrationCommand.ParseResponses(new System.Collections.Generic.Dictionary<CalibrationLocation, System.Collections.Generic.List<CommandResponse>> {
                { location, ReadIvCalibrationCommand.GetCalibration(0, location).Select(c => bci.Execute((UdpCommand)c)).ToList() } });
            bci.Close();
            return written.calibrations[location];
        }

        static TestStatus ReadTestPoint(DataLayer dl, TestAndCalibration form, string serial)
        {
            ShowTab(form, "Test Points");
            // The first row is made current before Read, then the status is taken from the
            // database by the id of the ScaleTestPoint held in that row's Tag, not from the grid.
            var points = Find<DataGridView>(form, "dataGridViewTestPoints");
            points.CurrentCell = points[0, 0];
            Click(form, "buttonRead");
            return ScaleTestPoint.GetTestPointStatuses(dl, serial)[((ScaleTestPoint)points.Rows[0].Tag).DatabaseId].TestStatus;
        }

        [Fact]
        public void CalibrationWrittenToTheTesterBringsAFailingPointWithinItsLimits()
        {
            DataLayer dl = Connect();
            using (TestAndCalibration form = OpenCalibration(dl, "41001"))
            {
                SelectScale(form, "V1");
                // Before calibration, the raw reading of the 10 V accuracy point must fall outside
                // 9.99 to 10.01.
                Assert.Equal(TestStatus.HAS_NOT_PASSED, ReadTestPoint(dl, form, "41001"));

                ShowTab(form, "Calibration");
                var calibration = Find<DataGridView>(form, "dataGridViewCalibrationPoints");
                // Calibrate Scale uses the two calibration points at -8 V and 8 V. The
                // verification at 5 V and the same accuracy point must then pass.
                calibration.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Calibrate Scale").PerformClick();
                ShowTab(form, "Verification");
                var verification = Find<DataGridView>(form, "dataGridViewVerificationPoints");
                verification.CurrentCell = verification[0, 0];
                Click(form, "buttonVerify");
                Assert.Equal(true, verification["VerificationPassedColumn", 0].Value);
                Assert.Equal(TestStatus.HAS_PASSED, ReadTestPoint(dl, form, "41001"));
            }

            // Read from the tester after the form is disposed. The stored record's
            // RAW_ADC_VOLTAGE_HIGH must match the tester's high point to 4 decimal places.
            TwoPointCalibration written = WrittenCalibration("V1");
            using (var viewer = new CalibrationViewer(dl))
            {
                viewer.Show();
                // Picks the one data window with a serial number column and checks that 41001 is
                // among its rows.
                DataWindow boards = All<DataWindow>(viewer).Single(w => w.Columns.Contains("OUTPUT_CHANNEL_SERIAL_NUMBER"));
                Assert.Contains(Enumerable.Range(0, boards.RowCount).Select(r => boards["OUTPUT_CHANNEL_SERIAL_NUMBER", r].Value), v => "41001".Equals(v));
            }
            var record = new DataStore(dl, "select a.* from CALIBRATION_RECORD a, OUTPUT_CHANNEL b where a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID and b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0");
            Assert.Equal(1, record.Retrieve("41001"));
            Assert.Equal(written.HighPoint.MeasuredValue, record.GetDouble("RAW_ADC_VOLTAGE_HIGH", 0, 0), 4);

            // The reset falls over a second after the stored results. After it, the status check
            // shows No Test, yet every row still has a status value.
            System.Threading.Thread.Sleep(1100);
            OutputChannelTestReset.Reset(Admin(dl), dl, Part.GetOutputChannelId(dl, "41001"));
            using (var check = new PartTypeStatusCheck(dl, "41001"))
            {
                Assert.Equal("No Test", Find<Label>(check, "labelStatus").Text);
                Assert.All(Find<DataGridView>(check, "dataGridView1").Rows.Cast<DataGridViewRow>(), row => Assert.NotNull(row.Cells["TestStatusColumn"].Value));
            }
        }

        [Theory]
        [InlineData("B2900", "41004")]
        [InlineData("E3633A", "41005")]
        public void AgilentPointsCalibrateAndVerifyACurrentScaleTheBenchSupplyForces(string supply, string serial)
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, serial);
            dl.InsertRecord("insert into OUTPUT_CHANNEL_SCALE(OUTPUT_CHANNEL_SCALE_NAME, OUTPUT_CHANNEL_SCALE_TYPE_ID, OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_SCALE_RANGE) values('I0', 2, @0, 20)", typeId);
            // Shared attributes of the three current points: the named bench supply limited to 5
            // V, a DMM current read, limits 1 to 9, and an absolute tolerance of 0.01.
            string point = "<SCALE_TEST_POINT OUTPUT_CHANNEL_SCALE_NAME='I0' SCALE_TEST_POINT_TYPE_NAME='Agilent Point' POWER_SUPPLY_NAME='" + supply + "' EXTERNAL_POWER_SUPPLY_VOLTAGE_LIMIT='5' " +
                           "READ_DMM='MEAS:CURR:DC? 10' LOWER_LIMIT='1' UPPER_LIMIT='9' USE_CALIBRATED_LIMITS='True' ABSOLUTE_TEST_POINT_TOLERANCE='0.01' ";
            // The 2 A and 8 A points are calibration points and 5 A is checked against them. Each
            // point sets the supply's current limit to its own current.
            Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Current' TEST_PLAN_TYPE_NAME='Agilent Calibration'>" +
                point + "SCALE_TEST_POINT_NAME='I0 at 2 A' EXTERNAL_POWER_SUPPLY_CURRENT_LIMIT='2' IS_CALIBRATION_POINT='True'/>" +
                point + "SCALE_TEST_POINT_NAME='I0 at 8 A' EXTERNAL_POWER_SUPPLY_CURRENT_LIMIT='8' IS_CALIBRATION_POINT='True'/>" +
                point + "SCALE_TEST_POINT_NAME='I0 at 5 A' EXTERNAL_POWER_SUPPLY_CURRENT_LIMIT='5'/></TEST_PLAN>");

            using (TestAndCalibration form = Open(dl, serial))
            {
                SelectScale(form, "I0");
                ShowTab(form, "Agilent Points");
                // One context menu action runs the calibration and the verification together. It
                // is raised through ClickItem so the grid menu's ItemClicked handler sees it.
                ClickItem(Find<DataGridView>(form, "dataGridViewExternalPowerSupplyPoints").ContextMenuStrip, "toolStripMenuItemRunCalibrationAndVerification");
            }
            // All three points, calibration and check alike, must end HAS_PASSED, with one record
            // whose raw high voltage matches what the tester holds.
            Assert.Equal(3, ScaleTestPoint.GetTestPointStatuses(dl, serial).Values.Count(p => p.TestStatus == TestStatus.HAS_PASSED));
            var record = new DataStore(dl, "select a.* from CALIBRATION_RECORD a, OUTPUT_CHANNEL b where a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID and b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0");
            Assert.Equal(1, record.Retrieve(serial));
            Assert.Equal(WrittenCalibration("I0").HighPoint.MeasuredValue, record.GetDouble("RAW_ADC_VOLTAGE_HIGH", 0, 0), 4);
        }

        [Fact]
        public void RampStoresItsResultAndReadings()
        {
            DataLayer dl = Connect();
            using (TestAndCalibration form = OpenCalibration(dl, "41002"))
            {
                SelectScale(form, "I0");
                ShowTab(form, "Ramps");
                var ramps = Find<DataGridView>(form, "dataGridViewTestRamps");
                ramps.CurrentCell = ramps[0, 0];
                // Runs the first ramp row, made current just before, on the I0 scale.
                Click(form, "buttonRunRamp");
            }
            var readings = new DataStore(dl, @"select b.TEST_RAMP_RESULT_INDEX from TEST_RAMP_RESULT a, TEST_READING b, OUTPUT_CHANNEL c
                                                where a.TEST_RAMP_RESULT_ID = b.TEST_RAMP_RESULT_ID and b.OUTPUT_CHANNEL_ID = c.OUTPUT_CHANNEL_ID and c.OUTPUT_CHANNEL_SERIAL_NUMBER = @0");
            // The ramp must store 22 readings for the board, with indices reaching 11.
            Assert.Equal(22, readings.Retrieve("41002"));
            Assert.Equal(11, Enumerable.Range(0, 22).Max(r => readings.GetInt("TEST_RAMP_RESULT_INDEX", r, 0)));
            // The ramp's status is Fail, and that one failing ramp makes the board's status
            // FAILED.
            Assert.Equal(TestStatus.Fail, TestRamp.GetRampTestStatuses(dl, "41002").Values.Single().TestStatus);
            using (var check = new PartTypeStatusCheck(dl, "41002"))
                Assert.Equal("FAILED", Find<Label>(check, "labelStatus").Text);
        }

        /// <summary>The IV tester stand-in's heat sink thermistors read about 31.5 and 30.9 degrees.</summary>
        [Fact]
        public void SecondHeatSinkScaleReadsTheSecondThermistor()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "42601");
            // Scale type 3 on the 200 range, named for the second heat sink sensor.
            dl.InsertRecord("insert into OUTPUT_CHANNEL_SCALE(OUTPUT_CHANNEL_SCALE_NAME, OUTPUT_CHANNEL_SCALE_TYPE_ID, OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_SCALE_RANGE) values('HEAT_SINK_TEMP_2', 3, @0, 200)", typeId);
            // The limits 30.5 to 31.2 take in the second thermistor's 30.9 but not the first one's
            // 31.5, so the point passes only when this scale reads the second thermistor.
            Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Heat sink' TEST_PLAN_TYPE_NAME='Calibration'>" +
                "<SCALE_TEST_POINT SCALE_TEST_POINT_NAME='Heat sink 2' OUTPUT_CHANNEL_SCALE_NAME='HEAT_SINK_TEMP_2' SCALE_TEST_POINT_TYPE_NAME='Accuracy' LOWER_LIMIT='30.5' UPPER_LIMIT='31.2' USE_CALIBRATED_LIMITS='True'/></TEST_PLAN>");
            using (TestAndCalibration form = Open(dl, "42601"))
            {
                SelectScale(form, "HEAT_SINK_TEMP_2");
                Assert.Equal(TestStatus.HAS_PASSED, ReadTestPoint(dl, form, "42601"));
            }
        }

        [Fact]
        public void TemperaturePointsAreReadAndTheirCalibrationWritten()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "41003");
            dl.InsertRecord("insert into OUTPUT_CHANNEL_SCALE(OUTPUT_CHANNEL_SCALE_NAME, OUTPUT_CHANNEL_SCALE_TYPE_ID, OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_SCALE_RANGE) values('TC', 3, @0, 200)", typeId);
            // Two calibration points, each read twice and held to within 5 degrees. The element is
            // closed by each use below, which adds the point's name and temperature.
            string point = "<SCALE_TEST_POINT OUTPUT_CHANNEL_SCALE_NAME='TC' SCALE_TEST_POINT_TYPE_NAME='TC Reading' ABSOLUTE_TEST_POINT_TOLERANCE='5' REPEAT_COUNT='2' IS_CALIBRATION_POINT='True' ";
            Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Temperature' TEST_PLAN_TYPE_NAME='Calibration'>" +
                point + "SCALE_TEST_POINT_NAME='TC 20' VF='20'/>" + point + "SCALE_TEST_POINT_NAME='TC 30' VF='30'/></TEST_PLAN>");

            using (TestAndCalibration form = Open(dl, "41003"))
            {
                SelectScale(form, "TC");
                ShowTab(form, "Temperature");
                var grid = Find<DataGridView>(form, "dataGridViewTempCal");
                // OnCellClick is protected, so it is called through reflection, once for each row
                // with the ColumnRunPoint column's index, to run the two points as a click on that
                // cell does.
                var cellClick = typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                for (int row = 0; row < 2; row++)
                    cellClick.Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["ColumnRunPoint"].Index, row) });
                // The first point's raw reading, set for 20, must lie between 20 and 30.
                Assert.InRange(Convert.ToDouble(grid["RawTemperatureMeasurement", 0].Value), 20, 30);

                // Programming the temperature calibration must store one CALIBRATION_RECORD for
                // the board, whose low reference value is checked to 3 decimal places.
                ClickItem(grid.ContextMenuStrip, "toolStripMenuItemProgramTempCalibration");
            }
            var record = new DataStore(dl, @"select a.REFERENCE_VALUE_LOW, a.REFERENCE_VALUE_HIGH from CALIBRATION_RECORD a, OUTPUT_CHANNEL b
                                              where a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID and b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0");
            Assert.Equal(1, record.Retrieve("41003"));
            Assert.Equal(-200, record.GetDouble("REFERENCE_VALUE_LOW", 0, 0), 3);
        }
    }
}
