/*
 * Lets the user choose a part type for a serial number and stores it. The constructor fills a
 * drop-down with the output channel types from the database. OK looks up the channel id for the
 * serial and writes the chosen type's id onto that row. The dialog closes with OK only after the
 * update has run, and Cancel closes it without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Defines the part type of an output channel serial number that TestStart did not find: OK
    /// adds the channel if it is new and sets its type.
    /// </summary>
    public class SerialNumberAssignment : Form
    {
        private BaseDb _dl;
        private ActionsPermissionsManager _apm;
        private string _serialNumber;

        public SerialNumberAssignment(BaseDb dl, ActionsPermissionsManager apm, string serialNumber)
        {
            _dl = dl;
            _apm = apm;
            _serialNumber = serialNumber;
            InitializeComponent();
            textBoxSerialNumber.Text = serialNumber;
            // The combo holds the type objects themselves, so SelectedItem gives back the chosen
            // OutputChannelType with its DatabaseId.
            foreach (OutputChannelType type in OutputChannelType.GetOutputChannelTypes(dl))
                comboBoxPartType.Items.Add(type);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            OutputChannelType type = comboBoxPartType.SelectedItem as OutputChannelType;
            // With nothing chosen, the warning shows and the dialog stays open with no write.
            if (type == null)
            {
                MessageBox.Show("Pick the part type of this serial number.", "Part type", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            int outputChannelId = Part.GetOutputChannelId(_dl, _serialNumber);
            _dl.Execute("update OUTPUT_CHANNEL set OUTPUT_CHANNEL_TYPE_ID = @0 where OUTPUT_CHANNEL_ID = @1", type.DatabaseId, outputChannelId);
            // Setting DialogResult on the modal dialog closes it and tells the caller the type was
            // stored.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.labelSerialNumber = new Label();
            this.textBoxSerialNumber = new TextBox();
            this.labelPartType = new Label();
            this.comboBoxPartType = new ComboBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.AutoSize = true;
            this.labelSerialNumber.Location = new Point(12, 15);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Text = "Serial Number";
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.Location = new Point(110, 12);
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.ReadOnly = true;
            this.textBoxSerialNumber.Size = new Size(220, 20);
            // 
            // labelPartType
            // 
            this.labelPartType.AutoSize = true;
            this.labelPartType.Location = new Point(12, 45);
            this.labelPartType.Name = "labelPartType";
            this.labelPartType.Text = "Part Type";
            // 
            // comboBoxPartType
            // 
            this.comboBoxPartType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPartType.Location = new Point(110, 42);
            this.comboBoxPartType.Name = "comboBoxPartType";
            this.comboBoxPartType.Size = new Size(220, 21);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(174, 80);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(255, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            // 
            // SerialNumberAssignment
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(344, 115);
            this.Controls.AddRange(new Control[] { this.labelSerialNumber, this.textBoxSerialNumber, this.labelPartType, this.comboBoxPartType, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SerialNumberAssignment";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Assign Part Type";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelSerialNumber;
        private TextBox textBoxSerialNumber;
        private Label labelPartType;
        private ComboBox comboBoxPartType;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
