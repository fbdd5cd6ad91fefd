/*
 * Shows a small window with one progress bar during an import or export. The caller builds it with
 * the expected item count and calls UpdateProgress once per item. It polls cancelPending to learn
 * whether the user closed the window before the bar was full. getNodesImported reads the bar's
 * value back as the count done so far.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.ImportExportXML
{
    /// <summary>
    /// This form provides a visual progress bar to be used when exporting or importing.
    /// </summary>
    public class ImpExpProgress : Form
    {
        public bool cancelOp;
        private bool fullOnUpdate;
        
        public ImpExpProgress(int max)
        {
            InitializeComponent();
            this.progressBarImpExp.Minimum = 0;
            // A count of 0 or 1 gives a 0 to 100 scale and sets fullOnUpdate, so the first update
            // fills the bar; a count of 250 gives a maximum of 250 and one step per update.
            this.progressBarImpExp.Maximum = max > 1 ? max: 100;
            this.fullOnUpdate = max <= 1;
            this.progressBarImpExp.Value = 0;
            this.FormClosing += new FormClosingEventHandler(cancelHandler);
            Application.EnableVisualStyles();
        }

        public void UpdateProgress()
        {
            if (fullOnUpdate)
            {
                progressBarImpExp.Value = 100;
                // Stepping back one and forward again makes the bar show the new value at once
                // instead of animating toward it.
                progressBarImpExp.Value = 99;
                progressBarImpExp.Value = 100;
                return;
            }

            progressBarImpExp.Increment(1);
            progressBarImpExp.Value = progressBarImpExp.Value - 1;
            progressBarImpExp.Increment(1);
            return;
        }

        private void cancelHandler(object sender, FormClosingEventArgs e)
        {
            // Closing once the bar is full counts as normal completion, not a cancel.
            if (progressBarImpExp.Value != progressBarImpExp.Maximum)
                cancelOp = true;
        }

        public bool cancelPending()
        {
            return cancelOp;
        }

        public int getNodesImported()
        {
            return this.progressBarImpExp.Value;
        }
        
        public void progressBarImport_Click(object sender, EventArgs e)
        {

        }

        
        public void ImportProgress_Load(object sender, EventArgs e)
        {

        }

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.progressBarImpExp = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBarImpExp
            // 
            this.progressBarImpExp.Location = new System.Drawing.Point(12, 27);
            this.progressBarImpExp.Name = "progressBarImpExp";
            this.progressBarImpExp.Size = new System.Drawing.Size(221, 29);
            this.progressBarImpExp.TabIndex = 0;
            this.progressBarImpExp.Click += new System.EventHandler(this.progressBarImport_Click);
            // 
            // ImpExpProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(244, 82);
            this.Controls.Add(this.progressBarImpExp);
            this.Name = "ImpExpProgress";
            this.Load += new System.EventHandler(this.ImportProgress_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBarImpExp;
    }
}
