/*
 * A Windows Forms tab control whose constructor applies designer-style setup (its name and a
 * default 269×217 size) and which disposes its component container when disposed.
 */
using System.Windows.Forms;

namespace Fenmelin.SMS
{
    public class SmsTabControl : TabControl
    {
        private System.ComponentModel.IContainer components;

        public SmsTabControl() : base()
        {
            InitializeComponent();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SmsTabControl
            // 
            this.Name = "SmsTabControl";
            this.Size = new System.Drawing.Size(269, 217);
            this.ResumeLayout(false);

        }
    }
}
