/*
 * Builds the washer heater settings screen: a tank heater panel, a reference cell heater panel
 * and, for engineering users on new enough firmware, a tank thermistor panel. The constructor
 * binds each panel to its device register addresses and decides whether the thermistor panel is
 * active. Refresh reads every active panel from the device, and Update writes them back while the
 * device is in Engineering mode. The _thermistorValid flag, set once in the constructor, tells
 * both buttons whether to include the thermistor panel. Becoming visible triggers the same read as
 * the Refresh button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.RDE_Client
{
    public class RdeWasherSettingsControl : Rde300Control
    {
        /// <summary>
        /// Read for EngineeringAccess on every button press, and passed unchanged to each child
        /// panel.
        /// </summary>
        private RdeApplicationConfiguration _appConfig;
        /// <summary>
        /// Set only in the constructor; true exactly when the thermistor panel was initialized and
        /// shown.
        /// </summary>
        private bool _thermistorValid;
        private IContainer components;
        private Button buttonRefresh;
        private Button buttonUpdate;
        private RdeHeaterSettingsControl rdeHeaterSettingsControlTank;
        private RdeHeaterSettingsControl rdeHeaterSettingsControlRefCell;
        private RdeHeaterThermistorControl rdeHeaterThermistorControl1;
        /// <summary>
        /// Two-way lookup between the register values of a multi-choice setting and their display
        /// text. Indices is built by ToDictionary, so two values with the same text throw.
        /// </summary>
        private class MultiState
        {
            public Dictionary<UInt16, String> Values;
            public Dictionary<String, UInt16> Indices;

            /// <summary>
            /// The values dictionary is stored as given, not copied, and Indices is built from it
            /// once; later changes to Values are not reflected in Indices.
            /// </summary>
            public MultiState(Dictionary<UInt16, String> values)
            {
                Values = values;
                Indices = Values.ToDictionary(s => s.Value, s => s.Key);
            }
        }
        private class TriState : MultiState
        {
            public TriState()
                : base(new Dictionary<UInt16, String>()
                {
                    { 0, "Automatic"},
                    { 1, "Forced Off" },
                    { 2, "Forced On"}
                }) { }
        }
        private class BiState : MultiState
        {
            public BiState()
                : base(new Dictionary<UInt16, String>()
                {
                    { 0, "Off"},
                    { 1, "On"}
                }) { }
        }

        /// <summary>
        /// The order here differs from TriState: for the tank heater, 1 means Forced On and 2 means
        /// Forced Off.
        /// </summary>
        private class TankHeaterState : MultiState
        {
            public TankHeaterState()
                : base(new Dictionary<UInt16, String>()
                {
                    { 0, "Automatic (Using PCB Temp)"},
                    { 1, "Forced On" },
                    { 2, "Forced Off"}
                }) { }
        }

        public RdeWasherSettingsControl(Modbus.Rde300Client client, RdeApplicationConfiguration appConfig)
            : base(client)
        {
            _appConfig = appConfig;
            // Must run before anything below, because it creates the child panels and buttons that
            // the rest of the constructor uses.
            InitializeComponent();

            // Parses the firmware version as dot-separated integers; any part that isn't numeric
            // makes Convert.ToInt32 throw, so the control fails to construct.
            var ver = ft.ReadFirmwareVersion().Split('.').Select(n => Convert.ToInt32(n)).ToArray();
            // The thermistor panel starts hidden and unflagged; only the engineering branch with
            // new enough firmware turns it on, and Refresh and Update check this flag before they
            // touch it.
            _thermistorValid = false;
            rdeHeaterThermistorControl1.Visible = false;
            // Without engineering access the Update button is hidden, so this screen only reads
            // settings.
            if (!_appConfig.EngineeringAccess)
            {
                // The thermistor check is an else branch, so a user without engineering access
                // never gets the thermistor panel, whatever the firmware.
                buttonUpdate.Visible = false;
            }
            else if (ver.Length > 3 && (ver[0] >= 3 && ver[3] >= 3443))
            {
                // Reached only when the version has at least four parts, the first is 3 or more
                // and the fourth is 3443 or more. For example, "3.1.0.3500" passes, while "3.1.0"
                // has only three parts and fails the length check before any index is read. The
                // lookup addresses are passed in name order, from -30C up to 30C.
                rdeHeaterThermistorControl1.Initialize(
                    client,
                    _appConfig,
                    "Tank Thermistor",
                    7,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookupNeg30C,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookupNeg20C,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookupNeg10C,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookup0C,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookup10C,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookup20C,
                    Modbus.Rde300Registers.RegisterAddress.TankThermistorLookup30C);
                _thermistorValid = true;
                rdeHeaterThermistorControl1.Visible = true;
            }
            
            // Both heater panels get their addresses in the same order: control mode, low
            // setpoint, high setpoint, duty cycle limit, then heater mode. A new panel must keep
            // that order.
            rdeHeaterSettingsControlTank.Initialize(
                client,
                _appConfig,
                "Tank Heater",
                Modbus.Rde300Registers.RegisterAddress.WasherHeaterControlMode,
                Modbus.Rde300Registers.RegisterAddress.WasherHeaterLowTemperatureSetpoint,
                Modbus.Rde300Registers.RegisterAddress.WasherHeaterHighTemperatureSetpoint,
                Modbus.Rde300Registers.RegisterAddress.WasherHeaterDutyCycleLimit,
                Modbus.Rde300Registers.RegisterAddress.TankHeaterMode);

            rdeHeaterSettingsControlRefCell.Initialize(
                client,
                _appConfig,
                "Ref Cell Heater",
                Modbus.Rde300Registers.RegisterAddress.RefCellHeaterControlMode,
                Modbus.Rde300Registers.RegisterAddress.RefCellLowTemperatureSetpoint,
                Modbus.Rde300Registers.RegisterAddress.RefCellHeaterHighTemperatureSetpoint,
                Modbus.Rde300Registers.RegisterAddress.RefCellHeaterDutyCycleLimit,
                Modbus.Rde300Registers.RegisterAddress.RefCellHeaterMode);

            rdeHeaterSettingsControlTank.Refresh();

            // Every time the control becomes visible, the values are read again from the device,
            // so the screen never shows readings left over from an earlier visit.
            VisibleChanged += (a, b) => { if (Visible) buttonRefresh_Click(a,b); };
        }
        bool _dirty = true;
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            this.HandleRdeAction(() =>
            {
                // The panels are read one after another, so if the tank read throws, the ref cell
                // and thermistor reads do not run.
                rdeHeaterSettingsControlTank.RefreshValues();
                rdeHeaterSettingsControlRefCell.RefreshValues();

                // The thermistor panel is read only when both engineering access and the
                // constructor's flag allow it; otherwise it was never initialized.
                if (_appConfig.EngineeringAccess && _thermistorValid)
                    rdeHeaterThermistorControl1.RefreshValues();
            });
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            this.HandleRdeAction(() =>
            {
                // Heater settings are written in Engineering mode. If the device was in Automatic
                // it is switched over and then put back afterwards; any other mode is left
                // unchanged.
                var mode = ft.ReadSystemMode();
                // The mode is read once, and this same value decides in the finally block whether
                // to switch back, so a mode change by another party during the writes is not seen.
                if (mode == RDE.RDEMode.Automatic)
                    ft.SetSystemMode(RDE.RDEMode.Engineering);

                try
                {
                    // The writes run in order: tank, then ref cell, then thermistor. If an earlier
                    // write throws, the later ones are skipped, but the finally block still runs.
                    rdeHeaterSettingsControlTank.UpdateValues();
                    rdeHeaterSettingsControlRefCell.UpdateValues();
                    if (_appConfig.EngineeringAccess && _thermistorValid)
                        rdeHeaterThermistorControl1.UpdateValues();
                }
                finally
                {
                    // Automatic mode is restored even when a write above throws.
                    if (mode == RDE.RDEMode.Automatic)
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                }
            });


        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true and it has been
            // assigned; base.Dispose always runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The heater panels are stacked at the left, each 129 pixels high, with the thermistor
        /// panel to their right and both buttons at y 415. Layout is suspended while the properties
        /// are set and resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            rdeHeaterSettingsControlRefCell = new RdeHeaterSettingsControl();
            rdeHeaterSettingsControlTank = new RdeHeaterSettingsControl();
            buttonUpdate = new Button();
            buttonRefresh = new Button();
            rdeHeaterThermistorControl1 = new RdeHeaterThermistorControl();
            SuspendLayout();
            // 
            // rdeHeaterSettingsControlRefCell
            // 
            rdeHeaterSettingsControlRefCell.Location = new Point(9, 143);
            rdeHeaterSettingsControlRefCell.Name = "rdeHeaterSettingsControlRefCell";
            rdeHeaterSettingsControlRefCell.Size = new Size(434, 129);
            rdeHeaterSettingsControlRefCell.TabIndex = 13;
            // 
            // rdeHeaterSettingsControlTank
            // 
            rdeHeaterSettingsControlTank.Location = new Point(9, 8);
            rdeHeaterSettingsControlTank.Name = "rdeHeaterSettingsControlTank";
            rdeHeaterSettingsControlTank.Size = new Size(434, 129);
            rdeHeaterSettingsControlTank.TabIndex = 12;
            // 
            // buttonUpdate
            // 
            buttonUpdate.Location = new Point(125, 415);
            buttonUpdate.Name = "buttonUpdate";
            buttonUpdate.Size = new Size(75, 37);
            buttonUpdate.TabIndex = 11;
            buttonUpdate.Text = "Update";
            buttonUpdate.UseVisualStyleBackColor = true;
            buttonUpdate.Click += new EventHandler(buttonUpdate_Click);
            // 
            // buttonRefresh
            // 
            buttonRefresh.Location = new Point(30, 415);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(75, 37);
            buttonRefresh.TabIndex = 0;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // 
            // rdeHeaterThermistorControl1
            // 
            rdeHeaterThermistorControl1.BackColor = SystemColors.Control;
            rdeHeaterThermistorControl1.Location = new Point(439, 8);
            rdeHeaterThermistorControl1.Name = "rdeHeaterThermistorControl1";
            rdeHeaterThermistorControl1.Size = new Size(236, 251);
            rdeHeaterThermistorControl1.TabIndex = 14;
            // 
            // RdeWasherSettingsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(rdeHeaterThermistorControl1);
            Controls.Add(rdeHeaterSettingsControlRefCell);
            Controls.Add(rdeHeaterSettingsControlTank);
            Controls.Add(buttonUpdate);
            Controls.Add(buttonRefresh);
            Name = "RdeWasherSettingsControl";
            Size = new Size(678, 516);
            ResumeLayout(false);
        }
    }
}
