using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    partial class MacAddressForm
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
            this.buttonRead = new Button();
            this.buttonWrite = new Button();
            this.buttonClose = new Button();
            this.label4 = new Label();
            this.label6 = new Label();
            this.SetMacAddressCheckBox = new CheckBox();
            this.MacAddressReadBox = new TextBox();
            this.MacAddressSeedBox = new TextBox();
            this.SuspendLayout();
            // 
            // buttonRead
            // 
            this.buttonRead.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonRead.Location = new Point(316, 6);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new Size(121, 56);
            this.buttonRead.TabIndex = 6;
            this.buttonRead.Text = "Read from IV System";
            this.buttonRead.UseVisualStyleBackColor = true;
            this.buttonRead.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // buttonWrite
            // 
            this.buttonWrite.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonWrite.Location = new Point(316, 70);
            this.buttonWrite.Name = "buttonWrite";
            this.buttonWrite.Size = new Size(121, 55);
            this.buttonWrite.TabIndex = 7;
            this.buttonWrite.Text = "Write to IV System";
            this.buttonWrite.UseVisualStyleBackColor = true;
            this.buttonWrite.Click += new System.EventHandler(this.buttonWrite_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.Location = new Point(316, 167);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(121, 52);
            this.buttonClose.TabIndex = 8;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new Point(5, 26);
            this.label4.Name = "label4";
            this.label4.Size = new Size(111, 20);
            this.label4.TabIndex = 9;
            this.label4.Text = "MAC Address:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new Point(5, 75);
            this.label6.Name = "label6";
            this.label6.Size = new Size(153, 20);
            this.label6.TabIndex = 11;
            this.label6.Text = "MAC Address Seed:";
            // 
            // SetMacAddressCheckBox
            // 
            this.SetMacAddressCheckBox.AutoSize = true;
            this.SetMacAddressCheckBox.Location = new Point(18, 49);
            this.SetMacAddressCheckBox.Name = "SetMacAddressCheckBox";
            this.SetMacAddressCheckBox.Size = new Size(109, 17);
            this.SetMacAddressCheckBox.TabIndex = 12;
            this.SetMacAddressCheckBox.Text = "Set MAC Address";
            this.SetMacAddressCheckBox.UseVisualStyleBackColor = true;
            // 
            // MacAddressReadBox
            // 
            this.MacAddressReadBox.Location = new Point(131, 26);
            this.MacAddressReadBox.Name = "MacAddressReadBox";
            this.MacAddressReadBox.ReadOnly = true;
            this.MacAddressReadBox.Size = new Size(159, 20);
            this.MacAddressReadBox.TabIndex = 13;
            // 
            // MacAddressSeedBox
            // 
            this.MacAddressSeedBox.Location = new Point(164, 75);
            this.MacAddressSeedBox.Name = "MacAddressSeedBox";
            this.MacAddressSeedBox.Size = new Size(54, 20);
            this.MacAddressSeedBox.TabIndex = 14;
            // 
            // MacAddressForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(449, 233);
            this.Controls.Add(this.MacAddressSeedBox);
            this.Controls.Add(this.MacAddressReadBox);
            this.Controls.Add(this.SetMacAddressCheckBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonWrite);
            this.Controls.Add(this.buttonRead);
            this.Name = "MacAddressForm";
            this.Text = "IV System MAC Address Properties";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button buttonRead;
        private Button buttonWrite;
        private Button buttonClose;
        private Label label4;
        private Label label6;
        private CheckBox SetMacAddressCheckBox;
        private TextBox MacAddressReadBox;
        private TextBox MacAddressSeedBox;
    }
}
