/*
 * Reads the device's MAC address for display. When the checkbox is set, it builds a new six-byte
 * address from a numeric seed and writes it. Both go through the BlockingCommandInterpreter given
 * at construction.
 */
using System;
using System.Windows.Forms;

using SolreNix.SystemB;

namespace Fenmelin.UI
{
    public partial class MacAddressForm : Form
    {
        readonly BlockingCommandInterpreter _bci;

        public MacAddressForm(BlockingCommandInterpreter bci)
        {
            _bci = bci;
            InitializeComponent();
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            CommandResponse response = _bci.Execute(new ReadMacAddressCommand());
            // Any status other than Normal leaves the displayed address unchanged and shows no
            // message.
            if (CommandResponseStatus.Normal == response.Status)
            {
                MacAddressReadBox.ReadOnly = false;
                MacAddressReadBox.Text = ReadMacAddressCommand.GetMacString(response);
                MacAddressReadBox.ReadOnly = true;
            }
        }

        private void buttonWrite_Click(object sender, EventArgs e)
        {
            if (SetMacAddressCheckBox.Checked)
            {
                var mac = new byte[6];
                // Accepts only a whole number from 0 to 65535.
                ushort s;
                if (!ushort.TryParse(MacAddressSeedBox.Text, out s))
                {
                    MessageBox.Show("Seed must be a whole number from 0 to 65535.");
                    return;
                }
                mac[0] = 0x00;
                mac[1] = 0x50;
                mac[2] = 0xc2;
                mac[3] = 0xf7;
                // Only seed bits 8–11 reach this byte. Seed 4660 (0x1234) gives 0xC2 here and 0x34
                // in the last byte, so bits 12–15 are dropped and seeds that differ only there
                // write the same address.
                mac[4] = (byte)(0xc0 | ((s >> 8) & 0xf));
                mac[5] = (byte)(s & 0xff);
                _bci.Execute(new WriteMacAddressCommand(mac));
            }
        }
    }
}
