/*
 * Shows readings from two RDE controls, a dirty and a clean module, and graphs their ratio over
 * time. Main connects a DataLayer to the database and passes it to the form, which hands it to
 * both controls and subscribes IntensityReadCallback to each one's updateCallback. Each callback
 * fills the slot for its control. When the two slots are close enough in time, a ratio point is
 * added to a history list, and the graph is rebuilt from the whole list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fenmelin.Database;
using ZedGraph;
using Fenmelin.UI;

namespace Fenmelin.Modbus
{
    public class SmsDemo : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// WinForms controls need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            String connStr = @"Server=.\SQLEXPRESS;Database=RDE;User ID=sa;Password=<password>;MultipleActiveResultSets=true;Integrated Security=SSPI;";

            DataLayer dl = new DataLayer();
            // The connection is set up before the form exists, because the constructor passes the
            // data layer straight to both controls.
            dl.IntializeDatabaseConnection(connStr);
            // Blocks until the form closes.
            Application.Run(new SmsDemo(dl));
        }

        /// <summary>
        /// Both fields start non-null with the default UpdateTime, so the null check below is
        /// always true.
        /// </summary>
        RdeUpdate _dirtyUpdate = new RdeUpdate();
        RdeUpdate _cleanUpdate = new RdeUpdate();

        /// <summary>
        /// One instance per module is reused and changed in place, so each callback overwrites that
        /// module's previous reading.
        /// </summary>
        class RdeUpdate
        {
            public double Intensity;
            public DateTime UpdateTime;
        }

        class MixedUpdate
        {
            public double Ratio;
            public DateTime UpdateTime;
        }

        private List<MixedUpdate> updates = new List<MixedUpdate>();

        public SmsDemo(BaseDb dl)
        {
            // The handlers are attached only after InitializeComponent, because the controls are
            // created there.
            InitializeComponent();
            Text = "SMS Demo " + FenmelinVersion.GetVersion();
            rdeControlDirty.SetDataLayer(dl);
            rdeControlClean.SetDataLayer(dl);
            rdeControlDirty.updateCallback += IntensityReadCallback;
            rdeControlClean.updateCallback += IntensityReadCallback;
        }
        private void rdeControl1_Load(object sender, EventArgs e)
        {

        }

        private void rdeControlDirty_Load(object sender, EventArgs e)
        {

        }

        public void IntensityReadCallback(RdeControl control, double intensity)
        {
            
            RdeUpdate updateTarget;
            // Any control other than the dirty one counts as the clean module.
            if (control == rdeControlDirty)
            {
                updateTarget = _dirtyUpdate;
            }
            else
            {
                updateTarget = _cleanUpdate;
            }
            updateTarget.Intensity = intensity;
            updateTarget.UpdateTime = DateTime.Now;

            // Both slots start at DateTime.MinValue, so no ratio is made until each module has
            // reported once. For example, dirty at 10:00:00 and clean at 10:00:20 are 20 s apart,
            // so a ratio is recorded. After that, every report within 30 s of the other module's
            // last report adds a point, even if it reuses that module's older intensity.
            if (_dirtyUpdate != null && _cleanUpdate != null)
            {
                // A ratio is recorded only when both modules reported within 30 seconds of each
                // other; otherwise the reading just updates its slot.
                if (Math.Abs(_dirtyUpdate.UpdateTime.Ticks - _cleanUpdate.UpdateTime.Ticks) < new TimeSpan(0, 0, 30).Ticks)
                {
                    // A clean intensity of zero gives an infinite or NaN ratio.
                    double ratio = _dirtyUpdate.Intensity / _cleanUpdate.Intensity;
                    MixedUpdate m = new MixedUpdate();
                    m.Ratio = ratio;
                    // The point is stamped with the current time, not with either module's update
                    // time.
                    m.UpdateTime = DateTime.Now;
                    // The history only grows, and each point triggers a full rebuild of the graph
                    // arrays.
                    updates.Add(m);

                    //Update Graph
                    double[] times = new double[updates.Count];
                    double[] values = new double[updates.Count];

                    List<ReportGenerator.NamedData> ds = new List<ReportGenerator.NamedData>();
                    int i = 0;
                    foreach (MixedUpdate u in updates)
                    {
                        // XDate converts to an OLE automation date double, which ZedGraph uses for
                        // its time axis.
                        times[i] = new XDate(u.UpdateTime);
                        values[i++] = u.Ratio;
                    }
                    ReportGenerator.NamedData d = new ReportGenerator.NamedData();
                    d.Data = values;
                    d.Name = "Irradiance";
                    ds.Add(d);
                    // The full history arrays are passed on each call, so the curve is replaced
                    // rather than extended.
                    ReportGenerator.demoStyle(zedGraphControlDirtyCleanRatio, "", times, ds);
                    SystemsTabPage.RefreshGraph(this, zedGraphControlDirtyCleanRatio);
                }
            }
        }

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
            this.DirtyCleanRatio = new System.Windows.Forms.GroupBox();
            this.zedGraphControlDirtyCleanRatio = new ZedGraph.ZedGraphControl();
            this.rdeControlClean = new RdeControl();
            this.rdeControlDirty = new RdeControl();
            this.DirtyCleanRatio.SuspendLayout();
            this.SuspendLayout();
            // 
            // DirtyCleanRatio
            // 
            this.DirtyCleanRatio.Controls.Add(this.zedGraphControlDirtyCleanRatio);
            this.DirtyCleanRatio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DirtyCleanRatio.Location = new System.Drawing.Point(12, 480);
            this.DirtyCleanRatio.Name = "DirtyCleanRatio";
            this.DirtyCleanRatio.Size = new System.Drawing.Size(949, 242);
            this.DirtyCleanRatio.TabIndex = 2;
            this.DirtyCleanRatio.TabStop = false;
            this.DirtyCleanRatio.Text = "Dirty/Clean Ratio";
            // 
            // zedGraphControlDirtyCleanRatio
            // 
            this.zedGraphControlDirtyCleanRatio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zedGraphControlDirtyCleanRatio.Location = new System.Drawing.Point(7, 27);
            this.zedGraphControlDirtyCleanRatio.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.zedGraphControlDirtyCleanRatio.Name = "zedGraphControlDirtyCleanRatio";
            this.zedGraphControlDirtyCleanRatio.ScrollGrace = 0D;
            this.zedGraphControlDirtyCleanRatio.ScrollMaxX = 0D;
            this.zedGraphControlDirtyCleanRatio.ScrollMaxY = 0D;
            this.zedGraphControlDirtyCleanRatio.ScrollMaxY2 = 0D;
            this.zedGraphControlDirtyCleanRatio.ScrollMinX = 0D;
            this.zedGraphControlDirtyCleanRatio.ScrollMinY = 0D;
            this.zedGraphControlDirtyCleanRatio.ScrollMinY2 = 0D;
            this.zedGraphControlDirtyCleanRatio.Size = new System.Drawing.Size(911, 204);
            this.zedGraphControlDirtyCleanRatio.TabIndex = 0;
            // 
            // rdeControlClean
            // 
            this.rdeControlClean.ControlText = "Clean Module";
            this.rdeControlClean.Location = new System.Drawing.Point(488, 12);
            this.rdeControlClean.Name = "rdeControlClean";
            this.rdeControlClean.Size = new System.Drawing.Size(473, 462);
            this.rdeControlClean.TabIndex = 1;
            // 
            // rdeControlDirty
            // 
            this.rdeControlDirty.ControlText = "Dirty Module";
            this.rdeControlDirty.Location = new System.Drawing.Point(12, 12);
            this.rdeControlDirty.Name = "rdeControlDirty";
            this.rdeControlDirty.Size = new System.Drawing.Size(470, 462);
            this.rdeControlDirty.TabIndex = 0;
            this.rdeControlDirty.Load += new System.EventHandler(this.rdeControlDirty_Load);
            // 
            // SmsDemo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(980, 746);
            this.Controls.Add(this.DirtyCleanRatio);
            this.Controls.Add(this.rdeControlClean);
            this.Controls.Add(this.rdeControlDirty);
            this.Name = "SmsDemo";
            this.Text = "SmsDemo";
            this.DirtyCleanRatio.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private RdeControl rdeControlDirty;
        private RdeControl rdeControlClean;
        private GroupBox DirtyCleanRatio;
        private ZedGraphControl zedGraphControlDirtyCleanRatio;
    }
}
