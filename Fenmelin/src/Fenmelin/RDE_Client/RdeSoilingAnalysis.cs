/*
 * A Windows Forms page that shows and edits two soiling-analysis settings held as float registers
 * on an RDE300 device: minimum irradiance and a time window around noon. Refresh reads both
 * registers into the numeric boxes, and it also runs each time the control becomes visible. Update
 * writes the boxes back to the device. It switches the device from Automatic to Engineering mode
 * around the writes and then switches it back. Both handlers run their device calls through the
 * base class's HandleRdeAction.
 */
using System;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    public class RdeSoilingAnalysis : Rde300Control
    {
        private RdeApplicationConfiguration _appConfig;
        private bool _dirty = true;
        private Rde300Client _client;

        public RdeSoilingAnalysis(Rde300Client client, RdeApplicationConfiguration appConfig) : base(client)
        {
            _appConfig = appConfig;
            _client = client;
            InitializeComponent();
            // This handler fires on every change of Visible, but it only reloads when the control
            // is being shown, so unsaved edits are replaced by device values each time the page
            // reappears.
            VisibleChanged += (a, b) => { if (Visible) buttonRefresh_Click(a, b); };
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            HandleRdeAction(() =>
                {
                    // NumericUpDown.Value throws ArgumentOutOfRangeException when given a value
                    // outside Minimum or Maximum. For example, a device time window of 13 exceeds
                    // this box's Maximum of 12, and a minimum irradiance above 1500 also fails.
                    numericUpDownMinIrradiance.Value =
                        Convert.ToDecimal(_client.ReadRegister<float>(0,
                                                                      Rde300Registers.RegisterAddress
                                                                                     .SoilingMinIrradiance));
                    numericUpDownTimeWindow.Value =
                        Convert.ToDecimal(_client.ReadRegister<float>(0,
                                                                      Rde300Registers.RegisterAddress
                                                                                     .SoilingTimeWindow));
                });
        }


        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            HandleRdeAction(() =>
                {
                    // The mode is read once and reused for both checks. A device in any mode other
                    // than Automatic is written to as-is, and its mode is left unchanged.
                    var mode = _client.ReadSystemMode();
                    if (mode == RDE.RDEMode.Automatic)
                    {
                        _client.SetSystemMode(RDE.RDEMode.Engineering);
                    }
                    // Each decimal is narrowed to float to match the register type read back by
                    // Refresh.
                    _client.WriteRegister(Rde300Registers.RegisterAddress.SoilingTimeWindow,
                                          (float) numericUpDownTimeWindow.Value);
                    _client.WriteRegister(Rde300Registers.RegisterAddress.SoilingMinIrradiance,
                                          (float) numericUpDownMinIrradiance.Value);
                    if (mode == RDE.RDEMode.Automatic)
                    {
                        // This restores Automatic only when it was the mode found at the start, so
                        // the switch to Engineering is undone.
                        _client.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                });
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Label labelMinIrridance;
        private System.Windows.Forms.NumericUpDown numericUpDownMinIrradiance;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.NumericUpDown numericUpDownTimeWindow;
        private System.Windows.Forms.Label labelTimeWindow;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDownMinNumPts;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // This releases components only on an explicit Dispose (disposing true), not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.numericUpDownTimeWindow = new System.Windows.Forms.NumericUpDown();
            this.labelTimeWindow = new System.Windows.Forms.Label();
            this.labelMinIrridance = new System.Windows.Forms.Label();
            this.numericUpDownMinIrradiance = new System.Windows.Forms.NumericUpDown();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownMinNumPts = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeWindow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinIrradiance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinNumPts)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(125, 400);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 37);
            this.buttonUpdate.TabIndex = 12;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // numericUpDownTimeWindow
            // 
            this.numericUpDownTimeWindow.DecimalPlaces = 1;
            this.numericUpDownTimeWindow.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDownTimeWindow.Location = new System.Drawing.Point(221, 77);
            this.numericUpDownTimeWindow.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownTimeWindow.Name = "numericUpDownTimeWindow";
            this.numericUpDownTimeWindow.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.numericUpDownTimeWindow.Size = new System.Drawing.Size(70, 20);
            this.numericUpDownTimeWindow.TabIndex = 13;
            // 
            // labelTimeWindow
            // 
            this.labelTimeWindow.AutoSize = true;
            this.labelTimeWindow.Location = new System.Drawing.Point(25, 79);
            this.labelTimeWindow.Name = "labelTimeWindow";
            this.labelTimeWindow.Size = new System.Drawing.Size(170, 13);
            this.labelTimeWindow.TabIndex = 12;
            this.labelTimeWindow.Text = "Time Window (Hours +/- 12 Noon)";
            // 
            // labelMinIrridance
            // 
            this.labelMinIrridance.AutoSize = true;
            this.labelMinIrridance.Location = new System.Drawing.Point(25, 41);
            this.labelMinIrridance.Name = "labelMinIrridance";
            this.labelMinIrridance.Size = new System.Drawing.Size(110, 13);
            this.labelMinIrridance.TabIndex = 3;
            this.labelMinIrridance.Text = "Min Irradiance (W/m²)";
            // 
            // numericUpDownMinIrradiance
            // 
            this.numericUpDownMinIrradiance.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownMinIrradiance.Location = new System.Drawing.Point(221, 39);
            this.numericUpDownMinIrradiance.Maximum = new decimal(new int[] {
            1500,
            0,
            0,
            0});
            this.numericUpDownMinIrradiance.Name = "numericUpDownMinIrradiance";
            this.numericUpDownMinIrradiance.Size = new System.Drawing.Size(70, 20);
            this.numericUpDownMinIrradiance.TabIndex = 2;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(30, 400);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 37);
            this.buttonRefresh.TabIndex = 11;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(25, 121);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Min Number of Datapoints";
            this.label1.Visible = false;
            // 
            // numericUpDownMinNumPts
            // 
            this.numericUpDownMinNumPts.Location = new System.Drawing.Point(221, 119);
            this.numericUpDownMinNumPts.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numericUpDownMinNumPts.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.numericUpDownMinNumPts.Name = "numericUpDownMinNumPts";
            this.numericUpDownMinNumPts.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.numericUpDownMinNumPts.Size = new System.Drawing.Size(70, 20);
            this.numericUpDownMinNumPts.TabIndex = 15;
            this.numericUpDownMinNumPts.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.numericUpDownMinNumPts.Visible = false;
            // 
            // RdeSoilingAnalysis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.numericUpDownMinNumPts);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownTimeWindow);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.labelTimeWindow);
            this.Controls.Add(this.labelMinIrridance);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.numericUpDownMinIrradiance);
            this.Name = "RdeSoilingAnalysis";
            this.Size = new System.Drawing.Size(316, 476);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeWindow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinIrradiance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinNumPts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
