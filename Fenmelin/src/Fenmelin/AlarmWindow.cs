/*
 * Shows an alarm message in large text under a picture chosen from keywords in that message, and
 * can replace the message on a window that is already open. selectImage runs for every message,
 * both at construction and in updateMessage, and takes the picture from alertImages by the index
 * given in imageMap.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Fenmelin
{
    public class AlarmWindow : Form
    {
        private IContainer components;
        private PictureBox alertImage;
        private Label alarmText;
        private ImageList alertImages;
        /// <summary>
        /// The values are indexes into alertImages and must match the key order set in
        /// InitializeComponent.
        /// </summary>
        private enum imageMap
        {
            EMO = 0,
            INTERLOCK = 1,
            RESET = 2,
            LAMP_ERROR = 3,
            TEMP_ERROR = 4
        }

        public AlarmWindow(Image displayImage, String message)
        {
            InitializeComponent();
            selectImage(message);
            alarmText.Text = message;
        }
        public void updateMessage(String message)
        {
            alarmText.Text = message;
            selectImage(message);
            // Refresh repaints straight away, so the new text and picture show without waiting for
            // the message loop.
            this.Refresh();
        }

        /// <summary>
        /// Every keyword is tested in turn and the last match wins. For example, a message
        /// containing both "Reset" and "Temperature" shows the temperature image. If no keyword
        /// matches, the current image is kept.
        /// </summary>
        private void selectImage(String message)
        {
            // The pictures were in a resource file the repository does not hold; without them the
            // window shows the text only.
            if (alertImages.Images.Count == 0)
                return;
            // Contains is case-sensitive, so "reset" or "emo" written in another case does not
            // match. With images loaded, a null message throws here.
            if (message.Contains("Reset"))
            {
                alertImage.Image = alertImages.Images[(int)imageMap.RESET];
            }
            if (message.Contains("Interlock"))
            {
                alertImage.Image = alertImages.Images[(int)imageMap.INTERLOCK];
            }
            if (message.Contains("EMO"))
            {
                alertImage.Image = alertImages.Images[(int)imageMap.EMO];
            }
            if (message.Contains("Lamp"))
            {
                alertImage.Image = alertImages.Images[(int)imageMap.LAMP_ERROR];
            }
            if (message.Contains("Temperature"))
            {
                alertImage.Image = alertImages.Images[(int)imageMap.TEMP_ERROR];
            }
        }

        private void AlarmWindow_Load(object sender, EventArgs e)
        {

        } 


        #region Designer Code
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and owns alertImages, so disposing it
            // also releases the image list.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.alertImage = new System.Windows.Forms.PictureBox();
            this.alarmText = new System.Windows.Forms.Label();
            this.alertImages = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.alertImage)).BeginInit();
            this.SuspendLayout();
            // 
            // alertImage
            // 
            this.alertImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.alertImage.Location = new System.Drawing.Point(24, 12);
            this.alertImage.Name = "alertImage";
            this.alertImage.Size = new System.Drawing.Size(284, 284);
            this.alertImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.alertImage.TabIndex = 0;
            this.alertImage.TabStop = false;
            // 
            // alarmText
            // 
            this.alarmText.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alarmText.Location = new System.Drawing.Point(24, 310);
            this.alarmText.Name = "alarmText";
            this.alarmText.Size = new System.Drawing.Size(284, 59);
            this.alarmText.TabIndex = 1;
            this.alarmText.Text = "Alert";
            this.alarmText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // alertImages
            // 
            this.alertImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // AlarmWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(333, 378);
            this.Controls.Add(this.alarmText);
            this.Controls.Add(this.alertImage);
            this.Name = "AlarmWindow";
            this.Text = "Alert";
            this.Load += new System.EventHandler(this.AlarmWindow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.alertImage)).EndInit();
            this.ResumeLayout(false);


        } 
        #endregion
    }
}
