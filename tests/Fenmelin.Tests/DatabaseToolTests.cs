using System.Linq;
using System.Windows.Forms;
using Fenmelin.Calibration;
using Fenmelin.Database;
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
            Assert.True(dl.IntializeDatabaseConnection(@"Server=.\SQLEXPRESS;Database=" + database + ";User ID=fenmelin;Password=fenmelin"));
            return dl;
        }

        /// <summary>Opens the editor with the named configuration selected.</summary>
        static DmmConfigurationEditor OpenAt(DataLayer dl, string configuration)
        {
            var editor = new DmmConfigurationEditor(dl);
            editor.Show();
            var configurations = Find<DataGridView>(editor, "dataGridViewDmmConfiguration");
            DataGridViewRow row = configurations.Rows.Cast<DataGridViewRow>().Single(r => configuration.Equals(r.Cells[0].Value));
            configurations.CurrentCell = row.Cells[0];
            Application.DoEvents();
            return editor;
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
                // "Save changes?" is answered Yes.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                    if (box == null) return;
                    timer.Dispose();
                    Click(box, "Yes");
                };
                timer.Start();
                Click(editor, "OK");
                Assert.Equal(DialogResult.Yes, editor.DialogResult);
            }

            using (DmmConfigurationEditor reopened = OpenAt(dl, "Editor meter"))
            {
                var commands = Find<DataGridView>(reopened, "dataGridViewCommand");
                Assert.Equal("SYST:REM", commands[0, 0].Value);
                Assert.Equal(1, commands[1, 0].Value);
            }
        }
    }
}
