/*
 * Shows one channel's PV module calibration parameters from an RDE device in a two-column grid,
 * and writes new values back either from the edited grid or from an MCF file. All device I/O goes
 * through the inherited client ft inside HandleRdeAction. Both write paths build a
 * register-to-text dictionary and switch Automatic mode to Engineering around
 * writeModuleCalibration. That method clears the write lock, writes each value, sets the lock
 * again and reloads the grid. Each grid row's Tag holds its RegisterAddress, which the manual
 * write relies on to map edited values back to registers.
 */
using Fenmelin.Modbus;
using static Fenmelin.Modbus.Rde300Registers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.RDE_Client
{
    public partial class PvDeviceCalibrationControl : Rde300Control
    {
        RdeApplicationConfiguration _appConfig;
        private bool _dirty = true;
        public PvDeviceCalibrationControl(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
            : base(client, channel)
        {
            _appConfig = appConfig;
            // InitializeComponent has to run before the table load, because the load writes into
            // the grid and columns it creates.
            InitializeComponent();
            LoadModuleCalibrationTable();
            // Makes the Value cells editable so the Update button can send user edits to the
            // device.
            ValueColumn.ReadOnly = false;
            buttonManualWrite.Visible = true;

            // The 900A/DVM-Omni only has normalized values for Soiling. Therefore removing the calibrate soiling button from Ch2
            if (channel == 1)
                buttonCalibrateSoiling.Visible = false;

            // Re-reads the device each time the control is shown; the event also fires on hide,
            // which the Visible check filters out.
            this.VisibleChanged += (a, b) =>
            {
                if (this.Visible == true)
                    buttonRefresh_Click(a, b);
            };
        }


        private void buttonWriteModuleCalibrationToRde_Click(object sender, EventArgs e)
        {
            // A null result means the file dialog was cancelled or reading failed before parsing,
            // so the device is never touched.
            Dictionary<RegisterAddress, PvDeviceCalibrationFile.RdeCalFileInfo> calFileInfo = PvDeviceCalibrationFile.LoadMcfFile();

            if (calFileInfo == null)
                return;

            Action write = () =>
            {
                // Only Automatic mode is switched to Engineering for the write and restored
                // afterwards; any other mode is left as it is.
                var sysMode = ft.ReadSystemMode();
                if (sysMode == RDE.RDEMode.Automatic)
                    ft.SetSystemMode(RDE.RDEMode.Engineering);

                writeModuleCalibration(calFileInfo);

                if (sysMode == RDE.RDEMode.Automatic)
                    ft.SetSystemMode(RDE.RDEMode.Automatic);
            };

            HandleRdeAction(write);

        }

        /// <summary>
        /// Asks for confirmation, then checks the module serial number, clears the write lock,
        /// writes every non-blank numeric entry, relocks and reloads the grid. A failed entry shows
        /// an error and the loop moves on to the next one.
        /// </summary>
        private void writeModuleCalibration(Dictionary<RegisterAddress, PvDeviceCalibrationFile.RdeCalFileInfo> calFileInfo)
        {
            if (calFileInfo == null)
                return;

            if (DialogResult.Yes != MessageBox.Show("Are you sure you want to update?", "Verify Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            Action cmd = () =>
            {
                // Captured so that the serial-number write can put the lock back to its prior
                // state.
                bool isLocked = ft.IsCalibrationLocked();
                // An empty dictionary stops here, before any lock change.
                if (calFileInfo.Count < 1)
                {
                    MessageBox.Show("There are no calibration parameters to write.", "No calibration parameters", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var rdeSn = ft.ReadModuleSerialNumber(Channel); //Don't need to unlock cal to read SN

                // Declining the first prompt aborts the whole write. Declining the second keeps
                // the device serial number but still writes the other values.
                if (calFileInfo.ContainsKey(RegisterAddress.RefModuleSn))
                {
                    var mcfModuleSn = calFileInfo[RegisterAddress.RefModuleSn];
                    if (!mcfModuleSn.Value.Equals(rdeSn))
                    {
                        if (DialogResult.Yes != MessageBox.Show(String.Format("Module Serial Number in file ({0}) is different than the currently programmed value in the RDE ({1}). Do you wish to continue?", mcfModuleSn.Value, rdeSn), "SN Mismatch", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            return;

                        if (DialogResult.Yes == MessageBox.Show("Do you want change the Module Serial Number in the RDE to match the file?", "Change module serial number?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            // The lock is cleared only around this single write, then set back to
                            // the captured state.
                            ft.SetWriteLock(false);
                            ft.WriteModuleSerialNumber(Channel, mcfModuleSn.Value);
                            ft.SetWriteLock(isLocked);
                        }
                    }
                }

                // The lock stays cleared for the whole loop and is set again after it.
                ft.SetWriteLock(false);

                foreach (var pair in calFileInfo)
                {
                    try
                    {
                        // TrimEnd with an empty array trims white space, so an all-space value
                        // counts as blank; it is reported and skipped, not fatal.
                        if (pair.Value.Value == null || pair.Value.Value.TrimEnd(new char[0]).Length == 0)
                        {
                            MessageBox.Show("Cannot store a blank value for " + pair.Value.Address.ToString(), "Warning:  Blank Value", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            continue;
                        }
                        // The serial number is text and was handled above. Other values go through
                        // float.Parse in the current culture, and a parse failure lands in the
                        // catch.
                        if (pair.Value.Address != RegisterAddress.RefModuleSn)
                            ft.WriteRegister(Channel, pair.Value.Address, float.Parse(pair.Value.Value));
                    }

                    catch (Exception)
                    {
                        MessageBox.Show("Error occurred attempting to write new values ", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // The lock is set to true whatever isLocked held at the start.
                ft.SetWriteLock(true);
                MessageBox.Show("Values successfully written.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                dataGridViewModuleParameters.Rows.Clear();
                LoadModuleCalibrationTable();

            };

            HandleRdeAction(cmd);

        }

        /// <summary>
        /// Runs two separate device actions: the first puts the serial number in row 0, the second
        /// fills the numeric rows below it.
        /// </summary>
        private void LoadModuleCalibrationTable()
        {
            //Need sensor serial number
            Action readSN = () =>
            {
                dataGridViewModuleParameters.Rows.Clear();

                var sn = ft.ReadModuleSerialNumber(Channel);
                var row = dataGridViewModuleParameters.Rows.Add();
                dataGridViewModuleParameters[ParameterColumn.Index, row].Value = "Module SN";
                dataGridViewModuleParameters[ValueColumn.Index, row].Value = sn;
                dataGridViewModuleParameters.Rows[row].Tag = RegisterAddress.RefModuleSn;
            };
            HandleRdeAction(readSN);

            Action act = () =>
            {
                // Display order of the numeric rows. A register's grid row is its list index plus
                // one, because row 0 holds the serial number: PmaxRef at index 1 lands in row 2.
                List<RegisterAddress> rows = new List<RegisterAddress>(new RegisterAddress[] { RegisterAddress.IscRef, RegisterAddress.PmaxRef, RegisterAddress.IrradianceRef, RegisterAddress.TempRef, RegisterAddress.IscTemperatureCoefficient, RegisterAddress.PmaxTemperatureCoefficient });
                var items = ft.ReadCalibrationItems(Channel, true);
                var PvTemperatureMeasurementType = Convert.ToInt32(ft.ReadRegister(Channel, RegisterAddress.PvTemperatureMeasurementType));
                // With measurement type 1, four Voc/NOCT rows are added, so CableResistance moves
                // from index 6 (row 7) to index 10 (row 11).
                if (PvTemperatureMeasurementType == 1)
                {
                    rows.Add(RegisterAddress.VocTemperatureCoefficient);
                    rows.Add(RegisterAddress.VocRef);
                    rows.Add(RegisterAddress.Noct);
                    rows.Add(RegisterAddress.VocNoct);
                }
                rows.Add(RegisterAddress.CableResistance);

                // Appends one blank row per listed register after the serial-number row.
                dataGridViewModuleParameters.Rows.Add(rows.Count);
                foreach (KeyValuePair<string, RDE_CalibrationItem> pair in items)
                {
                    try
                    {
                        var value = pair.Value.Value;
                        // IndexOf gives -1 for registers not in the list, which becomes 0. That
                        // case is skipped, so unlisted items are ignored and the serial-number row
                        // is not overwritten.
                        var row = rows.IndexOf(pair.Value.Address.Value) + 1;
                        if (row == 0)
                            continue;

                        dataGridViewModuleParameters[ParameterColumn.Index, row].Value = string.Format("{0} ({1})", pair.Value.DataName, pair.Value.Units);
                        // Shows one to four decimals: 0.5 becomes "0.5", and 1.23456 becomes
                        // "1.2346".
                        dataGridViewModuleParameters[ValueColumn.Index, row].Value = value.ToString("0.0###");
                        // The manual write casts this Tag back to a RegisterAddress to know which
                        // register to update.
                        dataGridViewModuleParameters.Rows[row].Tag = pair.Value.Address;
                    }

                    catch (Exception)
                    {
                    }
                }
            };

            HandleRdeAction(act);
        }

        string addUnits(RegisterAddress? addr, string name)
        {
            if (addr != null)
            {
                switch (addr)
                {
                    case RegisterAddress.IscTemperatureCoefficient:
                    case RegisterAddress.VocTemperatureCoefficient:
                    case RegisterAddress.PmaxTemperatureCoefficient:
                        name += " (%/°C)";
                        break;
                    case RegisterAddress.IscRef:
                        name += " (A)";
                        break;
                    case RegisterAddress.TempRef:
                        name += " (°C)";
                        break;
                    case RegisterAddress.PmaxRef:
                        name += " (W)";
                        break;
                    case RegisterAddress.IrradianceRef:
                        name += " (W/m²)";
                        break;
                    case RegisterAddress.VocRef:
                        name += " (V)";
                        break;
                    case RegisterAddress.CableResistance:
                        name += " (Ohms)";
                        break;

                }
            }

            return name;
        }

        /// <summary>
        /// Gathers every grid row, including the serial-number row, into a dictionary keyed by the
        /// row Tag. A blank value or a negative cable resistance stops the update before the device
        /// mode is touched.
        /// </summary>
        private void buttonManualWrite_Click(object sender, EventArgs e)
        {
            Dictionary<RegisterAddress, PvDeviceCalibrationFile.RdeCalFileInfo> calFileInfo = new Dictionary<RegisterAddress, PvDeviceCalibrationFile.RdeCalFileInfo>();

            Action act = () =>
                {
                    foreach (DataGridViewRow row in dataGridViewModuleParameters.Rows)
                    {
                        var valueObj = dataGridViewModuleParameters[ValueColumn.Index, row.Index].Value;

                        if (valueObj == null || valueObj.ToString().Trim().Length == 0)
                        {
                            MessageBox.Show("Cannot store a blank value, please enter a value for all parameters", "Warning:  Blank Value", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        var addr = (RegisterAddress)dataGridViewModuleParameters.Rows[row.Index].Tag;

                        // Zero is accepted; only values below 0 are rejected. Other numeric values
                        // are parsed only later, during the write.
                        if(addr == RegisterAddress.CableResistance && float.Parse(valueObj.ToString()) < 0)
                        {
                            MessageBox.Show("Cable resistance must be positive, please enter a positive value for cable resistance", "Warning:  Negative Value", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        else
                        {
                            // Indexer assignment, so a repeated address keeps the last row's
                            // value.
                            calFileInfo[addr] = new PvDeviceCalibrationFile.RdeCalFileInfo { Value = valueObj.ToString(), Address = addr };
                        }
                    }
                    var sysMode = ft.ReadSystemMode();
                    if (sysMode == RDE.RDEMode.Automatic)
                        ft.SetSystemMode(RDE.RDEMode.Engineering);

                    writeModuleCalibration(calFileInfo);

                    if (sysMode == RDE.RDEMode.Automatic)
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                };

            HandleRdeAction(act);
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            LoadModuleCalibrationTable();
        }

        private void buttonCalibrateSoiling_Click(object sender, EventArgs e)
        {
            // Both reference values are rescaled by the daily-average soiling ratios. With an Isc
            // ratio of 0.95 and an IscRef of 8.0, the new IscRef is 7.6.
            if (DialogResult.Yes != MessageBox.Show("This module's Isc_Ref and Pmax_Ref values will now be adjusted to normalize the Soiling Ratio to 1.00. Are you sure you want to proceed?", "Verify Overwite", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            Action cmd = () =>
            {
                // The result is discarded; only the call itself is made.
                ft.IsCalibrationLocked(); //unlock not required for read operations, but for completeness should know the state.
                ft.SetWriteLock(false);

                Dictionary<RegisterAddress, object> newValues = ft.ReadRegisters(Channel, new RegisterAddress[] { RegisterAddress.SRIscDailyAvg, RegisterAddress.SRPmaxDailyAvg, RegisterAddress.IscRef, RegisterAddress.PmaxRef });
                newValues.TryGetValue(RegisterAddress.SRIscDailyAvg, out object srIscDailyAvgObj);
                newValues.TryGetValue(RegisterAddress.SRPmaxDailyAvg, out object srPmaxDailyAvgObj);
                newValues.TryGetValue(RegisterAddress.IscRef, out object iscRefObj);
                newValues.TryGetValue(RegisterAddress.PmaxRef, out object pmaxRefObj);

                double srIscDailyAvg = Convert.ToDouble(srIscDailyAvgObj);
                double srPmaxDailyAvg = Convert.ToDouble(srPmaxDailyAvgObj);
                double iscRef = Convert.ToDouble(iscRefObj);
                double pmaxRef = Convert.ToDouble(pmaxRefObj);
              
                // Any NaN relocks the device and aborts before either register is written.
                if(Double.IsNaN(srIscDailyAvg) || Double.IsNaN(srPmaxDailyAvg) || Double.IsNaN(iscRef) || Double.IsNaN(pmaxRef))
                {
                    ft.SetWriteLock(true);
                    MessageBox.Show("There is no Soiling Ratio data recorded for the past 24 hour period. Soiling calibration cannot be performed.", "Invalid Parameters", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                
                ft.WriteRegister(Channel, RegisterAddress.IscRef, srIscDailyAvg * iscRef);
                ft.WriteRegister(Channel, RegisterAddress.PmaxRef, srPmaxDailyAvg * pmaxRef);

                // Relocks, then reloads the grid so it shows the rescaled values.
                ft.SetWriteLock(true);
                MessageBox.Show("Soiling calibration parameters successfully updated.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                dataGridViewModuleParameters.Rows.Clear();
                LoadModuleCalibrationTable();
            };

            HandleRdeAction(cmd);

        }
    }
}
