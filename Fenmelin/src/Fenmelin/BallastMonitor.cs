using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Hardware;

namespace Fenmelin
{
    /// <summary>
    /// Shows each ballast's on, enabled, error and power state in the lamp grid, refreshed every
    /// second from the ballasts the PLC update loop polls, so the window itself does not talk to
    /// the PLC.
    /// </summary>
    public class BallastMonitor : BallastGridForm
    {
        private Timer refreshTimer;

        public BallastMonitor(Chamber chamber)
            : base(chamber, "Ballast Monitor", 70, 60)
        {
            grid.ReadOnly = true;
            AddButton("Close", (sender, e) => Close());
            refreshTimer = new Timer { Interval = 1000 };
            refreshTimer.Tick += (sender, e) => showStates();
            Load += (sender, e) => { showStates(); refreshTimer.Start(); };
            FormClosed += (sender, e) => refreshTimer.Dispose();
        }

        private void showStates()
        {
            foreach (Ballast b in ballasts)
            {
                if (b.PlcMemoryOffset >= rows * columns)
                {
                    continue;
                }
                DataGridViewCell cell = Cell(b.PlcMemoryOffset);
                cell.Value = string.Format("{0}\n{1}{2}\nError {3}\nPower {4}", b.Name, b.On ? "On" : "Off", b.Enabled ? "" : ", disabled", b.Error, b.Power);
                cell.Style.BackColor = b.HasError ? Color.LightCoral : !b.Enabled ? Color.LightGray : b.On ? Color.LightGreen : Color.White;
            }
        }
    }
}
