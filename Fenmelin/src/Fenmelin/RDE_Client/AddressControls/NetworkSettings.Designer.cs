namespace Fenmelin.RDE_Client.AddressControls {
    partial class NetworkSettings {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.Button_Cancel = new System.Windows.Forms.Button();
            this.Label_SetMAC = new System.Windows.Forms.Label();
            this.Label_CurrentMAC = new System.Windows.Forms.Label();
            this.MACAddressControl_NewMACAddress = new TestFlexFieldControl.MACAddressControl();
            this.MACAddressControl_CurrentAddress = new TestFlexFieldControl.MACAddressControl();
            this.groupBoxMACAddress = new System.Windows.Forms.GroupBox();
            this.groupBox_Network = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ipAddressControl_DefaultGateway = new TestFlexFieldControl.IPAddressControl();
            this.ipAddressControl_Subnetmask = new TestFlexFieldControl.IPAddressControl();
            this.ipAddressControl_IPAddress = new TestFlexFieldControl.IPAddressControl();
            this.button_Update = new System.Windows.Forms.Button();
            this.groupBoxMACAddress.SuspendLayout();
            this.groupBox_Network.SuspendLayout();
            this.SuspendLayout();
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.Location = new System.Drawing.Point(268, 283);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new System.Drawing.Size(88, 34);
            this.Button_Cancel.TabIndex = 11;
            this.Button_Cancel.Text = "Cancel";
            this.Button_Cancel.UseVisualStyleBackColor = true;
            this.Button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            // 
            // Label_SetMAC
            // 
            this.Label_SetMAC.AutoSize = true;
            this.Label_SetMAC.Location = new System.Drawing.Point(59, 61);
            this.Label_SetMAC.Name = "Label_SetMAC";
            this.Label_SetMAC.Size = new System.Drawing.Size(96, 13);
            this.Label_SetMAC.TabIndex = 10;
            this.Label_SetMAC.Text = "New MAC Address";
            // 
            // Label_CurrentMAC
            // 
            this.Label_CurrentMAC.AutoSize = true;
            this.Label_CurrentMAC.Location = new System.Drawing.Point(47, 25);
            this.Label_CurrentMAC.Name = "Label_CurrentMAC";
            this.Label_CurrentMAC.Size = new System.Drawing.Size(108, 13);
            this.Label_CurrentMAC.TabIndex = 9;
            this.Label_CurrentMAC.Text = "Current MAC Address";
            // 
            // MACAddressControl_NewMACAddress
            // 
            this.MACAddressControl_NewMACAddress.AllowInternalTab = false;
            this.MACAddressControl_NewMACAddress.AutoHeight = true;
            this.MACAddressControl_NewMACAddress.BackColor = System.Drawing.SystemColors.Window;
            this.MACAddressControl_NewMACAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.MACAddressControl_NewMACAddress.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.MACAddressControl_NewMACAddress.FieldCount = 6;
            this.MACAddressControl_NewMACAddress.Location = new System.Drawing.Point(161, 58);
            this.MACAddressControl_NewMACAddress.Name = "MACAddressControl_NewMACAddress";
            this.MACAddressControl_NewMACAddress.ReadOnly = false;
            this.MACAddressControl_NewMACAddress.Size = new System.Drawing.Size(117, 20);
            this.MACAddressControl_NewMACAddress.TabIndex = 7;
            this.MACAddressControl_NewMACAddress.Text = ":::::";
            // 
            // MACAddressControl_CurrentAddress
            // 
            this.MACAddressControl_CurrentAddress.AllowInternalTab = false;
            this.MACAddressControl_CurrentAddress.AutoHeight = true;
            this.MACAddressControl_CurrentAddress.BackColor = System.Drawing.SystemColors.Window;
            this.MACAddressControl_CurrentAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.MACAddressControl_CurrentAddress.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.MACAddressControl_CurrentAddress.FieldCount = 6;
            this.MACAddressControl_CurrentAddress.Location = new System.Drawing.Point(161, 22);
            this.MACAddressControl_CurrentAddress.Name = "MACAddressControl_CurrentAddress";
            this.MACAddressControl_CurrentAddress.ReadOnly = false;
            this.MACAddressControl_CurrentAddress.Size = new System.Drawing.Size(117, 20);
            this.MACAddressControl_CurrentAddress.TabIndex = 6;
            this.MACAddressControl_CurrentAddress.Text = ":::::";
            // 
            // groupBoxMACAddress
            // 
            this.groupBoxMACAddress.Controls.Add(this.MACAddressControl_CurrentAddress);
            this.groupBoxMACAddress.Controls.Add(this.Label_SetMAC);
            this.groupBoxMACAddress.Controls.Add(this.MACAddressControl_NewMACAddress);
            this.groupBoxMACAddress.Controls.Add(this.Label_CurrentMAC);
            this.groupBoxMACAddress.Location = new System.Drawing.Point(12, 173);
            this.groupBoxMACAddress.Name = "groupBoxMACAddress";
            this.groupBoxMACAddress.Size = new System.Drawing.Size(344, 101);
            this.groupBoxMACAddress.TabIndex = 12;
            this.groupBoxMACAddress.TabStop = false;
            this.groupBoxMACAddress.Text = "MAC Address";
            this.groupBoxMACAddress.Visible = false;
            // 
            // groupBox_Network
            // 
            this.groupBox_Network.Controls.Add(this.label3);
            this.groupBox_Network.Controls.Add(this.label2);
            this.groupBox_Network.Controls.Add(this.label1);
            this.groupBox_Network.Controls.Add(this.ipAddressControl_DefaultGateway);
            this.groupBox_Network.Controls.Add(this.ipAddressControl_Subnetmask);
            this.groupBox_Network.Controls.Add(this.ipAddressControl_IPAddress);
            this.groupBox_Network.Location = new System.Drawing.Point(12, 12);
            this.groupBox_Network.Name = "groupBox_Network";
            this.groupBox_Network.Size = new System.Drawing.Size(344, 155);
            this.groupBox_Network.TabIndex = 13;
            this.groupBox_Network.TabStop = false;
            this.groupBox_Network.Text = "Network ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(69, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Default gateway:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(84, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Subnet mask:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(96, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "IP address:";
            // 
            // ipAddressControl_DefaultGateway
            // 
            this.ipAddressControl_DefaultGateway.AllowInternalTab = false;
            this.ipAddressControl_DefaultGateway.AutoHeight = true;
            this.ipAddressControl_DefaultGateway.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControl_DefaultGateway.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControl_DefaultGateway.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControl_DefaultGateway.FieldCount = 4;
            this.ipAddressControl_DefaultGateway.Location = new System.Drawing.Point(162, 105);
            this.ipAddressControl_DefaultGateway.Name = "ipAddressControl_DefaultGateway";
            this.ipAddressControl_DefaultGateway.ReadOnly = false;
            this.ipAddressControl_DefaultGateway.Size = new System.Drawing.Size(87, 20);
            this.ipAddressControl_DefaultGateway.TabIndex = 2;
            this.ipAddressControl_DefaultGateway.Text = "...";
            // 
            // ipAddressControl_Subnetmask
            // 
            this.ipAddressControl_Subnetmask.AllowInternalTab = false;
            this.ipAddressControl_Subnetmask.AutoHeight = true;
            this.ipAddressControl_Subnetmask.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControl_Subnetmask.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControl_Subnetmask.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControl_Subnetmask.FieldCount = 4;
            this.ipAddressControl_Subnetmask.Location = new System.Drawing.Point(162, 68);
            this.ipAddressControl_Subnetmask.Name = "ipAddressControl_Subnetmask";
            this.ipAddressControl_Subnetmask.ReadOnly = false;
            this.ipAddressControl_Subnetmask.Size = new System.Drawing.Size(87, 20);
            this.ipAddressControl_Subnetmask.TabIndex = 1;
            this.ipAddressControl_Subnetmask.Text = "...";
            // 
            // ipAddressControl_IPAddress
            // 
            this.ipAddressControl_IPAddress.AllowInternalTab = false;
            this.ipAddressControl_IPAddress.AutoHeight = true;
            this.ipAddressControl_IPAddress.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControl_IPAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControl_IPAddress.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControl_IPAddress.FieldCount = 4;
            this.ipAddressControl_IPAddress.Location = new System.Drawing.Point(162, 32);
            this.ipAddressControl_IPAddress.Name = "ipAddressControl_IPAddress";
            this.ipAddressControl_IPAddress.ReadOnly = false;
            this.ipAddressControl_IPAddress.Size = new System.Drawing.Size(87, 20);
            this.ipAddressControl_IPAddress.TabIndex = 0;
            this.ipAddressControl_IPAddress.Text = "...";
            // 
            // button_Update
            // 
            this.button_Update.Location = new System.Drawing.Point(174, 283);
            this.button_Update.Name = "button_Update";
            this.button_Update.Size = new System.Drawing.Size(88, 34);
            this.button_Update.TabIndex = 14;
            this.button_Update.Text = "Update";
            this.button_Update.UseVisualStyleBackColor = true;
            this.button_Update.Click += new System.EventHandler(this.button_Update_Click);
            // 
            // NetworkSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 329);
            this.Controls.Add(this.button_Update);
            this.Controls.Add(this.groupBox_Network);
            this.Controls.Add(this.Button_Cancel);
            this.Controls.Add(this.groupBoxMACAddress);
            this.Name = "NetworkSettings";
            this.Text = "Network Settings";
            this.groupBoxMACAddress.ResumeLayout(false);
            this.groupBoxMACAddress.PerformLayout();
            this.groupBox_Network.ResumeLayout(false);
            this.groupBox_Network.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button Button_Cancel;
        private System.Windows.Forms.Label Label_SetMAC;
        private System.Windows.Forms.Label Label_CurrentMAC;
        private TestFlexFieldControl.MACAddressControl MACAddressControl_NewMACAddress;
        private TestFlexFieldControl.MACAddressControl MACAddressControl_CurrentAddress;
        private System.Windows.Forms.GroupBox groupBoxMACAddress;
        private System.Windows.Forms.GroupBox groupBox_Network;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private TestFlexFieldControl.IPAddressControl ipAddressControl_DefaultGateway;
        private TestFlexFieldControl.IPAddressControl ipAddressControl_Subnetmask;
        private TestFlexFieldControl.IPAddressControl ipAddressControl_IPAddress;
        private System.Windows.Forms.Button button_Update;
    }
}
