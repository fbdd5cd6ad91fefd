/*
 * Dialog that shows a device's current MAC, IP, subnet and gateway and lets the user edit them. On
 * Update it stores only the changed values as byte arrays in the public UPDATE_ fields, then
 * closes. The caller reads those fields after the form closes; a field left null means that value
 * was not changed or the dialog was cancelled.
 */
using System;
using System.Windows.Forms;
using TestFlexFieldControl;
using System.Net.NetworkInformation;

namespace Fenmelin.RDE_Client.AddressControls {
    public partial class NetworkSettings : Form {
        /// <summary>
        /// Set from the constructor argument. When true, the MAC group box, which the designer
        /// hides, is shown so the MAC can be edited.
        /// </summary>
        public bool INTERNAL = true;

        /// <summary>
        /// Text of each value as passed to the constructor, kept so that Update can tell whether
        /// the user changed it.
        /// </summary>
        private string _orig_IP = string.Empty;
        private string _orig_Subnet = string.Empty;
        private string _orig_Gateway = string.Empty;
        private string _orig_MAC = string.Empty;

        public byte[] UPDATE_MACADDRESS;
        public byte[] UPDATE_IPADDRESS;
        public byte[] UPDATE_SUBNET;
        public byte[] UPDATE_GATEWAY;

        public NetworkSettings(string currentMACAddress, string currentIP, string currentSubnet, string currentGateway, bool macAddressInternal) {
            InitializeComponent();

            MACAddressControl_CurrentAddress.ReadOnly = true;
            MACAddressControl_CurrentAddress.Text = currentMACAddress;
            MACAddressControl_NewMACAddress.Text = _orig_MAC = currentMACAddress;

            ipAddressControl_IPAddress.Text = _orig_IP = currentIP;
            ipAddressControl_Subnetmask.Text = _orig_Subnet = currentSubnet;
            ipAddressControl_DefaultGateway.Text = _orig_Gateway = currentGateway;

            INTERNAL = macAddressInternal;

            if (INTERNAL) {
                groupBoxMACAddress.Visible = true;
            }
        }

        private void Button_Cancel_Click(object sender, EventArgs e) {
            Close();
        }

        private void button_Update_Click(object sender, EventArgs e) {
            // A MAC change is found by comparing against the read-only current-address control's
            // text rather than _orig_MAC. While the MAC group stays hidden, both controls hold the
            // constructor value, so no MAC update is produced.
            if (!MACAddressControl_CurrentAddress.Text.Equals(MACAddressControl_NewMACAddress.Text)) {
                UPDATE_MACADDRESS = MACAddressControl_NewMACAddress.GetAddressBytes();
            }
            if (!ipAddressControl_IPAddress.Text.Equals(_orig_IP)) {
                UPDATE_IPADDRESS = ipAddressControl_IPAddress.GetAddressBytes();
            }
            if (!ipAddressControl_Subnetmask.Text.Equals(_orig_Subnet)) {
                UPDATE_SUBNET = ipAddressControl_Subnetmask.GetAddressBytes();
            }
            if (!ipAddressControl_DefaultGateway.Text.Equals(_orig_Gateway)) {
                UPDATE_GATEWAY = ipAddressControl_DefaultGateway.GetAddressBytes();
            }

            // Fields whose text was unchanged keep whatever value they already had, null on a new
            // form.
            Close();
        }
    }
}
