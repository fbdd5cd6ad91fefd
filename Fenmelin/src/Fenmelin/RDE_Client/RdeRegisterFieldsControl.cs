using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Modbus;
using static Fenmelin.Modbus.Rde300Registers;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// The part the washer settings page's heater and thermistor groups share: a titled group box
    /// of register fields, each a drop-down list of choices or a numeric box. RefreshValues and
    /// UpdateValues talk to the device directly and let communication errors propagate, because
    /// the washer settings page runs them inside its own HandleRdeAction and Engineering-mode
    /// bracket. UpdateValues writes only the fields that were changed, each as the type its
    /// register is declared with, reads them back and reports a value the device did not take in
    /// a message box. Without engineering access the fields are read-only.
    /// </summary>
    public class RdeRegisterFieldsControl : Rde300Control
    {
        /// <summary>One entry of the mode list: the register value and its text.</summary>
        protected class Choice
        {
            public ushort Value;
            public string Text;
            public bool Unknown;
            public override string ToString() { return Text; }
        }

        /// <summary>One register field: where it lives, how it is edited and what was read.</summary>
        protected class Field
        {
            public RegisterAddress Address;
            public string Name;
            public Type Type;
            public ComboBox Combo;
            public NumericUpDown Numeric;
            /// <summary>The register value shown after the last read; null while unread.</summary>
            public decimal? Shown;

            public Control Editor { get { return (Control)Combo ?? Numeric; } }

            public decimal? Edited
            {
                get
                {
                    if (Combo != null)
                        return Combo.SelectedItem == null ? (decimal?)null : ((Choice)Combo.SelectedItem).Value;
                    return Numeric.Value;
                }
            }

            /// <summary>
            /// A numeric box that only re-parsed its own display (the read value rounded to the
            /// shown decimals) does not count as changed.
            /// </summary>
            public bool IsChanged
            {
                get
                {
                    if (!Shown.HasValue || !Edited.HasValue || Edited.Value == Shown.Value)
                        return false;
                    return Numeric == null || Edited.Value != Math.Round(Shown.Value, Numeric.DecimalPlaces);
                }
            }
        }

        protected static readonly Rde300Registers RegisterTable = new Rde300Registers();

        protected readonly List<Field> _fields = new List<Field>();
        protected readonly GroupBox _group = new GroupBox { Dock = DockStyle.Fill };
        protected RdeApplicationConfiguration _appConfig;

        public RdeRegisterFieldsControl()
        {
            Controls.Add(_group);
        }

        /// <summary>
        /// Gives the control its client and starts the fields afresh. Nothing is read here.
        /// </summary>
        protected void Begin(Rde300Client client, RdeApplicationConfiguration appConfig, string title)
        {
            SetRde300Client(client);
            _appConfig = appConfig;
            _group.Text = title;
            _group.Controls.Clear();
            _fields.Clear();
        }
        protected Field AddField(TableLayoutPanel table, int column, int row, string name, RegisterAddress address, Dictionary<ushort, string> choices)
        {
            var field = new Field { Address = address, Name = name, Type = RegisterTable.RegisterMap[0][address].Type };
            if (choices != null)
            {
                field.Combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DropDownWidth = 180 };
                foreach (var choice in choices)
                    field.Combo.Items.Add(new Choice { Value = choice.Key, Text = choice.Value });
                field.Combo.SelectedIndexChanged += (s, e) => MarkChanged(field);
            }
            else
            {
                field.Numeric = new NumericUpDown();
                Utils.SetRange(field.Numeric, field.Type);
                field.Numeric.ValueChanged += (s, e) => MarkChanged(field);
            }
            field.Editor.Dock = DockStyle.Fill;
            field.Editor.Enabled = _appConfig == null || _appConfig.EngineeringAccess;
            table.Controls.Add(new Label { Text = name + ":", AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(3, 6, 0, 3) }, column, row);
            table.Controls.Add(field.Editor, column + 1, row);
            _fields.Add(field);
            return field;
        }

        private static void MarkChanged(Field field)
        {
            field.Editor.BackColor = field.IsChanged ? Color.LightYellow : SystemColors.Window;
        }

        private static void ShowValue(Field field, decimal value)
        {
            if (field.Combo != null)
            {
                field.Combo.Items.Cast<Choice>().Where(c => c.Unknown).ToList().ForEach(c => field.Combo.Items.Remove(c));
                Choice item = field.Combo.Items.Cast<Choice>().FirstOrDefault(c => c.Value == value);
                if (item == null)
                {
                    // A value outside the list is shown as it is, so it is never replaced unasked.
                    item = new Choice { Value = (ushort)value, Text = "Unknown (" + value + ")", Unknown = true };
                    field.Combo.Items.Add(item);
                }
                field.Combo.SelectedItem = item;
                field.Shown = value;
            }
            else
            {
                field.Numeric.Value = Math.Max(field.Numeric.Minimum, Math.Min(field.Numeric.Maximum, value));
                field.Shown = field.Numeric.Value;
            }
            MarkChanged(field);
        }

        /// <summary>
        /// Reads every field from the device. Fields that could not be read are left unread, so
        /// UpdateValues never writes them, and an exception naming them is thrown.
        /// </summary>
        public void RefreshValues()
        {
            if (ft == null || _fields.Count == 0)
                return;
            _fields.ForEach(f => f.Shown = null);
            var values = ft.ReadRegisters(0, _fields.Select(f => f.Address).ToArray());
            var missing = new List<string>();
            foreach (Field field in _fields)
            {
                object value;
                decimal number;
                if (values.TryGetValue(field.Address, out value) && value != null && TryToDecimal(value, out number))
                    ShowValue(field, number);
                else
                    missing.Add(field.Name);
            }
            if (missing.Count > 0)
                throw new Exception(_group.Text + ": failed to read " + string.Join(", ", missing) + " from RDE");
        }

        private static bool TryToDecimal(object value, out decimal number)
        {
            number = 0;
            double d = Convert.ToDouble(value);
            if (double.IsNaN(d) || double.IsInfinity(d) || Math.Abs(d) > 1e15)
                return false;
            number = (decimal)d;
            return true;
        }

        /// <summary>
        /// Writes the changed fields to the device and reads them back. The caller is expected to
        /// have put the device in Engineering mode.
        /// </summary>
        public void UpdateValues()
        {
            if (ft == null || _fields.Count == 0)
                return;
            var changed = _fields.Where(f => f.IsChanged).ToList();
            if (changed.Count == 0)
                return;

            if (!CanWrite())
                return;

            // Integer registers take the edited value rounded, as the conversion below does.
            var writes = changed.ToDictionary(f => f, f => f.Type == typeof(float) ? f.Edited.Value : Math.Round(f.Edited.Value));
            var typed = writes.ToDictionary(w => w.Key, w => Utils.ToRegisterValue(w.Key.Type, w.Value));
            foreach (var pair in typed)
                ft.WriteRegister(0, pair.Key.Address, pair.Value);

            RefreshValues();
            var failed = writes.Where(w => !w.Key.Shown.HasValue || !Same(w.Key.Type, w.Key.Shown.Value, w.Value)).Select(w => w.Key.Name).ToList();
            if (failed.Count > 0)
                MessageBox.Show(this, _group.Text + ": the device did not take " + string.Join(", ", failed) + ".",
                    "Heater Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>Checked before the changed fields are written; false writes nothing.</summary>
        protected virtual bool CanWrite()
        {
            return true;
        }

        private static bool Same(Type type, decimal read, decimal written)
        {
            return type == typeof(float) ? (float)read == (float)written : read == written;
        }
    }
}
