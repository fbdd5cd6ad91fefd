using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace Fenmelin.Calibration
{
    public partial class TestAndCalibration
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The window's controls: the serial's plans and the selected plan's scales on the left,
        /// one tab per kind of point on the right. Dispose is in
        /// TestAndCalibration.CurrentScalesAndTemperature.cs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.userToolStripMenuItem = new ToolStripMenuItem("User");
            this.menuItemLogin = new ToolStripMenuItem("Login", null, this.menuItemLogin_Click, "menuItemLogin");
            this.menuItemLogout = new ToolStripMenuItem("Logout", null, this.menuItemLogout_Click, "menuItemLogout");
            this.managePermissionsToolStripMenuItem = new ToolStripMenuItem("Manage Permissions", null, this.managePermissionsToolStripMenuItem_Click, "managePermissionsToolStripMenuItem");
            this.ivSystemToolStripMenuItem = new ToolStripMenuItem("IV System");
            this.findIVSystemsToolStripMenuItem = new ToolStripMenuItem("Find IV Systems", null, this.findIVSystemsToolStripMenuItem_Click, "findIVSystemsToolStripMenuItem");
            this.channelsToolStripMenuItem = new ToolStripMenuItem("Channel");
            this.engineeringModeToolStripMenuItem = new ToolStripMenuItem("Engineering Mode", null, this.engineeringModeToolStripMenuItem_Click, "engineeringModeToolStripMenuItem");
            this.loadDefaultCalibrationToolStripMenuItem = new ToolStripMenuItem("Calibration Tables", null, this.loadDefaultCalibrationToolStripMenuItem_Click, "loadDefaultCalibrationToolStripMenuItem");
            this.ctfToolStripMenuItem = new ToolStripMenuItem("CTF");
            this.connectToCTFToolStripMenuItem = new ToolStripMenuItem("Connect to CTF", null, this.connectToCTFToolStripMenuItem_Click, "connectToCTFToolStripMenuItem");
            this.clickToolStripMenuItem = new ToolStripMenuItem("Reset CTF", null, this.clickToolStripMenuItem_Click, "clickToolStripMenuItem");
            this.cTFInterfaceToolStripMenuItem = new ToolStripMenuItem("CTF Interface", null, this.cTFInterfaceToolStripMenuItem_Click, "cTFInterfaceToolStripMenuItem");
            this.testToolStripMenuItem = new ToolStripMenuItem("Test");
            this.enterBarcodeToolStripMenuItem = new ToolStripMenuItem("Enter Barcodes", null, this.enterBarcodeToolStripMenuItem_Click_1, "enterBarcodeToolStripMenuItem");
            this.calibrateViaFileToolStripMenuItem = new ToolStripMenuItem("Load Test Plan File", null, this.calibrateViaFileToolStripMenuItem_Click, "calibrateViaFileToolStripMenuItem");
            this.autoCalibrateToolStripMenuItem = new ToolStripMenuItem("Autocalibrate", null, this.autoCalibrateToolStripMenuItem_Click, "autoCalibrateToolStripMenuItem");
            this.autoVerifyToolStripMenuItem = new ToolStripMenuItem("Autoverify", null, this.autoVerifyToolStripMenuItem_Click, "autoVerifyToolStripMenuItem");
            this.autocalifyToolStripMenuItem = new ToolStripMenuItem("Autocalibrate and Verify", null, this.autocalifyToolStripMenuItem_Click, "autocalifyToolStripMenuItem");
            this.autocalibrateAndVerifyCurrentScalesToolStripMenuItem = new ToolStripMenuItem("Autocalibrate and Verify Current Scales", null, this.autocalibrateAndVerifyCurrentScalesToolStripMenuItem_Click, "autocalibrateAndVerifyCurrentScalesToolStripMenuItem");
            this.autoverifyCurrentScaleToolStripMenuItem = new ToolStripMenuItem("Autoverify Current Scales", null, this.autoverifyCurrentScaleToolStripMenuItem_Click, "autoverifyCurrentScaleToolStripMenuItem");
            this.autocalibrateHVPSToolStripMenuItem = new ToolStripMenuItem("Autocalibrate HVPS", null, this.autocalibrateHVPSToolStripMenuItem_Click, "autocalibrateHVPSToolStripMenuItem");
            this.autocalibrateOutputVoltageToolStripMenuItem = new ToolStripMenuItem("Autocalibrate Output Voltage", null, this.autocalibrateOutputVoltageToolStripMenuItem_Click, "autocalibrateOutputVoltageToolStripMenuItem");
            this.contextMenuStripScaleTestPoints = new ContextMenuStrip(this.components);
            this.toolStripMenuItemRunTestPoints = new ToolStripMenuItem("Run All Test Points", null, this.toolStripMenuItemRunTestPoints_Click, "toolStripMenuItemRunTestPoints");
            this.contextMenuStripFoldback = new ContextMenuStrip(this.components);
            this.toolStripMenuItemRunSourceFoldback = new ToolStripMenuItem("Run Source Foldback", null, this.toolStripMenuItemRunSourceFoldback_Click, "toolStripMenuItemRunSourceFoldback");
            this.contextMenuStripCalibration = new ContextMenuStrip(this.components);
            this.toolStripMenuItemProgramAllPoints = new ToolStripMenuItem("Program All Points") { Name = "toolStripMenuItemProgramAllPoints" };
            this.toolStripMenuItemAutoCalibratePoint = new ToolStripMenuItem("Calibrate Scale", null, this.toolStripMenuItemAutoCalibratePoint_Click_1, "toolStripMenuItemAutoCalibratePoint");
            this.contextMenuStripVerification = new ContextMenuStrip(this.components);
            this.toolStripMenuItemVerifyScale = new ToolStripMenuItem("Verify Scale", null, this.toolStripMenuItemVerifyScale_Click, "toolStripMenuItemVerifyScale");
            this.contextMenuStripExternalPowerSupply = new ContextMenuStrip(this.components);
            this.toolStripMenuItemRunCalibration = new ToolStripMenuItem("Run Calibration") { Name = "toolStripMenuItemRunCalibration" };
            this.toolStripMenuItemRunVerification = new ToolStripMenuItem("Run Verification") { Name = "toolStripMenuItemRunVerification" };
            this.toolStripMenuItemRunCalibrationAndVerification = new ToolStripMenuItem("Run Calibration and Verification") { Name = "toolStripMenuItemRunCalibrationAndVerification" };
            this.runVerificationCompleteToolStripMenuItem = new ToolStripMenuItem("Run Complete Verification") { Name = "runVerificationCompleteToolStripMenuItem" };
            this.contextMenuStripTemperatureCal = new ContextMenuStrip(this.components);
            this.toolStripMenuItemProgramTempCalibration = new ToolStripMenuItem("Program Temperature Calibration") { Name = "toolStripMenuItemProgramTempCalibration" };
            this.toolStripMenuItemSetDefaultTempCalibration = new ToolStripMenuItem("Set Default Temperature Calibration") { Name = "toolStripMenuItemSetDefaultTempCalibration" };
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.splitContainerMain = new SplitContainer();
            this.listViewTestPlans = new ListView();
            this.listViewScales = new ListView();
            this.tabControlTests = new TabControl();
            this.tabPageTestPoints = new TabPage("Test Points");
            this.tabPageRamps = new TabPage("Ramps");
            this.tabPageFoldback = new TabPage("Current Foldback");
            this.tabPageCalibration = new TabPage("Calibration");
            this.tabPageVerification = new TabPage("Verification");
            this.tabPageExternalPowerSupply = new TabPage("Agilent Points");
            this.tabPageTemperature = new TabPage("Temperature");
            this.dataGridViewTestPoints = new DataGridView();
            this.TestPointNameColumn = new DataGridViewTextBoxColumn();
            this.TestPointMinimumValueColumn = new DataGridViewTextBoxColumn();
            this.TestPointMaximumValueColumn = new DataGridViewTextBoxColumn();
            this.TestPointStatusColumn = new DataGridViewImageColumn();
            this.dataGridViewTestReadingHistory = new DataGridView();
            this.buttonRead = new Button();
            this.dataGridViewTestRamps = new DataGridView();
            this.RampNameColumn = new DataGridViewTextBoxColumn();
            this.TestRampStatusColumn = new DataGridViewImageColumn();
            this.buttonRunRamp = new Button();
            this.zedGraphControl1 = new ZedGraphControl();
            this.zedGraphControl2 = new ZedGraphControl();
            this.dataGridViewCurrentFoldbackPoints = new DataGridView();
            this.ForceVoltageColumn = new DataGridViewTextBoxColumn();
            this.HvpsColumn = new DataGridViewTextBoxColumn();
            this.CurrentMinimumColumn = new DataGridViewTextBoxColumn();
            this.CurrentMaximumColumn = new DataGridViewTextBoxColumn();
            this.CurrentColumn = new DataGridViewTextBoxColumn();
            this.PassedTestColumn = new DataGridViewCheckBoxColumn();
            this.buttonDoFoldback = new Button();
            this.zedGraphControlCurrentFoldback = new ZedGraphControl();
            this.dataGridViewCalibrationPoints = new DataGridView();
            this.CalibrationPointNameColumn = new DataGridViewTextBoxColumn();
            this.InstrumentVoltageColumn = new DataGridViewTextBoxColumn();
            this.DmmReadingColumn = new DataGridViewTextBoxColumn();
            this.buttonReadCalibration = new Button();
            this.dataGridViewVerificationPoints = new DataGridView();
            this.VerificationPointNameColumn = new DataGridViewTextBoxColumn();
            this.ExpectedValueLowerLimitColumn = new DataGridViewTextBoxColumn();
            this.ExpectedValueUpperLimitColumn = new DataGridViewTextBoxColumn();
            this.VerificationCalibratedReadingColumn = new DataGridViewTextBoxColumn();
            this.VerificationMeterReadingColumn = new DataGridViewTextBoxColumn();
            this.VerificationLowerLimitColumn = new DataGridViewTextBoxColumn();
            this.VerificationUpperLimitColumn = new DataGridViewTextBoxColumn();
            this.VerificationPassedColumn = new DataGridViewCheckBoxColumn();
            this.buttonVerify = new Button();
            this.dataGridViewExternalPowerSupplyPoints = new DataGridView();
            this.columnState = new DataGridViewImageColumn();
            this.ColumnName = new DataGridViewTextBoxColumn();
            this.ColumnMin = new DataGridViewTextBoxColumn();
            this.ColumnMax = new DataGridViewTextBoxColumn();
            this.ColumnIsCalibrationPoint = new DataGridViewCheckBoxColumn();
            this.ColumnReading = new DataGridViewTextBoxColumn();
            this.ColumnCalibratedIVReading = new DataGridViewTextBoxColumn();
            this.ColumDmmReading = new DataGridViewTextBoxColumn();
            this.ColumnLowerTolerance = new DataGridViewTextBoxColumn();
            this.ColumnUpperTolerance = new DataGridViewTextBoxColumn();
            this.buttonRunPoint = new Button();
            this.dataGridViewTempCal = new DataGridView();
            this.ColumnReferenceTemperature = new DataGridViewTextBoxColumn();
            this.ColumnIsTemperatureCalibration = new DataGridViewCheckBoxColumn();
            this.ColumnMinPlausibleTempReading = new DataGridViewTextBoxColumn();
            this.ColumnMaxPlausibleTempReading = new DataGridViewTextBoxColumn();
            this.ColumnRunPoint = new DataGridViewButtonColumn();
            this.RawTemperatureMeasurement = new DataGridViewTextBoxColumn();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.userToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemLogin, this.menuItemLogout, this.managePermissionsToolStripMenuItem });
            this.ivSystemToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.findIVSystemsToolStripMenuItem, this.channelsToolStripMenuItem, this.engineeringModeToolStripMenuItem, this.loadDefaultCalibrationToolStripMenuItem });
            this.ctfToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.connectToCTFToolStripMenuItem, this.clickToolStripMenuItem, this.cTFInterfaceToolStripMenuItem });
            this.testToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.enterBarcodeToolStripMenuItem, this.calibrateViaFileToolStripMenuItem, this.autoCalibrateToolStripMenuItem,
                this.autoVerifyToolStripMenuItem, this.autocalifyToolStripMenuItem, this.autocalibrateAndVerifyCurrentScalesToolStripMenuItem, this.autoverifyCurrentScaleToolStripMenuItem,
                this.autocalibrateHVPSToolStripMenuItem, this.autocalibrateOutputVoltageToolStripMenuItem });
            // Channels 1 to 6 by their zero-based index, and the controller board (reference cell) as 255.
            for (int channel = 0; channel < 6; channel++)
                this.channelsToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Channel " + (channel + 1), null, this.channelToolStripMenuItem_Click) { Tag = channel, Checked = channel == 0 });
            this.channelsToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Controller Board", null, this.channelToolStripMenuItem_Click) { Tag = 255 });
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.userToolStripMenuItem, this.ivSystemToolStripMenuItem, this.ctfToolStripMenuItem, this.testToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // context menus
            // 
            this.contextMenuStripScaleTestPoints.Items.Add(this.toolStripMenuItemRunTestPoints);
            this.contextMenuStripScaleTestPoints.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStripScaleTestPoints_ItemClicked);
            this.contextMenuStripFoldback.Items.Add(this.toolStripMenuItemRunSourceFoldback);
            this.contextMenuStripCalibration.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemProgramAllPoints, this.toolStripMenuItemAutoCalibratePoint });
            this.contextMenuStripCalibration.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStripCalibration_ItemClicked);
            this.contextMenuStripVerification.Items.Add(this.toolStripMenuItemVerifyScale);
            this.contextMenuStripExternalPowerSupply.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemRunCalibration, this.toolStripMenuItemRunVerification,
                this.toolStripMenuItemRunCalibrationAndVerification, this.runVerificationCompleteToolStripMenuItem });
            this.contextMenuStripExternalPowerSupply.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStripExternalPowerSupply_ItemClicked);
            this.contextMenuStripTemperatureCal.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemProgramTempCalibration, this.toolStripMenuItemSetDefaultTempCalibration });
            this.contextMenuStripTemperatureCal.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStripTemperatureCal_ItemClicked);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.Add(this.toolStripStatusLabel1);
            this.statusStrip1.Name = "statusStrip1";
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Text = "Not connected to an IV system";
            // 
            // listViewTestPlans, listViewScales
            // 
            this.listViewTestPlans.Dock = DockStyle.Top;
            this.listViewTestPlans.HideSelection = false;
            this.listViewTestPlans.MultiSelect = false;
            this.listViewTestPlans.Name = "listViewTestPlans";
            this.listViewTestPlans.Size = new Size(220, 200);
            this.listViewTestPlans.View = View.List;
            this.listViewTestPlans.SelectedIndexChanged += new System.EventHandler(this.listViewTestPlans_SelectedIndexChanged);
            this.listViewScales.Dock = DockStyle.Fill;
            this.listViewScales.HideSelection = false;
            this.listViewScales.MultiSelect = false;
            this.listViewScales.Name = "listViewScales";
            this.listViewScales.View = View.List;
            this.listViewScales.SelectedIndexChanged += new System.EventHandler(this.listViewScales_SelectedIndexChanged);
            // 
            // Test Points
            // 
            this.TestPointNameColumn.HeaderText = "Test Point";
            this.TestPointNameColumn.Name = "TestPointNameColumn";
            this.TestPointMinimumValueColumn.HeaderText = "Minimum";
            this.TestPointMinimumValueColumn.Name = "TestPointMinimumValueColumn";
            this.TestPointMaximumValueColumn.HeaderText = "Maximum";
            this.TestPointMaximumValueColumn.Name = "TestPointMaximumValueColumn";
            this.TestPointStatusColumn.HeaderText = "Status";
            this.TestPointStatusColumn.Name = "TestPointStatusColumn";
            SetUpGrid(this.dataGridViewTestPoints, "dataGridViewTestPoints", DockStyle.Top, this.TestPointNameColumn, this.TestPointMinimumValueColumn, this.TestPointMaximumValueColumn, this.TestPointStatusColumn);
            this.dataGridViewTestPoints.ContextMenuStrip = this.contextMenuStripScaleTestPoints;
            this.dataGridViewTestPoints.SelectionChanged += new System.EventHandler(this.dataGridViewTestPoints_SelectionChanged);
            SetUpGrid(this.dataGridViewTestReadingHistory, "dataGridViewTestReadingHistory", DockStyle.Fill);
            this.dataGridViewTestReadingHistory.Columns.Add("HistoryTimestampColumn", "Time");
            this.dataGridViewTestReadingHistory.Columns.Add("HistoryRawValueColumn", "Raw Value");
            this.dataGridViewTestReadingHistory.Columns.Add("HistoryCalibratedValueColumn", "Calibrated Value");
            this.dataGridViewTestReadingHistory.Columns.Add("HistoryLoginColumn", "Login");
            SetUpButton(this.buttonRead, "buttonRead", "Read", this.buttonRead_Click);
            this.tabPageTestPoints.Controls.AddRange(new Control[] { this.dataGridViewTestReadingHistory, this.buttonRead, this.dataGridViewTestPoints });
            // 
            // Ramps
            // 
            this.RampNameColumn.HeaderText = "Ramp";
            this.RampNameColumn.Name = "RampNameColumn";
            this.TestRampStatusColumn.HeaderText = "Status";
            this.TestRampStatusColumn.Name = "TestRampStatusColumn";
            SetUpGrid(this.dataGridViewTestRamps, "dataGridViewTestRamps", DockStyle.Top, this.RampNameColumn, this.TestRampStatusColumn);
            SetUpButton(this.buttonRunRamp, "buttonRunRamp", "Run Ramp", this.buttonRunRamp_Click);
            this.zedGraphControl1.Dock = DockStyle.Left;
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.Size = new Size(470, 300);
            this.zedGraphControl2.Dock = DockStyle.Fill;
            this.zedGraphControl2.Name = "zedGraphControl2";
            this.tabPageRamps.Controls.AddRange(new Control[] { this.zedGraphControl2, this.zedGraphControl1, this.buttonRunRamp, this.dataGridViewTestRamps });
            // 
            // Current Foldback
            // 
            this.ForceVoltageColumn.HeaderText = "Force Voltage";
            this.ForceVoltageColumn.Name = "ForceVoltageColumn";
            this.HvpsColumn.HeaderText = "HVPS";
            this.HvpsColumn.Name = "HvpsColumn";
            this.CurrentMinimumColumn.HeaderText = "Minimum Current";
            this.CurrentMinimumColumn.Name = "CurrentMinimumColumn";
            this.CurrentMaximumColumn.HeaderText = "Maximum Current";
            this.CurrentMaximumColumn.Name = "CurrentMaximumColumn";
            this.CurrentColumn.HeaderText = "Current";
            this.CurrentColumn.Name = "CurrentColumn";
            this.PassedTestColumn.HeaderText = "Passed";
            this.PassedTestColumn.Name = "PassedTestColumn";
            SetUpGrid(this.dataGridViewCurrentFoldbackPoints, "dataGridViewCurrentFoldbackPoints", DockStyle.Top, this.ForceVoltageColumn, this.HvpsColumn, this.CurrentMinimumColumn,
                this.CurrentMaximumColumn, this.CurrentColumn, this.PassedTestColumn);
            this.dataGridViewCurrentFoldbackPoints.ContextMenuStrip = this.contextMenuStripFoldback;
            SetUpButton(this.buttonDoFoldback, "buttonDoFoldback", "Run Foldback", this.buttonDoFoldback_Click);
            this.zedGraphControlCurrentFoldback.Dock = DockStyle.Fill;
            this.zedGraphControlCurrentFoldback.Name = "zedGraphControlCurrentFoldback";
            this.tabPageFoldback.Controls.AddRange(new Control[] { this.zedGraphControlCurrentFoldback, this.buttonDoFoldback, this.dataGridViewCurrentFoldbackPoints });
            // 
            // Calibration
            // 
            this.CalibrationPointNameColumn.HeaderText = "Calibration Point";
            this.CalibrationPointNameColumn.Name = "CalibrationPointNameColumn";
            this.InstrumentVoltageColumn.HeaderText = "Raw Reading";
            this.InstrumentVoltageColumn.Name = "InstrumentVoltageColumn";
            this.DmmReadingColumn.HeaderText = "DMM Reading";
            this.DmmReadingColumn.Name = "DmmReadingColumn";
            SetUpGrid(this.dataGridViewCalibrationPoints, "dataGridViewCalibrationPoints", DockStyle.Top, this.CalibrationPointNameColumn, this.InstrumentVoltageColumn, this.DmmReadingColumn);
            this.dataGridViewCalibrationPoints.ContextMenuStrip = this.contextMenuStripCalibration;
            SetUpButton(this.buttonReadCalibration, "buttonReadCalibration", "Read Point", this.buttonReadCalibration_Click);
            this.tabPageCalibration.Controls.AddRange(new Control[] { this.buttonReadCalibration, this.dataGridViewCalibrationPoints });
            // 
            // Verification
            // 
            this.VerificationPointNameColumn.HeaderText = "Verification Point";
            this.VerificationPointNameColumn.Name = "VerificationPointNameColumn";
            this.ExpectedValueLowerLimitColumn.HeaderText = "Expected Minimum";
            this.ExpectedValueLowerLimitColumn.Name = "ExpectedValueLowerLimitColumn";
            this.ExpectedValueUpperLimitColumn.HeaderText = "Expected Maximum";
            this.ExpectedValueUpperLimitColumn.Name = "ExpectedValueUpperLimitColumn";
            this.VerificationCalibratedReadingColumn.HeaderText = "Calibrated Reading";
            this.VerificationCalibratedReadingColumn.Name = "VerificationCalibratedReadingColumn";
            this.VerificationMeterReadingColumn.HeaderText = "Meter Reading";
            this.VerificationMeterReadingColumn.Name = "VerificationMeterReadingColumn";
            this.VerificationLowerLimitColumn.HeaderText = "Lower Limit";
            this.VerificationLowerLimitColumn.Name = "VerificationLowerLimitColumn";
            this.VerificationUpperLimitColumn.HeaderText = "Upper Limit";
            this.VerificationUpperLimitColumn.Name = "VerificationUpperLimitColumn";
            this.VerificationPassedColumn.HeaderText = "Passed";
            this.VerificationPassedColumn.Name = "VerificationPassedColumn";
            SetUpGrid(this.dataGridViewVerificationPoints, "dataGridViewVerificationPoints", DockStyle.Top, this.VerificationPointNameColumn, this.ExpectedValueLowerLimitColumn,
                this.ExpectedValueUpperLimitColumn, this.VerificationCalibratedReadingColumn, this.VerificationMeterReadingColumn, this.VerificationLowerLimitColumn,
                this.VerificationUpperLimitColumn, this.VerificationPassedColumn);
            this.dataGridViewVerificationPoints.ContextMenuStrip = this.contextMenuStripVerification;
            SetUpButton(this.buttonVerify, "buttonVerify", "Verify Point", this.buttonVerify_Click);
            this.tabPageVerification.Controls.AddRange(new Control[] { this.buttonVerify, this.dataGridViewVerificationPoints });
            // 
            // Agilent Points
            // 
            this.columnState.HeaderText = "Status";
            this.columnState.Name = "columnState";
            this.ColumnName.HeaderText = "Point";
            this.ColumnName.Name = "ColumnName";
            this.ColumnMin.HeaderText = "Minimum";
            this.ColumnMin.Name = "ColumnMin";
            this.ColumnMax.HeaderText = "Maximum";
            this.ColumnMax.Name = "ColumnMax";
            this.ColumnIsCalibrationPoint.HeaderText = "Calibration Point";
            this.ColumnIsCalibrationPoint.Name = "ColumnIsCalibrationPoint";
            this.ColumnReading.HeaderText = "Raw Reading";
            this.ColumnReading.Name = "ColumnReading";
            this.ColumnCalibratedIVReading.HeaderText = "Calibrated Reading";
            this.ColumnCalibratedIVReading.Name = "ColumnCalibratedIVReading";
            this.ColumDmmReading.HeaderText = "DMM Reading";
            this.ColumDmmReading.Name = "ColumDmmReading";
            this.ColumnLowerTolerance.HeaderText = "Lower Tolerance";
            this.ColumnLowerTolerance.Name = "ColumnLowerTolerance";
            this.ColumnUpperTolerance.HeaderText = "Upper Tolerance";
            this.ColumnUpperTolerance.Name = "ColumnUpperTolerance";
            SetUpGrid(this.dataGridViewExternalPowerSupplyPoints, "dataGridViewExternalPowerSupplyPoints", DockStyle.Top, this.columnState, this.ColumnName, this.ColumnMin,
                this.ColumnMax, this.ColumnIsCalibrationPoint, this.ColumnReading, this.ColumnCalibratedIVReading, this.ColumDmmReading, this.ColumnLowerTolerance, this.ColumnUpperTolerance);
            this.dataGridViewExternalPowerSupplyPoints.ContextMenuStrip = this.contextMenuStripExternalPowerSupply;
            SetUpButton(this.buttonRunPoint, "buttonRunPoint", "Run Point", this.buttonRunPoint_Click);
            this.tabPageExternalPowerSupply.Controls.AddRange(new Control[] { this.buttonRunPoint, this.dataGridViewExternalPowerSupplyPoints });
            // 
            // Temperature
            // 
            this.ColumnReferenceTemperature.HeaderText = "Reference Temperature";
            this.ColumnReferenceTemperature.Name = "ColumnReferenceTemperature";
            this.ColumnIsTemperatureCalibration.HeaderText = "Calibration Point";
            this.ColumnIsTemperatureCalibration.Name = "ColumnIsTemperatureCalibration";
            this.ColumnMinPlausibleTempReading.HeaderText = "Minimum Plausible";
            this.ColumnMinPlausibleTempReading.Name = "ColumnMinPlausibleTempReading";
            this.ColumnMaxPlausibleTempReading.HeaderText = "Maximum Plausible";
            this.ColumnMaxPlausibleTempReading.Name = "ColumnMaxPlausibleTempReading";
            this.ColumnRunPoint.HeaderText = "";
            this.ColumnRunPoint.Name = "ColumnRunPoint";
            this.RawTemperatureMeasurement.HeaderText = "Reading";
            this.RawTemperatureMeasurement.Name = "RawTemperatureMeasurement";
            SetUpGrid(this.dataGridViewTempCal, "dataGridViewTempCal", DockStyle.Fill, this.ColumnReferenceTemperature, this.ColumnIsTemperatureCalibration,
                this.ColumnMinPlausibleTempReading, this.ColumnMaxPlausibleTempReading, this.ColumnRunPoint, this.RawTemperatureMeasurement);
            this.dataGridViewTempCal.ContextMenuStrip = this.contextMenuStripTemperatureCal;
            this.dataGridViewTempCal.CellClick += new DataGridViewCellEventHandler(this.dataGridViewTempCal_CellClick);
            this.tabPageTemperature.Controls.Add(this.dataGridViewTempCal);
            // 
            // tabControlTests
            // 
            this.tabControlTests.Dock = DockStyle.Fill;
            this.tabControlTests.Name = "tabControlTests";
            this.tabControlTests.TabPages.AddRange(new TabPage[] { this.tabPageTestPoints, this.tabPageRamps, this.tabPageFoldback, this.tabPageCalibration,
                this.tabPageVerification, this.tabPageExternalPowerSupply, this.tabPageTemperature });
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = DockStyle.Fill;
            this.splitContainerMain.FixedPanel = FixedPanel.Panel1;
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Size = new Size(1200, 714);
            this.splitContainerMain.Panel1.Controls.Add(this.listViewScales);
            this.splitContainerMain.Panel1.Controls.Add(this.listViewTestPlans);
            this.splitContainerMain.Panel2.Controls.Add(this.tabControlTests);
            this.splitContainerMain.SplitterDistance = 240;
            // 
            // TestAndCalibration
            // 
            this.ClientSize = new Size(1200, 760);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "TestAndCalibration";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Test and Calibration";
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static void SetUpGrid(DataGridView grid, string name, DockStyle dock, params DataGridViewColumn[] columns)
        {
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            grid.Columns.AddRange(columns);
            grid.Dock = dock;
            grid.Height = 260;
            grid.Name = name;
            grid.RowHeadersVisible = false;
        }

        private static void SetUpButton(Button button, string name, string text, System.EventHandler click)
        {
            button.Dock = DockStyle.Top;
            button.Name = name;
            button.Text = text;
            button.Click += click;
        }

        private MenuStrip menuStrip1;
        private ToolStripMenuItem userToolStripMenuItem;
        private ToolStripMenuItem menuItemLogin;
        private ToolStripMenuItem menuItemLogout;
        private ToolStripMenuItem managePermissionsToolStripMenuItem;
        private ToolStripMenuItem ivSystemToolStripMenuItem;
        private ToolStripMenuItem findIVSystemsToolStripMenuItem;
        private ToolStripMenuItem channelsToolStripMenuItem;
        private ToolStripMenuItem engineeringModeToolStripMenuItem;
        private ToolStripMenuItem loadDefaultCalibrationToolStripMenuItem;
        private ToolStripMenuItem ctfToolStripMenuItem;
        private ToolStripMenuItem connectToCTFToolStripMenuItem;
        private ToolStripMenuItem clickToolStripMenuItem;
        private ToolStripMenuItem cTFInterfaceToolStripMenuItem;
        private ToolStripMenuItem testToolStripMenuItem;
        private ToolStripMenuItem enterBarcodeToolStripMenuItem;
        private ToolStripMenuItem calibrateViaFileToolStripMenuItem;
        private ToolStripMenuItem autoCalibrateToolStripMenuItem;
        private ToolStripMenuItem autoVerifyToolStripMenuItem;
        private ToolStripMenuItem autocalifyToolStripMenuItem;
        private ToolStripMenuItem autocalibrateAndVerifyCurrentScalesToolStripMenuItem;
        private ToolStripMenuItem autoverifyCurrentScaleToolStripMenuItem;
        private ToolStripMenuItem autocalibrateHVPSToolStripMenuItem;
        private ToolStripMenuItem autocalibrateOutputVoltageToolStripMenuItem;
        private ContextMenuStrip contextMenuStripScaleTestPoints;
        private ToolStripMenuItem toolStripMenuItemRunTestPoints;
        private ContextMenuStrip contextMenuStripFoldback;
        private ToolStripMenuItem toolStripMenuItemRunSourceFoldback;
        private ContextMenuStrip contextMenuStripCalibration;
        private ToolStripMenuItem toolStripMenuItemProgramAllPoints;
        private ToolStripMenuItem toolStripMenuItemAutoCalibratePoint;
        private ContextMenuStrip contextMenuStripVerification;
        private ToolStripMenuItem toolStripMenuItemVerifyScale;
        private ContextMenuStrip contextMenuStripExternalPowerSupply;
        private ToolStripMenuItem toolStripMenuItemRunCalibration;
        private ToolStripMenuItem toolStripMenuItemRunVerification;
        private ToolStripMenuItem toolStripMenuItemRunCalibrationAndVerification;
        private ToolStripMenuItem runVerificationCompleteToolStripMenuItem;
        private ContextMenuStrip contextMenuStripTemperatureCal;
        private ToolStripMenuItem toolStripMenuItemProgramTempCalibration;
        private ToolStripMenuItem toolStripMenuItemSetDefaultTempCalibration;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private SplitContainer splitContainerMain;
        private ListView listViewTestPlans;
        private ListView listViewScales;
        private TabControl tabControlTests;
        private TabPage tabPageTestPoints;
        private TabPage tabPageRamps;
        private TabPage tabPageFoldback;
        private TabPage tabPageCalibration;
        private TabPage tabPageVerification;
        private TabPage tabPageExternalPowerSupply;
        private TabPage tabPageTemperature;
        private DataGridView dataGridViewTestPoints;
        private DataGridViewTextBoxColumn TestPointNameColumn;
        private DataGridViewTextBoxColumn TestPointMinimumValueColumn;
        private DataGridViewTextBoxColumn TestPointMaximumValueColumn;
        private DataGridViewImageColumn TestPointStatusColumn;
        private DataGridView dataGridViewTestReadingHistory;
        private Button buttonRead;
        private DataGridView dataGridViewTestRamps;
        private DataGridViewTextBoxColumn RampNameColumn;
        private DataGridViewImageColumn TestRampStatusColumn;
        private Button buttonRunRamp;
        private ZedGraphControl zedGraphControl1;
        private ZedGraphControl zedGraphControl2;
        private DataGridView dataGridViewCurrentFoldbackPoints;
        private DataGridViewTextBoxColumn ForceVoltageColumn;
        private DataGridViewTextBoxColumn HvpsColumn;
        private DataGridViewTextBoxColumn CurrentMinimumColumn;
        private DataGridViewTextBoxColumn CurrentMaximumColumn;
        private DataGridViewTextBoxColumn CurrentColumn;
        private DataGridViewCheckBoxColumn PassedTestColumn;
        private Button buttonDoFoldback;
        private ZedGraphControl zedGraphControlCurrentFoldback;
        private DataGridView dataGridViewCalibrationPoints;
        private DataGridViewTextBoxColumn CalibrationPointNameColumn;
        private DataGridViewTextBoxColumn InstrumentVoltageColumn;
        private DataGridViewTextBoxColumn DmmReadingColumn;
        private Button buttonReadCalibration;
        private DataGridView dataGridViewVerificationPoints;
        private DataGridViewTextBoxColumn VerificationPointNameColumn;
        private DataGridViewTextBoxColumn ExpectedValueLowerLimitColumn;
        private DataGridViewTextBoxColumn ExpectedValueUpperLimitColumn;
        private DataGridViewTextBoxColumn VerificationCalibratedReadingColumn;
        private DataGridViewTextBoxColumn VerificationMeterReadingColumn;
        private DataGridViewTextBoxColumn VerificationLowerLimitColumn;
        private DataGridViewTextBoxColumn VerificationUpperLimitColumn;
        private DataGridViewCheckBoxColumn VerificationPassedColumn;
        private Button buttonVerify;
        private DataGridView dataGridViewExternalPowerSupplyPoints;
        private DataGridViewImageColumn columnState;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn ColumnMin;
        private DataGridViewTextBoxColumn ColumnMax;
        private DataGridViewCheckBoxColumn ColumnIsCalibrationPoint;
        private DataGridViewTextBoxColumn ColumnReading;
        private DataGridViewTextBoxColumn ColumnCalibratedIVReading;
        private DataGridViewTextBoxColumn ColumDmmReading;
        private DataGridViewTextBoxColumn ColumnLowerTolerance;
        private DataGridViewTextBoxColumn ColumnUpperTolerance;
        private Button buttonRunPoint;
        private DataGridView dataGridViewTempCal;
        private DataGridViewTextBoxColumn ColumnReferenceTemperature;
        private DataGridViewCheckBoxColumn ColumnIsTemperatureCalibration;
        private DataGridViewTextBoxColumn ColumnMinPlausibleTempReading;
        private DataGridViewTextBoxColumn ColumnMaxPlausibleTempReading;
        private DataGridViewButtonColumn ColumnRunPoint;
        private DataGridViewTextBoxColumn RawTemperatureMeasurement;
    }
}
