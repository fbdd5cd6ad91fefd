/*
 * Shows stored recipe runs in a window with two trees, one grouped by recipe and version and one
 * by calendar day, and shows IV measurement reports for the node the user picks.
 * LoadRecipeExecutions runs one query and caches recipes, their executions and their task
 * executions in nested report objects. Every tree node's Tag points into that cache. Test
 * executions and their results are loaded only when an execution node is expanded. Selecting a
 * test or result node queries the database and fills an IvReportControl in the right-hand panel.
 * The export menu items then write that control's grids, kept in DataTab and AnalysisTab, to a
 * text file.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.SqlClient;
using Fenmelin.Database;
using Fenmelin;
using Fenmelin.Properties;
using ZedGraph;

namespace Fenmelin.UI
{
    public class RecipeExplorer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Database access shared by every query here, given directly or through DataStore,
        /// DataWindow grids and ReportGenerator.
        /// </summary>
        private BaseDb _dl;

        /// <summary>
        /// Data grid of the report currently shown. Until a test or result node has been selected
        /// it is null, so Export &gt; Data Tab ends in the exception message box.
        /// </summary>
        public DataWindow DataTab;
        /// <summary>
        /// Analysis grid of the report currently shown. It is also set after a test-execution
        /// selection, where that grid is given no query.
        /// </summary>
        public DataWindow AnalysisTab;
        
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private SplitContainer splitContainer1;
        private Panel panelReport;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem exportDataToolStripMenuItem;
        private ToolStripMenuItem toCSVToolStripMenuItem;
        private ToolStripMenuItem analysisTabToolStripMenuItem;
        private TabControl tabControlReportTypes;
        private TabPage tabPage1;
        private TreeView treeViewIVResults;
        private TabPage tabPage2;
        private TreeView DateTreeView;
        
        /// <summary>
        /// Day bucket keyed by the date-only part of a recipe execution timestamp; only its Date is
        /// filled by the loader.
        /// </summary>
        private class DateReport
        {
            public DateTime Date;
            public Dictionary<int, RecipeExecutionReport> RecipeExecution = new Dictionary<int, RecipeExecutionReport>();
        }
        /// <summary>
        /// One recipe, keyed in recipes by RECIPE_ID, with its executions keyed by
        /// RECIPE_EXECUTION_ID.
        /// </summary>
        private class RecipeReport
        {
            public int RecipeId;
            public string RecipeName;
            public int Version;
            public Dictionary<int, RecipeExecutionReport> RecipeExecution = new Dictionary<int, RecipeExecutionReport>();
        }
        /// <summary>
        /// Tag object of execution nodes in both trees. Its RecipeReport back reference lets
        /// BeforeExpand recover the recipe ID from a node.
        /// </summary>
        private class RecipeExecutionReport
        {
            public int RecipeExecutionID;
            public DateTime RecipeExecutionTimestamp;
            /// <summary>
            /// Timestamp truncated to midnight; the key used to find this execution's day node.
            /// </summary>
            public DateTime Flat;
            public string RecipeName;
            public RecipeReport RecipeReport;
            /// <summary>
            /// Keyed by task execution ID. Because of how the load query joins, this can also hold
            /// tasks that belong to other executions of the same recipe.
            /// </summary>
            public Dictionary<int, TaskExecutionReport> TaskExecutions = new Dictionary<int, TaskExecutionReport>();
        }
        /// <summary>
        /// Tag object of task nodes; the same instance tags the task node in both trees.
        /// </summary>
        private class TaskExecutionReport
        {
            public string TaskDescription;
            public int TaskExecutionId;
            public DateTime Timestamp;
            /// <summary>
            /// Recipe execution ID taken from the TASK_EXECUTION row itself, compared with the
            /// owning execution's ID before the task is shown.
            /// </summary>
            public int RecipeExecutionId;
            public RecipeExecutionReport RecipeExecutionReport;
            /// <summary>
            /// Empty after loading; filled lazily by treeViewIVResults_BeforeExpand.
            /// </summary>
            public Dictionary<int, TestExecutionReport> TestExecutions = new Dictionary<int, TestExecutionReport>();
        }
        /// <summary>
        /// Tag of DUT/parameter nodes; selecting one shows a tracking report for the whole test
        /// execution.
        /// </summary>
        private class TestExecutionReport
        {
            public int TestExecutionID;
            public string TestParameter;
            public string DUTID;

            public Dictionary<int, ResultReport> IVResults = new Dictionary<int, ResultReport>();
        }
        /// <summary>
        /// Tag of leaf result nodes; selecting one shows the IV trace of that single result.
        /// </summary>
        private class ResultReport
        {
            public int IVResultID;
            public DateTime ResultTimestamp;
        }

        /// <summary>
        /// Root of the cache that all node tags point into. It is replaced on every load, so
        /// Refresh also discards lazily loaded test data.
        /// </summary>
        private Dictionary<int, RecipeReport> recipes = new Dictionary<int, RecipeReport>();
        /// <summary>
        /// Sorted by day so the By Date tree lists days in ascending order.
        /// </summary>
        private SortedDictionary<DateTime, DateReport> dates = new SortedDictionary<DateTime, DateReport>();

        /// <summary>
        /// Graph controls handed to ReportGenerator. Keys are channel indexes for a result, or 0 to
        /// 6 for a test execution. Entries are overwritten on each selection, not cleared.
        /// </summary>
        private Dictionary<int, ZedGraphControl> _graphs = new Dictionary<int, ZedGraphControl>();
        private ToolStripMenuItem filterToolStripMenuItem;
        private ToolStripMenuItem applyFilterToolStripMenuItem;
        private ToolStripMenuItem clearFilterToolStripMenuItem;
        #endregion

        #region Constructors
        /// <summary>
        /// _dl must be set and InitializeComponent must have created the tree views before
        /// LoadRecipeExecutions runs, because that method queries the database and fills the trees.
        /// </summary>
        public RecipeExplorer(BaseDb dl)
        {
            this._dl = dl;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Replaces the title set in InitializeComponent with one that carries the version
            // string.
            this.Text = "Fenmelin Recipe Explorer:" + FenmelinVersion.GetVersion();
            LoadRecipeExecutions();

        }
        #endregion

        /// <summary>
        /// Rebuilds both trees from one joined query in three steps. First the rows are folded into
        /// recipes and dates with get-or-create steps. Then day nodes are added. Then each recipe's
        /// executions and tasks are hung under both the recipe node and the matching day node.
        /// </summary>
        private void LoadRecipeExecutions()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Clearing the trees and replacing the dictionaries below lets Refresh call this
                // again without duplicating nodes.
                treeViewIVResults.Nodes.Clear();
                DateTreeView.Nodes.Clear();

                // Insertion order fixes the image indexes used by the nodes: 0 Calendar for days,
                // 1 Clipboard for recipes, 2 Notepad for executions, 3 Documents for tasks, 4
                // BlueArrow for tests, 5 BlueCheck for results.
                System.Windows.Forms.ImageList imgList = new System.Windows.Forms.ImageList();

                imgList.Images.Add("Calendar", Resources.calendar);
                imgList.Images.Add("Clipboard", Resources.Clipboard);
                imgList.Images.Add("Notepad", Resources.notepad);
                imgList.Images.Add("Documents", Resources.documents);
                imgList.Images.Add("BlueArrow", Resources.BlueArrow);
                imgList.Images.Add("BlueCheck", Resources.bluecheck);

                imgList.ImageSize = new System.Drawing.Size(25, 25);

                this.treeViewIVResults.ImageList = imgList;
                this.DateTreeView.ImageList = imgList;

                recipes = new Dictionary<int, RecipeReport>();
                dates = new SortedDictionary<DateTime, DateReport>();

                // Yields one row per IV test execution, because of the join to IV_TEST_EXECUTION.
                // RECIPE_EXECUTION is matched on RECIPE_ID only, so each row is repeated once for
                // every execution of its recipe. Rows with RECIPE_ID of 1 or less are left out.
                SqlDataReader sqlData = _dl.GetDataReader(@"select 
                                                a.RECIPE_NAME, 
                                                b.TASK_DESCRIPTION, 
                                                b.ORDER_ID, 
                                                c.TASK_EXECUTION_TIMESTAMP, 
                                                c.TASK_EXECUTION_ID, 
                                                a.RECIPE_ID, 
                                                g.RECIPE_EXECUTION_ID,
                                                g.RECIPE_EXECUTION_TIMESTAMP,
                                                a.RECIPE_VERSION,
                                                d.IV_TEST_EXECUTION_ID,
                                                d.DUT_ID,
                                                c.RECIPE_EXECUTION_ID
                                              from 
                                                RECIPE a, 
                                                TASK b, 
                                                TASK_EXECUTION c,
                                                IV_TEST_EXECUTION d,
                                                RECIPE_EXECUTION g
                                              where 
                                                b.RECIPE_ID = a.RECIPE_ID 
                                                and c.TASK_ID = b.TASK_ID 
                                                and d.TASK_EXECUTION_ID = c.TASK_EXECUTION_ID
                                                and g.RECIPE_ID = a.RECIPE_ID
                                                and a.RECIPE_ID > 1
                                                order by  
                                                a.RECIPE_NAME");

                // Columns are read by ordinal, so every index here must follow the order of the
                // SELECT list.
                while (sqlData.Read())
                {
                    string recipeName = sqlData.GetString(0);
                    string taskDescription = sqlData.GetString(1);
                    int orderID = sqlData.GetInt32(2);
                    DateTime executionTime = sqlData.GetDateTime(3);
                    int taskExecutionId = sqlData.GetInt32(4);
                    int recipeId = sqlData.GetInt32(5);
                    int recipeExecutionID = sqlData.GetInt32(6);
                    DateTime recipeExecutionTimestamp = sqlData.GetDateTime(7);
                    int version = sqlData.GetInt32(8);
                    int ivTestExecutionID = sqlData.GetInt32(9);
                    string dutID = sqlData.GetString(10);
                    int datlTaskExId = sqlData.GetInt32(11);

                    // Dropping the time part buckets executions by day; for example, runs at 09:10
                    // and 17:45 on the same day share one key.
                    DateTime flatDateTime = recipeExecutionTimestamp.Date;

                    // Repeated rows are expected, so each level below is get-or-create: the first
                    // row creates the entry, and later rows with the same key leave it as it is.
                    if (!dates.ContainsKey(flatDateTime))
                    {
                        dates[flatDateTime] = new DateReport { Date = flatDateTime };
                    }

                    if (!recipes.ContainsKey(recipeId))
                    {
                        recipes[recipeId] = new RecipeReport { RecipeName = recipeName, RecipeId = recipeId, Version = version };
                    }

                    if(!recipes[recipeId].RecipeExecution.ContainsKey(recipeExecutionID))
                    {
                        recipes[recipeId].RecipeExecution[recipeExecutionID] = new RecipeExecutionReport { RecipeExecutionID = recipeExecutionID, RecipeExecutionTimestamp = recipeExecutionTimestamp, Flat = flatDateTime, RecipeReport = recipes[recipeId], RecipeName = recipeName };
                    }

                    if (!recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions.ContainsKey(taskExecutionId))
                    {
                        // RecipeExecutionId gets column 11, the task's own execution, while the
                        // dictionary key path uses column 6, the execution from the recipe join.
                        // The two differ for the cross-matched rows.
                        recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions[taskExecutionId] = new TaskExecutionReport { TaskDescription = taskDescription, TaskExecutionId = taskExecutionId, Timestamp = executionTime, RecipeExecutionReport = recipes[recipeId].RecipeExecution[recipeExecutionID], RecipeExecutionId = datlTaskExId };
                    }
                }
                sqlData.Close();

                // Maps each day to its node. Every Flat value has an entry, because a DateReport
                // was created for every row read.
                var flatDates = new Dictionary<DateTime, TreeNode>();

                foreach (DateReport d in dates.Values)
                {
                    TreeNode ndate = new TreeNode { Text = d.Date.ToShortDateString()};
                    ndate.ImageIndex = 0;
                    ndate.SelectedImageIndex = 0;
                    DateTreeView.Nodes.Add(ndate);
                    flatDates[d.Date] = ndate;
                }



                // Builds the By Recipe tree and, in the same pass, hangs each execution under its
                // day in the By Date tree.
                foreach (RecipeReport r in recipes.Values)
                {
                    TreeNode n = new TreeNode { Text = "Recipe Name: " + r.RecipeName + " - Vers. " + r.Version.ToString() };
                    n.ImageIndex = 1;
                    n.SelectedImageIndex = 1;
                    treeViewIVResults.Nodes.Add(n);

                    foreach(RecipeExecutionReport e in r.RecipeExecution.Values)
                    {
                        // Two separate nodes are needed because a TreeNode can belong to only one
                        // tree. Both carry the same report object as Tag, so lazy loading in one
                        // tree fills data that the other tree also uses.
                        TreeNode nd = new TreeNode { Text = "Execution: " + e.RecipeExecutionTimestamp.ToString()};
                        TreeNode nde = new TreeNode { Text = e.RecipeName + ": " + e.RecipeExecutionTimestamp.ToString() };
                        nd.Tag = e;
                        nde.Tag = e;

                        nd.ImageIndex = 2;
                        nd.SelectedImageIndex = 2;
                        nde.ImageIndex = 2;
                        nde.SelectedImageIndex = 2;

                        n.Nodes.Add(nd);
                        flatDates[e.Flat].Nodes.Add(nde);

                        foreach (TaskExecutionReport t in e.TaskExecutions.Values)
                        {
                            // Drops the cross-matched tasks. For example, if recipe 5 has
                            // executions 10 and 11 and task execution 100 belongs to 10, task 100
                            // is stored under both but shown only under 10.
                            if (e.RecipeExecutionID == t.RecipeExecutionId)
                            {
                                TreeNode tn = new TreeNode { Text = "Task: " + t.TaskDescription + " - " + t.Timestamp.ToString() };
                                TreeNode tn2 = new TreeNode { Text = "Task: " + t.TaskDescription + " - " + t.Timestamp.ToString() };

                                tn.Tag = t;
                                tn2.Tag = t;

                                nd.Nodes.Add(tn);
                                nde.Nodes.Add(tn2);

                                tn.ImageIndex = 3;
                                tn.SelectedImageIndex = 3;
                                tn2.ImageIndex = 3;
                                tn2.SelectedImageIndex = 3;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure the trees keep whatever was added before the exception, and the
                // cursor is still restored below.
                MessageBox.Show("Error loading recipes: \n\n" + ex.ToString());
            }
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Main entry point for the process.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Builds the data layer from the unified connection string and runs the explorer as a
            // modal dialog on the STA thread that WinForms requires.
            string connstr = SystemInitializer.GetUnifiedDatabaseConnectionString();
            Fenmelin.Database.DataLayer dl = new Fenmelin.Database.DataLayer();
            dl.IntializeDatabaseConnection(connstr);
            RecipeExplorer exp = new RecipeExplorer(dl);
            exp.ShowDialog();
        }


        /// <summary>
        /// Handles selection in both trees, which the designer wires to this same method. Each call
        /// builds a new IvReportControl for the selected result or test execution and records its
        /// grids for export.
        /// </summary>
        public void treeViewIVResults_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
               foreach (Control c in panelReport.Controls)
                {
                    panelReport.Controls.Remove(c);
                }
                    // Recipe and day nodes have no Tag, so selecting them only clears the panel.
                    if (e.Node.Tag == null)
                        return;

                int ivResultId = 0;
                int testExecId = 0;
                    // The exact runtime type of the Tag picks the branch. Execution and task tags
                    // match neither branch, so nothing more is drawn.
                    if (typeof(RecipeExplorer.ResultReport) == e.Node.Tag.GetType())
                    {
                        //IV curve selected
                        ivResultId = ((ResultReport)e.Node.Tag).IVResultID;
                        // One row per channel and test parameter linked to the selected IV result;
                        // every value read is in the parameter @0.
                        SqlDataReader rdr = _dl.GetDataReader(@"select 
                                                a.IV_TEST_EXECUTION_ID, 
                                                b.CHANNEL_INDEX, 
                                                c.IV_TEST_PARAMETER_VALUE,
                                                d.IV_RESULT_ID 
                                                from 
                                                IV_TEST_EXECUTION a,
                                                IV_SYSTEM_CHANNEL b,
                                                IV_TEST_PARAMETER c,
                                                IV_RESULT d 
                                                where 
                                                d.IV_RESULT_ID = @0
                                                and a.IV_SYSTEM_CHANNEL_ID = b.IV_SYSTEM_CHANNEL_ID 
                                                and c.IV_TEST_EXECUTION_ID = a.IV_TEST_EXECUTION_ID 
                                                and a.IV_TEST_EXECUTION_ID = d.IV_TEST_EXECUTION_ID", ivResultId);
                            List<int> testExecIds = new List<int>();
                            List<int> channels = new List<int>();
                            List<string> types = new List<string>();
                            List<int> results = new List<int>();
                            Dictionary<int, int> TestIDChannelMap = new Dictionary<int, int>();

                            while (rdr.Read())
                            {
                                testExecIds.Add(rdr.GetInt32(0));
                                channels.Add(rdr.GetInt32(1));
                                types.Add(rdr.GetString(2));
                                results.Add(rdr.GetInt32(3));
                                TestIDChannelMap[rdr.GetInt32(1)] = rdr.GetInt32(0);
                            }

                            rdr.Close();

                            // No matching rows means nothing to draw, and the panel stays empty.
                            if (channels.Count < 1)
                                return;

                            panelReport.Refresh();
                            IvReportControl ivRC = new IvReportControl(channels[0]) { Dock = DockStyle.Fill };
                            panelReport.Controls.Add(ivRC);


                            // Every channel found is pointed at the one graph of the new control,
                            // so the trace for the result is drawn there.
                            foreach (int channel in channels){
                                _graphs[channel] = ivRC.Graph;
                            }



                            // Fills the graphs mapped above with the trace of this result, then
                            // passes the panel to SystemsTabPage.RefreshGraph.
                            SystemsTabPage.RefreshGraph(panelReport, ReportGenerator.GenerateIvTrace(_graphs, _dl, ivResultId, true, true));

                            ivRC.dwData.Refresh();

                            ivRC.dwData.Initialize(_dl, @"Select 
                                                b.IV_RESULT_TIMESTAMP,
                                                b.MODULE_TEMPERATURE,
                                                b.CHAMBER_LIGHT_INTENSITY,
                                                a.V,
                                                a.I,
                                                (a.I * a.V) as P                                                
                                                from 
                                                IV_DATA a,
                                                IV_RESULT b
                                                where 
                                                a.IV_RESULT_ID = @0
                                                and a.IV_RESULT_ID = b.IV_RESULT_ID
                                                order by a.V asc");
                            // Only the first row's result ID is used. All rows carry the same ID
                            // here because the query filters on that ID.
                            ivRC.dwData.Retrieve(results[0]);

                            // Fitted analysis parameters of the same result, each named through
                            // SETUP_PARAMETER.
                            ivRC.dwAnalysis.Initialize(_dl, @"select 
                                                        a.PARAMETER_NAME,
                                                        b.IV_ANALYSIS_PARAMETER_FIT_VALUE

                                                        from
                                                        SETUP_PARAMETER a,
                                                        IV_ANALYSIS_PARAMETER b,
                                                        IV_ANALYSIS c,
                                                        IV_RESULT d

                                                        where
                                                        a.PARAMETER_ID = b.PARAMETER_ID
                                                        and b.IV_ANALYSIS_ID = c.IV_ANALYSIS_ID
                                                        and c.IV_RESULT_ID = d.IV_RESULT_ID
                                                        and d.IV_RESULT_ID = @0");
                            ivRC.dwAnalysis.Retrieve(results[0]);


                            // Keeps references to the new grids so the Export menu writes what is
                            // now on screen.
                            AnalysisTab = ivRC.dwAnalysis;
                            this.DataTab = ivRC.dwData;    
                        
                    }
                    else if (typeof(RecipeExplorer.TestExecutionReport) == e.Node.Tag.GetType())
                    {
                        // Same row shape as the result branch, but filtered on the test execution,
                        // so there is one row per result of that test.
                        testExecId = ((TestExecutionReport)e.Node.Tag).TestExecutionID;

                        SqlDataReader rdr = _dl.GetDataReader(@"select 
                                                a.IV_TEST_EXECUTION_ID, 
                                                b.CHANNEL_INDEX, 
                                                c.IV_TEST_PARAMETER_VALUE,
                                                d.IV_RESULT_ID 
                                                from 
                                                IV_TEST_EXECUTION a,
                                                IV_SYSTEM_CHANNEL b,
                                                IV_TEST_PARAMETER c,
                                                IV_RESULT d 
                                                where 
                                                a.IV_TEST_EXECUTION_ID = @0
                                                and a.IV_SYSTEM_CHANNEL_ID = b.IV_SYSTEM_CHANNEL_ID 
                                                and c.IV_TEST_EXECUTION_ID = a.IV_TEST_EXECUTION_ID 
                                                and a.IV_TEST_EXECUTION_ID = d.IV_TEST_EXECUTION_ID", testExecId);
                        List<int?> testExecIds = new List<int?>();
                        List<int> channels = new List<int>();
                        List<string> types = new List<string>();
                        List<int> results = new List<int>();
                        Dictionary<int, int> TestIDChannelMap = new Dictionary<int, int>();

                        while (rdr.Read())
                        {
                            testExecIds.Add(rdr.GetInt32(0));
                            channels.Add(rdr.GetInt32(1));
                            types.Add(rdr.GetString(2));
                            results.Add(rdr.GetInt32(3));
                            TestIDChannelMap[rdr.GetInt32(1)] = rdr.GetInt32(0);
                        }

                        rdr.Close();

                        // If the first row's parameter value is "IV CURVE", nothing is drawn for
                        // this test execution; only the first row is checked.
                        if (types.Count > 0 && types[0] == "IV CURVE")
                            return;

                        if (channels.Count < 1)
                            return;

                        panelReport.Refresh();
                        IvReportControl ivRC = new IvReportControl(channels[0]) { Dock = DockStyle.Fill };
                        panelReport.Controls.Add(ivRC);

                        // Keys 0 through 6 all point at the single graph of the new control before
                        // the tracking report is generated.
                        for (int i = 0; i <= 6; i++)
                            _graphs[i] = ivRC.Graph;

                        // testExecIds holds one entry per row read, so a test execution with
                        // several results appears that many times in the list.
                        SystemsTabPage.RefreshGraph(panelReport, ReportGenerator.GenerateTrackingReport(_graphs, _dl, testExecIds, true, true, true, false, false, "Tracking"));

                        ivRC.dwData.Refresh();

                        // Every V/I point of every result of the test execution, each tagged with
                        // its result ID and timestamp.
                        ivRC.dwData.Initialize(_dl, @"select 
                                                d.IV_RESULT_ID,
                                                d.IV_RESULT_TIMESTAMP,
                                                d.MODULE_TEMPERATURE,
                                                d.CHAMBER_LIGHT_INTENSITY,
                                                f.V,
                                                f.I,
                                                (f.V * f.I) as P
                                                from 
                                                IV_TEST_EXECUTION a,
                                                IV_SYSTEM_CHANNEL b,
                                                IV_TEST_PARAMETER c,
                                                IV_RESULT d,
                                                IV_DATA f
                                                where 
                                                a.IV_TEST_EXECUTION_ID = @0
                                                and a.IV_SYSTEM_CHANNEL_ID = b.IV_SYSTEM_CHANNEL_ID 
                                                and c.IV_TEST_EXECUTION_ID = a.IV_TEST_EXECUTION_ID 
                                                and a.IV_TEST_EXECUTION_ID = d.IV_TEST_EXECUTION_ID
                                                and f.IV_RESULT_ID = d.IV_RESULT_ID");
                        ivRC.dwData.Retrieve(testExecIds[0]);

                        AnalysisTab = ivRC.dwAnalysis;
                        this.DataTab = ivRC.dwData;
                          
                    }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show("Error graphing: " + ex.ToString());
                return;
            }
            finally{
                // Runs on every exit, including the early returns inside try, so the wait cursor
                // is always cleared.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds both trees and the cache from the database; data loaded by expanding nodes is
        /// dropped.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadRecipeExecutions();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Writes the current data grid to the chosen file by going through the clipboard. All
        /// cells are selected, and the grid's clipboard content, including header text, is placed
        /// on the clipboard. Its text form is then saved.
        /// </summary>
        private void ExportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog
                {
                    Filter = @"Only text files(*.txt)|*.txt|All Files|*.*"
                };
                // Cancelling the dialog leaves the file system and the clipboard untouched.
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    return;

                //Datawindow TO CSV DATA
                DataTab.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
                DataTab.SelectAll();
                DataObject dataObj = DataTab.GetClipboardContent();
                if (dataObj != null) System.Windows.Forms.Clipboard.SetDataObject(dataObj);
                File.WriteAllText(saveFileDialog1.FileName, System.Windows.Forms.Clipboard.GetText());

                MessageBox.Show("File Saved", "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Same clipboard-based export as ExportDataToolStripMenuItem_Click, applied to the
        /// analysis grid.
        /// </summary>
        private void ExportAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog
                {
                    Filter = @"Only text files(*.txt)|*.txt|All Files|*.*"
                };
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    return;

                //Datawindow TO CSV DATA
                AnalysisTab.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
                AnalysisTab.SelectAll();
                DataObject dataObj = AnalysisTab.GetClipboardContent();
                if (dataObj != null) System.Windows.Forms.Clipboard.SetDataObject(dataObj);
                File.WriteAllText(saveFileDialog1.FileName, System.Windows.Forms.Clipboard.GetText());

                MessageBox.Show("File Saved", "Information", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Loads test executions and results on demand. When an execution node opens, each of its
        /// task nodes gets child nodes, so those tasks can then be expanded themselves.
        /// </summary>
        private void treeViewIVResults_BeforeExpand(Object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag == null)
                return;
            // Only execution nodes trigger loading; other nodes expand with the children they
            // already have.
            if (typeof(RecipeExplorer.RecipeExecutionReport) != e.Node.Tag.GetType())
                return;
            this.Cursor = Cursors.WaitCursor;
            // Processes pending window messages so the wait cursor appears before the blocking
            // queries start.
            Application.DoEvents();
            try
            {
                foreach (TreeNode n in e.Node.Nodes)
                {
                    // A task node that already has children was loaded earlier, so each task is
                    // queried at most once per tree build.
                    if (n.Nodes.Count <= 0)
                    {
                        // Every child of an execution node is a task node, so its Tag is a
                        // TaskExecutionReport.
                        TaskExecutionReport taskExec = (TaskExecutionReport)n.Tag;
                        RecipeExecutionReport recexecReport = taskExec.RecipeExecutionReport;
                        int recipeId = recexecReport.RecipeReport.RecipeId;
                        int recipeExecutionID = recexecReport.RecipeExecutionID;
                        int datlTaskExID = taskExec.TaskExecutionId;

                        // One row per pair of test execution and result under the task execution
                        // in @0. The join to IV_TEST_PARAMETER can repeat pairs.
                        string sql = @"select 
                            d.IV_TEST_EXECUTION_ID,
                            f.IV_TEST_PARAMETER_VALUE,
                            e.IV_RESULT_ID,
                            e.IV_RESULT_TIMESTAMP,
                            d.DUT_ID                                                
                        from 
                            IV_TEST_EXECUTION d,
                            IV_RESULT e,
                            IV_TEST_PARAMETER f
                        where 
                            d.TASK_EXECUTION_ID = @0
                            and f.IV_TEST_EXECUTION_ID = d.IV_TEST_EXECUTION_ID
                            and e.IV_TEST_EXECUTION_ID = d.IV_TEST_EXECUTION_ID";

                        var bExample = new DataStore(_dl, sql);
                        bExample.SetMaxRows(-1);
                        int bcount = bExample.Retrieve(taskExec.TaskExecutionId);

                        for (int i = 0; i < bcount; i++)
                        {
                            int ivTestExecutionID = bExample.GetInt("IV_TEST_EXECUTION_ID", i, -1);
                            int ivResultID = bExample.GetInt("IV_RESULT_ID", i, -1);
                            string testParameter = bExample.GetString("IV_TEST_PARAMETER_VALUE", i);
                            string dutID = bExample.GetString("DUT_ID", i);
                            DateTime resultTimestamp = bExample.GetDateTime("IV_RESULT_TIMESTAMP", i, default(DateTime));

                            // Get-or-create keeps one TestExecutionReport per test and one
                            // ResultReport per result. For example, a test with three results
                            // yields three rows but one test node with three result nodes.
                            if (!recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions[datlTaskExID].TestExecutions.ContainsKey(ivTestExecutionID))
                            {
                                recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions[datlTaskExID].TestExecutions[ivTestExecutionID] = new TestExecutionReport { TestExecutionID = ivTestExecutionID, TestParameter = testParameter, DUTID = dutID };
                            }

                            if (!recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions[datlTaskExID].TestExecutions[ivTestExecutionID].IVResults.ContainsKey(ivResultID))
                            {
                                recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions[datlTaskExID].TestExecutions[ivTestExecutionID].IVResults[ivResultID] = new ResultReport { IVResultID = ivResultID, ResultTimestamp = resultTimestamp };
                            }
                        }

                        // Builds the nodes from the whole shared dictionary, so data loaded
                        // earlier through the other tree is shown here too.
                        foreach (TestExecutionReport t in recipes[recipeId].RecipeExecution[recipeExecutionID].TaskExecutions[datlTaskExID].TestExecutions.Values)
                        {

                            TreeNode tn = new TreeNode { Text = t.DUTID + ": " + t.TestParameter };
                            tn.Tag = t;
                            tn.ImageIndex = 4;
                            tn.SelectedImageIndex = 4;
                            n.Nodes.Add(tn);

                            foreach (ResultReport r in t.IVResults.Values)
                            {
                                TreeNode nr = new TreeNode { Text = "Result: " + r.ResultTimestamp.ToString() };
                                nr.Tag = r;
                                nr.ImageIndex = 5;
                                nr.SelectedImageIndex = 5;
                                tn.Nodes.Add(nr);

                            }
                        }
                    }
                }
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading test executions: \n\n" + ex.ToString());
            }
        }  


        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container only on an explicit Dispose, then lets
            // the base Form release its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControlReportTypes = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.treeViewIVResults = new System.Windows.Forms.TreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.DateTreeView = new System.Windows.Forms.TreeView();
            this.panelReport = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toCSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.analysisTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControlReportTypes.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControlReportTypes);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelReport);
            this.splitContainer1.Size = new System.Drawing.Size(689, 496);
            this.splitContainer1.SplitterDistance = 277;
            this.splitContainer1.TabIndex = 0;
            // 
            // tabControlReportTypes
            // 
            this.tabControlReportTypes.Controls.Add(this.tabPage1);
            this.tabControlReportTypes.Controls.Add(this.tabPage2);
            this.tabControlReportTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlReportTypes.Location = new System.Drawing.Point(0, 0);
            this.tabControlReportTypes.Name = "tabControlReportTypes";
            this.tabControlReportTypes.SelectedIndex = 0;
            this.tabControlReportTypes.Size = new System.Drawing.Size(277, 496);
            this.tabControlReportTypes.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.treeViewIVResults);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(269, 470);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "By Recipe";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // treeViewIVResults
            // 
            this.treeViewIVResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewIVResults.Location = new System.Drawing.Point(3, 3);
            this.treeViewIVResults.Name = "treeViewIVResults";
            this.treeViewIVResults.Size = new System.Drawing.Size(263, 464);
            this.treeViewIVResults.TabIndex = 0;
            this.treeViewIVResults.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewIVResults_BeforeExpand);
            this.treeViewIVResults.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewIVResults_AfterSelect);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.DateTreeView);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(269, 470);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "By Date";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // DateTreeView
            // 
            this.DateTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DateTreeView.Location = new System.Drawing.Point(3, 3);
            this.DateTreeView.Name = "DateTreeView";
            this.DateTreeView.Size = new System.Drawing.Size(263, 464);
            this.DateTreeView.TabIndex = 0;
            this.DateTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewIVResults_BeforeExpand);
            this.DateTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewIVResults_AfterSelect);
            // 
            // panelReport
            // 
            this.panelReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelReport.Location = new System.Drawing.Point(0, 0);
            this.panelReport.Name = "panelReport";
            this.panelReport.Size = new System.Drawing.Size(408, 496);
            this.panelReport.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(689, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(31, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(85, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem,
            this.exportDataToolStripMenuItem,
            this.filterToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.viewToolStripMenuItem.Text = "Data";
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // exportDataToolStripMenuItem
            // 
            this.exportDataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toCSVToolStripMenuItem,
            this.analysisTabToolStripMenuItem});
            this.exportDataToolStripMenuItem.Name = "exportDataToolStripMenuItem";
            this.exportDataToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.exportDataToolStripMenuItem.Text = "Export";
            // 
            // toCSVToolStripMenuItem
            // 
            this.toCSVToolStripMenuItem.Name = "toCSVToolStripMenuItem";
            this.toCSVToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.toCSVToolStripMenuItem.Text = "Data Tab";
            this.toCSVToolStripMenuItem.Click += new System.EventHandler(this.ExportDataToolStripMenuItem_Click);
            // 
            // analysisTabToolStripMenuItem
            // 
            this.analysisTabToolStripMenuItem.Name = "analysisTabToolStripMenuItem";
            this.analysisTabToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.analysisTabToolStripMenuItem.Text = "Analysis Tab";
            this.analysisTabToolStripMenuItem.Click += new System.EventHandler(this.ExportAnalysisToolStripMenuItem_Click);
            // 
            // filterToolStripMenuItem
            // 
            this.filterToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.applyFilterToolStripMenuItem,
            this.clearFilterToolStripMenuItem});
            this.filterToolStripMenuItem.Name = "filterToolStripMenuItem";
            this.filterToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.filterToolStripMenuItem.Text = "Filter";
            // 
            // applyFilterToolStripMenuItem
            // 
            this.applyFilterToolStripMenuItem.Name = "applyFilterToolStripMenuItem";
            this.applyFilterToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.applyFilterToolStripMenuItem.Text = "Apply Filter";
            // 
            // clearFilterToolStripMenuItem
            // 
            this.clearFilterToolStripMenuItem.Name = "clearFilterToolStripMenuItem";
            this.clearFilterToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.clearFilterToolStripMenuItem.Text = "Clear Filter";
            // 
            // RecipeExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(689, 520);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "RecipeExplorer";
            this.Text = "Fenmelin Recipe Explorer";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControlReportTypes.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
