/*
 * Form that asks for an operator name. Save rejects a blank or whitespace-only name with a message
 * and stays open, or else stores the name and closes with OK. Cancel closes with Cancel and leaves
 * OperatorName empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.Calibration
{
    public class CalibrationUser : Form
    {
        public string OperatorName = string.Empty;
        IContainer components;
        Button Button_Save;
        Button Button_Cancel;
        Label labelOperatorName;
        TextBox textBoxOperatorName;

        public CalibrationUser()
        {
            InitializeComponent();
        }

        void Button_Save_Click(object sender, EventArgs e)
        {
            if (textBoxOperatorName.Text.Trim().Length == 0)
            {
                MessageBox.Show("Operator name cannot be blank");
                return;
            }

            // The untrimmed text is stored, so surrounding spaces are kept.
            OperatorName = textBoxOperatorName.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        void Button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            Button_Save = new Button();
            Button_Cancel = new Button();
            labelOperatorName = new Label();
            textBoxOperatorName = new TextBox();
            SuspendLayout();
            Button_Save.Location = new Point(238, 125);
            Button_Save.Name = "Button_Save";
            Button_Save.Size = new Size(75, 35);
            Button_Save.TabIndex = 0;
            Button_Save.Text = "Save";
            Button_Save.UseVisualStyleBackColor = true;
            Button_Save.Click += new EventHandler(Button_Save_Click);
            Button_Cancel.Location = new Point(157, 125);
            Button_Cancel.Name = "Button_Cancel";
            Button_Cancel.Size = new Size(75, 35);
            Button_Cancel.TabIndex = 1;
            Button_Cancel.Text = "Cancel";
            Button_Cancel.UseVisualStyleBackColor = true;
            Button_Cancel.Click += new EventHandler(Button_Cancel_Click);
            labelOperatorName.AutoSize = true;
            labelOperatorName.Location = new Point(12, 66);
            labelOperatorName.Name = "labelOperatorName";
            labelOperatorName.Size = new Size(82, 13);
            labelOperatorName.TabIndex = 2;
            labelOperatorName.Text = "Operator Name:";
            textBoxOperatorName.Location = new Point(104, 63);
            textBoxOperatorName.Name = "textBoxOperatorName";
            textBoxOperatorName.Size = new Size(209, 20);
            textBoxOperatorName.TabIndex = 3;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(325, 170);
            Controls.Add(textBoxOperatorName);
            Controls.Add(labelOperatorName);
            Controls.Add(Button_Cancel);
            Controls.Add(Button_Save);
            Name = "CalibrationUser";
            Text = "Calibration User";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
