namespace Fenmelin.UI
{
    partial class FakeDataGenerator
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
            this.groupBoxVoltage = new System.Windows.Forms.GroupBox();
            this.vC = new System.Windows.Forms.TextBox();
            this.vB = new System.Windows.Forms.TextBox();
            this.vA = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.IC = new System.Windows.Forms.TextBox();
            this.IB = new System.Windows.Forms.TextBox();
            this.IA = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.stdV = new System.Windows.Forms.TextBox();
            this.stdI = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBoxPoints = new System.Windows.Forms.GroupBox();
            this.numPoints = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.secondsBetween = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.temp3 = new System.Windows.Forms.TextBox();
            this.temp2 = new System.Windows.Forms.TextBox();
            this.temp1 = new System.Windows.Forms.TextBox();
            this.groupBoxVoltage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxPoints.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxVoltage
            // 
            this.groupBoxVoltage.Controls.Add(this.vC);
            this.groupBoxVoltage.Controls.Add(this.vB);
            this.groupBoxVoltage.Controls.Add(this.vA);
            this.groupBoxVoltage.Location = new System.Drawing.Point(12, 139);
            this.groupBoxVoltage.Name = "groupBoxVoltage";
            this.groupBoxVoltage.Size = new System.Drawing.Size(179, 55);
            this.groupBoxVoltage.TabIndex = 0;
            this.groupBoxVoltage.TabStop = false;
            this.groupBoxVoltage.Text = "Voltage";
            // 
            // vC
            // 
            this.vC.Location = new System.Drawing.Point(108, 19);
            this.vC.Name = "vC";
            this.vC.Size = new System.Drawing.Size(45, 20);
            this.vC.TabIndex = 3;
            // 
            // vB
            // 
            this.vB.Location = new System.Drawing.Point(57, 19);
            this.vB.Name = "vB";
            this.vB.Size = new System.Drawing.Size(45, 20);
            this.vB.TabIndex = 2;
            // 
            // vA
            // 
            this.vA.Location = new System.Drawing.Point(6, 19);
            this.vA.Name = "vA";
            this.vA.Size = new System.Drawing.Size(45, 20);
            this.vA.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.IC);
            this.groupBox1.Controls.Add(this.IB);
            this.groupBox1.Controls.Add(this.IA);
            this.groupBox1.Location = new System.Drawing.Point(12, 200);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(179, 55);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current";
            // 
            // IC
            // 
            this.IC.Location = new System.Drawing.Point(108, 19);
            this.IC.Name = "IC";
            this.IC.Size = new System.Drawing.Size(45, 20);
            this.IC.TabIndex = 3;
            // 
            // IB
            // 
            this.IB.Location = new System.Drawing.Point(57, 19);
            this.IB.Name = "IB";
            this.IB.Size = new System.Drawing.Size(45, 20);
            this.IB.TabIndex = 2;
            // 
            // IA
            // 
            this.IA.Location = new System.Drawing.Point(6, 19);
            this.IA.Name = "IA";
            this.IA.Size = new System.Drawing.Size(45, 20);
            this.IA.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.stdV);
            this.groupBox2.Controls.Add(this.stdI);
            this.groupBox2.Location = new System.Drawing.Point(12, 332);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(179, 55);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Standard Deviation";
            // 
            // stdV
            // 
            this.stdV.Location = new System.Drawing.Point(57, 19);
            this.stdV.Name = "stdV";
            this.stdV.Size = new System.Drawing.Size(45, 20);
            this.stdV.TabIndex = 2;
            // 
            // stdI
            // 
            this.stdI.Location = new System.Drawing.Point(108, 19);
            this.stdI.Name = "stdI";
            this.stdI.Size = new System.Drawing.Size(45, 20);
            this.stdI.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(8, 393);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(183, 47);
            this.button1.TabIndex = 5;
            this.button1.Text = "Generate";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBoxPoints
            // 
            this.groupBoxPoints.Controls.Add(this.numPoints);
            this.groupBoxPoints.Location = new System.Drawing.Point(12, 22);
            this.groupBoxPoints.Name = "groupBoxPoints";
            this.groupBoxPoints.Size = new System.Drawing.Size(179, 55);
            this.groupBoxPoints.TabIndex = 4;
            this.groupBoxPoints.TabStop = false;
            this.groupBoxPoints.Text = "Number of Points";
            // 
            // numPoints
            // 
            this.numPoints.Location = new System.Drawing.Point(98, 19);
            this.numPoints.Name = "numPoints";
            this.numPoints.Size = new System.Drawing.Size(55, 20);
            this.numPoints.TabIndex = 3;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.secondsBetween);
            this.groupBox4.Location = new System.Drawing.Point(12, 78);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(179, 55);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Seconds Between Updates";
            // 
            // secondsBetween
            // 
            this.secondsBetween.Location = new System.Drawing.Point(98, 19);
            this.secondsBetween.Name = "secondsBetween";
            this.secondsBetween.Size = new System.Drawing.Size(55, 20);
            this.secondsBetween.TabIndex = 3;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.temp3);
            this.groupBox3.Controls.Add(this.temp2);
            this.groupBox3.Controls.Add(this.temp1);
            this.groupBox3.Location = new System.Drawing.Point(12, 261);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(179, 55);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Temperatures";
            // 
            // temp3
            // 
            this.temp3.Location = new System.Drawing.Point(108, 19);
            this.temp3.Name = "temp3";
            this.temp3.Size = new System.Drawing.Size(45, 20);
            this.temp3.TabIndex = 3;
            // 
            // temp2
            // 
            this.temp2.Location = new System.Drawing.Point(57, 19);
            this.temp2.Name = "temp2";
            this.temp2.Size = new System.Drawing.Size(45, 20);
            this.temp2.TabIndex = 2;
            // 
            // temp1
            // 
            this.temp1.Location = new System.Drawing.Point(6, 19);
            this.temp1.Name = "temp1";
            this.temp1.Size = new System.Drawing.Size(45, 20);
            this.temp1.TabIndex = 1;
            // 
            // FakeDataGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1286, 650);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBoxPoints);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxVoltage);
            this.Name = "FakeDataGenerator";
            this.Text = "FakDataGenerator";
            this.groupBoxVoltage.ResumeLayout(false);
            this.groupBoxVoltage.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxPoints.ResumeLayout(false);
            this.groupBoxPoints.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxVoltage;
        private System.Windows.Forms.TextBox vC;
        private System.Windows.Forms.TextBox vB;
        private System.Windows.Forms.TextBox vA;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox IC;
        private System.Windows.Forms.TextBox IB;
        private System.Windows.Forms.TextBox IA;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox stdV;
        private System.Windows.Forms.TextBox stdI;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox groupBoxPoints;
        private System.Windows.Forms.TextBox numPoints;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox secondsBetween;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox temp3;
        private System.Windows.Forms.TextBox temp2;
        private System.Windows.Forms.TextBox temp1;
    }
}
