/*
 * Drives two database tools through their forms against live databases. One is the DMM
 * configuration editor on SQL Server; the other is the synchronizer that copies test results to a
 * MySQL target. The pre-test dialog that fills in module ids through a stored procedure is also
 * covered. The helpers type into grid cells, select rows and answer the save prompt the way a user
 * would. Each test then checks the stored result by reopening the tool or by querying the target
 * database directly.
 */
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Calibration;
using Fenmelin.Database;
using Fenmelin.ReportingServer;
using MySql.Data.MySqlClient;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The database tools started by their own Main, on the SQL Server stand-in that tests/run starts.
    /// </summary>
    public class DatabaseToolTests
    {
        static DataLayer Connect(string database)
        {
            var dl = new DataLayer();
            // Unlike the connection string in DatabaseTests, this one does not enable multiple
            // active result sets.
            Assert.True(dl.IntializeDatabaseConnection(@"Server=.\SQLEXPRESS;Database=" + database + ";User ID=fenmelin;Password=fenmelin"));
            return dl;
        }

        /// <summary>Opens the editor with the named configuration selected.</summary>
        static DmmConfigurationEditor OpenAt(DataLayer dl, string configuration)
        {
            var editor = new DmmConfigurationEditor(dl);
            editor.Show();
            var configurations = Find<DataGridView>(editor, "dataGridViewDmmConfiguration");
            // Single throws unless exactly one row's first cell holds the name. Every
            // configuration name the tests open must therefore be unique in the table.
            DataGridViewRow row = configurations.Rows.Cast<DataGridViewRow>().Single(r => configuration.Equals(r.Cells[0].Value));
            // Moving the current cell selects the configuration. DoEvents then lets the editor
            // react and fill the command grid for that row before it is returned.
            configurations.CurrentCell = row.Cells[0];
            Application.DoEvents();
            return editor;
        }

        /// <summary>OK, and "Save changes?" answered Yes.</summary>
        static void SaveWithOk(DmmConfigurationEditor editor)
        {
            // The answer is queued before the click because the save prompt is modal and would
            // otherwise block the click until someone answered it.
            AnswerMessageBox("Yes");
            Click(editor, "OK");
            Assert.Equal(DialogResult.Yes, editor.DialogResult);
        }

        /// <summary>Types the values into the cells of the grid's new row, one after the other.</summary>
        static void TypeNewRow(DataGridView grid, params string[] values)
        {
            // The new-row index is read once, before typing, so every value lands in the same row
            // even after the first edit makes the grid add a fresh blank row below it.
            int row = grid.NewRowIndex;
            for (int column = 0; column < values.Length; column++)
            {
                grid.CurrentCell = grid[column, row];
                // Typing into the editing control and ending the edit sends the value through the
                // grid's normal user edit path, which commits the new row.
                grid.BeginEdit(true);
                grid.EditingControl.Text = values[column];
                grid.EndEdit();
            }
            Application.DoEvents();
        }

        [Fact]
        public void DmmConfigurationEditorSavesAConfigurationTypedIntoTheNewRows()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            using (var editor = new DmmConfigurationEditor(dl))
            {
                editor.Show();
                TypeNewRow(Find<DataGridView>(editor, "dataGridViewDmmConfiguration"), "Keithley 2000", "1");
                TypeNewRow(Find<DataGridView>(editor, "dataGridViewCommand"), "*RST", "1");
                // The second command has no order value typed in. After saving, it must still be
                // listed after *RST.
                TypeNewRow(Find<DataGridView>(editor, "dataGridViewCommand"), "CONF:CURR:DC 1");
                SaveWithOk(editor);
            }

            using (DmmConfigurationEditor reopened = OpenAt(dl, "Keithley 2000"))
            {
                var commands = Find<DataGridView>(reopened, "dataGridViewCommand");
                Assert.Equal(new object[] { "*RST", "CONF:CURR:DC 1" }, new[] { commands[0, 0].Value, commands[0, 1].Value });
            }
        }

        [Fact]
        public void DmmConfigurationEditorSavesAChangedCommand()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            int configuration = dl.InsertRecord("insert into DMM_CONFIGURATION (DMM_CONFIGURATION_NAME, METER_COUNT) values (@0, @1)", "Editor meter", 1);
            dl.InsertRecord("insert into DMM_COMMAND (DMM_CONFIGURATION_ID, DMM_COMMAND_TEXT, ORDER_ID) values (@0, @1, @2)", configuration, "*RST", 1);

            using (DmmConfigurationEditor editor = OpenAt(dl, "Editor meter"))
            {
                Find<DataGridView>(editor, "dataGridViewCommand")[0, 0].Value = "SYST:REM";
                SaveWithOk(editor);
            }

            using (DmmConfigurationEditor reopened = OpenAt(dl, "Editor meter"))
            {
                var commands = Find<DataGridView>(reopened, "dataGridViewCommand");
                Assert.Equal("SYST:REM", commands[0, 0].Value);
                // The order column must still hold the integer 1, untouched by the edit to the
                // command text.
                Assert.Equal(1, commands[1, 0].Value);
            }
        }

        static long Reported(string sql, int id)
        {
            // Connects to the MySQL target named by the TargetConnectionString setting, which is
            // the database the synchronizer copies into.
            using (var c = new MySqlConnection(SystemInitializer.GetConfigurationString("TargetConnectionString")))
            {
                c.Open();
                var command = new MySqlCommand(sql, c);
                command.Parameters.AddWithValue("@0", id);
                // MySQL returns COUNT(*) as a 64-bit integer, so the result unboxes to long.
                return (long)command.ExecuteScalar();
            }
        }

        [Fact]
        public void SyncDatabaseCopiesARecipeRunOnceAndStampsIt()
        {
            DataLayer dl = Connect("Fenmelin");
            // The rows below build one complete chain: a recipe execution, its task execution, a
            // DUT id and an IV test execution for that task, one IV result, and three IV data
            // points.
            int recipeExecution = dl.InsertRecord("insert into RECIPE_EXECUTION (RECIPE_ID, CHAMBER_ID, RECIPE_EXECUTION_TIMESTAMP) values (1, 1, getdate())");
            int taskExecution = dl.InsertRecord("insert into TASK_EXECUTION (RECIPE_EXECUTION_ID, TASK_ID, TASK_STATUS_ID, TASK_EXECUTION_TIMESTAMP) values (@0, 1, 3, getdate())", recipeExecution);
            dl.Execute("insert into DUT_ID (TASK_EXECUTION_ID, CHAMBER_LOCATION_ID, DUT_ID, DUT_ID_TIMESTAMP) values (@0, 2, @1, getdate())", taskExecution, "M-2");
            int ivExecution = dl.InsertRecord("insert into IV_TEST_EXECUTION (TASK_EXECUTION_ID, DUT_ID, IV_TEST_EXECUTION_TIMESTAMP) values (@0, @1, getdate())", taskExecution, "M-2");
            int result = dl.InsertRecord("insert into IV_RESULT (IV_TEST_EXECUTION_ID, IV_RESULT_TIMESTAMP, MODULE_TEMPERATURE) values (@0, getdate(), @1)", ivExecution, 25.5);
            for (int i = 0; i < 3; i++)
                dl.InsertRecord("insert into IV_DATA (IV_RESULT_ID, I, V, IV_DATA_TIMESTAMP) values (@0, @1, @2, getdate())", result, 8.0 - i, 10.0 * i);

            using (var sync = new SyncDatabase())
            {
                sync.Show();
                Click(sync, "Synchronize");
                // The first Synchronize copies the chain. The target's DUT row must be marked with
                // the TestStation source.
                Assert.Equal(1, Reported("select count(*) from DUT_ID where TASK_EXECUTION_ID = @0 and DUT_ID = 'M-2' and data_source = 'TestStation'", taskExecution));
                Assert.Equal(3, Reported("select count(*) from IV_DATA where IV_RESULT_ID = @0 and sync_timestamp is not null", result));
                // The source rows must carry a sync timestamp as well, checked with a count query
                // on the source database.
                var stamped = new DataStore(dl, "select count(*) as N from IV_DATA where IV_RESULT_ID = @0 and sync_timestamp is not null");
                stamped.Retrieve(result);
                Assert.Equal(3, stamped.GetInt("N", 0, 0));

                // A second Synchronize must not copy the run again: the target still holds three
                // data points and one recipe execution.
                Click(sync, "Synchronize");
                Assert.Equal(3, Reported("select count(*) from IV_DATA where IV_RESULT_ID = @0", result));
                Assert.Equal(1, Reported("select count(*) from RECIPE_EXECUTION where RECIPE_EXECUTION_ID = @0", recipeExecution));
            }
        }

        [Fact]
        public void PopulateSubIdsListsTheModulesScannedForTheChamberAndContinueHandsThemOn()
        {
            DataLayer dl = Connect("Fenmelin");
            Chamber chamber = ChamberTests.Chamber1049("SubIdChamber", dl);
            // The chamber row is looked up by the chamber's name and given equipment id 1 before
            // the dialog opens.
            dl.Execute("update CHAMBER set CHAMBER_EQUIPMENT_ID = 1 where CHAMBER_CUSTOMER_NAME = @0", chamber.Name);
            // These settings name the connection and the stored procedure that the pre-test dialog
            // uses to fetch the scanned modules.
            chamber.ApplicationCofiguration.DutIdPopulationConnectionString = @"Server=.\SQLEXPRESS;Database=Fenmelin;User ID=fenmelin;Password=fenmelin";
            chamber.ApplicationCofiguration.DutIdPopulationStoredProcedureName = "GetMultiModuleIVSystemData";

            using (var dialog = new PreTestConditioning(chamber))
            {
                dialog.Show();
                Application.DoEvents();
                // Six rows are expected, one per channel of the chamber's six-channel layout.
                Assert.Equal(6, Find<DataGridView>(dialog, "customerParametersDataGrid").Rows.Count);
                Click(dialog, "Continue Test");
                // After Continue Test, the first column of each handed-on row holds the module ids
                // in order.
                Assert.Equal(new[] { "SN240117-01", "SN240117-02", "SN240117-03", "SN240117-04", "SN240117-05", "SN240117-06" },
                    dialog.DATA.Values.Select(row => row[0]));
            }
        }
    }
}
