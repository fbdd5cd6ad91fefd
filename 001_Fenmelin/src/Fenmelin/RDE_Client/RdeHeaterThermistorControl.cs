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
    /// A list of global registers edited as numbers in a titled group box, one labelled field per
    /// register; the washer settings page uses it for the tank thermistor lookup table (seven
    /// float points from -30 °C to 30 °C). The control is placed by the designer code of
    /// RdeWasherSettingsControl and does nothing until Initialize gives it the client, the title,
    /// the number of fields and their registers; each field is labelled with its register's name
    /// from Rde300Registers. RefreshValues and UpdateValues talk to the device directly and let
    /// communication errors propagate, because the washer settings page runs them inside its own
    /// HandleRdeAction and Engineering-mode bracket. UpdateValues writes only the fields that
    /// were changed, each as the type its register is declared with, reads them back and reports
    /// a value the device did not take in a message box. Without engineering access the fields
    /// are read-only.
    /// </summary>
    public class RdeHeaterThermistorControl : Rde300Control
    {
        /// <summary>One register field: its register, its editor and the value last read.</summary>
        private class Field
        {
            public RegisterAddress Address;
            public string Name;
            public Type Type;
            public NumericUpDown Numeric;
            /// <summary>The register value shown after the last read; null while unread.</summary>
            public decimal? Shown;

            /// <summary>
            /// A box that only re-parsed its own display (the read value rounded to the shown
            /// decimals) does not count as changed.
            /// </summary>
            public bool IsChanged
            {
                get { return Shown.HasValue && Numeric.Value != Shown.Value && Numeric.Value != Math.Round(Shown.Value, Numeric.DecimalPlaces); }
            }
        }

        private static readonly Rde300Registers RegisterTable = new Rde300Registers();

        private readonly List<Field> _fields = new List<Field>();
        private readonly GroupBox _group;

        public RdeHeaterThermistorControl()
        {
            _group = new GroupBox { Dock = DockStyle.Fill, Text = "Thermistor" };
            Controls.Add(_group);
            Name = "RdeHeaterThermistorControl";
            Size = new Size(236, 251);
        }

        /// <summary>
        /// Gives the control its client and builds one field for each of the first count
        /// registers. It may be called again, which rebuilds the fields. Nothing is read here.
        /// </summary>
        public void Initialize(Rde300Client client, RdeApplicationConfiguration appConfig, string title, int count, params RegisterAddress[] registers)
        {
            SetRde300Client(client);
            _group.Text = title;
            _group.Controls.Clear();
            _fields.Clear();

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (RegisterAddress address in (registers ?? new RegisterAddress[0]).Take(Math.Max(0, count)))
            {
                RdeRegister register = RegisterTable.RegisterMap[0][address];
                var field = new Field { Address = address, Name = register.Name, Type = register.Type };
                field.Numeric = new NumericUpDown { Dock = DockStyle.Fill };
                Utils.SetRange(field.Numeric, field.Type);
                field.Numeric.Enabled = appConfig == null || appConfig.EngineeringAccess;
                field.Numeric.ValueChanged += (s, e) => field.Numeric.BackColor = field.IsChanged ? Color.LightYellow : SystemColors.Window;

                int row = table.RowCount++;
                table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                table.Controls.Add(new Label { Text = register.Name + ":", AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(3, 6, 0, 3) }, 0, row);
                table.Controls.Add(field.Numeric, 1, row);
                _fields.Add(field);
            }
            // An empty last row takes the spare height, so the field rows keep their own height.
            table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _group.Controls.Add(table);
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
                double number = double.NaN;
                if (values.TryGetValue(field.Address, out value) && value != null)
                    number = Convert.ToDouble(value);
                if (double.IsNaN(number) || double.IsInfinity(number))
                {
                    missing.Add(field.Name);
                    continue;
                }
                double shown = Math.Max((double)field.Numeric.Minimum, Math.Min((double)field.Numeric.Maximum, number));
                field.Numeric.Value = (decimal)shown;
                field.Shown = field.Numeric.Value;
                field.Numeric.BackColor = SystemColors.Window;
            }
            if (missing.Count > 0)
                throw new Exception(_group.Text + ": failed to read " + string.Join(", ", missing) + " from RDE");
        }

        /// <summary>
        /// Writes the changed fields to the device and reads them back. The caller is expected to
        /// have put the device in Engineering mode.
        /// </summary>
        public void UpdateValues()
        {
            if (ft == null)
                return;
            // Integer registers take the edited value rounded, as the conversion below does.
            var writes = _fields.Where(f => f.IsChanged).ToDictionary(f => f, f => f.Type == typeof(float) ? f.Numeric.Value : Math.Round(f.Numeric.Value));
            if (writes.Count == 0)
                return;
            var typed = writes.ToDictionary(w => w.Key, w => Utils.ToRegisterValue(w.Key.Type, w.Value));
            foreach (var pair in typed)
                ft.WriteRegister(0, pair.Key.Address, pair.Value);

            RefreshValues();
            var failed = writes.Where(w => !w.Key.Shown.HasValue
                    || (w.Key.Type == typeof(float) ? (float)w.Key.Shown.Value != (float)w.Value : w.Key.Shown.Value != w.Value))
                .Select(w => w.Key.Name).ToList();
            if (failed.Count > 0)
                MessageBox.Show(this, _group.Text + ": the device did not take " + string.Join(", ", failed) + ".",
                    "Heater Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
