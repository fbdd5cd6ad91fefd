using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;
using Fenmelin.RDE_Client.AddressControls;
using RegisterAddress = Fenmelin.Modbus.Rde300Registers.RegisterAddress;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Shows the device's IP address, subnet mask, default gateway and MAC address as read by
    /// ReadNetworkSettings. Update opens the NetworkSettings dialog with the current values and
    /// writes only the fields the user changed to their registers, with the device in Engineering
    /// mode, then reads everything back. The MAC address can be edited only when internal, and its
    /// write is the only one that releases the write lock, which is put back as it was afterwards.
    /// </summary>
    public class RdeNetworkSettingsControl : Rde300Control
    {
        private readonly bool _isInternal;
        private Rde300Client.NetworkSettings _current;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxNetwork;
        private Label labelIpAddress;
        private Label labelSubnetMask;
        private Label labelGateway;
        private Label labelMacAddress;
        private TextBox textBoxIpAddress;
        private TextBox textBoxSubnetMask;
        private TextBox textBoxGateway;
        private TextBox textBoxMacAddress;
        private Button buttonRefresh;
        private Button buttonUpdate;

        public RdeNetworkSettingsControl(Rde300Client client, bool isInternal)
            : base(client)
        {
            _isInternal = isInternal;
            InitializeComponent();
            // Reads the settings each time the page becomes visible, as the sibling pages do.
            VisibleChanged += (s, e) => { if (Visible) buttonRefresh_Click(s, e); };
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Cleared first so a failed read leaves the fields blank rather than stale, and so
            // Update is not offered without a successful read.
            ShowSettings(null);
            HandleRdeAction(() => ShowSettings(ft.ReadNetworkSettings()));
        }

        private void ShowSettings(Rde300Client.NetworkSettings settings)
        {
            _current = settings;
            textBoxIpAddress.Text = settings == null ? "" : settings.IpAddress;
            textBoxSubnetMask.Text = settings == null ? "" : settings.SubnetMask;
            textBoxGateway.Text = settings == null ? "" : settings.Gateway;
            textBoxMacAddress.Text = settings == null ? "" : settings.MacAddress;
            buttonUpdate.Enabled = settings != null;
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            if (_current == null)
                return;

            byte[] mac, ip, subnet, gateway;
            using (var dialog = new NetworkSettings(_current.MacAddress, _current.IpAddress, _current.SubnetMask, _current.Gateway, _isInternal))
            {
                // The dialog does not set a DialogResult; each UPDATE_ array stays null unless
                // Update was pressed and that field was changed.
                dialog.ShowDialog(this);
                mac = _isInternal ? dialog.UPDATE_MACADDRESS : null;
                ip = dialog.UPDATE_IPADDRESS;
                subnet = dialog.UPDATE_SUBNET;
                gateway = dialog.UPDATE_GATEWAY;
            }

            if (mac == null && ip == null && subnet == null && gateway == null)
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
                    if (mac != null)
                    {
                        // The MAC address is device specific and write protected.
                        bool wasLocked = ft.IsCalibrationLocked();
                        try
                        {
                            ft.SetWriteLock(false);
                            ft.WriteRegister(0, RegisterAddress.MacAddress, mac);
                        }
                        finally
                        {
                            ft.SetWriteLock(wasLocked);
                        }
                    }
                    if (subnet != null)
                    {
                        ft.WriteRegister(0, RegisterAddress.SubnetMask, subnet);
                    }
                    if (gateway != null)
                    {
                        ft.WriteRegister(0, RegisterAddress.Gateway, gateway);
                    }
                    // The IP address goes last, so the other writes are sent before any change of
                    // address can take effect.
                    if (ip != null)
                    {
                        ft.WriteRegister(0, RegisterAddress.IpAddress, ip);
                    }
                }
                finally
                {
                    if (mode == RDE.RDEMode.Automatic)
                    {
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                }
            });

            // Reads back so the page shows what the device now holds.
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
            groupBoxNetwork = new GroupBox();
            labelIpAddress = new Label();
            labelSubnetMask = new Label();
            labelGateway = new Label();
            labelMacAddress = new Label();
            textBoxIpAddress = new TextBox();
            textBoxSubnetMask = new TextBox();
            textBoxGateway = new TextBox();
            textBoxMacAddress = new TextBox();
            buttonRefresh = new Button();
            buttonUpdate = new Button();
            groupBoxNetwork.SuspendLayout();
            SuspendLayout();

            // One label and one read-only text box per setting, 30 pixels apart.
            var rows = new[]
            {
                Tuple.Create(labelIpAddress, textBoxIpAddress, "IP address:"),
                Tuple.Create(labelSubnetMask, textBoxSubnetMask, "Subnet mask:"),
                Tuple.Create(labelGateway, textBoxGateway, "Default gateway:"),
                Tuple.Create(labelMacAddress, textBoxMacAddress, "MAC address:")
            };
            for (int i = 0; i < rows.Length; i++)
            {
                var label = rows[i].Item1;
                var textBox = rows[i].Item2;
                label.AutoSize = true;
                label.Location = new Point(16, 31 + 30 * i);
                label.Text = rows[i].Item3;
                textBox.Location = new Point(120, 28 + 30 * i);
                textBox.Size = new Size(130, 20);
                textBox.ReadOnly = true;
                groupBoxNetwork.Controls.Add(label);
                groupBoxNetwork.Controls.Add(textBox);
            }

            // groupBoxNetwork
            groupBoxNetwork.Location = new Point(13, 12);
            groupBoxNetwork.Name = "groupBoxNetwork";
            groupBoxNetwork.Size = new Size(270, 150);
            groupBoxNetwork.TabStop = false;
            groupBoxNetwork.Text = "RDE Network Settings";
            // buttonRefresh
            buttonRefresh.Location = new Point(30, 415);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(75, 37);
            buttonRefresh.TabIndex = 1;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // buttonUpdate
            buttonUpdate.Enabled = false;
            buttonUpdate.Location = new Point(125, 415);
            buttonUpdate.Name = "buttonUpdate";
            buttonUpdate.Size = new Size(75, 37);
            buttonUpdate.TabIndex = 2;
            buttonUpdate.Text = "Update...";
            buttonUpdate.UseVisualStyleBackColor = true;
            buttonUpdate.Click += new EventHandler(buttonUpdate_Click);
            // RdeNetworkSettingsControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(groupBoxNetwork);
            Controls.Add(buttonRefresh);
            Controls.Add(buttonUpdate);
            Name = "RdeNetworkSettingsControl";
            Size = new Size(300, 470);
            groupBoxNetwork.ResumeLayout(false);
            groupBoxNetwork.PerformLayout();
            ResumeLayout(false);
        }
    }
}
