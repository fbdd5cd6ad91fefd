using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// The engineering window of one RDE: a tab with the system pages and a tab per measuring
    /// channel. Which pages stay is settled by the device's part number, once DeviceInfoControl has
    /// read it, and by the engineering access of the user.
    /// </summary>
    public class Rde300Engineering : Form
    {
        public const int MaximumChannels = 2;

        /// <summary>While false, the user cannot leave the current tab (a control is mid-operation).</summary>
        public bool allowTabChange = true;

        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly Dictionary<int, TabPage> _channelPages = new Dictionary<int, TabPage>();
        private readonly Dictionary<int, RdeEngineeringChannelControl> _channels = new Dictionary<int, RdeEngineeringChannelControl>();
        private RdeEngineeringSystemControl _system;
        private Rde300Client _client;
        private string _partNumber;
        private bool _built;

        /// <summary>The window for the RDE the user picks in the connection dialog.</summary>
        public Rde300Engineering()
        {
            var connection = new RdeConnection(true);
            if (connection.ShowDialog() == DialogResult.OK)
                Build(connection.Client, connection.Configuration);
            else
                Load += (s, e) => Close();
        }

        /// <summary>The window for the RDE at the address, without engineering access.</summary>
        public Rde300Engineering(string ipAddress)
        {
            var client = new Rde300Client();
            if (RdeUiHandler.Handle(() => client.Connect(ipAddress), client, null))
                Build(client, new RdeApplicationConfiguration(false, RdeConnection.PingTimeoutSeconds));
            else
                Load += (s, e) => Close();
        }

        public Rde300Engineering(Rde300Client client, RdeApplicationConfiguration appConfig)
        {
            Build(client, appConfig);
        }

        private void Build(Rde300Client client, RdeApplicationConfiguration appConfig)
        {
            _client = client;
            Text = "RDE Engineering - " + client.GetIpAddress() + (appConfig.EngineeringAccess ? " (engineering access)" : "");
            ClientSize = new Size(900, 680);
            _tabs.Selecting += (s, e) => e.Cancel = !allowTabChange;

            var systemPage = new TabPage("System");
            _system = new RdeEngineeringSystemControl(client, appConfig, this) { Dock = DockStyle.Fill };
            _system.UpdateUIBasedOnAccess(appConfig);
            systemPage.Controls.Add(_system);
            _tabs.TabPages.Add(systemPage);

            for (int channel = 1; channel <= MaximumChannels; channel++)
            {
                var page = new TabPage("Channel " + channel);
                var control = new RdeEngineeringChannelControl(client, appConfig, channel) { Dock = DockStyle.Fill };
                control.updateForAccessControl(appConfig);
                page.Controls.Add(control);
                _tabs.TabPages.Add(page);
                _channelPages[channel] = page;
                _channels[channel] = control;
            }
            Controls.Add(_tabs);
            FormClosed += (s, e) => _client.Disconnect();
            _built = true;
            if (_partNumber != null) UpdateUiForPartType(_partNumber);
        }

        /// <summary>
        /// Keeps the pages the part (its first 9 characters) has: washer, data logging, AC power,
        /// charge controller, the number of channels and whether each can sweep an IV curve. A part
        /// number read while the pages are still being built is applied once they are.
        /// </summary>
        public void UpdateUiForPartType(string partNumber)
        {
            _partNumber = partNumber;
            if (!_built) return;
            _system.ShowWasherSettings(Rde300PartTypes.HasWasher(partNumber), Rde300PartTypes.HasRtdHeater(partNumber), Rde300PartTypes.Has12Volts(partNumber));
            _system.ShowDataloggingSettings(Rde300PartTypes.HasDatalogging(partNumber));
            _system.ShowACPowerSettings(Rde300PartTypes.HasACPower(partNumber));
            _system.ShowChargeControllerSettings(Rde300PartTypes.HasChargeController(partNumber));
            for (int channel = 1; channel <= MaximumChannels; channel++)
            {
                if (channel > Rde300PartTypes.NumberOfChannels(partNumber))
                    _tabs.TabPages.Remove(_channelPages[channel]);
                else
                    _channels[channel].ConfigureForIvSweep(Rde300PartTypes.GetIvCapabilites(partNumber, channel).HasIvSweep);
            }
        }
    }
}
