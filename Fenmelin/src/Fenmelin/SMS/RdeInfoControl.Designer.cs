using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Fenmelin.UI;

namespace Fenmelin.SMS
{
    public class RdeInfoControl : RdeLoggerInfoControl
    {
        public RdeInfoControl(RdeUserConfig config) : base(config.Order)
        {
            InitializeComponent();
            SetPanelsToPaint(new List<Panel>{panel1, panel3});

            ContextMenu rdeContextMenu = new ContextMenu();
            ContextMenu = rdeContextMenu;
            rdeContextMenu.MenuItems.Add(new MenuItem("Open Engineering Interface", OnContextMenuClicked));
            _connected = false;
            _temp = 25;   
            _rdeConfig = config;
            labelLastUpdate.Visible = false;
            labelRdeName.Text = config.Name;
            UpdateStatusLabels();
        }

        public void OnContextMenuClicked(object source, EventArgs e)
        {
            if (SetRdePauseStateCallback != null)
            {
                SetRdePauseStateCallback(_rdeConfig.IpAddress, true);
            }
            var engineeringInterfaceDialog = new RDE_Client.Rde300Engineering(_rdeConfig.IpAddress);
            engineeringInterfaceDialog.ShowDialog();
            if (SetRdePauseStateCallback != null)
            {
                SetRdePauseStateCallback(_rdeConfig.IpAddress, false);
            }
        }

        public RdeUserConfig GetRdeUserConfig()
        {
            return _rdeConfig;
        }

        protected override void UpdateStatusLabels()
        {
            UiUtils.UpdateControlText(labelTemperature, String.Format("{0} °C", (int)_temp)); ;
            UiUtils.UpdateControlText(labelRdeStatus, String.Format("IP: {0}\n{1}", _rdeConfig.IpAddress, (_connected ? "" : "")));
            UiUtils.UpdateControlText(labelLastUpdate, String.Format("{0}", _lastResult.ToString() ?? ""));
            UiUtils.UpdateControlVisibility(labelLastUpdate, _lastResult.HasValue);
        }

        public void UpdateTemperature(double temperature)
        {
            _temp = temperature;
            _lastResult = DateTime.Now;
            UpdateStatusLabels();
        }

        public void UpdateConnection(bool connection)
        {
            _connected = connection;
            SetBackground();
            UpdateStatusLabels();
            Fenmelin.UI.UiUtils.DoAction(this, new Action(() => { this.Invalidate(); this.Refresh(); }));
        }

        private void SetBackground()
        {
            UiUtils.DoAction(this, new Action(() => BackColor = _connected ? Color.PaleGreen : SystemColors.Window));
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelLastUpdate = new System.Windows.Forms.Label();
            this.labelRdeStatus = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelTemperature = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.labelRdeName = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelLastUpdate);
            this.panel1.Controls.Add(this.labelRdeStatus);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 35);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(384, 83);
            this.panel1.TabIndex = 0;
            // 
            // labelLastUpdate
            // 
            this.labelLastUpdate.AutoSize = true;
            this.labelLastUpdate.Font = new System.Drawing.Font("Rockwell", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLastUpdate.Location = new System.Drawing.Point(3, 25);
            this.labelLastUpdate.Name = "labelLastUpdate";
            this.labelLastUpdate.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelLastUpdate.Size = new System.Drawing.Size(69, 13);
            this.labelLastUpdate.TabIndex = 1;
            this.labelLastUpdate.Text = "Last Update";
            // 
            // labelRdeStatus
            // 
            this.labelRdeStatus.AutoSize = true;
            this.labelRdeStatus.Font = new System.Drawing.Font("Rockwell", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRdeStatus.Location = new System.Drawing.Point(3, 0);
            this.labelRdeStatus.Name = "labelRdeStatus";
            this.labelRdeStatus.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelRdeStatus.Size = new System.Drawing.Size(99, 13);
            this.labelRdeStatus.TabIndex = 0;
            this.labelRdeStatus.Text = "IP: Not Connected";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelTemperature);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(303, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(81, 35);
            this.panel2.TabIndex = 1;
            // 
            // labelTemperature
            // 
            this.labelTemperature.AutoSize = true;
            this.labelTemperature.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelTemperature.Font = new System.Drawing.Font("Rockwell", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTemperature.ForeColor = System.Drawing.Color.Black;
            this.labelTemperature.Location = new System.Drawing.Point(24, 0);
            this.labelTemperature.Name = "labelTemperature";
            this.labelTemperature.Size = new System.Drawing.Size(57, 21);
            this.labelTemperature.TabIndex = 0;
            this.labelTemperature.Text = "25 °C";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.labelRdeName);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(303, 30);
            this.panel3.TabIndex = 2;
            // 
            // labelRdeName
            // 
            this.labelRdeName.AutoSize = true;
            this.labelRdeName.Font = new System.Drawing.Font("Rockwell", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRdeName.Location = new System.Drawing.Point(3, 0);
            this.labelRdeName.Name = "labelRdeName";
            this.labelRdeName.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelRdeName.Size = new System.Drawing.Size(138, 21);
            this.labelRdeName.TabIndex = 0;
            this.labelRdeName.Text = "rdeNameHere";
            // 
            // RdeInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "RdeInfoControl";
            this.Size = new System.Drawing.Size(384, 114);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        RdeUserConfig _rdeConfig;
        bool _connected;
        double _temp;
        DateTime? _lastResult;
        public SetRdePauseStateDelegate SetRdePauseStateCallback;
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Label labelRdeStatus;
        private Label labelLastUpdate;
        private Panel panel2;
        private Label labelTemperature;
        private Panel panel3;
        private Label labelRdeName;
    }
}
