using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Calibration;
using Fenmelin.Database;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The calibration station's windows on the FenmelinCalibration database of the SQL Server stand-in.</summary>
    public class CalibrationStationTests
    {
        static DataLayer Connect()
        {
            var dl = new DataLayer();
            Assert.True(dl.IntializeDatabaseConnection(@"Server=.\SQLEXPRESS;Database=FenmelinCalibration;User ID=fenmelin;Password=fenmelin"));
            return dl;
        }

        static void ClickMenu(Form form, params string[] path)
        {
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
            using (var editor = (TableEditor)Activator.CreateInstance(editorType, dl))
            {
                editor.Show();
                DataWindow grid = Find<DataWindow>(editor, "dwTable");
                int row = grid.Insert();
                grid[column, row].Value = value;
                if (table == "SETUP_OUTPUT_CHANNEL_SCALE_TYPE")
                    grid["OUTPUT_CHANNEL_SCALE_TYPE_NAME", row].Value = "Resistance";
                if (table == "SETUP_SCALE_TEST_POINT_TYPE")
                    grid["SCALE_TEST_POINT_TYPE_ID", row].Value = "20";
                ClickMenu(editor, "File", "Save");
                Assert.Contains(Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid[column, r].Value)), v => v == value);
            }
            var check = new DataStore(dl, "select " + column + " from " + table + " where " + column + " = @0");
            Assert.Equal(1, check.Retrieve(value));
        }

        [Fact]
        public void SerialNumberAssignmentGivesANewSerialItsPartType()
        {
            DataLayer dl = Connect();
            int typeId = dl.InsertRecord("insert into SETUP_OUTPUT_CHANNEL_TYPE(OUTPUT_CHANNEL_TYPE_NAME) values(@0)", "Assigned board");
            using (var dialog = new SerialNumberAssignment(dl, null, "55123"))
            {
                dialog.Show();
                var types = Find<ComboBox>(dialog, "comboBoxPartType");
                types.SelectedIndex = types.Items.Cast<object>().ToList().FindIndex(t => t.ToString().StartsWith("Assigned board"));
                Click(dialog, "OK");
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            Assert.Equal(typeId, Part.GetOutputChannelTypeId(dl, "55123"));
        }
    
        /// <summary>A part type with a voltage and a current scale, and a board of it.</summary>
        internal static int NewBoard(DataLayer dl, string serial)
        {
            int typeId = dl.InsertRecord("insert into SETUP_OUTPUT_CHANNEL_TYPE(OUTPUT_CHANNEL_TYPE_NAME) values(@0)", "Board " + serial);
            dl.InsertRecord("insert into OUTPUT_CHANNEL(OUTPUT_CHANNEL_SERIAL_NUMBER, OUTPUT_CHANNEL_TYPE_ID) values(@0, @1)", serial, typeId);
            return typeId;
        }

        internal static int? Import(DataLayer dl, int typeId, string xml)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            return TestPlan.LoadFromXml(file, typeId, dl);
        }

        internal static ActionsPermissionsManager Admin(DataLayer dl)
        {
            var apm = new ActionsPermissionsManager(dl, () => { }, 3600);
            Assert.True(apm.Login("admin", ""));
            return apm;
        }

        [Fact]
        public void ImportedManualPlanIsRunAndItsStatusChecked()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "31001");
            Import(dl, typeId, @"<TEST_PLAN TEST_PLAN_NAME='Fan check' TEST_PLAN_TYPE_NAME='Manual'>
                                   <MANUAL_TEST_POINT MANUAL_TEST_POINT_NAME='Fan current' SCALE_1_TYPE='Current' LOWER_LIMIT='0.1' UPPER_LIMIT='0.3' ORDER_ID='1'/>
                                 </TEST_PLAN>");
            TestPlan plan = TestPlan.GetTestPlans(dl, "31001", null).Single();
            Assert.True(plan.IsManualTestPlan);

            using (var form = new ManualTestForm(dl, Admin(dl), "31001"))
            {
                form.Show();
                var plans = Find<ListView>(form, "listViewTestPlan");
                plans.Items[0].Selected = true;
                var points = Find<DataGridView>(form, "dataGridViewManualTestPoints");
                Assert.Equal("Fan current", points["ManualTestPointNameColumn", 0].Value);
                points["ManualTestPointValueColumn", 0].Value = "0.45";
                points.CurrentCell = points["ManualTestPointValueColumn", 0];
                points.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Save Current Row").PerformClick();
            }
            using (var check = new PartTypeStatusCheck(dl, "31001"))
                Assert.Equal("FAILED", Find<Label>(check, "labelStatus").Text);
        }

        [Fact]
        public void PassFailResultShowsUntilTheBoardIsReset()
        {
            DataLayer dl = Connect();
            int typeId = NewBoard(dl, "31002");
            int planId = Import(dl, typeId, "<TEST_PLAN TEST_PLAN_NAME='Visual inspection' TEST_PLAN_TYPE_NAME='Pass/Fail'/>").Value;
            int boardId = Part.GetOutputChannelId(dl, "31002");
            ActionsPermissionsManager apm = Admin(dl);
            using (var form = new SimplePassFailTest(dl, apm, "Visual inspection", "31002", boardId, planId))
            {
                form.Show();
                Click(form, "Pass");
            }
            using (var check = new PartTypeStatusCheck(dl, "31002"))
                Assert.Equal("Passed", Find<Label>(check, "labelStatus").Text);

            System.Threading.Thread.Sleep(1100);
            OutputChannelTestReset.Reset(apm, dl, boardId);
            Assert.Equal(TestStatus.NoData, TestPlan.GetSimpleTestStatuses(dl, "31002")[planId].TestStatus);
        }
    }
}
