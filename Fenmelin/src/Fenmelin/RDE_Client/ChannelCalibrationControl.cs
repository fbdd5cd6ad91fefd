using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Modbus;
using static Fenmelin.Modbus.Rde300Registers;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// "Channel Calibration" page of a channel (engineering only): the channel's electrical
    /// calibration constants (slopes and offsets of I0, I1, V0, V1 and the RTD, and the Vmpp and
    /// Impp temperature coefficients), read with Rde300Client.ReadCalibrationItems(channel, false),
    /// in a grid whose Value column can be edited. The reference module values are left to the
    /// PV Device Calibration page. Write sends only the values that were changed, each as the
    /// float the calibration registers hold, with the device switched from Automatic to
    /// Engineering mode and the calibration write lock opened for the writes; afterwards the lock
    /// is closed, the mode restored, and the table read back to check that every value was taken.
    /// Without engineering access the grid is read-only and Write is hidden.
    /// </summary>
    public class ChannelCalibrationControl : Rde300Control
    {
        /// <summary>What a grid row stands for: its register and the value last read from it.</summary>
        private class CalibrationRow
        {
            public RegisterAddress Address;
            public float DeviceValue;
        }

        private readonly RdeApplicationConfiguration _appConfig;
        private DataGridView _grid;
        private DataGridViewTextBoxColumn _columnValue;
        private Button _buttonRefresh;
        private Button _buttonWrite;
        private Label _labelStatus;
        private bool _loaded;

        public ChannelCalibrationControl(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
            : base(client, channel)
        {
            _appConfig = appConfig;
            BuildUi();
            // The table is read when first shown, and again on later showings only if nothing has
            // been edited, so switching tabs never throws away typed values.
            VisibleChanged += (s, e) =>
            {
                if (Visible && (!_loaded || !ChangedRows().Any()))
                {
                    _loaded = true;
                    LoadTable();
                }
            };
        }

        private void BuildUi()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Control,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2
            };
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = "Parameter", ReadOnly = true, FillWeight = 50 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Units", HeaderText = "Units", ReadOnly = true, FillWeight = 20 });
            _columnValue = new DataGridViewTextBoxColumn { Name = "Value", HeaderText = "Value", FillWeight = 30 };
            _columnValue.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            _grid.Columns.Add(_columnValue);
            _grid.CellValidating += Grid_CellValidating;
            _grid.CellEndEdit += (s, e) => MarkChanged(_grid.Rows[e.RowIndex]);

            _buttonRefresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonRefresh.Click += (s, e) => LoadTable();
            _buttonWrite = new Button { Text = "Write", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonWrite.Click += (s, e) => WriteChanges();
            _labelStatus = new Label { AutoSize = true, Margin = new Padding(10, 15, 3, 3) };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.Add(_buttonRefresh);
            buttons.Controls.Add(_buttonWrite);
            buttons.Controls.Add(_labelStatus);

            if (!_appConfig.EngineeringAccess)
            {
                _grid.ReadOnly = true;
                _buttonWrite.Visible = false;
            }

            Controls.Add(_grid);
            Controls.Add(buttons);
            _grid.BringToFront();
            Name = "ChannelCalibrationControl";
            Size = new Size(500, 400);
        }

        /// <summary>Round-trip format, so an unedited cell parses back to exactly the device value.</summary>
        private static string Format(float value)
        {
            return value.ToString("R", CultureInfo.CurrentCulture);
        }

        private static bool TryParse(object text, out float value)
        {
            value = 0;
            return text != null && float.TryParse(text.ToString().Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                && !float.IsNaN(value) && !float.IsInfinity(value);
        }

        /// <summary>
        /// Reads the calibration table and rebuilds the grid. The grid is cleared first, so a
        /// failed read leaves it empty.
        /// </summary>
        private void LoadTable()
        {
            _grid.Rows.Clear();
            _labelStatus.Text = "";
            bool ok = HandleRdeAction(() =>
            {
                Dictionary<string, RDE_CalibrationItem> items = ft.ReadCalibrationItems(Channel, false);
                foreach (RDE_CalibrationItem item in items.Values)
                {
                    if (!item.Address.HasValue)
                        continue;
                    float value = (float)item.Value;
                    int index = _grid.Rows.Add(item.DataName, item.Units, Format(value));
                    _grid.Rows[index].Tag = new CalibrationRow { Address = item.Address.Value, DeviceValue = value };
                }
            });
            _labelStatus.Text = ok ? "Read at " + DateTime.Now.ToLongTimeString() : "Read failed";
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex != _columnValue.Index)
                return;
            float value;
            if (!TryParse(e.FormattedValue, out value))
            {
                _grid.Rows[e.RowIndex].ErrorText = "Enter a number";
                e.Cancel = true;
            }
            else
            {
                _grid.Rows[e.RowIndex].ErrorText = "";
            }
        }

        /// <summary>Highlights a row whose value differs from the one read from the device.</summary>
        private void MarkChanged(DataGridViewRow row)
        {
            row.Cells[_columnValue.Index].Style.BackColor = IsChanged(row) ? Color.LightYellow : Color.Empty;
        }

        private bool IsChanged(DataGridViewRow row)
        {
            var tag = row.Tag as CalibrationRow;
            float value;
            return tag != null && TryParse(row.Cells[_columnValue.Index].Value, out value) && value != tag.DeviceValue;
        }

        private List<DataGridViewRow> ChangedRows()
        {
            return _grid.Rows.Cast<DataGridViewRow>().Where(IsChanged).ToList();
        }

        /// <summary>
        /// Writes the edited values in Engineering mode with the write lock open, then reads the
        /// table back and reports any value the device did not take.
        /// </summary>
        private void WriteChanges()
        {
            if (!_grid.EndEdit())
                return;
            var writes = new Dictionary<RegisterAddress, float>();
            var names = new List<string>();
            foreach (DataGridViewRow row in ChangedRows())
            {
                float value;
                TryParse(row.Cells[_columnValue.Index].Value, out value);
                writes[((CalibrationRow)row.Tag).Address] = value;
                names.Add(string.Format("{0} = {1}", row.Cells[0].Value, Format(value)));
            }
            if (writes.Count == 0)
            {
                MessageBox.Show(this, "No values have been changed.", "Channel Calibration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (DialogResult.Yes != MessageBox.Show(this, "Write these calibration values to channel " + Channel + "?\n\n" + string.Join("\n", names),
                    "Verify Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            bool written = HandleRdeAction(() =>
            {
                var mode = ft.ReadSystemMode();
                if (mode == RDE.RDEMode.Automatic)
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                try
                {
                    ft.SetWriteLock(false);
                    foreach (var pair in writes)
                        ft.WriteRegister(Channel, pair.Key, pair.Value);
                }
                finally
                {
                    // The lock is always closed afterwards, as the PV device calibration does.
                    ft.SetWriteLock(true);
                    if (mode == RDE.RDEMode.Automatic)
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                }
            });
            if (!written)
                return;

            LoadTable();
            var device = _grid.Rows.Cast<DataGridViewRow>().Select(r => r.Tag).OfType<CalibrationRow>().ToDictionary(r => r.Address, r => r.DeviceValue);
            if (device.Count == 0)
                return; // the read back failed and has been reported already
            var failed = writes.Where(w => !device.ContainsKey(w.Key) || device[w.Key] != w.Value).Select(w => w.Key.ToString()).ToList();
            if (failed.Count > 0)
                MessageBox.Show(this, "The device did not take these values:\n" + string.Join("\n", failed), "Channel Calibration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                _labelStatus.Text = writes.Count + " value(s) written at " + DateTime.Now.ToLongTimeString();
        }
    }
}
