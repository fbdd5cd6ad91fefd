/*
 * Shows a dialog that lists scanned sub IDs with their scan times and hands up to six of them to
 * the caller. When the form loads, it adds the two grid columns, then looks up the chamber's
 * equipment ID by the chamber name. It then runs a configured stored procedure on a second
 * connection and fills the grid from the results. Continue copies the grid rows into DATA as
 * strings and closes with OK, while Cancel closes with Cancel and leaves DATA untouched. Main
 * builds a local test chamber and configuration and shows the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;
using String = System.String;

namespace Fenmelin
{
    public class PreTestConditioning : Form
    {
        #region Fields

        /// <summary>
        /// Data layer taken from the chamber and used only for the equipment ID lookup.
        /// </summary>
        private BaseDb _dl;
        
    /// <summary>
    /// Holds the connection string and stored procedure name for the scan query; it is read during
    /// Load, not in the constructor, so it can still be replaced after construction.
    /// </summary>
    private ApplicationConfiguration appConfig;
    private DataGridViewComboBoxColumn DutIdColumn;
    private System.ComponentModel.IContainer components;
    private DataGridView customerParametersDataGrid;
    private Button cancelButton;
    private Button continueTestButton;

        /// <summary>
        /// This holds the DUT Id scan station entries
        /// </summary>
        public Dictionary<int, List<string>> DATA = new Dictionary<int, List<string>>();
        
    private string _systemName = String.Empty;
        /// <summary>
        /// Caps how many grid rows LoadData copies into DATA.
        /// </summary>
        private int numberOfChannels = 6;

        /// <summary>
        /// Used for retrieving scan station DUT's
        /// </summary>
        private class DbInfo {
            public string SubId;
            public DateTime ScannedTime;
        }


        #endregion

        /// <summary>
        /// Scan Station Datagrid, just for viewing
        /// </summary>
		public enum PRECONDITIONCOLUMNS
        {
            /// <summary>
            /// These values match the order setupDatagrid adds the columns: the sub ID combo column
            /// at index 0 and the scan time column at index 1.
            /// </summary>
            SUBID = 0,
            SCANNEDTIME = 1
        }


        #region Constructor

        /// <summary>
        /// The chamber must be non-null, since its name, configuration and data layer are read
        /// here.
        /// </summary>
        public PreTestConditioning(Chamber chamber)
        {
            InitializeComponent();
            _systemName = chamber.Name;
            appConfig = chamber.ApplicationCofiguration;
            _dl = chamber.Dl;
        }

        private void PreTestConditioning_Load(object sender, EventArgs e)
        {
            // The columns must exist before any rows are added, because each row is added with two
            // values in column order.
            setupDatagrid();
            getDutIdsAndModuleInfo();

        }


        #endregion


        #region Private

        /// <summary>
        /// Setups up the datagrid that holds the value of the DUT ID column
        /// </summary>
        private void setupDatagrid()
        {
            DutIdColumn = new DataGridViewComboBoxColumn
            {
                Name = "SubId", 
                HeaderText = "Sub ID", 
                Width = 200
            };

            customerParametersDataGrid.Columns.Add(DutIdColumn);
            // Add returns the new column's index, which is then used to set its width.
            int temp = customerParametersDataGrid.Columns.Add("ScannedTime", "Scan Time");
            // Without the blank new-row line, LoadData never meets a row whose cell values are
            // null.
            customerParametersDataGrid.AllowUserToAddRows = false;
            customerParametersDataGrid.Columns[temp].Width = 400;
        }

        /// <summary>
        /// Retrieves the Dut Id's and scan times from the scan station database
        /// </summary>
        private void getDutIdsAndModuleInfo()
        {

            string query = "select CHAMBER_EQUIPMENT_ID from CHAMBER where CHAMBER_CUSTOMER_NAME = @0";
            SqlDataReader dr1 = _dl.GetDataReader(query, _systemName);
            int equipmentid = -1;
            // If several chambers match, the last ID read wins. If none match, equipmentid stays
            // -1 and the grid is left empty.
            while (dr1.Read())
            {
                equipmentid = dr1.GetInt32(0);
            }
            dr1.Close();

            if (equipmentid > -1)
            {
                SqlConnection connection = new SqlConnection();
                try
                {
                    connection.ConnectionString = appConfig.DutIdPopulationConnectionString;

                    // A failed connection shows a message and returns before the query runs, so
                    // the grid keeps no rows.
                    try { connection.Open(); }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Could not connect to database server.");
                        new FenmelinException(ex);
                        return;
                    }

                    //Populate DUT Id combobox
                    var command = new SqlCommand(appConfig.DutIdPopulationStoredProcedureName, connection)
                    {
                        CommandType = System.Data.CommandType.StoredProcedure
                    };

                    // Column 0 of the result is read as the sub ID string and column 1 as the scan
                    // time.
                    command.Parameters.AddWithValue("@pEquipmentID", equipmentid);
                    dr1 = command.ExecuteReader();
                    List<DbInfo> scannedInRows = new List<DbInfo>();
                    while (dr1.Read())
                    {
                        string subid = dr1.GetString(0);
                        DateTime scannedTime = dr1.GetDateTime(1);

                        scannedInRows.Add(new DbInfo { SubId = subid, ScannedTime = scannedTime });
                    }
                    dr1.Close();

                    // The combo column's Items are filled before any rows are added, because a
                    // combo cell whose value is not in Items raises a grid DataError.
                    DutIdColumn.Items.Clear();
                    foreach (DbInfo a in scannedInRows)
                    {
                        DutIdColumn.Items.Add(a.SubId);
                    }
                    foreach (DbInfo r in scannedInRows)
                    {
                        customerParametersDataGrid.Rows.Add(r.SubId, r.ScannedTime);
                    }


                }
                catch (Exception e)
                {
                    // Any other failure while querying or filling the grid is reported by showing
                    // the full exception text.
                    new FenmelinException(e);
                    MessageBox.Show(e.ToString());

                }
            }


        }

        /// <summary>
        /// Loads the data in a datagrid so external classes can use it without having to reference the pretestprompt class
        /// </summary>
        private void LoadData()
        {
            // Keys in DATA are zero-based grid positions, and each list holds the cell values as
            // strings in column order.
            int rownumber = 0;
            DATA.Clear();

            foreach (DataGridViewRow row in customerParametersDataGrid.Rows)
            {
                List<string> rowdata = new List<string>();
                foreach (DataGridViewCell cell in row.Cells)
                {
                    try
                    {
                        // A null cell value throws here. The error is shown once per such cell,
                        // and a single space is stored in its place.
                        rowdata.Add(cell.Value.ToString());
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error loading data : " + e.Message);
                        rowdata.Add(" ");
                    }
                }
                DATA.Add(rownumber, rowdata);
                rownumber++;
                // The check runs after each add. With 8 rows and numberOfChannels at 6, DATA gets
                // keys 0 to 5 and the loop stops.
                if (rownumber >= numberOfChannels)
                    return;
            }
        }

        #endregion
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so ShowDialog returns Cancel to the caller.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// Continues the test
        /// </summary>
        private void continueTestButton_Click(object sender, EventArgs e)
        {
            // DATA must be filled before Close so the caller can read it once ShowDialog returns
            // OK.
            LoadData();//Retrieves data in a datagrid for other classes to use
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Builds a virtual chamber, a data layer and a configuration for local SQL Express, then
        /// shows the dialog modally.
        /// </summary>
        public static void Main()
        {
            Fenmelin.Chamber tesiChamber = new Chamber(ChamberArchetypeEnum.VirtualSn1004,Fenmelin.SolreNix_System.IvSystemModelEnum.Iv101,null,"Fenmelin LS1","Fenmelin LS1",SystemInitializer.GetConfigurationString("DUT_ID_POPULATION_IV_SYSTEM_IP_ADDRESS"),12345,"");
            Fenmelin.Database.DataLayer Dl = new Fenmelin.Database.DataLayer();
            Dl.IntializeDatabaseConnection("Server=.\\SQLEXPRESS;Database=Fenmelin;User ID=reluserrw;Password=<password>;MultipleActiveResultSets=true;");
            ApplicationConfiguration ac = new ApplicationConfiguration();
            ac.DutIdPopulationConnectionString = "Server=.\\SQLEXPRESS;Database=Fenmelin;User ID=reluserrw;Password=<password>;MultipleActiveResultSets=true";
            ac.DutIdPopulationStoredProcedureName = "GetMultiModuleIVSystemData";


            tesiChamber.Dl = Dl;
            PreTestConditioning p = new PreTestConditioning(tesiChamber);
            // This works after construction only because appConfig is first read in the Load
            // handler.
            p.appConfig = ac;
            p.ShowDialog();

        }
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, if any, before the form's own disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the grid and both buttons, positions them, and wires the click handlers and the
        /// Load handler that fills the grid.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.customerParametersDataGrid = new System.Windows.Forms.DataGridView();
            this.cancelButton = new System.Windows.Forms.Button();
            this.continueTestButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.customerParametersDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // customerParametersDataGrid
            // 
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.customerParametersDataGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.customerParametersDataGrid.BackgroundColor = System.Drawing.Color.White;
            this.customerParametersDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.customerParametersDataGrid.GridColor = System.Drawing.Color.White;
            this.customerParametersDataGrid.Location = new System.Drawing.Point(27, 53);
            this.customerParametersDataGrid.Name = "customerParametersDataGrid";
            this.customerParametersDataGrid.Size = new System.Drawing.Size(541, 282);
            this.customerParametersDataGrid.TabIndex = 0;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(454, 351);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(73, 34);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // continueTestButton
            // 
            this.continueTestButton.Location = new System.Drawing.Point(533, 351);
            this.continueTestButton.Name = "continueTestButton";
            this.continueTestButton.Size = new System.Drawing.Size(73, 34);
            this.continueTestButton.TabIndex = 2;
            this.continueTestButton.Text = "Continue Test";
            this.continueTestButton.UseVisualStyleBackColor = true;
            this.continueTestButton.Click += new System.EventHandler(this.continueTestButton_Click);
            // 
            // PreTestConditioning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(618, 397);
            this.Controls.Add(this.continueTestButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.customerParametersDataGrid);
            this.Name = "PreTestConditioning";
            this.Text = "Pre-Test Setup";
            this.Load += new System.EventHandler(this.PreTestConditioning_Load);
            ((System.ComponentModel.ISupportInitialize)(this.customerParametersDataGrid)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
