/*
 * Shows the device's real-time clock in two pickers and sets it from them, through the client ft
 * inherited from Rde300Control. Reading happens whenever the control becomes visible and on
 * Refresh; writing happens on Update, which ends by reading the clock back. Each button's work
 * runs as a lambda passed to HandleRdeAction. Update may switch the device's system mode first and
 * restores it in a finally block, so the mode and clock writes must stay in that order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Fenmelin.Modbus;
using static Fenmelin.Modbus.Rde300Registers;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Reads the device's real-time clock into the pickers and writes the picker values back to the
    /// device.
    /// </summary>
    public class RdeRealTimeClockControl : Rde300Control
    {
        System.ComponentModel.IContainer components;
        private System.Windows.Forms.DateTimePicker dateTimePickerTime;
        private System.Windows.Forms.DateTimePicker dateTimePickerDate;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.GroupBox groupBoxRdeTime;
        private Label label1;

        public RdeRealTimeClockControl(Rde300Client client)
            :base(client)
        {
            InitializeComponent();
            // Rereads the device clock each time the control is shown, so the pickers never start
            // from an earlier reading.
            this.VisibleChanged += new EventHandler((object sender, EventArgs e) =>
                {
                    if (this.Visible)
                    {
                        // The handler ignores its arguments, so passing on the VisibleChanged
                        // sender and args is harmless.
                        buttonRefresh_Click(sender, e);
                    }
                });
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // If a register write throws, the finally block still restores Automatic, but the
            // exception leaves the lambda before the read-back runs.
            HandleRdeAction
                (() =>
                {
                    // The clock is written with the device in Engineering mode. Automatic is
                    // switched away from for the writes and then restored. Any other mode is left
                    // as it was.
                    var originalMode = ft.ReadSystemMode();
                    if (originalMode == RDE.RDEMode.Automatic)
                    {
                        ft.SetSystemMode(RDE.RDEMode.Engineering);
                    }

                    try
                    {
                    DateTime t = Utils.GetTime(dateTimePickerDate, dateTimePickerTime);
                    // Each field goes to its own register, seconds first and year last.
                    ft.WriteRegister(RegisterAddress.RtClockSecond, (UInt16)t.Second);
                    ft.WriteRegister(RegisterAddress.RtClockMinute, (UInt16)t.Minute);
                    ft.WriteRegister(RegisterAddress.RtClockHour, (UInt16)t.Hour);
                    ft.WriteRegister(RegisterAddress.RtClockDay, (UInt16)t.Day);
                    ft.WriteRegister(RegisterAddress.RtClockMonth, (UInt16)t.Month);
                    // DateTime years never exceed 9999, so this cast to UInt16 cannot overflow.
                    ft.WriteRegister(RegisterAddress.RtClockYear, (UInt16)t.Year);
                    }
                    finally
                    {
                    if (originalMode == RDE.RDEMode.Automatic)
                    {
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                    }

                    // Reads the clock back so the pickers show what the device now holds.
                    readRDESystemClock();
                }
                );
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            HandleRdeAction
                (() =>
                {
                    readRDESystemClock();
                }
                );
        }

        private void readRDESystemClock()
        {
            DateTime dt = ft.ReadSystemClock();
            // Both pickers get the full DateTime; the Short format on the date picker and the Time
            // format on the time picker make each show only its part.
            dateTimePickerTime.Value = dt;
            dateTimePickerDate.Value = dt;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor calls this before hooking VisibleChanged, so the pickers exist when the
        /// first refresh sets their values.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxRdeTime = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dateTimePickerDate = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerTime = new System.Windows.Forms.DateTimePicker();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.groupBoxRdeTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxRdeTime
            // 
            this.groupBoxRdeTime.Controls.Add(this.label1);
            this.groupBoxRdeTime.Controls.Add(this.dateTimePickerDate);
            this.groupBoxRdeTime.Controls.Add(this.dateTimePickerTime);
            this.groupBoxRdeTime.Location = new System.Drawing.Point(13, 12);
            this.groupBoxRdeTime.Name = "groupBoxRdeTime";
            this.groupBoxRdeTime.Size = new System.Drawing.Size(263, 121);
            this.groupBoxRdeTime.TabIndex = 6;
            this.groupBoxRdeTime.TabStop = false;
            this.groupBoxRdeTime.Text = "RDE Real Time Clock";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(84, 81);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 26);
            this.label1.TabIndex = 7;
            this.label1.Text = "Set Clock to local standard time. \r\n(Do not use daylight savings.)";
            // 
            // dateTimePickerDate
            // 
            this.dateTimePickerDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePickerDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerDate.Location = new System.Drawing.Point(16, 37);
            this.dateTimePickerDate.Name = "dateTimePickerDate";
            this.dateTimePickerDate.Size = new System.Drawing.Size(104, 22);
            this.dateTimePickerDate.TabIndex = 2;
            // 
            // dateTimePickerTime
            // 
            this.dateTimePickerTime.CausesValidation = false;
            this.dateTimePickerTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePickerTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePickerTime.Location = new System.Drawing.Point(142, 37);
            this.dateTimePickerTime.Name = "dateTimePickerTime";
            this.dateTimePickerTime.ShowUpDown = true;
            this.dateTimePickerTime.Size = new System.Drawing.Size(104, 22);
            this.dateTimePickerTime.TabIndex = 1;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(125, 415);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 37);
            this.buttonUpdate.TabIndex = 4;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(30, 415);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 37);
            this.buttonRefresh.TabIndex = 3;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // RdeRealTimeClockControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBoxRdeTime);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.buttonRefresh);
            this.Name = "RdeRealTimeClockControl";
            this.Size = new System.Drawing.Size(293, 485);
            this.groupBoxRdeTime.ResumeLayout(false);
            this.groupBoxRdeTime.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
