using System;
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
    /// from Rde300Registers.
    /// </summary>
    public class RdeHeaterThermistorControl : RdeRegisterFieldsControl
    {
        public RdeHeaterThermistorControl()
        {
            _group.Text = "Thermistor";
            Name = "RdeHeaterThermistorControl";
            Size = new Size(236, 251);
        }

        /// <summary>
        /// Gives the control its client and builds one field for each of the first count
        /// registers. It may be called again, which rebuilds the fields. Nothing is read here.
        /// </summary>
        public void Initialize(Rde300Client client, RdeApplicationConfiguration appConfig, string title, int count, params RegisterAddress[] registers)
        {
            Begin(client, appConfig, title);

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (RegisterAddress address in (registers ?? new RegisterAddress[0]).Take(Math.Max(0, count)))
            {
                int row = table.RowCount++;
                table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                AddField(table, 0, row, RegisterTable.RegisterMap[0][address].Name, address, null);
            }
            // An empty last row takes the spare height, so the field rows keep their own height.
            table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _group.Controls.Add(table);
        }
    }
}
