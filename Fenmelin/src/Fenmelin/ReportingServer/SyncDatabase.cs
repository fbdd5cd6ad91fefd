/*
 * A Windows Forms window that copies rows from a local source database into a MySQL reporting
 * database. Each pass connects to both sides and reads the table list from the target's sync_table
 * in order_id order. For each table it copies only the source rows whose sync_timestamp is null,
 * using the columns both tables share. It adds the configured data_source name to each copied row,
 * then stamps the source row so later passes skip it. The Cancel button sets a flag that the loops
 * check between Application.DoEvents calls, and the continuous check box repeats the pass after a
 * pause of about a second.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using Fenmelin.Database;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Threading;

namespace Fenmelin.ReportingServer
{
    public class SyncDatabase : Form
    {
        /// <summary>
        /// All three values are read once in the constructor and then reused on every pass.
        /// </summary>
        private string sourceConnectionString;
        private string targetConnectionString;
        private string dataSource;

        /// <summary>
        /// Target-side column that receives dataSource, so rows copied from different machines can
        /// be told apart.
        /// </summary>
        private const string DataSourceColumnName = "data_source";
        /// <summary>
        /// Null in a source row means the row has not been copied yet, and a pass writes its own
        /// timestamp here on both sides.
        /// </summary>
        private const string SyncTimestampColumnName = "sync_timestamp";

        /// <summary>
        /// Set by the Cancel handler and polled inside the copy loops; both run on the UI thread,
        /// and the handler only gets a chance to run through Application.DoEvents.
        /// </summary>
        private bool _canceled;

        public SyncDatabase()
        {
            InitializeComponent();

            // get the data source name (the machine the form is running on) and connection strings
            dataSource = SystemInitializer.GetConfigurationString("DataSource");
            sourceConnectionString = SystemInitializer.GetConfigurationString("SourceConnectionString");
            targetConnectionString = SystemInitializer.GetConfigurationString("TargetConnectionString");
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the thread that runs the message
        /// loop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new SyncDatabase());
        }

        private void ShowProgressElements(bool show)
        {
            progressBarTable.Visible = show;
            progressBarRecord.Visible = show;

            labelRecord.Visible = show;
            labelTable.Visible = show;
        }

        /// <summary>
        /// Either argument may be null after a failed connect; an error while closing the target is
        /// swallowed so the source is still disconnected.
        /// </summary>
        private static void CloseConnections(DbCommand targetCommand, BaseDb sourceDb)
        {
            try
            {
                if (targetCommand != null && targetCommand.Connection != null) targetCommand.Connection.Close();
            }
            catch (Exception) { }
            if (sourceDb != null) sourceDb.Disconnect();
        }

        /// <summary>
        /// Runs the whole synchronization on the UI thread, so the controls stay responsive only
        /// through the DoEvents and Refresh calls inside the loops.
        /// </summary>
        private void ButtonSynchronizeClick(object sender, EventArgs e)
        {
            bool firstLoop = true;
            
            _canceled = false;
            buttonCancel.Enabled = true;
            buttonSynchronize.Enabled = false;
            
            // The first pass always runs; further passes run only while the check box is ticked
            // and Cancel has not been pressed.
            while(!_canceled && (firstLoop || checkBoxContinuous.Checked))
            {
                if (!firstLoop)
                {
                    // A wait between passes of at least about one second (1000 sleeps of 1 ms),
                    // pumping messages so a Cancel click is seen during the pause.
                    for (int z = 0; z < 1000; z++)
                    {
                        Thread.Sleep(1);
                        Application.DoEvents();
                    }
                }
                firstLoop = false;
                // hide the progress elements when complete
                ShowProgressElements(false);

                progressBarTable.Value = 0;
                progressBarRecord.Value = 0;

                // connect to target db
                DbCommand targetCommand = connectToReportingDb(targetConnectionString);

                // connect to source db
                BaseDb sourceDb =
                    ConnectToLocalDb(sourceConnectionString);

                // cannot continue without valid connections
                if (targetCommand == null || sourceDb == null)
                {
                    // Leaving the loop on a failed connection also ends continuous mode.
                    CloseConnections(targetCommand, sourceDb);
                    break;
                }
                
                try
                {
                    // ConnectToLocalDb can return an object whose initialization threw, so the
                    // open-state check is what rejects it; GetConnection throwing is handled the
                    // same way.
                    if (
                        sourceDb.GetConnection().State != System.Data.ConnectionState.Open ||
                        targetCommand.Connection.State != System.Data.ConnectionState.Open)
                        {
                            CloseConnections(targetCommand, sourceDb);
                            break;
                        }
                }
                catch (Exception)
                {
                    CloseConnections(targetCommand, sourceDb);
                    break;
                }

                ShowProgressElements(true);

                // timestamp of this synchronization - should give each row a unique
                // identifier, meaning syncing can stop / start again gracefully
                DateTime timeStamp = DateTime.Now;

                // get a list of all the tables and the order in which they need to be synchronized
                targetCommand.CommandText = "select * from sync_table order by order_id";

                // Each sync_table row is read by position: column 0 as the table name and column 1
                // as an integer order id.
                List<SyncTable> tables = new List<SyncTable>();

                DbDataReader reader = targetCommand.ExecuteReader();
                while (reader.Read())
                {

                    tables.Add(new SyncTable { TableName = reader.GetString(0), OrderId = reader.GetInt32(1) });

                }
                reader.Close();

                progressBarTable.Minimum = 0;
                progressBarTable.Maximum = tables.Count;
                progressBarTable.Value = 0;

                int loopValue = 0;
                foreach (SyncTable syncTable in tables)
                {
                    if (_canceled)
                    {
                        break;
                    }

                    progressBarRecord.Value = 0;

                    // The value is set before the increment, so with 3 tables the bar shows 0, 1,
                    // then 2 out of a maximum of 3.
                    progressBarTable.Value = loopValue++;
                    labelTable.Text = syncTable.ToString();

                    Refresh();

                    // The condition 1=2 is never true, so no rows come back and the retrieve only
                    // supplies the source table's column list.
                    DataStore sourceTableRows = new DataStore(sourceDb,"select * from " + syncTable + " where 1=2");
                    
                    sourceTableRows.Retrieve();

                    // now get the column names for the target table
                    targetCommand.CommandText = "show columns from " + syncTable;
                    
                    HashSet<string>targetTableColumnNames = new HashSet<string>();

                    reader = targetCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        // The first column of MySQL's SHOW COLUMNS output is the column name.
                        targetTableColumnNames.Add(reader.GetString(0));
                    }
                    reader.Close();

                    // get the intersection of the two table's columns
                    bool hasTimestamp = false;
                    List<string> intersection = new List<string>();
                    foreach (string col in sourceTableRows.GetColumns())
                    {
                        // The timestamp check ignores case, while the match against target columns
                        // in the next line is case-sensitive.
                        if (col.ToLower().Equals(SyncTimestampColumnName)) hasTimestamp = true;

                        if(targetTableColumnNames.Contains(col)) intersection.Add(col);
                    }

                    // unless both tables have a timestamp field, this sync should not execute
                    if(hasTimestamp && targetTableColumnNames.Contains(DataSourceColumnName))
                    {
                        // This is reached only when the source table has a sync_timestamp column
                        // and the target has a column spelled exactly data_source. Rows with a
                        // null timestamp are the ones earlier passes have not stamped yet.
                        StringBuilder stmt = new StringBuilder("select ")
                            .Append(BaseDb.CommaSeperatedList(intersection))
                            .Append(" from ")
                            .Append(syncTable)
                            .Append(" where ")
                            .Append(SyncTimestampColumnName)
                            .Append(" is null");

                        DataStore data = new DataStore(sourceDb, stmt.ToString());
                        data.SetUpdateTable(syncTable.TableName, true);
                        data.SetMaxRows(-1);

                        int numRows = data.Retrieve();

                        // add the source column to the data store
                        data.AddColumn(DataSourceColumnName);
                        intersection.Add(DataSourceColumnName);

                        progressBarRecord.Minimum = 0;
                        progressBarRecord.Maximum = numRows;

                        // DISABLE KEYS and ENABLE KEYS bracket the inserts so that MySQL rebuilds
                        // non-unique indexes once at the end rather than per row. A cancel breaks
                        // only the row loop, so ENABLE KEYS still runs.
                        targetCommand.CommandText = "ALTER TABLE " + syncTable + " DISABLE KEYS;";
                        targetCommand.ExecuteNonQuery();

                        for (int row = 0; row < numRows; row++)
                        {
                            Application.DoEvents();

                            if (_canceled)
                            {
                                break;
                            }

                            // for small loops make it easier for the ui to hang around!
                            if (numRows < 1000) Thread.Sleep(1);

                            labelRecord.Text = "Record " + row.ToString();
                            progressBarRecord.Value = row;

                            Refresh();

                            List<string> paramNames = new List<string>();

                            // set parameters
                            int pc = 0;
                            foreach (string col in intersection)
                            {
                                // Parameters are numbered by position. For intersection [id, name,
                                // sync_timestamp, data_source] this gives @0 to @3, in the same
                                // order as the column list passed to ListToIn.
                                string pName = "@" + pc++;
                                paramNames.Add(pName);

                                // The pass timestamp and the machine name overwrite whatever the
                                // row held, so the target copy carries both.
                                if (SyncTimestampColumnName.Equals(col.ToLower()))
                                {
                                    data.SetValue(col, row, timeStamp);
                                }
                                else if (DataSourceColumnName.Equals(col.ToLower()))
                                {
                                    data.SetValue(col, row, dataSource);
                                }

                                // A null from the data store is sent as DBNull.Value so the
                                // parameter is bound as SQL NULL.
                                targetCommand.Parameters.Add(
                                    new MySqlParameter(pName, data.GetObject(col, row) ?? DBNull.Value)
                                );
                            }

                            // build the insert statement
                            stmt = new StringBuilder("insert into ").Append(syncTable)
                                .Append(BaseDb.ListToIn(intersection))
                                .Append(" values ")
                                .Append(BaseDb.ListToIn(paramNames));

                            targetCommand.CommandText = stmt.ToString();
                            
                            targetCommand.ExecuteNonQuery();

                            // The command object is reused for every row and table, so the
                            // parameters must be cleared before the next row's insert or the next
                            // ALTER TABLE.
                            targetCommand.Parameters.Clear();

                            // Marks the source row as copied by setting its timestamp. @0 is the
                            // timestamp, and the key placeholders are built starting from 1 to
                            // follow it.
                            stmt = new StringBuilder("update ")
                                .Append(syncTable)
                                .Append(" set ")
                                .Append(SyncTimestampColumnName)
                                .Append(" = @0 ")
                                .Append(data.GetPrimaryKeyColumns().BuildWhereClause(1));

                            // The timestamp goes first to match @0, followed by the row's primary
                            // key values in the order GetPrimaryKeyValue returns them.
                            List<object> p2 = new List<object>{timeStamp};
                            p2.AddRange(data.GetPrimaryKeyValue(row));

                            sourceDb.Execute(stmt.ToString(), p2.ToArray());
                        }

                        targetCommand.CommandText = "ALTER TABLE " + syncTable + " ENABLE KEYS;";
                        targetCommand.ExecuteNonQuery();
                    }
                }

                // Both connections are closed at the end of every pass, and the next pass opens
                // new ones.
                CloseConnections(targetCommand, sourceDb);

                ShowProgressElements(false);
            }
            // Runs after every way out of the outer loop: a cancel, a failed connection, or the
            // end of the last pass.
            ShowProgressElements(false);
            buttonSynchronize.Enabled = true;
            buttonCancel.Enabled = true;
        }

        /// <summary>
        /// Returns null only if constructing DataLayer itself throws. An initialization failure is
        /// shown in a message box and the object is still returned.
        /// </summary>
        private BaseDb ConnectToLocalDb(string connString)
        {
            BaseDb sourceDb = null;

            try
            {
                sourceDb = new DataLayer();
                sourceDb.IntializeDatabaseConnection(connString);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error connecting to local database:\n" + e);
            }

            return sourceDb;
        }

        /// <summary>
        /// Returns null when the MySQL connection cannot be opened, after showing the error. On
        /// success the command is bound to an open connection.
        /// </summary>
        private DbCommand connectToReportingDb(string connString)
        {
            DbCommand targetCommand = null;
            try{
                MySqlConnection targetDb = new MySqlConnection(targetConnectionString);
                targetDb.Open();

                targetCommand = MySqlClientFactory.Instance.CreateCommand();
                targetCommand.Connection = targetDb;
            }
            catch(Exception e)
            {
                MessageBox.Show("Could not connect to reporting database:\n" + e);
            }

            return targetCommand;
        }

        private System.ComponentModel.IContainer components;
        private Button buttonSynchronize;
        private Button buttonCancel;
        private ProgressBar progressBarTable;
        private ProgressBar progressBarRecord;
        private Label labelRecord;
        private Label labelTable;

        /// <summary>
        /// Only raises the flag; the running pass stops at its next check of _canceled.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            _canceled = true;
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
        /// Lays out the controls. The progress bars and labels start hidden and the continuous
        /// check box starts unticked, so a click runs a single pass by default.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonSynchronize = new Button();
            this.buttonCancel = new Button();
            this.progressBarTable = new ProgressBar();
            this.progressBarRecord = new ProgressBar();
            this.labelRecord = new Label();
            this.labelTable = new Label();
            this.checkBoxContinuous = new CheckBox();
            this.SuspendLayout();
            // 
            // buttonSynchronize
            // 
            this.buttonSynchronize.Location = new System.Drawing.Point(332, 144);
            this.buttonSynchronize.Name = "buttonSynchronize";
            this.buttonSynchronize.Size = new System.Drawing.Size(82, 48);
            this.buttonSynchronize.TabIndex = 2;
            this.buttonSynchronize.Text = "Synchronize";
            this.buttonSynchronize.UseVisualStyleBackColor = true;
            this.buttonSynchronize.Click += new System.EventHandler(this.ButtonSynchronizeClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(443, 144);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(88, 48);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // progressBarTable
            // 
            this.progressBarTable.Location = new System.Drawing.Point(12, 43);
            this.progressBarTable.Name = "progressBarTable";
            this.progressBarTable.Size = new System.Drawing.Size(520, 23);
            this.progressBarTable.TabIndex = 4;
            this.progressBarTable.Visible = false;
            // 
            // progressBarRecord
            // 
            this.progressBarRecord.Location = new System.Drawing.Point(12, 97);
            this.progressBarRecord.Name = "progressBarRecord";
            this.progressBarRecord.Size = new System.Drawing.Size(520, 23);
            this.progressBarRecord.TabIndex = 5;
            this.progressBarRecord.Visible = false;
            // 
            // labelRecord
            // 
            this.labelRecord.AutoSize = true;
            this.labelRecord.Location = new System.Drawing.Point(12, 79);
            this.labelRecord.Name = "labelRecord";
            this.labelRecord.Size = new System.Drawing.Size(42, 13);
            this.labelRecord.TabIndex = 6;
            this.labelRecord.Text = "Record";
            this.labelRecord.Visible = false;
            // 
            // labelTable
            // 
            this.labelTable.AutoSize = true;
            this.labelTable.Location = new System.Drawing.Point(12, 25);
            this.labelTable.Name = "labelTable";
            this.labelTable.Size = new System.Drawing.Size(34, 13);
            this.labelTable.TabIndex = 7;
            this.labelTable.Text = "Table";
            this.labelTable.Visible = false;
            // 
            // checkBoxContinuous
            // 
            this.checkBoxContinuous.AutoSize = true;
            this.checkBoxContinuous.Location = new System.Drawing.Point(15, 144);
            this.checkBoxContinuous.Name = "checkBoxContinuous";
            this.checkBoxContinuous.Size = new System.Drawing.Size(147, 17);
            this.checkBoxContinuous.TabIndex = 8;
            this.checkBoxContinuous.Text = "Synchronize Continuously";
            this.checkBoxContinuous.UseVisualStyleBackColor = true;
            // 
            // SyncDatabase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 211);
            this.Controls.Add(this.checkBoxContinuous);
            this.Controls.Add(this.labelTable);
            this.Controls.Add(this.labelRecord);
            this.Controls.Add(this.progressBarRecord);
            this.Controls.Add(this.progressBarTable);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSynchronize);
            this.Name = "SyncDatabase";
            this.Text = "Synchronize Database";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Read at the top of each outer-loop iteration, so ticking or unticking it during a pass
        /// decides whether another pass follows.
        /// </summary>
        private CheckBox checkBoxContinuous;
    }

    /// <summary>
    /// One row of sync_table. ToString returns the table name so that an instance can be
    /// concatenated directly into SQL text and label text.
    /// </summary>
    public class SyncTable
    {
        public string TableName;
        public int OrderId;

        public override string ToString()
        {
            return this.TableName;
        }
    }
}
