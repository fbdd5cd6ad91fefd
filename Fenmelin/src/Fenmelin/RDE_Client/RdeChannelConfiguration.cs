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
    /// "Channel Configuration" page of a channel: the operation settings of
    /// RDEOperationMode.GetOperationsTable whose register exists on a measuring channel (RTD type,
    /// measurement initiation, PV device and measurement types, hold state, IV sweep and direction,
    /// measurement period, averaging time; the module-wide system mode and output settings are
    /// left to the system pages), one row each. A setting with options gets a drop-down list whose
    /// entries stand for the option's index, except the RTD type, whose values are those of
    /// RDE.RTDMode, and a float register with numeric options such as the averaging time, whose
    /// value is the number itself; any other setting gets a numeric box. Refresh reads every
    /// register of the channel in one ReadRegisters call. Update writes only the settings that
    /// were changed, each converted to the type its register is declared with in Rde300Registers,
    /// with the device switched from Automatic to Engineering mode for the writes, and then reads
    /// the settings back to check them. Without engineering access the page is read-only.
    /// </summary>
    public class RdeChannelConfiguration : Rde300Control
    {
        /// <summary>One entry of a drop-down list: its text and the register value it stands for.</summary>
        private class Choice
        {
            public string Text;
            public double Value;
            public bool Unknown;
            public override string ToString() { return Text; }
        }

        /// <summary>One setting row: the table item, its register type, its editor and what was read.</summary>
        private class Setting
        {
            public RDE_OperationItem Item;
            public Type Type;
            public ComboBox Combo;
            public NumericUpDown Numeric;
            /// <summary>The Choice or decimal shown after the last read; null while unread.</summary>
            public object Shown;

            public Control Editor { get { return (Control)Combo ?? Numeric; } }

            public bool IsChanged
            {
                get
                {
                    if (Shown == null)
                        return false;
                    if (Combo != null)
                        return Combo.SelectedItem != null && !ReferenceEquals(Combo.SelectedItem, Shown);
                    // A box that only re-parsed its own display does not count as changed.
                    return Numeric.Value != (decimal)Shown && Numeric.Value != Math.Round((decimal)Shown, Numeric.DecimalPlaces);
                }
            }

            public double EditedValue
            {
                get { return Combo != null ? ((Choice)Combo.SelectedItem).Value : (double)Numeric.Value; }
            }
        }

        private static readonly Rde300Registers RegisterTable = new Rde300Registers();

        private readonly RdeApplicationConfiguration _appConfig;
        private readonly List<Setting> _settings = new List<Setting>();
        private TableLayoutPanel _table;
        private Button _buttonRefresh;
        private Button _buttonUpdate;
        private Label _labelStatus;
        private bool _loaded;

        public RdeChannelConfiguration(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
            : base(client, channel)
        {
            _appConfig = appConfig;
            BuildUi();
            // Read when first shown, and again on later showings only while nothing is edited.
            VisibleChanged += (s, e) =>
            {
                if (Visible && (!_loaded || !_settings.Any(x => x.IsChanged)))
                {
                    _loaded = true;
                    RefreshValues();
                }
            };
        }

        /// <summary>
        /// The operation items whose register is part of this channel's register map, in table
        /// order. Both values of the ChannelSpecific flag are asked for, so the result does not
        /// depend on how the table sets that flag.
        /// </summary>
        private IEnumerable<RDE_OperationItem> ChannelItems()
        {
            SortedDictionary<RegisterAddress, RdeRegister> map;
            if (!RegisterTable.RegisterMap.TryGetValue(Channel, out map))
                return Enumerable.Empty<RDE_OperationItem>();
            return RDEOperationMode.GetOperationsTable(true).Values
                .Concat(RDEOperationMode.GetOperationsTable(false).Values)
                .Where(i => map.ContainsKey(i.Address))
                .GroupBy(i => i.Address)
                .Select(g => g.First());
        }

        private void BuildUi()
        {
            _table = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2, Padding = new Padding(6) };
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            foreach (RDE_OperationItem item in ChannelItems())
            {
                var setting = new Setting { Item = item, Type = RegisterTable.RegisterMap[Channel][item.Address].Type };
                if (item.Options != null && item.Options.Count > 0)
                {
                    setting.Combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
                    setting.Combo.Items.AddRange(Choices(item, setting.Type).ToArray());
                    setting.Combo.SelectedIndexChanged += (s, e) => MarkChanged(setting);
                }
                else
                {
                    setting.Numeric = new NumericUpDown { Width = 180 };
                    Utils.SetRange(setting.Numeric, setting.Type);
                    setting.Numeric.ValueChanged += (s, e) => MarkChanged(setting);
                }
                setting.Editor.Enabled = _appConfig.EngineeringAccess;
                setting.Editor.Margin = new Padding(3, 3, 3, 3);

                string text = item.Name + (string.IsNullOrEmpty(item.Units) ? "" : " (" + item.Units + ")") + ":";
                var label = new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(3, 6, 3, 3) };
                int row = _table.RowCount++;
                _table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                _table.Controls.Add(label, 0, row);
                _table.Controls.Add(setting.Editor, 1, row);
                _settings.Add(setting);
            }

            // An empty last row takes the spare height, so the setting rows keep their own height.
            _table.RowCount++;
            _table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            _buttonRefresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonRefresh.Click += (s, e) => RefreshValues();
            _buttonUpdate = new Button { Text = "Update", Size = new Size(75, 37), UseVisualStyleBackColor = true, Visible = _appConfig.EngineeringAccess };
            _buttonUpdate.Click += (s, e) => UpdateValues();
            _labelStatus = new Label { AutoSize = true, Margin = new Padding(10, 15, 3, 3) };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.Add(_buttonRefresh);
            buttons.Controls.Add(_buttonUpdate);
            buttons.Controls.Add(_labelStatus);

            Controls.Add(_table);
            Controls.Add(buttons);
            _table.BringToFront();
            Name = "RdeChannelConfiguration";
            Size = new Size(450, 450);
        }

        /// <summary>The drop-down entries of an item and the register value each stands for.</summary>
        private static IEnumerable<Choice> Choices(RDE_OperationItem item, Type type)
        {
            if (item.Address == RegisterAddress.TempSensorConfig && item.Options.Count == 2)
            {
                // The RTD register holds RDE.RTDMode (1 = 3 wire, 2 = 4 wire), not the option index.
                yield return new Choice { Text = item.Options[0], Value = (double)RDE.RTDMode.RTD_3_WIRE };
                yield return new Choice { Text = item.Options[1], Value = (double)RDE.RTDMode.RTD_4_WIRE };
                yield break;
            }
            double unused;
            bool numericOptions = type == typeof(float)
                && item.Options.All(o => double.TryParse(o, NumberStyles.Float, CultureInfo.InvariantCulture, out unused));
            for (int i = 0; i < item.Options.Count; i++)
            {
                double value = numericOptions ? double.Parse(item.Options[i], CultureInfo.InvariantCulture) : i;
                yield return new Choice { Text = item.Options[i], Value = value };
            }
        }

        private void MarkChanged(Setting setting)
        {
            setting.Editor.BackColor = setting.IsChanged ? Color.LightYellow : SystemColors.Window;
        }

        /// <summary>Puts a value read from the device into a setting's editor.</summary>
        private static void ShowValue(Setting setting, double value)
        {
            if (setting.Combo != null)
            {
                foreach (var old in setting.Combo.Items.Cast<Choice>().Where(c => c.Unknown).ToList())
                    setting.Combo.Items.Remove(old);
                Choice choice = setting.Combo.Items.Cast<Choice>().FirstOrDefault(c => c.Value == value);
                if (choice == null)
                {
                    // A value outside the list is shown as it is, so it is never replaced unasked.
                    choice = new Choice { Text = "Unknown (" + value.ToString(CultureInfo.CurrentCulture) + ")", Value = value, Unknown = true };
                    setting.Combo.Items.Add(choice);
                }
                setting.Shown = choice;
                setting.Combo.SelectedItem = choice;
            }
            else
            {
                // Clamped in double first, so a huge float cannot overflow the decimal conversion.
                double shown = Math.Max((double)setting.Numeric.Minimum, Math.Min((double)setting.Numeric.Maximum, value));
                setting.Numeric.Value = (decimal)shown;
                setting.Shown = setting.Numeric.Value;
            }
        }

        /// <summary>
        /// Reads every setting of the channel. Settings that could not be read are left blank and
        /// unread, so Update never writes them, and are reported together.
        /// </summary>
        public void RefreshValues()
        {
            foreach (Setting setting in _settings)
            {
                setting.Shown = null;
                if (setting.Combo != null)
                    setting.Combo.SelectedIndex = -1;
                else
                    setting.Numeric.Text = "";
            }
            _labelStatus.Text = "";
            bool ok = HandleRdeAction(() =>
            {
                var values = ft.ReadRegisters(Channel, _settings.Select(s => s.Item.Address).ToArray());
                var missing = new List<string>();
                foreach (Setting setting in _settings)
                {
                    object value;
                    double number = double.NaN;
                    if (values.TryGetValue(setting.Item.Address, out value) && value != null)
                        number = Convert.ToDouble(value);
                    if (double.IsNaN(number) || double.IsInfinity(number))
                        missing.Add(setting.Item.Name);
                    else
                        ShowValue(setting, number);
                    MarkChanged(setting);
                }
                if (missing.Count > 0)
                    throw new Exception("Failed to read " + string.Join(", ", missing) + " from RDE");
            });
            _labelStatus.Text = ok ? "Read at " + DateTime.Now.ToLongTimeString() : "Read failed";
        }

        /// <summary>
        /// Writes the changed settings in Engineering mode and reads them back to check them.
        /// </summary>
        private void UpdateValues()
        {
            var changed = _settings.Where(s => s.IsChanged).ToList();
            if (changed.Count == 0)
            {
                MessageBox.Show(this, "No settings have been changed.", "Channel Configuration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var writes = new Dictionary<Setting, double>();
            changed.ForEach(s => writes[s] = s.EditedValue);

            bool written = HandleRdeAction(() =>
            {
                // Conversion happens before anything is written, so a value that does not fit its
                // register stops the update without a partial write.
                var typed = writes.ToDictionary(w => w.Key, w => Utils.ToRegisterValue(w.Key.Type, (decimal)w.Value));
                var mode = ft.ReadSystemMode();
                if (mode == RDE.RDEMode.Automatic)
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                try
                {
                    foreach (var pair in typed)
                        ft.WriteRegister(Channel, pair.Key.Item.Address, pair.Value);
                }
                finally
                {
                    if (mode == RDE.RDEMode.Automatic)
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                }
            });
            if (!written)
                return;

            RefreshValues();
            var failed = writes.Where(w => w.Key.Shown == null || !SameValue(w.Key, w.Value)).Select(w => w.Key.Item.Name).ToList();
            if (failed.Count > 0)
                MessageBox.Show(this, "The device did not take these settings:\n" + string.Join("\n", failed), "Channel Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                _labelStatus.Text = writes.Count + " setting(s) written at " + DateTime.Now.ToLongTimeString();
        }

        private static bool SameValue(Setting setting, double written)
        {
            double read = setting.Combo != null ? ((Choice)setting.Shown).Value : (double)(decimal)setting.Shown;
            return setting.Type == typeof(float) ? (float)read == (float)written : Math.Round(read) == Math.Round(written);
        }
    }
}
