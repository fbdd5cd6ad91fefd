/*
 * A user control for a charge controller reached through the base Rde300Control. It fills a
 * read-only two-column grid with one name and one value per register in _parameters, and offers
 * Refresh plus two write commands. Every device access goes through the base class's
 * HandleRdeAction, with ft as the device interface. The grid loads the first time the control
 * becomes visible, and afterwards on Refresh or after a command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Lists charge controller details; the disconnect and reset operations are shown only when
    /// internal.
    /// </summary>
    public class RdeBatteryControl : Rde300Control
    {
        /// <summary>
        /// Registers shown as grid rows, in list order; it holds only the part number. A register
        /// added here also needs a case in parameterName and parameterValue, or its row shows an
        /// empty name and 0.
        /// </summary>
        private List<Rde300Registers.RegisterAddress> _parameters;
        private IContainer components;
        private TabPage tabPage1;
        private Button buttonCcUpdate;
        private Button buttonCcReset;
        private Button buttonCcDisconnect;
        private GroupBox groupBox1;
        private DataGridView dataGridViewCc;
        private Button buttonCcRefresh;
        private TabControl tabControl1;
        private Label labelChargeStatus;
        private GroupBox groupBox2;
        private DataGridViewTextBoxColumn propertyName;
        private DataGridViewTextBoxColumn value;

        /// <summary>
        /// Starts true so the first showing loads the grid; after that only Refresh or a command
        /// reloads it.
        /// </summary>
        private bool _dirty = true;
    
        public RdeBatteryControl(Rde300Client client, bool isInternal)
            : base(client)
        {
            InitializeComponent();
            _parameters = new List<Rde300Registers.RegisterAddress>
            {
                Rde300Registers.RegisterAddress.ChargeControllerPN
            };

            // Only the group is hidden; its buttons, label and handlers still exist.
            if (!isInternal)
            {
                groupBox2.Visible = false;
            }

            // VisibleChanged fires on both showing and hiding. Checking Visible loads the grid
            // only when it is shown, and clearing _dirty stops later shows from reloading it.
            VisibleChanged += (a, b) =>
            {
                if (_dirty && Visible)
                {
                    buttonBatteryControllerRefresh_Click(a, b);
                    _dirty = false;
                }
            };
        }
        string parameterName(Rde300Registers.RegisterAddress reg)
        {
            switch (reg)
            {
                case Rde300Registers.RegisterAddress.ChargeControllerPN: return "Charge Controller PN";
            }
            // Registers with no case show an empty name.
            return "";
        }
        /// <summary>
        /// Read failures are turned into text for the grid, so one bad register does not stop the
        /// rest from loading.
        /// </summary>
        string parameterValue(Rde300Registers.RegisterAddress reg)
        {
            float retval = 0.0F;
            try
            {
                switch (reg)
                {
                    case Rde300Registers.RegisterAddress.ChargeControllerChargeState:
                        // Charge state is never read from the device; this fixed text goes into a
                        // label that starts hidden.
                        return "Not Sent";
                        
                    case Rde300Registers.RegisterAddress.ChargeControllerPN:
                        // Only this read can throw inside the try; its exception becomes the row's
                        // value text.
                        return ft.ReadBatteryPN();
                }
            }
            catch (Exception)
            {
                // The text uses the enum name, for example "Failed to read ChargeControllerPN".
                return "Failed to read "+reg.ToString();
            }
            // Registers with no case show 0.
            return Convert.ToString(retval);
        }
        void loadParameters()
        {
            HandleRdeAction(delegate
                                {
                                    // Rows are cleared first so a reload replaces the list rather
                                    // than adding to it.
                                    dataGridViewCc.Rows.Clear();
                                    foreach (var p in _parameters)
                                    {
                                        // Each row costs one device read, and a failed read still
                                        // adds its row, with the error text as its value.
                                        var row = new String[] {parameterName(p), parameterValue(p)};
                                        dataGridViewCc.Rows.Add(row);
                                    }
                                    labelChargeStatus.Text = parameterValue(Rde300Registers.RegisterAddress.ChargeControllerChargeState);
                                });
        }

        void buttonBatteryControllerRefresh_Click(object sender, EventArgs e)
        {
            loadParameters();
        }

        private void buttonCcDisconnect_Click(object sender, EventArgs e)
        {
            // Both commands write 1 with no mode change inside HandleRdeAction, then reload
            // to show the result.
            HandleRdeAction(delegate
                                {
                                    ft.WriteRegister(0, Rde300Registers.RegisterAddress.ChargeControllerChargeConnect, (ushort)1);
                                });
            // The reload is a separate HandleRdeAction call made after the write's call returns,
            // so the grid is rebuilt from fresh reads.
            loadParameters();
        }

        private void buttonCcReset_Click(object sender, EventArgs e)
        {
            HandleRdeAction(delegate
                                {
                                    ft.WriteRegister(0, Rde300Registers.RegisterAddress.ChargeControllerReset, (ushort)1);
                                });
            loadParameters();
        }
        
        private void tabPage1_Click(object sender, EventArgs e)
        {
        }

        private void buttonCcUpdate_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the designer container, when one is set, before the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a single Battery tab: the Operations group at the top, the Status grid below
        /// it, and the Refresh and Update buttons under that. The grid is read-only and cannot add
        /// or delete rows, so only loadParameters changes its contents.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            groupBox2 = new GroupBox();
            labelChargeStatus = new Label();
            buttonCcReset = new Button();
            buttonCcDisconnect = new Button();
            buttonCcUpdate = new Button();
            groupBox1 = new GroupBox();
            dataGridViewCc = new DataGridView();
            buttonCcRefresh = new Button();
            propertyName = new DataGridViewTextBoxColumn();
            value = new DataGridViewTextBoxColumn();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)dataGridViewCc).BeginInit();
            SuspendLayout();
            // tabControl1
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(790, 526);
            tabControl1.TabIndex = 5;
            // tabPage1
            tabPage1.Controls.Add(groupBox2);
            tabPage1.Controls.Add(buttonCcUpdate);
            tabPage1.Controls.Add(groupBox1);
            tabPage1.Controls.Add(buttonCcRefresh);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(782, 500);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Battery";
            tabPage1.UseVisualStyleBackColor = true;
            tabPage1.Click += new EventHandler(tabPage1_Click);
            // groupBox2
            groupBox2.Controls.Add(labelChargeStatus);
            groupBox2.Controls.Add(buttonCcReset);
            groupBox2.Controls.Add(buttonCcDisconnect);
            groupBox2.Location = new Point(20, 12);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(743, 97);
            groupBox2.TabIndex = 7;
            groupBox2.TabStop = false;
            groupBox2.Text = "Operations";
            // labelChargeStatus
            labelChargeStatus.AutoSize = true;
            labelChargeStatus.Location = new Point(157, 41);
            labelChargeStatus.Name = "labelChargeStatus";
            labelChargeStatus.Size = new Size(126, 13);
            labelChargeStatus.TabIndex = 6;
            labelChargeStatus.Text = "Charge Status: Unknown";
            labelChargeStatus.Visible = false;
            // buttonCcReset
            buttonCcReset.Location = new Point(472, 30);
            buttonCcReset.Name = "buttonCcReset";
            buttonCcReset.Size = new Size(109, 34);
            buttonCcReset.TabIndex = 4;
            buttonCcReset.Text = "Reset Chg Controller";
            buttonCcReset.UseVisualStyleBackColor = true;
            buttonCcReset.Click += new EventHandler(buttonCcReset_Click);
            // buttonCcDisconnect
            buttonCcDisconnect.Location = new Point(26, 30);
            buttonCcDisconnect.Name = "buttonCcDisconnect";
            buttonCcDisconnect.Size = new Size(108, 34);
            buttonCcDisconnect.TabIndex = 3;
            buttonCcDisconnect.Text = "Charge Disconnect";
            buttonCcDisconnect.UseVisualStyleBackColor = true;
            buttonCcDisconnect.Click += new EventHandler(buttonCcDisconnect_Click);
            // buttonCcUpdate
            buttonCcUpdate.Location = new Point(120, 396);
            buttonCcUpdate.Name = "buttonCcUpdate";
            buttonCcUpdate.Size = new Size(75, 37);
            buttonCcUpdate.TabIndex = 5;
            buttonCcUpdate.Text = "Update";
            buttonCcUpdate.UseVisualStyleBackColor = true;
            buttonCcUpdate.Click += new EventHandler(buttonCcUpdate_Click);
            // groupBox1
            groupBox1.Controls.Add(dataGridViewCc);
            groupBox1.Location = new Point(20, 109);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(743, 221);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "Status";
            // dataGridViewCc
            dataGridViewCc.AllowUserToAddRows = false;
            dataGridViewCc.AllowUserToDeleteRows = false;
            dataGridViewCc.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCc.Columns.AddRange(new DataGridViewColumn[] { propertyName, value });
            dataGridViewCc.Location = new Point(33, 19);
            dataGridViewCc.Name = "dataGridViewCc";
            dataGridViewCc.ReadOnly = true;
            dataGridViewCc.RowHeadersVisible = false;
            dataGridViewCc.Size = new Size(677, 185);
            dataGridViewCc.TabIndex = 0;
            // buttonCcRefresh
            buttonCcRefresh.Location = new Point(25, 395);
            buttonCcRefresh.Name = "buttonCcRefresh";
            buttonCcRefresh.Size = new Size(75, 37);
            buttonCcRefresh.TabIndex = 1;
            buttonCcRefresh.Text = "Refresh";
            buttonCcRefresh.UseVisualStyleBackColor = true;
            buttonCcRefresh.Click += new EventHandler(buttonBatteryControllerRefresh_Click);
            // propertyName
            propertyName.HeaderText = "Name";
            propertyName.Name = "propertyName";
            propertyName.ReadOnly = true;
            propertyName.Width = 250;
            // value
            value.HeaderText = "Value";
            value.Name = "value";
            value.ReadOnly = true;
            value.Width = 375;
            // RdeBatteryControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tabControl1);
            Name = "RdeBatteryControl";
            Size = new Size(790, 526);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox1.ResumeLayout(false);
            ((ISupportInitialize)dataGridViewCc).EndInit();
            ResumeLayout(false);
        }
    }
}
