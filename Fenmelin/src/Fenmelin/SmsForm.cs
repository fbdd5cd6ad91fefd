/*
 * Starts the application and builds the logger window. Main chooses between the engineer UI and
 * this form based on the command-line arguments. The constructor reads the acquisition connection
 * string into shared SmsConfiguration state. When that string is blank, it makes the user pick a
 * CSV output file, writes the file's header and stores its path in
 * SmsConfiguration.DataDumpFilePath, all before the tabs are built. It then adds one SmsTabPage
 * per configuration and starts a timer whose single tick widens the tab control by one pixel.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Fenmelin.RDE_Client;
using Fenmelin.SMS;
using System.Drawing;

namespace Fenmelin
{
    public class SmsForm : Form
    {
        /// <summary>
        /// Started as the last step of the constructor and stopped by RefreshWindow on its first
        /// tick.
        /// </summary>
        private Timer refresherTimerToRenderRdeLoggerInfoControlsCorrectlyAtStartup;
        private System.ComponentModel.IContainer components;
        private TabControl tabControlSms;

        [STAThread]
        public static void Main(string[] arguments)
        {
            // Argument matching ignores case. "eng" or "ENG" starts the engineer UI instead of the
            // logger.
            var paramSet = new HashSet<string>(arguments.Select(s => s.ToLowerInvariant()));
            // An argument counts only if it is exactly "eng" once lowercased, so "-eng" does not
            // match. All other arguments are ignored.
            if (paramSet.Contains("eng"))
            {
                Application.Run(new Rde300Engineering());
            }
            else
            {
                Application.Run(new SmsForm());
            }
        }

        public SmsForm()
        {

            InitializeComponent();

            // This is a one-shot timer. Its first tick nudges the tab control width by 1 pixel so
            // the tab pages lay out correctly after startup.
            refresherTimerToRenderRdeLoggerInfoControlsCorrectlyAtStartup = new Timer();
            // A Windows Forms timer ticks through the message loop, so the first tick can only
            // arrive after Application.Run has started that loop.
            refresherTimerToRenderRdeLoggerInfoControlsCorrectlyAtStartup.Interval = 1;
            refresherTimerToRenderRdeLoggerInfoControlsCorrectlyAtStartup.Tick += new EventHandler(this.RefreshWindow);

            SmsConfiguration.AcquisitionDatabaseConnectionString = SystemInitializer.GetConfigurationString("AcquisitionDatabaseConnectionString");
            
            // With no connection string configured, readings go to a CSV file. A blank value is
            // stored as null so later code sees a single "no database" state.
            if (string.IsNullOrWhiteSpace(SmsConfiguration.AcquisitionDatabaseConnectionString))
            {
                SmsConfiguration.AcquisitionDatabaseConnectionString = null;
                MessageBox.Show("No database configured. RDE Logger will write data to a file.");
       
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "CSV File (*.csv)|*.csv";
                // The loop ends only when the header is written or the user confirms the exit.
                var validSelection = false;
                // The dialog repeats until a file is written. Cancelling offers to exit, and
                // declining the exit shows the dialog again.
                while (!validSelection)
                {
                    if (DialogResult.OK == saveFileDialog.ShowDialog())
                    {
                        try
                        {
                            SmsConfiguration.DataDumpFilePath = saveFileDialog.FileName;
                            // Any existing file is removed so the output starts with just the
                            // header line.
                            if (File.Exists(SmsConfiguration.DataDumpFilePath))
                            {
                                File.Delete(SmsConfiguration.DataDumpFilePath);
                            }
                            // The column order here fixes the order in which each reading row must
                            // be written. The file is created if it does not exist. If the delete
                            // or the write throws, the bare catch leaves validSelection false and
                            // the dialog is shown again.
                            File.AppendAllText(SmsConfiguration.DataDumpFilePath, "RDE IP Address, Irradiance, Current, Temperature, Pmax, Timestamp\r\n");
                            validSelection = true;
                        }
                        catch
                        {
                            MessageBox.Show("Error writing to output file. Is file open in another program?", "Error Writing To File", 
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                    }
                    else if (DialogResult.Yes == MessageBox.Show("No output file selected. Would you like to exit RDE Logger?",
                                                                    "No ouput file",
                                                                    MessageBoxButtons.YesNo))
                    {
                        // Exit code 1 ends the process at once, before the form is ever shown.
                        Environment.Exit(1);
                    }
                }
            }

            // Adds one tab for each SMS configuration.
            foreach (var configuration in SmsConfiguration.GetConfigurations())
            {
                // Dock Fill makes the SMS page fill its tab, and the tab is filled by the form.
                var smsTabPage = new SmsTabPage(configuration) { Dock = DockStyle.Fill, BackColor = Color.White  };
                var tabPage = new TabPage()
                {
                    Text = configuration.SmsName, BackColor = Color.White,
                    UseVisualStyleBackColor = false
                };

                tabPage.Controls.Add(smsTabPage);
                tabPage.BackColor = Color.White;
                
                // Tabs appear in the order GetConfigurations returns them, and the first one is
                // selected by default.
                tabControlSms.TabPages.Add(tabPage);
            }

            refresherTimerToRenderRdeLoggerInfoControlsCorrectlyAtStartup.Start();
        }

        private void RefreshWindow(Object sender, EventArgs e)
        {
            // Stops the timer first so the resize runs only once.
            refresherTimerToRenderRdeLoggerInfoControlsCorrectlyAtStartup.Stop();
            // Changing the width forces a layout pass. Because Dock is Fill, the form's layout
            // then sizes the control back to fill the window.
            this.tabControlSms.Size = new System.Drawing.Size(this.tabControlSms.Size.Width + 1, this.tabControlSms.Size.Height);
        }

        #region Designer Code
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, not when the method is called
            // from a finalizer.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab control is sized 1157 by 775 to match the client area, and Dock Fill then keeps
        /// it matched on resize.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmsForm));
            this.tabControlSms = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabControlSms
            // 
            this.tabControlSms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlSms.Location = new System.Drawing.Point(0, 0);
            this.tabControlSms.Name = "tabControlSms";
            this.tabControlSms.SelectedIndex = 0;
            this.tabControlSms.Size = new System.Drawing.Size(1157, 775);
            this.tabControlSms.TabIndex = 0;
            // 
            // SmsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(1157, 775);
            this.Controls.Add(this.tabControlSms);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RDE Logger";
            this.Text = "RDE Logger";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
