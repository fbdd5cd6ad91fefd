using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;
using static Fenmelin.Modbus.Rde300Registers;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// "Output Data" page of a channel: the latest measurement of the channel, read with
    /// Rde300Client.ReadOutputData and listed as name/value rows (irradiance, Isc, PV temperature,
    /// Pmax). On channels other than 1 the soiling outputs (soiling ratio, Isc index, power index),
    /// which ReadOutputData reads but does not return, are added from one more register read. The
    /// values are read again every time the page becomes visible and when Refresh is pressed; a
    /// failed read clears the values and is reported through HandleRdeAction.
    /// </summary>
    public class OutputDataControl : Rde300Control
    {
        private DataGridView _grid;
        private Button _buttonRefresh;
        private Label _labelStatus;

        public OutputDataControl(Rde300Client client, int channel)
            : base(client, channel)
        {
            BuildUi();
            VisibleChanged += (s, e) => { if (Visible) RefreshValues(); };
        }

        private void BuildUi()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Control
            };
            _grid.Columns.Add("Parameter", "Parameter");
            _grid.Columns.Add("Value", "Value");
            _grid.Columns.Add("Units", "Units");
            _grid.Columns[0].FillWeight = 50;
            _grid.Columns[1].FillWeight = 30;
            _grid.Columns[2].FillWeight = 20;
            _grid.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            _buttonRefresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonRefresh.Click += (s, e) => RefreshValues();
            _labelStatus = new Label { AutoSize = true, Margin = new Padding(10, 15, 3, 3) };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.Add(_buttonRefresh);
            buttons.Controls.Add(_labelStatus);

            Controls.Add(_grid);
            Controls.Add(buttons);
            _grid.BringToFront();
            Name = "OutputDataControl";
            Size = new Size(400, 300);
        }

        /// <summary>
        /// Reads the channel's output data and fills the grid. The grid is cleared first, so a
        /// failed read never leaves values from an earlier read on screen.
        /// </summary>
        public void RefreshValues()
        {
            _grid.Rows.Clear();
            _labelStatus.Text = "";
            bool ok = HandleRdeAction(() =>
            {
                RdeResult result = ft.ReadOutputData(Channel);
                AddRow("Irradiance", result.Irradiance, "W/m²", "0.0");
                AddRow("Short Circuit Current (Isc)", result.Isc, "A", "0.0000");
                AddRow("PV Temperature", result.Temperature, "°C", "0.00");
                AddRow("Maximum Power (Pmax)", result.Pmax, "W", "0.000");

                if (Channel != 1)
                {
                    var soiling = ft.ReadRegisters(Channel, RegisterAddress.SoilingRatio, RegisterAddress.IscIndex, RegisterAddress.PowerIndex);
                    AddRow("Soiling Ratio", Value(soiling, RegisterAddress.SoilingRatio), "", "0.0000");
                    AddRow("Isc Index", Value(soiling, RegisterAddress.IscIndex), "", "0.0000");
                    AddRow("Power Index", Value(soiling, RegisterAddress.PowerIndex), "", "0.0000");
                }
            });
            _labelStatus.Text = ok ? "Read at " + DateTime.Now.ToLongTimeString() : "Read failed";
        }

        private static double? Value(System.Collections.Generic.Dictionary<RegisterAddress, object> values, RegisterAddress address)
        {
            object value;
            if (!values.TryGetValue(address, out value) || value == null)
                throw new Exception("Failed to read " + address + " from RDE");
            return Convert.ToDouble(value);
        }

        private void AddRow(string name, double? value, string units, string format)
        {
            string text = value.HasValue ? value.Value.ToString(format) : "N/A";
            _grid.Rows.Add(name, text, units);
        }
    }
}
