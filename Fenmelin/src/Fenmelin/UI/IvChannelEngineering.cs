/*
 * Gives one output channel of the instrument a set of manual controls: switching the output on and
 * off, setting the negative rail and output voltage, reading the rails, force voltage and heat
 * sink and probe temperatures, reading the ADC once or in a one-second polling loop, reading and
 * writing single NVM bytes, and sending raw byte strings to an ADC chip. Each click handler builds
 * one command object for this channel and passes it to the owning dialog through Execute. For
 * reads, the handler then parses the response into text boxes on this control. The channel index
 * is fixed at construction, and the polling loop's thread is kept in a per-panel field. The
 * constructor must create the controls before the range lists are filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using log4net;
using SolreNix;
using SolreNix.SystemB;
using System.Globalization;

namespace Fenmelin.UI
{
    /// <summary>
    /// Engineering panel for one output channel. Every command goes through the parent dialog, and
    /// each read only updates its boxes when a response arrives with Normal status.
    /// </summary>
    public class IvChannelEngineering : UserControl
    {
        /// <summary>
        /// Set once in the constructor, and _board is derived from it. For example, channel 1 gives
        /// _board 0 and channel 4 gives _board 3.
        /// </summary>
        public int OneBasedChannel;
        int _board;
        Iv300Engineering _parentDialog;
        /// <summary>
        /// Holds the polling loop started by ReadAdcRawButton_Click. It is null until the first
        /// start and is replaced only after the previous thread has ended.
        /// </summary>
        private Thread debugThread;
        /// <summary>
        /// Written by the UI thread on each click and by the loop thread when it sees a bad read.
        /// It is read by the loop at the top of every pass.
        /// </summary>
        private static bool debugAdc = false;

        /// <summary>
        /// Builds and shows a modal prompt with a label, a text box pre-filled from value, and OK
        /// and Cancel buttons. It returns which button closed it, and value carries the edited text
        /// back to the caller.
        /// </summary>
        public static DialogResult InputBox(String title, String promptText, ref string value)
        {
            Form form = new Form();
            Label l = new Label();
            TextBox tb = new TextBox();
            Button okButton = new Button();
            Button cancelButton = new Button();

            form.Text = title;
            l.Text = promptText;
            tb.Text = value;
            okButton.Text = "OK";
            cancelButton.Text = "Cancel";

            okButton.DialogResult = DialogResult.OK;
            cancelButton.DialogResult = DialogResult.Cancel;
            l.SetBounds(9, 20, 372, 13);
            tb.SetBounds(12, 36, 372, 20);
            okButton.SetBounds(228, 72, 75, 23);
            cancelButton.SetBounds(309, 72, 75, 23);

            l.AutoSize = true;
            // Adding Right to the text box's anchors makes it stretch with the form when the form
            // is widened below.
            tb.Anchor |= AnchorStyles.Right;
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // This starting size is set before the controls are added. The width is then
            // recomputed from the label once the label has sized itself.
            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { l, tb, okButton, cancelButton });
   
            // The dialog is at least 300 pixels wide and widens to fit a long prompt label.
            form.ClientSize = new Size(Math.Max(300, l.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // These two settings let Enter act as OK and Escape act as Cancel, in addition to
            // clicking the buttons.
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;

            // Blocks until a button with a DialogResult, or the window's close box, ends the
            // dialog.
            DialogResult dialogResult = form.ShowDialog();
            // The text is copied back even when the dialog is cancelled, so callers must check the
            // returned result to tell OK from Cancel.
            value = tb.Text;

            return dialogResult;
        }

                
        /// <summary>
        /// Sets the channel fields, then builds the controls, then fills the range lists in that
        /// order. The combo boxes only exist after InitializeComponent has run.
        /// </summary>
        public IvChannelEngineering(Iv300Engineering parentDialog, int OneBasedChannel)
        {
            this.OneBasedChannel = OneBasedChannel;
            // Most commands address the channel zero-based through _board. The force-voltage read
            // is the exception and takes the one-based number.
            this._board = OneBasedChannel - 1;
            this._parentDialog = parentDialog;
            InitializeComponent();
            InitializeAdcScales();
            
        }

        /// <summary>
        /// Called only from the constructor. A second call would append a further copy of the
        /// items, and the indexes past the first set would then be sent as range bytes.
        /// </summary>
        private void InitializeAdcScales()
        {
            string [] amprangeNames = {"I0 - 20 A", "I1 - 5 A", "I2 - 1 A", 
                                       "I3 - 100 mA", "I4 - 10 mA", "I5 - 1 mA", "I6 - 100 µA"};
            // Item order sets the range byte sent to the instrument: index 0 is I0 (20 A) through
            // index 6 for I6 (100 µA). The voltage list maps the same way, V0 to 0, V1 to 1, V2 to
            // 2.
            foreach (string name in amprangeNames) AmpScaleComboBox.Items.Add(name);
            VoltageScaleComboBox.Items.Add("V0 - 200 V");
            VoltageScaleComboBox.Items.Add("V1 - 20 V");
            VoltageScaleComboBox.Items.Add("V2 - 2 V");
        }

        /// <summary>
        /// Single path to the instrument for every handler, including the polling thread. Callers
        /// treat a null result as no response and check Status before parsing.
        /// </summary>
        private CommandResponse Execute(UdpCommand command)
        {
            return _parentDialog.Execute(command);
        }

        /// <summary>
        /// The response is not examined, so the panel shows nothing whether or not the channel
        /// switched on.
        /// </summary>
        private void buttonEnableOutput_Click(object sender, EventArgs e)
        {
            UdpCommand command = new TurnOutputChannelOn(_board);
            Execute(command);
        }

        /// <summary>
        /// As with enabling, the response is ignored and no result is shown.
        /// </summary>
        private void buttonDisableOutput_Click(object sender, EventArgs e)
        {
            UdpCommand command = new TurnOutputChannelOff(_board);
            Execute(command);
        }

        private void buttonSetOutputChannelHvpsm_Click(object sender, EventArgs e)
        {   // -4V = 0, -22V = 1
            // The instrument encodes the negative rail as 0 for -4 V and 1 for -22 V. Any state
            // other than -4 checked, including neither checked, sends 1.
            int value = (radioButtonMinus4.Checked ? 0 : 1);
           
            UdpCommand command = new SetOutputChannelHvpsMinusSetting(_board, value);
            Execute(command);
        }

        /// <summary>
        /// Both rail boxes are filled from the same response, so they always show values from one
        /// read. A failed read leaves both unchanged.
        /// </summary>
        private void buttonReadRails_Click(object sender, EventArgs e)
        {
            CommandResponse response = Execute(new ReadRailsCommand(_board));
            if (response != null && CommandResponseStatus.Normal == response.Status)
            {
                textBoxHvpsm.Text = ReadRailsCommand.ParseHvpsm(response).ToString();
                textBoxHvpsp.Text = ReadRailsCommand.ParseHvpsp(response).ToString();
            }
        }

        private void buttonReadVf_Click(object sender, EventArgs e)
        {
            CommandResponse response = Execute(new ReadForceVoltageCommand(OneBasedChannel));
            if (response != null && CommandResponseStatus.Normal == response.Status)
            {
                textBoxVF.Text = ReadForceVoltageCommand.ParseResponse(response).ToString(); 
            }
        }

        private void buttonReadHeatSinks_Click(object sender, EventArgs e)
        {
            // The heat sink read addresses the channel through _board, like every command here
            // except the force-voltage read.
            CommandResponse response = Execute(new ReadHeatSinkThermistorCommand(_board));
            if (response != null && CommandResponseStatus.Normal == response.Status)
            {
                List<double> temperatures = ReadHeatSinkThermistorCommand.ParseResponses(response);
                // The parsed list needs at least two entries: main heat sink first, auxiliary
                // second.
                textBoxHeatSinkTemp1.Text = temperatures[0].ToString();
                textBoxHeatSinkTemp2.Text = temperatures[1].ToString();
            }
        }

        private void buttonSetOutputVoltage_Click(object sender, EventArgs e)
        {
            // For example, "12.5" under a culture that uses a dot sends 12.5f. Text that does not
            // parse sends nothing and shows the warning instead. No range check is made here
            // before sending.
            float outputVoltage = 0;
            // TryParse uses the current culture, so the decimal separator follows the Windows
            // regional settings.
            if (float.TryParse(SetVoltsBox.Text, out outputVoltage))
            {
                UdpCommand command = new SetOutputVoltageCommand(_board, outputVoltage);
                Execute(command);
            }
            else
            {
                MessageBox.Show("Please enter a valid output voltage","Invalid voltage",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        
        /// <summary>
        /// button1 is created hidden in InitializeComponent, so this handler runs only once that
        /// button is shown. Its text switches between "Start Loop" and "Stop" to match the flag.
        /// </summary>
        private void ReadAdcRawButton_Click(object sender, EventArgs e)
        {
             // The flag is static, so it is shared by every channel panel. It is toggled before
             // the thread check so that a second click only clears it, and the running loop sees
             // this at its next pass and exits.
             debugAdc = !debugAdc;
             this.button1.Text = (debugAdc) ? "Stop" : "Start Loop"; 
            // A new loop starts only when no earlier one is alive, so a quick Stop then Start
            // while the old thread sleeps just re-arms the flag for the old thread.
            if (debugThread == null || !(debugThread.IsAlive))
            { 
               CommandResponse response = null;
               int voltageindex = VoltageScaleComboBox.SelectedIndex;
               int ampindex = AmpScaleComboBox.SelectedIndex;
               byte chip;  
               byte range;
               if (this.AdcAmpsButton.Checked)
               { 
                 // Selecting Amps takes the range from the amp list, whose index runs from 0 for
                 // I0 to 6 for I6.
                 chip = (byte) 1;  // 1 here is Amps chip = 1;
                 // With nothing selected SelectedIndex is -1, and the unchecked cast sends 255 as
                 // the range.
                 range = (byte) AmpScaleComboBox.SelectedIndex;
               }  
               else
               { 
                 // Any state other than Amps checked, including neither radio button checked,
                 // reads the volts chip with the voltage list's index.
                 chip = (byte) 2;  // 2 here is 'Volts' chip = 2; 
                 range = (byte) VoltageScaleComboBox.SelectedIndex; 
               }
               // The chip and range are captured when the loop starts. Changing the selection
               // afterwards has no effect until the loop is restarted.
               ParameterizedThreadStart ts = delegate(object argument)
                {
  
                    while (debugAdc) 
                    {
                        // Polls once per second. Each pass calls Execute from this background
                        // thread, not the UI thread.
                        Thread.Sleep(1000);
                        response = Execute(new ReadPhyscialFixedScaleCommand(_board, chip, range, 1));
                        // A missing response ends the loop but leaves the flag set, so the button
                        // text still reads "Stop".
                        if (response == null)
                        {
                            return;
                        }
                        // A response with a status other than Normal is skipped, and the loop
                        // carries on polling at the next pass.
                        if (CommandResponseStatus.Normal == response.Status)
                        {
                            float calibrated = ReadPhyscialFixedScaleCommand.ParseCalibratedValue(response);
                            float ampsvolts = ReadPhyscialFixedScaleCommand.ParseRawValue(response);
                            // A calibrated value above 1.0 counts as a bad read and stops the
                            // loop.
                            if (calibrated > 1.0f) { MessageBox.Show("Error Reading"); debugAdc = false; }
                        }
                   }
                   return;
                 };
                 // A new Thread object is created for each start, and debugThread is overwritten
                 // to point at it.
                 debugThread = new Thread(ts);
                 // As a background thread it does not keep the process alive when the application
                 // closes.
                 debugThread.IsBackground = true;
                 debugThread.Start(); 
            }
       }

        /// <summary>
        /// One-shot ADC read that uses the same chip and range encoding as the polling loop, and
        /// shows the results in the two boxes.
        /// </summary>
        private void ReadAdcButton_Click(object sender, EventArgs e)
        {
            CommandResponse response = null;
            int voltageindex = VoltageScaleComboBox.SelectedIndex;
            int ampindex = AmpScaleComboBox.SelectedIndex;

            byte chip;  // 1 here is Amps, 2 here is Volts chip
            byte range;
            if (this.AdcAmpsButton.Checked)
            { chip = 1;
            // The range byte is the combo index, so the list order in InitializeAdcScales must
            // match the instrument's range numbering.
            range = (byte)AmpScaleComboBox.SelectedIndex;
            }  // 1 here is Amps chip = 1;
            else
            { chip = 2;
            range = (byte)VoltageScaleComboBox.SelectedIndex;
            } // 2 here is 'Volts' chip = 2;


            response = Execute(new ReadPhyscialFixedScaleCommand(_board, chip, range, 1));
            // No response leaves both result boxes showing their previous text.
            if (response == null)
            {
                return;
            }
            if (CommandResponseStatus.Normal == response.Status)
            {
                float calibrated = ReadPhyscialFixedScaleCommand.ParseCalibratedValue(response);
                float ampsvolts = ReadPhyscialFixedScaleCommand.ParseRawValue(response);
                // The current is scaled to a readable unit using its magnitude. For example,
                // 0.0004 A is shown as "400.000 uA", 0.25 A as "250.000 mA", and 2.5 A as "2.500
                // A". A negative value takes the same branch as its absolute value, so -0.0004 A
                // gives "-400.000 uA".
                if (chip == 1)
                {
                  //turn amps into uamps 
                  if (Math.Abs(calibrated) < 0.001)  { calibrated = calibrated * 1000000.0f; CalibratedReadResultBox.Text = calibrated.ToString("F3",CultureInfo.InvariantCulture) + " uA"; }
                  //turn amps into mA
                  else if (Math.Abs(calibrated) < 1)  { calibrated = calibrated * 1000.0f; CalibratedReadResultBox.Text = calibrated.ToString("F3",CultureInfo.InvariantCulture) + " mA";}
                  //read the amps as amps
                  else { CalibratedReadResultBox.Text = calibrated.ToString("F3",CultureInfo.InvariantCulture) + " A"; }
                }
                else
                {
                    // Volts are shown to four decimals. Like the current readouts, they use the
                    // invariant culture, so the decimal separator is always a dot whatever the
                    // regional settings.
                    CalibratedReadResultBox.Text = calibrated.ToString("F4",CultureInfo.InvariantCulture) + " V"; 
                 }   
               // The raw amplifier value is always shown in volts, whichever chip was read.
               AmplifierVoltsBox.Text = ampsvolts.ToString("F4",CultureInfo.InvariantCulture) + " V"; 
                
            }

        }

        /// <summary>
        /// Reads the byte stored at the hex address in the address box into the value box. If the
        /// response is missing or not Normal, the value box keeps its previous value.
        /// </summary>
        private void ReadNvmAddressButton_Click(object sender, EventArgs e)
        {
            // The address box allows 0 to 32768, entered in hex.
            int address = (int) this.numericUpDownNvmAddress.Value;
            // Reads exactly one byte at the given address.
            CommandResponse response = Execute(new ReadNvmCommand(_board, address, 1));

            if (response != null && CommandResponseStatus.Normal == response.Status)
            {
                // Setting Value throws if the parsed byte is outside the box's 0 to 255 range.
                this.numericUpDownNvmValue.Value = ReadNvmCommand.ParseReponse(response);
            }
        }

        private void SetNvmAddressButton_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show(
                "Are you sure you want to overwrite output channel memory?",
                "System corruption warning",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation);
            // Only an explicit Yes writes. No or closing the box leaves memory untouched.
            if (DialogResult.Yes != dr) { return; }

            int address = (int) this.numericUpDownNvmAddress.Value;
            // The value box is capped at 255, so the byte cast keeps the value intact.
            byte[] dataBytes = { (byte)this.numericUpDownNvmValue.Value };
            // The write's response is not checked or shown. Reading the same address afterwards is
            // the way to see what was stored.
            Execute(new WriteNvmCommand(_board, address, dataBytes));
        }

        /// <summary>
        /// Each of the three readings is filled only if its key is present in the parsed result.
        /// </summary>
        private void ReadTCButton_Click(object sender, EventArgs e)
        {
            CommandResponse response = Execute(new ReadTemperatureCommand(_board));
            if (response != null && CommandResponseStatus.Normal == response.Status)
            {
                Dictionary<ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings, double> result = ReadTemperatureCommand.ParseResponse(response);
                if (result.ContainsKey(ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.TC_CALIBRATED))
                {
                    // Unlike the RTD readings, the thermocouple value is shown as parsed, with no
                    // "N/A" substitution.
                    TCResultBox.Text = result[ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.TC_CALIBRATED].ToString();
                }
                if (result.ContainsKey(ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.RTD_3_WIRE_CALIBRATED))
                {
                    double rtd = result[ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.RTD_3_WIRE_CALIBRATED];
                    // A reading of -1.0 marks an RTD with no result and is shown as "N/A". A key
                    // missing from the result leaves the previous text in place.
                    textBoxRtd3Wire.Text = (rtd == -1.0) ? "N/A" : rtd.ToString();
                }
                if (result.ContainsKey(ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.RTD_4_WIRE_CALIBRATED))
                {
                    double rtd = result[ReadTemperatureCommand.Iv300OutputChannelTemperatureReadings.RTD_4_WIRE_CALIBRATED];
                    textBoxRtd4Wire.Text = (rtd == -1.0) ? "N/A" : rtd.ToString();
                }
            }
        }

        /// <summary>
        /// Sends raw bytes typed by the user to the selected ADC chip and shows the returned data
        /// in a message box.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
           
            // The default text pre-fills the prompt as an example command.
            string value = "77 00"; 
            
            // Cancel or closing the prompt sends nothing.
            if (InputBox("Debug ADC", "Enter Byte Commands [Space separated between byte increments]", ref value) != DialogResult.OK)
            {
                return;
            }
            // Splitting on null separators splits on any whitespace, and empty entries are
            // dropped, so repeated spaces are harmless.
            string[] substrings = value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string debugStr = "";
            // An empty separator joins the tokens back to back, so "77 00" becomes "7700".
            debugStr = String.Join(debugStr,substrings);
            // Each pair of characters becomes one byte, so "7700" gives 0x77, 0x00. Pairing runs
            // over the joined string, not per token, so each token should hold exactly two hex
            // digits.
            byte[] command;
            try
            {
                // For example, "77 0" joins to "770", which has an odd length and lands in the
                // catch below instead of being sent.
                command = StringToByteArray(debugStr);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                MessageBox.Show("Please enter two hex digits per byte", "Invalid command",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The length sent is the token count. With "77 00" that is 2, which matches the byte
            // count only when every token has two digits.
            int len = substrings.Length;
                        
            CommandResponse response = null;
            int voltageindex = VoltageScaleComboBox.SelectedIndex;
            int ampindex = AmpScaleComboBox.SelectedIndex;
            byte chipType;
            if (this.AdcAmpsButton.Checked)
                chipType = (byte) 1;  // 1 here is Amps chip = 1;
            else
                chipType = (byte) 2;  // 2 here is 'Volts' chip = 2; 
           
            // The chip byte uses the same numbering as the ADC reads: 1 for the amps chip, 2 for
            // the volts chip.
            response = Execute(new AdcDirectCommand(_board, chipType, len, command));
            // No response, or a status other than Normal, ends the handler without a message.
            if (response == null)
            {
                return;
            }
            if (CommandResponseStatus.Normal == response.Status)
            {
                
                MessageBox.Show(AdcDirectCommand.GetDataString(response));
            }
        }

            

        /// <summary>
        /// Reads two hex digits per byte, e.g. "0A1F" gives 0x0A, 0x1F. Convert.ToByte throws
        /// FormatException on a non-hex pair. An odd length makes the last Substring run past the
        /// end and throw.
        /// </summary>
        public static byte[] StringToByteArray(string hex) {
            // Each loop step consumes two characters, so "0A1F" runs for i = 0 and i = 2 and fills
            // two bytes.
            int NumberChars = hex.Length;
            // Integer division gives the byte count, for example 4 characters give 2 bytes.
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                 bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }


#region Designer Generated Code
        /// <summary>
        /// Disposes the designer container when disposing is true, then always runs the base class
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Creates every child control, sets its layout, and wires the click handlers to the
        /// methods above. Layout is suspended while the controls are added and resumed at the end.
        /// The two NVM boxes are wrapped in BeginInit and EndInit so that their Hexadecimal and
        /// Maximum settings are applied together. The address box accepts 0 to 32768 and the value
        /// box 0 to 255, both entered in hex.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonSetoutputVoltage = new System.Windows.Forms.Button();
            this.SetVoltsBox = new System.Windows.Forms.TextBox();
            this.CalibratedReadResultBox = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.AmplifierVoltsBox = new System.Windows.Forms.TextBox();
            this.ReadAdcButton = new System.Windows.Forms.Button();
            this.VoltageScaleComboBox = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.AdcVoltsButton = new System.Windows.Forms.RadioButton();
            this.AmpScaleComboBox = new System.Windows.Forms.ComboBox();
            this.AdcAmpsButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.buttonSetOutputChannelHvpsm = new System.Windows.Forms.Button();
            this.radioButtonMinus22 = new System.Windows.Forms.RadioButton();
            this.radioButtonMinus4 = new System.Windows.Forms.RadioButton();
            this.textBoxHvpsp = new System.Windows.Forms.TextBox();
            this.textBoxHvpsm = new System.Windows.Forms.TextBox();
            this.buttonReadRails = new System.Windows.Forms.Button();
            this.textBoxVF = new System.Windows.Forms.TextBox();
            this.buttonReadVf = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxRtd4Wire = new System.Windows.Forms.TextBox();
            this.textBoxRtd3Wire = new System.Windows.Forms.TextBox();
            this.ReadTCButton = new System.Windows.Forms.Button();
            this.TCResultBox = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.buttonDisableOutput = new System.Windows.Forms.Button();
            this.buttonEnableOutput = new System.Windows.Forms.Button();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SetNvmAddressButton = new System.Windows.Forms.Button();
            this.ReadNvmAddressButton = new System.Windows.Forms.Button();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxHeatSinkTemp2 = new System.Windows.Forms.TextBox();
            this.textBoxHeatSinkTemp1 = new System.Windows.Forms.TextBox();
            this.buttonReadHeatSinks = new System.Windows.Forms.Button();
            this.numericUpDownNvmValue = new LeadingZeroNumericUpDown();
            this.numericUpDownNvmAddress = new LeadingZeroNumericUpDown();
            this.groupBox5.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNvmValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNvmAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonSetoutputVoltage
            // 
            this.buttonSetoutputVoltage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSetoutputVoltage.Location = new System.Drawing.Point(155, 13);
            this.buttonSetoutputVoltage.Name = "buttonSetoutputVoltage";
            this.buttonSetoutputVoltage.Size = new System.Drawing.Size(120, 30);
            this.buttonSetoutputVoltage.TabIndex = 7;
            this.buttonSetoutputVoltage.Text = "Set Output Voltage";
            this.buttonSetoutputVoltage.UseVisualStyleBackColor = true;
            this.buttonSetoutputVoltage.Click += new System.EventHandler(this.buttonSetOutputVoltage_Click);
            // 
            // SetVoltsBox
            // 
            this.SetVoltsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SetVoltsBox.Location = new System.Drawing.Point(6, 19);
            this.SetVoltsBox.Name = "SetVoltsBox";
            this.SetVoltsBox.Size = new System.Drawing.Size(100, 20);
            this.SetVoltsBox.TabIndex = 6;
            // 
            // CalibratedReadResultBox
            // 
            this.CalibratedReadResultBox.Location = new System.Drawing.Point(155, 110);
            this.CalibratedReadResultBox.Name = "CalibratedReadResultBox";
            this.CalibratedReadResultBox.Size = new System.Drawing.Size(134, 20);
            this.CalibratedReadResultBox.TabIndex = 40;
            this.CalibratedReadResultBox.TabStop = false;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.button2);
            this.groupBox5.Controls.Add(this.button1);
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Controls.Add(this.CalibratedReadResultBox);
            this.groupBox5.Controls.Add(this.AmplifierVoltsBox);
            this.groupBox5.Controls.Add(this.ReadAdcButton);
            this.groupBox5.Controls.Add(this.VoltageScaleComboBox);
            this.groupBox5.Controls.Add(this.label18);
            this.groupBox5.Controls.Add(this.AdcVoltsButton);
            this.groupBox5.Controls.Add(this.AmpScaleComboBox);
            this.groupBox5.Controls.Add(this.AdcAmpsButton);
            this.groupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox5.Location = new System.Drawing.Point(10, 200);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(295, 141);
            this.groupBox5.TabIndex = 36;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "I/V Measurement";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(237, 74);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(52, 30);
            this.button2.TabIndex = 43;
            this.button2.Text = "Debug";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(185, 7);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 30);
            this.button1.TabIndex = 42;
            this.button1.Text = "Start Loop";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.ReadAdcRawButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(150, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "Calibrated Read";
            // 
            // AmplifierVoltsBox
            // 
            this.AmplifierVoltsBox.Location = new System.Drawing.Point(10, 110);
            this.AmplifierVoltsBox.Name = "AmplifierVoltsBox";
            this.AmplifierVoltsBox.Size = new System.Drawing.Size(129, 20);
            this.AmplifierVoltsBox.TabIndex = 36;
            this.AmplifierVoltsBox.TabStop = false;
            // 
            // ReadAdcButton
            // 
            this.ReadAdcButton.Location = new System.Drawing.Point(185, 39);
            this.ReadAdcButton.Name = "ReadAdcButton";
            this.ReadAdcButton.Size = new System.Drawing.Size(90, 30);
            this.ReadAdcButton.TabIndex = 12;
            this.ReadAdcButton.Text = "Read";
            this.ReadAdcButton.UseVisualStyleBackColor = true;
            this.ReadAdcButton.Click += new System.EventHandler(this.ReadAdcButton_Click);
            // 
            // VoltageScaleComboBox
            // 
            this.VoltageScaleComboBox.FormattingEnabled = true;
            this.VoltageScaleComboBox.Location = new System.Drawing.Point(10, 46);
            this.VoltageScaleComboBox.Name = "VoltageScaleComboBox";
            this.VoltageScaleComboBox.Size = new System.Drawing.Size(68, 21);
            this.VoltageScaleComboBox.TabIndex = 10;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(7, 91);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(72, 13);
            this.label18.TabIndex = 35;
            this.label18.Text = "Amplifier Volts";
            // 
            // AdcVoltsButton
            // 
            this.AdcVoltsButton.AutoSize = true;
            this.AdcVoltsButton.Location = new System.Drawing.Point(20, 23);
            this.AdcVoltsButton.Name = "AdcVoltsButton";
            this.AdcVoltsButton.Size = new System.Drawing.Size(48, 17);
            this.AdcVoltsButton.TabIndex = 8;
            this.AdcVoltsButton.TabStop = true;
            this.AdcVoltsButton.Text = "Volts";
            this.AdcVoltsButton.UseVisualStyleBackColor = true;
            // 
            // AmpScaleComboBox
            // 
            this.AmpScaleComboBox.FormattingEnabled = true;
            this.AmpScaleComboBox.Location = new System.Drawing.Point(99, 46);
            this.AmpScaleComboBox.Name = "AmpScaleComboBox";
            this.AmpScaleComboBox.Size = new System.Drawing.Size(73, 21);
            this.AmpScaleComboBox.TabIndex = 11;
            // 
            // AdcAmpsButton
            // 
            this.AdcAmpsButton.AutoSize = true;
            this.AdcAmpsButton.Location = new System.Drawing.Point(118, 23);
            this.AdcAmpsButton.Name = "AdcAmpsButton";
            this.AdcAmpsButton.Size = new System.Drawing.Size(51, 17);
            this.AdcAmpsButton.TabIndex = 9;
            this.AdcAmpsButton.TabStop = true;
            this.AdcAmpsButton.Text = "Amps";
            this.AdcAmpsButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.SetVoltsBox);
            this.groupBox1.Controls.Add(this.buttonSetoutputVoltage);
            this.groupBox1.Location = new System.Drawing.Point(10, 140);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(295, 54);
            this.groupBox1.TabIndex = 37;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "OutputVoltage";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.buttonSetOutputChannelHvpsm);
            this.groupBox12.Controls.Add(this.radioButtonMinus22);
            this.groupBox12.Controls.Add(this.radioButtonMinus4);
            this.groupBox12.Location = new System.Drawing.Point(10, 80);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(295, 54);
            this.groupBox12.TabIndex = 52;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "OC HVPS-";
            // 
            // buttonSetOutputChannelHvpsm
            // 
            this.buttonSetOutputChannelHvpsm.Location = new System.Drawing.Point(155, 19);
            this.buttonSetOutputChannelHvpsm.Name = "buttonSetOutputChannelHvpsm";
            this.buttonSetOutputChannelHvpsm.Size = new System.Drawing.Size(120, 30);
            this.buttonSetOutputChannelHvpsm.TabIndex = 5;
            this.buttonSetOutputChannelHvpsm.Text = "Set DC-DC";
            this.buttonSetOutputChannelHvpsm.UseVisualStyleBackColor = true;
            this.buttonSetOutputChannelHvpsm.Click += new System.EventHandler(this.buttonSetOutputChannelHvpsm_Click);
            // 
            // radioButtonMinus22
            // 
            this.radioButtonMinus22.AutoSize = true;
            this.radioButtonMinus22.Location = new System.Drawing.Point(6, 19);
            this.radioButtonMinus22.Name = "radioButtonMinus22";
            this.radioButtonMinus22.Size = new System.Drawing.Size(47, 17);
            this.radioButtonMinus22.TabIndex = 3;
            this.radioButtonMinus22.TabStop = true;
            this.radioButtonMinus22.Text = "-22V";
            this.radioButtonMinus22.UseVisualStyleBackColor = true;
            // 
            // radioButtonMinus4
            // 
            this.radioButtonMinus4.AutoSize = true;
            this.radioButtonMinus4.Location = new System.Drawing.Point(59, 19);
            this.radioButtonMinus4.Name = "radioButtonMinus4";
            this.radioButtonMinus4.Size = new System.Drawing.Size(41, 17);
            this.radioButtonMinus4.TabIndex = 4;
            this.radioButtonMinus4.TabStop = true;
            this.radioButtonMinus4.Text = "-4V";
            this.radioButtonMinus4.UseVisualStyleBackColor = true;
            // 
            // textBoxHvpsp
            // 
            this.textBoxHvpsp.Location = new System.Drawing.Point(17, 78);
            this.textBoxHvpsp.Name = "textBoxHvpsp";
            this.textBoxHvpsp.Size = new System.Drawing.Size(83, 20);
            this.textBoxHvpsp.TabIndex = 59;
            this.textBoxHvpsp.TabStop = false;
            // 
            // textBoxHvpsm
            // 
            this.textBoxHvpsm.Location = new System.Drawing.Point(17, 37);
            this.textBoxHvpsm.Name = "textBoxHvpsm";
            this.textBoxHvpsm.Size = new System.Drawing.Size(83, 20);
            this.textBoxHvpsm.TabIndex = 58;
            this.textBoxHvpsm.TabStop = false;
            // 
            // buttonReadRails
            // 
            this.buttonReadRails.Location = new System.Drawing.Point(138, 49);
            this.buttonReadRails.Name = "buttonReadRails";
            this.buttonReadRails.Size = new System.Drawing.Size(90, 30);
            this.buttonReadRails.TabIndex = 14;
            this.buttonReadRails.Text = "ReadRails";
            this.buttonReadRails.UseVisualStyleBackColor = true;
            this.buttonReadRails.Click += new System.EventHandler(this.buttonReadRails_Click);
            // 
            // textBoxVF
            // 
            this.textBoxVF.Location = new System.Drawing.Point(17, 133);
            this.textBoxVF.Name = "textBoxVF";
            this.textBoxVF.Size = new System.Drawing.Size(83, 20);
            this.textBoxVF.TabIndex = 67;
            this.textBoxVF.TabStop = false;
            // 
            // buttonReadVf
            // 
            this.buttonReadVf.Location = new System.Drawing.Point(138, 116);
            this.buttonReadVf.Name = "buttonReadVf";
            this.buttonReadVf.Size = new System.Drawing.Size(90, 30);
            this.buttonReadVf.TabIndex = 15;
            this.buttonReadVf.Text = "Read VF";
            this.buttonReadVf.UseVisualStyleBackColor = true;
            this.buttonReadVf.Click += new System.EventHandler(this.buttonReadVf_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.buttonReadRails);
            this.groupBox2.Controls.Add(this.textBoxHvpsm);
            this.groupBox2.Controls.Add(this.textBoxHvpsp);
            this.groupBox2.Controls.Add(this.textBoxVF);
            this.groupBox2.Controls.Add(this.buttonReadVf);
            this.groupBox2.Location = new System.Drawing.Point(311, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(252, 163);
            this.groupBox2.TabIndex = 68;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Internal Voltages";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(18, 113);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(73, 13);
            this.label11.TabIndex = 70;
            this.label11.Text = "Force Voltage";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(18, 61);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 13);
            this.label10.TabIndex = 69;
            this.label10.Text = "Positive Rail";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 68;
            this.label4.Text = "Negative Rail";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.textBoxRtd4Wire);
            this.groupBox3.Controls.Add(this.textBoxRtd3Wire);
            this.groupBox3.Controls.Add(this.ReadTCButton);
            this.groupBox3.Controls.Add(this.TCResultBox);
            this.groupBox3.Location = new System.Drawing.Point(10, 347);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(295, 94);
            this.groupBox3.TabIndex = 69;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Temperature";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 18);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(21, 13);
            this.label9.TabIndex = 76;
            this.label9.Text = "TC";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 71);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(38, 13);
            this.label8.TabIndex = 75;
            this.label8.Text = "4 Wire";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 43);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 13);
            this.label7.TabIndex = 74;
            this.label7.Text = "3 Wire";
            // 
            // textBoxRtd4Wire
            // 
            this.textBoxRtd4Wire.Location = new System.Drawing.Point(51, 68);
            this.textBoxRtd4Wire.Name = "textBoxRtd4Wire";
            this.textBoxRtd4Wire.Size = new System.Drawing.Size(80, 20);
            this.textBoxRtd4Wire.TabIndex = 73;
            this.textBoxRtd4Wire.TabStop = false;
            // 
            // textBoxRtd3Wire
            // 
            this.textBoxRtd3Wire.Location = new System.Drawing.Point(51, 40);
            this.textBoxRtd3Wire.Name = "textBoxRtd3Wire";
            this.textBoxRtd3Wire.Size = new System.Drawing.Size(80, 20);
            this.textBoxRtd3Wire.TabIndex = 72;
            this.textBoxRtd3Wire.TabStop = false;
            // 
            // ReadTCButton
            // 
            this.ReadTCButton.Location = new System.Drawing.Point(185, 34);
            this.ReadTCButton.Name = "ReadTCButton";
            this.ReadTCButton.Size = new System.Drawing.Size(90, 30);
            this.ReadTCButton.TabIndex = 13;
            this.ReadTCButton.Text = "Read";
            this.ReadTCButton.UseVisualStyleBackColor = true;
            this.ReadTCButton.Click += new System.EventHandler(this.ReadTCButton_Click);
            // 
            // TCResultBox
            // 
            this.TCResultBox.Location = new System.Drawing.Point(51, 14);
            this.TCResultBox.Name = "TCResultBox";
            this.TCResultBox.Size = new System.Drawing.Size(80, 20);
            this.TCResultBox.TabIndex = 71;
            this.TCResultBox.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.buttonDisableOutput);
            this.groupBox4.Controls.Add(this.buttonEnableOutput);
            this.groupBox4.Location = new System.Drawing.Point(10, 8);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(295, 66);
            this.groupBox4.TabIndex = 70;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Enabled";
            // 
            // buttonDisableOutput
            // 
            this.buttonDisableOutput.Location = new System.Drawing.Point(153, 19);
            this.buttonDisableOutput.Name = "buttonDisableOutput";
            this.buttonDisableOutput.Size = new System.Drawing.Size(125, 30);
            this.buttonDisableOutput.TabIndex = 2;
            this.buttonDisableOutput.Text = "Disable Output";
            this.buttonDisableOutput.UseVisualStyleBackColor = true;
            this.buttonDisableOutput.Click += new System.EventHandler(this.buttonDisableOutput_Click);
            // 
            // buttonEnableOutput
            // 
            this.buttonEnableOutput.Location = new System.Drawing.Point(6, 21);
            this.buttonEnableOutput.Name = "buttonEnableOutput";
            this.buttonEnableOutput.Size = new System.Drawing.Size(125, 30);
            this.buttonEnableOutput.TabIndex = 1;
            this.buttonEnableOutput.Text = "Enable Output";
            this.buttonEnableOutput.UseVisualStyleBackColor = true;
            this.buttonEnableOutput.Click += new System.EventHandler(this.buttonEnableOutput_Click);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.numericUpDownNvmValue);
            this.groupBox6.Controls.Add(this.numericUpDownNvmAddress);
            this.groupBox6.Controls.Add(this.label3);
            this.groupBox6.Controls.Add(this.label2);
            this.groupBox6.Controls.Add(this.SetNvmAddressButton);
            this.groupBox6.Controls.Add(this.ReadNvmAddressButton);
            this.groupBox6.Location = new System.Drawing.Point(311, 312);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(252, 129);
            this.groupBox6.TabIndex = 71;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Channel Memory";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Value";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Address";
            // 
            // SetNvmAddressButton
            // 
            this.SetNvmAddressButton.Location = new System.Drawing.Point(145, 76);
            this.SetNvmAddressButton.Name = "SetNvmAddressButton";
            this.SetNvmAddressButton.Size = new System.Drawing.Size(90, 30);
            this.SetNvmAddressButton.TabIndex = 19;
            this.SetNvmAddressButton.Text = "Write";
            this.SetNvmAddressButton.UseVisualStyleBackColor = true;
            this.SetNvmAddressButton.Click += new System.EventHandler(this.SetNvmAddressButton_Click);
            // 
            // ReadNvmAddressButton
            // 
            this.ReadNvmAddressButton.Location = new System.Drawing.Point(145, 30);
            this.ReadNvmAddressButton.Name = "ReadNvmAddressButton";
            this.ReadNvmAddressButton.Size = new System.Drawing.Size(90, 30);
            this.ReadNvmAddressButton.TabIndex = 17;
            this.ReadNvmAddressButton.Text = "Read";
            this.ReadNvmAddressButton.UseVisualStyleBackColor = true;
            this.ReadNvmAddressButton.Click += new System.EventHandler(this.ReadNvmAddressButton_Click);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label6);
            this.groupBox7.Controls.Add(this.label5);
            this.groupBox7.Controls.Add(this.textBoxHeatSinkTemp2);
            this.groupBox7.Controls.Add(this.textBoxHeatSinkTemp1);
            this.groupBox7.Controls.Add(this.buttonReadHeatSinks);
            this.groupBox7.Location = new System.Drawing.Point(311, 174);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(252, 130);
            this.groupBox7.TabIndex = 72;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Internal Temperatures";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(20, 71);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(95, 13);
            this.label6.TabIndex = 53;
            this.label6.Text = "Auxillary Heat Sink";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(20, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 52;
            this.label5.Text = "Main Heat Sink";
            // 
            // textBoxHeatSinkTemp2
            // 
            this.textBoxHeatSinkTemp2.Location = new System.Drawing.Point(17, 89);
            this.textBoxHeatSinkTemp2.Name = "textBoxHeatSinkTemp2";
            this.textBoxHeatSinkTemp2.Size = new System.Drawing.Size(83, 20);
            this.textBoxHeatSinkTemp2.TabIndex = 51;
            this.textBoxHeatSinkTemp2.TabStop = false;
            // 
            // textBoxHeatSinkTemp1
            // 
            this.textBoxHeatSinkTemp1.Location = new System.Drawing.Point(17, 38);
            this.textBoxHeatSinkTemp1.Name = "textBoxHeatSinkTemp1";
            this.textBoxHeatSinkTemp1.Size = new System.Drawing.Size(83, 20);
            this.textBoxHeatSinkTemp1.TabIndex = 50;
            this.textBoxHeatSinkTemp1.TabStop = false;
            // 
            // buttonReadHeatSinks
            // 
            this.buttonReadHeatSinks.Location = new System.Drawing.Point(138, 56);
            this.buttonReadHeatSinks.Name = "buttonReadHeatSinks";
            this.buttonReadHeatSinks.Size = new System.Drawing.Size(90, 30);
            this.buttonReadHeatSinks.TabIndex = 16;
            this.buttonReadHeatSinks.Text = "Read";
            this.buttonReadHeatSinks.UseVisualStyleBackColor = true;
            this.buttonReadHeatSinks.Click += new System.EventHandler(this.buttonReadHeatSinks_Click);
            // 
            // numericUpDownNvmValue
            // 
            this.numericUpDownNvmValue.DecimalPlaces = 4;
            this.numericUpDownNvmValue.Hexadecimal = true;
            this.numericUpDownNvmValue.Location = new System.Drawing.Point(23, 83);
            this.numericUpDownNvmValue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericUpDownNvmValue.Name = "numericUpDownNvmValue";
            this.numericUpDownNvmValue.Size = new System.Drawing.Size(100, 20);
            this.numericUpDownNvmValue.TabIndex = 21;
            this.numericUpDownNvmValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // numericUpDownNvmAddress
            // 
            this.numericUpDownNvmAddress.Hexadecimal = true;
            this.numericUpDownNvmAddress.Location = new System.Drawing.Point(21, 36);
            this.numericUpDownNvmAddress.Maximum = new decimal(new int[] {
            32768,
            0,
            0,
            0});
            this.numericUpDownNvmAddress.Name = "numericUpDownNvmAddress";
            this.numericUpDownNvmAddress.Size = new System.Drawing.Size(100, 20);
            this.numericUpDownNvmAddress.TabIndex = 20;
            this.numericUpDownNvmAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // IvChannelEngineering
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox12);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox5);
            this.Name = "IvChannelEngineering";
            this.Size = new System.Drawing.Size(570, 449);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNvmValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNvmAddress)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Checked in Dispose and disposed there when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonSetoutputVoltage;
        private System.Windows.Forms.TextBox SetVoltsBox;
        /// <summary>
        /// Receives the calibrated ADC reading with its unit suffix: uA, mA or A for current, and V
        /// for voltage.
        /// </summary>
        private System.Windows.Forms.TextBox CalibratedReadResultBox;
        private System.Windows.Forms.GroupBox groupBox5;
        /// <summary>
        /// Receives the raw amplifier reading, always formatted to four decimals with a V suffix.
        /// </summary>
        private System.Windows.Forms.TextBox AmplifierVoltsBox;
        /// <summary>
        /// The selected index in this list is the range byte for volts-chip reads. Index 0 is V0,
        /// 200 V.
        /// </summary>
        private System.Windows.Forms.ComboBox VoltageScaleComboBox;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.RadioButton AdcVoltsButton;
        private System.Windows.Forms.Button ReadAdcButton;
        /// <summary>
        /// The selected index in this list is the range byte for amps-chip reads. Index 0 is I0, 20
        /// A.
        /// </summary>
        private System.Windows.Forms.ComboBox AmpScaleComboBox;
        /// <summary>
        /// When checked, reads and raw commands go to chip 1. Otherwise they go to chip 2.
        /// </summary>
        private System.Windows.Forms.RadioButton AdcAmpsButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.Button buttonSetOutputChannelHvpsm;
        private System.Windows.Forms.RadioButton radioButtonMinus22;
        /// <summary>
        /// When checked, the rail command sends 0. Any other state sends 1.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonMinus4;
        private System.Windows.Forms.TextBox textBoxHvpsp;
        private System.Windows.Forms.TextBox textBoxHvpsm;
        private System.Windows.Forms.Button buttonReadRails;
        private System.Windows.Forms.TextBox textBoxVF;
        private System.Windows.Forms.Button buttonReadVf;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button ReadTCButton;
        private System.Windows.Forms.TextBox TCResultBox;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button buttonDisableOutput;
        private System.Windows.Forms.Button buttonEnableOutput;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button ReadNvmAddressButton;
        private System.Windows.Forms.Button SetNvmAddressButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.TextBox textBoxHeatSinkTemp2;
        private System.Windows.Forms.TextBox textBoxHeatSinkTemp1;
        private System.Windows.Forms.Button buttonReadHeatSinks;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxRtd4Wire;
        private System.Windows.Forms.TextBox textBoxRtd3Wire;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// Hex-entry box for the NVM address, with a maximum of 32768 as set in
        /// InitializeComponent.
        /// </summary>
        private LeadingZeroNumericUpDown numericUpDownNvmAddress;
        /// <summary>
        /// Hex-entry box for the NVM byte. It is shown by reads and used as the data byte by
        /// writes.
        /// </summary>
        private LeadingZeroNumericUpDown numericUpDownNvmValue;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Start and stop control for the polling loop. It is created hidden, with the text "Start
        /// Loop".
        /// </summary>
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Labelled "Debug", it opens the raw byte command prompt handled by button2_Click.
        /// </summary>
        private System.Windows.Forms.Button button2;
        #endregion

       
    }
}
