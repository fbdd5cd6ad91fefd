namespace Fenmelin.Calibration
{
    partial class CreateTestPlan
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
            this.dataGridViewTestPoints = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridViewTestPlan = new System.Windows.Forms.DataGridView();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxOutputChannelType = new System.Windows.Forms.ComboBox();
            this.comboBoxTestFixtureType = new System.Windows.Forms.ComboBox();
            this.OutputChannelScaleColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.LoadColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.AveragingTimeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.DmmConfigurationColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.LowerLimitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpperLimitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UseCalibratedLimitsColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.OrderColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DescriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HvpsPlusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HvpsMinusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VfColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTestPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTestPlan)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewTestPoints
            // 
            this.dataGridViewTestPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTestPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OutputChannelScaleColumn,
            this.LoadColumn,
            this.AveragingTimeColumn,
            this.DmmConfigurationColumn,
            this.LowerLimitColumn,
            this.UpperLimitColumn,
            this.UseCalibratedLimitsColumn,
            this.OrderColumn,
            this.DescriptionColumn,
            this.NameColumn,
            this.HvpsPlusColumn,
            this.HvpsMinusColumn,
            this.VfColumn});
            this.dataGridViewTestPoints.Location = new System.Drawing.Point(197, 25);
            this.dataGridViewTestPoints.Name = "dataGridViewTestPoints";
            this.dataGridViewTestPoints.Size = new System.Drawing.Size(1124, 389);
            this.dataGridViewTestPoints.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(194, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Test Points";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 89);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Test Plan";
            // 
            // dataGridViewTestPlan
            // 
            this.dataGridViewTestPlan.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTestPlan.Location = new System.Drawing.Point(12, 105);
            this.dataGridViewTestPlan.Name = "dataGridViewTestPlan";
            this.dataGridViewTestPlan.Size = new System.Drawing.Size(179, 309);
            this.dataGridViewTestPlan.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Output Channel Type";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 49);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Test Fixture Type";
            // 
            // comboBoxOutputChannelType
            // 
            this.comboBoxOutputChannelType.FormattingEnabled = true;
            this.comboBoxOutputChannelType.Location = new System.Drawing.Point(12, 25);
            this.comboBoxOutputChannelType.Name = "comboBoxOutputChannelType";
            this.comboBoxOutputChannelType.Size = new System.Drawing.Size(179, 21);
            this.comboBoxOutputChannelType.TabIndex = 7;
            // 
            // comboBoxTestFixtureType
            // 
            this.comboBoxTestFixtureType.FormattingEnabled = true;
            this.comboBoxTestFixtureType.Location = new System.Drawing.Point(12, 65);
            this.comboBoxTestFixtureType.Name = "comboBoxTestFixtureType";
            this.comboBoxTestFixtureType.Size = new System.Drawing.Size(179, 21);
            this.comboBoxTestFixtureType.TabIndex = 8;
            // 
            // OutputChannelScaleColumn
            // 
            this.OutputChannelScaleColumn.HeaderText = "Scale";
            this.OutputChannelScaleColumn.Name = "OutputChannelScaleColumn";
            this.OutputChannelScaleColumn.Width = 50;
            // 
            // LoadColumn
            // 
            this.LoadColumn.HeaderText = "Load";
            this.LoadColumn.Name = "LoadColumn";
            this.LoadColumn.Width = 50;
            // 
            // AveragingTimeColumn
            // 
            this.AveragingTimeColumn.HeaderText = "Averaging Time";
            this.AveragingTimeColumn.Name = "AveragingTimeColumn";
            this.AveragingTimeColumn.Width = 50;
            // 
            // DmmConfigurationColumn
            // 
            this.DmmConfigurationColumn.HeaderText = "DMM Config";
            this.DmmConfigurationColumn.Name = "DmmConfigurationColumn";
            this.DmmConfigurationColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.DmmConfigurationColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // LowerLimitColumn
            // 
            this.LowerLimitColumn.HeaderText = "Lower Limit";
            this.LowerLimitColumn.Name = "LowerLimitColumn";
            this.LowerLimitColumn.Width = 85;
            // 
            // UpperLimitColumn
            // 
            this.UpperLimitColumn.HeaderText = "Upper Limit";
            this.UpperLimitColumn.Name = "UpperLimitColumn";
            this.UpperLimitColumn.Width = 85;
            // 
            // UseCalibratedLimitsColumn
            // 
            this.UseCalibratedLimitsColumn.HeaderText = "Calibrated Limits?";
            this.UseCalibratedLimitsColumn.Name = "UseCalibratedLimitsColumn";
            // 
            // OrderColumn
            // 
            this.OrderColumn.HeaderText = "Order";
            this.OrderColumn.Name = "OrderColumn";
            this.OrderColumn.Width = 50;
            // 
            // DescriptionColumn
            // 
            this.DescriptionColumn.HeaderText = "Description";
            this.DescriptionColumn.Name = "DescriptionColumn";
            // 
            // NameColumn
            // 
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.Name = "NameColumn";
            // 
            // HvpsPlusColumn
            // 
            this.HvpsPlusColumn.HeaderText = "HVPS+ Voltage";
            this.HvpsPlusColumn.Name = "HvpsPlusColumn";
            // 
            // HvpsMinusColumn
            // 
            this.HvpsMinusColumn.HeaderText = "HVPS- Voltage";
            this.HvpsMinusColumn.Name = "HvpsMinusColumn";
            // 
            // VfColumn
            // 
            this.VfColumn.HeaderText = "VF Voltage";
            this.VfColumn.Name = "VfColumn";
            // 
            // CreateTestPlan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1331, 427);
            this.Controls.Add(this.comboBoxTestFixtureType);
            this.Controls.Add(this.comboBoxOutputChannelType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dataGridViewTestPlan);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridViewTestPoints);
            this.Name = "CreateTestPlan";
            this.Text = "Create Test Plan";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTestPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTestPlan)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dataGridViewTestPoints;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView dataGridViewTestPlan;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBoxOutputChannelType;
        private System.Windows.Forms.ComboBox comboBoxTestFixtureType;
        private System.Windows.Forms.DataGridViewComboBoxColumn OutputChannelScaleColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn LoadColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn AveragingTimeColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn DmmConfigurationColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LowerLimitColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpperLimitColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn UseCalibratedLimitsColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn OrderColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DescriptionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn HvpsPlusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn HvpsMinusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn VfColumn;
    }
}
