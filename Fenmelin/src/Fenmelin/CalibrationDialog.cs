using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolreNix.SystemB;

namespace Fenmelin
{
    /// <summary>
    /// The calibrations of an IV tester: one tab per output channel and one for the controller
    /// board, each reading and writing through the same command interpreter.
    /// </summary>
    public class CalibrationDialog : Form
    {
        public CalibrationDialog(List<int> oneBasedChannels, BlockingCommandInterpreter client)
        {
            Text = "IV System Calibration";
            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (int channel in oneBasedChannels)
                tabs.TabPages.Add(new CalibrationTabPage(channel, client));
            tabs.TabPages.Add(new ControllerBoardCalibrationTagPage(client) { Text = "Controller Board" });
            Controls.Add(tabs);

            int width = 0, height = 0;
            foreach (TabPage page in tabs.TabPages)
            {
                foreach (Control c in page.Controls)
                {
                    width = System.Math.Max(width, c.Right);
                    height = System.Math.Max(height, c.Bottom);
                }
            }
            ClientSize = new Size(width + 24, height + 48);
        }
    }
}
