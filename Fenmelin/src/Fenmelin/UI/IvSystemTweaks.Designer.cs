using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    partial class IvSystemTweaks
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
            this.textBoxSpiClock = new TextBox();
            this.textBoxI2CClock = new TextBox();
            this.buttonWriteI2C = new Button();
            this.buttonWriteSpiClock = new Button();
            this.buttonWriteHasAcPower = new Button();
            this.buttonExit = new Button();
            this.checkBoxHasAcPower = new CheckBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.buttonRead = new Button();
            this.label4 = new Label();
            this.buttonWriteBatteryShutdownTemp = new Button();
            this.textBoxBatteryShutdown = new TextBox();
            this.label5 = new Label();
            this.buttonWriteBatteryRecharge = new Button();
            this.textBoxBatteryRecharge = new TextBox();
            this.SuspendLayout();
            // 
            // textBoxSpiClock
            // 
            this.textBoxSpiClock.Location = new Point(131, 45);
            this.textBoxSpiClock.Name = "textBoxSpiClock";
            this.textBoxSpiClock.Size = new Size(99, 20);
            this.textBoxSpiClock.TabIndex = 4;
            // 
            // textBoxI2CClock
            // 
            this.textBoxI2CClock.Location = new Point(131, 75);
            this.textBoxI2CClock.Name = "textBoxI2CClock";
            this.textBoxI2CClock.Size = new Size(100, 20);
            this.textBoxI2CClock.TabIndex = 5;
            // 
            // buttonWriteI2C
            // 
            this.buttonWriteI2C.Location = new Point(244, 72);
            this.buttonWriteI2C.Name = "buttonWriteI2C";
            this.buttonWriteI2C.Size = new Size(75, 23);
            this.buttonWriteI2C.TabIndex = 8;
            this.buttonWriteI2C.Text = "Write";
            this.buttonWriteI2C.UseVisualStyleBackColor = true;
            this.buttonWriteI2C.Click += new System.EventHandler(this.buttonWriteI2C_Click);
            // 
            // buttonWriteSpiClock
            // 
            this.buttonWriteSpiClock.Location = new Point(244, 43);
            this.buttonWriteSpiClock.Name = "buttonWriteSpiClock";
            this.buttonWriteSpiClock.Size = new Size(75, 23);
            this.buttonWriteSpiClock.TabIndex = 7;
            this.buttonWriteSpiClock.Text = "Write";
            this.buttonWriteSpiClock.UseVisualStyleBackColor = true;
            this.buttonWriteSpiClock.Click += new System.EventHandler(this.buttonWriteSpiClock_Click);
            // 
            // buttonWriteHasAcPower
            // 
            this.buttonWriteHasAcPower.Location = new Point(244, 12);
            this.buttonWriteHasAcPower.Name = "buttonWriteHasAcPower";
            this.buttonWriteHasAcPower.Size = new Size(75, 23);
            this.buttonWriteHasAcPower.TabIndex = 6;
            this.buttonWriteHasAcPower.Text = "Write";
            this.buttonWriteHasAcPower.UseVisualStyleBackColor = true;
            this.buttonWriteHasAcPower.Click += new System.EventHandler(this.buttonWriteHasAcPower_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new Point(219, 182);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new Size(100, 35);
            this.buttonExit.TabIndex = 9;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // checkBoxHasAcPower
            // 
            this.checkBoxHasAcPower.AutoSize = true;
            this.checkBoxHasAcPower.Location = new Point(113, 16);
            this.checkBoxHasAcPower.Name = "checkBoxHasAcPower";
            this.checkBoxHasAcPower.Size = new Size(15, 14);
            this.checkBoxHasAcPower.TabIndex = 10;
            this.checkBoxHasAcPower.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(87, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Power Line Sync";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 48);
            this.label2.Name = "label2";
            this.label2.Size = new Size(76, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "SPI Clock (Hz)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 77);
            this.label3.Name = "label3";
            this.label3.Size = new Size(75, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "I²C Clock ( Hz)";
            // 
            // buttonRead
            // 
            this.buttonRead.Location = new Point(12, 182);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new Size(133, 35);
            this.buttonRead.TabIndex = 14;
            this.buttonRead.Text = "Read Values";
            this.buttonRead.UseVisualStyleBackColor = true;
            this.buttonRead.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 106);
            this.label4.Name = "label4";
            this.label4.Size = new Size(111, 13);
            this.label4.TabIndex = 17;
            this.label4.Text = "Battery Shutdown (°C)";
            // 
            // buttonWriteBatteryShutdownTemp
            // 
            this.buttonWriteBatteryShutdownTemp.Location = new Point(244, 101);
            this.buttonWriteBatteryShutdownTemp.Name = "buttonWriteBatteryShutdownTemp";
            this.buttonWriteBatteryShutdownTemp.Size = new Size(75, 23);
            this.buttonWriteBatteryShutdownTemp.TabIndex = 16;
            this.buttonWriteBatteryShutdownTemp.Text = "Write";
            this.buttonWriteBatteryShutdownTemp.UseVisualStyleBackColor = true;
            this.buttonWriteBatteryShutdownTemp.Click += new System.EventHandler(this.buttonWriteBatteryShutdownTemp_Click);
            // 
            // textBoxBatteryShutdown
            // 
            this.textBoxBatteryShutdown.Location = new Point(131, 104);
            this.textBoxBatteryShutdown.Name = "textBoxBatteryShutdown";
            this.textBoxBatteryShutdown.Size = new Size(100, 20);
            this.textBoxBatteryShutdown.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(12, 137);
            this.label5.Name = "label5";
            this.label5.Size = new Size(107, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Battery Recharge (%)";
            // 
            // buttonWriteBatteryRecharge
            // 
            this.buttonWriteBatteryRecharge.Location = new Point(244, 132);
            this.buttonWriteBatteryRecharge.Name = "buttonWriteBatteryRecharge";
            this.buttonWriteBatteryRecharge.Size = new Size(75, 23);
            this.buttonWriteBatteryRecharge.TabIndex = 19;
            this.buttonWriteBatteryRecharge.Text = "Write";
            this.buttonWriteBatteryRecharge.UseVisualStyleBackColor = true;
            this.buttonWriteBatteryRecharge.Click += new System.EventHandler(this.buttonWriteBatteryRecharge_Click);
            // 
            // textBoxBatteryRecharge
            // 
            this.textBoxBatteryRecharge.Location = new Point(131, 135);
            this.textBoxBatteryRecharge.Name = "textBoxBatteryRecharge";
            this.textBoxBatteryRecharge.Size = new Size(100, 20);
            this.textBoxBatteryRecharge.TabIndex = 18;
            // 
            // IvSystemTweaks
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(343, 239);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.buttonWriteBatteryRecharge);
            this.Controls.Add(this.textBoxBatteryRecharge);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonWriteBatteryShutdownTemp);
            this.Controls.Add(this.textBoxBatteryShutdown);
            this.Controls.Add(this.buttonRead);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxHasAcPower);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonWriteI2C);
            this.Controls.Add(this.buttonWriteSpiClock);
            this.Controls.Add(this.buttonWriteHasAcPower);
            this.Controls.Add(this.textBoxI2CClock);
            this.Controls.Add(this.textBoxSpiClock);
            this.Name = "IvSystemTweaks";
            this.Text = "IV System Tuning";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TextBox textBoxSpiClock;
        private TextBox textBoxI2CClock;
        private Button buttonWriteI2C;
        private Button buttonWriteSpiClock;
        private Button buttonWriteHasAcPower;
        private Button buttonExit;
        private CheckBox checkBoxHasAcPower;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button buttonRead;
        private Label label4;
        private Button buttonWriteBatteryShutdownTemp;
        private TextBox textBoxBatteryShutdown;
        private Label label5;
        private Button buttonWriteBatteryRecharge;
        private TextBox textBoxBatteryRecharge;
    }
}
