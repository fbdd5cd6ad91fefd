namespace Fenmelin.Calibration
{
    partial class TestStart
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.userToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.managePermissionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dUTsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manageOutputChannelSerialNumbersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.systemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.scaleTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testFixtureTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testPlanTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testPointTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testFixtureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testFixtureLoadsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testPlansToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dMMCommandsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureOutputChannelDefinitionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualTestPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testRampsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workInstructionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonLoadTestPlans = new System.Windows.Forms.Button();
            this.textBoxSerialNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxTestPlans = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonBeginTest = new System.Windows.Forms.Button();
            this.labelPartType = new System.Windows.Forms.Label();
            this.textBoxPartTypeName = new System.Windows.Forms.TextBox();
            this.buttonReset = new System.Windows.Forms.Button();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonStatusCheck = new System.Windows.Forms.Button();
            this.buttonViewCalibrations = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.userToolStripMenuItem,
            this.dUTsToolStripMenuItem,
            this.systemToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(398, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(12, 20);
            // 
            // userToolStripMenuItem
            // 
            this.userToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loginToolStripMenuItem,
            this.logoutToolStripMenuItem,
            this.managePermissionsToolStripMenuItem});
            this.userToolStripMenuItem.Name = "userToolStripMenuItem";
            this.userToolStripMenuItem.Size = new System.Drawing.Size(36, 20);
            this.userToolStripMenuItem.Text = "User";
            // 
            // loginToolStripMenuItem
            // 
            this.loginToolStripMenuItem.Name = "loginToolStripMenuItem";
            this.loginToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.loginToolStripMenuItem.Text = "Login";
            this.loginToolStripMenuItem.Click += new System.EventHandler(this.loginToolStripMenuItem_Click);
            // 
            // logoutToolStripMenuItem
            // 
            this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
            this.logoutToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.logoutToolStripMenuItem.Text = "Logout";
            this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
            // 
            // managePermissionsToolStripMenuItem
            // 
            this.managePermissionsToolStripMenuItem.Name = "managePermissionsToolStripMenuItem";
            this.managePermissionsToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.managePermissionsToolStripMenuItem.Text = "Manage Permissions";
            this.managePermissionsToolStripMenuItem.Click += new System.EventHandler(this.managePermissionsToolStripMenuItem_Click);
            // 
            // dUTsToolStripMenuItem
            // 
            this.dUTsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.manageOutputChannelSerialNumbersToolStripMenuItem});
            this.dUTsToolStripMenuItem.Name = "dUTsToolStripMenuItem";
            this.dUTsToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.dUTsToolStripMenuItem.Text = "DUTs";
            // 
            // manageOutputChannelSerialNumbersToolStripMenuItem
            // 
            this.manageOutputChannelSerialNumbersToolStripMenuItem.Name = "manageOutputChannelSerialNumbersToolStripMenuItem";
            this.manageOutputChannelSerialNumbersToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.manageOutputChannelSerialNumbersToolStripMenuItem.Text = "Manage Output Serial Numbers";
            this.manageOutputChannelSerialNumbersToolStripMenuItem.Click += new System.EventHandler(this.manageOutputChannelSerialNumbersToolStripMenuItem_Click);
            // 
            // systemToolStripMenuItem
            // 
            this.systemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.testFixtureToolStripMenuItem,
            this.testFixtureLoadsToolStripMenuItem,
            this.testPlansToolStripMenuItem,
            this.dMMCommandsToolStripMenuItem,
            this.configureOutputChannelDefinitionsToolStripMenuItem,
            this.testPointsToolStripMenuItem,
            this.manualTestPointsToolStripMenuItem,
            this.testRampsToolStripMenuItem,
            this.workInstructionsToolStripMenuItem});
            this.systemToolStripMenuItem.Name = "systemToolStripMenuItem";
            this.systemToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.systemToolStripMenuItem.Text = "System";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scaleTypesToolStripMenuItem,
            this.testFixtureTypesToolStripMenuItem,
            this.testPlanTypesToolStripMenuItem,
            this.testPointTypesToolStripMenuItem,
            this.columnsToolStripMenuItem});
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(206, 22);
            this.toolStripMenuItem2.Text = "System Configuration";
            // 
            // scaleTypesToolStripMenuItem
            // 
            this.scaleTypesToolStripMenuItem.Name = "scaleTypesToolStripMenuItem";
            this.scaleTypesToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.scaleTypesToolStripMenuItem.Text = "Scale Types";
            this.scaleTypesToolStripMenuItem.Click += new System.EventHandler(this.scaleTypesToolStripMenuItem_Click);
            // 
            // testFixtureTypesToolStripMenuItem
            // 
            this.testFixtureTypesToolStripMenuItem.Name = "testFixtureTypesToolStripMenuItem";
            this.testFixtureTypesToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.testFixtureTypesToolStripMenuItem.Text = "Test Fixture Types";
            this.testFixtureTypesToolStripMenuItem.Click += new System.EventHandler(this.testFixtureTypesToolStripMenuItem_Click);
            // 
            // testPlanTypesToolStripMenuItem
            // 
            this.testPlanTypesToolStripMenuItem.Name = "testPlanTypesToolStripMenuItem";
            this.testPlanTypesToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.testPlanTypesToolStripMenuItem.Text = "Test Plan Types";
            this.testPlanTypesToolStripMenuItem.Click += new System.EventHandler(this.testPlanTypesToolStripMenuItem_Click);
            // 
            // testPointTypesToolStripMenuItem
            // 
            this.testPointTypesToolStripMenuItem.Name = "testPointTypesToolStripMenuItem";
            this.testPointTypesToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.testPointTypesToolStripMenuItem.Text = "Test Point Types";
            this.testPointTypesToolStripMenuItem.Click += new System.EventHandler(this.testPointTypesToolStripMenuItem_Click);
            // 
            // columnsToolStripMenuItem
            // 
            this.columnsToolStripMenuItem.Name = "columnsToolStripMenuItem";
            this.columnsToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.columnsToolStripMenuItem.Text = "Columns";
            this.columnsToolStripMenuItem.Click += new System.EventHandler(this.columnsToolStripMenuItem_Click);
            // 
            // testFixtureToolStripMenuItem
            // 
            this.testFixtureToolStripMenuItem.Name = "testFixtureToolStripMenuItem";
            this.testFixtureToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.testFixtureToolStripMenuItem.Text = "Test Fixtures";
            this.testFixtureToolStripMenuItem.Click += new System.EventHandler(this.testFixtureToolStripMenuItem_Click);
            // 
            // testFixtureLoadsToolStripMenuItem
            // 
            this.testFixtureLoadsToolStripMenuItem.Name = "testFixtureLoadsToolStripMenuItem";
            this.testFixtureLoadsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.testFixtureLoadsToolStripMenuItem.Text = "Test Fixture Loads";
            this.testFixtureLoadsToolStripMenuItem.Click += new System.EventHandler(this.testFixtureLoadsToolStripMenuItem_Click);
            // 
            // testPlansToolStripMenuItem
            // 
            this.testPlansToolStripMenuItem.Name = "testPlansToolStripMenuItem";
            this.testPlansToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.testPlansToolStripMenuItem.Text = "Test Plans";
            this.testPlansToolStripMenuItem.Click += new System.EventHandler(this.testPlansToolStripMenuItem_Click);
            // 
            // dMMCommandsToolStripMenuItem
            // 
            this.dMMCommandsToolStripMenuItem.Name = "dMMCommandsToolStripMenuItem";
            this.dMMCommandsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.dMMCommandsToolStripMenuItem.Text = "DMM Commands";
            this.dMMCommandsToolStripMenuItem.Click += new System.EventHandler(this.dMMCommandsToolStripMenuItem_Click);
            // 
            // configureOutputChannelDefinitionsToolStripMenuItem
            // 
            this.configureOutputChannelDefinitionsToolStripMenuItem.Name = "configureOutputChannelDefinitionsToolStripMenuItem";
            this.configureOutputChannelDefinitionsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.configureOutputChannelDefinitionsToolStripMenuItem.Text = "Configure Part Type Definitions";
            this.configureOutputChannelDefinitionsToolStripMenuItem.Click += new System.EventHandler(this.configureOutputChannelDefinitionsToolStripMenuItem_Click_1);
            // 
            // testPointsToolStripMenuItem
            // 
            this.testPointsToolStripMenuItem.Name = "testPointsToolStripMenuItem";
            this.testPointsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.testPointsToolStripMenuItem.Text = "Automatic Test Points";
            this.testPointsToolStripMenuItem.Click += new System.EventHandler(this.testPointsToolStripMenuItem_Click);
            // 
            // manualTestPointsToolStripMenuItem
            // 
            this.manualTestPointsToolStripMenuItem.Name = "manualTestPointsToolStripMenuItem";
            this.manualTestPointsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.manualTestPointsToolStripMenuItem.Text = "Manual Test Points";
            this.manualTestPointsToolStripMenuItem.Click += new System.EventHandler(this.manualTestPointsToolStripMenuItem_Click);
            // 
            // testRampsToolStripMenuItem
            // 
            this.testRampsToolStripMenuItem.Name = "testRampsToolStripMenuItem";
            this.testRampsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.testRampsToolStripMenuItem.Text = "Test Ramps";
            this.testRampsToolStripMenuItem.Click += new System.EventHandler(this.testRampsToolStripMenuItem_Click);
            // 
            // workInstructionsToolStripMenuItem
            // 
            this.workInstructionsToolStripMenuItem.Name = "workInstructionsToolStripMenuItem";
            this.workInstructionsToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.workInstructionsToolStripMenuItem.Text = "Work Instructions";
            this.workInstructionsToolStripMenuItem.Click += new System.EventHandler(this.workInstructionsToolStripMenuItem_Click);
            // 
            // buttonLoadTestPlans
            // 
            this.buttonLoadTestPlans.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLoadTestPlans.Location = new System.Drawing.Point(82, 116);
            this.buttonLoadTestPlans.Margin = new System.Windows.Forms.Padding(4);
            this.buttonLoadTestPlans.Name = "buttonLoadTestPlans";
            this.buttonLoadTestPlans.Size = new System.Drawing.Size(174, 55);
            this.buttonLoadTestPlans.TabIndex = 2;
            this.buttonLoadTestPlans.Text = "Load Test Plans";
            this.buttonLoadTestPlans.UseVisualStyleBackColor = true;
            this.buttonLoadTestPlans.Click += new System.EventHandler(this.buttonLoadTestPlans_Click);
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSerialNumber.Location = new System.Drawing.Point(16, 86);
            this.textBoxSerialNumber.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.Size = new System.Drawing.Size(369, 22);
            this.textBoxSerialNumber.TabIndex = 1;
            this.textBoxSerialNumber.TextChanged += new System.EventHandler(this.textBoxSerialNumber_TextChanged);
            this.textBoxSerialNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSerialNumber_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(20, 55);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Serial Number";
            // 
            // comboBoxTestPlans
            // 
            this.comboBoxTestPlans.FormattingEnabled = true;
            this.comboBoxTestPlans.Location = new System.Drawing.Point(16, 278);
            this.comboBoxTestPlans.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxTestPlans.Name = "comboBoxTestPlans";
            this.comboBoxTestPlans.Size = new System.Drawing.Size(369, 24);
            this.comboBoxTestPlans.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 258);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 16);
            this.label2.TabIndex = 5;
            this.label2.Text = "Test Plans";
            // 
            // buttonBeginTest
            // 
            this.buttonBeginTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBeginTest.Location = new System.Drawing.Point(15, 321);
            this.buttonBeginTest.Margin = new System.Windows.Forms.Padding(4);
            this.buttonBeginTest.Name = "buttonBeginTest";
            this.buttonBeginTest.Size = new System.Drawing.Size(370, 55);
            this.buttonBeginTest.TabIndex = 4;
            this.buttonBeginTest.Text = "Begin Test";
            this.buttonBeginTest.UseVisualStyleBackColor = true;
            this.buttonBeginTest.Click += new System.EventHandler(this.buttonBeginTest_Click);
            // 
            // labelPartType
            // 
            this.labelPartType.AutoSize = true;
            this.labelPartType.Location = new System.Drawing.Point(20, 198);
            this.labelPartType.Name = "labelPartType";
            this.labelPartType.Size = new System.Drawing.Size(67, 16);
            this.labelPartType.TabIndex = 7;
            this.labelPartType.Text = "Part Type";
            // 
            // textBoxPartTypeName
            // 
            this.textBoxPartTypeName.Enabled = false;
            this.textBoxPartTypeName.Location = new System.Drawing.Point(16, 217);
            this.textBoxPartTypeName.Name = "textBoxPartTypeName";
            this.textBoxPartTypeName.Size = new System.Drawing.Size(369, 22);
            this.textBoxPartTypeName.TabIndex = 8;
            this.textBoxPartTypeName.TabStop = false;
            // 
            // buttonReset
            // 
            this.buttonReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReset.Location = new System.Drawing.Point(16, 116);
            this.buttonReset.Margin = new System.Windows.Forms.Padding(4);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(58, 55);
            this.buttonReset.TabIndex = 9;
            this.buttonReset.TabStop = false;
            this.buttonReset.Text = "Reset Tests";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(20, 396);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(54, 16);
            this.labelVersion.TabIndex = 10;
            this.labelVersion.Text = "Version";
            // 
            // buttonStatusCheck
            // 
            this.buttonStatusCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStatusCheck.Location = new System.Drawing.Point(264, 116);
            this.buttonStatusCheck.Margin = new System.Windows.Forms.Padding(4);
            this.buttonStatusCheck.Name = "buttonStatusCheck";
            this.buttonStatusCheck.Size = new System.Drawing.Size(58, 55);
            this.buttonStatusCheck.TabIndex = 11;
            this.buttonStatusCheck.TabStop = false;
            this.buttonStatusCheck.Text = "Status Check";
            this.buttonStatusCheck.UseVisualStyleBackColor = true;
            this.buttonStatusCheck.Click += new System.EventHandler(this.buttonStatusCheck_Click);
            // 
            // buttonViewCalibrations
            // 
            this.buttonViewCalibrations.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonViewCalibrations.Location = new System.Drawing.Point(330, 116);
            this.buttonViewCalibrations.Margin = new System.Windows.Forms.Padding(4);
            this.buttonViewCalibrations.Name = "buttonViewCalibrations";
            this.buttonViewCalibrations.Size = new System.Drawing.Size(58, 55);
            this.buttonViewCalibrations.TabIndex = 12;
            this.buttonViewCalibrations.TabStop = false;
            this.buttonViewCalibrations.Text = "Cals";
            this.buttonViewCalibrations.UseVisualStyleBackColor = true;
            this.buttonViewCalibrations.Click += new System.EventHandler(this.buttonViewCalibrations_Click);
            // 
            // TestStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 421);
            this.Controls.Add(this.buttonViewCalibrations);
            this.Controls.Add(this.buttonStatusCheck);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.textBoxPartTypeName);
            this.Controls.Add(this.labelPartType);
            this.Controls.Add(this.buttonBeginTest);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxTestPlans);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxSerialNumber);
            this.Controls.Add(this.buttonLoadTestPlans);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestStart";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Test Start";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem userToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loginToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.Button buttonLoadTestPlans;
        private System.Windows.Forms.TextBox textBoxSerialNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxTestPlans;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonBeginTest;
        private System.Windows.Forms.Label labelPartType;
        private System.Windows.Forms.TextBox textBoxPartTypeName;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.ToolStripMenuItem managePermissionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem systemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem scaleTypesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testFixtureTypesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testPlanTypesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testPointTypesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem columnsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testFixtureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testFixtureLoadsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testPlansToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dMMCommandsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureOutputChannelDefinitionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testPointsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manualTestPointsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testRampsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem workInstructionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dUTsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manageOutputChannelSerialNumbersToolStripMenuItem;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonStatusCheck;
        private System.Windows.Forms.Button buttonViewCalibrations;
    }
}
