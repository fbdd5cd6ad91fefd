using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

using Fenmelin.UI;

namespace Fenmelin.SMS
{
    public class MoxaInfoControl : RdeLoggerInfoControl
    {
        public MoxaInfoControl(string ipAddress, int order, Dictionary<string, string> keyToTextMapping, Dictionary<string, int> keyToPositionMapping) : base(order)
        {
            _ipAddress = ipAddress;
            InitializeComponent();
            _buttons[SmsRemoteIoInput.WaterLevel] = radioButtonWaterLevel;
            _buttons[SmsRemoteIoInput.SoapFlow] = radioButtonSoapFlow;
            _buttons[SmsRemoteIoInput.SoapLevel] = radioButtonSoapLevel;
            _buttons[SmsRemoteIoInput.WaterFlow] = radioButtonWaterFlow;
            foreach (var button in _buttons.Values)
            {
                button.AutoCheck = false;
            }
            SetPanelsToPaint(new List<Panel>{panel3});

            UpdateLabels(this, keyToTextMapping);
            UpdatePositions(this, keyToPositionMapping);
            UpdateStatusLabels();
        }

        private static int checkBoxOffset = 5;

        public static void UpdatePositions(Control control, Dictionary<string, int> keyToPositionMapping)
        {
            UpdatePositions(control, keyToPositionMapping, checkBoxOffset, checkBoxOffset);
        }

        public static void UpdatePositions(Control control, Dictionary<string, int> keyToPositionMapping, int offset, int initialOffset)
        {
            foreach (Control child in control.Controls)
            {
                UpdatePositions(child, keyToPositionMapping, offset, initialOffset);
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (keyToPositionMapping.ContainsKey(checkBox.Tag.ToString()))
                    {
                        checkBox.Top = initialOffset + ((checkBox.Height + offset) * keyToPositionMapping[checkBox.Tag.ToString()]);
                    }
                }
            }
        }

        public static void UpdateLabels(Control control, Dictionary<string, string> keyToTextMapping)
        {
            foreach (Control child in control.Controls)
            {
                UpdateLabels(child, keyToTextMapping);
                if (child is CheckBox)
                {
                    CheckBox checkBox = child as CheckBox;
                    if (keyToTextMapping.ContainsKey(checkBox.Tag.ToString()))
                    {
                        checkBox.Text = keyToTextMapping[checkBox.Tag.ToString()];
                    }
                }
            }
        }

        public void UpdateLastResult(DateTime readTime)
        {
            _lastResult = readTime;
            UpdateStatusLabels();
        }

        public void UpdateValue(SmsRemoteIoInput input, bool value, bool startup)
        {
            UiUtils.UpdateButtonChecked(_buttons[input], value);
            _lastResult = DateTime.Now;
            UpdateStatusLabels();
        }

