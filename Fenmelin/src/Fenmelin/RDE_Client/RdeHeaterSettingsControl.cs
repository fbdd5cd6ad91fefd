using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;
using static Fenmelin.Modbus.Rde300Registers;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Settings of one heater (tank or reference cell) for the washer settings page: a group box
    /// titled as given, with the heater mode as a drop-down list (Automatic, Forced On, Forced Off;
    /// the tank heater mode register uses 1 for Forced On and 2 for Forced Off, the others the
    /// reverse), and numeric boxes for the control mode, the low and high temperature setpoints
    /// and the duty cycle limit. The control is placed by the designer code of
    /// RdeWasherSettingsControl and does nothing until Initialize gives it the client and the five
    /// global registers. A low setpoint above the high one is reported in a message box and
    /// nothing is written.
    /// </summary>
    public class RdeHeaterSettingsControl : RdeRegisterFieldsControl
    {
        private Field _low, _high;

        public RdeHeaterSettingsControl()
        {
            _group.Text = "Heater";
            Name = "RdeHeaterSettingsControl";
            Size = new Size(434, 129);
        }

        /// <summary>
        /// Gives the control its client and registers and builds the fields. It may be called
        /// again, which rebuilds them. Nothing is read from the device here.
        /// </summary>
        public void Initialize(Rde300Client client, RdeApplicationConfiguration appConfig, string title,
            RegisterAddress ctrlMode, RegisterAddress lowSetpoint, RegisterAddress highSetpoint,
            RegisterAddress dutyLimit, RegisterAddress heaterMode)
        {
            Begin(client, appConfig, title);

            var modes = heaterMode == RegisterAddress.TankHeaterMode
                ? new Dictionary<ushort, string> { { 0, "Automatic (Using PCB Temp)" }, { 1, "Forced On" }, { 2, "Forced Off" } }
                : new Dictionary<ushort, string> { { 0, "Automatic" }, { 1, "Forced Off" }, { 2, "Forced On" } };

            // Three rows of fields and an empty last row that takes the spare height.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 4 };
            for (int i = 0; i < 3; i++)
                table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));

            AddField(table, 0, 0, "Heater Mode", heaterMode, modes);
            AddField(table, 0, 1, "Control Mode", ctrlMode, null);
            _low = AddField(table, 2, 0, "Low Setpoint (°C)", lowSetpoint, null);
            _high = AddField(table, 2, 1, "High Setpoint (°C)", highSetpoint, null);
            AddField(table, 2, 2, "Duty Cycle Limit (%)", dutyLimit, null);
            _group.Controls.Add(table);
        }

        protected override bool CanWrite()
        {
            if ((_low.IsChanged || _high.IsChanged) && _low.Shown.HasValue && _high.Shown.HasValue && _low.Edited.Value > _high.Edited.Value)
            {
                MessageBox.Show(this, _group.Text + ": the low setpoint is above the high setpoint, so its settings were not written.",
                    "Heater Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
    }
}
