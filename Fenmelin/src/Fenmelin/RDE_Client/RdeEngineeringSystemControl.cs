/*
 * Builds the system-level tab set of the engineering view and then trims it to the connected
 * hardware and the user's access. The constructor adds each page in order and keeps the pages that
 * may be hidden in fields. The Show methods and UpdateUIBasedOnAccess then remove those pages, so
 * they must run after construction and can't restore a page once it is removed. The
 * engineering-access flag reaches the settings-type controls as their isInternal argument, while
 * users without that access lose the Event Log page entirely.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    public class RdeEngineeringSystemControl : TabControl
    {
        TabPage _washerProgramTabPage;
        TabPage _washerDiagnosticsPage;
        TabPage _washerSettingsTabPage;
        /// <summary>
        /// Kept after construction because ShowWasherSettings reconfigures it even when the washer
        /// pages are removed.
        /// </summary>
        RdeWasherDiagnosticsControl _diagnosticsControl;
        TabPage _dataLoggingTabPage;
        TabPage _chargeControllerTabPage;
        TabPage _acPowerTabPage;
        TabPage _errorLogTabPage;

        public void ShowWasherSettings(bool hasWasher, bool hasRtdHeater, bool has12Volts)
        {
            // Without a washer, the program page and the heater settings page are removed, but the
            // Diagnostics page stays and is reconfigured below.
            if (!hasWasher)
            {
                TabPages.Remove(_washerProgramTabPage);
                TabPages.Remove(_washerSettingsTabPage);
            }

            // Runs on every call, so the diagnostics control receives all three hardware flags
            // whether or not a washer is present. It depends on BuildWasherDiagnostics having run
            // in the constructor, because the field is null before that.
            _diagnosticsControl.Configure(hasWasher, hasRtdHeater, has12Volts);
        }

        public void ShowDataloggingSettings(bool hasDatalogger)
        {
            // The page is removed only when the datalogger is absent; with a datalogger present
            // the call changes nothing.
            if (!hasDatalogger && _dataLoggingTabPage != null)
            {
                TabPages.Remove(_dataLoggingTabPage);
            }
        }

        public void ShowACPowerSettings(bool hasACPower)
        {
            if (!hasACPower && _acPowerTabPage != null)
            {
                TabPages.Remove(_acPowerTabPage);
            }
        }

        public void ShowChargeControllerSettings(bool hasChargeController)
        {
            if (!hasChargeController && _chargeControllerTabPage != null)
            {
                // The Battery page is stored in this field, so a device without a charge
                // controller loses its battery page.
                TabPages.Remove(_chargeControllerTabPage);
            }
        }

        public void UpdateUIBasedOnAccess(RdeApplicationConfiguration appConfig)
        {
            if (!appConfig.EngineeringAccess)
            {
                // Only the Event Log page is dropped here. Other pages stay visible and get the
                // same flag as isInternal at construction instead.
                TabPages.Remove(_errorLogTabPage);
            }
        }

        public RdeEngineeringSystemControl(Rde300Client client, RdeApplicationConfiguration appConfig, Rde300Engineering form)
        {
            // Page order follows these calls. Only the device information control is given the
            // owning engineering form.
            BuildDeviceInformationTab(client, appConfig, form);
            // appConfig.EngineeringAccess is passed as isInternal to the settings, network,
            // datalogger, battery and import/export builders.
            BuildSettingsTab(client, appConfig.EngineeringAccess);
            BuildSystemClocksTab(client);
            BuildNetworkSettingsTab(client, appConfig.EngineeringAccess);
            BuildWasherProgramTab(client, appConfig);
            BuildWasherSettingsTab(client, appConfig);
            BuildWasherDiagnostics(client, appConfig);
            BuildDataloggerTab(client, appConfig.EngineeringAccess);
            BuildBatteryTab(client, appConfig.EngineeringAccess);
            BuildACPowerTab(client, appConfig.EngineeringAccess);
            BuildErrorsTab(client);
            BuildImportExportTab(client, appConfig.EngineeringAccess);
        }

        private void BuildImportExportTab(Rde300Client client, bool isInternal)
        {
            TabPage tab = new TabPage("Settings Import/Export");
            TabPages.Add(tab);
            RdeSettingsImportExport importExport = new RdeSettingsImportExport(client, isInternal);
            importExport.Dock = DockStyle.Fill;
            tab.Controls.Add(importExport);
        }

        private void BuildSettingsTab(Rde300Client client, bool isInternal)
        {
            TabPage tab = new TabPage("RDE Settings");
            TabPages.Add(tab);
            RdeSettingsControl settings = new RdeSettingsControl(client, isInternal);
            settings.Dock = DockStyle.Fill;
            tab.Controls.Add(settings);
        }

        private void BuildWasherSettingsTab(Rde300Client client, RdeApplicationConfiguration appConfig)
        {
            // Titled Heater Settings but stored as the washer settings page, so ShowWasherSettings
            // removes it together with the washer program page.
            _washerSettingsTabPage = new TabPage("Heater Settings");
            TabPages.Add(_washerSettingsTabPage);
            RdeWasherSettingsControl wash = new RdeWasherSettingsControl(client, appConfig);
            wash.Dock = DockStyle.Fill;
            _washerSettingsTabPage.Controls.Add(wash);
        }

        private void BuildWasherDiagnostics(Rde300Client client, RdeApplicationConfiguration appConfig)
        {
            // Added whatever hardware is present, because no method here removes the Diagnostics
            // page.
            _washerDiagnosticsPage = new TabPage("Diagnostics");
            TabPages.Add(_washerDiagnosticsPage);
            _diagnosticsControl = new RdeWasherDiagnosticsControl(client, appConfig);
            _diagnosticsControl.Dock = DockStyle.Fill;
            _washerDiagnosticsPage.Controls.Add(_diagnosticsControl);
        }

        private void BuildDeviceInformationTab(Rde300Client client, RdeApplicationConfiguration appConfig, Rde300Engineering form)
        {
            TabPage tab = new TabPage("Device Information");
            TabPages.Add(tab);
            DeviceInfoControl devInfo = new DeviceInfoControl(client, appConfig, form);
            devInfo.Dock = DockStyle.Fill;
            tab.Controls.Add(devInfo);
        }

        private void BuildNetworkSettingsTab(Rde300Client client, bool isInternal)
        {
            TabPage tab = new TabPage("Network Settings");
            TabPages.Add(tab);
            RdeNetworkSettingsControl networkSettings = new RdeNetworkSettingsControl(client, isInternal);
            networkSettings.Dock = DockStyle.Fill;
            tab.Controls.Add(networkSettings);
        }

        private void BuildSystemClocksTab(Rde300Client client)
        {
            TabPage tab = new TabPage("System Clock");
            TabPages.Add(tab);
            RdeRealTimeClockControl realTimeClocks = new RdeRealTimeClockControl(client);
            realTimeClocks.Dock = DockStyle.Fill;
            tab.Controls.Add(realTimeClocks);
        }

        private void BuildWasherProgramTab(Rde300Client client, RdeApplicationConfiguration appConfig)
        {
            _washerProgramTabPage = new TabPage("Washer Program");
            TabPages.Add(_washerProgramTabPage);
            RdeWasherProgramControl washerProgram = new RdeWasherProgramControl(client, appConfig);
            washerProgram.Dock = DockStyle.Fill;
            _washerProgramTabPage.Controls.Add(washerProgram);
        }

        private void BuildErrorsTab(Rde300Client client)
        {
            // Stored in _errorLogTabPage, which UpdateUIBasedOnAccess removes for users without
            // engineering access.
            _errorLogTabPage = new TabPage("Event Log");
            TabPages.Add(_errorLogTabPage);
            RdeEventControl eventControl = new RdeEventControl(client);
            eventControl.Dock = DockStyle.Fill;
            _errorLogTabPage.Controls.Add(eventControl);
        }

        private void BuildBatteryTab(Rde300Client client, bool isInternal)
        {
            // Titled Battery but held as the charge controller page, which
            // ShowChargeControllerSettings removes.
            _chargeControllerTabPage = new TabPage("Battery");
            TabPages.Add(_chargeControllerTabPage);
            RdeBatteryControl battery = new RdeBatteryControl(client, isInternal);
            battery.Dock = DockStyle.Fill;
            _chargeControllerTabPage.Controls.Add(battery);
        }

        private void BuildDataloggerTab(Rde300Client client, bool isInternal)
        {
            // Held so ShowDataloggingSettings can remove it when the device has no datalogger.
            _dataLoggingTabPage = new TabPage("Data Logging");
            TabPages.Add(_dataLoggingTabPage);
            RdeDataloggingControl datalog = new RdeDataloggingControl(client, isInternal);
            datalog.Dock = DockStyle.Fill;
            _dataLoggingTabPage.Controls.Add(datalog);
        }

        private void BuildACPowerTab(Rde300Client client, bool isInternal)
        {
        }
    }
}
