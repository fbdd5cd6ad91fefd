/*
 * Lets the user connect to a device over Modbus by IP, then polls it every five seconds from a
 * Windows Forms timer. Each tick reads three float registers, stores them in the database under
 * the row for the client's IP, plots the whole reading history and passes the irradiance to
 * updateCallback. The cached database id and the growing reading list are shared across ticks. The
 * database comes from SetDataLayer; when the id lookup fails, the tick skips storing but still
 * plots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Database;
using Fenmelin.Modbus;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// Connects to one RDE over Modbus, polls it on a timer, stores each reading and plots every
    /// reading taken so far.
    /// </summary>
    public class RdeControl : UserControl
    {
        /// <summary>
        /// Created once in the constructor and reused, so each Connect click reconnects this same
        /// client.
        /// </summary>
        private ModbusClient _client;
        private Timer _timer;
        private BaseDb _dl;
        /// <summary>
        /// Receives the irradiance after every poll. It is never negative: a missing or
        /// non-positive reading is sent as 0.
        /// </summary>
        public RdeControl.IntensityReadDelegate updateCallback;

        private System.ComponentModel.IContainer components;
        private IPAddressControlLib.IPAddressControl rdeIpAddress;
        private Button buttonConnect;
        private GroupBox groupBox1;
        private Label label1;
        private Button buttonDisconnect;
        private ZedGraphControl zedGraphControl1;
        private GroupBox groupBox2;

        /// <summary>
        /// Reads and sets the caption of the outer group box that frames the whole control.
        /// </summary>
        public string ControlText
        {
            get
            {
                return groupBox2.Text;
            }
            set
            {
                groupBox2.Text = value;
            }
        }

        public RdeControl()
        {
            InitializeComponent();
            _client = new ModbusClient();
        }

        /// <summary>
        /// Supplies the database that GetRdeDbId and Persist use on every tick.
        /// </summary>
        public void SetDataLayer(BaseDb dl)
        {
            _dl = dl;
        }

        /// <summary>
        /// Enables Disconnect only while a client exists and reports a connection, and Connect in
        /// every other case, so exactly one button is enabled.
        /// </summary>
        private void UpdateUi()
        {
            buttonDisconnect.Enabled = (_client != null && _client.IsConnected());
            buttonConnect.Enabled = !buttonDisconnect.Enabled;
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // Clears the cached id so the first tick after connecting looks up the row for the
            // newly entered address, not the previous device's id.
            rdeDbId = -1;
            _client.Connect(rdeIpAddress.Text);
            // A Windows Forms timer raises Tick on the UI thread, so GetData can update the graph
            // directly. Each click creates a fresh timer; 5000 ms gives one poll every 5 seconds.
            if (_timer != null)
                _timer.Dispose();
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 5000;
            _timer.Tick += new EventHandler(GetData);
            _timer.Start();
        }

        /// <summary>
        /// -1 means the id is not known yet; any value of 0 or more is reused without a query.
        /// </summary>
        private int rdeDbId = -1;
        /// <summary>
        /// Looks up the database id for the client's IP. When no row exists it inserts one and
        /// queries again to get the new id. Returns -1 if no row is found even then.
        /// </summary>
        private int GetRdeDbId()
        {
            if (rdeDbId >= 0)
                return rdeDbId;
            
            var ip = _client.GetIpAddress();
            var ds = new DataStore(_dl, "select RDE_ID from RDE where IP_ADDRESS = @0");
            if (ds.Retrieve(ip) == 0)
            {
                _dl.Execute("insert into RDE(IP_ADDRESS) values(@0)", ip);
                ds.Retrieve(ip);
            }
            return ds.GetInt("RDE_ID", 0, -1);
        }

        private void GetData(object sender, EventArgs e)
        {
            // Any failure on this tick is swallowed, so the timer keeps polling and the next tick
            // tries again.
            try
            {
                bool persistData = true;

                // The id is cached only through this assignment, so a -1 result leaves the next
                // tick to look it up again. A database failure skips storing but still plots the
                // reading.
                try { rdeDbId = GetRdeDbId(); }
                catch { persistData = false; }

                // Registers 0, 1 and 2 give irradiance, current and temperature. Each call returns
                // a list, and only its first value is used.
                var irradiance = _client.ReadRegister<float>(0);
                var current = _client.ReadRegister<float>(1);
                var temperature = _client.ReadRegister<float>(2);

                // -1 marks a register that returned no values.
                var update = new RdeUpdate()
                {
                    Irradiance = irradiance.Count > 0 ? irradiance[0] : -1,
                    Current = current.Count > 0 ? current[0] : -1,
                    Temperature = temperature.Count > 0 ? temperature[0] : -1,
                    Time = DateTime.Now
                };

                if (persistData)
                {
                    Persist(rdeDbId, update);
                }

                RdeUpdater(update);

                if (updateCallback != null)
                    updateCallback(this, update.Irradiance > 0 ? update.Irradiance : 0);
            }
            catch
            {
            }
        }

        private void Persist(int dbId, RdeUpdate update)
        {
            _dl.Execute(
                "insert into RDE_RESULT(RDE_ID, IRRADIANCE, AMPERAGE, TEMPERATURE, RESULT_TIMESTAMP) values(@0,@1,@2,@3,@4)"
                , dbId, update.Irradiance, update.Current, update.Temperature, update.Time);
        }

        private List<RdeUpdate> updates = new List<RdeUpdate>();
        /// <summary>
        /// The history is never trimmed, so every tick rebuilds and re-plots all readings taken
        /// since the control was created.
        /// </summary>
        private void RdeUpdater(RdeUpdate update)
        {
            updates.Add(update);
            // All four arrays are sized to the full history, so their cost grows with every tick.
            var time = new double[updates.Count];
            var irradiance = new double[updates.Count];
            var current = new double[updates.Count];
            var temp = new double[updates.Count];
            var series = new List<ReportGenerator.NamedData>();
            int cnt = 0;
            foreach (var u in updates)
            {
                // ZedGraph plots dates as doubles, and XDate does the conversion. The arrays stay
                // index-aligned with updates.
                time[cnt] = new ZedGraph.XDate(u.Time);
                current[cnt] = u.Current;
                temp[cnt] = u.Temperature;
                irradiance[cnt++] = u.Irradiance;
            }
            
            // Series are added in the order irradiance, current, temperature, each with the name
            // given to ReportGenerator.
            series.Add(new ReportGenerator.NamedData() 
            { 
                Data = irradiance,
                Name = "Irradiance"
            });

            series.Add(new ReportGenerator.NamedData()
            {
                Data = current,
                Name = "Current"
            });

            series.Add(new ReportGenerator.NamedData()
            {
                Data = temp,
                Name = "Temp"
            });

            // Every series is passed the same time array as its x values, and the graph is then
            // refreshed through SystemsTabPage.
            ReportGenerator.demoStyle(zedGraphControl1, "", time, series);
            Fenmelin.UI.SystemsTabPage.RefreshGraph(this, zedGraphControl1);
        }

        /// <summary>
        /// Holds one poll's values. Time is local time from DateTime.Now, and -1 in a value field
        /// marks a register that returned nothing.
        /// </summary>
        public struct RdeUpdate
        {
            public double Irradiance;
            public double Current;
            public double Temperature;
            public DateTime Time;
        }

        private void buttonDisconnect_Click(object sender, EventArgs e)
        {
            // Disconnect can be clicked before any connect, when there is no timer yet.
            if (_timer != null)
                _timer.Stop();
            // The timer is stopped before the client disconnects, so no later tick reads from a
            // closed connection. The stopped timer is kept and is disposed by the next Connect
            // click.
            _client.Disconnect();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer is created with new rather than through components, so it must be disposed
            // here on its own.
            if (disposing && _timer != null)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: groupBox2 contains the connection group, which holds the IP field and
        /// buttons, and the graph below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdeIpAddress = new IPAddressControlLib.IPAddressControl();
            this.buttonConnect = new Button();
            this.groupBox1 = new GroupBox();
            this.label1 = new Label();
            this.buttonDisconnect = new Button();
            this.zedGraphControl1 = new ZedGraphControl();
            this.groupBox2 = new GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdeIpAddress
            // 
            this.rdeIpAddress.AllowInternalTab = false;
            this.rdeIpAddress.AutoHeight = true;
            this.rdeIpAddress.BackColor = System.Drawing.SystemColors.Window;
            this.rdeIpAddress.BorderStyle = BorderStyle.Fixed3D;
            this.rdeIpAddress.Cursor = Cursors.IBeam;
            this.rdeIpAddress.Location = new System.Drawing.Point(20, 51);
            this.rdeIpAddress.MinimumSize = new System.Drawing.Size(126, 26);
            this.rdeIpAddress.Name = "rdeIpAddress";
            this.rdeIpAddress.ReadOnly = false;
            this.rdeIpAddress.Size = new System.Drawing.Size(176, 26);
            this.rdeIpAddress.TabIndex = 0;
            this.rdeIpAddress.Text = "...";
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(225, 31);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(92, 49);
            this.buttonConnect.TabIndex = 1;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new EventHandler(this.buttonConnect_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.buttonDisconnect);
            this.groupBox1.Controls.Add(this.rdeIpAddress);
            this.groupBox1.Controls.Add(this.buttonConnect);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(12, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(440, 98);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "RDE Connection";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 20);
            this.label1.TabIndex = 4;
            this.label1.Text = "IP Address";
            // 
            // buttonDisconnect
            // 
            this.buttonDisconnect.Location = new System.Drawing.Point(323, 31);
            this.buttonDisconnect.Name = "buttonDisconnect";
            this.buttonDisconnect.Size = new System.Drawing.Size(97, 49);
            this.buttonDisconnect.TabIndex = 2;
            this.buttonDisconnect.Text = "Disconnect";
            this.buttonDisconnect.UseVisualStyleBackColor = true;
            this.buttonDisconnect.Click += new EventHandler(this.buttonDisconnect_Click);
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Location = new System.Drawing.Point(12, 129);
            this.zedGraphControl1.Margin = new Padding(4, 5, 4, 5);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.Size = new System.Drawing.Size(440, 312);
            this.zedGraphControl1.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox1);
            this.groupBox2.Controls.Add(this.zedGraphControl1);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(466, 452);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "groupBox2";
            // 
            // RdeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "RdeControl";
            this.Size = new System.Drawing.Size(476, 462);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The control is passed along with the value, so one handler can serve several RdeControl
        /// instances and tell them apart.
        /// </summary>
        public delegate void IntensityReadDelegate(RdeControl control, double intensity);
	}
}
