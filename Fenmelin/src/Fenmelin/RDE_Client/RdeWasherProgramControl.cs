/*
 * Shows and edits a washer's schedule and wash settings held in instrument registers: start time,
 * repeat interval, mode, wash time and volume, the scheduled-washing enable flag, and a hidden
 * minimum temperature. buttonRefresh_Click fills the fields from ft read calls; it runs from the
 * Refresh button and each time the panel becomes visible. buttonUpdate_Click writes them back,
 * running the start time, interval, settings, enable flag and temperature steps in a fixed order.
 * It may switch the system mode to Engineering for these writes and restores Automatic afterwards.
 * The checks in later steps read registers that earlier steps wrote, so the order of steps is the
 * state they share.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Settings panel for the washer schedule and wash parameters. It reads values from the
    /// instrument with Refresh and writes them with Update, calling ft only inside HandleRdeAction.
    /// </summary>
    public class RdeWasherProgramControl : Rde300Control
    {
        private RdeApplicationConfiguration _appConfig;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxWasherStartTime;
        private System.Windows.Forms.DateTimePicker dateTimePickerDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerTime;
        private System.Windows.Forms.GroupBox groupBoxWasherRepeatSchedule;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown textBoxSeconds;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown textBoxMinutes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown textBoxHours;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown textBoxDays;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBoxWasherMode;
        private System.Windows.Forms.RadioButton radioButtonByVolume;
        private System.Windows.Forms.RadioButton radioButtonTimed;
        private System.Windows.Forms.Label labelWashTime;
        private System.Windows.Forms.NumericUpDown textBoxWashTime;
        private System.Windows.Forms.Label labelWashVolume;
        private System.Windows.Forms.NumericUpDown textBoxWashVolume;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.CheckBox checkBoxEnableWashingSchedule;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelWashingEnabledStatus;
        private System.Windows.Forms.NumericUpDown numericUpDownMinimumTemperature;
        private System.Windows.Forms.Label label5;

        /// <summary>
        /// The client goes to the base class. InitializeComponent has to run before the hide lines
        /// and the mode-handler call, because those touch controls it creates.
        /// </summary>
        public RdeWasherProgramControl(Rde300Client client, RdeApplicationConfiguration appConfig)
            : base(client)
        {
            _appConfig = appConfig;
            InitializeComponent();
            // The temperature field stays hidden, but Refresh still fills it and Update still
            // writes its value.
            numericUpDownMinimumTemperature.Visible = false;
            label5.Visible = false;

            // Set the correct volunte/timed fields
            radioButtonByVolume_CheckedChanged(null, null);
            // Reloads from the instrument each time the panel becomes visible.
            VisibleChanged +=  ( a, b) =>
            {
                // VisibleChanged also fires when the panel is hidden, and this check limits the
                // reload to when it is shown.
                if (Visible)
                {
                    buttonRefresh_Click(a, b);
                }
                

            };
        }

        private bool _dirty = true;

        /// <summary>
        /// Writes six registers, seconds first and year last, each cast to ushort. Example: a
        /// picked time of 14:05:30 writes 30, 5 and 14 as the first three values. It returns true
        /// whatever happens inside the action.
        /// </summary>
        private bool updateWasherStart()
        {
            // First validate the setup.
            Utils.GetTime(dateTimePickerDate, dateTimePickerTime);

            HandleRdeAction(() =>
            {
                // The pickers are read again here. The result of the earlier call is discarded,
                // and this value is the one that is written.
                DateTime scheduledTime = Utils.GetTime(dateTimePickerDate, dateTimePickerTime);
                ft.WriteRegister(Rde300Registers.RegisterAddress.ScheduledWashingStartSecond, (ushort)scheduledTime.Second);
                ft.WriteRegister(Rde300Registers.RegisterAddress.ScheduledWashingStartMinute, (ushort)scheduledTime.Minute);
                ft.WriteRegister(Rde300Registers.RegisterAddress.ScheduledWashingStartHour, (ushort)scheduledTime.Hour);
                ft.WriteRegister(Rde300Registers.RegisterAddress.ScheduledWashingStartDay, (ushort)scheduledTime.Day);
                ft.WriteRegister(Rde300Registers.RegisterAddress.ScheduledWashingStartMonth, (ushort)scheduledTime.Month);
                ft.WriteRegister(Rde300Registers.RegisterAddress.ScheduledWashingStartYear, (ushort)scheduledTime.Year);
            });
            return true;
        }

        /// <summary>
        /// Returns null when the schedule is acceptable, or else the message to show. Example:
        /// interval 60 with duration 60 fails the second check, because equal values are rejected,
        /// while 60 with 30 returns null.
        /// </summary>
        private String validateWashingSchedule(float interval, float? timelength)
        {
            // Intervals below 10 seconds are rejected; exactly 10 passes.
            if (interval < 10) {
                return "Washing interval must be greater than 10 seconds.";
            }
            // A null duration makes this comparison false, so only the 10 second minimum applies.
            if (interval <= timelength) {
                return "Washing interval must be greater than wash duration.";
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Shows any error in a message box. Returns false so the caller stops before writing.
        /// </summary>
        private bool showValidation(float interval, float? timelength)
        {
            // Used by all three update checks, so each refused step shows one message box and then
            // returns without writing.
            String validationError = validateWashingSchedule(interval, timelength);
            if (validationError != null)
            {
                MessageBox.Show(validationError, "Washing Program Configuration Error.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            HandleRdeAction(() =>
            {
                DateTime scheduledTime = ft.ReadWasherStartTime();

                // Any nonzero register value counts as enabled.
                checkBoxEnableWashingSchedule.Checked = (ushort)ft.ReadRegister(0, Rde300Registers.RegisterAddress.ScheduledWashingEnabled) > 0;
                labelWashingEnabledStatus.Text = String.Format("Status: {0}",(checkBoxEnableWashingSchedule.Checked ? "Enabled" : "Disabled"));

                // Both pickers get the same value. One displays the date part and the other the
                // time part.
                dateTimePickerTime.Value = scheduledTime;
                dateTimePickerDate.Value = scheduledTime;

                // The cast to uint makes the division and remainder below integer arithmetic.
                uint washingInterval = (uint)ft.ReadWashingInterval();

                float washingTimeLength = ft.ReadWashingTime();

                // The interval in seconds is split into days, hours, minutes and seconds. Example:
                // 90061 gives 1 day, 1 h, 1 min, 1 s. Days are not wrapped, so large intervals all
                // go into the days field.
                textBoxSeconds.Text = (washingInterval % 60).ToString();
                textBoxMinutes.Text = ((washingInterval / 60)%60).ToString();
                // Hours wrap at 24, so 3600 * 25 seconds shows as 1 day and 1 hour.
                textBoxHours.Text = ((washingInterval / 3600)%24).ToString();
                textBoxDays.Text = ((washingInterval / (3600*24))).ToString();

                // Setting the radio buttons fires their CheckedChanged handler, so the labels and
                // the volume field's visibility follow the instrument's mode.
                SetWasherMode(ft.ReadWasherMode());
                textBoxWashVolume.Text = ft.ReadWashingVolume().ToString();
                textBoxWashTime.Text = washingTimeLength.ToString();

                // Assigning a NumericUpDown Value outside its Minimum to Maximum range throws. For
                // this field that range is -256 to 1000.
                numericUpDownMinimumTemperature.Value = (decimal)ft.ReadMinimumWashingTemperature();
            });
        }

        /// <summary>
        /// Both buttons are set explicitly, and each change fires
        /// radioButtonByVolume_CheckedChanged.
        /// </summary>
        void SetWasherMode(ushort mode)
        {
            

            // Mode 0 means timed. Any other value is shown as by volume.
            bool byTime = mode == 0;

            radioButtonTimed.Checked = byTime;
            radioButtonByVolume.Checked = !byTime;
        }

        /// <summary>
        /// Returns false without writing when validation refuses the total. Because the four fields
        /// are summed, values above a unit's natural limit still count. Example: 1 minute and 75
        /// seconds gives 135.
        /// </summary>
        private bool updateWashingFrequency()
        {
            decimal seconds;
            seconds = 0;

            Boolean result = false;
            // Validate parsing

                try
                {
                    decimal seconds_ = textBoxSeconds.Value;
                    decimal minutes_ = textBoxMinutes.Value;
                    decimal hours_ = textBoxHours.Value;
                    decimal days_ = textBoxDays.Value;
                    // Rebuilds the total from the four fields. Example: 1 day, 2 h, 3 min, 4 s
                    // gives 86400 + 7200 + 180 + 4 = 93784 seconds.
                    seconds += days_ * 24 * 3600;
                    seconds += hours_ * 3600;
                    seconds += minutes_ * 60;
                    seconds += seconds_;

                }
                catch
                {
                    MessageBox.Show("Error parsing washer frequency.");
                    return result;
                }

            // In volume mode the duration passed is null, so only the 10 second minimum is
            // checked.
            float? washTimeLength = radioButtonByVolume.Checked ? (float?)null : (float)textBoxWashTime.Value;
            if (!showValidation((float)seconds, washTimeLength))
            {
                return result;
            }

            HandleRdeAction(() => {
                // The total is sent as a float with the same leading 0 argument used by the other
                // register calls in this file.
                ft.WriteRegister(0, Rde300Registers.RegisterAddress.ScheduledWashingInterval, (float)seconds);
            });
            return true;
        }

        /// <summary>
        /// Wired to the CheckedChanged event of both radio buttons, and called with nulls from the
        /// constructor. It reads only radioButtonByVolume.Checked, so the sender makes no
        /// difference.
        /// </summary>
        private void radioButtonByVolume_CheckedChanged(object sender, EventArgs e)
        {
            bool byVolume = radioButtonByVolume.Checked;

            // In volume mode the time field is relabelled as a timeout, and the volume field is
            // shown only in this mode.
            labelWashTime.Text = byVolume ? "Wash Timeout (s)" : "Wash Time (s)";
            labelWashVolume.Visible = byVolume;
            textBoxWashVolume.Visible = byVolume;
        }

        /// <summary>
        /// Both time and volume are written whatever the mode, so in timed mode the value in the
        /// hidden volume field is still sent.
        /// </summary>
        private bool updateWasherSettings()
        {
            bool byVolume = radioButtonByVolume.Checked;

            float time;
            float volume;

            Boolean result = false;
            // Validate parsing

            try
            {
                time = (float)textBoxWashTime.Value;
                volume = (float)textBoxWashVolume.Value;

            }
            catch
            {
                MessageBox.Show("Error parsing time and volume.");
                return result;
            }


            // Only timed mode is checked against the interval. The interval is read back from the
            // instrument, not from the panel fields, so it is whatever updateWashingFrequency just
            // wrote, or the old value if it refused the new one.
            if (!byVolume) {
                // This read runs inside the HandleRdeAction of buttonUpdate_Click, the only caller
                // of this method.
                float washingInterval = (float)ft.ReadRegister(0, Rde300Registers.RegisterAddress.ScheduledWashingInterval);
                if (!showValidation(washingInterval, time)){
                    return result;
                }
                
            }

            HandleRdeAction(() => {
                ft.WriteRegister(Rde300Registers.RegisterAddress.WashingTime, time);
                ft.WriteRegister(Rde300Registers.RegisterAddress.WashingVolume, volume);
                // Writes 1 for by volume and 0 for timed, matching how SetWasherMode reads the
                // value.
                ft.WriteRegister(Rde300Registers.RegisterAddress.WashingMode, (ushort)(byVolume ? 1 : 0));
            });

            return true;
        }

        /// <summary>
        /// The temperature field's range of -256 to 1000 fits in Int16, so the cast cannot
        /// overflow.
        /// </summary>
        void updateMinimumWashingTemperature()
        {
            HandleRdeAction(() =>
            {
                // The cast to Int16 drops the fraction. Example: 12.750 becomes 12.
                Int16 washTemp = (Int16)numericUpDownMinimumTemperature.Value;

                ft.WriteRegister(Rde300Registers.RegisterAddress.MinimumWashingTemperature, washTemp);
            });
        }

        /// <summary>
        /// Writes the enable checkbox state, first checking the interval against the wash time
        /// stored on the instrument when it is in timed mode.
        /// </summary>
        void updateWashingEnabled()
        {
            HandleRdeAction(() =>
            {
                ushort washMode = (ushort)ft.ReadRegister(0, Rde300Registers.RegisterAddress.WashingMode);

                // The check uses the mode and time stored on the instrument, which
                // updateWasherSettings has already written. Volume mode (nonzero) skips the check.
                if (washMode == 0)
                {
                    // Check to see if the wash time is smaller than the
                    //   scheduled wash time.
                    float interval = (float)ft.ReadRegister(0, Rde300Registers.RegisterAddress.ScheduledWashingInterval);
                    float timelength = (float)ft.ReadRegister(0, Rde300Registers.RegisterAddress.WashingTime);
                    if (!showValidation(interval, timelength))
                    {
                        // If validation fails, the enable flag is not written and the checkbox
                        // keeps the user's choice.
                        return;
                    }
                }

                // Writes 1 for a checked box and 0 otherwise. The refresh code treats any nonzero
                // value as enabled.
                ft.WriteRegister( 0, Rde300Registers.RegisterAddress.ScheduledWashingEnabled, (ushort)(checkBoxEnableWashingSchedule.Checked ? 1 : 0));
                // The checkbox and label are reloaded from the instrument, so they show what it
                // accepted.
                checkBoxEnableWashingSchedule.Checked = (ushort)ft.ReadRegister(0, Rde300Registers.RegisterAddress.ScheduledWashingEnabled) > 0;
                labelWashingEnabledStatus.Text = String.Format("Status: {0}", (checkBoxEnableWashingSchedule.Checked ? "Enabled" : "Disabled"));

            });
        
        }


        void buttonUpdate_Click(object sender, System.EventArgs e)
        {
            HandleRdeAction(() =>
            {
                // The mode is read once, and the same value decides both the switch to Engineering
                // and the restore in the finally block.
                RDE.RDEMode mode = ft.ReadSystemMode();

                // The instrument is switched to Engineering for the writes. It is returned to
                // Automatic only if it was in Automatic before, so any other mode is left as it
                // was.
                if (mode == RDE.RDEMode.Automatic) {
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                }

                // The finally block returns the instrument to Automatic even if one of the update
                // steps throws.
                try
                {
                    // updateWasherStart always returns true, so the remaining updates always run.
                    if (updateWasherStart())
                    {
                        // Order matters here. updateWasherSettings and updateWashingEnabled check
                        // against the interval register, so the new interval has to be written first.
                        updateWashingFrequency();
                        // The bool results of these steps are not checked, so a step that refuses
                        // its input does not stop the ones after it.
                        updateWasherSettings();
                        updateWashingEnabled();
                        updateMinimumWashingTemperature();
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
        }

        /// <summary>
        /// components is released only when non-null, and the base class then disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each BeginInit and SuspendLayout here is matched by an EndInit or ResumeLayout at the
        /// end, so properties such as Maximum and DecimalPlaces take effect together. The four
        /// interval fields set no limits, so the WinForms defaults apply: 0 to 100 with no
        /// decimals. Wash time and volume allow 0 to 10000 with three decimals. Timed starts
        /// checked, which matches the constructor's first call to the mode handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelWashingEnabledStatus = new System.Windows.Forms.Label();
            this.checkBoxEnableWashingSchedule = new System.Windows.Forms.CheckBox();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numericUpDownMinimumTemperature = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBoxWasherMode = new System.Windows.Forms.GroupBox();
            this.radioButtonByVolume = new System.Windows.Forms.RadioButton();
            this.radioButtonTimed = new System.Windows.Forms.RadioButton();
            this.labelWashTime = new System.Windows.Forms.Label();
            this.textBoxWashTime = new System.Windows.Forms.NumericUpDown();
            this.labelWashVolume = new System.Windows.Forms.Label();
            this.textBoxWashVolume = new System.Windows.Forms.NumericUpDown();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.groupBoxWasherRepeatSchedule = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxSeconds = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxMinutes = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxHours = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxDays = new System.Windows.Forms.NumericUpDown();
            this.groupBoxWasherStartTime = new System.Windows.Forms.GroupBox();
            this.dateTimePickerDate = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerTime = new System.Windows.Forms.DateTimePicker();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimumTemperature)).BeginInit();
            this.groupBoxWasherMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxWashTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxWashVolume)).BeginInit();
            this.groupBoxWasherRepeatSchedule.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxDays)).BeginInit();
            this.groupBoxWasherStartTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelWashingEnabledStatus);
            this.groupBox2.Controls.Add(this.checkBoxEnableWashingSchedule);
            this.groupBox2.Location = new System.Drawing.Point(18, 337);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(246, 48);
            this.groupBox2.TabIndex = 13;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Scheduled Washing Enabled";
            // 
            // labelWashingEnabledStatus
            // 
            this.labelWashingEnabledStatus.AutoSize = true;
            this.labelWashingEnabledStatus.Location = new System.Drawing.Point(109, 21);
            this.labelWashingEnabledStatus.Name = "labelWashingEnabledStatus";
            this.labelWashingEnabledStatus.Size = new System.Drawing.Size(43, 13);
            this.labelWashingEnabledStatus.TabIndex = 2;
            this.labelWashingEnabledStatus.Text = "Status: ";
            // 
            // checkBoxEnableWashingSchedule
            // 
            this.checkBoxEnableWashingSchedule.AutoSize = true;
            this.checkBoxEnableWashingSchedule.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxEnableWashingSchedule.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxEnableWashingSchedule.Location = new System.Drawing.Point(8, 19);
            this.checkBoxEnableWashingSchedule.Name = "checkBoxEnableWashingSchedule";
            this.checkBoxEnableWashingSchedule.Size = new System.Drawing.Size(65, 18);
            this.checkBoxEnableWashingSchedule.TabIndex = 1;
            this.checkBoxEnableWashingSchedule.Text = "Enable";
            this.checkBoxEnableWashingSchedule.UseVisualStyleBackColor = true;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(125, 415);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 37);
            this.buttonUpdate.TabIndex = 12;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numericUpDownMinimumTemperature);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.groupBoxWasherMode);
            this.groupBox1.Controls.Add(this.labelWashTime);
            this.groupBox1.Controls.Add(this.textBoxWashTime);
            this.groupBox1.Controls.Add(this.labelWashVolume);
            this.groupBox1.Controls.Add(this.textBoxWashVolume);
            this.groupBox1.Location = new System.Drawing.Point(18, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(246, 185);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Washer Parameters";
            // 
            // numericUpDownMinimumTemperature
            // 
            this.numericUpDownMinimumTemperature.DecimalPlaces = 3;
            this.numericUpDownMinimumTemperature.Location = new System.Drawing.Point(12, 152);
            this.numericUpDownMinimumTemperature.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownMinimumTemperature.Minimum = new decimal(new int[] { 256, 0, 0, -2147483648 });
            this.numericUpDownMinimumTemperature.Name = "numericUpDownMinimumTemperature";
            this.numericUpDownMinimumTemperature.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownMinimumTemperature.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Min. Temp. (°C)";
            this.label5.Visible = false;
            // 
            // groupBoxWasherMode
            // 
            this.groupBoxWasherMode.Controls.Add(this.radioButtonByVolume);
            this.groupBoxWasherMode.Controls.Add(this.radioButtonTimed);
            this.groupBoxWasherMode.Location = new System.Drawing.Point(8, 19);
            this.groupBoxWasherMode.Name = "groupBoxWasherMode";
            this.groupBoxWasherMode.Size = new System.Drawing.Size(207, 51);
            this.groupBoxWasherMode.TabIndex = 11;
            this.groupBoxWasherMode.TabStop = false;
            this.groupBoxWasherMode.Text = "Mode";
            // 
            // radioButtonByVolume
            // 
            this.radioButtonByVolume.AutoSize = true;
            this.radioButtonByVolume.Location = new System.Drawing.Point(104, 22);
            this.radioButtonByVolume.Name = "radioButtonByVolume";
            this.radioButtonByVolume.Size = new System.Drawing.Size(75, 17);
            this.radioButtonByVolume.TabIndex = 1;
            this.radioButtonByVolume.Text = "By Volume";
            this.radioButtonByVolume.UseVisualStyleBackColor = true;
            this.radioButtonByVolume.CheckedChanged += new System.EventHandler(this.radioButtonByVolume_CheckedChanged);
            // 
            // radioButtonTimed
            // 
            this.radioButtonTimed.AutoSize = true;
            this.radioButtonTimed.Checked = true;
            this.radioButtonTimed.Location = new System.Drawing.Point(13, 22);
            this.radioButtonTimed.Name = "radioButtonTimed";
            this.radioButtonTimed.Size = new System.Drawing.Size(54, 17);
            this.radioButtonTimed.TabIndex = 0;
            this.radioButtonTimed.TabStop = true;
            this.radioButtonTimed.Text = "Timed";
            this.radioButtonTimed.UseVisualStyleBackColor = true;
            this.radioButtonTimed.CheckedChanged += new System.EventHandler(this.radioButtonByVolume_CheckedChanged);
            // 
            // labelWashTime
            // 
            this.labelWashTime.AutoSize = true;
            this.labelWashTime.Location = new System.Drawing.Point(9, 82);
            this.labelWashTime.Name = "labelWashTime";
            this.labelWashTime.Size = new System.Drawing.Size(75, 13);
            this.labelWashTime.TabIndex = 3;
            this.labelWashTime.Text = "Wash Time (s)";
            // 
            // textBoxWashTime
            // 
            this.textBoxWashTime.DecimalPlaces = 3;
            this.textBoxWashTime.Location = new System.Drawing.Point(10, 101);
            this.textBoxWashTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.textBoxWashTime.Name = "textBoxWashTime";
            this.textBoxWashTime.Size = new System.Drawing.Size(83, 20);
            this.textBoxWashTime.TabIndex = 2;
            // 
            // labelWashVolume
            // 
            this.labelWashVolume.AutoSize = true;
            this.labelWashVolume.Location = new System.Drawing.Point(119, 82);
            this.labelWashVolume.Name = "labelWashVolume";
            this.labelWashVolume.Size = new System.Drawing.Size(92, 13);
            this.labelWashVolume.TabIndex = 1;
            this.labelWashVolume.Text = "Wash Volume (ml)";
            // 
            // textBoxWashVolume
            // 
            this.textBoxWashVolume.DecimalPlaces = 3;
            this.textBoxWashVolume.Location = new System.Drawing.Point(122, 101);
            this.textBoxWashVolume.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.textBoxWashVolume.Name = "textBoxWashVolume";
            this.textBoxWashVolume.Size = new System.Drawing.Size(83, 20);
            this.textBoxWashVolume.TabIndex = 0;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(30, 415);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 37);
            this.buttonRefresh.TabIndex = 11;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // groupBoxWasherRepeatSchedule
            // 
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.label4);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.textBoxSeconds);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.label3);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.textBoxMinutes);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.label2);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.textBoxHours);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.label1);
            this.groupBoxWasherRepeatSchedule.Controls.Add(this.textBoxDays);
            this.groupBoxWasherRepeatSchedule.Location = new System.Drawing.Point(18, 265);
            this.groupBoxWasherRepeatSchedule.Name = "groupBoxWasherRepeatSchedule";
            this.groupBoxWasherRepeatSchedule.Size = new System.Drawing.Size(246, 66);
            this.groupBoxWasherRepeatSchedule.TabIndex = 8;
            this.groupBoxWasherRepeatSchedule.TabStop = false;
            this.groupBoxWasherRepeatSchedule.Text = "Washer Repeat Interval";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(156, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Seconds";
            // 
            // textBoxSeconds
            // 
            this.textBoxSeconds.Location = new System.Drawing.Point(159, 35);
            this.textBoxSeconds.Name = "textBoxSeconds";
            this.textBoxSeconds.Size = new System.Drawing.Size(41, 20);
            this.textBoxSeconds.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(109, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Minutes";
            // 
            // textBoxMinutes
            // 
            this.textBoxMinutes.Location = new System.Drawing.Point(112, 35);
            this.textBoxMinutes.Name = "textBoxMinutes";
            this.textBoxMinutes.Size = new System.Drawing.Size(41, 20);
            this.textBoxMinutes.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(64, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Hours";
            // 
            // textBoxHours
            // 
            this.textBoxHours.Location = new System.Drawing.Point(65, 35);
            this.textBoxHours.Name = "textBoxHours";
            this.textBoxHours.Size = new System.Drawing.Size(41, 20);
            this.textBoxHours.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Days";
            // 
            // textBoxDays
            // 
            this.textBoxDays.Location = new System.Drawing.Point(16, 35);
            this.textBoxDays.Name = "textBoxDays";
            this.textBoxDays.Size = new System.Drawing.Size(41, 20);
            this.textBoxDays.TabIndex = 0;
            // 
            // groupBoxWasherStartTime
            // 
            this.groupBoxWasherStartTime.Controls.Add(this.dateTimePickerDate);
            this.groupBoxWasherStartTime.Controls.Add(this.dateTimePickerTime);
            this.groupBoxWasherStartTime.Location = new System.Drawing.Point(18, 203);
            this.groupBoxWasherStartTime.Name = "groupBoxWasherStartTime";
            this.groupBoxWasherStartTime.Size = new System.Drawing.Size(246, 56);
            this.groupBoxWasherStartTime.TabIndex = 7;
            this.groupBoxWasherStartTime.TabStop = false;
            this.groupBoxWasherStartTime.Text = "Wash Start Time";
            // 
            // dateTimePickerDate
            // 
            this.dateTimePickerDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePickerDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerDate.Location = new System.Drawing.Point(16, 20);
            this.dateTimePickerDate.Name = "dateTimePickerDate";
            this.dateTimePickerDate.Size = new System.Drawing.Size(104, 22);
            this.dateTimePickerDate.TabIndex = 2;
            // 
            // dateTimePickerTime
            // 
            this.dateTimePickerTime.CausesValidation = false;
            this.dateTimePickerTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePickerTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerTime.Location = new System.Drawing.Point(131, 20);
            this.dateTimePickerTime.Name = "dateTimePickerTime";
            this.dateTimePickerTime.ShowUpDown = true;
            this.dateTimePickerTime.Size = new System.Drawing.Size(104, 22);
            this.dateTimePickerTime.TabIndex = 1;
            // 
            // RdeWasherProgramControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.groupBoxWasherRepeatSchedule);
            this.Controls.Add(this.groupBoxWasherStartTime);
            this.Name = "RdeWasherProgramControl";
            this.Size = new System.Drawing.Size(290, 476);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimumTemperature)).EndInit();
            this.groupBoxWasherMode.ResumeLayout(false);
            this.groupBoxWasherMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxWashTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxWashVolume)).EndInit();
            this.groupBoxWasherRepeatSchedule.ResumeLayout(false);
            this.groupBoxWasherRepeatSchedule.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxDays)).EndInit();
            this.groupBoxWasherStartTime.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
    }
}
