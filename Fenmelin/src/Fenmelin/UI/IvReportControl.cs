using System.Windows.Forms;
using Fenmelin.Database;
using ZedGraph;

namespace Fenmelin.UI
{
    /// <summary>
    ///   The report of one IV channel in the Recipe Explorer: its graph, and the data and analysis
    ///   grids on their own tabs.
    /// </summary>
    public class IvReportControl : UserControl
    {
        public ZedGraphControl Graph = new ZedGraphControl {Dock = DockStyle.Fill};
        public DataWindow dwData = Grid();
        public DataWindow dwAnalysis = Grid();

        public IvReportControl(int channel)
        {
            var tabs = new TabControl {Dock = DockStyle.Fill};
            tabs.TabPages.Add(IvChannelControl.Page("Channel " + channel, Graph));
            tabs.TabPages.Add(IvChannelControl.Page("Data", dwData));
            tabs.TabPages.Add(IvChannelControl.Page("Analysis", dwAnalysis));
            Controls.Add(tabs);
        }

        private static DataWindow Grid()
        {
            return new DataWindow
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false
            };
        }
    }
}