        protected override void UpdateStatusLabels()
        {
            UiUtils.UpdateControlText(labelRdeStatus, String.Format("IP: {0}", _ipAddress));
            UiUtils.UpdateControlText(labelLastUpdate, String.Format("{0}", _lastResult.ToString() ?? ""));
            UiUtils.UpdateControlVisibility(labelLastUpdate, _lastResult.HasValue);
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
            this.labelMoxa = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.radioButtonWaterLevel = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioButtonSoapLevel = new System.Windows.Forms.CheckBox();
            this.radioButtonWaterFlow = new System.Windows.Forms.CheckBox();
            this.radioButtonSoapFlow = new System.Windows.Forms.CheckBox();
            this.labelRdeStatus = new System.Windows.Forms.Label();
            this.labelLastUpdate = new System.Windows.Forms.Label();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMoxa
            // 
            this.labelMoxa.AutoSize = true;
            this.labelMoxa.Font = new System.Drawing.Font("Rockwell", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMoxa.Location = new System.Drawing.Point(3, 0);
            this.labelMoxa.Name = "labelMoxa";
            this.labelMoxa.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelMoxa.Size = new System.Drawing.Size(115, 21);
            this.labelMoxa.TabIndex = 0;
            this.labelMoxa.Text = "Washer I/O";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.labelLastUpdate);
            this.panel3.Controls.Add(this.labelRdeStatus);
            this.panel3.Controls.Add(this.labelMoxa);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(384, 114);
            this.panel3.TabIndex = 5;
            // 
            // radioButtonWaterLevel
            // 
            this.radioButtonWaterLevel.AutoSize = true;
            this.radioButtonWaterLevel.Enabled = false;
            this.radioButtonWaterLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonWaterLevel.Location = new System.Drawing.Point(9, 4);
            this.radioButtonWaterLevel.Name = "radioButtonWaterLevel";
            this.radioButtonWaterLevel.Size = new System.Drawing.Size(94, 17);
            this.radioButtonWaterLevel.TabIndex = 6;
            this.radioButtonWaterLevel.TabStop = true;
            this.radioButtonWaterLevel.Tag = "WATER_LEVEL";
            this.radioButtonWaterLevel.Text = "Water Level";
            this.radioButtonWaterLevel.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButtonSoapFlow);
            this.panel1.Controls.Add(this.radioButtonWaterFlow);
            this.panel1.Controls.Add(this.radioButtonSoapLevel);
            this.panel1.Controls.Add(this.radioButtonWaterLevel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(278, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(106, 114);
            this.panel1.TabIndex = 6;
            // 
            // radioButtonSoapLevel
            // 
            this.radioButtonSoapLevel.AutoSize = true;
            this.radioButtonSoapLevel.Enabled = false;
            this.radioButtonSoapLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonSoapLevel.Location = new System.Drawing.Point(9, 27);
            this.radioButtonSoapLevel.Name = "radioButtonSoapLevel";
            this.radioButtonSoapLevel.Size = new System.Drawing.Size(89, 17);
            this.radioButtonSoapLevel.TabIndex = 7;
            this.radioButtonSoapLevel.TabStop = true;
            this.radioButtonSoapLevel.Tag = "SOAP_LEVEL";
            this.radioButtonSoapLevel.Text = "Soap Level";
            this.radioButtonSoapLevel.UseVisualStyleBackColor = true;
            // 
            // radioButtonWaterFlow
            // 
            this.radioButtonWaterFlow.AutoSize = true;
            this.radioButtonWaterFlow.Enabled = false;
            this.radioButtonWaterFlow.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonWaterFlow.Location = new System.Drawing.Point(9, 50);
            this.radioButtonWaterFlow.Name = "radioButtonWaterFlow";
            this.radioButtonWaterFlow.Size = new System.Drawing.Size(89, 17);
            this.radioButtonWaterFlow.TabIndex = 8;
            this.radioButtonWaterFlow.TabStop = true;
            this.radioButtonWaterFlow.Tag = "WATER_FLOW";
            this.radioButtonWaterFlow.Text = "Water Flow";
            this.radioButtonWaterFlow.UseVisualStyleBackColor = true;
            // 
            // radioButtonSoapFlow
            // 
            this.radioButtonSoapFlow.AutoSize = true;
            this.radioButtonSoapFlow.Enabled = false;
            this.radioButtonSoapFlow.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonSoapFlow.Location = new System.Drawing.Point(9, 73);
            this.radioButtonSoapFlow.Name = "radioButtonSoapFlow";
            this.radioButtonSoapFlow.Size = new System.Drawing.Size(84, 17);
            this.radioButtonSoapFlow.TabIndex = 9;
            this.radioButtonSoapFlow.TabStop = true;
            this.radioButtonSoapFlow.Tag = "SOAP_FLOW";
            this.radioButtonSoapFlow.Text = "Soap Flow";
            this.radioButtonSoapFlow.UseVisualStyleBackColor = true;
            // 
            // labelRdeStatus
            // 
            this.labelRdeStatus.AutoSize = true;
            this.labelRdeStatus.Font = new System.Drawing.Font("Rockwell", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRdeStatus.Location = new System.Drawing.Point(4, 30);
            this.labelRdeStatus.Name = "labelRdeStatus";
            this.labelRdeStatus.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelRdeStatus.Size = new System.Drawing.Size(99, 13);
            this.labelRdeStatus.TabIndex = 1;
            this.labelRdeStatus.Text = "IP: Not Connected";
            // 
            // labelLastUpdate
            // 
            this.labelLastUpdate.AutoSize = true;
            this.labelLastUpdate.Font = new System.Drawing.Font("Rockwell", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLastUpdate.Location = new System.Drawing.Point(4, 55);
            this.labelLastUpdate.Name = "labelLastUpdate";
            this.labelLastUpdate.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelLastUpdate.Size = new System.Drawing.Size(69, 13);
            this.labelLastUpdate.TabIndex = 2;
            this.labelLastUpdate.Text = "Last Update";
            // 
            // MoxaInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
            this.Name = "MoxaInfoControl";
            this.Size = new System.Drawing.Size(384, 114);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label labelMoxa;
        private Panel panel3;
        private CheckBox radioButtonWaterLevel;
        private Panel panel1;
        private CheckBox radioButtonSoapFlow;
        private CheckBox radioButtonWaterFlow;
        private CheckBox radioButtonSoapLevel;
        private Label labelRdeStatus;
        private Label labelLastUpdate;
        private Dictionary<SmsRemoteIoInput, bool> _values = new Dictionary<SmsRemoteIoInput, bool>();

        private Dictionary<SmsRemoteIoInput, CheckBox> _buttons = new Dictionary<SmsRemoteIoInput, CheckBox>();
        private string _ipAddress;
        private DateTime? _lastResult;
    }
}
