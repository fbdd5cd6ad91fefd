/*
 * Runs a full calibration and verification of one RDE300 channel from a window. Main may start an
 * in-process Modbus server, then opens the form, which preselects a plan shipped beside the
 * executable or takes one the user picks. Run reads the address and channel on the UI thread and
 * hands them to RunTestPlan on a background thread. RunTestPlan drives CalibrateRDE point by point
 * and updates the grid and labels only through OnUi. The grid has one row per run of a point,
 * calibration rows first, and a row's index is the run index passed on to CalibrateRDE.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Fenmelin.Database;
using Fenmelin.Modbus;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Calibrates and then verifies one channel of an RDE300 with the points of an RDE test plan
    /// file, through CalibrateRDE, on the RDE_CALIBRATION_DB_CONNECTION database.
    /// </summary>
    partial class RDECalibrationUI : Form
    {
        /// <summary>
        /// With StartServer, the RDE300 simulator runs in this process, beside the bench's
        /// instruments whose source its inputs see.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // args.Contains matches whole arguments, so only an exact "StartServer" argument
            // starts the server, and the server object is not kept in any variable.
            if (args.Contains("StartServer"))
                new ModbusServer(ModbusServer.ModbusPort);
            Application.EnableVisualStyles();
            // Application.Run blocks this thread until the form closes.
            Application.Run(new RDECalibrationUI());
        }

        /// <summary>
        /// One database layer lasts for the form's lifetime; the constructor opens it and every
        /// CalibrateRDE call in RunTestPlan receives it.
        /// </summary>
        private readonly BaseDb _dl = new DataLayer();
        private string _testPlanFile;

        public RDECalibrationUI()
        {
            InitializeComponent();
            _dl.IntializeDatabaseConnection(SystemInitializer.GetRDECalibrationConnectionString());
            // When no plan file sits in the startup folder, _testPlanFile stays null until the
            // user picks one.
            string shippedPlan = Path.Combine(Application.StartupPath, "RdeCalibrationPlan.xml");
            if (File.Exists(shippedPlan))
                labelTestPlan.Text = _testPlanFile = shippedPlan;
        }

        private void buttonTestPlan_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "RDE test plans (*.xml)|*.xml" })
            {
                // Cancelling the dialog keeps whatever plan was chosen before.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    labelTestPlan.Text = _testPlanFile = dialog.FileName;
            }
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            // Both inputs are read here on the UI thread because the worker thread must not touch
            // controls directly.
            string address = textBoxAddress.Text.Trim();
            int channel = (int)numericUpDownChannel.Value;
            // The button stays disabled for the whole run so a second run cannot start; the worker
            // enables it again after success, refusal or an exception.
            buttonRun.Enabled = false;
            // IsBackground lets the process exit even when the form closes while a run is still
            // going.
            new Thread(() =>
            {
                try
                {
                    RunTestPlan(address, channel, _testPlanFile);
                }
                catch (Exception ex)
                {
                    // Any exception from the run ends here as a status message, including the
                    // InvalidOperationException thrown when a .Value read in RunTestPlan finds
                    // null.
                    ShowStatus("Error: " + ex.Message);
                }
                OnUi(() => buttonRun.Enabled = true);
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Connects to the RDE, checks it against the database and the plan's part numbers, runs
        /// every point for calibration, writes the calibration, runs every point again for
        /// verification and shows the calibration read back with the results. True when every
        /// point passed.
        /// </summary>
        public bool RunTestPlan(string address, int channel, string testPlanFile)
        {
            var plan = new RDE_TestPlan();
            plan.LoadFromXml(testPlanFile);
            // A plan whose point list is null ends the run with false and leaves the status label
            // unchanged.
            if (plan.TestPlan == null) return false;

            var client = new Rde300Client();
            client.Connect(address);
            try
            {
                StringBuilder errors;
                int? rdeId;
                // ShowStatus always returns false, so each refusal shows its reason and ends the
                // run; the finally block still disconnects.
                if (!CalibrateRDE.ValidateRDE(_dl, null, client, out errors, out rdeId))
                    return ShowStatus("RDE refused: " + errors);
                string partNumber = client.ReadRegister<string>(0, Rde300Registers.RegisterAddress.PcbaPn).Trim();
                // Only the first nine characters are compared, so "123456789AB" becomes
                // "123456789", and a shorter part number is kept whole.
                partNumber = partNumber.Substring(0, Math.Min(9, partNumber.Length));
                if (!plan.validTestPlan(partNumber, channel.ToString()))
                    return ShowStatus("The test plan is not for part number " + partNumber + " on channel " + channel);

                var calibration = new CalibrateRDE();
                CalibrateRDE.GetChannelRDEScalesFromDatabase(_dl);
                // Scales are upper-cased for the check, but the message names the first unknown
                // scale as the plan spells it.
                RDEScaleTestPoint unknown = plan.TestPlan.FirstOrDefault(p => !calibration.validateScale(p.RDEScale.ToUpper()));
                if (unknown != null)
                    return ShowStatus("Unknown scale " + unknown.RDEScale);
                calibration.InitializeResults();
                // rdeId and the file's database id are both read with .Value, so a null in either
                // throws and the run ends as an error.
                calibration.RecordCalibrationExecution(_dl, rdeId.Value, channel, new CalibrationFile(_dl, testPlanFile).GetDatabaseId().Value, Environment.UserName);

                int count = plan.TestPlan.Count;
                OnUi(() =>
                {
                    dataGridViewReadings.Rows.Clear();
                    textBoxResults.Clear();
                    // Rows follow the run order: with count 3, rows 0 to 2 are the calibration
                    // runs of points 0 to 2, and rows 3 to 5 verify the same points.
                    for (int i = 0; i < 2 * count; i++)
                    {
                        RDEScaleTestPoint point = plan.TestPlan[i % count];
                        dataGridViewReadings.Rows.Add(i < count ? "Calibration" : "Verification", point.RDEScale, point.TestPointName);
                    }
                });
                bool passed = true;
                string device = null;
                for (int i = 0; i < 2 * count; i++)
                {
                    RDEScaleTestPoint point = plan.TestPlan[i % count];
                    // device starts null, so setup runs for the first point that names a device
                    // and again only when the device changes; consecutive points on one device
                    // share a setup.
                    if (point.SourceDevice != device)
                        calibration.InitializeMeasurementHardware(device = point.SourceDevice);
                    ShowStatus("Running " + point.TestPointName);
                    // i < count marks a calibration run, and i is also the grid row of this run.
                    bool result = calibration.executeTest(_dl, null, client, channel, point, i < count, this, i);
                    // &= never stops the loop, so every point still runs after a failure, and
                    // passed ends false if any point failed.
                    passed &= result;
                    // row holds this run's index for the lambda.
                    int row = i;
                    OnUi(() => dataGridViewReadings.Rows[row].Cells[ColumnResult.Index].Value = result ? "Passed" : "Failed");
                    // After the last calibration run (i = count - 1) the calibration is written
                    // and read back, so every verification run measures against the new values.
                    if (i == count - 1)
                    {
                        calibration.updateCalibration(_dl, null, client, channel);
                        ShowCalibration(client, channel, calibration);
                    }
                }
                calibration.DisconnectMeasurementHardware();

                // The test results are appended after the read-back calibration that is already in
                // the box.
                var results = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(results, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                    calibration.WriteTestResults(writer);
                OnUi(() => textBoxResults.AppendText(results.ToString().Replace("\n", Environment.NewLine)));
                ShowStatus(passed ? "Calibrated and verified" : "Verification failed");
                return passed;
            }
            finally
            {
                // This runs on every exit, including the early refusals and exceptions.
                client.Disconnect();
            }
        }

        /// <summary>
        /// Shows a point's readings in its row; testNumber counts the calibration points, then the
        /// verification points.
        /// </summary>
        public void UpdateTestReadings(int testNumber, double? dmmReading, double truthReading, double dutReading)
        {
            OnUi(() =>
            {
                DataGridViewRow row = dataGridViewReadings.Rows[testNumber];
                // A missing DMM reading shows as 0; G6 keeps six significant digits, so 1.23456789
                // shows as 1.23457.
                row.Cells[ColumnDmm.Index].Value = dmmReading.GetValueOrDefault().ToString("G6");
                row.Cells[ColumnRaw.Index].Value = truthReading.ToString("G6");
                row.Cells[ColumnRde.Index].Value = dutReading.ToString("G6");
            });
        }

        /// <summary>
        /// The slope and offset of each calibrated scale, as read back from the RDE.
        /// </summary>
        private void ShowCalibration(Rde300Client client, int channel, CalibrateRDE calibration)
        {
            var registers = new Rde300Registers();
            var text = new StringBuilder("Calibration read back from the RDE:" + Environment.NewLine);
            // Only scales with at least two entries in the calibration session are read back.
            foreach (string scale in calibration.CalibrationSession.Keys.Where(k => calibration.CalibrationSession[k].Count >= 2))
            {
                // Addresses are looked up in the channel 1 map by the scale name plus "_Slope" or
                // "_Offset", and the channel itself goes to ReadRegister.
                float slope = client.ReadRegister<float>(channel, registers.Channel1RegistersByName[scale + "_Slope"].Address);
                float offset = client.ReadRegister<float>(channel, registers.Channel1RegistersByName[scale + "_Offset"].Address);
                // The invariant culture prints a point as the decimal separator on any locale, and
                // G7 gives up to seven significant digits.
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: slope {1:G7}, offset {2:G7}", scale, slope, offset));
            }
            OnUi(() => textBoxResults.AppendText(text.ToString()));
        }

        private bool ShowStatus(string status)
        {
            OnUi(() => labelStatus.Text = status);
            // Always false, so callers can end a run with return ShowStatus(...).
            return false;
        }

        private void OnUi(Action action)
        {
            // Invoke blocks the worker until the UI thread has run the action, so screen updates
            // happen in the order they were called.
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
    }
}
