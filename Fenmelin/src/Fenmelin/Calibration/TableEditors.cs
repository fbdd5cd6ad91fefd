/*
 * Every editor shares one form and one save cycle. The base constructor builds the query from the
 * table and key names, sets the key and the update table, marks an identity key read-only and
 * loads the rows. Each subclass supplies only the title, table, key and whether that key is an
 * identity. The names go into the SQL text directly, so they must be plain table and column names,
 * and every subclass passes fixed literals.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// The station's table editors, opened from TestStart's menus: one DataWindow over one table,
    /// File > Save writes the added, changed and deleted rows, then reads the table back so new
    /// rows show their ids. An IDENTITY key is read-only; another key is typed in by the user.
    /// Headers and drop-downs come from SETUP_COLUMN_ID.
    /// </summary>
    public class TableEditor : Form
    {
        protected BaseDb _dl;
        protected DataWindow dwTable;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;

        public TableEditor(BaseDb dl, string title, string table, string primaryKey, bool isIdentity)
        {
            _dl = dl;
            InitializeComponent();
            this.Text = title;

            // Rows come back sorted by the key, as in select * from TEST_PLAN order by
            // TEST_PLAN_ID.
            dwTable.Initialize(dl, "select * from " + table + " order by " + primaryKey);
            dwTable.SetPrimaryKey(primaryKey);
            dwTable.SetUpdateTable(table);
            if (isIdentity)
                dwTable.SetColumnReadonly(primaryKey);
            // Loading comes last, after the key, update table and read-only column are set.
            dwTable.Retrieve();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Any edit still in progress is ended first, so Save includes the value being typed.
            dwTable.EndEdit();
            dwTable.Save();
            // Reading back after the save replaces the grid with the rows as stored, including
            // keys the database assigned.
            dwTable.Retrieve();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.dwTable = new DataWindow();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.saveToolStripMenuItem, this.exitToolStripMenuItem });
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // dwTable
            // 
            this.dwTable.Dock = DockStyle.Fill;
            this.dwTable.Name = "dwTable";
            // 
            // TableEditor
            // 
            this.ClientSize = new Size(900, 450);
            this.Controls.Add(this.dwTable);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "TableEditor";
            this.StartPosition = FormStartPosition.CenterParent;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    public class ManagePermissionsDw : TableEditor
    {
        /// <summary>
        /// Permission rows are keyed by ACTION_ID, which is not an identity, so the user enters
        /// each key.
        /// </summary>
        public ManagePermissionsDw(BaseDb dl) : base(dl, "Permissions", "SETUP_ACTION_ID", "ACTION_ID", false) { }
    }

    public class AssignSerialNumbers : TableEditor
    {
        public AssignSerialNumbers(BaseDb dl) : base(dl, "Output Serial Numbers", "OUTPUT_CHANNEL", "OUTPUT_CHANNEL_ID", true) { }
    }

    public class ManageTestFixtureTypes : TableEditor
    {
        public ManageTestFixtureTypes(BaseDb dl) : base(dl, "Test Fixture Types", "SETUP_TEST_FIXTURE_TYPE", "TEST_FIXTURE_TYPE_ID", true) { }
    }

    public class ManageScaleTypes : TableEditor
    {
        public ManageScaleTypes(BaseDb dl) : base(dl, "Scale Types", "SETUP_OUTPUT_CHANNEL_SCALE_TYPE", "OUTPUT_CHANNEL_SCALE_TYPE_ID", false) { }
    }

    public class ManageTestPlanTypes : TableEditor
    {
        public ManageTestPlanTypes(BaseDb dl) : base(dl, "Test Plan Types", "SETUP_TEST_PLAN_TYPE", "TEST_PLAN_TYPE_ID", true) { }
    }

    public class ManageTestPointTypes : TableEditor
    {
        public ManageTestPointTypes(BaseDb dl) : base(dl, "Test Point Types", "SETUP_SCALE_TEST_POINT_TYPE", "SCALE_TEST_POINT_TYPE_ID", false) { }
    }

    public class ManageColumns : TableEditor
    {
        public ManageColumns(BaseDb dl) : base(dl, "Columns", "SETUP_COLUMN_ID", "COLUMN_ID", false) { }
    }

    public class ManageTestFixtures : TableEditor
    {
        public ManageTestFixtures(BaseDb dl) : base(dl, "Test Fixtures", "TEST_FIXTURE", "TEST_FIXTURE_ID", true) { }
    }

    public class ManageTestLoads : TableEditor
    {
        /// <summary>
        /// The loads table is keyed by RESISTOR_ID rather than by a column named after the table.
        /// </summary>
        public ManageTestLoads(BaseDb dl) : base(dl, "Test Fixture Loads", "TEST_LOAD", "RESISTOR_ID", true) { }
    }

    public class ManageTestPlans : TableEditor
    {
        public ManageTestPlans(BaseDb dl) : base(dl, "Test Plans", "TEST_PLAN", "TEST_PLAN_ID", true) { }
    }

    public class ManageDmmCommands : TableEditor
    {
        public ManageDmmCommands(BaseDb dl) : base(dl, "DMM Commands", "DMM_COMMAND", "DMM_COMMAND_ID", true) { }
    }

    public class ManageScaleTestPoints : TableEditor
    {
        public ManageScaleTestPoints(BaseDb dl) : base(dl, "Automatic Test Points", "SCALE_TEST_POINT", "SCALE_TEST_POINT_ID", true) { }
    }

    public class ManageManualPoints : TableEditor
    {
        public ManageManualPoints(BaseDb dl) : base(dl, "Manual Test Points", "MANUAL_TEST_POINT", "MANUAL_TEST_POINT_ID", true) { }
    }

    public class ManageWorkInstructions : TableEditor
    {
        public ManageWorkInstructions(BaseDb dl) : base(dl, "Work Instructions", "WORK_INSTRUCTION", "WORK_INSTRUCTION_ID", true) { }
    }

    public class ManageTestRamps : TableEditor
    {
        /// <summary>
        /// Like every editor here, this class passes only fixed names to the base constructor and
        /// adds no behaviour of its own.
        /// </summary>
        public ManageTestRamps(BaseDb dl) : base(dl, "Test Ramps", "TEST_RAMP", "TEST_RAMP_ID", true) { }
    }
}
