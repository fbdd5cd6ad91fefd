/*
 * Edits output channel types and their scales in two linked grids. The left grid lists every row
 * of SETUP_OUTPUT_CHANNEL_TYPE. The right grid shows the OUTPUT_CHANNEL_SCALE rows whose type id
 * matches the focused type. Moving the focus in the left grid reloads the right one, and a scale
 * row inserted on the right is stamped with the focused type's id. The File menu either saves both
 * grids after a confirmation or imports a test plan file for the focused type through
 * TestPlan.LoadFromXml, all through the BaseDb given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    public partial class OutputChannelEditor : Form
    {
        private readonly Dictionary<int, string> _scaleTypeToName = new Dictionary<int, string>();
        private readonly Dictionary<int, int> _rowToOcId = new Dictionary<int, int>();
        /// <summary>
        /// Database connection passed to the constructor; both grids and the test plan import use
        /// it.
        /// </summary>
        private BaseDb _dl;

        public OutputChannelEditor(BaseDb dl)
        {
            _dl = dl;

            // The grids are created here, so LoadOutputChannels must run after this call.
            InitializeComponent();

            LoadOutputChannels();
        }

        private void LoadOutputChannels()
        {
            // Handlers are attached before Initialize and Retrieve, so row events raised while the
            // type grid fills already reach them.
            dwOutputChannels.OnRowFocusChanged += HandleOutputChannelChanged;
            dwOutputChannels.OnRowInserted += HandleOutputChannelInserted;
            dwOutputChannels.Initialize(_dl, "select OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_TYPE_NAME from SETUP_OUTPUT_CHANNEL_TYPE");
            // The id stays in the data but is hidden; it is the update key and the value copied
            // into new scale rows.
            dwOutputChannels.HideColumns("OUTPUT_CHANNEL_TYPE_ID");
            dwOutputChannels.SetPrimaryKey("OUTPUT_CHANNEL_TYPE_ID");
            dwOutputChannels.SetUpdateTable("SETUP_OUTPUT_CHANNEL_TYPE");

            dwScales.OnRowInserted += HandleScaleInserted;
            // The @0 parameter is bound to the type id that LoadScales passes to Retrieve, so only
            // the scales of one type load, sorted by ORDER_ID.
            dwScales.Initialize(_dl,
                                @"select OUTPUT_CHANNEL_SCALE_ID,
                         OUTPUT_CHANNEL_SCALE_NAME,
                         OUTPUT_CHANNEL_SCALE_TYPE_ID,
                         OUTPUT_CHANNEL_SCALE_DESCRIPTION,
                         OUTPUT_CHANNEL_TYPE_ID,
                         ORDER_ID,
                         OUTPUT_CHANNEL_SCALE_RANGE,
                         PERCENTAGE_OF_FULL_SCALE_FUNCTIONAL_TEST,
                         PERCENTAGE_OF_READING_FUNCTIONAL_TEST, 
                         PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION, 
                         PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION,
                         MINIMUM_MEASUREMENT,
                         MAXIMUM_MEASUREMENT 
                   from
                         OUTPUT_CHANNEL_SCALE
                  where 
                        OUTPUT_CHANNEL_TYPE_ID = @0
                order by
                        ORDER_ID
                        ");
            dwScales.HideColumns("OUTPUT_CHANNEL_SCALE_ID");
            // This column is hidden, so for new rows its value comes only from
            // HandleScaleInserted.
            dwScales.HideColumns("OUTPUT_CHANNEL_TYPE_ID");
            dwScales.SetPrimaryKey("OUTPUT_CHANNEL_SCALE_ID");
            dwScales.SetUpdateTable("OUTPUT_CHANNEL_SCALE");
            // Only the type grid is retrieved here; scales load when HandleOutputChannelChanged
            // runs for a focused row.
            dwOutputChannels.Retrieve();
        }

        /// <summary>
        /// Links a newly inserted scale row to the focused type by writing that type's id into the
        /// hidden OUTPUT_CHANNEL_TYPE_ID column. With no focused type row nothing is written. With
        /// a type row that has no id yet, the user is warned and the new row is left without a
        /// type.
        /// </summary>
        private void HandleScaleInserted(int row)
        {
            int? currentRow = dwOutputChannels.GetCurrentDataRow();
            if (!currentRow.HasValue)
            {
                return;
            }

            int? outputChannelTypeId = dwOutputChannels.Ds.GetInt("OUTPUT_CHANNEL_TYPE_ID", currentRow ?? -1);
            if (!outputChannelTypeId.HasValue)
            {
                MessageBox.Show("You must first save the ouput channel type before adding scales");
                return;
            }

            dwScales.Ds.SetValue("OUTPUT_CHANNEL_TYPE_ID", row, outputChannelTypeId);
        }

        /// <summary>
        /// A row index below the type store's count loads that type's scales. An index at or past
        /// it, such as 3 when the store holds 3 rows, clears the scale grid instead. A type row
        /// with a null id passes -1 to LoadScales.
        /// </summary>
        private void HandleOutputChannelChanged(int row)
        {
            if (row < dwOutputChannels.Ds.Count())
            {
                int tag = dwOutputChannels.Ds.GetInt("OUTPUT_CHANNEL_TYPE_ID", row) ?? -1;
                LoadScales(tag);
            }
            else
            {
                dwScales.Rows.Clear();
            }
        }

        private void HandleOutputChannelInserted(int row)
        {
            
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {

        }

        private void LoadScales( int outputChannelId)
        {
            dwScales.Retrieve(outputChannelId);
        }

        private void OutputChannelEditor_Load(object sender, EventArgs e)
        {
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After a Yes answer the type grid is saved before the scale grid; a No answer saves
            // neither.
            if (DialogResult.Yes == MessageBox.Show("Are you sure you want to update the output channel configuration!?",
                                                    "You'd better be sure!", MessageBoxButtons.YesNo))
            {
                dwOutputChannels.Save();
                dwScales.Save();
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void importTestPlanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Despite its name, this holds the focused data row index of the type grid, not an id.
            // With no focused row the import stops before any dialog opens.
            int? boardTypeId = dwOutputChannels.GetCurrentDataRow();
            if(!boardTypeId.HasValue)
            {
                return;
            }
            OpenFileDialog dlg = new OpenFileDialog();
            if(DialogResult.OK != dlg.ShowDialog())
            {
                return;
            }
            // Nothing is imported when the focused row has no saved type id.
            object typeIdValue = dwOutputChannels["OUTPUT_CHANNEL_TYPE_ID", boardTypeId ?? -1].Value;
            if (typeIdValue == null || typeIdValue is DBNull)
            {
                MessageBox.Show("You must first save the ouput channel type before importing a test plan");
                return;
            }
            // Convert.ToInt32 accepts the boxed cell value whatever numeric type the data provider
            // returned for it.
            int outputChannelTypeId = Convert.ToInt32(typeIdValue);
            TestPlan.LoadFromXml(dlg.FileName, outputChannelTypeId, _dl);
        }
    }
}
