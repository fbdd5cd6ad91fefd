using System;
using System.Drawing;
using System.Windows.Forms;
using SolreNix.SystemB;

namespace Fenmelin.UI
{
    /// <summary>
    /// Engineering window of an IV tester: a tab per output channel, each an IvChannelEngineering
    /// whose commands go through Execute, and the tester-wide windows for tuning, MAC address and
    /// channel metadata.
    /// </summary>
    public class Iv300Engineering : Form
    {
        public const int ChannelCount = 6;
        private readonly BlockingCommandInterpreter _bci;
        private readonly TabControl _channels = new TabControl { Dock = DockStyle.Fill };

        public Iv300Engineering(BlockingCommandInterpreter bci)
        {
            _bci = bci;
            Text = bci == null ? "IV Engineering (no IV system)" : "IV Engineering";

            for (int channel = 1; channel <= ChannelCount; channel++)
            {
                var page = new TabPage("Channel " + channel) { AutoScroll = true };
                page.Controls.Add(new IvChannelEngineering(this, channel) { Dock = DockStyle.Fill });
                _channels.TabPages.Add(page);
            }

            var tools = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Enabled = bci != null };
            tools.Controls.Add(Tool("System Tuning", () => new IvSystemTweaks(_bci)));
            tools.Controls.Add(Tool("MAC Address", () => new MacAddressForm(_bci)));
            tools.Controls.Add(Tool("Channel Metadata", () => new OutputChannelMetadataForm(_bci, _channels.SelectedIndex)));

            Controls.Add(_channels);
            Controls.Add(tools);
            ClientSize = new Size(800, 700);
        }

        private Button Tool(string text, Func<Form> open)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => open().Show(this);
            return button;
        }

        /// <summary>The tester's answer, or null when no tester is connected.</summary>
        public CommandResponse Execute(UdpCommand command)
        {
            return _bci == null ? null : _bci.Execute(command);
        }
    }
}
