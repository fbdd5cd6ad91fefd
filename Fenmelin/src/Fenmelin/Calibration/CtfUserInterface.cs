/*
 * Manual control window for the calibration test fixture. The constructor shows its state at once.
 * Open opens the device, and Set sends the load number and three switch flags. After each action
 * the state is read back, so the label shows what the fixture reports.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Drives the calibration test fixture by hand: pick a load (0 for none), whether the channel
    /// is connected, the meter's 100 mA range and the DC/DC supply, and Set; the state the fixture
    /// holds is read back.
    /// </summary>
    public class CtfUserInterface : Form
    {
        private readonly CTFUSB _ctf;

        public CtfUserInterface(CTFUSB ctf)
        {
            _ctf = ctf;
            InitializeComponent();
            ShowState();
        }

        private void ShowState()
        {
            // When connected, the state is shown as four hex digits; for example, 42 appears as
            // 0x002A.
            labelState.Text = _ctf.IsConnected()
                ? String.Format("State 0x{0:X4}, firmware {1}", _ctf.GetState(), _ctf.GetFirmwareRevision())
                : "The CTF is not open.";
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            _ctf.Open();
            ShowState();
        }

        private void buttonSet_Click(object sender, EventArgs e)
        {
            // The control's Maximum of 10 and default Minimum of 0 keep the load within 0 to 10.
            _ctf.SetState((int)numericUpDownLoad.Value, checkBoxConnected.Checked, checkBox100mA.Checked, checkBoxDcDcOff.Checked);
            ShowState();
        }

        private void InitializeComponent()
        {
            this.numericUpDownLoad = new NumericUpDown { Location = new Point(80, 12), Maximum = 10, Name = "numericUpDownLoad", Size = new Size(60, 20) };
            this.checkBoxConnected = new CheckBox { AutoSize = true, Location = new Point(12, 42), Name = "checkBoxConnected", Text = "Connected" };
            this.checkBox100mA = new CheckBox { AutoSize = true, Location = new Point(110, 42), Name = "checkBox100mA", Text = "100 mA" };
            this.checkBoxDcDcOff = new CheckBox { AutoSize = true, Location = new Point(200, 42), Name = "checkBoxDcDcOff", Text = "DC/DC off" };
            this.buttonOpen = new Button { Location = new Point(12, 72), Name = "buttonOpen", Text = "Open" };
            this.buttonSet = new Button { Location = new Point(93, 72), Name = "buttonSet", Text = "Set" };
            this.labelState = new Label { AutoSize = true, Location = new Point(12, 105), Name = "labelState" };
            this.buttonOpen.Click += new EventHandler(this.buttonOpen_Click);
            this.buttonSet.Click += new EventHandler(this.buttonSet_Click);
            this.SuspendLayout();
            this.ClientSize = new Size(300, 130);
            this.Controls.AddRange(new Control[] { new Label { AutoSize = true, Location = new Point(12, 15), Text = "Load" }, this.numericUpDownLoad,
                this.checkBoxConnected, this.checkBox100mA, this.checkBoxDcDcOff, this.buttonOpen, this.buttonSet, this.labelState });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "CtfUserInterface";
            this.Text = "CTF Interface";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private NumericUpDown numericUpDownLoad;
        private CheckBox checkBoxConnected;
        private CheckBox checkBox100mA;
        private CheckBox checkBoxDcDcOff;
        private Button buttonOpen;
        private Button buttonSet;
        private Label labelState;
    }
}
