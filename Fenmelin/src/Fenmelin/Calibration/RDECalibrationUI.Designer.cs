namespace Fenmelin.Calibration
{
    partial class RDECalibrationUI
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
            this.labelAddress = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.labelChannel = new System.Windows.Forms.Label();
            this.numericUpDownChannel = new System.Windows.Forms.NumericUpDown();
            this.buttonTestPlan = new System.Windows.Forms.Button();
            this.labelTestPlan = new System.Windows.Forms.Label();
            this.buttonRun = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.dataGridViewReadings = new System.Windows.Forms.DataGridView();
            this.ColumnTest = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnScale = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDmm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnRaw = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnRde = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBoxResults = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewReadings)).BeginInit();
            this.SuspendLayout();
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(12, 15);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Text = "RDE address";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Location = new System.Drawing.Point(100, 12);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(120, 20);
            // 
            // labelChannel
            // 
            this.labelChannel.AutoSize = true;
            this.labelChannel.Location = new System.Drawing.Point(240, 15);
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.Text = "Channel";
            // 
            // numericUpDownChannel
            // 
            this.numericUpDownChannel.Location = new System.Drawing.Point(300, 12);
            this.numericUpDownChannel.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownChannel.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            this.numericUpDownChannel.Name = "numericUpDownChannel";
            this.numericUpDownChannel.Size = new System.Drawing.Size(45, 20);
            this.numericUpDownChannel.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // buttonTestPlan
            // 
            this.buttonTestPlan.Location = new System.Drawing.Point(12, 40);
            this.buttonTestPlan.Name = "buttonTestPlan";
            this.buttonTestPlan.Size = new System.Drawing.Size(80, 23);
            this.buttonTestPlan.Text = "Test Plan...";
            this.buttonTestPlan.Click += new System.EventHandler(this.buttonTestPlan_Click);
            // 
            // labelTestPlan
            // 
            this.labelTestPlan.AutoSize = true;
            this.labelTestPlan.Location = new System.Drawing.Point(100, 45);
            this.labelTestPlan.Name = "labelTestPlan";
            // 
            // buttonRun
            // 
            this.buttonRun.Location = new System.Drawing.Point(12, 70);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(80, 23);
            this.buttonRun.Text = "Run";
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(100, 75);
            this.labelStatus.Name = "labelStatus";
            // 
            // dataGridViewReadings
            // 
            this.dataGridViewReadings.AllowUserToAddRows = false;
            this.dataGridViewReadings.AllowUserToDeleteRows = false;
            this.dataGridViewReadings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewReadings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTest, this.ColumnScale, this.ColumnPoint, this.ColumnDmm, this.ColumnRaw, this.ColumnRde, this.ColumnResult});
            this.dataGridViewReadings.Location = new System.Drawing.Point(12, 100);
            this.dataGridViewReadings.Name = "dataGridViewReadings";
            this.dataGridViewReadings.ReadOnly = true;
            this.dataGridViewReadings.RowHeadersVisible = false;
            this.dataGridViewReadings.Size = new System.Drawing.Size(760, 330);
            this.ColumnTest.HeaderText = "Test";
            this.ColumnTest.Name = "ColumnTest";
            this.ColumnTest.Width = 90;
            this.ColumnScale.HeaderText = "Scale";
            this.ColumnScale.Name = "ColumnScale";
            this.ColumnScale.Width = 50;
            this.ColumnPoint.HeaderText = "Point";
            this.ColumnPoint.Name = "ColumnPoint";
            this.ColumnPoint.Width = 120;
            this.ColumnDmm.HeaderText = "DMM";
            this.ColumnDmm.Name = "ColumnDmm";
            this.ColumnRaw.HeaderText = "RDE raw";
            this.ColumnRaw.Name = "ColumnRaw";
            this.ColumnRde.HeaderText = "RDE reading";
            this.ColumnRde.Name = "ColumnRde";
            this.ColumnResult.HeaderText = "Result";
            this.ColumnResult.Name = "ColumnResult";
            // 
            // textBoxResults
            // 
            this.textBoxResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxResults.Location = new System.Drawing.Point(12, 440);
            this.textBoxResults.Multiline = true;
            this.textBoxResults.Name = "textBoxResults";
            this.textBoxResults.ReadOnly = true;
            this.textBoxResults.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxResults.Size = new System.Drawing.Size(760, 150);
            // 
            // RDECalibrationUI
            // 
            this.ClientSize = new System.Drawing.Size(784, 602);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.textBoxAddress);
            this.Controls.Add(this.labelChannel);
            this.Controls.Add(this.numericUpDownChannel);
            this.Controls.Add(this.buttonTestPlan);
            this.Controls.Add(this.labelTestPlan);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.dataGridViewReadings);
            this.Controls.Add(this.textBoxResults);
            this.Name = "RDECalibrationUI";
            this.Text = "RDE Calibration";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewReadings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label labelChannel;
        private System.Windows.Forms.NumericUpDown numericUpDownChannel;
        private System.Windows.Forms.Button buttonTestPlan;
        private System.Windows.Forms.Label labelTestPlan;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.DataGridView dataGridViewReadings;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTest;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnScale;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDmm;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnRaw;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnRde;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnResult;
        private System.Windows.Forms.TextBox textBoxResults;
    }
}
