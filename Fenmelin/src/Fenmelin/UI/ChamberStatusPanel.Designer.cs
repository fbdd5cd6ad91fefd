namespace Fenmelin.UI
{
    partial class ChamberStatusPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.checkBoxAnalogInput = new System.Windows.Forms.CheckBox();
            this.checkBoxUvAccumulation = new System.Windows.Forms.CheckBox();
            this.checkBoxRsIntensity = new System.Windows.Forms.CheckBox();
            this.checkBoxLsIntensity = new System.Windows.Forms.CheckBox();
            this.checkBoxElecCab = new System.Windows.Forms.CheckBox();
            this.checkBoxIntake = new System.Windows.Forms.CheckBox();
            this.checkBoxExhaust = new System.Windows.Forms.CheckBox();
            this.checkBoxTC6 = new System.Windows.Forms.CheckBox();
            this.checkBoxTC5 = new System.Windows.Forms.CheckBox();
            this.checkBoxTC4 = new System.Windows.Forms.CheckBox();
            this.checkBoxTC3 = new System.Windows.Forms.CheckBox();
            this.checkBoxTC2 = new System.Windows.Forms.CheckBox();
            this.checkBoxTC1 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.GraphControl = new ZedGraph.ZedGraphControl();
            this.checkBoxAverageBallastPower = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxAverageBallastPower);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxAnalogInput);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxUvAccumulation);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxRsIntensity);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxLsIntensity);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxElecCab);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxIntake);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxExhaust);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxTC6);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxTC5);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxTC4);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxTC3);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxTC2);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxTC1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(984, 673);
            this.splitContainer1.SplitterDistance = 137;
            this.splitContainer1.TabIndex = 0;
            // 
            // checkBoxAnalogInput
            // 
            this.checkBoxAnalogInput.AutoSize = true;
            this.checkBoxAnalogInput.Location = new System.Drawing.Point(13, 312);
            this.checkBoxAnalogInput.Name = "checkBoxAnalogInput";
            this.checkBoxAnalogInput.Size = new System.Drawing.Size(86, 17);
            this.checkBoxAnalogInput.TabIndex = 12;
            this.checkBoxAnalogInput.Text = "Analog Input";
            this.checkBoxAnalogInput.UseVisualStyleBackColor = true;
            // 
            // checkBoxUvAccumulation
            // 
            this.checkBoxUvAccumulation.AutoSize = true;
            this.checkBoxUvAccumulation.Location = new System.Drawing.Point(13, 289);
            this.checkBoxUvAccumulation.Name = "checkBoxUvAccumulation";
            this.checkBoxUvAccumulation.Size = new System.Drawing.Size(108, 17);
            this.checkBoxUvAccumulation.TabIndex = 11;
            this.checkBoxUvAccumulation.Text = "UV Accumulation";
            this.checkBoxUvAccumulation.UseVisualStyleBackColor = true;
            // 
            // checkBoxRsIntensity
            // 
            this.checkBoxRsIntensity.AutoSize = true;
            this.checkBoxRsIntensity.Location = new System.Drawing.Point(13, 243);
            this.checkBoxRsIntensity.Name = "checkBoxRsIntensity";
            this.checkBoxRsIntensity.Size = new System.Drawing.Size(83, 17);
            this.checkBoxRsIntensity.TabIndex = 10;
            this.checkBoxRsIntensity.Text = "RS Intensity";
            this.checkBoxRsIntensity.UseVisualStyleBackColor = true;
            // 
            // checkBoxLsIntensity
            // 
            this.checkBoxLsIntensity.AutoSize = true;
            this.checkBoxLsIntensity.Location = new System.Drawing.Point(13, 220);
            this.checkBoxLsIntensity.Name = "checkBoxLsIntensity";
            this.checkBoxLsIntensity.Size = new System.Drawing.Size(81, 17);
            this.checkBoxLsIntensity.TabIndex = 9;
            this.checkBoxLsIntensity.Text = "LS Intensity";
            this.checkBoxLsIntensity.UseVisualStyleBackColor = true;
            // 
            // checkBoxElecCab
            // 
            this.checkBoxElecCab.AutoSize = true;
            this.checkBoxElecCab.Location = new System.Drawing.Point(13, 197);
            this.checkBoxElecCab.Name = "checkBoxElecCab";
            this.checkBoxElecCab.Size = new System.Drawing.Size(111, 17);
            this.checkBoxElecCab.TabIndex = 8;
            this.checkBoxElecCab.Text = "Electr. Cab. Temp";
            this.checkBoxElecCab.UseVisualStyleBackColor = true;
            // 
            // checkBoxIntake
            // 
            this.checkBoxIntake.AutoSize = true;
            this.checkBoxIntake.Location = new System.Drawing.Point(13, 174);
            this.checkBoxIntake.Name = "checkBoxIntake";
            this.checkBoxIntake.Size = new System.Drawing.Size(86, 17);
            this.checkBoxIntake.TabIndex = 7;
            this.checkBoxIntake.Text = "Intake Temp";
            this.checkBoxIntake.UseVisualStyleBackColor = true;
            // 
            // checkBoxExhaust
            // 
            this.checkBoxExhaust.AutoSize = true;
            this.checkBoxExhaust.Location = new System.Drawing.Point(13, 151);
            this.checkBoxExhaust.Name = "checkBoxExhaust";
            this.checkBoxExhaust.Size = new System.Drawing.Size(94, 17);
            this.checkBoxExhaust.TabIndex = 6;
            this.checkBoxExhaust.Text = "Exhaust Temp";
            this.checkBoxExhaust.UseVisualStyleBackColor = true;
            // 
            // checkBoxTC6
            // 
            this.checkBoxTC6.AutoSize = true;
            this.checkBoxTC6.Location = new System.Drawing.Point(13, 128);
            this.checkBoxTC6.Name = "checkBoxTC6";
            this.checkBoxTC6.Size = new System.Drawing.Size(88, 17);
            this.checkBoxTC6.TabIndex = 5;
            this.checkBoxTC6.Text = "DUT 6 Temp";
            this.checkBoxTC6.UseVisualStyleBackColor = true;
            // 
            // checkBoxTC5
            // 
            this.checkBoxTC5.AutoSize = true;
            this.checkBoxTC5.Location = new System.Drawing.Point(13, 105);
            this.checkBoxTC5.Name = "checkBoxTC5";
            this.checkBoxTC5.Size = new System.Drawing.Size(88, 17);
            this.checkBoxTC5.TabIndex = 4;
            this.checkBoxTC5.Text = "DUT 5 Temp";
            this.checkBoxTC5.UseVisualStyleBackColor = true;
            // 
            // checkBoxTC4
            // 
            this.checkBoxTC4.AutoSize = true;
            this.checkBoxTC4.Location = new System.Drawing.Point(13, 82);
            this.checkBoxTC4.Name = "checkBoxTC4";
            this.checkBoxTC4.Size = new System.Drawing.Size(88, 17);
            this.checkBoxTC4.TabIndex = 3;
            this.checkBoxTC4.Text = "DUT 4 Temp";
            this.checkBoxTC4.UseVisualStyleBackColor = true;
            // 
            // checkBoxTC3
            // 
            this.checkBoxTC3.AutoSize = true;
            this.checkBoxTC3.Location = new System.Drawing.Point(13, 59);
            this.checkBoxTC3.Name = "checkBoxTC3";
            this.checkBoxTC3.Size = new System.Drawing.Size(88, 17);
            this.checkBoxTC3.TabIndex = 2;
            this.checkBoxTC3.Text = "DUT 3 Temp";
            this.checkBoxTC3.UseVisualStyleBackColor = true;
            // 
            // checkBoxTC2
            // 
            this.checkBoxTC2.AutoSize = true;
            this.checkBoxTC2.Location = new System.Drawing.Point(13, 36);
            this.checkBoxTC2.Name = "checkBoxTC2";
            this.checkBoxTC2.Size = new System.Drawing.Size(88, 17);
            this.checkBoxTC2.TabIndex = 1;
            this.checkBoxTC2.Text = "DUT 2 Temp";
            this.checkBoxTC2.UseVisualStyleBackColor = true;
            // 
            // checkBoxTC1
            // 
            this.checkBoxTC1.AutoSize = true;
            this.checkBoxTC1.Location = new System.Drawing.Point(13, 13);
            this.checkBoxTC1.Name = "checkBoxTC1";
            this.checkBoxTC1.Size = new System.Drawing.Size(88, 17);
            this.checkBoxTC1.TabIndex = 0;
            this.checkBoxTC1.Text = "DUT 1 Temp";
            this.checkBoxTC1.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.GraphControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(843, 673);
            this.panel1.TabIndex = 1;
            // 
            // GraphControl
            // 
            this.GraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GraphControl.Location = new System.Drawing.Point(0, 0);
            this.GraphControl.Name = "GraphControl";
            this.GraphControl.ScrollGrace = 0D;
            this.GraphControl.ScrollMaxX = 0D;
            this.GraphControl.ScrollMaxY = 0D;
            this.GraphControl.ScrollMaxY2 = 0D;
            this.GraphControl.ScrollMinX = 0D;
            this.GraphControl.ScrollMinY = 0D;
            this.GraphControl.ScrollMinY2 = 0D;
            this.GraphControl.Size = new System.Drawing.Size(843, 673);
            this.GraphControl.TabIndex = 0;
            // 
            // checkBoxAverageBallastPower
            // 
            this.checkBoxAverageBallastPower.AutoSize = true;
            this.checkBoxAverageBallastPower.Location = new System.Drawing.Point(13, 266);
            this.checkBoxAverageBallastPower.Name = "checkBoxAverageBallastPower";
            this.checkBoxAverageBallastPower.Size = new System.Drawing.Size(112, 17);
            this.checkBoxAverageBallastPower.TabIndex = 13;
            this.checkBoxAverageBallastPower.Text = "Avg Ballast Power";
            this.checkBoxAverageBallastPower.UseVisualStyleBackColor = true;
            // 
            // ChamberStatusPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ChamberStatusPanel";
            this.Size = new System.Drawing.Size(984, 673);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.CheckBox checkBoxRsIntensity;
        private System.Windows.Forms.CheckBox checkBoxLsIntensity;
        private System.Windows.Forms.CheckBox checkBoxElecCab;
        private System.Windows.Forms.CheckBox checkBoxIntake;
        private System.Windows.Forms.CheckBox checkBoxExhaust;
        private System.Windows.Forms.CheckBox checkBoxTC6;
        private System.Windows.Forms.CheckBox checkBoxTC5;
        private System.Windows.Forms.CheckBox checkBoxTC4;
        private System.Windows.Forms.CheckBox checkBoxTC3;
        private System.Windows.Forms.CheckBox checkBoxTC2;
        private System.Windows.Forms.CheckBox checkBoxTC1;
        public ZedGraph.ZedGraphControl GraphControl;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxAnalogInput;
        private System.Windows.Forms.CheckBox checkBoxUvAccumulation;
        private System.Windows.Forms.CheckBox checkBoxAverageBallastPower;
    }
}
