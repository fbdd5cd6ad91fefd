/*
 * Looks up the status of every test point for one serial number across four kinds of tests, lists
 * each in a grid, and combines them into one overall verdict shown as a large coloured label. The
 * constructor fills the serial box and runs the check at once. After that, pressing Enter in the
 * box reruns it, and any edit to the box first clears the old result, so a verdict never sits
 * beside a serial it was not computed for. The database handle and the status image list are set
 * up once and shared by every check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;
using Fenmelin.Properties;

namespace Fenmelin.Calibration
{
    public class PartTypeStatusCheck : Form
    {
        /// <summary>
        /// Database handle passed to each of the four status lookups in Check.
        /// </summary>
        BaseDb _dl;
        /// <summary>
        /// Serial as last looked up, with every "ID" substring removed.
        /// </summary>
        private string _serialNumber;
        /// <summary>
        /// Status icons, looked up by the name of a TestStatus value when a row is filled.
        /// </summary>
        private ImageList _statuses;

        private IContainer components;
        private Label labelStatus;
        private TextBox textBoxSerialNumber;
        private Label label2;
        private SplitContainer splitContainer1;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn TestPlanColumn;
        private DataGridViewTextBoxColumn TestTypeColumn;
        private DataGridViewTextBoxColumn TestNameColumn;
        private DataGridViewImageColumn TestStatusColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        public PartTypeStatusCheck(BaseDb dl, string serialNumber)
        {
            _dl = dl;
            // Must run before the serial is set, because setting Text fires the TextChanged
            // handler wired here, which clears the grid before Check fills it; the image list must
            // also exist before Check reads it.
            InitializeComponent();
            textBoxSerialNumber.Text = serialNumber;
            _statuses = TestingStatus.GetImageList();
            Check();
        }

        /// <summary>
        /// Rebuilds the grid and the overall label from scratch, so it can be rerun for a new
        /// serial without leftover rows.
        /// </summary>
        private void Check()
        {
            dataGridView1.Rows.Clear();
            _serialNumber= textBoxSerialNumber.Text;
            if(_serialNumber!=null)
            {
                // Removes every occurrence, not just a prefix: "ID1234" becomes "1234".
                _serialNumber = _serialNumber.Replace("ID", "");
            }
            Dictionary<int,TestPointStatus> tps=ScaleTestPoint.GetTestPointStatuses(_dl, _serialNumber);
            Dictionary<int, TestPointStatus> trs = TestRamp.GetRampTestStatuses(_dl,_serialNumber); 
            Dictionary<int, TestPointStatus> mtps=ManualTestPoint.GetTestPointStatuses(_dl, _serialNumber);
            
            Dictionary<int, TestPointStatus> trs2 = TestPlan.GetSimpleTestStatuses(_dl, _serialNumber); 

            bool failing=false;
            bool nodata=false;
            bool somedata=false;
            TestStatus overallStatus=TestStatus.Passed;
            
            List<TestPointStatus> statuses=new List<TestPointStatus>();
            // Rows are added in a fixed order: simple pass/fail tests, manual test points, scale
            // test points, then ramps; each status also goes into one list for the verdict below.
            foreach (TestPointStatus tp in trs2.Values)
            {
                int rownum = dataGridView1.Rows.Add();
                dataGridView1[TestPlanColumn.Index, rownum].Value = tp.TestPlanName;
                dataGridView1[TestNameColumn.Index, rownum].Value = tp.TestPointName;
                dataGridView1[TestTypeColumn.Index, rownum].Value = "Pass/Fail";
                ((DataGridViewImageCell)dataGridView1[TestStatusColumn.Index, rownum]).Value = _statuses.Images[tp.TestStatus.ToString()];
                statuses.Add(tp);    
            }

            foreach(TestPointStatus tp in mtps.Values)
            {
                int rownum = dataGridView1.Rows.Add();
                dataGridView1[TestPlanColumn.Index, rownum].Value=tp.TestPlanName;
                dataGridView1[TestNameColumn.Index, rownum].Value = tp.TestPointName;
                dataGridView1[TestTypeColumn.Index, rownum].Value = "Manual Test Point";
                ((DataGridViewImageCell)dataGridView1[TestStatusColumn.Index, rownum]).Value= _statuses.Images[tp.TestStatus.ToString()];
                statuses.Add(tp);
            }
            foreach (TestPointStatus tp in tps.Values)
            {
                int rownum = dataGridView1.Rows.Add();
                dataGridView1[TestPlanColumn.Index, rownum].Value = tp.TestPlanName;
                dataGridView1[TestNameColumn.Index, rownum].Value = tp.TestPointName;
                dataGridView1[TestTypeColumn.Index, rownum].Value = "Test Point";
                ((DataGridViewImageCell)dataGridView1[TestStatusColumn.Index, rownum]).Value = _statuses.Images[tp.TestStatus.ToString()];
                statuses.Add(tp);
            }
            foreach (TestPointStatus tp in trs.Values)
            {
                int rownum = dataGridView1.Rows.Add();
                dataGridView1[TestPlanColumn.Index, rownum].Value = tp.TestPlanName;
                dataGridView1[TestNameColumn.Index, rownum].Value = tp.TestPointName;
                dataGridView1[TestTypeColumn.Index, rownum].Value = "Ramp";
                ((DataGridViewImageCell)dataGridView1[TestStatusColumn.Index, rownum]).Value = _statuses.Images[tp.TestStatus.ToString()];
                statuses.Add(tp);
            }
            // Sets three flags: any failing, any NoData, and any real data, where a status that is
            // neither Failing nor NoData counts as data.
            foreach (TestPointStatus status in statuses)
            {
                if (status.TestStatus == TestStatus.Failing)
                {
                    failing = true;
                    somedata = true;
                }
                else if (status.TestStatus == TestStatus.NoData)
                {
                    nodata = true;
                }
                else
                {
                    somedata = true;
                }
            }

            // Failing outranks everything; no data at all, including an empty list, gives NoData;
            // data mixed with NoData gives PartialData. Example: {Passed, NoData} gives
            // PartialData, and {Passed, Failing, NoData} gives Failing.
            if (failing)
            {
                overallStatus = TestStatus.Failing;
            }
            else if (!somedata)
            {
                overallStatus = TestStatus.NoData;
            }
            else if (nodata)
            {
                overallStatus = TestStatus.PartialData;
            }
            else
            {
                overallStatus = TestStatus.Passed;
            }

            switch(overallStatus)
            {
                case TestStatus.NoData:
                    labelStatus.Text = "No Test";
                    labelStatus.ForeColor = Color.Black;
                    break;
                case TestStatus.PartialData:
                    labelStatus.Text = "Partial Data";
                    labelStatus.ForeColor  = Color.Yellow;
                    break;
                case TestStatus.Passed:
                    labelStatus.Text = "Passed";
                    labelStatus.ForeColor = Color.DarkGreen;
                    break;
                case TestStatus.Failing:
                    labelStatus.Text = "FAILED";
                    labelStatus.ForeColor = Color.Red;
                    break;

            }
        }

        private void textBoxSerialNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter reruns the lookup, so entering a serial character by character makes no
            // database calls.
            if (e.KeyChar != '\r') return;
            Check();
        }

        private void textBoxSerialNumber_TextChanged(object sender, EventArgs e)
        {
            // Blanks the result as soon as the serial changes, until Enter is pressed again.
            labelStatus.Text = "";
            dataGridView1.Rows.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The left panel holds the serial box and verdict label; the right panel holds the
        /// read-only four-column result grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelStatus = new Label();
            this.textBoxSerialNumber = new TextBox();
            this.label2 = new Label();
            this.splitContainer1 = new SplitContainer();
            this.dataGridView1 = new DataGridView();
            this.TestPlanColumn = new DataGridViewTextBoxColumn();
            this.TestTypeColumn = new DataGridViewTextBoxColumn();
            this.TestNameColumn = new DataGridViewTextBoxColumn();
            this.TestStatusColumn = new DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelStatus.Location = new Point(12, 47);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(103, 37);
            this.labelStatus.TabIndex = 0;
            this.labelStatus.Text = "status";
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.Location = new Point(3, 24);
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.Size = new Size(248, 20);
            this.textBoxSerialNumber.TabIndex = 1;
            this.textBoxSerialNumber.TextChanged += new EventHandler(this.textBoxSerialNumber_TextChanged);
            this.textBoxSerialNumber.KeyPress += new KeyPressEventHandler(this.textBoxSerialNumber_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 5);
            this.label2.Name = "label2";
            this.label2.Size = new Size(73, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Serial Number";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.labelStatus);
            this.splitContainer1.Panel1.Controls.Add(this.textBoxSerialNumber);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Size = new Size(1025, 561);
            this.splitContainer1.SplitterDistance = 340;
            this.splitContainer1.TabIndex = 3;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.TestPlanColumn,
            this.TestTypeColumn,
            this.TestNameColumn,
            this.TestStatusColumn});
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new Size(681, 561);
            this.dataGridView1.TabIndex = 0;
            // 
            // TestPlanColumn
            // 
            this.TestPlanColumn.HeaderText = "Test Plan";
            this.TestPlanColumn.Name = "TestPlanColumn";
            this.TestPlanColumn.ReadOnly = true;
            // 
            // TestTypeColumn
            // 
            this.TestTypeColumn.HeaderText = "Type";
            this.TestTypeColumn.Name = "TestTypeColumn";
            this.TestTypeColumn.ReadOnly = true;
            // 
            // TestNameColumn
            // 
            this.TestNameColumn.HeaderText = "Name";
            this.TestNameColumn.Name = "TestNameColumn";
            this.TestNameColumn.ReadOnly = true;
            // 
            // TestStatusColumn
            // 
            this.TestStatusColumn.HeaderText = "Status";
            this.TestStatusColumn.Name = "TestStatusColumn";
            this.TestStatusColumn.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Test Plan";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Type";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Name";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // PartTypeStatusCheck
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1025, 561);
            this.Controls.Add(this.splitContainer1);
            this.Name = "PartTypeStatusCheck";
            this.Text = "Status Check";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
