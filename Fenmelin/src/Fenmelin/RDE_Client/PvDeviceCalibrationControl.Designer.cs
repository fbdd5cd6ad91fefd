namespace Fenmelin.RDE_Client
{
    partial class PvDeviceCalibrationControl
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridViewModuleParameters = new System.Windows.Forms.DataGridView();
            this.ParameterColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCalibrateSoiling = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonManualWrite = new System.Windows.Forms.Button();
            this.buttonWriteModuleCalibrationToRde = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewModuleParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewModuleParameters);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.buttonCalibrateSoiling);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRefresh);
            this.splitContainer1.Panel2.Controls.Add(this.buttonManualWrite);
            this.splitContainer1.Panel2.Controls.Add(this.buttonWriteModuleCalibrationToRde);
            this.splitContainer1.Size = new System.Drawing.Size(800, 548);
            this.splitContainer1.SplitterDistance = 465;
            this.splitContainer1.TabIndex = 6;
            // 
            // dataGridViewModuleParameters
            // 
            this.dataGridViewModuleParameters.AllowUserToAddRows = false;
            this.dataGridViewModuleParameters.AllowUserToDeleteRows = false;
            this.dataGridViewModuleParameters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewModuleParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewModuleParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParameterColumn,
            this.ValueColumn});
            this.dataGridViewModuleParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewModuleParameters.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewModuleParameters.MinimumSize = new System.Drawing.Size(800, 0);
            this.dataGridViewModuleParameters.Name = "dataGridViewModuleParameters";
            this.dataGridViewModuleParameters.Size = new System.Drawing.Size(800, 465);
            this.dataGridViewModuleParameters.TabIndex = 5;
            // 
            // ParameterColumn
            // 
            this.ParameterColumn.HeaderText = "Parameter";
            this.ParameterColumn.Name = "ParameterColumn";
            this.ParameterColumn.ReadOnly = true;
            // 
            // ValueColumn
            // 
            this.ValueColumn.HeaderText = "Value";
            this.ValueColumn.Name = "ValueColumn";
            // 
            // buttonCalibrateSoiling
            // 
            this.buttonCalibrateSoiling.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonCalibrateSoiling.Location = new System.Drawing.Point(363, 17);
            this.buttonCalibrateSoiling.Name = "buttonCalibrateSoiling";
            this.buttonCalibrateSoiling.Size = new System.Drawing.Size(112, 37);
            this.buttonCalibrateSoiling.TabIndex = 8;
            this.buttonCalibrateSoiling.Text = "Calibrate Soiling";
            this.buttonCalibrateSoiling.UseVisualStyleBackColor = true;
            this.buttonCalibrateSoiling.Visible = false;
            this.buttonCalibrateSoiling.Click += new System.EventHandler(this.buttonCalibrateSoiling_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonRefresh.Location = new System.Drawing.Point(30, 17);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 37);
            this.buttonRefresh.TabIndex = 7;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonManualWrite
            // 
            this.buttonManualWrite.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonManualWrite.Location = new System.Drawing.Point(125, 17);
            this.buttonManualWrite.Name = "buttonManualWrite";
            this.buttonManualWrite.Size = new System.Drawing.Size(75, 37);
            this.buttonManualWrite.TabIndex = 6;
            this.buttonManualWrite.Text = "Update ";
            this.buttonManualWrite.UseVisualStyleBackColor = true;
            this.buttonManualWrite.Click += new System.EventHandler(this.buttonManualWrite_Click);
            // 
            // buttonWriteModuleCalibrationToRde
            // 
            this.buttonWriteModuleCalibrationToRde.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonWriteModuleCalibrationToRde.Location = new System.Drawing.Point(483, 17);
            this.buttonWriteModuleCalibrationToRde.Name = "buttonWriteModuleCalibrationToRde";
            this.buttonWriteModuleCalibrationToRde.Size = new System.Drawing.Size(150, 37);
            this.buttonWriteModuleCalibrationToRde.TabIndex = 5;
            this.buttonWriteModuleCalibrationToRde.Text = "Download MCF file to RDE";
            this.buttonWriteModuleCalibrationToRde.UseVisualStyleBackColor = true;
            this.buttonWriteModuleCalibrationToRde.Click += new System.EventHandler(this.buttonWriteModuleCalibrationToRde_Click);
            // 
            // PvDeviceCalibrationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.MinimumSize = new System.Drawing.Size(800, 0);
            this.Name = "PvDeviceCalibrationControl";
            this.Size = new System.Drawing.Size(800, 548);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewModuleParameters)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Button buttonWriteModuleCalibrationToRde;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button buttonManualWrite;
        private System.Windows.Forms.DataGridView dataGridViewModuleParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParameterColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ValueColumn;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonCalibrateSoiling;
    }
}
