using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Agilent;
using Fenmelin.Database;
using SolreNix.SystemB;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// The window's state and the steps the other parts call: loading the serial's automatic test
    /// plans and a plan's scales, reading a test point, its history, and setting the CTF up for a
    /// point or ramp.
    /// </summary>
    public partial class TestAndCalibration : Form, Iv300Form
    {
        private BaseDb _dl;
        private ActionsPermissionsManager _apm;
        private BlockingCommandInterpreter _bci;
        private CTFUSB _ctf;

        /// <summary>The IV tester's channel under test; 255 is the controller board (reference cell).</summary>
        private int _zeroBasedChannel;
        private bool _simulateHardware;
        private FlukeMultimeter _dmm1;
        private List<FlukeMultimeter> _dmmSet;
        private Agilent_E3633A_PowerSupply _agilentE633A;
        private AgilentB2900 _agilentB2900;
        private AgilentB2900 _agilentB2900_B;

        private string _currentOutputChannelSerialNumber;
        private string _currentTestFixtureSerialNumber;
        private string _currentMasterChassisSerialNumber;
        private string _currentDmm1SerialNumber;
        private string _currentDmm2SerialNumber;
        private int _firmwareVersionNumber;
        private int _softwareVersionNumber;
        private bool _isCtfConnected;
        private bool _running;
        private bool _canceled;
        private ImageList _statuses;
        private IEnumerable<ToolStripMenuItem> _channelMenuItems;

        // GPIB addresses of the bench's meter and supplies on board 0; the second B2900 is optional.
        private byte flukeMeterAddress1 = 1;
        private byte agilentE633AAddress = 5;
        private byte agilentB2900Address = 23;
        private byte agilentB2900AddressB = 24;

        public TestAndCalibration(BaseDb dl, ActionsPermissionsManager apm, string serial, CTFUSB ctf)
        {
            _dl = dl;
            _apm = apm;
            _ctf = ctf;
            _currentOutputChannelSerialNumber = serial;
            _softwareVersionNumber = FenmelinVersion.GetRevision();

            // One image per status (Pass and Fail are Passed and Failing).
            _statuses = new ImageList();
            foreach (TestStatus status in Enum.GetValues(typeof(TestStatus)))
                _statuses.Images.Add(status.ToString(), TestingStatus.GetTestStatusImage(status));

            InitializeComponent();

            _channelMenuItems = channelsToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>().ToList();
            SerialNumberChanged();
        }

        private void SetTestPointStatus(DataGridView grid, int column, int row, TestStatus status)
        {
            grid[column, row].Value = _statuses.Images[status.ToString()];
        }

        private void UpdateMeasurementHistory(int scaleTestPointId, string serialNumber)
        {
            dataGridViewTestReadingHistory.Rows.Clear();
            foreach (TestReading reading in TestReading.GetMeasurementHistory(_dl, scaleTestPointId, serialNumber))
                dataGridViewTestReadingHistory.Rows.Add(reading.TestReadingTimestamp, reading.RawValue, reading.CalibratedValue, reading.LoginId);
        }

        /// <summary>
        /// Shows the automatic test plans of the serial's part type; the plan and its scales are
        /// picked again.
        /// </summary>
        private void SerialNumberChanged()
        {
            this.Text = "Test and Calibration - ID " + _currentOutputChannelSerialNumber;
            LoadTestPlans(TestPlan.GetTestPlans(_dl, _currentOutputChannelSerialNumber, false));
        }

        private void LoadTestPlans(List<TestPlan> testPlans)
        {
            listViewTestPlans.Items.Clear();
            listViewScales.Items.Clear();
            foreach (TestPlan testPlan in testPlans)
                listViewTestPlans.Items.Add(new ListViewItem(testPlan.TestPlanName) { Tag = testPlan, ToolTipText = testPlan.TestPlanType });
        }

        /// <summary>Lists the scales that the plan has points or ramps on.</summary>
        private void TestPlanChanged(TestPlan testPlan)
        {
            listViewScales.Items.Clear();
            ClearHistories();
            foreach (OutputChannelScale scale in OutputChannelScale.GetOutputChannelScales(_dl, _currentOutputChannelSerialNumber, testPlan.DatabaseId))
                listViewScales.Items.Add(new ListViewItem(scale.OutputChannelScaleName) { Tag = scale, ToolTipText = scale.OutputChannelScaleDescription });
        }

        /// <summary>
        /// Measures the selected test point and marks it with the verdict its stored readings give,
        /// as PartTypeStatusCheck reads them.
        /// </summary>
        private void buttonRead_Click(object sender, EventArgs e)
        {
            ScaleTestPoint point = GetCurrentScaleTestPoint();
            int? row = GetSelectedRow(dataGridViewTestPoints);
            if (point == null || row == null || listViewTestPlans.SelectedItems.Count != 1)
            {
                MessageBox.Show("Please select a point first");
                return;
            }
            SetTestPointStatus(dataGridViewTestPoints, TestPointStatusColumn.Index, row.Value, TestStatus.PartialData);
            UpdateUI();

            TestReading reading = MeasurePoint(point);
            TestPlan testPlan = (TestPlan)listViewTestPlans.SelectedItems[0].Tag;
            bool passed = reading != null && ScaleTestPoint.GetScaleTestPoints(_dl, point.ScaleId, _currentOutputChannelSerialNumber, testPlan.DatabaseId)
                                                           .Any(p => p.DatabaseId == point.DatabaseId && p.LastPassForCurrentDut != null);
            SetTestPointStatus(dataGridViewTestPoints, TestPointStatusColumn.Index, row.Value, passed ? TestStatus.Pass : TestStatus.Fail);
            UpdateMeasurementHistory(point.DatabaseId, _currentOutputChannelSerialNumber);
        }

        /// <summary>
        /// Connects the fixture's load, DC/DC supply and 100 mA range as the point or ramp needs.
        /// The IV system must be connected; without the CTF the fixture is left as it is.
        /// </summary>
        private bool SetupTestExecution(ExecutableTest test)
        {
            if (_simulateHardware)
            {
                return true;
            }
            if (!validateHardware(false))
            {
                return false;
            }
            if (_isCtfConnected)
            {
                _ctf.SetState(test.GetResistorId().GetValueOrDefault(), true, test.UseFlukeLowCurrentScale().GetValueOrDefault(), !test.UseCtfDcDc());
            }
            return true;
        }
    }
}
