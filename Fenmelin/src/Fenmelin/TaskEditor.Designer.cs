namespace Fenmelin
{
  partial class TaskEditor
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControlTaskDetails = new System.Windows.Forms.TabControl();
      this.tabPageTaskControl = new System.Windows.Forms.TabPage();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.groupBoxTestStartConditions = new System.Windows.Forms.GroupBox();
      this.groupBoxTaskStartTimeDetails = new System.Windows.Forms.GroupBox();
      this.labelStartTimeDelayHeader = new System.Windows.Forms.Label();
      this.startSecs = new System.Windows.Forms.NumericUpDown();
      this.startMins = new System.Windows.Forms.NumericUpDown();
      this.startHours = new System.Windows.Forms.NumericUpDown();
      this.startDays = new System.Windows.Forms.NumericUpDown();
      this.comboBoxTaskStartCondition = new System.Windows.Forms.ComboBox();
      this.groupBoxTaskStartTemperatureDetails = new System.Windows.Forms.GroupBox();
      this.labelStartTemperature = new System.Windows.Forms.Label();
      this.numericStartTemperature = new System.Windows.Forms.NumericUpDown();
      this.numericStartTemperatureTolerance = new System.Windows.Forms.NumericUpDown();
      this.groupBoxTaskEndCondition = new System.Windows.Forms.GroupBox();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this.comboBoxTaskEndCondition = new System.Windows.Forms.ComboBox();
      this.groupBoxTestEndTimeDelay = new System.Windows.Forms.GroupBox();
      this.labelTestEndTime = new System.Windows.Forms.Label();
      this.endSecs = new System.Windows.Forms.NumericUpDown();
      this.endMins = new System.Windows.Forms.NumericUpDown();
      this.endHours = new System.Windows.Forms.NumericUpDown();
      this.endDays = new System.Windows.Forms.NumericUpDown();
      this.groupBoxUvAccumulation = new System.Windows.Forms.GroupBox();
      this.label3 = new System.Windows.Forms.Label();
      this.labelMaxUvExposure = new System.Windows.Forms.Label();
      this.numericUpDownUvAccumulation = new System.Windows.Forms.NumericUpDown();
      this.groupBoxLightingCondition = new System.Windows.Forms.GroupBox();
      this.radioButtonDark = new System.Windows.Forms.RadioButton();
      this.radioButtonLight = new System.Windows.Forms.RadioButton();
      this.lightingProfile = new System.Windows.Forms.TabPage();
      this.lightingProfileNameComboBox = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.temperatureProfile = new System.Windows.Forms.TabPage();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.label2 = new System.Windows.Forms.Label();
      this.textBoxTemperatureTolerance = new System.Windows.Forms.TextBox();
      this.rampTemperatureCheckBox = new System.Windows.Forms.CheckBox();
      this.label28 = new System.Windows.Forms.Label();
      this.label27 = new System.Windows.Forms.Label();
      this.setPointTemp = new System.Windows.Forms.TextBox();
      this.rampGroupBox = new System.Windows.Forms.GroupBox();
      this.startTempSetpoint = new System.Windows.Forms.TextBox();
      this.timeLabel = new System.Windows.Forms.Label();
      this.endTempLabel = new System.Windows.Forms.Label();
      this.tempRampSeconds = new System.Windows.Forms.NumericUpDown();
      this.unitLabel = new System.Windows.Forms.Label();
      this.tempRampMinutes = new System.Windows.Forms.NumericUpDown();
      this.rampTimeLabel = new System.Windows.Forms.Label();
      this.addOn = new System.Windows.Forms.TabPage();
      this.tabControlIvRecipeControls = new System.Windows.Forms.TabControl();
      this.useIV = new System.Windows.Forms.CheckBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.coolDownStart = new System.Windows.Forms.CheckBox();
      this.tabControlTaskDetails.SuspendLayout();
      this.tabPageTaskControl.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.groupBoxTestStartConditions.SuspendLayout();
      this.groupBoxTaskStartTimeDetails.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.startSecs)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.startMins)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.startHours)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.startDays)).BeginInit();
      this.groupBoxTaskStartTemperatureDetails.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericStartTemperature)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericStartTemperatureTolerance)).BeginInit();
      this.groupBoxTaskEndCondition.SuspendLayout();
      this.flowLayoutPanel2.SuspendLayout();
      this.groupBoxTestEndTimeDelay.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.endSecs)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.endMins)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.endHours)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.endDays)).BeginInit();
      this.groupBoxUvAccumulation.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUvAccumulation)).BeginInit();
      this.groupBoxLightingCondition.SuspendLayout();
      this.lightingProfile.SuspendLayout();
      this.temperatureProfile.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.rampGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tempRampSeconds)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tempRampMinutes)).BeginInit();
      this.addOn.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControlTaskDetails
      // 
      this.tabControlTaskDetails.Controls.Add(this.tabPageTaskControl);
      this.tabControlTaskDetails.Controls.Add(this.lightingProfile);
      this.tabControlTaskDetails.Controls.Add(this.temperatureProfile);
      this.tabControlTaskDetails.Controls.Add(this.addOn);
      this.tabControlTaskDetails.Location = new System.Drawing.Point(0, 3);
      this.tabControlTaskDetails.Name = "tabControlTaskDetails";
      this.tabControlTaskDetails.SelectedIndex = 0;
      this.tabControlTaskDetails.Size = new System.Drawing.Size(530, 610);
      this.tabControlTaskDetails.TabIndex = 2;
      // 
      // tabPageTaskControl
      // 
      this.tabPageTaskControl.Controls.Add(this.flowLayoutPanel1);
      this.tabPageTaskControl.Location = new System.Drawing.Point(4, 22);
      this.tabPageTaskControl.Name = "tabPageTaskControl";
      this.tabPageTaskControl.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageTaskControl.Size = new System.Drawing.Size(522, 584);
      this.tabPageTaskControl.TabIndex = 3;
      this.tabPageTaskControl.Text = "Task Control";
      this.tabPageTaskControl.UseVisualStyleBackColor = true;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.groupBoxTestStartConditions);
      this.flowLayoutPanel1.Controls.Add(this.groupBoxTaskEndCondition);
      this.flowLayoutPanel1.Controls.Add(this.groupBoxLightingCondition);
      this.flowLayoutPanel1.Controls.Add(this.groupBox1);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(516, 578);
      this.flowLayoutPanel1.TabIndex = 17;
      // 
      // groupBoxTestStartConditions
      // 
      this.groupBoxTestStartConditions.AutoSize = true;
      this.groupBoxTestStartConditions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.groupBoxTestStartConditions.Controls.Add(this.groupBoxTaskStartTimeDetails);
      this.groupBoxTestStartConditions.Controls.Add(this.comboBoxTaskStartCondition);
      this.groupBoxTestStartConditions.Controls.Add(this.groupBoxTaskStartTemperatureDetails);
      this.groupBoxTestStartConditions.Location = new System.Drawing.Point(3, 3);
      this.groupBoxTestStartConditions.Name = "groupBoxTestStartConditions";
      this.groupBoxTestStartConditions.Size = new System.Drawing.Size(291, 150);
      this.groupBoxTestStartConditions.TabIndex = 15;
      this.groupBoxTestStartConditions.TabStop = false;
      this.groupBoxTestStartConditions.Text = "Test Start Conditions";
      // 
      // groupBoxTaskStartTimeDetails
      // 
      this.groupBoxTaskStartTimeDetails.Controls.Add(this.labelStartTimeDelayHeader);
      this.groupBoxTaskStartTimeDetails.Controls.Add(this.startSecs);
      this.groupBoxTaskStartTimeDetails.Controls.Add(this.startMins);
      this.groupBoxTaskStartTimeDetails.Controls.Add(this.startHours);
      this.groupBoxTaskStartTimeDetails.Controls.Add(this.startDays);
      this.groupBoxTaskStartTimeDetails.Location = new System.Drawing.Point(11, 53);
      this.groupBoxTaskStartTimeDetails.Name = "groupBoxTaskStartTimeDetails";
      this.groupBoxTaskStartTimeDetails.Size = new System.Drawing.Size(274, 78);
      this.groupBoxTaskStartTimeDetails.TabIndex = 9;
      this.groupBoxTaskStartTimeDetails.TabStop = false;
      this.groupBoxTaskStartTimeDetails.Text = "Test Start Delay Time";
      // 
      // labelStartTimeDelayHeader
      // 
      this.labelStartTimeDelayHeader.AutoSize = true;
      this.labelStartTimeDelayHeader.Location = new System.Drawing.Point(6, 21);
      this.labelStartTimeDelayHeader.Name = "labelStartTimeDelayHeader";
      this.labelStartTimeDelayHeader.Size = new System.Drawing.Size(168, 13);
      this.labelStartTimeDelayHeader.TabIndex = 8;
      this.labelStartTimeDelayHeader.Text = "Days         Hours     Mins       Secs";
      // 
      // startSecs
      // 
      this.startSecs.Location = new System.Drawing.Point(148, 39);
      this.startSecs.Name = "startSecs";
      this.startSecs.Size = new System.Drawing.Size(38, 20);
      this.startSecs.TabIndex = 7;
      this.startSecs.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // startMins
      // 
      this.startMins.Location = new System.Drawing.Point(104, 39);
      this.startMins.Name = "startMins";
      this.startMins.Size = new System.Drawing.Size(38, 20);
      this.startMins.TabIndex = 6;
      this.startMins.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // startHours
      // 
      this.startHours.Location = new System.Drawing.Point(60, 39);
      this.startHours.Name = "startHours";
      this.startHours.Size = new System.Drawing.Size(38, 20);
      this.startHours.TabIndex = 5;
      this.startHours.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // startDays
      // 
      this.startDays.Location = new System.Drawing.Point(9, 39);
      this.startDays.Name = "startDays";
      this.startDays.Size = new System.Drawing.Size(45, 20);
      this.startDays.TabIndex = 4;
      this.startDays.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // comboBoxTaskStartCondition
      // 
      this.comboBoxTaskStartCondition.FormattingEnabled = true;
      this.comboBoxTaskStartCondition.Items.AddRange(new object[] {
            "Immediately",
            "Delayed",
            "Average Temperature"});
      this.comboBoxTaskStartCondition.Location = new System.Drawing.Point(11, 26);
      this.comboBoxTaskStartCondition.Name = "comboBoxTaskStartCondition";
      this.comboBoxTaskStartCondition.Size = new System.Drawing.Size(274, 21);
      this.comboBoxTaskStartCondition.TabIndex = 2;
      this.comboBoxTaskStartCondition.SelectedIndexChanged += new System.EventHandler(this.taskStart_SelectedIndexChanged);
      // 
      // groupBoxTaskStartTemperatureDetails
      // 
      this.groupBoxTaskStartTemperatureDetails.Controls.Add(this.labelStartTemperature);
      this.groupBoxTaskStartTemperatureDetails.Controls.Add(this.numericStartTemperature);
      this.groupBoxTaskStartTemperatureDetails.Controls.Add(this.numericStartTemperatureTolerance);
      this.groupBoxTaskStartTemperatureDetails.Location = new System.Drawing.Point(11, 53);
      this.groupBoxTaskStartTemperatureDetails.Name = "groupBoxTaskStartTemperatureDetails";
      this.groupBoxTaskStartTemperatureDetails.Size = new System.Drawing.Size(274, 78);
      this.groupBoxTaskStartTemperatureDetails.TabIndex = 9;
      this.groupBoxTaskStartTemperatureDetails.TabStop = false;
      this.groupBoxTaskStartTemperatureDetails.Text = "Test Start Temperature";
      this.groupBoxTaskStartTemperatureDetails.Visible = false;
      // 
      // labelStartTemperature
      // 
      this.labelStartTemperature.AutoSize = true;
      this.labelStartTemperature.Location = new System.Drawing.Point(6, 21);
      this.labelStartTemperature.Name = "labelStartTemperature";
      this.labelStartTemperature.Size = new System.Drawing.Size(189, 13);
      this.labelStartTemperature.TabIndex = 8;
      this.labelStartTemperature.Text = "Start Temp. (°C)           Tolerance (±°C)";
      // 
      // numericStartTemperature
      // 
      this.numericStartTemperature.Location = new System.Drawing.Point(9, 39);
      this.numericStartTemperature.Name = "numericStartTemperature";
      this.numericStartTemperature.Size = new System.Drawing.Size(45, 20);
      this.numericStartTemperature.TabIndex = 4;
      this.numericStartTemperature.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
      // 
      // numericStartTemperatureTolerance
      // 
      this.numericStartTemperatureTolerance.Location = new System.Drawing.Point(124, 39);
      this.numericStartTemperatureTolerance.Name = "numericStartTemperatureTolerance";
      this.numericStartTemperatureTolerance.Size = new System.Drawing.Size(45, 20);
      this.numericStartTemperatureTolerance.TabIndex = 5;
      this.numericStartTemperatureTolerance.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
      // 
      // groupBoxTaskEndCondition
      // 
      this.groupBoxTaskEndCondition.AutoSize = true;
      this.groupBoxTaskEndCondition.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.groupBoxTaskEndCondition.Controls.Add(this.flowLayoutPanel2);
      this.groupBoxTaskEndCondition.Location = new System.Drawing.Point(3, 159);
      this.groupBoxTaskEndCondition.Name = "groupBoxTaskEndCondition";
      this.groupBoxTaskEndCondition.Size = new System.Drawing.Size(290, 216);
      this.groupBoxTaskEndCondition.TabIndex = 14;
      this.groupBoxTaskEndCondition.TabStop = false;
      this.groupBoxTaskEndCondition.Text = "Test End Conditions";
      // 
      // flowLayoutPanel2
      // 
      this.flowLayoutPanel2.AutoSize = true;
      this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.flowLayoutPanel2.Controls.Add(this.comboBoxTaskEndCondition);
      this.flowLayoutPanel2.Controls.Add(this.groupBoxTestEndTimeDelay);
      this.flowLayoutPanel2.Controls.Add(this.groupBoxUvAccumulation);
      this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
      this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 16);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      this.flowLayoutPanel2.Size = new System.Drawing.Size(284, 197);
      this.flowLayoutPanel2.TabIndex = 15;
      // 
      // comboBoxTaskEndCondition
      // 
      this.comboBoxTaskEndCondition.FormattingEnabled = true;
      this.comboBoxTaskEndCondition.Items.AddRange(new object[] {
            "Time Duration",
            "Time Duration or UV Accumulation"});
      this.comboBoxTaskEndCondition.Location = new System.Drawing.Point(3, 3);
      this.comboBoxTaskEndCondition.Name = "comboBoxTaskEndCondition";
      this.comboBoxTaskEndCondition.Size = new System.Drawing.Size(278, 21);
      this.comboBoxTaskEndCondition.TabIndex = 3;
      // 
      // groupBoxTestEndTimeDelay
      // 
      this.groupBoxTestEndTimeDelay.Controls.Add(this.labelTestEndTime);
      this.groupBoxTestEndTimeDelay.Controls.Add(this.endSecs);
      this.groupBoxTestEndTimeDelay.Controls.Add(this.endMins);
      this.groupBoxTestEndTimeDelay.Controls.Add(this.endHours);
      this.groupBoxTestEndTimeDelay.Controls.Add(this.endDays);
      this.groupBoxTestEndTimeDelay.Location = new System.Drawing.Point(3, 30);
      this.groupBoxTestEndTimeDelay.Name = "groupBoxTestEndTimeDelay";
      this.groupBoxTestEndTimeDelay.Size = new System.Drawing.Size(278, 76);
      this.groupBoxTestEndTimeDelay.TabIndex = 14;
      this.groupBoxTestEndTimeDelay.TabStop = false;
      this.groupBoxTestEndTimeDelay.Text = "Test Duration";
      // 
      // labelTestEndTime
      // 
      this.labelTestEndTime.AutoSize = true;
      this.labelTestEndTime.Location = new System.Drawing.Point(7, 23);
      this.labelTestEndTime.Name = "labelTestEndTime";
      this.labelTestEndTime.Size = new System.Drawing.Size(168, 13);
      this.labelTestEndTime.TabIndex = 13;
      this.labelTestEndTime.Text = "Days         Hours     Mins       Secs";
      // 
      // endSecs
      // 
      this.endSecs.Location = new System.Drawing.Point(149, 41);
      this.endSecs.Name = "endSecs";
      this.endSecs.Size = new System.Drawing.Size(38, 20);
      this.endSecs.TabIndex = 12;
      this.endSecs.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // endMins
      // 
      this.endMins.Location = new System.Drawing.Point(105, 41);
      this.endMins.Name = "endMins";
      this.endMins.Size = new System.Drawing.Size(38, 20);
      this.endMins.TabIndex = 11;
      this.endMins.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // endHours
      // 
      this.endHours.Location = new System.Drawing.Point(61, 41);
      this.endHours.Name = "endHours";
      this.endHours.Size = new System.Drawing.Size(38, 20);
      this.endHours.TabIndex = 10;
      this.endHours.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // endDays
      // 
      this.endDays.Location = new System.Drawing.Point(10, 41);
      this.endDays.Name = "endDays";
      this.endDays.Size = new System.Drawing.Size(45, 20);
      this.endDays.TabIndex = 9;
      this.endDays.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // groupBoxUvAccumulation
      // 
      this.groupBoxUvAccumulation.Controls.Add(this.label3);
      this.groupBoxUvAccumulation.Controls.Add(this.labelMaxUvExposure);
      this.groupBoxUvAccumulation.Controls.Add(this.numericUpDownUvAccumulation);
      this.groupBoxUvAccumulation.Location = new System.Drawing.Point(3, 112);
      this.groupBoxUvAccumulation.Name = "groupBoxUvAccumulation";
      this.groupBoxUvAccumulation.Size = new System.Drawing.Size(278, 82);
      this.groupBoxUvAccumulation.TabIndex = 16;
      this.groupBoxUvAccumulation.TabStop = false;
      this.groupBoxUvAccumulation.Text = "UV Accumulation";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(149, 47);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(46, 13);
      this.label3.TabIndex = 15;
      this.label3.Text = "kWh/m²";
      // 
      // labelMaxUvExposure
      // 
      this.labelMaxUvExposure.AutoSize = true;
      this.labelMaxUvExposure.Location = new System.Drawing.Point(7, 26);
      this.labelMaxUvExposure.Name = "labelMaxUvExposure";
      this.labelMaxUvExposure.Size = new System.Drawing.Size(98, 13);
      this.labelMaxUvExposure.TabIndex = 14;
      this.labelMaxUvExposure.Text = "Maximum Exposure";
      // 
      // numericUpDownUvAccumulation
      // 
      this.numericUpDownUvAccumulation.DecimalPlaces = 2;
      this.numericUpDownUvAccumulation.Location = new System.Drawing.Point(10, 45);
      this.numericUpDownUvAccumulation.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
      this.numericUpDownUvAccumulation.Name = "numericUpDownUvAccumulation";
      this.numericUpDownUvAccumulation.Size = new System.Drawing.Size(133, 20);
      this.numericUpDownUvAccumulation.TabIndex = 10;
      this.numericUpDownUvAccumulation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // groupBoxLightingCondition
      // 
      this.groupBoxLightingCondition.Controls.Add(this.radioButtonDark);
      this.groupBoxLightingCondition.Controls.Add(this.radioButtonLight);
      this.groupBoxLightingCondition.Location = new System.Drawing.Point(3, 381);
      this.groupBoxLightingCondition.Name = "groupBoxLightingCondition";
      this.groupBoxLightingCondition.Size = new System.Drawing.Size(291, 92);
      this.groupBoxLightingCondition.TabIndex = 16;
      this.groupBoxLightingCondition.TabStop = false;
      this.groupBoxLightingCondition.Text = "Lighting Condition";
      // 
      // radioButtonDark
      // 
      this.radioButtonDark.AutoSize = true;
      this.radioButtonDark.Location = new System.Drawing.Point(10, 52);
      this.radioButtonDark.Name = "radioButtonDark";
      this.radioButtonDark.Size = new System.Drawing.Size(48, 17);
      this.radioButtonDark.TabIndex = 1;
      this.radioButtonDark.Text = "Dark";
      this.radioButtonDark.UseVisualStyleBackColor = true;
      // 
      // radioButtonLight
      // 
      this.radioButtonLight.AutoSize = true;
      this.radioButtonLight.Checked = true;
      this.radioButtonLight.Location = new System.Drawing.Point(10, 29);
      this.radioButtonLight.Name = "radioButtonLight";
      this.radioButtonLight.Size = new System.Drawing.Size(48, 17);
      this.radioButtonLight.TabIndex = 0;
      this.radioButtonLight.TabStop = true;
      this.radioButtonLight.Text = "Light";
      this.radioButtonLight.UseVisualStyleBackColor = true;
      // 
      // lightingProfile
      // 
      this.lightingProfile.Controls.Add(this.lightingProfileNameComboBox);
      this.lightingProfile.Controls.Add(this.label1);
      this.lightingProfile.Location = new System.Drawing.Point(4, 22);
      this.lightingProfile.Name = "lightingProfile";
      this.lightingProfile.Padding = new System.Windows.Forms.Padding(3);
      this.lightingProfile.Size = new System.Drawing.Size(522, 584);
      this.lightingProfile.TabIndex = 0;
      this.lightingProfile.Text = "Lighting Profile";
      this.lightingProfile.UseVisualStyleBackColor = true;
      // 
      // lightingProfileNameComboBox
      // 
      this.lightingProfileNameComboBox.FormattingEnabled = true;
      this.lightingProfileNameComboBox.Location = new System.Drawing.Point(12, 28);
      this.lightingProfileNameComboBox.Name = "lightingProfileNameComboBox";
      this.lightingProfileNameComboBox.Size = new System.Drawing.Size(321, 21);
      this.lightingProfileNameComboBox.TabIndex = 8;
      this.lightingProfileNameComboBox.SelectedIndexChanged += new System.EventHandler(this.lightingProfileNameComboBox_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 12);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(38, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Name:";
      // 
      // temperatureProfile
      // 
      this.temperatureProfile.Controls.Add(this.groupBox5);
      this.temperatureProfile.Location = new System.Drawing.Point(4, 22);
      this.temperatureProfile.Name = "temperatureProfile";
      this.temperatureProfile.Padding = new System.Windows.Forms.Padding(3);
      this.temperatureProfile.Size = new System.Drawing.Size(522, 584);
      this.temperatureProfile.TabIndex = 1;
      this.temperatureProfile.Text = "Temperature Profile";
      this.temperatureProfile.UseVisualStyleBackColor = true;
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.label2);
      this.groupBox5.Controls.Add(this.textBoxTemperatureTolerance);
      this.groupBox5.Controls.Add(this.rampTemperatureCheckBox);
      this.groupBox5.Controls.Add(this.label28);
      this.groupBox5.Controls.Add(this.label27);
      this.groupBox5.Controls.Add(this.setPointTemp);
      this.groupBox5.Controls.Add(this.rampGroupBox);
      this.groupBox5.Location = new System.Drawing.Point(11, 10);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new System.Drawing.Size(448, 209);
      this.groupBox5.TabIndex = 12;
      this.groupBox5.TabStop = false;
      this.groupBox5.Text = "Temperature Ramp";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(248, 32);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(18, 13);
      this.label2.TabIndex = 24;
      this.label2.Text = "°C";
      // 
      // textBoxTemperatureTolerance
      // 
      this.textBoxTemperatureTolerance.Location = new System.Drawing.Point(202, 28);
      this.textBoxTemperatureTolerance.Name = "textBoxTemperatureTolerance";
      this.textBoxTemperatureTolerance.Size = new System.Drawing.Size(44, 20);
      this.textBoxTemperatureTolerance.TabIndex = 23;
      this.textBoxTemperatureTolerance.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // rampTemperatureCheckBox
      // 
      this.rampTemperatureCheckBox.AutoSize = true;
      this.rampTemperatureCheckBox.Location = new System.Drawing.Point(276, 31);
      this.rampTemperatureCheckBox.Name = "rampTemperatureCheckBox";
      this.rampTemperatureCheckBox.Size = new System.Drawing.Size(162, 17);
      this.rampTemperatureCheckBox.TabIndex = 21;
      this.rampTemperatureCheckBox.Text = "Perform Temperature Ramp?";
      this.rampTemperatureCheckBox.UseVisualStyleBackColor = true;
      this.rampTemperatureCheckBox.CheckedChanged += new System.EventHandler(this.rampTemperatureComboBox_CheckedChanged);
      // 
      // label28
      // 
      this.label28.AutoSize = true;
      this.label28.Location = new System.Drawing.Point(170, 32);
      this.label28.Name = "label28";
      this.label28.Size = new System.Drawing.Size(30, 13);
      this.label28.TabIndex = 13;
      this.label28.Text = "°C  ±";
      // 
      // label27
      // 
      this.label27.AutoSize = true;
      this.label27.Location = new System.Drawing.Point(5, 31);
      this.label27.Name = "label27";
      this.label27.Size = new System.Drawing.Size(113, 13);
      this.label27.TabIndex = 0;
      this.label27.Text = "Set Point Temperature";
      // 
      // setPointTemp
      // 
      this.setPointTemp.Location = new System.Drawing.Point(127, 28);
      this.setPointTemp.Name = "setPointTemp";
      this.setPointTemp.Size = new System.Drawing.Size(43, 20);
      this.setPointTemp.TabIndex = 5;
      this.setPointTemp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // rampGroupBox
      // 
      this.rampGroupBox.Controls.Add(this.startTempSetpoint);
      this.rampGroupBox.Controls.Add(this.timeLabel);
      this.rampGroupBox.Controls.Add(this.endTempLabel);
      this.rampGroupBox.Controls.Add(this.tempRampSeconds);
      this.rampGroupBox.Controls.Add(this.unitLabel);
      this.rampGroupBox.Controls.Add(this.tempRampMinutes);
      this.rampGroupBox.Controls.Add(this.rampTimeLabel);
      this.rampGroupBox.Location = new System.Drawing.Point(2, 54);
      this.rampGroupBox.Name = "rampGroupBox";
      this.rampGroupBox.Size = new System.Drawing.Size(442, 149);
      this.rampGroupBox.TabIndex = 22;
      this.rampGroupBox.TabStop = false;
      this.rampGroupBox.Text = "Ramp Parameters";
      this.rampGroupBox.Visible = false;
      // 
      // startTempSetpoint
      // 
      this.startTempSetpoint.Location = new System.Drawing.Point(125, 19);
      this.startTempSetpoint.Name = "startTempSetpoint";
      this.startTempSetpoint.Size = new System.Drawing.Size(44, 20);
      this.startTempSetpoint.TabIndex = 15;
      this.startTempSetpoint.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // timeLabel
      // 
      this.timeLabel.AutoSize = true;
      this.timeLabel.Location = new System.Drawing.Point(122, 48);
      this.timeLabel.Name = "timeLabel";
      this.timeLabel.Size = new System.Drawing.Size(89, 13);
      this.timeLabel.TabIndex = 20;
      this.timeLabel.Text = "Mins            Secs";
      // 
      // endTempLabel
      // 
      this.endTempLabel.AutoSize = true;
      this.endTempLabel.Location = new System.Drawing.Point(19, 22);
      this.endTempLabel.Name = "endTempLabel";
      this.endTempLabel.Size = new System.Drawing.Size(92, 13);
      this.endTempLabel.TabIndex = 14;
      this.endTempLabel.Text = "Start Temperature";
      // 
      // tempRampSeconds
      // 
      this.tempRampSeconds.Location = new System.Drawing.Point(180, 67);
      this.tempRampSeconds.Name = "tempRampSeconds";
      this.tempRampSeconds.Size = new System.Drawing.Size(37, 20);
      this.tempRampSeconds.TabIndex = 19;
      this.tempRampSeconds.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // unitLabel
      // 
      this.unitLabel.AutoSize = true;
      this.unitLabel.Location = new System.Drawing.Point(190, 22);
      this.unitLabel.Name = "unitLabel";
      this.unitLabel.Size = new System.Drawing.Size(14, 13);
      this.unitLabel.TabIndex = 16;
      this.unitLabel.Text = "C";
      // 
      // tempRampMinutes
      // 
      this.tempRampMinutes.Location = new System.Drawing.Point(117, 67);
      this.tempRampMinutes.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
      this.tempRampMinutes.Name = "tempRampMinutes";
      this.tempRampMinutes.Size = new System.Drawing.Size(52, 20);
      this.tempRampMinutes.TabIndex = 18;
      this.tempRampMinutes.ValueChanged += new System.EventHandler(this.updateTaskTime);
      // 
      // rampTimeLabel
      // 
      this.rampTimeLabel.AutoSize = true;
      this.rampTimeLabel.Location = new System.Drawing.Point(46, 69);
      this.rampTimeLabel.Name = "rampTimeLabel";
      this.rampTimeLabel.Size = new System.Drawing.Size(61, 13);
      this.rampTimeLabel.TabIndex = 17;
      this.rampTimeLabel.Text = "Ramp Time";
      // 
      // addOn
      // 
      this.addOn.Controls.Add(this.tabControlIvRecipeControls);
      this.addOn.Controls.Add(this.useIV);
      this.addOn.Location = new System.Drawing.Point(4, 22);
      this.addOn.Name = "addOn";
      this.addOn.Padding = new System.Windows.Forms.Padding(3);
      this.addOn.Size = new System.Drawing.Size(522, 584);
      this.addOn.TabIndex = 2;
      this.addOn.Text = "IV";
      this.addOn.UseVisualStyleBackColor = true;
      // 
      // tabControlIvRecipeControls
      // 
      this.tabControlIvRecipeControls.Location = new System.Drawing.Point(6, 28);
      this.tabControlIvRecipeControls.Name = "tabControlIvRecipeControls";
      this.tabControlIvRecipeControls.SelectedIndex = 0;
      this.tabControlIvRecipeControls.Size = new System.Drawing.Size(510, 553);
      this.tabControlIvRecipeControls.TabIndex = 3;
      // 
      // useIV
      // 
      this.useIV.AutoSize = true;
      this.useIV.Checked = true;
      this.useIV.CheckState = System.Windows.Forms.CheckState.Checked;
      this.useIV.Location = new System.Drawing.Point(6, 6);
      this.useIV.Name = "useIV";
      this.useIV.Size = new System.Drawing.Size(61, 17);
      this.useIV.TabIndex = 2;
      this.useIV.Text = "Use IV ";
      this.useIV.UseVisualStyleBackColor = true;
      this.useIV.CheckedChanged += new System.EventHandler(this.useIV_CheckedChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.coolDownStart);
      this.groupBox1.Location = new System.Drawing.Point(3, 479);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(291, 50);
      this.groupBox1.TabIndex = 17;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Cool Down";
      // 
      // coolDownStart
      // 
      this.coolDownStart.AutoSize = true;
      this.coolDownStart.Location = new System.Drawing.Point(10, 21);
      this.coolDownStart.Name = "coolDownStart";
      this.coolDownStart.Size = new System.Drawing.Size(115, 17);
      this.coolDownStart.TabIndex = 0;
      this.coolDownStart.Text = "Start of Cool Down";
      this.coolDownStart.UseVisualStyleBackColor = true;
      this.coolDownStart.CheckedChanged += new System.EventHandler(this.coolDownStart_CheckedChanged);
      // 
      // TaskEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tabControlTaskDetails);
      this.Name = "TaskEditor";
      this.Size = new System.Drawing.Size(532, 650);
      this.tabControlTaskDetails.ResumeLayout(false);
      this.tabPageTaskControl.ResumeLayout(false);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.groupBoxTestStartConditions.ResumeLayout(false);
      this.groupBoxTaskStartTimeDetails.ResumeLayout(false);
      this.groupBoxTaskStartTimeDetails.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.startSecs)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.startMins)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.startHours)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.startDays)).EndInit();
      this.groupBoxTaskStartTemperatureDetails.ResumeLayout(false);
      this.groupBoxTaskStartTemperatureDetails.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericStartTemperature)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericStartTemperatureTolerance)).EndInit();
      this.groupBoxTaskEndCondition.ResumeLayout(false);
      this.groupBoxTaskEndCondition.PerformLayout();
      this.flowLayoutPanel2.ResumeLayout(false);
      this.groupBoxTestEndTimeDelay.ResumeLayout(false);
      this.groupBoxTestEndTimeDelay.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.endSecs)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.endMins)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.endHours)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.endDays)).EndInit();
      this.groupBoxUvAccumulation.ResumeLayout(false);
      this.groupBoxUvAccumulation.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUvAccumulation)).EndInit();
      this.groupBoxLightingCondition.ResumeLayout(false);
      this.groupBoxLightingCondition.PerformLayout();
      this.lightingProfile.ResumeLayout(false);
      this.lightingProfile.PerformLayout();
      this.temperatureProfile.ResumeLayout(false);
      this.groupBox5.ResumeLayout(false);
      this.groupBox5.PerformLayout();
      this.rampGroupBox.ResumeLayout(false);
      this.rampGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tempRampSeconds)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tempRampMinutes)).EndInit();
      this.addOn.ResumeLayout(false);
      this.addOn.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TabControl tabControlTaskDetails;
    private System.Windows.Forms.TabPage tabPageTaskControl;
    private System.Windows.Forms.GroupBox groupBoxTestStartConditions;
    private System.Windows.Forms.GroupBox groupBoxTaskStartTimeDetails;
    private System.Windows.Forms.GroupBox groupBoxTaskStartTemperatureDetails;
    private System.Windows.Forms.Label labelStartTemperature;
    private System.Windows.Forms.NumericUpDown numericStartTemperature;
    private System.Windows.Forms.NumericUpDown numericStartTemperatureTolerance;
    private System.Windows.Forms.Label labelStartTimeDelayHeader;
    private System.Windows.Forms.NumericUpDown startSecs;
    private System.Windows.Forms.NumericUpDown startMins;
    private System.Windows.Forms.NumericUpDown startHours;
    private System.Windows.Forms.NumericUpDown startDays;
    private System.Windows.Forms.ComboBox comboBoxTaskStartCondition;
    private System.Windows.Forms.GroupBox groupBoxTaskEndCondition;
    private System.Windows.Forms.TabPage lightingProfile;
    private System.Windows.Forms.ComboBox lightingProfileNameComboBox;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TabPage temperatureProfile;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.CheckBox rampTemperatureCheckBox;
    private System.Windows.Forms.Label label28;
    private System.Windows.Forms.Label label27;
    private System.Windows.Forms.TextBox setPointTemp;
    private System.Windows.Forms.GroupBox rampGroupBox;
    private System.Windows.Forms.TextBox startTempSetpoint;
    private System.Windows.Forms.Label timeLabel;
    private System.Windows.Forms.Label endTempLabel;
    private System.Windows.Forms.NumericUpDown tempRampSeconds;
    private System.Windows.Forms.Label unitLabel;
    private System.Windows.Forms.NumericUpDown tempRampMinutes;
    private System.Windows.Forms.Label rampTimeLabel;
    private System.Windows.Forms.TabPage addOn;
    private System.Windows.Forms.CheckBox useIV;
    private System.Windows.Forms.TabControl tabControlIvRecipeControls;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox textBoxTemperatureTolerance;
    private System.Windows.Forms.GroupBox groupBoxLightingCondition;
    private System.Windows.Forms.RadioButton radioButtonDark;
    private System.Windows.Forms.RadioButton radioButtonLight;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.ComboBox comboBoxTaskEndCondition;
    private System.Windows.Forms.GroupBox groupBoxTestEndTimeDelay;
    private System.Windows.Forms.Label labelTestEndTime;
    private System.Windows.Forms.NumericUpDown endSecs;
    private System.Windows.Forms.NumericUpDown endMins;
    private System.Windows.Forms.NumericUpDown endHours;
    private System.Windows.Forms.NumericUpDown endDays;
    private System.Windows.Forms.GroupBox groupBoxUvAccumulation;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label labelMaxUvExposure;
    private System.Windows.Forms.NumericUpDown numericUpDownUvAccumulation;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.CheckBox coolDownStart;
  }
}
