/*
 * Fills a checkable list with one chamber's task executions that have IV test results, newest
 * first, and passes the ids of the checked rows to GenerateCsvReport when Generate is pressed. The
 * list is loaded once, in the constructor, after InitializeComponent has created it. Each item
 * carries its execution id in its Tag, and the button reads the ids back from there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Custom.Bravavex
{
    /// <summary>
    /// Lists the task executions of one chamber that have IV results; the checked ones go into a
    /// report written by GenerateCsvReport.
    /// </summary>
    public class CsvReportResultIdSelectionForm : Form
    {
        private readonly Chamber _chamber;

        public CsvReportResultIdSelectionForm(Chamber chamber)
        {
            _chamber = chamber;
            InitializeComponent();
            this.Text = "Generate CSV Report - " + chamber.Name;
            LoadTaskExecutions();
        }

        private void LoadTaskExecutions()
        {
            // The chamber is matched by comparing CHAMBER_CUSTOMER_NAME with the chamber's Name.
            // The exists clause drops executions that have no IV_TEST_EXECUTION row.
            string sql = @"select te.TASK_EXECUTION_ID, te.TASK_EXECUTION_TIMESTAMP, r.RECIPE_NAME, t.TASK_DESCRIPTION
                             from TASK_EXECUTION te, RECIPE_EXECUTION re, RECIPE r, TASK t, CHAMBER c
                            where te.RECIPE_EXECUTION_ID = re.RECIPE_EXECUTION_ID
                              and re.RECIPE_ID = r.RECIPE_ID
                              and te.TASK_ID = t.TASK_ID
                              and re.CHAMBER_ID = c.CHAMBER_ID
                              and c.CHAMBER_CUSTOMER_NAME = @0
                              and exists (select 1 from IV_TEST_EXECUTION i where i.TASK_EXECUTION_ID = te.TASK_EXECUTION_ID)
                         order by te.TASK_EXECUTION_ID desc";
            DataStore ds = new DataStore(_chamber.Dl, sql);
            int rows = ds.Retrieve(_chamber.Name);
            // BeginUpdate and EndUpdate stop the list from redrawing after every added row.
            // Clearing first means a reload never duplicates rows.
            listViewResults.BeginUpdate();
            listViewResults.Items.Clear();
            for (int i = 0; i < rows; i++)
            {
                int id = ds.GetInt("TASK_EXECUTION_ID", i, -1);
                // The Tag holds the id as a boxed int, which buttonGenerate_Click unboxes.
                ListViewItem item = new ListViewItem(id.ToString()) { Tag = id };
                // A null start time shows as DateTime.MinValue.
                item.SubItems.Add(ds.GetDateTime("TASK_EXECUTION_TIMESTAMP", i, DateTime.MinValue).ToString());
                item.SubItems.Add(ds.GetString("RECIPE_NAME", i, ""));
                item.SubItems.Add(ds.GetString("TASK_DESCRIPTION", i, ""));
                listViewResults.Items.Add(item);
            }
            listViewResults.EndUpdate();
        }

        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            if (listViewResults.CheckedItems.Count == 0)
            {
                MessageBox.Show("Select at least one result.");
                return;
            }
            GenerateCsvReport report = new GenerateCsvReport(_chamber.Dl);
            foreach (ListViewItem item in listViewResults.CheckedItems)
            {
                report.AddTaskExecutionId((int)item.Tag);
            }
            // A null path means the file could not be written.
            string path = report.WriteFile();
            MessageBox.Show(path != null ? "Report written to " + path : "The report could not be written; see the log.");
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.listViewResults = new ListView();
            this.buttonGenerate = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // listViewResults
            // 
            this.listViewResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewResults.CheckBoxes = true;
            this.listViewResults.Columns.Add("Task Execution", 100);
            this.listViewResults.Columns.Add("Started", 140);
            this.listViewResults.Columns.Add("Recipe", 150);
            this.listViewResults.Columns.Add("Task", 180);
            this.listViewResults.FullRowSelect = true;
            this.listViewResults.Location = new Point(12, 12);
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.Size = new Size(600, 380);
            this.listViewResults.TabIndex = 0;
            this.listViewResults.View = View.Details;
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonGenerate.Location = new Point(406, 402);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new Size(110, 28);
            this.buttonGenerate.TabIndex = 1;
            this.buttonGenerate.Text = "Generate Report";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new EventHandler(this.buttonGenerate_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.Location = new Point(522, 402);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(90, 28);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // CsvReportResultIdSelectionForm
            // 
            this.ClientSize = new Size(624, 442);
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.buttonClose);
            this.Name = "CsvReportResultIdSelectionForm";
            this.ResumeLayout(false);
        }

        private ListView listViewResults;
        private Button buttonGenerate;
        private Button buttonClose;
    }
}
