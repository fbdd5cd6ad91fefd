namespace Fenmelin.Calibration
{
    partial class ManualTestForm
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
            this.components = new System.ComponentModel.Container();
            this.groupBoxTestPlan = new System.Windows.Forms.GroupBox();
            this.listViewTestPlan = new System.Windows.Forms.ListView();
            this.dataGridViewManualTestPoints = new System.Windows.Forms.DataGridView();
            this.contextMenuStripManualPoints = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCurrentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dwTestPointHistory = new Fenmelin.Database.DataWindow();
            this.StatusColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.ManualTestPointNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointLowerLimitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointUpperLimitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointLowerLimit2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointValue2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointUpperLimit2Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualTestPointPassedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.groupBoxTestPlan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewManualTestPoints)).BeginInit();
            this.contextMenuStripManualPoints.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dwTestPointHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxTestPlan
            // 
            this.groupBoxTestPlan.Controls.Add(this.listViewTestPlan);
            this.groupBoxTestPlan.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxTestPlan.Location = new System.Drawing.Point(12, 12);
            this.groupBoxTestPlan.Name = "groupBoxTestPlan";
            this.groupBoxTestPlan.Size = new System.Drawing.Size(308, 515);
            this.groupBoxTestPlan.TabIndex = 13;
            this.groupBoxTestPlan.TabStop = false;
            this.groupBoxTestPlan.Text = "Test Plan";
            // 
            // listViewTestPlan
            // 
            this.listViewTestPlan.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewTestPlan.HideSelection = false;
            this.listViewTestPlan.Location = new System.Drawing.Point(6, 21);
            this.listViewTestPlan.MultiSelect = false;
            this.listViewTestPlan.Name = "listViewTestPlan";
            this.listViewTestPlan.Size = new System.Drawing.Size(296, 488);
            this.listViewTestPlan.TabIndex = 9;
            this.listViewTestPlan.UseCompatibleStateImageBehavior = false;
            this.listViewTestPlan.View = System.Windows.Forms.View.List;
            this.listViewTestPlan.SelectedIndexChanged += new System.EventHandler(this.listViewTestPlan_SelectedIndexChanged);
            // 
            // dataGridViewManualTestPoints
            // 
            this.dataGridViewManualTestPoints.AllowUserToAddRows = false;
            this.dataGridViewManualTestPoints.AllowUserToDeleteRows = false;
            this.dataGridViewManualTestPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewManualTestPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.StatusColumn,
            this.ManualTestPointNameColumn,
            this.ManualTestPointLowerLimitColumn,
            this.ManualTestPointValueColumn,
            this.ManualTestPointUpperLimitColumn,
            this.ManualTestPointLowerLimit2Column,
            this.ManualTestPointValue2Column,
            this.ManualTestPointUpperLimit2Column,
            this.ManualTestPointPassedColumn});
            this.dataGridViewManualTestPoints.ContextMenuStrip = this.contextMenuStripManualPoints;
            this.dataGridViewManualTestPoints.Location = new System.Drawing.Point(6, 19);
            this.dataGridViewManualTestPoints.Name = "dataGridViewManualTestPoints";
            this.dataGridViewManualTestPoints.Size = new System.Drawing.Size(887, 227);
            this.dataGridViewManualTestPoints.TabIndex = 14;
            this.dataGridViewManualTestPoints.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewManualTestPoints_CellValueChanged);
            this.dataGridViewManualTestPoints.CurrentCellChanged += new System.EventHandler(this.dataGridViewManualTestPoints_CurrentCellChanged);
            // 
            // contextMenuStripManualPoints
            // 
            this.contextMenuStripManualPoints.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.saveCurrentToolStripMenuItem});
            this.contextMenuStripManualPoints.Name = "contextMenuStripManualPoints";
            this.contextMenuStripManualPoints.Size = new System.Drawing.Size(174, 70);
            this.contextMenuStripManualPoints.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStripManualPoints_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.saveToolStripMenuItem.Text = "Save All Rows";
            // 
            // saveCurrentToolStripMenuItem
            // 
            this.saveCurrentToolStripMenuItem.Name = "saveCurrentToolStripMenuItem";
            this.saveCurrentToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.saveCurrentToolStripMenuItem.Text = "Save Current Row";
            this.saveCurrentToolStripMenuItem.Click += new System.EventHandler(this.saveCurrentToolStripMenuItem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dataGridViewManualTestPoints);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(326, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(899, 252);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Test Points";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dwTestPointHistory);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(326, 270);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(899, 257);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Test Point History";
            // 
            // dwTestPointHistory
            // 
            this.dwTestPointHistory.AllowUserToAddRows = false;
            this.dwTestPointHistory.AllowUserToDeleteRows = false;
            this.dwTestPointHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dwTestPointHistory.Location = new System.Drawing.Point(6, 21);
            this.dwTestPointHistory.Name = "dwTestPointHistory";
            this.dwTestPointHistory.Size = new System.Drawing.Size(887, 230);
            this.dwTestPointHistory.TabIndex = 0;
            // 
            // StatusColumn
            // 
            this.StatusColumn.HeaderText = "Status";
            this.StatusColumn.Name = "StatusColumn";
            // 
            // ManualTestPointNameColumn
            // 
            this.ManualTestPointNameColumn.HeaderText = "Name";
            this.ManualTestPointNameColumn.Name = "ManualTestPointNameColumn";
            this.ManualTestPointNameColumn.ReadOnly = true;
            this.ManualTestPointNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointLowerLimitColumn
            // 
            this.ManualTestPointLowerLimitColumn.HeaderText = "Lower Limit 1";
            this.ManualTestPointLowerLimitColumn.Name = "ManualTestPointLowerLimitColumn";
            this.ManualTestPointLowerLimitColumn.ReadOnly = true;
            this.ManualTestPointLowerLimitColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointValueColumn
            // 
            this.ManualTestPointValueColumn.HeaderText = "TestPointValue";
            this.ManualTestPointValueColumn.Name = "ManualTestPointValueColumn";
            this.ManualTestPointValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointUpperLimitColumn
            // 
            this.ManualTestPointUpperLimitColumn.HeaderText = "Upper Limit 1";
            this.ManualTestPointUpperLimitColumn.Name = "ManualTestPointUpperLimitColumn";
            this.ManualTestPointUpperLimitColumn.ReadOnly = true;
            this.ManualTestPointUpperLimitColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointLowerLimit2Column
            // 
            this.ManualTestPointLowerLimit2Column.HeaderText = "Lower Limit 2";
            this.ManualTestPointLowerLimit2Column.Name = "ManualTestPointLowerLimit2Column";
            this.ManualTestPointLowerLimit2Column.ReadOnly = true;
            this.ManualTestPointLowerLimit2Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointValue2Column
            // 
            this.ManualTestPointValue2Column.HeaderText = "TestPointValue2";
            this.ManualTestPointValue2Column.Name = "ManualTestPointValue2Column";
            this.ManualTestPointValue2Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointUpperLimit2Column
            // 
            this.ManualTestPointUpperLimit2Column.HeaderText = "Upper Limit 2";
            this.ManualTestPointUpperLimit2Column.Name = "ManualTestPointUpperLimit2Column";
            this.ManualTestPointUpperLimit2Column.ReadOnly = true;
            this.ManualTestPointUpperLimit2Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ManualTestPointPassedColumn
            // 
            this.ManualTestPointPassedColumn.HeaderText = "Passed";
            this.ManualTestPointPassedColumn.Name = "ManualTestPointPassedColumn";
            this.ManualTestPointPassedColumn.ReadOnly = true;
            // 
            // ManualTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1237, 539);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxTestPlan);
            this.Name = "ManualTestForm";
            this.Text = "Manual Test Form";
            this.groupBoxTestPlan.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewManualTestPoints)).EndInit();
            this.contextMenuStripManualPoints.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dwTestPointHistory)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxTestPlan;
        private System.Windows.Forms.ListView listViewTestPlan;
        private System.Windows.Forms.DataGridView dataGridViewManualTestPoints;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private Fenmelin.Database.DataWindow dwTestPointHistory;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripManualPoints;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveCurrentToolStripMenuItem;
        private System.Windows.Forms.DataGridViewImageColumn StatusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointLowerLimitColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointUpperLimitColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointLowerLimit2Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointValue2Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ManualTestPointUpperLimit2Column;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ManualTestPointPassedColumn;
    }
}
