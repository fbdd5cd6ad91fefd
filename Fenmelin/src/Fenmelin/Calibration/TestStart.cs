/*
 * Runs the start screen where an operator enters a device serial, loads its test plans and
 * launches a test. The constructor reads the database connection setting, builds the data layer,
 * the permissions manager and the USB object, and maps permission action keys to menu items and
 * buttons. PersmissionsChanged then hides or disables each mapped control the current login is not
 * permitted to use, and a login dialog opens before the form appears. Load looks up the part type
 * and plans for the serial and fills the combo box, and Begin opens a test form chosen by the
 * selected plan's flags. Any edit of the serial box clears the loaded board, part type text and
 * plan list, so Load must run again before Begin or Reset act on a new device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Management;
using System.Net.Sockets;


using Fenmelin;
using Fenmelin.Database;
using Fenmelin.Calibration;
using Fenmelin.UI;

namespace Fenmelin.Calibration
{
    public partial class TestStart : Form
    {
        private ActionsPermissionsManager _apm;
        private BaseDb                    _dl;
        private CTFUSB                    _ctf;
        /// <summary>
        /// Null until a lookup succeeds; then it holds OUTPUT_CHANNEL_TYPE_ID. Load is the only
        /// method that resets it, so InvalidateControls leaves it unchanged.
        /// </summary>
        private int?                      _partType;
        private string dbConnection = "";
        
        /// <summary>
        /// -1 means no board is loaded. Load sets it from OUTPUT_CHANNEL_ID, and InvalidateControls
        /// puts it back to -1. Both SimplePassFailTest and Reset receive it.
        /// </summary>
        private int _boardId = -1;

        /// <summary>
        /// Keys are action names checked with IsActionPermitted. Menu items under these keys are
        /// hidden, while buttons under _mainFormButtons are disabled instead.
        /// </summary>
        Dictionary<string, ToolStripMenuItem> _mainFormActions = new Dictionary<string, ToolStripMenuItem>();
        Dictionary<string, Button>            _mainFormButtons = new Dictionary<string, Button>();

        public TestStart()
        {
            dbConnection = ConfigurationIO.getConfigurationSetting("CALIBRATION_DB_CONNECTION");

            InitializeComponent();
            this.Text = "Fenmelin Testing";

            this._dl  = new DataLayer();
            this._dl.IntializeDatabaseConnection(this.dbConnection);
            // Passes PersmissionsChanged as a callback, so the manager can refresh the form's
            // controls when the login state changes.
            this._apm = new ActionsPermissionsManager(this._dl, this.PersmissionsChanged, 60 * 60);
            this._ctf = new CTFUSB();

            // lets build a toolstrip item lookup
            this._mainFormActions["MANAGE_LOGINS"]             = this.managePermissionsToolStripMenuItem;
            this._mainFormActions["MANAGE_DUTS"]               = this.dUTsToolStripMenuItem;
            this._mainFormActions["MANAGE_CALIBRATION_SYSTEM"] = this.systemToolStripMenuItem;

            this._mainFormButtons["RESET_BOARD_TESTS"] = this.buttonReset;
            this._mainFormButtons["LOAD_TEST_PLANS"]   = this.buttonLoadTestPlans;
            this._mainFormButtons["BEGIN_TEST"]        = this.buttonBeginTest;

            this.labelVersion.Text = "Revision: " + FenmelinVersion.GetRevision().ToString();
            
            this.PersmissionsChanged(); // will disable the menu items and buttons that we can't pick
            // The login dialog is shown modally from the constructor, so it appears before the
            // form itself is displayed.
            this.loginToolStripMenuItem_Click(null, null);
            
        }

        private void loginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoginForm lf = new LoginForm(this._apm);
            lf.ShowDialog();
        }

        /// <summary>
        /// Reruns the permission check for every mapped key, then puts the current login name in
        /// the title bar.
        /// </summary>
        private void PersmissionsChanged()
        {
            foreach (string actionKey in this._mainFormActions.Keys)
                this._mainFormActions[actionKey].Visible = this._apm.IsActionPermitted(actionKey);
            foreach (string actionKey in this._mainFormButtons.Keys)
                this._mainFormButtons[actionKey].Enabled = this._apm.IsActionPermitted(actionKey);

            this.Text = "Fenmelin Testing - " + this._apm.GetCurrentLoginIdName();
        }

        /// <summary>
        /// Null-guarded. Load, Begin and Reset call it first.
        /// </summary>
        private void UserActive()
        {
            if (this._apm != null)
                this._apm.UserActive();
        }

        /// <summary>
        /// All loaded state is cleared before any check. If any return below is taken, the plan
        /// list stays empty and _boardId stays -1.
        /// </summary>
        private void buttonLoadTestPlans_Click(object sender, EventArgs e)
        {
            this.UserActive();

            this._partType = null;
            this._boardId = -1;
            this.comboBoxTestPlans.Items.Clear();
            this.comboBoxTestPlans.Text = String.Empty;
            this.textBoxPartTypeName.Text = String.Empty;

            // Only the uppercase "ID" is removed here. For example, "ID12345 " becomes "12345",
            // but "id12345" stays 7 characters long and triggers the prompt below.
            String serial = this.textBoxSerialNumber.Text.Replace("ID", "").Trim();
            
            if (serial.Length != 5)
            {
                DialogResult result = MessageBox.Show("Serial Number is not 5 digits long. Do you wish to continue anyway?", "SN are usually 5 digits", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            if (serial == null || serial.Length < 1)
                return;

            DataStore ds = new DataStore(this._dl, "select a.OUTPUT_CHANNEL_ID, b.OUTPUT_CHANNEL_TYPE_NAME, a.OUTPUT_CHANNEL_TYPE_ID from OUTPUT_CHANNEL a, SETUP_OUTPUT_CHANNEL_TYPE b" +
                                                     " where a.OUTPUT_CHANNEL_TYPE_ID = b.OUTPUT_CHANNEL_TYPE_ID and a.OUTPUT_CHANNEL_SERIAL_NUMBER = @0");

            // Retrieve returns the row count. If it is zero, the operator may assign a part type,
            // and the lookup is repeated after that dialog returns OK.
            if (ds.Retrieve(serial) < 1)
            {
                if (DialogResult.Yes == MessageBox.Show(String.Format("No part type defined for ID: {0}. Would you like to define it now?", serial),
                    "Cannot find part type.", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    SerialNumberAssignment sna = new SerialNumberAssignment(this._dl, this._apm, serial);
                    if (DialogResult.OK != sna.ShowDialog())
                        return;
                    if (ds.Retrieve(serial) < 1)
                        return;
                }
                else
                    return;
            }
            // Only the first returned row is used. If the column is missing there, the default -1
            // keeps the "no board" meaning.
            this._boardId = ds.GetInt("OUTPUT_CHANNEL_ID", 0, -1);
            this._partType = (int)ds.GetInt("OUTPUT_CHANNEL_TYPE_ID", 0);
            this.textBoxPartTypeName.Text = ds.GetString("OUTPUT_CHANNEL_TYPE_NAME", 0);
            
            // Plans are fetched by serial, not by _partType. The warning below shows the part type
            // number rather than the serial.
            List<TestPlan> plans = TestPlan.GetTestPlans(this._dl, serial, null);
            if (plans.Count < 1)
            {
                MessageBox.Show(String.Format("No test plan defined for {0}", this._partType), 
                    "Cannot find test plan.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            foreach (TestPlan plan in plans)
            {
                this.comboBoxTestPlans.Items.Add(plan);
                // Setting the index on each pass is redundant but harmless, because the first plan
                // ends up selected.
                this.comboBoxTestPlans.SelectedIndex = 0;
            }


        }
        /// <summary>
        /// Entry point. The form runs modally through ShowDialog, not through Application.Run.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            TestStart t = new TestStart();
            t.ShowDialog();


        }

        /// <summary>
        /// The serial is taken again from the text box rather than from the last Load. Lowercasing
        /// first means "Id12345" yields "12345" here, even though Load would not strip that prefix.
        /// </summary>
        private void buttonBeginTest_Click(object sender, EventArgs e)
        {
            this.UserActive();

            String serial = this.textBoxSerialNumber.Text.ToLowerInvariant().Replace("id", "").Trim();

            if (this.comboBoxTestPlans.SelectedIndex < 0)
                return;

            TestPlan testPlan = (TestPlan)this.comboBoxTestPlans.Items[this.comboBoxTestPlans.SelectedIndex];

            Form testForm = null;

            // If neither flag is set, the plan runs through TestAndCalibration with the USB
            // object. If the manual flag is set, the manual form wins even when the simple flag is
            // also set. Otherwise the simple pass/fail form gets the board id and the plan's
            // database id.
            if (!testPlan.IsManualTestPlan && !testPlan.IsSimpleTestPlan)
            {
                testForm = new TestAndCalibration(this._dl, this._apm, serial, this._ctf);
            }
            else if (testPlan.IsManualTestPlan)
            {
                testForm = new ManualTestForm(this._dl, this._apm, serial);
            }
            else
            {
                testForm = new SimplePassFailTest(this._dl, this._apm, testPlan.TestPlanName, serial, this._boardId, testPlan.DatabaseId);
            }

            testForm.ShowDialog();


            // Clearing the text fires TextChanged, which runs InvalidateControls. The next device
            // therefore has to be loaded again before Begin does anything.
            this.textBoxSerialNumber.Text = String.Empty;
            this.textBoxSerialNumber.Focus();
        }

        /// <summary>
        /// This acts on _boardId from the most recent successful Load, or on -1 if nothing is
        /// loaded.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            this.UserActive();

            if (DialogResult.Yes == MessageBox.Show(String.Format("Are you sure you want to reset test results for this device?"), 
                "Reset test results", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                OutputChannelTestReset.Reset(this._apm, this._dl, this._boardId);
        }

        /// <summary>
        /// This handler and every menu handler below open a modal dialog with the shared data
        /// layer. None of them calls UserActive.
        /// </summary>
        private void managePermissionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManagePermissionsDw dw = new ManagePermissionsDw(this._dl);
            dw.ShowDialog();
        }

        private void logoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this._apm.Logout();
        }

        private void manageOutputChannelSerialNumbersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AssignSerialNumbers assignSerialsWindow = new AssignSerialNumbers(this._dl);
            assignSerialsWindow.ShowDialog();
        }

        private void testFixtureTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestFixtureTypes dialog = new ManageTestFixtureTypes(this._dl);
            dialog.ShowDialog();
        }

        private void scaleTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageScaleTypes mstw = new ManageScaleTypes(this._dl);
            mstw.ShowDialog();
        }

        private void testPlanTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestPlanTypes mtpw = new ManageTestPlanTypes(this._dl);
            mtpw.ShowDialog();
        }

        private void testFixtureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestFixtures mtf = new ManageTestFixtures(this._dl);
            mtf.ShowDialog();
        }

        private void testPlansToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestPlans mtp = new ManageTestPlans(this._dl);
            mtp.ShowDialog();
        }

        private void testFixtureLoadsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestLoads mtl = new ManageTestLoads(this._dl);
            mtl.ShowDialog();
        }
        

        private void dMMCommandsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageDmmCommands mdc = new ManageDmmCommands(this._dl);
            mdc.ShowDialog();
        }

        private void testPointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageScaleTestPoints dialog = new ManageScaleTestPoints(this._dl);
            dialog.ShowDialog();
        }
        private void testPointTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestPointTypes mtpt = new ManageTestPointTypes(this._dl);
            mtpt.ShowDialog();
        }

        private void columnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageColumns mc = new ManageColumns(this._dl);
            mc.ShowDialog();
        }

        private void configureOutputChannelDefinitionsToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            OutputChannelEditor ed = new OutputChannelEditor(this._dl);

            ed.ShowDialog();
        }

        private void manualTestPointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageManualPoints mmp = new ManageManualPoints(this._dl);
            mmp.ShowDialog();
        }

        private void workInstructionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageWorkInstructions mwi = new ManageWorkInstructions(this._dl);
            mwi.ShowDialog();
        }

        private void testRampsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManageTestRamps mwi = new ManageTestRamps(this._dl);
            mwi.ShowDialog();
        }

        private void textBoxSerialNumber_TextChanged(object sender, EventArgs e)
        {
            this.InvalidateControls();
        }

        /// <summary>
        /// Runs on every keystroke in the serial box, so a plan loaded for one serial cannot be
        /// started after the serial is changed.
        /// </summary>
        private void InvalidateControls()
        {
            this._boardId = -1;
            this.textBoxPartTypeName.Text = null;
            this.comboBoxTestPlans.Items.Clear();
            this.comboBoxTestPlans.Text = null;
        }

        /// <summary>
        /// Pressing Enter in the serial box runs the same steps as the Load button.
        /// </summary>
        private void textBoxSerialNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                this.buttonLoadTestPlans_Click(null, null);
        }

        private void buttonStatusCheck_Click(object sender, EventArgs e)
        {
            // Passes the raw text box contents, so any "ID" prefix and whitespace are not stripped
            // here.
            PartTypeStatusCheck statusCheck = new PartTypeStatusCheck(this._dl, this.textBoxSerialNumber.Text);
            statusCheck.ShowDialog();
        }

        private void buttonViewCalibrations_Click(object sender, EventArgs e)
        {
            CalibrationViewer calibrationViewer = new CalibrationViewer(this._dl);
            calibrationViewer.ShowDialog();
        }
        
    }
}
