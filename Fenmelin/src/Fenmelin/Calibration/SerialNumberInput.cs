/*
 * Collects five serial numbers in a fixed order. A box's index in _boxes matches its label in
 * _labels and the property that reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Scans the barcodes of the board under test, its test fixture, the master chassis and the
    /// two reference meters; Enter moves to the next box, and on the last one it is OK.
    /// </summary>
    public class SerialNumberInput : Form
    {
        private readonly TextBox[] _boxes = new TextBox[5];
        private readonly string[] _labels = { "Output Channel", "Test Fixture", "Master Chassis", "DMM 1", "DMM 2" };

        public SerialNumberInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every "ID" in the text is removed before trimming, so "ID 1234" gives "1234".
        /// </summary>
        public string OutputChannelSerialNumber { get { return _boxes[0].Text.Replace("ID", "").Trim(); } }
        public string TestFixtureSerialNumber { get { return _boxes[1].Text.Trim(); } }
        public string MasterChassisSerialNumber { get { return _boxes[2].Text.Trim(); } }
        public string Dmm1SerialNumber { get { return _boxes[3].Text.Trim(); } }
        public string Dmm2SerialNumber { get { return _boxes[4].Text.Trim(); } }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter is handled, and it is marked handled so the box does not process the key
            // itself.
            if (e.KeyChar != '\r') return;
            e.Handled = true;
            // The sender's position decides the next step: boxes 0 to 3 pass focus on, and the
            // last box closes the dialog with OK.
            int next = Array.IndexOf(_boxes, sender) + 1;
            if (next < _boxes.Length)
                _boxes[next].Focus();
            else
                DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            for (int i = 0; i < _boxes.Length; i++)
            {
                this.Controls.Add(new Label { AutoSize = true, Location = new Point(12, 15 + 30 * i), Text = _labels[i] });
                _boxes[i] = new TextBox { Location = new Point(120, 12 + 30 * i), Name = "textBox" + _labels[i].Replace(" ", ""), Size = new Size(200, 20) };
                _boxes[i].KeyPress += new KeyPressEventHandler(this.textBox_KeyPress);
                this.Controls.Add(_boxes[i]);
            }
            var buttonOK = new Button { DialogResult = DialogResult.OK, Location = new Point(164, 165), Name = "buttonOK", Text = "OK" };
            var buttonCancel = new Button { DialogResult = DialogResult.Cancel, Location = new Point(245, 165), Name = "buttonCancel", Text = "Cancel" };
            this.Controls.AddRange(new Control[] { buttonOK, buttonCancel });
            this.CancelButton = buttonCancel;
            this.ClientSize = new Size(334, 200);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SerialNumberInput";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Enter Barcodes";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
