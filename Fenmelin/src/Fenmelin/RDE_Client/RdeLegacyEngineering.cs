/*
 * Builds an engineering window for an RDE100/RDE200 around one RDE object. Editors for the
 * operation table and a grid for the calibration table are laid out at construction from the item
 * lists RDE already holds, then filled on Connect. Every device call goes through
 * RdeUiHandler.Handle with no client, and when a call fails, the steps after it in that action do
 * not run. Each editor or grid cell keeps the text last read in its Tag, and writes send only
 * entries whose text differs from it, then read the table back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// The engineering window of an RDE100/RDE200, driven through the legacy RDE class: the user
    /// enters the unit's address and connects; the window shows the unit's identity, its operation
    /// table (a changed value is written and read back) and its calibration table, which can be
    /// edited only while the unit's own calibration lock is off.
    /// </summary>
    public class RdeLegacyEngineering : Form
    {
        private readonly RDE _rde = new RDE();
        private readonly TextBox _address = new TextBox { Text = "127.0.0.1", Width = 140 };
        private readonly Label _rdeSn = new Label { Name = "label_RdeSn", AutoSize = true };
        private readonly Label _pcbaPn = new Label { Name = "label_PcbaPn", AutoSize = true };
        private readonly Label _pcbaSn = new Label { Name = "label_PcbaSn", AutoSize = true };
        private readonly Label _firmware = new Label { Name = "label_FirmwareVersion", AutoSize = true };
        /// <summary>
        /// Stays disabled until Connect has read the identity and both tables, so nothing can be
        /// edited or written for a unit that was not read.
        /// </summary>
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill, Enabled = false };
        /// <summary>The editor of each operation item, by name; its Tag holds the text last read.</summary>
        private readonly Dictionary<string, Control> _operationEditors = new Dictionary<string, Control>();
        private readonly Label _operationStatus = new Label { AutoSize = true, Margin = new Padding(10, 15, 3, 3) };
        private readonly DataGridView _calibrationGrid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToResizeRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            BackgroundColor = SystemColors.Control
        };
        private readonly Button _calibrationWrite = new Button { Text = "Write", Size = new Size(75, 37), UseVisualStyleBackColor = true };
        private readonly Label _calibrationLock = new Label { Name = "label_CalibrationLock", AutoSize = true, Margin = new Padding(10, 15, 3, 3) };

        public RdeLegacyEngineering()
        {
            Text = "RDE100/RDE200 Engineering";
            ClientSize = new Size(640, 680);

            var connect = new Button { Text = "Connect", AutoSize = true };
            connect.Click += (s, e) => Connect();
            AcceptButton = connect;
            var connection = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(10, 5, 10, 0) };
            connection.Controls.AddRange(new Control[] { new Label { Text = "RDE IP address:", AutoSize = true, Margin = new Padding(3, 8, 3, 3) }, _address, connect });

            var identity = new TableLayoutPanel { Dock = DockStyle.Top, Height = 112, Padding = new Padding(10, 0, 10, 0), ColumnCount = 2 };
            AddRow(identity, "RDE serial number:", _rdeSn);
            AddRow(identity, "PCBA part number:", _pcbaPn);
            AddRow(identity, "PCBA serial number:", _pcbaSn);
            AddRow(identity, "Firmware version:", _firmware);

            _tabs.TabPages.Add(BuildOperationPage());
            _tabs.TabPages.Add(BuildCalibrationPage());

            // Docked controls lay out from the last one added: connection takes the top, identity
            // goes under it, and the tabs fill what remains.
            Controls.Add(_tabs);
            Controls.Add(identity);
            Controls.Add(connection);
            // Closing the window always ends the connection, whether or not one was made.
            FormClosed += (s, e) => _rde.Disconnect();
        }

        private static void AddRow(TableLayoutPanel table, string caption, Control value)
        {
            // In the two-column table the caption fills column 0 and the value fills column 1 of
            // the same row; the shared margin lines up their text.
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            value.Margin = new Padding(3, 6, 3, 3);
            table.Controls.Add(value);
        }

        private TabPage BuildOperationPage()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 3, Padding = new Padding(5) };
            // Runs in the constructor, before any connect, so the items come from what RDE holds
            // before a read; their names key the editors that ReadOperationTable looks up later.
            foreach (RDE_OperationItem item in _rde.GetOperationValueList())
            {
                Control editor;
                List<string> options = _rde.getOperationValueOptions(item.Name);
                // Items with an option list get a drop-down list, which allows only the listed
                // values; all other items get a free text box.
                if (options != null && options.Count > 0)
                {
                    var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
                    comboBox.Items.AddRange(options.ToArray());
                    editor = comboBox;
                }
                else
                {
                    editor = new TextBox { Width = 160 };
                }
                editor.Name = item.Name;
                _operationEditors[item.Name] = editor;
                table.Controls.Add(new Label { Text = item.Name, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
                table.Controls.Add(editor);
                table.Controls.Add(new Label { Text = item.Units, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            }

            var refresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            // Handle is given no client here; the actions call the RDE object directly.
            refresh.Click += (s, e) => RdeUiHandler.Handle(ReadOperationTable, null, this);
            var update = new Button { Text = "Update", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            update.Click += (s, e) => RdeUiHandler.Handle(WriteOperationTable, null, this);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.AddRange(new Control[] { refresh, update, _operationStatus });

            var page = new TabPage("Operation");
            page.Controls.Add(table);
            page.Controls.Add(buttons);
            return page;
        }

        private TabPage BuildCalibrationPage()
        {
            _calibrationGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = "Parameter", ReadOnly = true, FillWeight = 50 });
            _calibrationGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Units", HeaderText = "Units", ReadOnly = true, FillWeight = 20 });
            _calibrationGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", HeaderText = "Value", FillWeight = 30 });

            var refresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            refresh.Click += (s, e) => RdeUiHandler.Handle(ReadCalibrationTable, null, this);
            _calibrationWrite.Click += (s, e) => RdeUiHandler.Handle(WriteCalibrationTable, null, this);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.AddRange(new Control[] { refresh, _calibrationWrite, _calibrationLock });

            var page = new TabPage("Calibration");
            page.Controls.Add(_calibrationGrid);
            page.Controls.Add(buttons);
            // Bringing the grid to the front makes it dock last, so it fills the space above the
            // bottom button row.
            _calibrationGrid.BringToFront();
            return page;
        }

        private void Connect()
        {
            // Drops any earlier connection and disables the tabs first, so a failed attempt leaves
            // nothing editable.
            _rde.Disconnect();
            _tabs.Enabled = false;
            string address = _address.Text.Trim();
            if (!RdeUiHandler.Handle(() => _rde.Connect(address), null, this))
                return;
            Text = "RDE100/RDE200 Engineering - " + address;
            // Identity and both tables are read in one action; if any read fails the tabs stay
            // disabled, although the title already shows the address.
            RdeUiHandler.Handle(() =>
            {
                _rdeSn.Text = _rde.readSN(RDE.Register.RDE_SN);
                _pcbaPn.Text = _rde.readSN(RDE.Register.PCBA_PN);
                _pcbaSn.Text = _rde.readSN(RDE.Register.PCBA_SN);
                _firmware.Text = _rde.readFirmwareVersion();
                ReadOperationTable();
                ReadCalibrationTable();
                _tabs.Enabled = true;
            }, null, this);
        }

        /// <summary>
        /// The option a read value stands for: the averaging time's options are the values
        /// themselves, the RTD type counts from 1 (RDE.RTDMode), the other choices from 0.
        /// </summary>
        private static string OptionText(RDE_OperationItem item, ComboBox comboBox)
        {
            // For the averaging time a value of 10 yields "10", which is selected only if an
            // option with exactly that text exists.
            if (item.Register == (ushort)RDE.Register.PV_AVERAGING_TIME)
                return item.Value.ToString(CultureInfo.CurrentCulture);
            // Example: RTD_CONFIG value 1 gives index 0, the first option, while any other choice
            // item with value 2 gives index 2. The value is cast to int, so any fraction is
            // dropped.
            int index = (int)item.Value - (item.Register == (ushort)RDE.Register.RTD_CONFIG ? 1 : 0);
            // An out-of-range index yields "", which IndexOf does not find, so SelectedIndex
            // becomes -1 and the drop-down shows nothing.
            return index >= 0 && index < comboBox.Items.Count ? (string)comboBox.Items[index] : "";
        }

        private void ReadOperationTable()
        {
            _rde.readOperationTable();
            foreach (RDE_OperationItem item in _rde.GetOperationValueList())
            {
                // The indexer throws KeyNotFoundException if the table lists a name that had no
                // editor at construction.
                Control editor = _operationEditors[item.Name];
                var comboBox = editor as ComboBox;
                if (comboBox != null)
                    comboBox.SelectedIndex = comboBox.Items.IndexOf(OptionText(item, comboBox));
                else
                    editor.Text = item.Value.ToString(CultureInfo.CurrentCulture);
                // The text as read becomes the baseline WriteOperationTable compares against; for
                // a drop-down it is the selected option, or empty when none matched.
                editor.Tag = editor.Text;
            }
            _operationStatus.Text = "Read at " + DateTime.Now.ToLongTimeString();
        }

        /// <summary>Writes the values the user changed, then reads the table back to check them.</summary>
        private void WriteOperationTable()
        {
            var written = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Control> editor in _operationEditors)
            {
                string text = editor.Value.Text.Trim();
                // Blank and unchanged editors are skipped, so a drop-down whose value matched no
                // option, and so reads as blank, is never written.
                if (text == "" || text == (string)editor.Value.Tag)
                    continue;
                // Each value goes to the unit as the text shown; a failure here stops the loop,
                // leaving earlier items written and skipping the read-back.
                _rde.writeOperationTableValue(editor.Key, text);
                written[editor.Key] = text;
            }
            ReadOperationTable();
            // The check compares text, so a value counts as confirmed only if the read-back
            // formats to the very same string; when several differ, only one of them is named in
            // the status.
            foreach (KeyValuePair<string, string> value in written)
                if (_operationEditors[value.Key].Text != value.Value)
                    _operationStatus.Text = value.Key + " did not read back as written";
        }

        /// <summary>
        /// Reads the calibration table and the unit's calibration lock; the values can be edited and
        /// written only while the lock is off. Items with no legacy register are left out.
        /// </summary>
        private void ReadCalibrationTable()
        {
            _rde.readCalibrationTable();
            _calibrationGrid.Rows.Clear();
            foreach (KeyValuePair<string, RDE_CalibrationItem> item in _rde.getCalibrationTable())
            {
                if (item.Value.Register == null)
                    continue;
                // "R" formats the double so that it parses back to the same value, which keeps
                // untouched cells equal to their Tag.
                string value = item.Value.Value.ToString("R", CultureInfo.CurrentCulture);
                int row = _calibrationGrid.Rows.Add(item.Value.DataName, item.Value.Units, value);
                // The row Tag holds the calibration key used for the write; the cell Tag holds the
                // text as read.
                _calibrationGrid.Rows[row].Tag = item.Key;
                _calibrationGrid.Rows[row].Cells["Value"].Tag = value;
            }
            ShowCalibrationLock();
        }

        private void ShowCalibrationLock()
        {
            // Asks the unit every time, so a lock set or cleared at the unit shows on the next
            // read.
            _rde.GetCalibrationLock();
            bool locked = _rde.isCalibrationLocked;
            _calibrationGrid.ReadOnly = locked;
            _calibrationWrite.Enabled = !locked;
            _calibrationLock.Text = locked ? "Calibration locked on the unit: values are read-only" : "Calibration unlocked";
        }

        private void WriteCalibrationTable()
        {
            // Commits a cell that is still being edited so its text is included.
            _calibrationGrid.EndEdit();
            // The lock is checked on the unit again just before writing; if it is now on, the grid
            // turns read-only and nothing is written.
            ShowCalibrationLock();
            if (_rde.isCalibrationLocked)
                return;
            var values = new Dictionary<string, double>();
            foreach (DataGridViewRow row in _calibrationGrid.Rows)
            {
                DataGridViewCell cell = row.Cells["Value"];
                // Convert.ToString turns an empty cell (null) into "", which then fails to parse
                // unless the Tag is also empty.
                string text = Convert.ToString(cell.Value).Trim();
                double value;
                row.ErrorText = "";
                if (text == (string)cell.Tag)
                    continue;
                // All rows are checked before any write: the first value that is not a number
                // marks its row and returns with nothing sent.
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                {
                    row.ErrorText = "Enter a number";
                    return;
                }
                values[(string)row.Tag] = value;
            }
            foreach (KeyValuePair<string, double> value in values)
                _rde.writeCalibrationTableValue(value.Key, value.Value);
            // Reading back refreshes every cell and its Tag from the unit, so the grid shows what
            // was stored.
            ReadCalibrationTable();
        }
    }
}
