using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Lists the most recent entries of the RDE's event log, read with ReadRdeEvents. Each row
    /// shows the event time, converted from the record's Unix timestamp in seconds and shown as
    /// stored on the device, the event code, and the code's text from Rde300FaultCodes. The page
    /// is read-only and is shown only with engineering access.
    /// </summary>
    public class RdeEventControl : Rde300Control
    {
        /// <summary>
        /// Number of event records read on each refresh.
        /// </summary>
        private const int EventCount = 20;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxEvents;
        private ListView listViewEvents;
        private Button buttonRefresh;

        public RdeEventControl(Rde300Client client)
            : base(client)
        {
            InitializeComponent();
            VisibleChanged += (s, e) => { if (Visible) buttonRefresh_Click(s, e); };
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            listViewEvents.Items.Clear();
            HandleRdeAction(() =>
            {
                var events = ft.ReadRdeEvents(EventCount);
                for (int i = 0; i < events.Count; i++)
                {
                    var rdeEvent = events[i];
                    // A record with neither code nor time is an unused slot of the buffer.
                    if (rdeEvent.EventCode == 0 && rdeEvent.Timestamp == 0)
                        continue;

                    string text = Rde300FaultCodes.GetFaultCodeMessage(rdeEvent.EventCode);
                    listViewEvents.Items.Add(new ListViewItem(new[]
                    {
                        (i + 1).ToString(),
                        Rde300Client.FromUnixTime(rdeEvent.Timestamp).ToString("yyyy-MM-dd HH:mm:ss"),
                        rdeEvent.EventCode.ToString(),
                        text.Length > 0 ? text : "Unknown event code"
                    }));
                }
            });
        }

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
            groupBoxEvents = new GroupBox();
            listViewEvents = new ListView();
            buttonRefresh = new Button();
            groupBoxEvents.SuspendLayout();
            SuspendLayout();
            // groupBoxEvents
            groupBoxEvents.Controls.Add(listViewEvents);
            groupBoxEvents.Location = new Point(13, 12);
            groupBoxEvents.Name = "groupBoxEvents";
            groupBoxEvents.Size = new Size(560, 390);
            groupBoxEvents.TabStop = false;
            groupBoxEvents.Text = "RDE Event Log (last " + EventCount + " events)";
            // listViewEvents
            listViewEvents.Columns.Add("#", 35);
            listViewEvents.Columns.Add("Time", 130);
            listViewEvents.Columns.Add("Code", 50);
            listViewEvents.Columns.Add("Description", 320);
            listViewEvents.FullRowSelect = true;
            listViewEvents.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewEvents.Location = new Point(10, 20);
            listViewEvents.Name = "listViewEvents";
            listViewEvents.Size = new Size(540, 360);
            listViewEvents.View = View.Details;
            // buttonRefresh
            buttonRefresh.Location = new Point(30, 415);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(75, 37);
            buttonRefresh.TabIndex = 1;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // RdeEventControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(groupBoxEvents);
            Controls.Add(buttonRefresh);
            Name = "RdeEventControl";
            Size = new Size(590, 470);
            groupBoxEvents.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
