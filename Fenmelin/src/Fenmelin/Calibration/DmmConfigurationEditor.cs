/*
 * Edits DMM configurations and their ordered commands in a two-grid dialog and writes them back
 * through a BaseDb. The constructor reads every configuration into Configurations and
 * ConfigurationLookup, then attaches each command to its configuration by id, so the two loads
 * must run in that order. Each grid row's Tag holds the object it edits. Selecting a configuration
 * refills the command grid from that object's Commands, and cell edits flow into the tagged
 * objects while _isDirty records the change. OK copies any unreported typed values, and on a
 * confirmed save each configuration saves itself and then its commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Drawing;
using Fenmelin.Database;
using Fenmelin.Calibration;

namespace Fenmelin.Calibration
{
    public class DmmConfigurationEditor : Form
    {
        /// <summary>
        /// Data layer used for every read here and handed to each object's Save; supplied by the
        /// caller.
        /// </summary>
        private BaseDb _dl;
        /// <summary>
        /// Set by any user row add or cell edit; buttonOK_Click asks about saving only when it is
        /// true.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Raised while rows are filled from code, so the RowsAdded handlers skip creating objects
        /// for rows that already have one.
        /// </summary>
        private bool _isCurrentlyLoading;
        private IContainer components = null;
        private DataGridView dataGridViewDmmConfiguration;
        private SplitContainer splitContainer1;
        private DataGridView dataGridViewCommand;
        private DataGridViewTextBoxColumn DmmConfigurationNameColumn;
        private DataGridViewTextBoxColumn DmmConfigurationMeterCountColumn;
        private Button buttonOK;
        private Button buttonCancel;
        private DataGridViewTextBoxColumn DmmCommandTextColumn;
        private DataGridViewTextBoxColumn DmmCommandOrderColumn;
        /// <summary>
        /// Loaded configurations plus rows added later. Save walks this list, so a configuration
        /// that is not in it is never written.
        /// </summary>
        List<DmmConfiguration> Configurations = new List<DmmConfiguration>();
        /// <summary>
        /// Keyed by database id. It holds only configurations read from the database, because new
        /// ones have no id until saved.
        /// </summary>
        Dictionary<int, DmmConfiguration> ConfigurationLookup = new Dictionary<int, DmmConfiguration>();

        public DmmConfigurationEditor(BaseDb dl)
        {
            _dl = dl;
            InitializeComponent();
            // Configurations must load first, because LoadCommands looks up each command's
            // configuration in ConfigurationLookup.
            LoadConfigurations();
            LoadCommands();
        }

        static string dbConnection = "Server=.\\SQLEXPRESS;Database=FenmelinCalibration;User ID=calibration_user;Password=YOUR_PASSWORD;MultipleActiveResultSets=true;";

        /// <summary>
        /// Stand-alone entry point that opens the editor modally against a DataLayer connected with
        /// dbConnection.
        /// </summary>
        public static void Main()
        {
            var dl = new DataLayer();
            dl.IntializeDatabaseConnection(dbConnection);

            DmmConfigurationEditor editor = new DmmConfigurationEditor(dl);
            editor.ShowDialog();
        }

        private void LoadConfigurations()
        {
            // The column order in this query fixes the ordinals 0, 1 and 2 read below.
            SqlDataReader reader = _dl.GetDataReader("select DMM_CONFIGURATION_ID, DMM_CONFIGURATION_NAME, METER_COUNT from DMM_CONFIGURATION");
            Configurations = new List<DmmConfiguration>();
            while(reader.Read())
            {
                DmmConfiguration config = new DmmConfiguration()
                {
                    DatabaseId = reader.GetInt32(0),
                    Name = reader.GetString(1),
                    MeterCount = reader.GetInt32(2),
                };
   
                Configurations.Add(config);
                // DatabaseId was just set from GetInt32, so .Value always has a value here.
                this.ConfigurationLookup[config.DatabaseId.Value] = config;
            }
            reader.Close();

            // Keeps dataGridViewDmmConfiguration_RowsAdded from tagging these rows with fresh
            // objects; each row gets its loaded object below instead.
            _isCurrentlyLoading = true;
            dataGridViewDmmConfiguration.Rows.Clear();
            foreach(DmmConfiguration config in Configurations)
            {
                int row = dataGridViewDmmConfiguration.Rows.Add();
                // Tag is set before the cell values, so any CellValueChanged those assignments
                // raise finds the existing object.
                dataGridViewDmmConfiguration.Rows[row].Tag = config;
                dataGridViewDmmConfiguration[DmmConfigurationNameColumn.Index, row].Value = config.Name;
                dataGridViewDmmConfiguration[DmmConfigurationMeterCountColumn.Index, row].Value = config.MeterCount;
            }

            _isCurrentlyLoading = false;
 

        }

        private void LoadCommands()
        {
            // Ordinals are 0 command id, 1 text, 2 configuration id and 3 order; -1 is the
            // fallback handed to the wrapper for each integer.
            var reader = new DataReader(_dl.GetDataReader("select DMM_COMMAND_ID, DMM_COMMAND_TEXT, DMM_CONFIGURATION_ID, ORDER_ID from DMM_COMMAND"));
            while (reader.Read())
            {
                int configId = reader.GetInt(2, -1);
                DmmCommand command = new DmmCommand()
                {
                    DatabaseId = reader.GetInt(0, -1),
                    Text = reader.GetString(1),
                    Order = reader.GetInt(3, -1),
                };

                // A command whose configuration id reads as -1 is skipped. Any other id must
                // belong to a loaded configuration, or the lookup throws.
                if (configId != -1)
                {
                    this.ConfigurationLookup[configId].Commands.Add(command);
                }

            }
            reader.Close();

        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void Save()
        {
            // A configuration without an id inserts itself first and then saves its commands, so
            // new commands receive their parent's new id.
            foreach(var config in this.Configurations)
            {
                config.Save(_dl);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Runs first so that text typed into a new row but never reported still reaches its
            // object and sets _isDirty.
            CopyTypedValues();
            if(_isDirty)
            {
                // Yes saves and sets DialogResult, which closes a form shown with ShowDialog. No
                // closes without saving. Cancel leaves the dialog open.
                DialogResult result = MessageBox.Show("Save changes?", "Would you like to save these changes?", MessageBoxButtons.YesNoCancel);
                if(result == DialogResult.Yes)
                {
                    Save();
                    DialogResult = DialogResult.Yes;
                }
                else if (result == DialogResult.No)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Gives each row the user adds a new DmmConfiguration, stored both in Tag and in
        /// Configurations. The row tagged is e.RowIndex - 1 + i, one before the reported index.
        /// CellValueChanged depends on this by passing row + 1: an edit in row 3 passes 4, and row
        /// 3 gets tagged.
        /// </summary>
        private void dataGridViewDmmConfiguration_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (_isCurrentlyLoading) return;
            for (int i = 0; i < e.RowCount; i++)
            {
                int rowIndex = e.RowIndex - 1 + i;
                DmmConfiguration config = new DmmConfiguration();
                dataGridViewDmmConfiguration.Rows[rowIndex].Tag = config;
                Configurations.Add(config);
            }
            _isDirty = true;
        }

        private void dataGridViewDmmConfiguration_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Column header cells report row -1.
            if (e.RowIndex < 0) return;
            try
            {
                int row = e.RowIndex;
                // Mono raises no RowsAdded for a row typed into the grid's new row: it is added here.
                if (this.dataGridViewDmmConfiguration.Rows[row].Tag == null)
                    dataGridViewDmmConfiguration_RowsAdded(sender, new DataGridViewRowsAddedEventArgs(row + 1, 1));
                // An empty cell keeps the object's current value. A Meter Count that is not an
                // integer makes int.Parse throw into the catch, after the name has already been
                // copied.
                DmmConfiguration config = (DmmConfiguration)this.dataGridViewDmmConfiguration.Rows[row].Tag;
                if (dataGridViewDmmConfiguration[DmmConfigurationNameColumn.Index, row].Value != null)
                     config.Name = dataGridViewDmmConfiguration[DmmConfigurationNameColumn.Index, row].Value.ToString();
                if (dataGridViewDmmConfiguration[DmmConfigurationMeterCountColumn.Index, row].Value != null)
                     config.MeterCount = int.Parse(dataGridViewDmmConfiguration[DmmConfigurationMeterCountColumn.Index, row].Value.ToString());
                _isDirty = true;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        private void dataGridViewCommand_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (_isCurrentlyLoading) return;
            // New command rows belong to the configuration currently selected. With none selected,
            // they get no Tag and no object.
            var config = GetCurrentConfiguration();
            if (config != null)
            {
                for (int i = 0; i < e.RowCount; i++)
                {
                    int rowIndex = e.RowIndex - 1 + i;
                    DmmCommand command = new DmmCommand();
                    dataGridViewCommand.Rows[rowIndex].Tag = command;
                    config.Commands.Add(command);
                }
                _isDirty = true;
            }
        }

        /// <summary>
        /// Returns the object tagged on the selected configuration row, or null when the selection
        /// gives no single row.
        /// </summary>
        private DmmConfiguration GetCurrentConfiguration()
        {
            int rowIndex = GetSelectedDataViewRow(this.dataGridViewDmmConfiguration);
            if (rowIndex == -1) return null;
            return (DmmConfiguration)this.dataGridViewDmmConfiguration.Rows[rowIndex].Tag;
        }

        /// <summary>
        /// Returns -1 unless exactly one cell or one whole row is selected. When both hold, the
        /// whole row's index wins because it is checked second.
        /// </summary>
        private int GetSelectedDataViewRow(DataGridView grid)
        {
            int row = -1;
            if (grid != null)
            {
                if (grid.SelectedCells.Count == 1)
                {
                    row = this.dataGridViewDmmConfiguration.SelectedCells[0].RowIndex;
                }
                if (dataGridViewDmmConfiguration.SelectedRows.Count == 1)
                {
                    row = this.dataGridViewDmmConfiguration.SelectedRows[0].Index;
                }
            }
            return row;
        }

        private void dataGridViewCommand_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            try
            {
                int row = e.RowIndex;
                if (this.dataGridViewCommand.Rows[row].Tag == null)
                    dataGridViewCommand_RowsAdded(sender, new DataGridViewRowsAddedEventArgs(row + 1, 1));
                DmmCommand command = (DmmCommand)this.dataGridViewCommand.Rows[row].Tag;
                // Tag is still null when no configuration was selected, so the edit goes nowhere.
                if (command == null) return;
                if (dataGridViewCommand[DmmCommandTextColumn.Index, row].Value != null)
                    command.Text = dataGridViewCommand[DmmCommandTextColumn.Index, row].Value.ToString();
                if (dataGridViewCommand[DmmCommandOrderColumn.Index, row].Value != null)
                    command.Order = int.Parse(dataGridViewCommand[DmmCommandOrderColumn.Index, row].Value.ToString());
  
                _isDirty = true;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        private void dataGridViewDmmConfiguration_SelectionChanged(object sender, EventArgs e)
        {
            // Copies pending typed values before the command grid is cleared, so text typed into
            // the previous configuration's new command row reaches its object.
            CopyTypedValues();
            var config = GetCurrentConfiguration();
            if (config != null)
            {
                _isCurrentlyLoading = true;
                // The rows are rebuilt from the selected configuration's Commands while
                // _isCurrentlyLoading is set, so no new command objects are created.
                this.dataGridViewCommand.Rows.Clear();
                foreach (var p in config.Commands)
                {
                   var  row = this.dataGridViewCommand.Rows.Add();
                    dataGridViewCommand[DmmCommandTextColumn.Index, row].Value = p.Text;
                    dataGridViewCommand[DmmCommandOrderColumn.Index, row].Value = p.Order;
                    // Tag is set after the values. A CellValueChanged raised by those assignments
                    // finds no Tag, calls RowsAdded, which returns while loading, and then returns
                    // itself.
                    dataGridViewCommand.Rows[row].Tag = p;
                }
                _isCurrentlyLoading = false;
            }
        }

        /// <summary>
        /// Mono commits the first value typed into a grid's new row without raising
        /// CellValueChanged, so a name or text the grid shows and its row's object lacks is copied.
        /// </summary>
        private void CopyTypedValues()
        {
            // Only rows whose object still lacks a Name or Text while the cell shows one are
            // replayed through the cell handler, which also sets _isDirty.
            foreach (DataGridViewRow row in dataGridViewDmmConfiguration.Rows)
                if (row.Tag != null && ((DmmConfiguration)row.Tag).Name == null && row.Cells[DmmConfigurationNameColumn.Index].Value != null)
                    dataGridViewDmmConfiguration_CellValueChanged(this, new DataGridViewCellEventArgs(DmmConfigurationNameColumn.Index, row.Index));
            foreach (DataGridViewRow row in dataGridViewCommand.Rows)
                if (row.Tag != null && ((DmmCommand)row.Tag).Text == null && row.Cells[DmmCommandTextColumn.Index].Value != null)
                    dataGridViewCommand_CellValueChanged(this, new DataGridViewCellEventArgs(DmmCommandTextColumn.Index, row.Index));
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
        /// Places the configuration grid in the split container's left panel and the command grid
        /// in the right panel, and wires the grid and button events that drive the editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewDmmConfiguration = new DataGridView();
            this.DmmConfigurationNameColumn = new DataGridViewTextBoxColumn();
            this.DmmConfigurationMeterCountColumn = new DataGridViewTextBoxColumn();
            this.splitContainer1 = new SplitContainer();
            this.dataGridViewCommand = new DataGridView();
            this.DmmCommandTextColumn = new DataGridViewTextBoxColumn();
            this.DmmCommandOrderColumn = new DataGridViewTextBoxColumn();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((ISupportInitialize)(this.dataGridViewDmmConfiguration)).BeginInit();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridViewCommand)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewDmmConfiguration
            // 
            this.dataGridViewDmmConfiguration.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewDmmConfiguration.Columns.AddRange(new DataGridViewColumn[] {
                this.DmmConfigurationNameColumn,
                this.DmmConfigurationMeterCountColumn});
            this.dataGridViewDmmConfiguration.Dock = DockStyle.Fill;
            this.dataGridViewDmmConfiguration.Location = new Point(0, 0);
            this.dataGridViewDmmConfiguration.Name = "dataGridViewDmmConfiguration";
            this.dataGridViewDmmConfiguration.Size = new Size(267, 298);
            this.dataGridViewDmmConfiguration.TabIndex = 0;
            this.dataGridViewDmmConfiguration.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridViewDmmConfiguration_CellValueChanged);
            this.dataGridViewDmmConfiguration.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dataGridViewDmmConfiguration_RowsAdded);
            this.dataGridViewDmmConfiguration.SelectionChanged += new EventHandler(this.dataGridViewDmmConfiguration_SelectionChanged);
            // 
            // DmmConfigurationNameColumn
            // 
            this.DmmConfigurationNameColumn.FillWeight = 140F;
            this.DmmConfigurationNameColumn.HeaderText = "Name";
            this.DmmConfigurationNameColumn.Name = "DmmConfigurationNameColumn";
            // 
            // DmmConfigurationMeterCountColumn
            // 
            this.DmmConfigurationMeterCountColumn.FillWeight = 80F;
            this.DmmConfigurationMeterCountColumn.HeaderText = "Meter Count";
            this.DmmConfigurationMeterCountColumn.Name = "DmmConfigurationMeterCountColumn";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Top;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewDmmConfiguration);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridViewCommand);
            this.splitContainer1.Size = new Size(629, 298);
            this.splitContainer1.SplitterDistance = 267;
            this.splitContainer1.TabIndex = 1;
            // 
            // dataGridViewCommand
            // 
            this.dataGridViewCommand.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCommand.Columns.AddRange(new DataGridViewColumn[] {
                this.DmmCommandTextColumn,
                this.DmmCommandOrderColumn});
            this.dataGridViewCommand.Dock = DockStyle.Fill;
            this.dataGridViewCommand.Location = new Point(0, 0);
            this.dataGridViewCommand.Name = "dataGridViewCommand";
            this.dataGridViewCommand.Size = new Size(358, 298);
            this.dataGridViewCommand.TabIndex = 1;
            this.dataGridViewCommand.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridViewCommand_CellValueChanged);
            this.dataGridViewCommand.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dataGridViewCommand_RowsAdded);
            // 
            // DmmCommandTextColumn
            // 
            this.DmmCommandTextColumn.HeaderText = "Command Text";
            this.DmmCommandTextColumn.Name = "DmmCommandTextColumn";
            this.DmmCommandTextColumn.Width = 200;
            // 
            // DmmCommandOrderColumn
            // 
            this.DmmCommandOrderColumn.HeaderText = "Order";
            this.DmmCommandOrderColumn.Name = "DmmCommandOrderColumn";
            this.DmmCommandOrderColumn.Width = 60;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(542, 304);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(461, 304);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // DmmConfigurationEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(629, 334);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DmmConfigurationEditor";
            this.Text = "Dmm Configuration Editor";
            ((ISupportInitialize)(this.dataGridViewDmmConfiguration)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridViewCommand)).EndInit();
            this.ResumeLayout(false);
        }

    }

    /// <summary>
    /// A null DatabaseId marks a configuration that is not yet stored.
    /// </summary>
    public class DmmConfiguration
    {
        public int? DatabaseId;
        public string Name;
        public int MeterCount;
        public List<DmmCommand> Commands = new List<DmmCommand>();

        /// <summary>
        /// When DatabaseId is null, inserts the row and keeps the returned id. The update then runs
        /// either way. Commands are saved after that, with the now-known id.
        /// </summary>
        public void Save(BaseDb dl)
        {
            if (DatabaseId == null)
            {
                DatabaseId = dl.InsertRecord("insert into DMM_CONFIGURATION(DMM_CONFIGURATION_NAME, METER_COUNT) values(@0,@1)",
                    this.Name,
                    this.MeterCount);
            }
            dl.Execute("update DMM_CONFIGURATION set DMM_CONFIGURATION_NAME = @0, METER_COUNT = @1 where DMM_CONFIGURATION_ID = @2",
                this.Name, this.MeterCount, this.DatabaseId);
  
            foreach(DmmCommand command in Commands)
            {
                command.Save(dl, this.DatabaseId);
            }

        }

    }

    public class DmmCommand
    {
        public int Order;
        public int? DatabaseId;
        public string Text;
        public string DmmCommandType;

        /// <summary>
        /// A new command is inserted under the parent's id and keeps the returned id. An existing
        /// command has every column updated, which also reassigns it to the configuration id passed
        /// in.
        /// </summary>
        public void Save(BaseDb dl, int? configurationDatabaseId)
        {
            if (DatabaseId == null)
            {
                DatabaseId = dl.InsertRecord("insert into DMM_COMMAND(DMM_CONFIGURATION_ID, DMM_COMMAND_TEXT, ORDER_ID) values (@0,@1,@2)",
                    configurationDatabaseId, Text, Order);
            }
            else
            {
                dl.Execute("update DMM_COMMAND set DMM_CONFIGURATION_ID = @0, DMM_COMMAND_TEXT = @1, ORDER_ID = @2 where DMM_COMMAND_ID = @3",
                    configurationDatabaseId, Text, Order, DatabaseId);
            }
        }
    }
}
