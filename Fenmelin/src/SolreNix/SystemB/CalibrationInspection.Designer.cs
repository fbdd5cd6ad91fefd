namespace SolreNix.SystemB
{
    partial class CalibrationInspection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RawBytesBox = new System.Windows.Forms.ListBox();
            this.CalValuesBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SystemAddressBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SetSystemAddressButton = new System.Windows.Forms.Button();
            this.ReadCalibrationButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.BytesToReadBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ChannelSelectComboBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SendDiscoveryButton = new System.Windows.Forms.Button();
            this.CalibrationAddressBox = new System.Windows.Forms.ComboBox();
            this.MoveCalButton = new System.Windows.Forms.Button();
            this.NewMeasuredValueBox = new System.Windows.Forms.TextBox();
            this.NewTruthValueBox = new System.Windows.Forms.TextBox();
            this.WriteNewValuesButton = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.PreviewBytesBox = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RawBytesBox
            // 
            this.RawBytesBox.FormattingEnabled = true;
            this.RawBytesBox.Location = new System.Drawing.Point(12, 75);
            this.RawBytesBox.Name = "RawBytesBox";
            this.RawBytesBox.Size = new System.Drawing.Size(277, 446);
            this.RawBytesBox.TabIndex = 0;
            this.RawBytesBox.SelectedIndexChanged += new System.EventHandler(this.RawBytesBox_SelectedIndexChanged);
            // 
            // CalValuesBox
            // 
            this.CalValuesBox.FormattingEnabled = true;
            this.CalValuesBox.Location = new System.Drawing.Point(398, 75);
            this.CalValuesBox.Name = "CalValuesBox";
            this.CalValuesBox.Size = new System.Drawing.Size(263, 446);
            this.CalValuesBox.TabIndex = 1;
            this.CalValuesBox.SelectedIndexChanged += new System.EventHandler(this.CalValuesBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(395, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Calibration Values";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Raw Bytes";
            // 
            // SystemAddressBox
            // 
            this.SystemAddressBox.Location = new System.Drawing.Point(1025, 89);
            this.SystemAddressBox.Name = "SystemAddressBox";
            this.SystemAddressBox.Size = new System.Drawing.Size(100, 20);
            this.SystemAddressBox.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(1022, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "System IP Address";
            // 
            // SetSystemAddressButton
            // 
            this.SetSystemAddressButton.Location = new System.Drawing.Point(1143, 87);
            this.SetSystemAddressButton.Name = "SetSystemAddressButton";
            this.SetSystemAddressButton.Size = new System.Drawing.Size(108, 23);
            this.SetSystemAddressButton.TabIndex = 6;
            this.SetSystemAddressButton.Text = "Set IP Address";
            this.SetSystemAddressButton.UseVisualStyleBackColor = true;
            this.SetSystemAddressButton.Click += new System.EventHandler(this.SetSystemAddressButton_Click);
            // 
            // ReadCalibrationButton
            // 
            this.ReadCalibrationButton.Location = new System.Drawing.Point(1161, 242);
            this.ReadCalibrationButton.Name = "ReadCalibrationButton";
            this.ReadCalibrationButton.Size = new System.Drawing.Size(100, 23);
            this.ReadCalibrationButton.TabIndex = 7;
            this.ReadCalibrationButton.Text = "Read Calibration";
            this.ReadCalibrationButton.UseVisualStyleBackColor = true;
            this.ReadCalibrationButton.Click += new System.EventHandler(this.ReadCalibrationButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(1001, 189);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "NVM Address";
            // 
            // BytesToReadBox
            // 
            this.BytesToReadBox.Location = new System.Drawing.Point(1161, 205);
            this.BytesToReadBox.Name = "BytesToReadBox";
            this.BytesToReadBox.Size = new System.Drawing.Size(100, 20);
            this.BytesToReadBox.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(1158, 189);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(74, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Bytes to Read";
            // 
            // ChannelSelectComboBox
            // 
            this.ChannelSelectComboBox.FormattingEnabled = true;
            this.ChannelSelectComboBox.Location = new System.Drawing.Point(856, 205);
            this.ChannelSelectComboBox.Name = "ChannelSelectComboBox";
            this.ChannelSelectComboBox.Size = new System.Drawing.Size(121, 21);
            this.ChannelSelectComboBox.TabIndex = 12;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(853, 189);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Channel";
            // 
            // SendDiscoveryButton
            // 
            this.SendDiscoveryButton.Location = new System.Drawing.Point(1057, 21);
            this.SendDiscoveryButton.Name = "SendDiscoveryButton";
            this.SendDiscoveryButton.Size = new System.Drawing.Size(112, 30);
            this.SendDiscoveryButton.TabIndex = 14;
            this.SendDiscoveryButton.Text = "Send Discovery";
            this.SendDiscoveryButton.UseVisualStyleBackColor = true;
            this.SendDiscoveryButton.Click += new System.EventHandler(this.SendDiscoveryButton_Click);
            // 
            // CalibrationAddressBox
            // 
            this.CalibrationAddressBox.FormattingEnabled = true;
            this.CalibrationAddressBox.Location = new System.Drawing.Point(1004, 205);
            this.CalibrationAddressBox.Name = "CalibrationAddressBox";
            this.CalibrationAddressBox.Size = new System.Drawing.Size(121, 21);
            this.CalibrationAddressBox.TabIndex = 15;
            // 
            // MoveCalButton
            // 
            this.MoveCalButton.Location = new System.Drawing.Point(683, 394);
            this.MoveCalButton.Name = "MoveCalButton";
            this.MoveCalButton.Size = new System.Drawing.Size(153, 127);
            this.MoveCalButton.TabIndex = 16;
            this.MoveCalButton.Text = "Write Selected Values to Cal Position #2";
            this.MoveCalButton.UseVisualStyleBackColor = true;
            this.MoveCalButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // NewMeasuredValueBox
            // 
            this.NewMeasuredValueBox.Location = new System.Drawing.Point(37, 67);
            this.NewMeasuredValueBox.Name = "NewMeasuredValueBox";
            this.NewMeasuredValueBox.Size = new System.Drawing.Size(113, 20);
            this.NewMeasuredValueBox.TabIndex = 17;
            this.NewMeasuredValueBox.TextChanged += new System.EventHandler(this.NewMeasuredValueBox_TextChanged);
            // 
            // NewTruthValueBox
            // 
            this.NewTruthValueBox.Location = new System.Drawing.Point(169, 67);
            this.NewTruthValueBox.Name = "NewTruthValueBox";
            this.NewTruthValueBox.Size = new System.Drawing.Size(113, 20);
            this.NewTruthValueBox.TabIndex = 18;
            this.NewTruthValueBox.TextChanged += new System.EventHandler(this.NewTruthValueBox_TextChanged);
            // 
            // WriteNewValuesButton
            // 
            this.WriteNewValuesButton.Location = new System.Drawing.Point(193, 125);
            this.WriteNewValuesButton.Name = "WriteNewValuesButton";
            this.WriteNewValuesButton.Size = new System.Drawing.Size(115, 48);
            this.WriteNewValuesButton.TabIndex = 19;
            this.WriteNewValuesButton.Text = "Write new Values to Selected Location";
            this.WriteNewValuesButton.UseVisualStyleBackColor = true;
            this.WriteNewValuesButton.Click += new System.EventHandler(this.WriteNewValuesButton_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(34, 51);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 13);
            this.label7.TabIndex = 20;
            this.label7.Text = "Measured Value";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(166, 51);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(62, 13);
            this.label8.TabIndex = 21;
            this.label8.Text = "Truth Value";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PreviewBytesBox);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.WriteNewValuesButton);
            this.groupBox1.Controls.Add(this.NewTruthValueBox);
            this.groupBox1.Controls.Add(this.NewMeasuredValueBox);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Location = new System.Drawing.Point(898, 327);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(353, 220);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Write New Values";
            // 
            // PreviewBytesBox
            // 
            this.PreviewBytesBox.Location = new System.Drawing.Point(40, 98);
            this.PreviewBytesBox.Name = "PreviewBytesBox";
            this.PreviewBytesBox.Size = new System.Drawing.Size(242, 20);
            this.PreviewBytesBox.TabIndex = 22;
            // 
            // CalibrationInspection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1273, 596);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.MoveCalButton);
            this.Controls.Add(this.CalibrationAddressBox);
            this.Controls.Add(this.SendDiscoveryButton);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ChannelSelectComboBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.BytesToReadBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ReadCalibrationButton);
            this.Controls.Add(this.SetSystemAddressButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.SystemAddressBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.CalValuesBox);
            this.Controls.Add(this.RawBytesBox);
            this.Name = "CalibrationInspection";
            this.Text = "CalibrationInspection";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox RawBytesBox;
        private System.Windows.Forms.ListBox CalValuesBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox SystemAddressBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button SetSystemAddressButton;
        private System.Windows.Forms.Button ReadCalibrationButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox BytesToReadBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox ChannelSelectComboBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button SendDiscoveryButton;
        private System.Windows.Forms.ComboBox CalibrationAddressBox;
        private System.Windows.Forms.Button MoveCalButton;
        private System.Windows.Forms.TextBox NewMeasuredValueBox;
        private System.Windows.Forms.TextBox NewTruthValueBox;
        private System.Windows.Forms.Button WriteNewValuesButton;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox PreviewBytesBox;
    }
}
