/*
 * Shows and edits a device's measurement and power settings through the client's register reads
 * and writes. The constructor reads the part number, cut to nine characters, and hides the
 * power-mode controls unless that part type has a charge controller. When not internal, the inputs
 * are made read-only and the Update button is hidden. Refresh clears the fields and reads them
 * back each time the control becomes visible. Update writes them back, and the periodRead flag,
 * shared with the spinner's change event, decides whether the period is written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.UI;
using Fenmelin.Modbus;
using RegisterAddress = Fenmelin.Modbus.Rde300Registers.RegisterAddress;

namespace Fenmelin.RDE_Client
{
    public class RdeSettingsControl : Rde300Control
    {
        #region private members
        /// <summary>
        /// Maps each register to the combo box that edits it. A box's SelectedIndex is the register
        /// value in both directions, so the order of its Items fixes what each choice means.
        /// </summary>
        private Dictionary<RegisterAddress, ComboBox> _comboBoxes;
        private string pcbaPN; //allows us to check for the presence of a charge controller
        private bool periodRead; //set once the measurement period has been read or edited in the spinner
        private IContainer components;
        private Label label3;
        private Label label2;
        private ComboBox comboBoxBroadcast;
        private Label label1;
        private Label label4;
        private ComboBox comboBoxMeasurementInitiation;
        private Button buttonUpdate;
        private Button buttonRefresh;
        private NumericUpDown numericUpDownMeasurementPeriod;
        private Label labelPowerMode;
        private ComboBox comboBoxPowerMode;
        private ComboBox comboBoxOutput;
        #endregion

        #region Constructors
        public RdeSettingsControl(Rde300Client client, bool isInternal)
            : base(client)
        {
            InitializeComponent();
            // Any change to Value, whether typed by the user or set by code, marks the period as
            // known.
            numericUpDownMeasurementPeriod.ValueChanged += (s, a) => periodRead = true;
            VisibleChanged += new EventHandler(RdeSettingsControl_VisibleChanged);
            _comboBoxes = new Dictionary<RegisterAddress, ComboBox>
            {
                {RegisterAddress.ChargeControllerPowerMode, comboBoxPowerMode}
            };

            //check for charge controller, remove combo boxes if it doesn't exist
            HandleRdeAction(() =>
            {
                pcbaPN = (string)ft.ReadRegisters(0, RegisterAddress.PcbaPn)[RegisterAddress.PcbaPn];
            });
            if (pcbaPN != null)
            {
                // Keeps at most the first nine characters. A 12-character string keeps characters
                // 0 to 8, and a 5-character string is unchanged.
                pcbaPN = pcbaPN.Substring(0, pcbaPN.Length > 9 ? 9 : pcbaPN.Length);
            }
            // A null part number, where the read never assigned it, is treated like a part without
            // a charge controller.
            if (pcbaPN == null || !Rde300PartTypes.HasChargeController(pcbaPN))
            {
                comboBoxPowerMode.Visible = false;
                labelPowerMode.Visible = false;
            }

            if (!isInternal)
            {
                var comboBoxes = _comboBoxes.Values.ToList();
                comboBoxes.Add(comboBoxMeasurementInitiation);
                comboBoxes.ForEach(s => UiUtils.ReadOnlyComboBox(s));
                numericUpDownMeasurementPeriod.ReadonlyNumericUpDown();
                buttonUpdate.Visible = false;
            }
        }

        /// <summary>
        /// Because of this handler, every time the control is shown it re-reads the device instead
        /// of showing stale values.
        /// </summary>
        void RdeSettingsControl_VisibleChanged(object sender, EventArgs e)
        {
            //perform a refresh whenever the control is made visible
            if (Visible)
            {
                buttonRefresh_Click(sender, e);
            }
        }
        
        //required for visual studio designer to preview this control without errors
        public RdeSettingsControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers/Overrides
        //reads the rde settings from the board and puts them in their corresponding text boxes
        void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Clears the selections first, so a register whose read fails stays blank instead of
            // keeping its old value.
            var comboBoxes = _comboBoxes.Values.ToList();
            comboBoxes.Add(comboBoxMeasurementInitiation);
            comboBoxes.ForEach(s => { s.SelectedIndex = -1; s.Refresh(); });
            // The flag must be reset after setting Value to 0. A change from a nonzero value fires
            // ValueChanged, which sets periodRead back to true.
            numericUpDownMeasurementPeriod.Value = 0; numericUpDownMeasurementPeriod.Refresh();
            periodRead = false;
            HandleRdeAction(() =>
            {
                pcbaPN = (string)ft.ReadRegisters(0, RegisterAddress.PcbaPn)[RegisterAddress.PcbaPn];
            });
            if (pcbaPN != null)
            {
                pcbaPN = pcbaPN.Substring(0, pcbaPN.Length > 9 ? 9 : pcbaPN.Length);
            }

            HandleRdeAction(() =>
            {
                // A null register value becomes 0. NumericUpDown throws if the value is outside 0
                // to 84600, and in that case periodRead is not set here.
                numericUpDownMeasurementPeriod.Value = (decimal)((float?)ft.ReadRegister(1, RegisterAddress.MeasurementPeriod) ?? 0); //iControl 1
                periodRead = true;
            });

            HandleRdeAction(() =>
            {
                var value = (ushort)ft.ReadRegister(1, RegisterAddress.MeasurementInitiation); //iControl 1
                // A value within the item range selects that item, so 1 selects "Triggered". A
                // value such as 2 leaves no selection.
                comboBoxMeasurementInitiation.SelectedIndex = comboBoxMeasurementInitiation.Items.Count > value ? value : -1;
            });
            foreach (var item in _comboBoxes)
            {

                HandleRdeAction(() =>
                {
                    // The power-mode register is read only when the part has a charge controller.
                    // Otherwise its box stays blank.
                    if (item.Key == RegisterAddress.ChargeControllerPowerMode)
                    {
                        if (pcbaPN != null && Rde300PartTypes.HasChargeController(pcbaPN))
                        {
                            var value = (ushort)ft.ReadRegisters(0, item.Key)[item.Key];
                            item.Value.SelectedIndex = value >= item.Value.Items.Count ? -1 : value;
                        }
                    }
                    else
                    {
                        var value = (ushort)ft.ReadRegisters(0, item.Key)[item.Key];
                        item.Value.SelectedIndex = value >= item.Value.Items.Count ? -1 : value;
                    }
                });
            }
        }
        void buttonUpdate_Click(object sender, EventArgs e)
        {
            // If the device is in Automatic mode, it is switched to Engineering before writing.
            HandleRdeAction(() =>
            {
                var dRemode = ft.ReadSystemMode();
                if (dRemode ==  RDE.RDEMode.Automatic)
                {
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                }

                // The finally block puts the device back into Automatic mode even when a write
                // throws.
                try
                {
                foreach (var item in _comboBoxes)
                {
                    if ((item.Key == RegisterAddress.ChargeControllerPowerMode && pcbaPN != null && Rde300PartTypes.HasChargeController(pcbaPN))
                        || item.Key != RegisterAddress.ChargeControllerPowerMode)
                    {
                        // Boxes with no selection (index -1) are skipped, so a blank field leaves
                        // its register unchanged.
                        if (item.Value.Enabled && item.Value.SelectedIndex > -1)
                        {
                            ft.WriteRegister(item.Key, (ushort)item.Value.SelectedIndex);
                        }
                    }
                }
                if (comboBoxMeasurementInitiation.Enabled && comboBoxMeasurementInitiation.SelectedIndex > -1)
                {
                    // Initiation is read from unit 1 but written to both units 1 and 2.
                    ft.WriteRegister(1, RegisterAddress.MeasurementInitiation, (ushort)comboBoxMeasurementInitiation.SelectedIndex);
                    ft.WriteRegister(2, RegisterAddress.MeasurementInitiation, (ushort)comboBoxMeasurementInitiation.SelectedIndex);
                }
                // The period is written only when it was read or edited since the last refresh.
                if (periodRead)
                {
                    // The decimal spinner value is converted to float for the register write.
                    ft.WriteRegister(1, RegisterAddress.MeasurementPeriod, (float)numericUpDownMeasurementPeriod.Value);
                    ft.WriteRegister(2, RegisterAddress.MeasurementPeriod, (float)numericUpDownMeasurementPeriod.Value);
                }
                }
                finally
                {
                    if (dRemode == RDE.RDEMode.Automatic)
                    {
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                }
            });
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer
        private void InitializeComponent()
        {
            label3 = new Label();
            label2 = new Label();
            comboBoxBroadcast = new ComboBox();
            label1 = new Label();
            label4 = new Label();
            comboBoxMeasurementInitiation = new ComboBox();
            buttonUpdate = new Button();
            buttonRefresh = new Button();
            numericUpDownMeasurementPeriod = new NumericUpDown();
            labelPowerMode = new Label();
            comboBoxPowerMode = new ComboBox();
            comboBoxOutput = new ComboBox();
            ((ISupportInitialize)numericUpDownMeasurementPeriod).BeginInit();
            SuspendLayout();
            // label3
            label3.AutoSize = true;
            label3.Location = new Point(75, 142);
            label3.Name = "label3";
            label3.Size = new Size(58, 13);
            label3.TabIndex = 66;
            label3.Text = "Broadcast:";
            label3.Visible = false;
            // label2
            label2.AutoSize = true;
            label2.Location = new Point(91, 112);
            label2.Name = "label2";
            label2.Size = new Size(42, 13);
            label2.TabIndex = 65;
            label2.Text = "Output:";
            label2.Visible = false;
            // comboBoxBroadcast
            comboBoxBroadcast.FormattingEnabled = true;
            comboBoxBroadcast.Items.AddRange(new object[] { "No", "Yes" });
            comboBoxBroadcast.Location = new Point(148, 139);
            comboBoxBroadcast.Name = "comboBoxBroadcast";
            comboBoxBroadcast.Size = new Size(146, 21);
            comboBoxBroadcast.TabIndex = 64;
            comboBoxBroadcast.Visible = false;
            // label1
            label1.AutoSize = true;
            label1.Location = new Point(12, 46);
            label1.Name = "label1";
            label1.Size = new Size(121, 13);
            label1.TabIndex = 70;
            label1.Text = "Measurement Period (s):";
            // label4
            label4.AutoSize = true;
            label4.Location = new Point(17, 15);
            label4.Name = "label4";
            label4.Size = new Size(116, 13);
            label4.TabIndex = 69;
            label4.Text = "Measurement Initiation:";
            // comboBoxMeasurementInitiation
            comboBoxMeasurementInitiation.FormattingEnabled = true;
            comboBoxMeasurementInitiation.Items.AddRange(new object[] { "Periodic", "Triggered" });
            comboBoxMeasurementInitiation.Location = new Point(148, 12);
            comboBoxMeasurementInitiation.Name = "comboBoxMeasurementInitiation";
            comboBoxMeasurementInitiation.Size = new Size(146, 21);
            comboBoxMeasurementInitiation.TabIndex = 67;
            // buttonUpdate
            buttonUpdate.Location = new Point(125, 415);
            buttonUpdate.Name = "buttonUpdate";
            buttonUpdate.Size = new Size(75, 37);
            buttonUpdate.TabIndex = 72;
            buttonUpdate.Text = "Update";
            buttonUpdate.UseVisualStyleBackColor = true;
            buttonUpdate.Click += new EventHandler(buttonUpdate_Click);
            // buttonRefresh
            buttonRefresh.Location = new Point(30, 415);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(75, 37);
            buttonRefresh.TabIndex = 71;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // numericUpDownMeasurementPeriod
            numericUpDownMeasurementPeriod.Location = new Point(148, 44);
            numericUpDownMeasurementPeriod.Maximum = new decimal(new int[] { 84600, 0, 0, 0 });
            numericUpDownMeasurementPeriod.Name = "numericUpDownMeasurementPeriod";
            numericUpDownMeasurementPeriod.Size = new Size(146, 20);
            numericUpDownMeasurementPeriod.TabIndex = 73;
            numericUpDownMeasurementPeriod.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // labelPowerMode
            labelPowerMode.AutoSize = true;
            labelPowerMode.Location = new Point(63, 79);
            labelPowerMode.Name = "labelPowerMode";
            labelPowerMode.Size = new Size(70, 13);
            labelPowerMode.TabIndex = 75;
            labelPowerMode.Text = "Power Mode:";
            // comboBoxPowerMode
            comboBoxPowerMode.FormattingEnabled = true;
            comboBoxPowerMode.Items.AddRange(new object[] { "External Power", "Self-Powered" });
            comboBoxPowerMode.Location = new Point(148, 76);
            comboBoxPowerMode.Name = "comboBoxPowerMode";
            comboBoxPowerMode.Size = new Size(146, 21);
            comboBoxPowerMode.TabIndex = 74;
            // comboBoxOutput
            comboBoxOutput.FormattingEnabled = true;
            comboBoxOutput.Items.AddRange(new object[] { "Digital", "Analog" });
            comboBoxOutput.Location = new Point(148, 108);
            comboBoxOutput.Name = "comboBoxOutput";
            comboBoxOutput.Size = new Size(146, 21);
            comboBoxOutput.TabIndex = 63;
            comboBoxOutput.Visible = false;
            // RdeSettingsControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelPowerMode);
            Controls.Add(comboBoxPowerMode);
            Controls.Add(numericUpDownMeasurementPeriod);
            Controls.Add(buttonUpdate);
            Controls.Add(buttonRefresh);
            Controls.Add(label1);
            Controls.Add(label4);
            Controls.Add(comboBoxMeasurementInitiation);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(comboBoxBroadcast);
            Controls.Add(comboBoxOutput);
            Name = "RdeSettingsControl";
            Size = new Size(306, 462);
            ((ISupportInitialize)numericUpDownMeasurementPeriod).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
