/*
 * Builds the engineering screen for one unit, plus a small dialog that collects a password. The
 * constructor maps register addresses to controls in three dictionaries, each read and written
 * differently: text registers, numeric registers shown as a list index, and the part number, which
 * also picks the unit family. A refresh first blanks every field. It then reads firmware version,
 * serials, mode and part number, and reads uptime and event code only when the part number names
 * an RDE200 or RDE300. An update sets Engineering mode and releases the write lock. It writes the
 * text fields and then the combo values, sets the lock again and refreshes, so the screen shows
 * what the unit holds. The dialog keeps the entered text in a public field for whoever opened it.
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
    /// <summary>
    /// Engineering screen for one unit. It reads identity, firmware, uptime and event code, and
    /// writes serial numbers, part number and mode back to the unit.
    /// </summary>
    public class DeviceInfoControl : Rde300Control
    {
        /// <summary>
        /// Registers read with ReadRegister&lt;string&gt; and written back as trimmed text through
        /// validateSerialNumber.
        /// </summary>
        private Dictionary<RegisterAddress, TextBox> _textBoxes;
        /// <summary>
        /// Registers whose numeric value is used as the combo box SelectedIndex, both when reading
        /// and when writing.
        /// </summary>
        private Dictionary<RegisterAddress, ComboBox> _comboBoxes;
        /// <summary>
        /// Registers shown as combo box text; the part number entry also drives family detection
        /// and the parent form update.
        /// </summary>
        private Dictionary<RegisterAddress, ComboBox> _enumerations;

        /// <summary>
        /// Receives UpdateUiForPartType with the cut part number after each part number read.
        /// </summary>
        private Rde300Engineering _parentForm;

        /// <summary>
        /// Set the first time DeterminePartFamily finds a non-RDE300 family, so its length check
        /// and warning run at most once.
        /// </summary>
        private bool _checkedPN = false;

        /// <summary>
        /// InitializeComponent must run before the dictionaries are built, because they hold the
        /// designer-created controls, and setReadonly needs the dictionaries filled. The first read
        /// happens here, unwrapped, before the control is shown.
        /// </summary>
        public DeviceInfoControl(Rde300Client client, RdeApplicationConfiguration appConfig, Rde300Engineering form) : base(client)
        {
            _parentForm = form;
            InitializeComponent();

            // Only the message label is cleared here; the other value labels lose their
            // design-time text in InvalidateFields at each refresh.
            labelFaultMessage.Text = "";

            _enumerations = new Dictionary<RegisterAddress, ComboBox>
            {
                { RegisterAddress.PcbaPn, comboBox_PCBA_PN }
            };

            // The known types only fill the drop-down list; the box keeps the default editable
            // style, so any typed text is accepted.
            comboBox_PCBA_PN.Items.AddRange(Rde300PartTypes.KnownTypes.ToArray());
           
            _textBoxes = new Dictionary<RegisterAddress, TextBox>
            {
                { RegisterAddress.PcbaSn, textBox_PCBA_SN },
                { RegisterAddress.RdeSn, textBox_SN }
            };

            _comboBoxes = new Dictionary<RegisterAddress, ComboBox>
            {
                { RegisterAddress.SystemMode, comboBoxMode }
            };

            setReadonly(appConfig.EngineeringAccess);
            RefreshRdeIdNumbers();

            // The fields are read again each time the control becomes visible.
            VisibleChanged += (a, b) => { if (Visible) buttonRefreshRDEIDNumbers_Click(a, b); };
        }

        /// <summary>
        /// With engineering access the fields stay editable. Without it, the serial boxes and the
        /// part number box are made read-only, while the mode box stays as it is.
        /// </summary>
        private void setReadonly(bool isInternal)
        {
            var allBoxen = new List<Control>(_textBoxes.Values);
            allBoxen.AddRange(new List<Control>(_comboBoxes.Values));
            if (!isInternal)
            {
                _textBoxes.Values.ToList().ForEach(s => UI.UiUtils.ReadonlyTextBox(s));
                _enumerations.Values.ToList().ForEach(s => UI.UiUtils.ReadOnlyComboBox(s));
            }
        }

        /// <summary>
        /// Refresh repaints each box at once, so the blank shows before the slower reads that
        /// follow fill it again.
        /// </summary>
        private void InvalidateFields()
        {
            (new List<Label> { label_FirmwareVersionValue, labelFaultValue, labelUptimeValue }).ForEach(s => s.Text = "");
            _textBoxes.Values.ToList().ForEach(s =>
            {
                s.Text = "";
                s.Refresh();
            });
            var comboBoxes = _comboBoxes.Values.ToList();
            comboBoxes.AddRange(_enumerations.Values.ToList());
            comboBoxes.ForEach(s =>
            {
                s.SelectedIndex = -1;
                s.Refresh();
            });
        }

        private void RefreshRdeIdNumbers()
        {
            // The fields are cleared first so that any read which fails leaves a blank instead of
            // the previous unit's value.
            InvalidateFields();

            RDE.RDE_VERSION RDEversion = RDE.RDE_VERSION.RDE100;

            // The firmware version string goes to its label unchanged.
            HandleRdeAction(() => { label_FirmwareVersionValue.Text = ft.ReadFirmwareVersion(); });

            // Each register read is wrapped on its own.
            foreach (var item in _textBoxes)
            {
                // foreach gives each iteration its own item, so each lambda captures its own
                // register and text box pair.
                HandleRdeAction(() => { item.Value.Text = ft.ReadRegister<string>(item.Key); });
            }

            foreach (var item in _comboBoxes)
            {
                // The register value is used directly as the list index. The mode items must stay
                // in the order Automatic = 0, Engineering = 1, Fault = 2.
                HandleRdeAction(() => { item.Value.SelectedIndex = (UInt16)ft.ReadRegisters(0, item.Key)[item.Key]; });
            }

            foreach (var item in _enumerations)
            {
                HandleRdeAction(() =>
                {
                    // A null register value casts to a null string, which is why val is tested
                    // before it is used.
                    string val = (string)ft.ReadRegisters(0, item.Key)[item.Key];
                    item.Value.Text = val;
                    if (item.Key == RegisterAddress.PcbaPn)
                    {
                        if (null != val)
                        {
                            // An N or n in any position leads to setConfigureIV(false); no call in
                            // this control sets it back to true.
                            if (val.ToUpper().Contains('N'))
                            {
                                ft.setConfigureIV(false);
                            }
                            // The 'N' test above sees the full string. Only the first 9 characters
                            // go on to family detection and the parent form, so a 12-character
                            // part number is cut to its first 9.
                            val = val.Substring(0, (val.Length > 9 ? 9 : val.Length));
                        }

                        RDEversion = DeterminePartFamily(val);

                        // The parent form gets the same cut value that chose the family.
                        _parentForm.UpdateUiForPartType(val);
                    }
                });
            }

            // Uptime and event code are read only for RDE200 and RDE300. If the part number read
            // fails, RDEversion keeps its RDE100 start value and both are skipped.
            if (new List<RDE.RDE_VERSION> { RDE.RDE_VERSION.RDE200, RDE.RDE_VERSION.RDE300 }.Contains(RDEversion))
            {
                // Uptime is read first through its own wrapped method, then the event code, whose
                // number and message text fill two labels.
                HandleRdeAction(() =>
                {
                    button_GetUptime_Click(); UInt16 val = ft.ReadFaultCode();
                    labelFaultValue.Text = val.ToString();
                    labelFaultMessage.Text = Rde300FaultCodes.GetFaultCodeMessage(val);
                });
            }
        }

        /// <summary>
        /// For example, "710305ABC" is cut to "710305" and gives RDE200. "7103" stays RDE100 and,
        /// on the first check, shows the warning. An unknown 6-character number also stays RDE100
        /// and sets the flag without a warning. An RDE300 match leaves the flag unset, so a later
        /// short number can still warn.
        /// </summary>
        private RDE.RDE_VERSION DeterminePartFamily(string pn)
        {
            RDE.RDE_VERSION family = RDE.RDE_VERSION.RDE100;
            // Only the first 6 characters choose the family. A shorter string is compared as it
            // is, matches no case and stays RDE100.
            pn = pn.Substring(0, Math.Min(6, pn.Length));
            switch (pn)
            {
                case "710395":
                case "710335":
                    family = RDE.RDE_VERSION.RDE300;
                    break;

                case "710305":
                case "710304":
                    family = RDE.RDE_VERSION.RDE200;
                    break;

                default:
                    break;
            }
            // The short part number warning shows at most once in this control's lifetime, and
            // never for an RDE300 match.
            if (!_checkedPN && family != RDE.RDE_VERSION.RDE300)
            {
                _checkedPN = true;
                // pn is at most 6 characters at this point, so a length under 6 means the part
                // number itself was shorter.
                if (pn.Length < 6)
                {
                    MessageBox.Show("RDE Part Number is not configured correctly. Unit operation is undefined.",
                        "Invalid Part Number", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }
            return family;
        }

        /// <summary>
        /// The VisibleChanged handler calls this too, passing its own sender and arguments.
        /// </summary>
        private void buttonRefreshRDEIDNumbers_Click(object sender, EventArgs e)
        {
            // The refresh as a whole is wrapped here, and each of its reads is wrapped again
            // inside it.
            HandleRdeAction(() => RefreshRdeIdNumbers());
        }

        private void button_GetUptime_Click()
        {
            HandleRdeAction(() =>
            {
                // The whole units come from the value truncated to int, while the seconds use a
                // float remainder; 90061.5 seconds gives 1 day, 1 hour, 1 minute and 1.5 seconds.
                float? uptime = ft.ReadUptime();
                // For example, 90061 seconds shows as 1 days, 1 hours, 1 minutes, 1 seconds. The
                // seconds part keeps the float remainder. A null or negative reading leaves the
                // label blank.
                if(uptime != null && uptime >= 0)
                    this.labelUptimeValue.Text = String.Format("{0} days, {1} hours, {2} minutes, {3} seconds", (int)uptime.Value / 86400, (int)uptime.Value / 3600 % 24, (int)uptime.Value / 60 % 60, uptime % 60);
            });
        }


        private void buttonUpdateRDEIDNumbers_Click(object sender, EventArgs e)
        {
            // The order matters. Engineering mode is set and the write lock is released before any
            // write, the lock is set again afterwards, and then everything is read back so the
            // screen shows what the unit holds.
            HandleRdeAction(() =>
            {
                ft.SetSystemMode(RDE.RDEMode.Engineering);
                ft.SetWriteLock(false);
                // Serial numbers are written first, then the mode and part number.
                UpdateRDEIDNumbers();
                // The mode written here is the one selected in the box, so selecting Automatic
                // undoes the Engineering mode set just above.
                writeComboBoxValues();
                ft.SetWriteLock(true);
                RefreshRdeIdNumbers();
            });
        }

        /// <summary>
        /// Each text box is written through its own wrapped call.
        /// </summary>
        private void UpdateRDEIDNumbers()
        {
            // Update serial numbers
            foreach (var item in _textBoxes)
            {
                HandleRdeAction(() => { ft.WriteRegister(item.Key, validateSerialNumber(item.Value)); });
            }
        }

        // Automatic = 0, Engineering = 1
        public bool isEngineeringMode()
        {
            // Only index 1 (Engineering) returns true. Automatic, Fault and no selection all
            // return false.
            int selectedIndex = comboBoxMode.SelectedIndex;
            // This reads only the on-screen selection, not the unit, so it reflects the last
            // refresh or any unsaved change.
            if (selectedIndex == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The mode index, 0 to 2, is cast to UInt16 and written as a number; the part number box
        /// is written as a string.
        /// </summary>
        private void writeComboBoxValues()
        {
            foreach (var item in _comboBoxes)
            {
                // A combo box with nothing selected is not written, so its register keeps its
                // current value.
                if (item.Value.SelectedIndex > -1)
                    ft.WriteRegister(item.Key, (UInt16)item.Value.SelectedIndex);
            }

            // Nothing checks the part number length or format before it is written, and an empty
            // box sends an empty string.
            foreach (var item in _enumerations)
            {
                // The part number is written from its text as typed, even when it is not one of
                // the listed known types.
                ft.WriteRegister(item.Key, item.Value.Text);
            }
        }

        /// <summary>
        /// For example, "  AB12 " is written as "AB12".
        /// </summary>
        private string validateSerialNumber(TextBox input)
        {
            string inputString = input.Text.Trim();

            // A blank or all-whitespace entry is written as a single space.
            if (inputString.Length == 0)
                return " ";
            else
                return inputString;
        }

        private void buttonResetRde_Click(object sender, EventArgs e)
        {
            // Writing 1 to ReinitializeFirmware asks the unit to reset.
            HandleRdeAction(() => ft.WriteRegister(0, RegisterAddress.ReinitializeFirmware, (UInt16) 1));
        }

        /// <summary>
        /// Connect is not followed by a refresh, so the fields keep their earlier values until the
        /// next read.
        /// </summary>
        private void buttonReconnect_Click(object sender, EventArgs e)
        {
            try
            {
                // Throwing here sends the null case into the same message-and-close path as a
                // failed connect.
                if (null == ft)
                {
                    throw new Exception("RDE Client null");
                }

                // A failed disconnect is ignored so the connect is still tried on the same
                // address.
                try
                {
                    ft.Disconnect();
                }
                catch
                {
                }

                ft.Connect(ft.RdeIpAddress);
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot reconnect to RDE.");
                // ParentForm is the form that holds this control, so a failed reconnect closes the
                // whole screen.
                this.ParentForm.Close();
            }
        }

        #region Dispose

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base class release
        /// the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonReconnect = new System.Windows.Forms.Button();
            this.comboBoxMode = new System.Windows.Forms.ComboBox();
            this.buttonResetRde = new System.Windows.Forms.Button();
            this.label19 = new System.Windows.Forms.Label();
            this.label_FirmwareVersion = new System.Windows.Forms.Label();
            this.labelFaultMessage = new System.Windows.Forms.Label();
            this.label_RDE_SN = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label_PCBA_PN = new System.Windows.Forms.Label();
            this.labelFaultValue = new System.Windows.Forms.Label();
            this.label_PCBA_SN = new System.Windows.Forms.Label();
            this.labelUptimeValue = new System.Windows.Forms.Label();
            this.label_FirmwareVersionValue = new System.Windows.Forms.Label();
            this.label_Uptime = new System.Windows.Forms.Label();
            this.textBox_SN = new System.Windows.Forms.TextBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.comboBox_PCBA_PN = new System.Windows.Forms.ComboBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.textBox_PCBA_SN = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonReconnect
            // 
            this.buttonReconnect.Location = new System.Drawing.Point(50, 227);
            this.buttonReconnect.Name = "buttonReconnect";
            this.buttonReconnect.Size = new System.Drawing.Size(75, 37);
            this.buttonReconnect.TabIndex = 64;
            this.buttonReconnect.Text = "Reconnect";
            this.buttonReconnect.UseVisualStyleBackColor = true;
            this.buttonReconnect.Click += new System.EventHandler(this.buttonReconnect_Click);
            // 
            // comboBoxMode
            // 
            this.comboBoxMode.FormattingEnabled = true;
            this.comboBoxMode.Items.AddRange(new object[] {
            "Automatic",
            "Engineering",
            "Fault"});
            this.comboBoxMode.Location = new System.Drawing.Point(112, 161);
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.Size = new System.Drawing.Size(203, 21);
            this.comboBoxMode.TabIndex = 63;
            // 
            // buttonResetRde
            // 
            this.buttonResetRde.Location = new System.Drawing.Point(175, 227);
            this.buttonResetRde.Name = "buttonResetRde";
            this.buttonResetRde.Size = new System.Drawing.Size(75, 37);
            this.buttonResetRde.TabIndex = 58;
            this.buttonResetRde.Text = "Reset RDE";
            this.buttonResetRde.UseVisualStyleBackColor = true;
            this.buttonResetRde.Click += new System.EventHandler(this.buttonResetRde_Click);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.BackColor = System.Drawing.SystemColors.Control;
            this.label19.Location = new System.Drawing.Point(26, 164);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(74, 13);
            this.label19.TabIndex = 4;
            this.label19.Text = "Current Mode:";
            // 
            // label_FirmwareVersion
            // 
            this.label_FirmwareVersion.AutoSize = true;
            this.label_FirmwareVersion.BackColor = System.Drawing.SystemColors.Control;
            this.label_FirmwareVersion.Location = new System.Drawing.Point(10, 108);
            this.label_FirmwareVersion.Name = "label_FirmwareVersion";
            this.label_FirmwareVersion.Size = new System.Drawing.Size(90, 13);
            this.label_FirmwareVersion.TabIndex = 4;
            this.label_FirmwareVersion.Text = "Firmware Version:";
            // 
            // labelFaultMessage
            // 
            this.labelFaultMessage.AutoSize = true;
            this.labelFaultMessage.BackColor = System.Drawing.SystemColors.Control;
            this.labelFaultMessage.Location = new System.Drawing.Point(171, 192);
            this.labelFaultMessage.Name = "labelFaultMessage";
            this.labelFaultMessage.Size = new System.Drawing.Size(61, 13);
            this.labelFaultMessage.TabIndex = 49;
            this.labelFaultMessage.Text = "_message_";
            // 
            // label_RDE_SN
            // 
            this.label_RDE_SN.AutoSize = true;
            this.label_RDE_SN.BackColor = System.Drawing.SystemColors.Control;
            this.label_RDE_SN.Location = new System.Drawing.Point(24, 24);
            this.label_RDE_SN.Name = "label_RDE_SN";
            this.label_RDE_SN.Size = new System.Drawing.Size(75, 13);
            this.label_RDE_SN.TabIndex = 0;
            this.label_RDE_SN.Text = "Enclosure SN:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.BackColor = System.Drawing.SystemColors.Control;
            this.label20.Location = new System.Drawing.Point(40, 192);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(66, 13);
            this.label20.TabIndex = 0;
            this.label20.Text = "Event Code:";
            // 
            // label_PCBA_PN
            // 
            this.label_PCBA_PN.AutoSize = true;
            this.label_PCBA_PN.BackColor = System.Drawing.SystemColors.Control;
            this.label_PCBA_PN.Location = new System.Drawing.Point(44, 52);
            this.label_PCBA_PN.Name = "label_PCBA_PN";
            this.label_PCBA_PN.Size = new System.Drawing.Size(56, 13);
            this.label_PCBA_PN.TabIndex = 2;
            this.label_PCBA_PN.Text = "PCBA PN:";
            // 
            // labelFaultValue
            // 
            this.labelFaultValue.AutoSize = true;
            this.labelFaultValue.BackColor = System.Drawing.SystemColors.Control;
            this.labelFaultValue.Location = new System.Drawing.Point(109, 192);
            this.labelFaultValue.Name = "labelFaultValue";
            this.labelFaultValue.Size = new System.Drawing.Size(39, 13);
            this.labelFaultValue.TabIndex = 47;
            this.labelFaultValue.Text = "_fault_";
            // 
            // label_PCBA_SN
            // 
            this.label_PCBA_SN.AutoSize = true;
            this.label_PCBA_SN.BackColor = System.Drawing.SystemColors.Control;
            this.label_PCBA_SN.Location = new System.Drawing.Point(44, 80);
            this.label_PCBA_SN.Name = "label_PCBA_SN";
            this.label_PCBA_SN.Size = new System.Drawing.Size(56, 13);
            this.label_PCBA_SN.TabIndex = 3;
            this.label_PCBA_SN.Text = "PCBA SN:";
            // 
            // labelUptimeValue
            // 
            this.labelUptimeValue.AutoSize = true;
            this.labelUptimeValue.BackColor = System.Drawing.SystemColors.Control;
            this.labelUptimeValue.Location = new System.Drawing.Point(109, 136);
            this.labelUptimeValue.Name = "labelUptimeValue";
            this.labelUptimeValue.Size = new System.Drawing.Size(50, 13);
            this.labelUptimeValue.TabIndex = 51;
            this.labelUptimeValue.Text = "_uptime_";
            // 
            // label_FirmwareVersionValue
            // 
            this.label_FirmwareVersionValue.AutoSize = true;
            this.label_FirmwareVersionValue.BackColor = System.Drawing.SystemColors.Control;
            this.label_FirmwareVersionValue.Location = new System.Drawing.Point(109, 108);
            this.label_FirmwareVersionValue.Name = "label_FirmwareVersionValue";
            this.label_FirmwareVersionValue.Size = new System.Drawing.Size(58, 13);
            this.label_FirmwareVersionValue.TabIndex = 5;
            this.label_FirmwareVersionValue.Text = "3.0.0.3195";
            // 
            // label_Uptime
            // 
            this.label_Uptime.AutoSize = true;
            this.label_Uptime.BackColor = System.Drawing.SystemColors.Control;
            this.label_Uptime.Location = new System.Drawing.Point(57, 136);
            this.label_Uptime.Name = "label_Uptime";
            this.label_Uptime.Size = new System.Drawing.Size(43, 13);
            this.label_Uptime.TabIndex = 12;
            this.label_Uptime.Text = "Uptime:";
            // 
            // textBox_SN
            // 
            this.textBox_SN.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_SN.Location = new System.Drawing.Point(110, 21);
            this.textBox_SN.MaxLength = 32;
            this.textBox_SN.Name = "textBox_SN";
            this.textBox_SN.Size = new System.Drawing.Size(205, 20);
            this.textBox_SN.TabIndex = 6;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(125, 415);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 37);
            this.buttonUpdate.TabIndex = 11;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdateRDEIDNumbers_Click);
            // 
            // comboBox_PCBA_PN
            // 
            this.comboBox_PCBA_PN.BackColor = System.Drawing.SystemColors.Window;
            this.comboBox_PCBA_PN.Location = new System.Drawing.Point(110, 49);
            this.comboBox_PCBA_PN.MaxLength = 32;
            this.comboBox_PCBA_PN.Name = "comboBox_PCBA_PN";
            this.comboBox_PCBA_PN.Size = new System.Drawing.Size(205, 21);
            this.comboBox_PCBA_PN.TabIndex = 7;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(30, 415);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 37);
            this.buttonRefresh.TabIndex = 10;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefreshRDEIDNumbers_Click);
            // 
            // textBox_PCBA_SN
            // 
            this.textBox_PCBA_SN.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_PCBA_SN.Location = new System.Drawing.Point(110, 77);
            this.textBox_PCBA_SN.MaxLength = 32;
            this.textBox_PCBA_SN.Name = "textBox_PCBA_SN";
            this.textBox_PCBA_SN.Size = new System.Drawing.Size(205, 20);
            this.textBox_PCBA_SN.TabIndex = 8;
            // 
            // DeviceInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.buttonReconnect);
            this.Controls.Add(this.comboBoxMode);
            this.Controls.Add(this.buttonResetRde);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label_FirmwareVersion);
            this.Controls.Add(this.labelFaultMessage);
            this.Controls.Add(this.label_RDE_SN);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.label_PCBA_PN);
            this.Controls.Add(this.labelFaultValue);
            this.Controls.Add(this.label_PCBA_SN);
            this.Controls.Add(this.labelUptimeValue);
            this.Controls.Add(this.label_FirmwareVersionValue);
            this.Controls.Add(this.label_Uptime);
            this.Controls.Add(this.textBox_SN);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.comboBox_PCBA_PN);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.textBox_PCBA_SN);
            this.Name = "DeviceInfoControl";
            this.Size = new System.Drawing.Size(343, 501);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label labelFaultMessage;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label labelFaultValue;
        private System.Windows.Forms.Label labelUptimeValue;
        private System.Windows.Forms.Label label_Uptime;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.TextBox textBox_PCBA_SN;
        private System.Windows.Forms.ComboBox comboBox_PCBA_PN;
        private System.Windows.Forms.TextBox textBox_SN;
        /// <summary>
        /// The design-time text of this label is only a placeholder; InvalidateFields blanks it and
        /// the firmware read replaces it.
        /// </summary>
        private System.Windows.Forms.Label label_FirmwareVersionValue;
        private System.Windows.Forms.Label label_FirmwareVersion;
        private System.Windows.Forms.Label label_PCBA_SN;
        private System.Windows.Forms.Label label_PCBA_PN;
        private System.Windows.Forms.Label label_RDE_SN;
        private System.Windows.Forms.Button buttonResetRde;
        private System.Windows.Forms.ComboBox comboBoxMode;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonReconnect;
    }

    /// <summary>
    /// A modal prompt whose result is read from PASSWORD after it closes; the text is not checked
    /// here.
    /// </summary>
    public class EngineeringPassword : System.Windows.Forms.Form
    {
        /// <summary>
        /// This stays empty unless OK is pressed. Closing the dialog another way leaves it "".
        /// </summary>
        public String PASSWORD = "";
        public EngineeringPassword()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The text is taken as entered, without trimming.
            PASSWORD = textBoxPwd.Text;
            // DialogResult is not set, so OK and other ways of closing give the same dialog
            // result; only PASSWORD differs.
            this.Close();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(205, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please enter Engineering mode password:";
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.Location = new System.Drawing.Point(49, 58);
            this.textBoxPwd.Name = "textBoxPwd";
            this.textBoxPwd.Size = new System.Drawing.Size(176, 20);
            this.textBoxPwd.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(102, 97);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 37);
            this.button1.TabIndex = 2;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // EngineeringPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 147);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBoxPwd);
            this.Controls.Add(this.label1);
            this.Name = "EngineeringPassword";
            this.Text = "Enter Password";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPwd;
        private System.Windows.Forms.Button button1;

    }
}
