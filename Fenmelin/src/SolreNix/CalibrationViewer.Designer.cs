namespace SolreNix
{
    partial class CalibrationViewer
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
            System.Windows.Forms.DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.button1 = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.calibrationData = new System.Windows.Forms.DataGridView();
            this.outputChannelSelector = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.saveCalButton = new System.Windows.Forms.Button();
            this.saveCaltoIVButton = new System.Windows.Forms.Button();
            this.readCalButton = new System.Windows.Forms.Button();
            this.readCalFromIVButton = new System.Windows.Forms.Button();
            this.progressBarWrite = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationData)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(192, 5);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 37);
            this.button1.TabIndex = 0;
            this.button1.Text = "View Cal";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // exitButton
            // 
            this.exitButton.Location = new System.Drawing.Point(533, 603);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(75, 37);
            this.exitButton.TabIndex = 2;
            this.exitButton.Text = "Exit";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // calibrationData
            // 
            columnHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.calibrationData.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.calibrationData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = System.Drawing.SystemColors.Window;
            cellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            cellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.calibrationData.DefaultCellStyle = cellStyle;
            this.calibrationData.Location = new System.Drawing.Point(25, 48);
            this.calibrationData.Name = "calibrationData";
            rowHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.calibrationData.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.calibrationData.Size = new System.Drawing.Size(485, 549);
            this.calibrationData.TabIndex = 3;
            this.calibrationData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.calibrationData_KeyPress);
            // 
            // outputChannelSelector
            // 
            this.outputChannelSelector.FormattingEnabled = true;
            this.outputChannelSelector.Location = new System.Drawing.Point(129, 12);
            this.outputChannelSelector.Name = "outputChannelSelector";
            this.outputChannelSelector.Size = new System.Drawing.Size(57, 21);
            this.outputChannelSelector.TabIndex = 4;
            this.outputChannelSelector.SelectedIndexChanged += new System.EventHandler(this.outputChannelSelector_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(41, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Output Channel";
            // 
            // saveCalButton
            // 
            this.saveCalButton.Location = new System.Drawing.Point(533, 117);
            this.saveCalButton.Name = "saveCalButton";
            this.saveCalButton.Size = new System.Drawing.Size(75, 37);
            this.saveCalButton.TabIndex = 6;
            this.saveCalButton.Text = "Save Cal\r\nto File";
            this.saveCalButton.UseVisualStyleBackColor = true;
            this.saveCalButton.Click += new System.EventHandler(this.saveCalButton_Click);
            // 
            // saveCaltoIVButton
            // 
            this.saveCaltoIVButton.Location = new System.Drawing.Point(533, 212);
            this.saveCaltoIVButton.Name = "saveCaltoIVButton";
            this.saveCaltoIVButton.Size = new System.Drawing.Size(75, 37);
            this.saveCaltoIVButton.TabIndex = 7;
            this.saveCaltoIVButton.Text = "Write Cal\r\nto IV System";
            this.saveCaltoIVButton.UseVisualStyleBackColor = true;
            this.saveCaltoIVButton.Click += new System.EventHandler(this.saveCaltoIVButton_Click);
            // 
            // readCalButton
            // 
            this.readCalButton.Location = new System.Drawing.Point(533, 74);
            this.readCalButton.Name = "readCalButton";
            this.readCalButton.Size = new System.Drawing.Size(75, 37);
            this.readCalButton.TabIndex = 8;
            this.readCalButton.Text = "Read Cal\r\nfrom File";
            this.readCalButton.UseVisualStyleBackColor = true;
            this.readCalButton.Click += new System.EventHandler(this.readCalfromFileVButton_Click);
            // 
            // readCalFromIVButton
            // 
            this.readCalFromIVButton.Location = new System.Drawing.Point(533, 255);
            this.readCalFromIVButton.Name = "readCalFromIVButton";
            this.readCalFromIVButton.Size = new System.Drawing.Size(75, 37);
            this.readCalFromIVButton.TabIndex = 9;
            this.readCalFromIVButton.Text = "Read Cal\r\nfrom IV System";
            this.readCalFromIVButton.UseVisualStyleBackColor = true;
            this.readCalFromIVButton.Click += new System.EventHandler(this.readCalFromIVButton_Click);
            // 
            // progressBarWrite
            // 
            this.progressBarWrite.Location = new System.Drawing.Point(44, 617);
            this.progressBarWrite.Name = "progressBarWrite";
            this.progressBarWrite.Size = new System.Drawing.Size(317, 23);
            this.progressBarWrite.TabIndex = 10;
            // 
            // CalibrationViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(635, 652);
            this.Controls.Add(this.progressBarWrite);
            this.Controls.Add(this.readCalFromIVButton);
            this.Controls.Add(this.readCalButton);
            this.Controls.Add(this.saveCaltoIVButton);
            this.Controls.Add(this.saveCalButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.outputChannelSelector);
            this.Controls.Add(this.calibrationData);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.button1);
            this.Name = "CalibrationViewer";
            this.Text = "CalibrationViewer";
            this.Load += new System.EventHandler(this.CalibrationViewer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.calibrationData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.DataGridView calibrationData;
        private System.Windows.Forms.ComboBox outputChannelSelector;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button saveCalButton;
        private System.Windows.Forms.Button saveCaltoIVButton;
        private System.Windows.Forms.Button readCalButton;
        private System.Windows.Forms.Button readCalFromIVButton;
        private System.Windows.Forms.ProgressBar progressBarWrite;
    }
}
