namespace Fenmelin.RDE_Client
{
    partial class InternalReadingsControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label_ScaledRTD = new System.Windows.Forms.Label();
            this.labelScaleV1 = new System.Windows.Forms.Label();
            this.labelScaleV0 = new System.Windows.Forms.Label();
            this.label_ScaledI0 = new System.Windows.Forms.Label();
            this.label_ScaledI1 = new System.Windows.Forms.Label();
            this.Label_Scaled = new System.Windows.Forms.Label();
            this.Label_Unscaled = new System.Windows.Forms.Label();
            this.TB_RTD_Scaled = new System.Windows.Forms.TextBox();
            this.TB_V1_Scaled = new System.Windows.Forms.TextBox();
            this.TB_V0_Scaled = new System.Windows.Forms.TextBox();
            this.TB_I0_Scaled = new System.Windows.Forms.TextBox();
            this.TB_I1_Scaled = new System.Windows.Forms.TextBox();
            this.Internal_Readings_Read_Button = new System.Windows.Forms.Button();
            this.RTD_Label = new System.Windows.Forms.Label();
            this.TB_RTD_Raw = new System.Windows.Forms.TextBox();
            this.RTD_Units_Label = new System.Windows.Forms.Label();
            this.TB_V1_Raw = new System.Windows.Forms.TextBox();
            this.V1_Units_Label = new System.Windows.Forms.Label();
            this.V1_Label = new System.Windows.Forms.Label();
            this.V0_Label = new System.Windows.Forms.Label();
            this.TB_V0_Raw = new System.Windows.Forms.TextBox();
            this.V0_Units_Label = new System.Windows.Forms.Label();
            this.TB_I0_Raw = new System.Windows.Forms.TextBox();
            this.I0_Units_Label = new System.Windows.Forms.Label();
            this.TB_I1_Raw = new System.Windows.Forms.TextBox();
            this.I1_Units_Label = new System.Windows.Forms.Label();
            this.I0_Label = new System.Windows.Forms.Label();
            this.I1_Label = new System.Windows.Forms.Label();
            this.buttonToggleSlow = new System.Windows.Forms.Button();
            this.buttonToggleFast = new System.Windows.Forms.Button();
            this.labelPvConnectionState = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_ScaledRTD
            // 
            this.label_ScaledRTD.AutoSize = true;
            this.label_ScaledRTD.Location = new System.Drawing.Point(319, 142);
            this.label_ScaledRTD.Name = "label_ScaledRTD";
            this.label_ScaledRTD.Size = new System.Drawing.Size(14, 13);
            this.label_ScaledRTD.TabIndex = 36;
            this.label_ScaledRTD.Text = "C";
            // 
            // labelScaleV1
            // 
            this.labelScaleV1.AutoSize = true;
            this.labelScaleV1.Location = new System.Drawing.Point(319, 116);
            this.labelScaleV1.Name = "labelScaleV1";
            this.labelScaleV1.Size = new System.Drawing.Size(14, 13);
            this.labelScaleV1.TabIndex = 35;
            this.labelScaleV1.Text = "V";
            // 
            // labelScaleV0
            // 
            this.labelScaleV0.AutoSize = true;
            this.labelScaleV0.Location = new System.Drawing.Point(319, 86);
            this.labelScaleV0.Name = "labelScaleV0";
            this.labelScaleV0.Size = new System.Drawing.Size(14, 13);
            this.labelScaleV0.TabIndex = 34;
            this.labelScaleV0.Text = "V";
            // 
            // label_ScaledI0
            // 
            this.label_ScaledI0.AutoSize = true;
            this.label_ScaledI0.Location = new System.Drawing.Point(319, 34);
            this.label_ScaledI0.Name = "label_ScaledI0";
            this.label_ScaledI0.Size = new System.Drawing.Size(14, 13);
            this.label_ScaledI0.TabIndex = 33;
            this.label_ScaledI0.Text = "A";
            // 
            // label_ScaledI1
            // 
            this.label_ScaledI1.AutoSize = true;
            this.label_ScaledI1.Location = new System.Drawing.Point(319, 60);
            this.label_ScaledI1.Name = "label_ScaledI1";
            this.label_ScaledI1.Size = new System.Drawing.Size(14, 13);
            this.label_ScaledI1.TabIndex = 32;
            this.label_ScaledI1.Text = "A";
            // 
            // Label_Scaled
            // 
            this.Label_Scaled.AutoSize = true;
            this.Label_Scaled.Location = new System.Drawing.Point(245, 13);
            this.Label_Scaled.Name = "Label_Scaled";
            this.Label_Scaled.Size = new System.Drawing.Size(40, 13);
            this.Label_Scaled.TabIndex = 31;
            this.Label_Scaled.Text = "Scaled";
            // 
            // Label_Unscaled
            // 
            this.Label_Unscaled.AutoSize = true;
            this.Label_Unscaled.Location = new System.Drawing.Point(60, 13);
            this.Label_Unscaled.Name = "Label_Unscaled";
            this.Label_Unscaled.Size = new System.Drawing.Size(52, 13);
            this.Label_Unscaled.TabIndex = 30;
            this.Label_Unscaled.Text = "Unscaled";
            // 
            // TB_RTD_Scaled
            // 
            this.TB_RTD_Scaled.Location = new System.Drawing.Point(213, 139);
            this.TB_RTD_Scaled.Name = "TB_RTD_Scaled";
            this.TB_RTD_Scaled.Size = new System.Drawing.Size(100, 20);
            this.TB_RTD_Scaled.TabIndex = 29;
            this.TB_RTD_Scaled.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TB_V1_Scaled
            // 
            this.TB_V1_Scaled.Location = new System.Drawing.Point(213, 113);
            this.TB_V1_Scaled.Name = "TB_V1_Scaled";
            this.TB_V1_Scaled.Size = new System.Drawing.Size(100, 20);
            this.TB_V1_Scaled.TabIndex = 28;
            this.TB_V1_Scaled.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TB_V0_Scaled
            // 
            this.TB_V0_Scaled.Location = new System.Drawing.Point(213, 83);
            this.TB_V0_Scaled.Name = "TB_V0_Scaled";
            this.TB_V0_Scaled.Size = new System.Drawing.Size(100, 20);
            this.TB_V0_Scaled.TabIndex = 27;
            this.TB_V0_Scaled.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TB_I0_Scaled
            // 
            this.TB_I0_Scaled.Location = new System.Drawing.Point(213, 31);
            this.TB_I0_Scaled.Name = "TB_I0_Scaled";
            this.TB_I0_Scaled.Size = new System.Drawing.Size(100, 20);
            this.TB_I0_Scaled.TabIndex = 25;
            this.TB_I0_Scaled.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TB_I1_Scaled
            // 
            this.TB_I1_Scaled.Location = new System.Drawing.Point(213, 57);
            this.TB_I1_Scaled.Name = "TB_I1_Scaled";
            this.TB_I1_Scaled.Size = new System.Drawing.Size(100, 20);
            this.TB_I1_Scaled.TabIndex = 26;
            this.TB_I1_Scaled.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Internal_Readings_Read_Button
            // 
            this.Internal_Readings_Read_Button.Location = new System.Drawing.Point(30, 415);
            this.Internal_Readings_Read_Button.Name = "Internal_Readings_Read_Button";
            this.Internal_Readings_Read_Button.Size = new System.Drawing.Size(75, 37);
            this.Internal_Readings_Read_Button.TabIndex = 10;
            this.Internal_Readings_Read_Button.Text = "Refresh";
            this.Internal_Readings_Read_Button.UseVisualStyleBackColor = true;
            this.Internal_Readings_Read_Button.Click += new System.EventHandler(this.Internal_Readings_Read_Button_Click);
            // 
            // RTD_Label
            // 
            this.RTD_Label.AutoSize = true;
            this.RTD_Label.Location = new System.Drawing.Point(7, 142);
            this.RTD_Label.Name = "RTD_Label";
            this.RTD_Label.Size = new System.Drawing.Size(30, 13);
            this.RTD_Label.TabIndex = 24;
            this.RTD_Label.Text = "RTD";
            // 
            // TB_RTD_Raw
            // 
            this.TB_RTD_Raw.Location = new System.Drawing.Point(43, 139);
            this.TB_RTD_Raw.Name = "TB_RTD_Raw";
            this.TB_RTD_Raw.Size = new System.Drawing.Size(100, 20);
            this.TB_RTD_Raw.TabIndex = 20;
            this.TB_RTD_Raw.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // RTD_Units_Label
            // 
            this.RTD_Units_Label.AutoSize = true;
            this.RTD_Units_Label.Location = new System.Drawing.Point(149, 142);
            this.RTD_Units_Label.Name = "RTD_Units_Label";
            this.RTD_Units_Label.Size = new System.Drawing.Size(34, 13);
            this.RTD_Units_Label.TabIndex = 23;
            this.RTD_Units_Label.Text = "Ohms";
            // 
            // TB_V1_Raw
            // 
            this.TB_V1_Raw.Location = new System.Drawing.Point(43, 113);
            this.TB_V1_Raw.Name = "TB_V1_Raw";
            this.TB_V1_Raw.Size = new System.Drawing.Size(100, 20);
            this.TB_V1_Raw.TabIndex = 19;
            this.TB_V1_Raw.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // V1_Units_Label
            // 
            this.V1_Units_Label.AutoSize = true;
            this.V1_Units_Label.Location = new System.Drawing.Point(149, 116);
            this.V1_Units_Label.Name = "V1_Units_Label";
            this.V1_Units_Label.Size = new System.Drawing.Size(14, 13);
            this.V1_Units_Label.TabIndex = 22;
            this.V1_Units_Label.Text = "V";
            // 
            // V1_Label
            // 
            this.V1_Label.AutoSize = true;
            this.V1_Label.Location = new System.Drawing.Point(17, 116);
            this.V1_Label.Name = "V1_Label";
            this.V1_Label.Size = new System.Drawing.Size(20, 13);
            this.V1_Label.TabIndex = 21;
            this.V1_Label.Text = "V1";
            // 
            // V0_Label
            // 
            this.V0_Label.AutoSize = true;
            this.V0_Label.Location = new System.Drawing.Point(17, 86);
            this.V0_Label.Name = "V0_Label";
            this.V0_Label.Size = new System.Drawing.Size(20, 13);
            this.V0_Label.TabIndex = 18;
            this.V0_Label.Text = "V0";
            // 
            // TB_V0_Raw
            // 
            this.TB_V0_Raw.Location = new System.Drawing.Point(43, 83);
            this.TB_V0_Raw.Name = "TB_V0_Raw";
            this.TB_V0_Raw.Size = new System.Drawing.Size(100, 20);
            this.TB_V0_Raw.TabIndex = 12;
            this.TB_V0_Raw.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // V0_Units_Label
            // 
            this.V0_Units_Label.AutoSize = true;
            this.V0_Units_Label.Location = new System.Drawing.Point(149, 86);
            this.V0_Units_Label.Name = "V0_Units_Label";
            this.V0_Units_Label.Size = new System.Drawing.Size(14, 13);
            this.V0_Units_Label.TabIndex = 17;
            this.V0_Units_Label.Text = "V";
            // 
            // TB_I0_Raw
            // 
            this.TB_I0_Raw.Location = new System.Drawing.Point(43, 31);
            this.TB_I0_Raw.Name = "TB_I0_Raw";
            this.TB_I0_Raw.Size = new System.Drawing.Size(100, 20);
            this.TB_I0_Raw.TabIndex = 10;
            this.TB_I0_Raw.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // I0_Units_Label
            // 
            this.I0_Units_Label.AutoSize = true;
            this.I0_Units_Label.Location = new System.Drawing.Point(149, 34);
            this.I0_Units_Label.Name = "I0_Units_Label";
            this.I0_Units_Label.Size = new System.Drawing.Size(14, 13);
            this.I0_Units_Label.TabIndex = 16;
            this.I0_Units_Label.Text = "V";
            // 
            // TB_I1_Raw
            // 
            this.TB_I1_Raw.Location = new System.Drawing.Point(43, 57);
            this.TB_I1_Raw.Name = "TB_I1_Raw";
            this.TB_I1_Raw.Size = new System.Drawing.Size(100, 20);
            this.TB_I1_Raw.TabIndex = 11;
            this.TB_I1_Raw.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // I1_Units_Label
            // 
            this.I1_Units_Label.AutoSize = true;
            this.I1_Units_Label.Location = new System.Drawing.Point(149, 60);
            this.I1_Units_Label.Name = "I1_Units_Label";
            this.I1_Units_Label.Size = new System.Drawing.Size(14, 13);
            this.I1_Units_Label.TabIndex = 15;
            this.I1_Units_Label.Text = "V";
            // 
            // I0_Label
            // 
            this.I0_Label.AutoSize = true;
            this.I0_Label.Location = new System.Drawing.Point(21, 34);
            this.I0_Label.Name = "I0_Label";
            this.I0_Label.Size = new System.Drawing.Size(16, 13);
            this.I0_Label.TabIndex = 13;
            this.I0_Label.Text = "I0";
            // 
            // I1_Label
            // 
            this.I1_Label.AutoSize = true;
            this.I1_Label.Location = new System.Drawing.Point(21, 60);
            this.I1_Label.Name = "I1_Label";
            this.I1_Label.Size = new System.Drawing.Size(16, 13);
            this.I1_Label.TabIndex = 14;
            this.I1_Label.Text = "I1";
            // 
            // buttonToggleSlow
            // 
            this.buttonToggleSlow.Location = new System.Drawing.Point(185, 209);
            this.buttonToggleSlow.Name = "buttonToggleSlow";
            this.buttonToggleSlow.Size = new System.Drawing.Size(75, 37);
            this.buttonToggleSlow.TabIndex = 85;
            this.buttonToggleSlow.Text = "Toggle Slow";
            this.buttonToggleSlow.Click += new System.EventHandler(this.buttonToggleSlow_Click);
            // 
            // buttonToggleFast
            // 
            this.buttonToggleFast.Location = new System.Drawing.Point(65, 209);
            this.buttonToggleFast.Name = "buttonToggleFast";
            this.buttonToggleFast.Size = new System.Drawing.Size(75, 37);
            this.buttonToggleFast.TabIndex = 84;
            this.buttonToggleFast.Text = "Toggle Fast";
            this.buttonToggleFast.Click += new System.EventHandler(this.buttonToggleFast_Click);
            // 
            // labelPvConnectionState
            // 
            this.labelPvConnectionState.AutoSize = true;
            this.labelPvConnectionState.Location = new System.Drawing.Point(155, 180);
            this.labelPvConnectionState.Name = "labelPvConnectionState";
            this.labelPvConnectionState.Size = new System.Drawing.Size(10, 13);
            this.labelPvConnectionState.TabIndex = 87;
            this.labelPvConnectionState.Text = "-";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 180);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 86;
            this.label1.Text = "PV Connection State:";
            // 
            // InternalReadingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.labelPvConnectionState);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonToggleSlow);
            this.Controls.Add(this.buttonToggleFast);
            this.Controls.Add(this.Label_Unscaled);
            this.Controls.Add(this.label_ScaledRTD);
            this.Controls.Add(this.I1_Label);
            this.Controls.Add(this.labelScaleV1);
            this.Controls.Add(this.I0_Label);
            this.Controls.Add(this.labelScaleV0);
            this.Controls.Add(this.I1_Units_Label);
            this.Controls.Add(this.label_ScaledI0);
            this.Controls.Add(this.TB_I1_Raw);
            this.Controls.Add(this.label_ScaledI1);
            this.Controls.Add(this.I0_Units_Label);
            this.Controls.Add(this.Label_Scaled);
            this.Controls.Add(this.TB_I0_Raw);
            this.Controls.Add(this.V0_Units_Label);
            this.Controls.Add(this.TB_RTD_Scaled);
            this.Controls.Add(this.TB_V0_Raw);
            this.Controls.Add(this.TB_V1_Scaled);
            this.Controls.Add(this.V0_Label);
            this.Controls.Add(this.TB_V0_Scaled);
            this.Controls.Add(this.V1_Label);
            this.Controls.Add(this.TB_I0_Scaled);
            this.Controls.Add(this.V1_Units_Label);
            this.Controls.Add(this.TB_I1_Scaled);
            this.Controls.Add(this.TB_V1_Raw);
            this.Controls.Add(this.Internal_Readings_Read_Button);
            this.Controls.Add(this.RTD_Units_Label);
            this.Controls.Add(this.RTD_Label);
            this.Controls.Add(this.TB_RTD_Raw);
            this.Name = "InternalReadingsControl";
            this.Size = new System.Drawing.Size(467, 458);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_ScaledRTD;
        private System.Windows.Forms.Label labelScaleV1;
        private System.Windows.Forms.Label labelScaleV0;
        private System.Windows.Forms.Label label_ScaledI0;
        private System.Windows.Forms.Label label_ScaledI1;
        private System.Windows.Forms.Label Label_Scaled;
        private System.Windows.Forms.Label Label_Unscaled;
        private System.Windows.Forms.TextBox TB_RTD_Scaled;
        private System.Windows.Forms.TextBox TB_V1_Scaled;
        private System.Windows.Forms.TextBox TB_V0_Scaled;
        private System.Windows.Forms.TextBox TB_I0_Scaled;
        private System.Windows.Forms.TextBox TB_I1_Scaled;
        private System.Windows.Forms.Button Internal_Readings_Read_Button;
        private System.Windows.Forms.Label RTD_Label;
        private System.Windows.Forms.TextBox TB_RTD_Raw;
        private System.Windows.Forms.Label RTD_Units_Label;
        private System.Windows.Forms.TextBox TB_V1_Raw;
        private System.Windows.Forms.Label V1_Units_Label;
        private System.Windows.Forms.Label V1_Label;
        private System.Windows.Forms.Label V0_Label;
        private System.Windows.Forms.TextBox TB_V0_Raw;
        private System.Windows.Forms.Label V0_Units_Label;
        private System.Windows.Forms.TextBox TB_I0_Raw;
        private System.Windows.Forms.Label I0_Units_Label;
        private System.Windows.Forms.TextBox TB_I1_Raw;
        private System.Windows.Forms.Label I1_Units_Label;
        private System.Windows.Forms.Label I0_Label;
        private System.Windows.Forms.Label I1_Label;
        private System.Windows.Forms.Button buttonToggleSlow;
        private System.Windows.Forms.Button buttonToggleFast;
        private System.Windows.Forms.Label labelPvConnectionState;
        private System.Windows.Forms.Label label1;
    }
}
