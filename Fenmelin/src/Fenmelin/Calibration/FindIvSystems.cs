/*
 * Lets the user probe an IV tester by IP address and then attach to it. Find opens a short-lived
 * command interpreter on port 15457, asks for the controller software version, and lists the
 * address with either the version or "no answer". Connect replaces the owning form's client with a
 * new interpreter plus the local address used to reach the tester, then closes this dialog with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Connects a window to an IV tester: the user enters its address, Find asks it for its
    /// software version, and Connect hands the window the tester's command interpreter and this
    /// PC's address on the way to it.
    /// </summary>
    public class FindIvSystems : Form
    {
        private readonly Iv300Form _form;

        public FindIvSystems(Iv300Form form)
        {
            _form = form;
            InitializeComponent();
        }

        private IPAddress GetAddress()
        {
            IPAddress address;
            // Trim tolerates spaces around the address, and TryParse also accepts IPv6 text. On
            // failure both buttons stop after the prompt.
            if (IPAddress.TryParse(textBoxAddress.Text.Trim(), out address))
                return address;
            MessageBox.Show("Enter the IV system's IP address.");
            return null;
        }

        private void buttonFind_Click(object sender, EventArgs e)
        {
            IPAddress address = GetAddress();
            if (address == null) return;
            var bci = new BlockingCommandInterpreter(address, 15457);
            CommandResponse response = bci.Execute(new ReadControllerSoftwareVersion());
            // The probe's interpreter is closed as soon as the command returns, before its
            // response is examined.
            bci.Close();
            if (response.Status == CommandResponseStatus.Normal)
                listBoxSystems.Items.Add(String.Format("{0} - software {1}", address, ReadControllerSoftwareVersion.ParseSoftwareRev(response)));
            else
                listBoxSystems.Items.Add(String.Format("{0} - no answer", address));
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            IPAddress address = GetAddress();
            if (address == null) return;
            // The old client is closed before the new one is set, so the form holds only one at a
            // time.
            _form.CloseUdpClient();
            _form.SetUdpClient(new BlockingCommandInterpreter(address, 15457), UdpComm.GetPcIpAddress(address));
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.textBoxAddress = new TextBox { Location = new Point(12, 12), Name = "textBoxAddress", Size = new Size(180, 20) };
            this.buttonFind = new Button { Location = new Point(200, 10), Name = "buttonFind", Text = "Find" };
            this.buttonConnect = new Button { Location = new Point(281, 10), Name = "buttonConnect", Text = "Connect" };
            this.listBoxSystems = new ListBox { Location = new Point(12, 42), Name = "listBoxSystems", Size = new Size(344, 100) };
            this.buttonFind.Click += new EventHandler(this.buttonFind_Click);
            this.buttonConnect.Click += new EventHandler(this.buttonConnect_Click);
            this.SuspendLayout();
            this.AcceptButton = this.buttonConnect;
            this.ClientSize = new Size(368, 154);
            this.Controls.AddRange(new Control[] { this.textBoxAddress, this.buttonFind, this.buttonConnect, this.listBoxSystems });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FindIvSystems";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Find IV Systems";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TextBox textBoxAddress;
        private Button buttonFind;
        private Button buttonConnect;
        private ListBox listBoxSystems;
    }
}
