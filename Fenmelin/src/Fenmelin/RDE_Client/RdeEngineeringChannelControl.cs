/*
 * Builds the per-channel tab set of the engineering view, where each page hosts one device control
 * that receives the shared client and the channel number. The constructor adds all pages in a
 * fixed order. Pages that may later be hidden are kept in fields, so ConfigureForIvSweep and
 * updateForAccessControl must be called after construction. Those two methods only remove pages
 * and never add them back, so a removed page stays gone for the life of this control.
 */
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    internal class RdeEngineeringChannelControl : TabControl
    {
        /// <summary>
        /// Kept so ConfigureForIvSweep can remove the IV Curve page after the constructor has added
        /// it.
        /// </summary>
        TabPage _ivTabPage;
        /// <summary>
        /// Held together with _internalReadings so that updateForAccessControl can take out both
        /// engineering-only pages.
        /// </summary>
        TabPage _chanCal;
        TabPage _internalReadings;
        /// <summary>
        /// Assigned only when the control is built for channel 2, and null for every other channel.
        /// </summary>
        TabPage _soilingTabPage;
        TabPage _soilingHistoryTabPage;

        public void ConfigureForIvSweep(bool hasIvSweep)
        {
            // With a sweep nothing happens, because the constructor already added the page.
            if (!hasIvSweep)
            {
                TabPages.Remove(_ivTabPage);
            }
        }

        public void updateForAccessControl(RdeApplicationConfiguration appConfig)
        {
            if (!appConfig.EngineeringAccess)
            {
                // Hide the channel calibration pages when not in engineering mode.
                TabPages.Remove(_chanCal);
                TabPages.Remove(_internalReadings);
            }
        }

        public RdeEngineeringChannelControl(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
        {    
            // Page order follows the call order: Output Data, IV Curve, Internal Readings, Channel
            // Calibration, Channel Configuration, the two soiling pages on channel 2 only, then PV
            // Device Calibration. The fields that the removal methods use are assigned here.
            BuildOutputDataTabPage(client, channel);
            BuildIvTabPage(client, channel);
            BuildInternalReadingsTabPage(client, channel);
            BuildChannelCalibrationTabPage(client, appConfig, channel);
            BuildChannelConfigurationTabPage(client, appConfig, channel);
            BuildSoilingAnalysisTab(client, appConfig, channel);
            BuildPvDeviceCalibrationTabPage(client, appConfig, channel);
        }

        private void BuildPvDeviceCalibrationTabPage(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
        {
            TabPage tab = new TabPage("PV Device Calibration");
            TabPages.Add(tab);
            // Unlike the output, IV and internal-readings controls, this control also receives the
            // application configuration.
            PvDeviceCalibrationControl pdc = new PvDeviceCalibrationControl(client, appConfig, channel);
            pdc.Dock = DockStyle.Fill;
            tab.Controls.Add(pdc);
        }

        private void BuildChannelCalibrationTabPage(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
        {
            _chanCal = new TabPage("Channel Calibration");
            TabPages.Add(_chanCal);
            // Setup the channel calibration control:
            ChannelCalibrationControl calControl = new ChannelCalibrationControl(client, appConfig, channel);
            // The panel fills the page and the calibration control fills the panel, so the control
            // resizes with the tab.
            Panel tabPanel = new Panel();
            tabPanel.Dock = DockStyle.Fill;
            tabPanel.Controls.Add(calControl);
            calControl.Dock = DockStyle.Fill;
            _chanCal.Controls.Add(tabPanel);
        }

        private void BuildOutputDataTabPage(Rde300Client client, int channel)
        {
            TabPage tab = new TabPage("Output Data");
            TabPages.Add(tab);
            OutputDataControl dataControl = new OutputDataControl(client, channel);
            dataControl.Dock = DockStyle.Fill;
            tab.Controls.Add(dataControl);
        }

        private void BuildIvTabPage(Rde300Client client, int channel)
        {
            _ivTabPage = new TabPage("IV Curve");
            TabPages.Add(_ivTabPage);
            IvSweepControl ivControl = new IvSweepControl(client, channel);
            Panel tabPanel = new Panel();
            tabPanel.Dock = DockStyle.Fill;
            tabPanel.Controls.Add(ivControl);
            ivControl.Dock = DockStyle.Fill;
            _ivTabPage.Controls.Add(tabPanel);
        }

        private void BuildChannelConfigurationTabPage(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
        {
            TabPage tab = new TabPage("Channel Configuration");
            TabPages.Add(tab);
            RdeChannelConfiguration channelConfigurationControl = new RdeChannelConfiguration(client, appConfig, channel);
            Panel tabPanel = new Panel();
            tabPanel.Dock = DockStyle.Fill;
            tabPanel.Controls.Add(channelConfigurationControl);
            channelConfigurationControl.Dock = DockStyle.Fill;
            tab.Controls.Add(tabPanel);
        }

        private void BuildInternalReadingsTabPage(Rde300Client client, int channel)
        {
            _internalReadings = new TabPage("Internal Readings");
            TabPages.Add(_internalReadings);
            InternalReadingsControl cic = new InternalReadingsControl(client, channel);
            cic.Dock = DockStyle.Fill;
            _internalReadings.Controls.Add(cic);
        }

        private void BuildSoilingAnalysisTab(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
        {
            // Only channel 2 gets the soiling pages. For any other channel number this method adds
            // nothing and leaves both soiling fields null.
            if (channel == 2) 
            {
                // Setup the soiling parameters screen:
                _soilingTabPage = new TabPage("Soiling Analysis Settings");
                TabPages.Add(_soilingTabPage);
                // Unlike the history plot below, the settings control is not given the channel
                // number.
                RdeSoilingAnalysis settingsControl = new RdeSoilingAnalysis(client, appConfig);
                settingsControl.Dock = DockStyle.Fill;
                _soilingTabPage.Controls.Add(settingsControl);

                // Setup the soiling history plot:
                _soilingHistoryTabPage = new TabPage("Soiling History");
                TabPages.Add(_soilingHistoryTabPage);
                RdeSoilingHistory plot = new RdeSoilingHistory(client, appConfig, channel);
                Panel tabPanel = new Panel();
                tabPanel.Dock = DockStyle.Fill;
                tabPanel.Controls.Add(plot);
                plot.Dock = DockStyle.Fill;
                _soilingHistoryTabPage.Controls.Add(tabPanel);
            }
        }
    }
}
