namespace Fenmelin
{
    partial class SensorCalibration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorCalibration));
            this.exitSensorCal = new System.Windows.Forms.Button();
            this.sensorPanel = new System.Windows.Forms.Panel();
            this.currentLampSet = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.modelNumber = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.serialNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.nextCalibrationDate = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.calibrationDate = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.sensorAddress = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonInitializeConnection = new System.Windows.Forms.Button();
            this.comPortName = new System.Windows.Forms.ComboBox();
            this.radioButtonPC = new System.Windows.Forms.RadioButton();
            this.radioButtonPLC = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.sensorPD2D = new System.Windows.Forms.TextBox();
            this.sensorPD2C = new System.Windows.Forms.TextBox();
            this.sensorPD2B = new System.Windows.Forms.TextBox();
            this.sensorPD2A = new System.Windows.Forms.TextBox();
            this.loadFromSensorButton = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.storeSensorButton = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.sensorPD1D = new System.Windows.Forms.TextBox();
            this.sensorPD1C = new System.Windows.Forms.TextBox();
            this.sensorPD1B = new System.Windows.Forms.TextBox();
            this.sensorPD1A = new System.Windows.Forms.TextBox();
            this.clearButton = new System.Windows.Forms.Button();
            this.SensorData = new System.Windows.Forms.TextBox();
            this.internalReadingsButton = new System.Windows.Forms.Button();
            this.Calibration = new System.Windows.Forms.GroupBox();
            this.lampSet = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.newCalDueDate = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.newCalDate = new System.Windows.Forms.TextBox();
            this.calPanel = new System.Windows.Forms.Panel();
            this.LoggingBox = new System.Windows.Forms.GroupBox();
            this.logBox = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.readCalibrated = new System.Windows.Forms.CheckBox();
            this.calibratedValue = new System.Windows.Forms.Label();
            this.checkboxMonitorOnOff = new System.Windows.Forms.CheckBox();
            this.monitorLabel = new System.Windows.Forms.Label();
            this.checkBoxLedOnOff = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonProgramDeviceAddress = new System.Windows.Forms.Button();
            this.buttonQueryDeviceAddress = new System.Windows.Forms.Button();
            this.textBoxDeviceAddress = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.checkBoxTemperatureControl = new System.Windows.Forms.CheckBox();
            this.numericUpDownLowerLimit = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownUpperLimit = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.buttonProgramThermostat = new System.Windows.Forms.Button();
            this.sensorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentLampSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.Calibration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lampSet)).BeginInit();
            this.calPanel.SuspendLayout();
            this.LoggingBox.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // exitSensorCal
            // 
            this.exitSensorCal.Location = new System.Drawing.Point(604, 128);
            this.exitSensorCal.Name = "exitSensorCal";
            this.exitSensorCal.Size = new System.Drawing.Size(81, 45);
            this.exitSensorCal.TabIndex = 0;
            this.exitSensorCal.Text = "Exit";
            this.exitSensorCal.UseVisualStyleBackColor = true;
            this.exitSensorCal.Click += new System.EventHandler(this.exitSensorCal_Click);
            // 
            // sensorPanel
            // 
            this.sensorPanel.Controls.Add(this.currentLampSet);
            this.sensorPanel.Controls.Add(this.label6);
            this.sensorPanel.Controls.Add(this.label10);
            this.sensorPanel.Controls.Add(this.modelNumber);
            this.sensorPanel.Controls.Add(this.label5);
            this.sensorPanel.Controls.Add(this.serialNumber);
            this.sensorPanel.Controls.Add(this.exitSensorCal);
            this.sensorPanel.Controls.Add(this.label4);
            this.sensorPanel.Controls.Add(this.nextCalibrationDate);
            this.sensorPanel.Controls.Add(this.label3);
            this.sensorPanel.Controls.Add(this.calibrationDate);
            this.sensorPanel.Controls.Add(this.pictureBox1);
            this.sensorPanel.Controls.Add(this.label1);
            this.sensorPanel.Controls.Add(this.sensorAddress);
            this.sensorPanel.Location = new System.Drawing.Point(12, 27);
            this.sensorPanel.Name = "sensorPanel";
            this.sensorPanel.Size = new System.Drawing.Size(723, 187);
            this.sensorPanel.TabIndex = 57;
            // 
            // currentLampSet
            // 
            this.currentLampSet.Location = new System.Drawing.Point(477, 21);
            this.currentLampSet.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            this.currentLampSet.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.currentLampSet.Name = "currentLampSet";
            this.currentLampSet.Size = new System.Drawing.Size(98, 20);
            this.currentLampSet.TabIndex = 79;
            this.currentLampSet.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.currentLampSet.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.currentLampSet.ValueChanged += new System.EventHandler(this.currentLampSet_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(150, 95);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 13);
            this.label6.TabIndex = 75;
            this.label6.Text = "Model Number:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(365, 23);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(100, 13);
            this.label10.TabIndex = 78;
            this.label10.Text = "Current Lamp Type:";
            // 
            // modelNumber
            // 
            this.modelNumber.Location = new System.Drawing.Point(241, 92);
            this.modelNumber.Name = "modelNumber";
            this.modelNumber.Size = new System.Drawing.Size(79, 20);
            this.modelNumber.TabIndex = 74;
            this.modelNumber.Text = "3";
            this.modelNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(153, 66);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 13);
            this.label5.TabIndex = 73;
            this.label5.Text = "Serial Number:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // serialNumber
            // 
            this.serialNumber.Location = new System.Drawing.Point(241, 63);
            this.serialNumber.Name = "serialNumber";
            this.serialNumber.Size = new System.Drawing.Size(79, 20);
            this.serialNumber.TabIndex = 72;
            this.serialNumber.Text = "3";
            this.serialNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(358, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(107, 13);
            this.label4.TabIndex = 71;
            this.label4.Text = "Next Calibration Due:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nextCalibrationDate
            // 
            this.nextCalibrationDate.Location = new System.Drawing.Point(477, 92);
            this.nextCalibrationDate.Name = "nextCalibrationDate";
            this.nextCalibrationDate.Size = new System.Drawing.Size(79, 20);
            this.nextCalibrationDate.TabIndex = 70;
            this.nextCalibrationDate.Text = "3";
            this.nextCalibrationDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(380, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 13);
            this.label3.TabIndex = 69;
            this.label3.Text = "Calibration Date:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // calibrationDate
            // 
            this.calibrationDate.Location = new System.Drawing.Point(478, 63);
            this.calibrationDate.Name = "calibrationDate";
            this.calibrationDate.Size = new System.Drawing.Size(79, 20);
            this.calibrationDate.TabIndex = 68;
            this.calibrationDate.Text = "3";
            this.calibrationDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(106, 89);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 67;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(145, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 61;
            this.label1.Text = "Sensor Address:";
            // 
            // sensorAddress
            // 
            this.sensorAddress.Location = new System.Drawing.Point(243, 20);
            this.sensorAddress.Name = "sensorAddress";
            this.sensorAddress.Size = new System.Drawing.Size(50, 20);
            this.sensorAddress.TabIndex = 57;
            this.sensorAddress.Text = "3";
            this.sensorAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonInitializeConnection);
            this.groupBox1.Controls.Add(this.comPortName);
            this.groupBox1.Controls.Add(this.radioButtonPC);
            this.groupBox1.Controls.Add(this.radioButtonPLC);
            this.groupBox1.Location = new System.Drawing.Point(13, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(270, 48);
            this.groupBox1.TabIndex = 80;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sensor Connection";
            // 
            // buttonInitializeConnection
            // 
            this.buttonInitializeConnection.Location = new System.Drawing.Point(181, 16);
            this.buttonInitializeConnection.Name = "buttonInitializeConnection";
            this.buttonInitializeConnection.Size = new System.Drawing.Size(75, 23);
            this.buttonInitializeConnection.TabIndex = 87;
            this.buttonInitializeConnection.Text = "Initialize";
            this.buttonInitializeConnection.UseVisualStyleBackColor = true;
            this.buttonInitializeConnection.Click += new System.EventHandler(this.buttonInitializeConnection_Click);
            // 
            // comPortName
            // 
            this.comPortName.FormattingEnabled = true;
            this.comPortName.Items.AddRange(new object[] {
            "COM1",
            "COM2",
            "COM3",
            "COM4"});
            this.comPortName.Location = new System.Drawing.Point(106, 18);
            this.comPortName.Name = "comPortName";
            this.comPortName.Size = new System.Drawing.Size(57, 21);
            this.comPortName.TabIndex = 2;
            this.comPortName.Text = "COM4";
            // 
            // radioButtonPC
            // 
            this.radioButtonPC.AutoSize = true;
            this.radioButtonPC.Location = new System.Drawing.Point(58, 20);
            this.radioButtonPC.Name = "radioButtonPC";
            this.radioButtonPC.Size = new System.Drawing.Size(39, 17);
            this.radioButtonPC.TabIndex = 1;
            this.radioButtonPC.Text = "PC";
            this.radioButtonPC.UseVisualStyleBackColor = true;
            this.radioButtonPC.CheckedChanged += new System.EventHandler(this.radioButtonPC_CheckedChanged);
            // 
            // radioButtonPLC
            // 
            this.radioButtonPLC.AutoSize = true;
            this.radioButtonPLC.Checked = true;
            this.radioButtonPLC.Location = new System.Drawing.Point(7, 20);
            this.radioButtonPLC.Name = "radioButtonPLC";
            this.radioButtonPLC.Size = new System.Drawing.Size(45, 17);
            this.radioButtonPLC.TabIndex = 0;
            this.radioButtonPLC.TabStop = true;
            this.radioButtonPLC.Text = "PLC";
            this.radioButtonPLC.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(239, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 66;
            this.label2.Text = "PD2 (UVA+B):";
            // 
            // sensorPD2D
            // 
            this.sensorPD2D.Location = new System.Drawing.Point(517, 82);
            this.sensorPD2D.Name = "sensorPD2D";
            this.sensorPD2D.Size = new System.Drawing.Size(60, 20);
            this.sensorPD2D.TabIndex = 65;
            this.sensorPD2D.Text = "1.0";
            this.sensorPD2D.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sensorPD2C
            // 
            this.sensorPD2C.Location = new System.Drawing.Point(453, 82);
            this.sensorPD2C.Name = "sensorPD2C";
            this.sensorPD2C.Size = new System.Drawing.Size(60, 20);
            this.sensorPD2C.TabIndex = 64;
            this.sensorPD2C.Text = "1.0";
            this.sensorPD2C.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sensorPD2B
            // 
            this.sensorPD2B.Location = new System.Drawing.Point(389, 82);
            this.sensorPD2B.Name = "sensorPD2B";
            this.sensorPD2B.Size = new System.Drawing.Size(60, 20);
            this.sensorPD2B.TabIndex = 63;
            this.sensorPD2B.Text = "1.0";
            this.sensorPD2B.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sensorPD2A
            // 
            this.sensorPD2A.Location = new System.Drawing.Point(325, 82);
            this.sensorPD2A.Name = "sensorPD2A";
            this.sensorPD2A.Size = new System.Drawing.Size(60, 20);
            this.sensorPD2A.TabIndex = 62;
            this.sensorPD2A.Text = "1.0";
            this.sensorPD2A.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // loadFromSensorButton
            // 
            this.loadFromSensorButton.Location = new System.Drawing.Point(609, 67);
            this.loadFromSensorButton.Name = "loadFromSensorButton";
            this.loadFromSensorButton.Size = new System.Drawing.Size(81, 42);
            this.loadFromSensorButton.TabIndex = 60;
            this.loadFromSensorButton.Text = "Load From Sensor";
            this.loadFromSensorButton.UseVisualStyleBackColor = true;
            this.loadFromSensorButton.Click += new System.EventHandler(this.buttonLoadFromSensor_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(252, 59);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(62, 13);
            this.label14.TabIndex = 59;
            this.label14.Text = "PD1 (UVB):";
            // 
            // storeSensorButton
            // 
            this.storeSensorButton.Location = new System.Drawing.Point(609, 19);
            this.storeSensorButton.Name = "storeSensorButton";
            this.storeSensorButton.Size = new System.Drawing.Size(81, 42);
            this.storeSensorButton.TabIndex = 56;
            this.storeSensorButton.Text = "Store to Sensor";
            this.storeSensorButton.UseVisualStyleBackColor = true;
            this.storeSensorButton.Click += new System.EventHandler(this.storeSensorButton_Click);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(350, 40);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(207, 13);
            this.label13.TabIndex = 54;
            this.label13.Text = "A                  B                    C                   D";
            // 
            // sensorPD1D
            // 
            this.sensorPD1D.Location = new System.Drawing.Point(517, 56);
            this.sensorPD1D.Name = "sensorPD1D";
            this.sensorPD1D.Size = new System.Drawing.Size(60, 20);
            this.sensorPD1D.TabIndex = 3;
            this.sensorPD1D.Text = "1.0";
            this.sensorPD1D.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sensorPD1C
            // 
            this.sensorPD1C.Location = new System.Drawing.Point(453, 56);
            this.sensorPD1C.Name = "sensorPD1C";
            this.sensorPD1C.Size = new System.Drawing.Size(60, 20);
            this.sensorPD1C.TabIndex = 2;
            this.sensorPD1C.Text = "1.0";
            this.sensorPD1C.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sensorPD1B
            // 
            this.sensorPD1B.Location = new System.Drawing.Point(389, 56);
            this.sensorPD1B.Name = "sensorPD1B";
            this.sensorPD1B.Size = new System.Drawing.Size(60, 20);
            this.sensorPD1B.TabIndex = 1;
            this.sensorPD1B.Text = "1.0";
            this.sensorPD1B.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // sensorPD1A
            // 
            this.sensorPD1A.Location = new System.Drawing.Point(325, 56);
            this.sensorPD1A.Name = "sensorPD1A";
            this.sensorPD1A.Size = new System.Drawing.Size(60, 20);
            this.sensorPD1A.TabIndex = 0;
            this.sensorPD1A.Text = "1.0";
            this.sensorPD1A.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // clearButton
            // 
            this.clearButton.Location = new System.Drawing.Point(644, 290);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(75, 36);
            this.clearButton.TabIndex = 55;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // SensorData
            // 
            this.SensorData.Location = new System.Drawing.Point(12, 249);
            this.SensorData.Multiline = true;
            this.SensorData.Name = "SensorData";
            this.SensorData.Size = new System.Drawing.Size(626, 142);
            this.SensorData.TabIndex = 58;
            // 
            // internalReadingsButton
            // 
            this.internalReadingsButton.Location = new System.Drawing.Point(644, 248);
            this.internalReadingsButton.Name = "internalReadingsButton";
            this.internalReadingsButton.Size = new System.Drawing.Size(75, 36);
            this.internalReadingsButton.TabIndex = 59;
            this.internalReadingsButton.Text = "Internal Readings";
            this.internalReadingsButton.UseVisualStyleBackColor = true;
            this.internalReadingsButton.Click += new System.EventHandler(this.internalReadingsButton_Click);
            // 
            // Calibration
            // 
            this.Calibration.Controls.Add(this.lampSet);
            this.Calibration.Controls.Add(this.label9);
            this.Calibration.Controls.Add(this.label7);
            this.Calibration.Controls.Add(this.newCalDueDate);
            this.Calibration.Controls.Add(this.label8);
            this.Calibration.Controls.Add(this.newCalDate);
            this.Calibration.Controls.Add(this.label2);
            this.Calibration.Controls.Add(this.sensorPD1A);
            this.Calibration.Controls.Add(this.sensorPD1B);
            this.Calibration.Controls.Add(this.sensorPD1C);
            this.Calibration.Controls.Add(this.sensorPD1D);
            this.Calibration.Controls.Add(this.label13);
            this.Calibration.Controls.Add(this.storeSensorButton);
            this.Calibration.Controls.Add(this.label14);
            this.Calibration.Controls.Add(this.loadFromSensorButton);
            this.Calibration.Controls.Add(this.sensorPD2A);
            this.Calibration.Controls.Add(this.sensorPD2D);
            this.Calibration.Controls.Add(this.sensorPD2B);
            this.Calibration.Controls.Add(this.sensorPD2C);
            this.Calibration.Location = new System.Drawing.Point(12, 127);
            this.Calibration.Name = "Calibration";
            this.Calibration.Size = new System.Drawing.Size(709, 116);
            this.Calibration.TabIndex = 60;
            this.Calibration.TabStop = false;
            this.Calibration.Text = "Calibration";
            // 
            // lampSet
            // 
            this.lampSet.Location = new System.Drawing.Point(132, 27);
            this.lampSet.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            this.lampSet.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.lampSet.Name = "lampSet";
            this.lampSet.Size = new System.Drawing.Size(98, 20);
            this.lampSet.TabIndex = 77;
            this.lampSet.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.lampSet.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.lampSet.ValueChanged += new System.EventHandler(this.lampSet_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(56, 29);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(63, 13);
            this.label9.TabIndex = 76;
            this.label9.Text = "Lamp Type:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 83);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(107, 13);
            this.label7.TabIndex = 75;
            this.label7.Text = "Next Calibration Due:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // newCalDueDate
            // 
            this.newCalDueDate.Location = new System.Drawing.Point(131, 80);
            this.newCalDueDate.Name = "newCalDueDate";
            this.newCalDueDate.Size = new System.Drawing.Size(79, 20);
            this.newCalDueDate.TabIndex = 74;
            this.newCalDueDate.Text = "3";
            this.newCalDueDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(34, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(85, 13);
            this.label8.TabIndex = 73;
            this.label8.Text = "Calibration Date:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // newCalDate
            // 
            this.newCalDate.Location = new System.Drawing.Point(132, 53);
            this.newCalDate.Name = "newCalDate";
            this.newCalDate.Size = new System.Drawing.Size(79, 20);
            this.newCalDate.TabIndex = 72;
            this.newCalDate.Text = "3";
            this.newCalDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // calPanel
            // 
            this.calPanel.Controls.Add(this.buttonProgramThermostat);
            this.calPanel.Controls.Add(this.label15);
            this.calPanel.Controls.Add(this.label12);
            this.calPanel.Controls.Add(this.numericUpDownUpperLimit);
            this.calPanel.Controls.Add(this.numericUpDownLowerLimit);
            this.calPanel.Controls.Add(this.checkBoxTemperatureControl);
            this.calPanel.Controls.Add(this.LoggingBox);
            this.calPanel.Controls.Add(this.groupBox4);
            this.calPanel.Controls.Add(this.checkBoxLedOnOff);
            this.calPanel.Controls.Add(this.groupBox1);
            this.calPanel.Controls.Add(this.Calibration);
            this.calPanel.Controls.Add(this.internalReadingsButton);
            this.calPanel.Controls.Add(this.SensorData);
            this.calPanel.Controls.Add(this.clearButton);
            this.calPanel.Controls.Add(this.groupBox2);
            this.calPanel.Controls.Add(this.groupBox3);
            this.calPanel.Location = new System.Drawing.Point(-3, 220);
            this.calPanel.Name = "calPanel";
            this.calPanel.Size = new System.Drawing.Size(738, 463);
            this.calPanel.TabIndex = 61;
            // 
            // LoggingBox
            // 
            this.LoggingBox.Controls.Add(this.logBox);
            this.LoggingBox.Location = new System.Drawing.Point(292, 11);
            this.LoggingBox.Name = "LoggingBox";
            this.LoggingBox.Size = new System.Drawing.Size(135, 47);
            this.LoggingBox.TabIndex = 87;
            this.LoggingBox.TabStop = false;
            this.LoggingBox.Text = "Logging";
            // 
            // logBox
            // 
            this.logBox.AutoSize = true;
            this.logBox.Location = new System.Drawing.Point(12, 25);
            this.logBox.Name = "logBox";
            this.logBox.Size = new System.Drawing.Size(55, 17);
            this.logBox.TabIndex = 0;
            this.logBox.Text = "on/off";
            this.logBox.UseVisualStyleBackColor = true;
            this.logBox.CheckedChanged += new System.EventHandler(this.logBox_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.readCalibrated);
            this.groupBox4.Controls.Add(this.calibratedValue);
            this.groupBox4.Controls.Add(this.checkboxMonitorOnOff);
            this.groupBox4.Controls.Add(this.monitorLabel);
            this.groupBox4.Location = new System.Drawing.Point(12, 69);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(709, 52);
            this.groupBox4.TabIndex = 86;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Monitor";
            // 
            // readCalibrated
            // 
            this.readCalibrated.AutoSize = true;
            this.readCalibrated.Location = new System.Drawing.Point(628, 14);
            this.readCalibrated.Name = "readCalibrated";
            this.readCalibrated.Size = new System.Drawing.Size(73, 30);
            this.readCalibrated.TabIndex = 82;
            this.readCalibrated.Text = "Calibrated\r\nRead";
            this.readCalibrated.UseVisualStyleBackColor = true;
            // 
            // calibratedValue
            // 
            this.calibratedValue.AutoSize = true;
            this.calibratedValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.calibratedValue.Location = new System.Drawing.Point(544, 15);
            this.calibratedValue.Name = "calibratedValue";
            this.calibratedValue.Size = new System.Drawing.Size(42, 26);
            this.calibratedValue.TabIndex = 80;
            this.calibratedValue.Text = "0.0";
            // 
            // checkboxMonitorOnOff
            // 
            this.checkboxMonitorOnOff.AutoSize = true;
            this.checkboxMonitorOnOff.Location = new System.Drawing.Point(6, 19);
            this.checkboxMonitorOnOff.Name = "checkboxMonitorOnOff";
            this.checkboxMonitorOnOff.Size = new System.Drawing.Size(55, 17);
            this.checkboxMonitorOnOff.TabIndex = 1;
            this.checkboxMonitorOnOff.Text = "on/off";
            this.checkboxMonitorOnOff.UseVisualStyleBackColor = true;
            this.checkboxMonitorOnOff.CheckedChanged += new System.EventHandler(this.checkboxMonitorOnOff_CheckedChanged);
            // 
            // monitorLabel
            // 
            this.monitorLabel.AutoSize = true;
            this.monitorLabel.Location = new System.Drawing.Point(67, 20);
            this.monitorLabel.Name = "monitorLabel";
            this.monitorLabel.Size = new System.Drawing.Size(13, 13);
            this.monitorLabel.TabIndex = 0;
            this.monitorLabel.Text = "- ";
            // 
            // checkBoxLedOnOff
            // 
            this.checkBoxLedOnOff.AutoSize = true;
            this.checkBoxLedOnOff.Checked = true;
            this.checkBoxLedOnOff.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxLedOnOff.Location = new System.Drawing.Point(649, 30);
            this.checkBoxLedOnOff.Name = "checkBoxLedOnOff";
            this.checkBoxLedOnOff.Size = new System.Drawing.Size(55, 17);
            this.checkBoxLedOnOff.TabIndex = 81;
            this.checkBoxLedOnOff.Text = "on/off";
            this.checkBoxLedOnOff.UseVisualStyleBackColor = true;
            this.checkBoxLedOnOff.CheckedChanged += new System.EventHandler(this.checkBoxLedOnOff_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonProgramDeviceAddress);
            this.groupBox2.Controls.Add(this.buttonQueryDeviceAddress);
            this.groupBox2.Controls.Add(this.textBoxDeviceAddress);
            this.groupBox2.Location = new System.Drawing.Point(433, 11);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(192, 48);
            this.groupBox2.TabIndex = 84;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Device Address";
            // 
            // buttonProgramDeviceAddress
            // 
            this.buttonProgramDeviceAddress.Location = new System.Drawing.Point(115, 17);
            this.buttonProgramDeviceAddress.Name = "buttonProgramDeviceAddress";
            this.buttonProgramDeviceAddress.Size = new System.Drawing.Size(58, 24);
            this.buttonProgramDeviceAddress.TabIndex = 83;
            this.buttonProgramDeviceAddress.Text = "Program";
            this.buttonProgramDeviceAddress.UseVisualStyleBackColor = true;
            this.buttonProgramDeviceAddress.Click += new System.EventHandler(this.buttonProgramDeviceAddress_Click);
            // 
            // buttonQueryDeviceAddress
            // 
            this.buttonQueryDeviceAddress.Location = new System.Drawing.Point(57, 17);
            this.buttonQueryDeviceAddress.Name = "buttonQueryDeviceAddress";
            this.buttonQueryDeviceAddress.Size = new System.Drawing.Size(50, 24);
            this.buttonQueryDeviceAddress.TabIndex = 83;
            this.buttonQueryDeviceAddress.Text = "Query";
            this.buttonQueryDeviceAddress.UseVisualStyleBackColor = true;
            this.buttonQueryDeviceAddress.Click += new System.EventHandler(this.buttonQueryDeviceAddress_Click);
            // 
            // textBoxDeviceAddress
            // 
            this.textBoxDeviceAddress.Location = new System.Drawing.Point(17, 19);
            this.textBoxDeviceAddress.Name = "textBoxDeviceAddress";
            this.textBoxDeviceAddress.Size = new System.Drawing.Size(30, 20);
            this.textBoxDeviceAddress.TabIndex = 82;
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(634, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(81, 47);
            this.groupBox3.TabIndex = 85;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Device LED";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(12, 9);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(208, 13);
            this.label11.TabIndex = 62;
            this.label11.Text = "Sensor Calibration Tool - Version 3.0.0.653";
            // 
            // checkBoxTemperatureControl
            // 
            this.checkBoxTemperatureControl.AutoSize = true;
            this.checkBoxTemperatureControl.Location = new System.Drawing.Point(15, 432);
            this.checkBoxTemperatureControl.Name = "checkBoxTemperatureControl";
            this.checkBoxTemperatureControl.Size = new System.Drawing.Size(132, 17);
            this.checkBoxTemperatureControl.TabIndex = 88;
            this.checkBoxTemperatureControl.Text = "Regulate Temperature";
            this.checkBoxTemperatureControl.UseVisualStyleBackColor = true;
            // 
            // numericUpDownLowerLimit
            // 
            this.numericUpDownLowerLimit.Location = new System.Drawing.Point(163, 431);
            this.numericUpDownLowerLimit.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDownLowerLimit.Name = "numericUpDownLowerLimit";
            this.numericUpDownLowerLimit.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownLowerLimit.TabIndex = 89;
            // 
            // numericUpDownUpperLimit
            // 
            this.numericUpDownUpperLimit.Location = new System.Drawing.Point(292, 431);
            this.numericUpDownUpperLimit.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDownUpperLimit.Name = "numericUpDownUpperLimit";
            this.numericUpDownUpperLimit.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownUpperLimit.TabIndex = 90;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(160, 411);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(106, 13);
            this.label12.TabIndex = 91;
            this.label12.Text = "Lower Threshold (°C)";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(291, 411);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(106, 13);
            this.label15.TabIndex = 92;
            this.label15.Text = "Upper Threshold (°C)";
            // 
            // buttonProgramThermostat
            // 
            this.buttonProgramThermostat.Location = new System.Drawing.Point(433, 421);
            this.buttonProgramThermostat.Name = "buttonProgramThermostat";
            this.buttonProgramThermostat.Size = new System.Drawing.Size(75, 36);
            this.buttonProgramThermostat.TabIndex = 93;
            this.buttonProgramThermostat.Text = "Program";
            this.buttonProgramThermostat.UseVisualStyleBackColor = true;
            this.buttonProgramThermostat.Click += new System.EventHandler(this.buttonProgramThermostat_Click);
            // 
            // SensorCalibration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(749, 695);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.sensorPanel);
            this.Controls.Add(this.calPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SensorCalibration";
            this.Text = "Sensor Information";
            this.Load += new System.EventHandler(this.SensorCalibration_Load);
            this.sensorPanel.ResumeLayout(false);
            this.sensorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentLampSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.Calibration.ResumeLayout(false);
            this.Calibration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lampSet)).EndInit();
            this.calPanel.ResumeLayout(false);
            this.calPanel.PerformLayout();
            this.LoggingBox.ResumeLayout(false);
            this.LoggingBox.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperLimit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button exitSensorCal;
        private System.Windows.Forms.Panel sensorPanel;
        private System.Windows.Forms.TextBox sensorPD2D;
        private System.Windows.Forms.TextBox sensorPD2C;
        private System.Windows.Forms.TextBox sensorPD2B;
        private System.Windows.Forms.TextBox sensorPD2A;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button loadFromSensorButton;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox sensorAddress;
        private System.Windows.Forms.Button storeSensorButton;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox sensorPD1D;
        private System.Windows.Forms.TextBox sensorPD1C;
        private System.Windows.Forms.TextBox sensorPD1B;
        private System.Windows.Forms.TextBox sensorPD1A;
        private System.Windows.Forms.TextBox SensorData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button internalReadingsButton;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox nextCalibrationDate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox calibrationDate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox modelNumber;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox serialNumber;
        private System.Windows.Forms.GroupBox Calibration;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox newCalDueDate;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox newCalDate;
        private System.Windows.Forms.NumericUpDown lampSet;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown currentLampSet;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel calPanel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonPC;
        private System.Windows.Forms.RadioButton radioButtonPLC;
        private System.Windows.Forms.ComboBox comPortName;
        private System.Windows.Forms.CheckBox checkBoxLedOnOff;
        private System.Windows.Forms.Button buttonProgramDeviceAddress;
        private System.Windows.Forms.TextBox textBoxDeviceAddress;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonQueryDeviceAddress;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox checkboxMonitorOnOff;
        private System.Windows.Forms.Label monitorLabel;
        private System.Windows.Forms.Button buttonInitializeConnection;
        private System.Windows.Forms.Label calibratedValue;
        private System.Windows.Forms.CheckBox readCalibrated;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox LoggingBox;
        private System.Windows.Forms.CheckBox logBox;
        private System.Windows.Forms.Button buttonProgramThermostat;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown numericUpDownUpperLimit;
        private System.Windows.Forms.NumericUpDown numericUpDownLowerLimit;
        private System.Windows.Forms.CheckBox checkBoxTemperatureControl;
    }
}
