/*
 * Shows calibration history as a three-level master-detail chain: the output channels that have at
 * least one calibration record, the calibration records of the selected channel, and the test
 * readings of the selected record. Selecting a row in one grid re-runs the query of the next grid,
 * passing the selected id as @0. A View menu toggle chooses between every record and only the
 * newest record per channel and scale, and re-queries the record grid at once.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    public partial class CalibrationViewer : Form
    {
        private DataWindow dwBoards;
        private DataWindow dwCals;
        private DataWindow dwTestReadings;

        private BaseDb _dl;

        public CalibrationViewer(BaseDb dl)
        {
            _dl = dl;

            InitializeComponent();

            // This runs before any grid exists, so it only sets the menu checks and the flag; the
            // dwBoards null check in SetShowLatest skips the refresh.
            SetShowLatest(true);

            dwBoards = new DataWindow();
            dwBoards.Initialize(dl, "select OUTPUT_CHANNEL_ID, OUTPUT_CHANNEL_SERIAL_NUMBER from OUTPUT_CHANNEL a where exists(select 1 from CALIBRATION_RECORD b where a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID)");
            dwBoards.HideColumns(new String[] { "OUTPUT_CHANNEL_ID" });
            dwBoards.OnRowFocusChanged += dwBoardsRowChanged;

            dwCals = new DataWindow();
            // @1 selects the mode: when it is 1, every record of the channel is returned;
            // otherwise only records with no higher CALIBRATION_RECORD_ID for the same channel and
            // scale remain, newest first.
            dwCals.Initialize(dl, @"select * from CALIBRATION_RECORD a where a.OUTPUT_CHANNEL_ID = @0
                                   and 
                                   (1=@1
                                   or
                                   (not exists
									(select 1 from CALIBRATION_RECORD b where b.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID and b.OUTPUT_CHANNEL_SCALE_ID = a.OUTPUT_CHANNEL_SCALE_ID and b.CALIBRATION_RECORD_ID > a.CALIBRATION_RECORD_ID))) order by CALIBRATION_RECORD_ID desc");
            
            // -1 is the same fallback id that the row handlers pass when a row has no id value.
            dwCals.Retrieve(-1, true);
            dwCals.SetReadOnly(true);
            dwCals.HideColumns(new String[] { "OUTPUT_CHANNEL_ID", "CALIBRATION_RECORD_ID" });
            dwCals.OnRowFocusChanged += dwCalsRowChanged;

            dwTestReadings = new DataWindow();
            dwTestReadings.Initialize(_dl, "select * from TEST_READING where CALIBRATION_RECORD_ID = @0");
            dwTestReadings.Retrieve(-1);
            dwTestReadings.SetReadOnly(true);
            dwTestReadings.HideColumns(new string[] {"CALIBRATION_RECORD_ID", "TEST_RAMP_RESULT_ID",
                "OUTPUT_CHANNEL_SCALE_ID", "TEST_RAMP_RESULT_INDEX", 
                "MANUAL_TEST_POINT_ID", "REFERENCE_READING_2",
                "REFERENCE_METER_1", "REFERENCE_METER_2"});

            this.splitContainerMain.Panel1.Controls.Add(dwBoards);
            this.splitContainerCalDetails.Panel1.Controls.Add(dwCals);
            this.splitContainerCalDetails.Panel2.Controls.Add(dwTestReadings);

            dwBoards.Dock = DockStyle.Fill;
            dwCals.Dock = DockStyle.Fill;
            dwTestReadings.Dock = DockStyle.Fill;

            dwBoards.Retrieve();
            dwBoards.SetReadOnly(true);

        }

        private void dwBoardsRowChanged(int row)
        {
            int outputChannelId = dwBoards.Ds.GetInt("OUTPUT_CHANNEL_ID", row, -1);
            dwCals.Retrieve(outputChannelId, _showOnlyLatest);
        }

        private void dwCalsRowChanged(int row)
        {
            int calRecordId = dwCals.Ds.GetInt("CALIBRATION_RECORD_ID", row, -1);
            dwTestReadings.Retrieve(calRecordId);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        int _showOnlyLatest = 1;

        private void mostRecentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetShowLatest(true);
        }

        private void allToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetShowLatest(false);
        }

        private void SetShowLatest(bool showLatest)
        {
           
            mostRecentToolStripMenuItem.Checked = showLatest;
            allToolStripMenuItem.Checked = !showLatest;
            _showOnlyLatest = showLatest ? 0 : 1;

            if (dwBoards != null)
            {
                // Re-queries the record grid for the current board row so that a menu change shows
                // at once.
                dwBoardsRowChanged(dwBoards.CurrentRow.Index);
            }
        }
    }
}
