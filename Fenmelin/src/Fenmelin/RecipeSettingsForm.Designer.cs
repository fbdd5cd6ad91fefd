namespace Fenmelin {
  partial class RecipeSettingsForm {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      this.buttonClose = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.comboBoxRecipe10 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe9 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe8 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe7 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe6 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe5 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe4 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe3 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe2 = new System.Windows.Forms.ComboBox();
      this.comboBoxRecipe1 = new System.Windows.Forms.ComboBox();
      this.buttonDownload = new System.Windows.Forms.Button();
      this.buttonUpload = new System.Windows.Forms.Button();
      this.groupBox2.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonClose
      // 
      this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonClose.Location = new System.Drawing.Point(299, 292);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(115, 45);
      this.buttonClose.TabIndex = 0;
      this.buttonClose.Text = "Close";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.comboBoxRecipe10);
      this.groupBox2.Controls.Add(this.comboBoxRecipe9);
      this.groupBox2.Controls.Add(this.comboBoxRecipe8);
      this.groupBox2.Controls.Add(this.comboBoxRecipe7);
      this.groupBox2.Controls.Add(this.comboBoxRecipe6);
      this.groupBox2.Controls.Add(this.comboBoxRecipe5);
      this.groupBox2.Controls.Add(this.comboBoxRecipe4);
      this.groupBox2.Controls.Add(this.comboBoxRecipe3);
      this.groupBox2.Controls.Add(this.comboBoxRecipe2);
      this.groupBox2.Controls.Add(this.comboBoxRecipe1);
      this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.groupBox2.Location = new System.Drawing.Point(12, 12);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(275, 327);
      this.groupBox2.TabIndex = 2;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Available Recipes on PLC";
      // 
      // comboBoxRecipe10
      // 
      this.comboBoxRecipe10.FormattingEnabled = true;
      this.comboBoxRecipe10.Location = new System.Drawing.Point(6, 291);
      this.comboBoxRecipe10.Name = "comboBoxRecipe10";
      this.comboBoxRecipe10.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe10.TabIndex = 9;
      // 
      // comboBoxRecipe9
      // 
      this.comboBoxRecipe9.FormattingEnabled = true;
      this.comboBoxRecipe9.Location = new System.Drawing.Point(6, 261);
      this.comboBoxRecipe9.Name = "comboBoxRecipe9";
      this.comboBoxRecipe9.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe9.TabIndex = 8;
      // 
      // comboBoxRecipe8
      // 
      this.comboBoxRecipe8.FormattingEnabled = true;
      this.comboBoxRecipe8.Location = new System.Drawing.Point(6, 231);
      this.comboBoxRecipe8.Name = "comboBoxRecipe8";
      this.comboBoxRecipe8.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe8.TabIndex = 7;
      // 
      // comboBoxRecipe7
      // 
      this.comboBoxRecipe7.FormattingEnabled = true;
      this.comboBoxRecipe7.Location = new System.Drawing.Point(6, 201);
      this.comboBoxRecipe7.Name = "comboBoxRecipe7";
      this.comboBoxRecipe7.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe7.TabIndex = 6;
      // 
      // comboBoxRecipe6
      // 
      this.comboBoxRecipe6.FormattingEnabled = true;
      this.comboBoxRecipe6.Location = new System.Drawing.Point(6, 171);
      this.comboBoxRecipe6.Name = "comboBoxRecipe6";
      this.comboBoxRecipe6.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe6.TabIndex = 5;
      // 
      // comboBoxRecipe5
      // 
      this.comboBoxRecipe5.FormattingEnabled = true;
      this.comboBoxRecipe5.Location = new System.Drawing.Point(6, 141);
      this.comboBoxRecipe5.Name = "comboBoxRecipe5";
      this.comboBoxRecipe5.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe5.TabIndex = 4;
      // 
      // comboBoxRecipe4
      // 
      this.comboBoxRecipe4.FormattingEnabled = true;
      this.comboBoxRecipe4.Location = new System.Drawing.Point(6, 111);
      this.comboBoxRecipe4.Name = "comboBoxRecipe4";
      this.comboBoxRecipe4.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe4.TabIndex = 3;
      // 
      // comboBoxRecipe3
      // 
      this.comboBoxRecipe3.FormattingEnabled = true;
      this.comboBoxRecipe3.Location = new System.Drawing.Point(6, 81);
      this.comboBoxRecipe3.Name = "comboBoxRecipe3";
      this.comboBoxRecipe3.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe3.TabIndex = 2;
      // 
      // comboBoxRecipe2
      // 
      this.comboBoxRecipe2.FormattingEnabled = true;
      this.comboBoxRecipe2.Location = new System.Drawing.Point(6, 51);
      this.comboBoxRecipe2.Name = "comboBoxRecipe2";
      this.comboBoxRecipe2.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe2.TabIndex = 1;
      // 
      // comboBoxRecipe1
      // 
      this.comboBoxRecipe1.FormattingEnabled = true;
      this.comboBoxRecipe1.Location = new System.Drawing.Point(6, 21);
      this.comboBoxRecipe1.Name = "comboBoxRecipe1";
      this.comboBoxRecipe1.Size = new System.Drawing.Size(263, 24);
      this.comboBoxRecipe1.TabIndex = 0;
      // 
      // buttonDownload
      // 
      this.buttonDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonDownload.Location = new System.Drawing.Point(299, 63);
      this.buttonDownload.Name = "buttonDownload";
      this.buttonDownload.Size = new System.Drawing.Size(115, 45);
      this.buttonDownload.TabIndex = 3;
      this.buttonDownload.Text = "Download to PLC";
      this.buttonDownload.UseVisualStyleBackColor = true;
      this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
      // 
      // buttonUpload
      // 
      this.buttonUpload.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.buttonUpload.Location = new System.Drawing.Point(299, 12);
      this.buttonUpload.Name = "buttonUpload";
      this.buttonUpload.Size = new System.Drawing.Size(115, 45);
      this.buttonUpload.TabIndex = 4;
      this.buttonUpload.Text = "Upload from PLC";
      this.buttonUpload.UseVisualStyleBackColor = true;
      this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
      // 
      // RecipeSettingsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(428, 351);
      this.Controls.Add(this.buttonUpload);
      this.Controls.Add(this.buttonDownload);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.buttonClose);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "RecipeSettingsForm";
      this.Text = "Recipe Settings";
      this.groupBox2.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Button buttonDownload;
    private System.Windows.Forms.Button buttonUpload;
    private System.Windows.Forms.ComboBox comboBoxRecipe6;
    private System.Windows.Forms.ComboBox comboBoxRecipe5;
    private System.Windows.Forms.ComboBox comboBoxRecipe4;
    private System.Windows.Forms.ComboBox comboBoxRecipe3;
    private System.Windows.Forms.ComboBox comboBoxRecipe2;
    private System.Windows.Forms.ComboBox comboBoxRecipe1;
    private System.Windows.Forms.ComboBox comboBoxRecipe10;
    private System.Windows.Forms.ComboBox comboBoxRecipe9;
    private System.Windows.Forms.ComboBox comboBoxRecipe8;
    private System.Windows.Forms.ComboBox comboBoxRecipe7;
  }
}
