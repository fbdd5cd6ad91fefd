namespace Fenmelin
{
    partial class RecipeDownloadForm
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
            this.comboBoxRecipes = new System.Windows.Forms.ComboBox();
            this.Download = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxRecipes
            // 
            this.comboBoxRecipes.Font = new System.Drawing.Font("Rockwell", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxRecipes.FormattingEnabled = true;
            this.comboBoxRecipes.Location = new System.Drawing.Point(12, 12);
            this.comboBoxRecipes.Name = "comboBoxRecipes";
            this.comboBoxRecipes.Size = new System.Drawing.Size(272, 24);
            this.comboBoxRecipes.TabIndex = 0;
            // 
            // Download
            // 
            this.Download.Font = new System.Drawing.Font("Rockwell", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Download.Location = new System.Drawing.Point(12, 58);
            this.Download.Name = "Download";
            this.Download.Size = new System.Drawing.Size(123, 57);
            this.Download.TabIndex = 1;
            this.Download.Text = "Download to PLC";
            this.Download.UseVisualStyleBackColor = true;
            this.Download.Click += new System.EventHandler(this.Download_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Font = new System.Drawing.Font("Rockwell", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonExit.Location = new System.Drawing.Point(165, 58);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(119, 57);
            this.buttonExit.TabIndex = 2;
            this.buttonExit.Text = "Close";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // RecipeDownloadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 127);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.Download);
            this.Controls.Add(this.comboBoxRecipes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecipeDownloadForm";
            this.Text = "Download Recipe";
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ComboBox comboBoxRecipes;
        private System.Windows.Forms.Button Download;
        private System.Windows.Forms.Button buttonExit;
    }
}
