/*
 * Reads and shows the RDE's data-logging state and the list of logged registers, and writes the
 * enable flag or erases the log. Every device call runs inside HandleRdeAction from the base
 * control. Refresh runs whenever the control becomes visible and after every Update or Erase, and
 * it clears the fields first. Writes switch a device that is in Automatic mode into Engineering
 * and back again in a finally block, so Automatic is restored even when the write throws; a device
 * in any other mode is left in it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Shows the state of the RDE's internal data logger: whether logging is enabled, the size of
    /// the log file (MB) and the free space left (KB), and the header and data registers the
    /// logger records, named from the register map. Update writes the enable check box to the
    /// device with the device in Engineering mode. Erasing the log asks for confirmation first and
    /// is offered only when internal.
    /// </summary>
    public class RdeDataloggingControl : Rde300Control
    {
        /// <summary>
        /// Register names keyed by Modbus start register, channel registers prefixed with their
        /// channel, used to name the addresses the logger reports.
        /// </summary>
        private readonly Dictionary<int, string> _registerNames = new Dictionary<int, string>();

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxStatus;
        private CheckBox checkBoxEnabled;
        private Label labelFileSize;
        private Label labelFileSizeValue;
        private Label labelFreeSpace;
        private Label labelFreeSpaceValue;
        private GroupBox groupBoxRegisters;
        private ListView listViewRegisters;
        private Button buttonRefresh;
        private Button buttonUpdate;
        private Button buttonEraseDataLog;

        public RdeDataloggingControl(Rde300Client client, bool isInternal)
            : base(client)
        {
            InitializeComponent();
            var registers = new Rde300Registers();
            foreach (var channel in registers.RegisterMap)
            {
                foreach (var register in channel.Value.Values)
                {
                    // Channel 0 registers keep their bare name and the others get a prefix:
                    // register Temp on channel 2 becomes "Channel 2 Temp". If several entries
                    // share a start register, the last one seen gives the name.
                    _registerNames[register.StartRegister] = channel.Key == 0 ? register.Name : "Channel " + channel.Key + " " + register.Name;
                }
            }

            buttonEraseDataLog.Visible = isInternal;
            // Each time the control is shown again, for example after switching tabs, it reloads
            // from the device.
            VisibleChanged += (s, e) => { if (Visible) buttonRefresh_Click(s, e); };
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Cleared first so a failed read leaves the fields blank instead of stale.
            checkBoxEnabled.Checked = false;
            labelFileSizeValue.Text = "";
            labelFreeSpaceValue.Text = "";
            listViewRegisters.Items.Clear();

            HandleRdeAction(() =>
            {
                checkBoxEnabled.Checked = ft.ReadDataloggingEnable();
                // The size is shown to three decimals, so 1.5 reads as "1.500 MB"; free space is
                // shown as returned.
                labelFileSizeValue.Text = ft.ReadDataLogFileSize().ToString("0.000") + " MB";
                labelFreeSpaceValue.Text = ft.ReadDataLogFreespace() + " KB";

                var logged = ft.ReadDataLoggingRegisters();
                // Item1 holds the header registers and Item2 the data registers; both go into one
                // list, told apart by the Block column.
                AddRegisters("Header", logged.Item1);
                AddRegisters("Data", logged.Item2);
            });
        }

        private void AddRegisters(string kind, List<int> addresses)
        {
            foreach (int address in addresses)
            {
                // Unused slots read as 0 (or all ones on erased memory) and are not listed.
                if (address <= 0)
                    continue;
                string name;
                if (!_registerNames.TryGetValue(address, out name))
                    name = "Unknown register";
                listViewRegisters.Items.Add(new ListViewItem(new[] { kind, address.ToString(), name }));
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Captured before the device action runs; the refresh that follows replaces the box
            // with what the device reports.
            bool enable = checkBoxEnabled.Checked;
            HandleRdeAction(() =>
            {
                var mode = ft.ReadSystemMode();
                if (mode == RDE.RDEMode.Automatic)
                {
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                }

                try
                {
                    ft.SetDataLoggingEnable(enable);
                }
                finally
                {
                    if (mode == RDE.RDEMode.Automatic)
                    {
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                }
            });
            // Runs even if the write failed, so the check box ends up showing the device's own
            // setting, or unchecked when the read fails.
            buttonRefresh_Click(sender, e);
        }

        private void buttonEraseDataLog_Click(object sender, EventArgs e)
        {
            // Any answer but Yes, including closing the box, cancels without touching the device.
            if (DialogResult.Yes != MessageBox.Show("This permanently erases the data log stored on the RDE. Are you sure you want to proceed?", "Erase Data Log", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                return;

            HandleRdeAction(() =>
            {
                var mode = ft.ReadSystemMode();
                if (mode == RDE.RDEMode.Automatic)
                {
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                }

                try
                {
                    // Uses the same switch into Engineering and back as Update.
                    ft.EraseDataLog();
                }
                finally
                {
                    if (mode == RDE.RDEMode.Automatic)
                    {
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                }
            });
            buttonRefresh_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBoxStatus = new GroupBox();
            checkBoxEnabled = new CheckBox();
            labelFileSize = new Label();
            labelFileSizeValue = new Label();
            labelFreeSpace = new Label();
            labelFreeSpaceValue = new Label();
            groupBoxRegisters = new GroupBox();
            listViewRegisters = new ListView();
            buttonRefresh = new Button();
            buttonUpdate = new Button();
            buttonEraseDataLog = new Button();
            groupBoxStatus.SuspendLayout();
            groupBoxRegisters.SuspendLayout();
            SuspendLayout();
            // groupBoxStatus
            groupBoxStatus.Controls.Add(checkBoxEnabled);
            groupBoxStatus.Controls.Add(labelFileSize);
            groupBoxStatus.Controls.Add(labelFileSizeValue);
            groupBoxStatus.Controls.Add(labelFreeSpace);
            groupBoxStatus.Controls.Add(labelFreeSpaceValue);
            groupBoxStatus.Location = new Point(13, 12);
            groupBoxStatus.Name = "groupBoxStatus";
            groupBoxStatus.Size = new Size(400, 110);
            groupBoxStatus.TabStop = false;
            groupBoxStatus.Text = "Data Logging";
            // checkBoxEnabled
            checkBoxEnabled.AutoSize = true;
            checkBoxEnabled.Location = new Point(16, 25);
            checkBoxEnabled.Name = "checkBoxEnabled";
            checkBoxEnabled.Text = "Data logging enabled";
            checkBoxEnabled.UseVisualStyleBackColor = true;
            // labelFileSize
            labelFileSize.AutoSize = true;
            labelFileSize.Location = new Point(16, 55);
            labelFileSize.Name = "labelFileSize";
            labelFileSize.Text = "Log file size:";
            // labelFileSizeValue
            labelFileSizeValue.AutoSize = true;
            labelFileSizeValue.Location = new Point(120, 55);
            labelFileSizeValue.Name = "labelFileSizeValue";
            // labelFreeSpace
            labelFreeSpace.AutoSize = true;
            labelFreeSpace.Location = new Point(16, 80);
            labelFreeSpace.Name = "labelFreeSpace";
            labelFreeSpace.Text = "Free space:";
            // labelFreeSpaceValue
            labelFreeSpaceValue.AutoSize = true;
            labelFreeSpaceValue.Location = new Point(120, 80);
            labelFreeSpaceValue.Name = "labelFreeSpaceValue";
            // groupBoxRegisters
            groupBoxRegisters.Controls.Add(listViewRegisters);
            groupBoxRegisters.Location = new Point(13, 130);
            groupBoxRegisters.Name = "groupBoxRegisters";
            groupBoxRegisters.Size = new Size(400, 270);
            groupBoxRegisters.TabStop = false;
            groupBoxRegisters.Text = "Logged Registers";
            // listViewRegisters
            listViewRegisters.Columns.Add("Block", 60);
            listViewRegisters.Columns.Add("Register", 70);
            listViewRegisters.Columns.Add("Name", 230);
            listViewRegisters.FullRowSelect = true;
            listViewRegisters.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewRegisters.Location = new Point(10, 20);
            listViewRegisters.Name = "listViewRegisters";
            listViewRegisters.Size = new Size(380, 240);
            listViewRegisters.View = View.Details;
            // buttonRefresh
            buttonRefresh.Location = new Point(30, 415);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(75, 37);
            buttonRefresh.TabIndex = 1;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // buttonUpdate
            buttonUpdate.Location = new Point(125, 415);
            buttonUpdate.Name = "buttonUpdate";
            buttonUpdate.Size = new Size(75, 37);
            buttonUpdate.TabIndex = 2;
            buttonUpdate.Text = "Update";
            buttonUpdate.UseVisualStyleBackColor = true;
            buttonUpdate.Click += new EventHandler(buttonUpdate_Click);
            // buttonEraseDataLog
            buttonEraseDataLog.Location = new Point(313, 415);
            buttonEraseDataLog.Name = "buttonEraseDataLog";
            buttonEraseDataLog.Size = new Size(100, 37);
            buttonEraseDataLog.TabIndex = 3;
            buttonEraseDataLog.Text = "Erase Data Log";
            buttonEraseDataLog.UseVisualStyleBackColor = true;
            buttonEraseDataLog.Click += new EventHandler(buttonEraseDataLog_Click);
            // RdeDataloggingControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(groupBoxStatus);
            Controls.Add(groupBoxRegisters);
            Controls.Add(buttonRefresh);
            Controls.Add(buttonUpdate);
            Controls.Add(buttonEraseDataLog);
            Name = "RdeDataloggingControl";
            Size = new Size(430, 470);
            groupBoxStatus.ResumeLayout(false);
            groupBoxStatus.PerformLayout();
            groupBoxRegisters.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
