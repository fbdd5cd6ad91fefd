namespace Fenmelin
{
	partial class IvRecipeControl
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
            this.ivsetup = new System.Windows.Forms.GroupBox();
            this.groupBoxModuleProperties = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxModuleArea = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.samplePerUpdate = new System.Windows.Forms.NumericUpDown();
            this.sampleBetweenUpdatesLabel = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.sweepFreqSecs = new System.Windows.Forms.NumericUpDown();
            this.sweepFreqMins = new System.Windows.Forms.NumericUpDown();
            this.ivMinsBetween = new System.Windows.Forms.NumericUpDown();
            this.label17 = new System.Windows.Forms.Label();
            this.performIVSweeps = new System.Windows.Forms.CheckBox();
            this.ivSecsBetween = new System.Windows.Forms.NumericUpDown();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.labelTrackingModeUnits = new System.Windows.Forms.Label();
            this.setupTrackingValue = new System.Windows.Forms.TextBox();
            this.trackingModes = new System.Windows.Forms.ComboBox();
            this.ivMode = new System.Windows.Forms.ComboBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.labelIvSourceLimitUnit = new System.Windows.Forms.Label();
            this.labelIvSourceLimit = new System.Windows.Forms.Label();
            this.textBoxSourceCurrentLimit = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.setupTemperatureSensor = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.setupAveraging = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.ivCurrentLimit = new System.Windows.Forms.TextBox();
            this.ivNumberOfDatapoints = new System.Windows.Forms.TextBox();
            this.ivEndVoltage = new System.Windows.Forms.TextBox();
            this.ivStartVoltage = new System.Windows.Forms.TextBox();
            this.buttonCopyToAllChannels = new System.Windows.Forms.Button();
            this.ivsetup.SuspendLayout();
            this.groupBoxModuleProperties.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.samplePerUpdate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sweepFreqSecs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sweepFreqMins)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ivMinsBetween)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ivSecsBetween)).BeginInit();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // ivsetup
            // 
            this.ivsetup.Controls.Add(this.groupBoxModuleProperties);
            this.ivsetup.Controls.Add(this.groupBox8);
            this.ivsetup.Controls.Add(this.groupBox7);
            this.ivsetup.Controls.Add(this.groupBox6);
            this.ivsetup.Location = new System.Drawing.Point(6, 5);
            this.ivsetup.Name = "ivsetup";
            this.ivsetup.Size = new System.Drawing.Size(484, 439);
            this.ivsetup.TabIndex = 13;
            this.ivsetup.TabStop = false;
            this.ivsetup.Text = "IV Setup";
            // 
            // groupBoxModuleProperties
            // 
            this.groupBoxModuleProperties.Controls.Add(this.label4);
            this.groupBoxModuleProperties.Controls.Add(this.textBoxModuleArea);
            this.groupBoxModuleProperties.Controls.Add(this.label1);
            this.groupBoxModuleProperties.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBoxModuleProperties.Location = new System.Drawing.Point(6, 356);
            this.groupBoxModuleProperties.Name = "groupBoxModuleProperties";
            this.groupBoxModuleProperties.Size = new System.Drawing.Size(471, 77);
            this.groupBoxModuleProperties.TabIndex = 71;
            this.groupBoxModuleProperties.TabStop = false;
            this.groupBoxModuleProperties.Text = "Module Properties";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(203, 39);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(18, 13);
            this.label4.TabIndex = 60;
            this.label4.Text = "m²";
            // 
            // textBoxModuleArea
            // 
            this.textBoxModuleArea.Location = new System.Drawing.Point(124, 36);
            this.textBoxModuleArea.Name = "textBoxModuleArea";
            this.textBoxModuleArea.Size = new System.Drawing.Size(73, 20);
            this.textBoxModuleArea.TabIndex = 3;
            this.textBoxModuleArea.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(88, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Area:";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.samplePerUpdate);
            this.groupBox8.Controls.Add(this.sampleBetweenUpdatesLabel);
            this.groupBox8.Controls.Add(this.label31);
            this.groupBox8.Controls.Add(this.sweepFreqSecs);
            this.groupBox8.Controls.Add(this.sweepFreqMins);
            this.groupBox8.Controls.Add(this.ivMinsBetween);
            this.groupBox8.Controls.Add(this.label17);
            this.groupBox8.Controls.Add(this.performIVSweeps);
            this.groupBox8.Controls.Add(this.ivSecsBetween);
            this.groupBox8.Cursor = System.Windows.Forms.Cursors.Default;
            this.groupBox8.Location = new System.Drawing.Point(11, 88);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(466, 123);
            this.groupBox8.TabIndex = 70;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Timing";
            // 
            // samplePerUpdate
            // 
            this.samplePerUpdate.Location = new System.Drawing.Point(208, 60);
            this.samplePerUpdate.Name = "samplePerUpdate";
            this.samplePerUpdate.Size = new System.Drawing.Size(52, 20);
            this.samplePerUpdate.TabIndex = 70;
            this.samplePerUpdate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.samplePerUpdate.ValueChanged += new System.EventHandler(this.samplePerUpdate_ValueChanged);
            // 
            // sampleBetweenUpdatesLabel
            // 
            this.sampleBetweenUpdatesLabel.AutoSize = true;
            this.sampleBetweenUpdatesLabel.Location = new System.Drawing.Point(63, 62);
            this.sampleBetweenUpdatesLabel.Name = "sampleBetweenUpdatesLabel";
            this.sampleBetweenUpdatesLabel.Size = new System.Drawing.Size(130, 13);
            this.sampleBetweenUpdatesLabel.TabIndex = 69;
            this.sampleBetweenUpdatesLabel.Text = "Samples Between Update";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(214, 13);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(89, 13);
            this.label31.TabIndex = 67;
            this.label31.Text = "Mins            Secs";
            // 
            // sweepFreqSecs
            // 
            this.sweepFreqSecs.Location = new System.Drawing.Point(271, 87);
            this.sweepFreqSecs.Name = "sweepFreqSecs";
            this.sweepFreqSecs.Size = new System.Drawing.Size(37, 20);
            this.sweepFreqSecs.TabIndex = 66;
            this.sweepFreqSecs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sweepFreqMins
            // 
            this.sweepFreqMins.Location = new System.Drawing.Point(208, 87);
            this.sweepFreqMins.Maximum = new decimal(new int[] {
            6000,
            0,
            0,
            0});
            this.sweepFreqMins.Name = "sweepFreqMins";
            this.sweepFreqMins.Size = new System.Drawing.Size(52, 20);
            this.sweepFreqMins.TabIndex = 65;
            this.sweepFreqMins.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ivMinsBetween
            // 
            this.ivMinsBetween.Location = new System.Drawing.Point(208, 32);
            this.ivMinsBetween.Maximum = new decimal(new int[] {
            6000,
            0,
            0,
            0});
            this.ivMinsBetween.Name = "ivMinsBetween";
            this.ivMinsBetween.Size = new System.Drawing.Size(52, 20);
            this.ivMinsBetween.TabIndex = 14;
            this.ivMinsBetween.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(74, 34);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(118, 13);
            this.label17.TabIndex = 13;
            this.label17.Text = "Time Between Updates";
            // 
            // performIVSweeps
            // 
            this.performIVSweeps.AutoSize = true;
            this.performIVSweeps.Location = new System.Drawing.Point(41, 88);
            this.performIVSweeps.Name = "performIVSweeps";
            this.performIVSweeps.Size = new System.Drawing.Size(154, 17);
            this.performIVSweeps.TabIndex = 68;
            this.performIVSweeps.Text = "Perform Interval IV Sweeps";
            this.performIVSweeps.UseVisualStyleBackColor = true;
            // 
            // ivSecsBetween
            // 
            this.ivSecsBetween.Location = new System.Drawing.Point(271, 32);
            this.ivSecsBetween.Name = "ivSecsBetween";
            this.ivSecsBetween.Size = new System.Drawing.Size(37, 20);
            this.ivSecsBetween.TabIndex = 15;
            this.ivSecsBetween.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.labelTrackingModeUnits);
            this.groupBox7.Controls.Add(this.setupTrackingValue);
            this.groupBox7.Controls.Add(this.trackingModes);
            this.groupBox7.Controls.Add(this.ivMode);
            this.groupBox7.Location = new System.Drawing.Point(11, 16);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(466, 69);
            this.groupBox7.TabIndex = 69;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Mode";
            // 
            // labelTrackingModeUnits
            // 
            this.labelTrackingModeUnits.AutoSize = true;
            this.labelTrackingModeUnits.Location = new System.Drawing.Point(308, 43);
            this.labelTrackingModeUnits.Name = "labelTrackingModeUnits";
            this.labelTrackingModeUnits.Size = new System.Drawing.Size(35, 13);
            this.labelTrackingModeUnits.TabIndex = 65;
            this.labelTrackingModeUnits.Text = "label4";
            // 
            // setupTrackingValue
            // 
            this.setupTrackingValue.Location = new System.Drawing.Point(242, 40);
            this.setupTrackingValue.Name = "setupTrackingValue";
            this.setupTrackingValue.Size = new System.Drawing.Size(60, 20);
            this.setupTrackingValue.TabIndex = 64;
            // 
            // trackingModes
            // 
            this.trackingModes.FormattingEnabled = true;
            this.trackingModes.Items.AddRange(new object[] {
            "MPP TRACKING",
            "VOC TRACKING",
            "ISC TRACKING",
            "FIXED VOLTAGE",
            "FIXED CURRENT"});
            this.trackingModes.Location = new System.Drawing.Point(47, 39);
            this.trackingModes.Name = "trackingModes";
            this.trackingModes.Size = new System.Drawing.Size(189, 21);
            this.trackingModes.TabIndex = 63;
            this.trackingModes.SelectedIndexChanged += new System.EventHandler(this.trackingModes_SelectedIndexChanged);
            // 
            // ivMode
            // 
            this.ivMode.FormattingEnabled = true;
            this.ivMode.Items.AddRange(new object[] {
            "VOLTAGERAMP",
            "TRACKING"});
            this.ivMode.Location = new System.Drawing.Point(46, 12);
            this.ivMode.Name = "ivMode";
            this.ivMode.Size = new System.Drawing.Size(190, 21);
            this.ivMode.TabIndex = 4;
            this.ivMode.SelectedIndexChanged += new System.EventHandler(this.ivMode_SelectedIndexChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.labelIvSourceLimitUnit);
            this.groupBox6.Controls.Add(this.labelIvSourceLimit);
            this.groupBox6.Controls.Add(this.textBoxSourceCurrentLimit);
            this.groupBox6.Controls.Add(this.label3);
            this.groupBox6.Controls.Add(this.label2);
            this.groupBox6.Controls.Add(this.setupTemperatureSensor);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Controls.Add(this.setupAveraging);
            this.groupBox6.Controls.Add(this.label14);
            this.groupBox6.Controls.Add(this.label21);
            this.groupBox6.Controls.Add(this.label22);
            this.groupBox6.Controls.Add(this.label23);
            this.groupBox6.Controls.Add(this.label24);
            this.groupBox6.Controls.Add(this.label25);
            this.groupBox6.Controls.Add(this.ivCurrentLimit);
            this.groupBox6.Controls.Add(this.ivNumberOfDatapoints);
            this.groupBox6.Controls.Add(this.ivEndVoltage);
            this.groupBox6.Controls.Add(this.ivStartVoltage);
            this.groupBox6.Location = new System.Drawing.Point(9, 217);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(469, 133);
            this.groupBox6.TabIndex = 68;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "IV Configuration";
            // 
            // labelIvSourceLimitUnit
            // 
            this.labelIvSourceLimitUnit.AutoSize = true;
            this.labelIvSourceLimitUnit.Location = new System.Drawing.Point(428, 73);
            this.labelIvSourceLimitUnit.Name = "labelIvSourceLimitUnit";
            this.labelIvSourceLimitUnit.Size = new System.Drawing.Size(14, 13);
            this.labelIvSourceLimitUnit.TabIndex = 59;
            this.labelIvSourceLimitUnit.Text = "A";
            // 
            // labelIvSourceLimit
            // 
            this.labelIvSourceLimit.AutoSize = true;
            this.labelIvSourceLimit.Location = new System.Drawing.Point(220, 73);
            this.labelIvSourceLimit.Name = "labelIvSourceLimit";
            this.labelIvSourceLimit.Size = new System.Drawing.Size(118, 13);
            this.labelIvSourceLimit.TabIndex = 58;
            this.labelIvSourceLimit.Text = "IV Source Current Limit:";
            // 
            // textBoxSourceCurrentLimit
            // 
            this.textBoxSourceCurrentLimit.Location = new System.Drawing.Point(348, 70);
            this.textBoxSourceCurrentLimit.Name = "textBoxSourceCurrentLimit";
            this.textBoxSourceCurrentLimit.Size = new System.Drawing.Size(74, 20);
            this.textBoxSourceCurrentLimit.TabIndex = 57;
            this.textBoxSourceCurrentLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(202, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 13);
            this.label3.TabIndex = 56;
            this.label3.Text = "V";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(202, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(14, 13);
            this.label2.TabIndex = 55;
            this.label2.Text = "V";
            // 
            // setupTemperatureSensor
            // 
            this.setupTemperatureSensor.FormattingEnabled = true;
            this.setupTemperatureSensor.Items.AddRange(new object[] {
            "NA",
            "TC1",
            "TC2",
            "TC3",
            "TC4",
            "TC5",
            "TC6"});
            this.setupTemperatureSensor.Location = new System.Drawing.Point(123, 95);
            this.setupTemperatureSensor.Name = "setupTemperatureSensor";
            this.setupTemperatureSensor.Size = new System.Drawing.Size(101, 21);
            this.setupTemperatureSensor.TabIndex = 53;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 98);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(106, 13);
            this.label10.TabIndex = 54;
            this.label10.Text = "Temperature Sensor:";
            // 
            // setupAveraging
            // 
            this.setupAveraging.FormattingEnabled = true;
            this.setupAveraging.Location = new System.Drawing.Point(348, 16);
            this.setupAveraging.Name = "setupAveraging";
            this.setupAveraging.Size = new System.Drawing.Size(101, 21);
            this.setupAveraging.TabIndex = 48;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(254, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(84, 13);
            this.label14.TabIndex = 50;
            this.label14.Text = "Averaging Time:";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(428, 47);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(14, 13);
            this.label21.TabIndex = 10;
            this.label21.Text = "A";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(233, 47);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(105, 13);
            this.label22.TabIndex = 9;
            this.label22.Text = "IV Sink Current Limit:";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(4, 72);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(113, 13);
            this.label23.TabIndex = 8;
            this.label23.Text = "Number of Datapoints:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(49, 46);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(68, 13);
            this.label24.TabIndex = 7;
            this.label24.Text = "End Voltage:";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(46, 20);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(71, 13);
            this.label25.TabIndex = 6;
            this.label25.Text = "Start Voltage:";
            // 
            // ivCurrentLimit
            // 
            this.ivCurrentLimit.Location = new System.Drawing.Point(348, 44);
            this.ivCurrentLimit.Name = "ivCurrentLimit";
            this.ivCurrentLimit.Size = new System.Drawing.Size(74, 20);
            this.ivCurrentLimit.TabIndex = 3;
            this.ivCurrentLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ivNumberOfDatapoints
            // 
            this.ivNumberOfDatapoints.Location = new System.Drawing.Point(123, 69);
            this.ivNumberOfDatapoints.Name = "ivNumberOfDatapoints";
            this.ivNumberOfDatapoints.Size = new System.Drawing.Size(73, 20);
            this.ivNumberOfDatapoints.TabIndex = 2;
            this.ivNumberOfDatapoints.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ivEndVoltage
            // 
            this.ivEndVoltage.Location = new System.Drawing.Point(123, 43);
            this.ivEndVoltage.Name = "ivEndVoltage";
            this.ivEndVoltage.Size = new System.Drawing.Size(74, 20);
            this.ivEndVoltage.TabIndex = 1;
            this.ivEndVoltage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ivStartVoltage
            // 
            this.ivStartVoltage.Location = new System.Drawing.Point(123, 17);
            this.ivStartVoltage.Name = "ivStartVoltage";
            this.ivStartVoltage.Size = new System.Drawing.Size(73, 20);
            this.ivStartVoltage.TabIndex = 0;
            this.ivStartVoltage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // buttonCopyToAllChannels
            // 
            this.buttonCopyToAllChannels.Location = new System.Drawing.Point(349, 450);
            this.buttonCopyToAllChannels.Name = "buttonCopyToAllChannels";
            this.buttonCopyToAllChannels.Size = new System.Drawing.Size(125, 34);
            this.buttonCopyToAllChannels.TabIndex = 1;
            this.buttonCopyToAllChannels.Text = "Copy to all channels";
            this.buttonCopyToAllChannels.UseVisualStyleBackColor = true;
            this.buttonCopyToAllChannels.Click += new System.EventHandler(this.buttonCopyToAllChannels_Click);
            // 
            // IvRecipeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCopyToAllChannels);
            this.Controls.Add(this.ivsetup);
            this.Name = "IvRecipeControl";
            this.Size = new System.Drawing.Size(495, 497);
            this.ivsetup.ResumeLayout(false);
            this.groupBoxModuleProperties.ResumeLayout(false);
            this.groupBoxModuleProperties.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.samplePerUpdate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sweepFreqSecs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sweepFreqMins)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ivMinsBetween)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ivSecsBetween)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox ivsetup;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.NumericUpDown samplePerUpdate;
		private System.Windows.Forms.Label sampleBetweenUpdatesLabel;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.NumericUpDown sweepFreqSecs;
		private System.Windows.Forms.NumericUpDown sweepFreqMins;
		private System.Windows.Forms.NumericUpDown ivMinsBetween;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.CheckBox performIVSweeps;
		private System.Windows.Forms.NumericUpDown ivSecsBetween;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.TextBox setupTrackingValue;
		private System.Windows.Forms.ComboBox trackingModes;
		private System.Windows.Forms.ComboBox ivMode;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Button buttonCopyToAllChannels;
		private System.Windows.Forms.ComboBox setupTemperatureSensor;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox setupAveraging;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox ivCurrentLimit;
		private System.Windows.Forms.TextBox ivNumberOfDatapoints;
		private System.Windows.Forms.TextBox ivEndVoltage;
		private System.Windows.Forms.TextBox ivStartVoltage;
		private System.Windows.Forms.GroupBox groupBoxModuleProperties;
		private System.Windows.Forms.TextBox textBoxModuleArea;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelTrackingModeUnits;
		private System.Windows.Forms.Label labelIvSourceLimitUnit;
		private System.Windows.Forms.Label labelIvSourceLimit;
		private System.Windows.Forms.TextBox textBoxSourceCurrentLimit;
		private System.Windows.Forms.Label label4;
	}
}
