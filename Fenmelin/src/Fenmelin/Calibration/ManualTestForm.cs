/*
 * Shows the manual test plans for one serial number and lets the user record readings against
 * their test points. Each plan in the list gets a status icon, and selecting a plan fills the grid
 * with that plan's points. Editing a value recomputes the row's Passed box, and saving a row
 * persists a TestReading and then refreshes the icons. Moving the current cell loads that point's
 * reading history into the lower grid. All of these steps share the database handle, the serial
 * number and the status image list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    public partial class ManualTestForm : Form
    {
        private BaseDb _dl;
        private string _currentSerialNumber;
        private ActionsPermissionsManager _apm;
        /// <summary>
        /// Images in this list are looked up by a key equal to a TestStatus name (via ToString), so
        /// the plan icons, the Status column and UpdateIcon all rely on that naming.
        /// </summary>
        private ImageList _statuses;

        #region Initialization
        public ManualTestForm(BaseDb dl, ActionsPermissionsManager apm, string serialNumber)
        {
            _dl = dl;
            _apm = apm;
            _currentSerialNumber = serialNumber;
            _statuses = TestingStatus.GetImageList();

            // The controls only exist after this call, so the image list and the history grid can
            // only be configured after it.
            InitializeComponent();

            listViewTestPlan.SmallImageList = _statuses;

            // Parameters @0 and @1 are filled by Retrieve(p.Id, _currentSerialNumber) when the
            // current cell changes. Only readings newer than the channel's latest reset are
            // returned, and the coalesce to 1900-01-01 makes a channel with no reset show all of
            // its readings.
            dwTestPointHistory.Initialize(_dl, @"select 
	                                                MANUAL_TEST_POINT_ID,
	                                                a.LOGIN_ID,
	                                                SOFTWARE_VERSION_NUMBER,
	                                                REFERENCE_READING,
	                                                REFERENCE_READING_2,
	                                                TEST_READING_TIMESTAMP
                                                from
	                                                TEST_READING a,
	                                                OUTPUT_CHANNEL b
                                                where
	                                                a.OUTPUT_CHANNEL_ID = b.OUTPUT_CHANNEL_ID
	                                                and MANUAL_TEST_POINT_ID = @0
	                                                and OUTPUT_CHANNEL_SERIAL_NUMBER = @1
                                                    and a.TEST_READING_TIMESTAMP > (select coalesce(max(OUTPUT_CHANNEL_TEST_RESET_TIMESTAMP), '1900-01-01') from OUTPUT_CHANNEL_TEST_RESET re where re.OUTPUT_CHANNEL_ID = a.OUTPUT_CHANNEL_ID)
");
            // Every returned row carries the same point id, because that id is the @0 filter.
            dwTestPointHistory.HideColumns("MANUAL_TEST_POINT_ID");
            dwTestPointHistory.SetColumnReadonly("LOGIN_ID", "SOFTWARE_VERSION_NUMBER", "REFERENCE_READING", "REFERENCE_READING_2", "TEST_READING_TIMESTAMP");

            SerialNumberChanged();
        }

        private void SerialNumberChanged()
        {
            this.Text = "Manual Test - ID " + _currentSerialNumber;

            var tps = TestPlan.GetTestPlans(_dl, _currentSerialNumber, true);
            listViewTestPlan.Items.Clear();
            foreach (var tp in tps)
            {
                var lvi = listViewTestPlan.Items.Add(tp.TestPlanName);
                lvi.ToolTipText = tp.TestPlanName;
                // The TestPlan is kept in the Tag so that updateTestPlans and the selection
                // handler can cast it back.
                lvi.Tag = tp;
            }

            updateTestPlans();
        }

        /// <summary>
        /// Runs one status query per listed plan. IndexOfKey returns -1 for an unknown status name,
        /// which leaves the item without an icon.
        /// </summary>
        private void updateTestPlans()
        {
            foreach (ListViewItem lvi in listViewTestPlan.Items)
            {
                var tp = (TestPlan)lvi.Tag;
                TestingStatus status = ManualTestStatus.GetStatus(_dl, tp.DatabaseId, _currentSerialNumber);
                lvi.ImageIndex = _statuses.Images.IndexOfKey(status.TestStatus.ToString());
            }
        }
        #endregion

        #region ManualPoints tab
        /// <summary>
        /// Status is read once, using the first point's plan id (or -1 if that id is null), on the
        /// assumption that all points share one plan. With an empty list, status stays null and no
        /// rows are added.
        /// </summary>
        private void SetupManualPoints(List<ManualTestPoint> points)
        {
            dataGridViewManualTestPoints.Rows.Clear();
            TestingStatus status = null;
            if (points.Count() > 0) status = ManualTestStatus.GetStatus(_dl, points[0].TestPlanId ?? -1, _currentSerialNumber);

            foreach (var tp in points)
            {
                int row = dataGridViewManualTestPoints.Rows.Add();
                // PointStatuses is keyed by point id, and a null id becomes 0.
                dataGridViewManualTestPoints[StatusColumn.Index, row].Value = _statuses.Images[status.PointStatuses[tp.Id.GetValueOrDefault()].ToString()];
                dataGridViewManualTestPoints[ManualTestPointNameColumn.Index, row].Value = tp.Name;
                dataGridViewManualTestPoints[ManualTestPointNameColumn.Index, row].ToolTipText = tp.Description;
                dataGridViewManualTestPoints[ManualTestPointLowerLimitColumn.Index, row].Value = tp.LowerLimit;
                dataGridViewManualTestPoints[ManualTestPointUpperLimitColumn.Index, row].Value = tp.UpperLimit;
                dataGridViewManualTestPoints[ManualTestPointLowerLimit2Column.Index, row].Value = tp.LowerLimit2;
                dataGridViewManualTestPoints[ManualTestPointUpperLimit2Column.Index, row].Value = tp.UpperLimit2;

                // The header is rewritten on every row, so the last point's scale type wins. The
                // second header changes only when that point's name is non-empty.
                this.ManualTestPointValueColumn.HeaderText = tp.ScaleTypeName;
                if (!string.IsNullOrEmpty(tp.ScaleTypeName2))
                    this.ManualTestPointValue2Column.HeaderText = tp.ScaleTypeName2;

                // SavePoint and UiUtils.GetTag read the point back from this Tag.
                dataGridViewManualTestPoints.Rows[row].Tag = tp;
            }
        }

        private void TestPlanChanged(TestPlan newTestPlan)
        {
            List<ManualTestPoint> points = ManualTestPoint.GetTestPoints(_dl, newTestPlan.DatabaseId);

            SetupManualPoints(points);
        }

        private void listViewTestPlan_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Deselection also raises this event, with no selected items, and is ignored here.
                if (listViewTestPlan.SelectedItems.Count != 1) return;
                TestPlan tp = (TestPlan)listViewTestPlan.SelectedItems[0].Tag;
                TestPlanChanged(tp);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Only "Save All Rows" is handled here, because "Save Current Row" has its own Click
        /// handler.
        /// </summary>
        private void contextMenuStripManualPoints_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            var dw = dataGridViewManualTestPoints;

            if (e.ClickedItem == saveToolStripMenuItem)
            {
                for(int i = 0; i < dw.Rows.Count; i++)
                    SavePoint(i);
            }
        }

        /// <summary>
        /// A value cell that is empty or not numeric leaves the matching reference reading unset on
        /// the saved TestReading.
        /// </summary>
        private void SavePoint(int row)
        {
            var dw = dataGridViewManualTestPoints;

            ManualTestPoint tp = (ManualTestPoint)dw.Rows[row].Tag;
            TestReading tr = new TestReading();
            tr.ManualTestPointId = tp.Id;

            double refVal, refVal2;

            if (Double.TryParse((dw[ManualTestPointValueColumn.Index, row].Value ?? "").ToString(), out refVal))
                tr.ReferenceReading = refVal;

            if (Double.TryParse((dw[ManualTestPointValue2Column.Index, row].Value ?? "").ToString(), out refVal2))
                tr.ReferenceReading2 = refVal2;

            tr.Persist(_dl, _apm.GetCurrentLoginIdName(), FenmelinVersion.GetRevision(), _currentSerialNumber);

            // Plan icons are re-queried from the database, while the row icon is computed locally
            // from the reading just saved.
            updateTestPlans();

            UpdateIcon(row, tp.GetTestStatus(tr));
        }

        private void UpdateIcon(int row, TestStatus status)
        {
            dataGridViewManualTestPoints[StatusColumn.Index, row].Value = _statuses.Images[status.ToString()];
        }


        private void dataGridViewManualTestPoints_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            var dw = dataGridViewManualTestPoints;
            int row = e.RowIndex;
            // A negative index means the header row, which has no reading to check. The passed
            // column is set here, and Mono raises this event again for it even when unchanged.
            if (row < 0 || e.ColumnIndex == ManualTestPointPassedColumn.Index) return;
            // Any edit to another cell recomputes the Passed box for that row.
            dw[ManualTestPointPassedColumn.Index, row].Value = DoesPointPassLimits(row, dw, ManualTestPointLowerLimitColumn.Index, ManualTestPointUpperLimitColumn.Index, ManualTestPointLowerLimit2Column.Index, ManualTestPointUpperLimit2Column.Index, ManualTestPointValueColumn.Index, ManualTestPointValue2Column.Index);
        }

        /// <summary>
        /// Each limit pair is checked only when both of its limits parse, and the bounds are
        /// inclusive. For example, with limits 1.0 and 2.0, a value of 2.0 passes, 2.1 fails, and
        /// an empty value fails. A row where neither pair has both limits always passes.
        /// </summary>
        private bool DoesPointPassLimits(int row, DataGridView dw, int lowerLimitColumn, int upperLimitColumn, int lowerLimitColumn2, int upperLimitColumn2, int valueColumn, int valueColumn2)
        {
            double ll1, ul1,v1;
            if (Double.TryParse((dw[lowerLimitColumn, row].Value ?? "").ToString(), out ll1))
                if (Double.TryParse((dw[upperLimitColumn, row].Value ?? "").ToString(), out ul1))
                {
                    if (!Double.TryParse((dw[valueColumn, row].Value ?? "").ToString(), out v1))
                        return false;
                    if (v1 < ll1 || v1 > ul1)
                        return false;
                }

            double ll2, ul2, v2;
            if (Double.TryParse((dw[lowerLimitColumn2, row].Value ?? "").ToString(), out ll2))
                if (Double.TryParse((dw[upperLimitColumn2, row].Value ?? "").ToString(), out ul2))
                {
                    if (!Double.TryParse((dw[valueColumn2, row].Value ?? "").ToString(), out v2))
                        return false;
                    if (v2 < ll2 || v2 > ul2)
                        return false;
                }

            return true;
        }

        private void dataGridViewManualTestPoints_CurrentCellChanged(object sender, EventArgs e)
        {
            // A null tag returns early, so the history grid keeps whatever it showed before.
            ManualTestPoint p = (ManualTestPoint) UI.UiUtils.GetTag(dataGridViewManualTestPoints);
            if (p == null)
                return;

            dwTestPointHistory.Retrieve(p.Id, _currentSerialNumber);
        }

        private void saveCurrentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var result = UI.UiUtils.GetSelectedRow(dataGridViewManualTestPoints);
            // A missing or negative row index means nothing is selected, so nothing is saved.
            if (result.HasValue && result.Value > -1)
            {
                int index = result.Value;
                SavePoint(index);
            }
            else
            {
                MessageBox.Show("Did not save, no row selected.");
                return;
            }            
        }

        #endregion
    }
}
