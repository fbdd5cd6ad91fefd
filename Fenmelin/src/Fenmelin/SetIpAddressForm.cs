/*
 * Shows the chamber PLC's current IV system address and writes a new one that the user types in.
 * The dialog closes with OK only after the write succeeds; an unparsable address or a PLC error
 * keeps it open for another try.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace Fenmelin
{
    /// <summary>
    /// Sets the IV system address the chamber PLC sends its UDP messages to.
    /// </summary>
    public class SetIpAddressForm : Form
    {
        private Chamber chamber;
        private Label labelIpAddress;
        private IPAddressControlLib.IPAddressControl ipAddressControl;
        private Button buttonDownload;
        private Button buttonCancel;

        public SetIpAddressForm(Chamber chamber)
        {
            this.chamber = chamber;
            InitializeComponent();
            Text += " - " + chamber.Name;
            // Read once the dialog shows, when the RSLinx hand-off is paused for it.
            Load += (sender, e) => ipAddressControl.Text = chamber.GetIvSysIpAddress();
        }

        private void InitializeComponent()
        {
            this.labelIpAddress = new System.Windows.Forms.Label();
            this.ipAddressControl = new IPAddressControlLib.IPAddressControl();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelIpAddress
            // 
            this.labelIpAddress.AutoSize = true;
            this.labelIpAddress.Location = new System.Drawing.Point(12, 15);
            this.labelIpAddress.Name = "labelIpAddress";
            this.labelIpAddress.Text = "IV System IP Address";
            // 
            // ipAddressControl
            // 
            this.ipAddressControl.AllowInternalTab = false;
            this.ipAddressControl.Location = new System.Drawing.Point(130, 12);
            this.ipAddressControl.Name = "ipAddressControl";
            this.ipAddressControl.Size = new System.Drawing.Size(130, 20);
            this.ipAddressControl.TabIndex = 0;
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(24, 45);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(115, 45);
            this.buttonDownload.TabIndex = 1;
            this.buttonDownload.Text = "Download to PLC";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(145, 45);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(115, 45);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SetIpAddressForm
            // 
            this.AcceptButton = this.buttonDownload;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(274, 102);
            this.Controls.Add(this.labelIpAddress);
            this.Controls.Add(this.ipAddressControl);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetIpAddressForm";
            this.Text = "IV System IP Address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The dialog closes after the write: the chamber reads the new address back on its next
        /// update pass, and asking for it before then would wait for that pass.
        /// </summary>
        private void buttonDownload_Click(object sender, EventArgs e)
        {
            IPAddress address;
            // Whatever form IPAddress accepts is sent in the form IPAddress.ToString gives, not as
            // typed.
            if (!IPAddress.TryParse(ipAddressControl.Text.Trim(), out address))
            {
                MessageBox.Show("Enter an IP address such as 127.0.0.1.");
                return;
            }
            try
            {
                chamber.SetIvSysIpAddress(address.ToString());
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The exception is passed to a new FenmelinException; the user is then told to
                // check RSLinx and the dialog stays open.
                new FenmelinException(ex);
                MessageBox.Show("Error Communicating with PLC, check RSLinx");
            }
        }
    }
}
