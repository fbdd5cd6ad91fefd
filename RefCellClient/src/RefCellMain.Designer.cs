namespace Ref_Cell_Client
{
    partial class RefCellMain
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

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefCellMain));
            this.UIControlTab = new System.Windows.Forms.TabControl();
            this.Sensor = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.labelTempUnits = new System.Windows.Forms.Label();
            this.labelIscUnits = new System.Windows.Forms.Label();
            this.labelIrrUnits = new System.Windows.Forms.Label();
            this.textBoxTemp = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxIsc = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxIrr = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Findbutton = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.ModbusAddressConnection = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.comboBoxPort = new System.Windows.Forms.ComboBox();
            this.Settings = new System.Windows.Forms.TabPage();
            this.groupBoxImpExp = new System.Windows.Forms.GroupBox();
            this.buttonExport = new System.Windows.Forms.Button();
            this.groupBoxAO = new System.Windows.Forms.GroupBox();
            this.buttonAOSettings = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.comboBoxA1_Format = new System.Windows.Forms.ComboBox();
            this.comboBoxA2_Param = new System.Windows.Forms.ComboBox();
            this.comboBoxA2_Format = new System.Windows.Forms.ComboBox();
            this.comboBoxA1_Param = new System.Windows.Forms.ComboBox();
            this.groupBoxModbusAddress = new System.Windows.Forms.GroupBox();
            this.groupBoxModbus = new System.Windows.Forms.GroupBox();
            this.textBoxCurrentAddress = new System.Windows.Forms.TextBox();
            this.numericUpDownModbusAddress = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.buttonUpdateModbus = new System.Windows.Forms.Button();
            this.groupBoxSerialSettings = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxDataFormat = new System.Windows.Forms.ComboBox();
            this.comboBoxBaudRate = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.Advanced = new System.Windows.Forms.TabPage();
            this.buttonCalibrationUpdate = new System.Windows.Forms.Button();
            this.groupBoxCalibration = new System.Windows.Forms.GroupBox();
            this.RefCell_Cal_Table_DataGridView = new System.Windows.Forms.DataGridView();
            this.ParameterName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Units = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Debug = new System.Windows.Forms.TabPage();
            this.labelIntTemp = new System.Windows.Forms.Label();
            this.textBoxIntTemp = new System.Windows.Forms.TextBox();
            this.ReadInternalTemp = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.checkBoxHeaterEnable = new System.Windows.Forms.CheckBox();
            this.textBoxBootload = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.checkBoxDebugDac = new System.Windows.Forms.CheckBox();
            this.textBoxWriteDac0 = new System.Windows.Forms.TextBox();
            this.buttonWriteDac0 = new System.Windows.Forms.Button();
            this.textBoxWriteDac1 = new System.Windows.Forms.TextBox();
            this.buttonWriteDac1 = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.delayMs = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.loopcnt = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.buttonLoopAdc = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxReadAdc1 = new System.Windows.Forms.TextBox();
            this.textBoxReadAdc0 = new System.Windows.Forms.TextBox();
            this.buttonReadAdc0 = new System.Windows.Forms.Button();
            this.labelFirmwareVersion = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.labelVersion = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.UIControlTab.SuspendLayout();
            this.Sensor.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ModbusAddressConnection)).BeginInit();
            this.Settings.SuspendLayout();
            this.groupBoxImpExp.SuspendLayout();
            this.groupBoxAO.SuspendLayout();
            this.groupBoxModbusAddress.SuspendLayout();
            this.groupBoxModbus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownModbusAddress)).BeginInit();
            this.groupBoxSerialSettings.SuspendLayout();
            this.Advanced.SuspendLayout();
            this.groupBoxCalibration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RefCell_Cal_Table_DataGridView)).BeginInit();
            this.Debug.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayMs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loopcnt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // UIControlTab
            // 
            this.UIControlTab.Controls.Add(this.Sensor);
            this.UIControlTab.Controls.Add(this.Settings);
            this.UIControlTab.Controls.Add(this.Advanced);
            this.UIControlTab.Controls.Add(this.Debug);
            this.UIControlTab.Location = new System.Drawing.Point(12, 31);
            this.UIControlTab.Name = "UIControlTab";
            this.UIControlTab.SelectedIndex = 0;
            this.UIControlTab.Size = new System.Drawing.Size(596, 377);
            this.UIControlTab.TabIndex = 0;
            this.UIControlTab.Selected += new System.Windows.Forms.TabControlEventHandler(this.UIControlTab_Selected);
            // 
            // Sensor
            // 
            this.Sensor.Controls.Add(this.groupBox3);
            this.Sensor.Controls.Add(this.groupBox2);
            this.Sensor.Controls.Add(this.groupBox1);
            this.Sensor.Location = new System.Drawing.Point(4, 22);
            this.Sensor.Name = "Sensor";
            this.Sensor.Padding = new System.Windows.Forms.Padding(3);
            this.Sensor.Size = new System.Drawing.Size(588, 351);
            this.Sensor.TabIndex = 0;
            this.Sensor.Text = "Measurements";
            this.Sensor.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelStatus);
            this.groupBox3.Location = new System.Drawing.Point(15, 214);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(554, 131);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Status";
            this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(6, 29);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(79, 13);
            this.labelStatus.TabIndex = 4;
            this.labelStatus.Text = "Not Connected";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonUpdate);
            this.groupBox2.Controls.Add(this.labelTempUnits);
            this.groupBox2.Controls.Add(this.labelIscUnits);
            this.groupBox2.Controls.Add(this.labelIrrUnits);
            this.groupBox2.Controls.Add(this.textBoxTemp);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.textBoxIsc);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.textBoxIrr);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(260, 30);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(309, 178);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Measurements";
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(218, 133);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 29);
            this.buttonUpdate.TabIndex = 5;
            this.buttonUpdate.Text = "Read";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // labelTempUnits
            // 
            this.labelTempUnits.AutoSize = true;
            this.labelTempUnits.Location = new System.Drawing.Point(206, 103);
            this.labelTempUnits.Name = "labelTempUnits";
            this.labelTempUnits.Size = new System.Drawing.Size(14, 13);
            this.labelTempUnits.TabIndex = 10;
            this.labelTempUnits.Text = "C";
            // 
            // labelIscUnits
            // 
            this.labelIscUnits.AutoSize = true;
            this.labelIscUnits.Location = new System.Drawing.Point(206, 65);
            this.labelIscUnits.Name = "labelIscUnits";
            this.labelIscUnits.Size = new System.Drawing.Size(14, 13);
            this.labelIscUnits.TabIndex = 9;
            this.labelIscUnits.Text = "A";
            // 
            // labelIrrUnits
            // 
            this.labelIrrUnits.AutoSize = true;
            this.labelIrrUnits.Location = new System.Drawing.Point(206, 25);
            this.labelIrrUnits.Name = "labelIrrUnits";
            this.labelIrrUnits.Size = new System.Drawing.Size(37, 13);
            this.labelIrrUnits.TabIndex = 8;
            this.labelIrrUnits.Text = "W/m2";
            // 
            // textBoxTemp
            // 
            this.textBoxTemp.Location = new System.Drawing.Point(133, 100);
            this.textBoxTemp.Name = "textBoxTemp";
            this.textBoxTemp.Size = new System.Drawing.Size(67, 20);
            this.textBoxTemp.TabIndex = 5;
            this.textBoxTemp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(48, 103);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Temperature";
            // 
            // textBoxIsc
            // 
            this.textBoxIsc.Location = new System.Drawing.Point(133, 62);
            this.textBoxIsc.Name = "textBoxIsc";
            this.textBoxIsc.Size = new System.Drawing.Size(67, 20);
            this.textBoxIsc.TabIndex = 3;
            this.textBoxIsc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(61, 25);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Irradiance";
            // 
            // textBoxIrr
            // 
            this.textBoxIrr.Location = new System.Drawing.Point(133, 22);
            this.textBoxIrr.Name = "textBoxIrr";
            this.textBoxIrr.Size = new System.Drawing.Size(67, 20);
            this.textBoxIrr.TabIndex = 1;
            this.textBoxIrr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(94, 65);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(21, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Isc";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Findbutton);
            this.groupBox1.Controls.Add(this.buttonRefresh);
            this.groupBox1.Controls.Add(this.buttonConnect);
            this.groupBox1.Controls.Add(this.ModbusAddressConnection);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.labelPort);
            this.groupBox1.Controls.Add(this.comboBoxPort);
            this.groupBox1.Location = new System.Drawing.Point(15, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(230, 178);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // Findbutton
            // 
            this.Findbutton.Location = new System.Drawing.Point(167, 72);
            this.Findbutton.Name = "Findbutton";
            this.Findbutton.Size = new System.Drawing.Size(45, 29);
            this.Findbutton.TabIndex = 6;
            this.Findbutton.Text = "Find";
            this.Findbutton.UseVisualStyleBackColor = true;
            this.Findbutton.Click += new System.EventHandler(this.findbutton_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(44, 133);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 29);
            this.buttonRefresh.TabIndex = 5;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(125, 133);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(75, 29);
            this.buttonConnect.TabIndex = 4;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // ModbusAddressConnection
            // 
            this.ModbusAddressConnection.Location = new System.Drawing.Point(112, 78);
            this.ModbusAddressConnection.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.ModbusAddressConnection.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ModbusAddressConnection.Name = "ModbusAddressConnection";
            this.ModbusAddressConnection.Size = new System.Drawing.Size(49, 20);
            this.ModbusAddressConnection.TabIndex = 3;
            this.ModbusAddressConnection.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ModbusAddressConnection.Value = new decimal(new int[] { 18, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Modbus Address";
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(80, 40);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(26, 13);
            this.labelPort.TabIndex = 1;
            this.labelPort.Text = "Port";
            // 
            // comboBoxPort
            // 
            this.comboBoxPort.FormattingEnabled = true;
            this.comboBoxPort.Location = new System.Drawing.Point(112, 37);
            this.comboBoxPort.Name = "comboBoxPort";
            this.comboBoxPort.Size = new System.Drawing.Size(75, 21);
            this.comboBoxPort.TabIndex = 0;
            // 
            // Settings
            // 
            this.Settings.Controls.Add(this.groupBoxImpExp);
            this.Settings.Controls.Add(this.groupBoxAO);
            this.Settings.Controls.Add(this.groupBoxModbusAddress);
            this.Settings.Location = new System.Drawing.Point(4, 22);
            this.Settings.Name = "Settings";
            this.Settings.Padding = new System.Windows.Forms.Padding(3);
            this.Settings.Size = new System.Drawing.Size(588, 351);
            this.Settings.TabIndex = 1;
            this.Settings.Text = "Settings";
            this.Settings.UseVisualStyleBackColor = true;
            // 
            // groupBoxImpExp
            // 
            this.groupBoxImpExp.Controls.Add(this.buttonExport);
            this.groupBoxImpExp.Location = new System.Drawing.Point(283, 232);
            this.groupBoxImpExp.Name = "groupBoxImpExp";
            this.groupBoxImpExp.Size = new System.Drawing.Size(265, 70);
            this.groupBoxImpExp.TabIndex = 8;
            this.groupBoxImpExp.TabStop = false;
            this.groupBoxImpExp.Text = "Export Settings";
            this.groupBoxImpExp.Enter += new System.EventHandler(this.groupBoxImpExp_Enter);
            // 
            // buttonExport
            // 
            this.buttonExport.Location = new System.Drawing.Point(167, 25);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(75, 29);
            this.buttonExport.TabIndex = 2;
            this.buttonExport.Text = "Export";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // groupBoxAO
            // 
            this.groupBoxAO.Controls.Add(this.buttonAOSettings);
            this.groupBoxAO.Controls.Add(this.label11);
            this.groupBoxAO.Controls.Add(this.label10);
            this.groupBoxAO.Controls.Add(this.comboBoxA1_Format);
            this.groupBoxAO.Controls.Add(this.comboBoxA2_Param);
            this.groupBoxAO.Controls.Add(this.comboBoxA2_Format);
            this.groupBoxAO.Controls.Add(this.comboBoxA1_Param);
            this.groupBoxAO.Location = new System.Drawing.Point(283, 25);
            this.groupBoxAO.Name = "groupBoxAO";
            this.groupBoxAO.Size = new System.Drawing.Size(265, 201);
            this.groupBoxAO.TabIndex = 7;
            this.groupBoxAO.TabStop = false;
            this.groupBoxAO.Text = "Analog Output Settings";
            // 
            // buttonAOSettings
            // 
            this.buttonAOSettings.Location = new System.Drawing.Point(167, 163);
            this.buttonAOSettings.Name = "buttonAOSettings";
            this.buttonAOSettings.Size = new System.Drawing.Size(75, 29);
            this.buttonAOSettings.TabIndex = 9;
            this.buttonAOSettings.Text = "Update";
            this.buttonAOSettings.UseVisualStyleBackColor = true;
            this.buttonAOSettings.Click += new System.EventHandler(this.buttonAOSettings_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(15, 42);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(49, 13);
            this.label11.TabIndex = 10;
            this.label11.Text = "Analog 1";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(15, 75);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(49, 13);
            this.label10.TabIndex = 9;
            this.label10.Text = "Analog 2";
            // 
            // comboBoxA1_Format
            // 
            this.comboBoxA1_Format.FormattingEnabled = true;
            this.comboBoxA1_Format.Items.AddRange(new object[] {
            "0 - 1.5V",
            "0 - 10V",
            "4 - 20mA"});
            this.comboBoxA1_Format.Location = new System.Drawing.Point(174, 38);
            this.comboBoxA1_Format.Name = "comboBoxA1_Format";
            this.comboBoxA1_Format.Size = new System.Drawing.Size(68, 21);
            this.comboBoxA1_Format.TabIndex = 3;
            // 
            // comboBoxA2_Param
            // 
            this.comboBoxA2_Param.FormattingEnabled = true;
            this.comboBoxA2_Param.Items.AddRange(new object[] {
            "None",
            "Isc",
            "Temperature",
            "Irradiance"});
            this.comboBoxA2_Param.Location = new System.Drawing.Point(77, 73);
            this.comboBoxA2_Param.Name = "comboBoxA2_Param";
            this.comboBoxA2_Param.Size = new System.Drawing.Size(91, 21);
            this.comboBoxA2_Param.TabIndex = 2;
            // 
            // comboBoxA2_Format
            // 
            this.comboBoxA2_Format.FormattingEnabled = true;
            this.comboBoxA2_Format.Items.AddRange(new object[] {
            "0 - 1.5V",
            "0 - 10V",
            "4 - 20mA"});
            this.comboBoxA2_Format.Location = new System.Drawing.Point(174, 73);
            this.comboBoxA2_Format.Name = "comboBoxA2_Format";
            this.comboBoxA2_Format.Size = new System.Drawing.Size(68, 21);
            this.comboBoxA2_Format.TabIndex = 1;
            // 
            // comboBoxA1_Param
            // 
            this.comboBoxA1_Param.FormattingEnabled = true;
            this.comboBoxA1_Param.Items.AddRange(new object[] {
            "None",
            "Isc",
            "Temperature",
            "Irradiance"});
            this.comboBoxA1_Param.Location = new System.Drawing.Point(77, 38);
            this.comboBoxA1_Param.Name = "comboBoxA1_Param";
            this.comboBoxA1_Param.Size = new System.Drawing.Size(91, 21);
            this.comboBoxA1_Param.TabIndex = 0;
            // 
            // groupBoxModbusAddress
            // 
            this.groupBoxModbusAddress.Controls.Add(this.groupBoxModbus);
            this.groupBoxModbusAddress.Controls.Add(this.buttonUpdateModbus);
            this.groupBoxModbusAddress.Controls.Add(this.groupBoxSerialSettings);
            this.groupBoxModbusAddress.Location = new System.Drawing.Point(21, 25);
            this.groupBoxModbusAddress.Name = "groupBoxModbusAddress";
            this.groupBoxModbusAddress.Size = new System.Drawing.Size(236, 277);
            this.groupBoxModbusAddress.TabIndex = 6;
            this.groupBoxModbusAddress.TabStop = false;
            this.groupBoxModbusAddress.Text = "Communication Settings";
            // 
            // groupBoxModbus
            // 
            this.groupBoxModbus.Controls.Add(this.textBoxCurrentAddress);
            this.groupBoxModbus.Controls.Add(this.numericUpDownModbusAddress);
            this.groupBoxModbus.Controls.Add(this.label6);
            this.groupBoxModbus.Controls.Add(this.label8);
            this.groupBoxModbus.Location = new System.Drawing.Point(15, 19);
            this.groupBoxModbus.Name = "groupBoxModbus";
            this.groupBoxModbus.Size = new System.Drawing.Size(204, 87);
            this.groupBoxModbus.TabIndex = 8;
            this.groupBoxModbus.TabStop = false;
            this.groupBoxModbus.Text = "Modbus";
            // 
            // textBoxCurrentAddress
            // 
            this.textBoxCurrentAddress.Enabled = false;
            this.textBoxCurrentAddress.Location = new System.Drawing.Point(118, 20);
            this.textBoxCurrentAddress.Name = "textBoxCurrentAddress";
            this.textBoxCurrentAddress.Size = new System.Drawing.Size(73, 20);
            this.textBoxCurrentAddress.TabIndex = 7;
            this.textBoxCurrentAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // numericUpDownModbusAddress
            // 
            this.numericUpDownModbusAddress.Location = new System.Drawing.Point(118, 54);
            this.numericUpDownModbusAddress.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.numericUpDownModbusAddress.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownModbusAddress.Name = "numericUpDownModbusAddress";
            this.numericUpDownModbusAddress.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownModbusAddress.TabIndex = 6;
            this.numericUpDownModbusAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDownModbusAddress.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(82, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Current Address";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(26, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "New Address";
            // 
            // buttonUpdateModbus
            // 
            this.buttonUpdateModbus.Location = new System.Drawing.Point(145, 232);
            this.buttonUpdateModbus.Name = "buttonUpdateModbus";
            this.buttonUpdateModbus.Size = new System.Drawing.Size(75, 29);
            this.buttonUpdateModbus.TabIndex = 5;
            this.buttonUpdateModbus.Text = "Update";
            this.buttonUpdateModbus.UseVisualStyleBackColor = true;
            this.buttonUpdateModbus.Click += new System.EventHandler(this.buttonUpdateModbus_Click);
            // 
            // groupBoxSerialSettings
            // 
            this.groupBoxSerialSettings.Controls.Add(this.label1);
            this.groupBoxSerialSettings.Controls.Add(this.comboBoxDataFormat);
            this.groupBoxSerialSettings.Controls.Add(this.comboBoxBaudRate);
            this.groupBoxSerialSettings.Controls.Add(this.label2);
            this.groupBoxSerialSettings.Location = new System.Drawing.Point(15, 117);
            this.groupBoxSerialSettings.Name = "groupBoxSerialSettings";
            this.groupBoxSerialSettings.Size = new System.Drawing.Size(204, 103);
            this.groupBoxSerialSettings.TabIndex = 0;
            this.groupBoxSerialSettings.TabStop = false;
            this.groupBoxSerialSettings.Text = "SerialSettings";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Baud Rate";
            // 
            // comboBoxDataFormat
            // 
            this.comboBoxDataFormat.AutoCompleteCustomSource.AddRange(new string[] {
            "8-N-1",
            "8-N-2",
            "8-E-1",
            "8-O-1"});
            this.comboBoxDataFormat.FormattingEnabled = true;
            this.comboBoxDataFormat.Items.AddRange(new object[] {
            "8-N-1",
            "8-N-2",
            "8-E-1",
            "8-O-1"});
            this.comboBoxDataFormat.Location = new System.Drawing.Point(118, 63);
            this.comboBoxDataFormat.Name = "comboBoxDataFormat";
            this.comboBoxDataFormat.Size = new System.Drawing.Size(73, 21);
            this.comboBoxDataFormat.TabIndex = 3;
            // 
            // comboBoxBaudRate
            // 
            this.comboBoxBaudRate.FormattingEnabled = true;
            this.comboBoxBaudRate.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "57600"});
            this.comboBoxBaudRate.Location = new System.Drawing.Point(118, 28);
            this.comboBoxBaudRate.Name = "comboBoxBaudRate";
            this.comboBoxBaudRate.Size = new System.Drawing.Size(73, 21);
            this.comboBoxBaudRate.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data Format";
            // 
            // Advanced
            // 
            this.Advanced.Controls.Add(this.buttonCalibrationUpdate);
            this.Advanced.Controls.Add(this.groupBoxCalibration);
            this.Advanced.Location = new System.Drawing.Point(4, 22);
            this.Advanced.Name = "Advanced";
            this.Advanced.Padding = new System.Windows.Forms.Padding(3);
            this.Advanced.Size = new System.Drawing.Size(588, 351);
            this.Advanced.TabIndex = 2;
            this.Advanced.Text = "Advanced";
            this.Advanced.UseVisualStyleBackColor = true;
            // 
            // buttonCalibrationUpdate
            // 
            this.buttonCalibrationUpdate.Location = new System.Drawing.Point(488, 310);
            this.buttonCalibrationUpdate.Name = "buttonCalibrationUpdate";
            this.buttonCalibrationUpdate.Size = new System.Drawing.Size(75, 29);
            this.buttonCalibrationUpdate.TabIndex = 6;
            this.buttonCalibrationUpdate.Text = "Update";
            this.buttonCalibrationUpdate.UseVisualStyleBackColor = true;
            this.buttonCalibrationUpdate.Click += new System.EventHandler(this.buttonCalibrationUpdate_Click);
            // 
            // groupBoxCalibration
            // 
            this.groupBoxCalibration.Controls.Add(this.RefCell_Cal_Table_DataGridView);
            this.groupBoxCalibration.Location = new System.Drawing.Point(27, 6);
            this.groupBoxCalibration.Name = "groupBoxCalibration";
            this.groupBoxCalibration.Size = new System.Drawing.Size(392, 328);
            this.groupBoxCalibration.TabIndex = 0;
            this.groupBoxCalibration.TabStop = false;
            this.groupBoxCalibration.Text = "Calibration";
            // 
            // RefCell_Cal_Table_DataGridView
            // 
            this.RefCell_Cal_Table_DataGridView.AllowUserToAddRows = false;
            this.RefCell_Cal_Table_DataGridView.AllowUserToDeleteRows = false;
            this.RefCell_Cal_Table_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.RefCell_Cal_Table_DataGridView.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.RefCell_Cal_Table_DataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.RefCell_Cal_Table_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RefCell_Cal_Table_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParameterName,
            this.Value,
            this.Units});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.RefCell_Cal_Table_DataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.RefCell_Cal_Table_DataGridView.Dock = System.Windows.Forms.DockStyle.Left;
            this.RefCell_Cal_Table_DataGridView.Location = new System.Drawing.Point(3, 16);
            this.RefCell_Cal_Table_DataGridView.Margin = new System.Windows.Forms.Padding(10);
            this.RefCell_Cal_Table_DataGridView.MultiSelect = false;
            this.RefCell_Cal_Table_DataGridView.Name = "RefCell_Cal_Table_DataGridView";
            this.RefCell_Cal_Table_DataGridView.RowHeadersVisible = false;
            this.RefCell_Cal_Table_DataGridView.Size = new System.Drawing.Size(370, 309);
            this.RefCell_Cal_Table_DataGridView.TabIndex = 32;
            // 
            // ParameterName
            // 
            this.ParameterName.HeaderText = "Parameter Name";
            this.ParameterName.Name = "ParameterName";
            this.ParameterName.ReadOnly = true;
            this.ParameterName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Value
            // 
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            this.Value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Units
            // 
            this.Units.HeaderText = "Units";
            this.Units.Name = "Units";
            this.Units.ReadOnly = true;
            this.Units.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Debug
            // 
            this.Debug.Controls.Add(this.labelIntTemp);
            this.Debug.Controls.Add(this.textBoxIntTemp);
            this.Debug.Controls.Add(this.ReadInternalTemp);
            this.Debug.Controls.Add(this.button2);
            this.Debug.Controls.Add(this.checkBoxHeaterEnable);
            this.Debug.Controls.Add(this.textBoxBootload);
            this.Debug.Controls.Add(this.button1);
            this.Debug.Controls.Add(this.groupBox5);
            this.Debug.Controls.Add(this.groupBox4);
            this.Debug.Location = new System.Drawing.Point(4, 22);
            this.Debug.Name = "Debug";
            this.Debug.Padding = new System.Windows.Forms.Padding(3);
            this.Debug.Size = new System.Drawing.Size(588, 351);
            this.Debug.TabIndex = 3;
            this.Debug.Text = "Debug";
            this.Debug.UseVisualStyleBackColor = true;
            // 
            // labelIntTemp
            // 
            this.labelIntTemp.AutoSize = true;
            this.labelIntTemp.Location = new System.Drawing.Point(28, 253);
            this.labelIntTemp.Name = "labelIntTemp";
            this.labelIntTemp.Size = new System.Drawing.Size(45, 26);
            this.labelIntTemp.TabIndex = 22;
            this.labelIntTemp.Text = "Internal \r\nTemp";
            // 
            // textBoxIntTemp
            // 
            this.textBoxIntTemp.Location = new System.Drawing.Point(81, 259);
            this.textBoxIntTemp.Name = "textBoxIntTemp";
            this.textBoxIntTemp.Size = new System.Drawing.Size(73, 20);
            this.textBoxIntTemp.TabIndex = 22;
            this.textBoxIntTemp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ReadInternalTemp
            // 
            this.ReadInternalTemp.Location = new System.Drawing.Point(166, 254);
            this.ReadInternalTemp.Name = "ReadInternalTemp";
            this.ReadInternalTemp.Size = new System.Drawing.Size(75, 29);
            this.ReadInternalTemp.TabIndex = 22;
            this.ReadInternalTemp.Text = "Read Temp";
            this.ReadInternalTemp.UseVisualStyleBackColor = true;
            this.ReadInternalTemp.Click += new System.EventHandler(this.ReadInternalTemp_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(409, 254);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(85, 32);
            this.button2.TabIndex = 16;
            this.button2.Text = "Debug Comm";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // checkBoxHeaterEnable
            // 
            this.checkBoxHeaterEnable.AutoSize = true;
            this.checkBoxHeaterEnable.Location = new System.Drawing.Point(31, 222);
            this.checkBoxHeaterEnable.Name = "checkBoxHeaterEnable";
            this.checkBoxHeaterEnable.Size = new System.Drawing.Size(97, 17);
            this.checkBoxHeaterEnable.TabIndex = 19;
            this.checkBoxHeaterEnable.Text = "Heater  Enable";
            this.checkBoxHeaterEnable.UseVisualStyleBackColor = true;
            this.checkBoxHeaterEnable.CheckedChanged += new System.EventHandler(this.checkBoxHeaterEnable_CheckedChanged);
            // 
            // textBoxBootload
            // 
            this.textBoxBootload.Enabled = false;
            this.textBoxBootload.Location = new System.Drawing.Point(22, 306);
            this.textBoxBootload.Name = "textBoxBootload";
            this.textBoxBootload.Size = new System.Drawing.Size(388, 20);
            this.textBoxBootload.TabIndex = 16;
            this.textBoxBootload.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(419, 301);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 29);
            this.button1.TabIndex = 16;
            this.button1.Text = "Bootload";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.checkBoxDebugDac);
            this.groupBox5.Controls.Add(this.textBoxWriteDac0);
            this.groupBox5.Controls.Add(this.buttonWriteDac0);
            this.groupBox5.Controls.Add(this.textBoxWriteDac1);
            this.groupBox5.Controls.Add(this.buttonWriteDac1);
            this.groupBox5.Location = new System.Drawing.Point(261, 23);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(233, 183);
            this.groupBox5.TabIndex = 17;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Dac Out";
            // 
            // checkBoxDebugDac
            // 
            this.checkBoxDebugDac.AutoSize = true;
            this.checkBoxDebugDac.Location = new System.Drawing.Point(42, 125);
            this.checkBoxDebugDac.Name = "checkBoxDebugDac";
            this.checkBoxDebugDac.Size = new System.Drawing.Size(84, 17);
            this.checkBoxDebugDac.TabIndex = 18;
            this.checkBoxDebugDac.Text = "Debug Dac ";
            this.checkBoxDebugDac.UseVisualStyleBackColor = true;
            this.checkBoxDebugDac.CheckedChanged += new System.EventHandler(this.checkBoxDebugDac_CheckedChanged);
            // 
            // textBoxWriteDac0
            // 
            this.textBoxWriteDac0.Location = new System.Drawing.Point(42, 41);
            this.textBoxWriteDac0.Name = "textBoxWriteDac0";
            this.textBoxWriteDac0.Size = new System.Drawing.Size(73, 20);
            this.textBoxWriteDac0.TabIndex = 17;
            this.textBoxWriteDac0.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // buttonWriteDac0
            // 
            this.buttonWriteDac0.Location = new System.Drawing.Point(130, 36);
            this.buttonWriteDac0.Name = "buttonWriteDac0";
            this.buttonWriteDac0.Size = new System.Drawing.Size(75, 29);
            this.buttonWriteDac0.TabIndex = 16;
            this.buttonWriteDac0.Text = "Write Dac0";
            this.buttonWriteDac0.UseVisualStyleBackColor = true;
            this.buttonWriteDac0.Click += new System.EventHandler(this.buttonWriteDac0_Click);
            // 
            // textBoxWriteDac1
            // 
            this.textBoxWriteDac1.Location = new System.Drawing.Point(42, 81);
            this.textBoxWriteDac1.Name = "textBoxWriteDac1";
            this.textBoxWriteDac1.Size = new System.Drawing.Size(73, 20);
            this.textBoxWriteDac1.TabIndex = 15;
            this.textBoxWriteDac1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // buttonWriteDac1
            // 
            this.buttonWriteDac1.Location = new System.Drawing.Point(130, 76);
            this.buttonWriteDac1.Name = "buttonWriteDac1";
            this.buttonWriteDac1.Size = new System.Drawing.Size(75, 29);
            this.buttonWriteDac1.TabIndex = 14;
            this.buttonWriteDac1.Text = "Write Dac1";
            this.buttonWriteDac1.UseVisualStyleBackColor = true;
            this.buttonWriteDac1.Click += new System.EventHandler(this.buttonWriteDac1_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.delayMs);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.loopcnt);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.buttonLoopAdc);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.textBoxReadAdc1);
            this.groupBox4.Controls.Add(this.textBoxReadAdc0);
            this.groupBox4.Controls.Add(this.buttonReadAdc0);
            this.groupBox4.Location = new System.Drawing.Point(19, 24);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(236, 182);
            this.groupBox4.TabIndex = 16;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Analog Input";
            // 
            // delayMs
            // 
            this.delayMs.Location = new System.Drawing.Point(62, 144);
            this.delayMs.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.delayMs.Name = "delayMs";
            this.delayMs.Size = new System.Drawing.Size(73, 20);
            this.delayMs.TabIndex = 21;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(0, 146);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(55, 13);
            this.label14.TabIndex = 20;
            this.label14.Text = "Delay(mS)";
            // 
            // loopcnt
            // 
            this.loopcnt.Location = new System.Drawing.Point(62, 118);
            this.loopcnt.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.loopcnt.Name = "loopcnt";
            this.loopcnt.Size = new System.Drawing.Size(73, 20);
            this.loopcnt.TabIndex = 19;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(9, 120);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(36, 13);
            this.label13.TabIndex = 18;
            this.label13.Text = "Loops";
            // 
            // buttonLoopAdc
            // 
            this.buttonLoopAdc.Location = new System.Drawing.Point(147, 138);
            this.buttonLoopAdc.Name = "buttonLoopAdc";
            this.buttonLoopAdc.Size = new System.Drawing.Size(75, 29);
            this.buttonLoopAdc.TabIndex = 16;
            this.buttonLoopAdc.Text = "Loop Adc's";
            this.buttonLoopAdc.UseVisualStyleBackColor = true;
            this.buttonLoopAdc.Click += new System.EventHandler(this.buttonLoopAdc_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 84);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(35, 13);
            this.label12.TabIndex = 15;
            this.label12.Text = "Adc 1";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(35, 13);
            this.label9.TabIndex = 14;
            this.label9.Text = "Adc 0";
            // 
            // textBoxReadAdc1
            // 
            this.textBoxReadAdc1.Location = new System.Drawing.Point(62, 80);
            this.textBoxReadAdc1.Name = "textBoxReadAdc1";
            this.textBoxReadAdc1.Size = new System.Drawing.Size(73, 20);
            this.textBoxReadAdc1.TabIndex = 13;
            this.textBoxReadAdc1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBoxReadAdc0
            // 
            this.textBoxReadAdc0.Location = new System.Drawing.Point(62, 40);
            this.textBoxReadAdc0.Name = "textBoxReadAdc0";
            this.textBoxReadAdc0.Size = new System.Drawing.Size(73, 20);
            this.textBoxReadAdc0.TabIndex = 11;
            this.textBoxReadAdc0.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // buttonReadAdc0
            // 
            this.buttonReadAdc0.Location = new System.Drawing.Point(147, 74);
            this.buttonReadAdc0.Name = "buttonReadAdc0";
            this.buttonReadAdc0.Size = new System.Drawing.Size(75, 30);
            this.buttonReadAdc0.TabIndex = 10;
            this.buttonReadAdc0.Text = "Read Adc's";
            this.buttonReadAdc0.UseVisualStyleBackColor = true;
            this.buttonReadAdc0.Click += new System.EventHandler(this.buttonReadAdc0_Click);
            // 
            // labelFirmwareVersion
            // 
            this.labelFirmwareVersion.AutoSize = true;
            this.labelFirmwareVersion.Location = new System.Drawing.Point(139, 9);
            this.labelFirmwareVersion.Name = "labelFirmwareVersion";
            this.labelFirmwareVersion.Size = new System.Drawing.Size(111, 13);
            this.labelFirmwareVersion.TabIndex = 7;
            this.labelFirmwareVersion.Text = "Firmware Version:  NA";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(12, 9);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(66, 13);
            this.labelVersion.TabIndex = 6;
            this.labelVersion.Text = "Version:  NA";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Parameter";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 109;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Value";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 109;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Units";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 109;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(450, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(154, 35);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(337, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(93, 47);
            this.pictureBox2.TabIndex = 9;
            this.pictureBox2.TabStop = false;
            // 
            // RefCellMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 415);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelFirmwareVersion);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.UIControlTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RefCellMain";
            this.Text = "RC18 Configuration Manager";
            this.Load += new System.EventHandler(this.RefCellMain_Load);
            this.UIControlTab.ResumeLayout(false);
            this.Sensor.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ModbusAddressConnection)).EndInit();
            this.Settings.ResumeLayout(false);
            this.groupBoxImpExp.ResumeLayout(false);
            this.groupBoxAO.ResumeLayout(false);
            this.groupBoxAO.PerformLayout();
            this.groupBoxModbusAddress.ResumeLayout(false);
            this.groupBoxModbus.ResumeLayout(false);
            this.groupBoxModbus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownModbusAddress)).EndInit();
            this.groupBoxSerialSettings.ResumeLayout(false);
            this.groupBoxSerialSettings.PerformLayout();
            this.Advanced.ResumeLayout(false);
            this.groupBoxCalibration.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.RefCell_Cal_Table_DataGridView)).EndInit();
            this.Debug.ResumeLayout(false);
            this.Debug.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayMs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loopcnt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TabControl UIControlTab;
        private System.Windows.Forms.TabPage Sensor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.ComboBox comboBoxPort;
        private System.Windows.Forms.TabPage Settings;
        private System.Windows.Forms.TabPage Advanced;
        private System.Windows.Forms.GroupBox groupBoxSerialSettings;
        private System.Windows.Forms.ComboBox comboBoxBaudRate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.NumericUpDown ModbusAddressConnection;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxTemp;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxIsc;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxIrr;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelIrrUnits;
        private System.Windows.Forms.Label labelTempUnits;
        private System.Windows.Forms.Label labelIscUnits;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.GroupBox groupBoxCalibration;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.Button buttonCalibrationUpdate;
        private System.Windows.Forms.DataGridView RefCell_Cal_Table_DataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParameterName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value;
        private System.Windows.Forms.DataGridViewTextBoxColumn Units;
        private System.Windows.Forms.GroupBox groupBoxModbusAddress;
        private System.Windows.Forms.TextBox textBoxCurrentAddress;
        private System.Windows.Forms.NumericUpDown numericUpDownModbusAddress;
        private System.Windows.Forms.Button buttonUpdateModbus;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBoxDataFormat;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.GroupBox groupBoxAO;
        private System.Windows.Forms.Button buttonAOSettings;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox comboBoxA1_Format;
        private System.Windows.Forms.ComboBox comboBoxA2_Param;
        private System.Windows.Forms.ComboBox comboBoxA2_Format;
        private System.Windows.Forms.ComboBox comboBoxA1_Param;
        private System.Windows.Forms.GroupBox groupBoxModbus;
        private System.Windows.Forms.TabPage Debug;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox textBoxWriteDac0;
        private System.Windows.Forms.Button buttonWriteDac0;
        private System.Windows.Forms.TextBox textBoxWriteDac1;
        private System.Windows.Forms.Button buttonWriteDac1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox textBoxReadAdc1;
        private System.Windows.Forms.TextBox textBoxReadAdc0;
        private System.Windows.Forms.Button buttonReadAdc0;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox checkBoxDebugDac;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox textBoxBootload;
        private System.Windows.Forms.CheckBox checkBoxHeaterEnable;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button buttonLoopAdc;
        private System.Windows.Forms.NumericUpDown loopcnt;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown delayMs;
        private System.Windows.Forms.Label labelIntTemp;
        private System.Windows.Forms.TextBox textBoxIntTemp;
        private System.Windows.Forms.Button ReadInternalTemp;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Label labelFirmwareVersion;
        private System.Windows.Forms.Button Findbutton;
        private System.Windows.Forms.GroupBox groupBoxImpExp;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
    }
}
