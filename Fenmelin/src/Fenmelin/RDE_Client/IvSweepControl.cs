using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;
using ZedGraph;
using static Fenmelin.Modbus.Rde300Registers;
using Label = System.Windows.Forms.Label;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// "IV Curve" page of a channel: the last IV sweep of the channel, plotted with ZedGraph as
    /// current against voltage (left axis) and power against voltage (right axis), with the
    /// device's IV-fit results (Isc, Voc, Vmpp, Impp, Pmax, temperature) shown above the plot and
    /// the fitted maximum power point marked. Refresh reads the number of available points from
    /// NumberOfIvPointsAvailableToRead and then the points with Rde300Client.ReadIvPoints. Measure
    /// asks the device for a new measurement with InitiateMeasurements and reads the curve
    /// MeasureWait later, without blocking the window meanwhile. The curve is read the first time
    /// the page is shown; every device access goes through HandleRdeAction.
    /// </summary>
    public class IvSweepControl : Rde300Control
    {
        /// <summary>The most points a channel's IV block holds in the register map.</summary>
        private const int MaximumPoints = 2500;
        /// <summary>Time given to the device to sweep after InitiateMeasurements.</summary>
        private static readonly TimeSpan MeasureWait = TimeSpan.FromSeconds(3);

        private ZedGraphControl _graph;
        private Label _labelFit;
        private Label _labelStatus;
        private Button _buttonRefresh;
        private Button _buttonMeasure;
        private Timer _measureTimer;
        private bool _loaded;

        public IvSweepControl(Rde300Client client, int channel)
            : base(client, channel)
        {
            BuildUi();
            VisibleChanged += (s, e) =>
            {
                if (Visible && !_loaded)
                {
                    _loaded = true;
                    RefreshCurve();
                }
            };
        }

        private void BuildUi()
        {
            _graph = new ZedGraphControl { Dock = DockStyle.Fill };
            GraphPane pane = _graph.GraphPane;
            pane.Title.Text = "Channel " + Channel + " IV Curve";
            pane.XAxis.Title.Text = "Voltage (V)";
            pane.YAxis.Title.Text = "Current (A)";
            pane.Y2Axis.Title.Text = "Power (W)";
            pane.Y2Axis.IsVisible = true;
            pane.YAxis.Scale.MinAuto = false;
            pane.YAxis.Scale.Min = 0;
            pane.Y2Axis.Scale.MinAuto = false;
            pane.Y2Axis.Scale.Min = 0;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;

            _labelFit = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) };

            _buttonRefresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonRefresh.Click += (s, e) => RefreshCurve();
            _buttonMeasure = new Button { Text = "Measure", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonMeasure.Click += (s, e) => Measure();
            _labelStatus = new Label { AutoSize = true, Margin = new Padding(10, 15, 3, 3) };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.Add(_buttonRefresh);
            buttons.Controls.Add(_buttonMeasure);
            buttons.Controls.Add(_labelStatus);

            _measureTimer = new Timer { Interval = (int)MeasureWait.TotalMilliseconds };
            _measureTimer.Tick += (s, e) =>
            {
                _measureTimer.Stop();
                SetBusy(false);
                RefreshCurve();
            };

            Controls.Add(_graph);
            Controls.Add(_labelFit);
            Controls.Add(buttons);
            _graph.BringToFront();
            Name = "IvSweepControl";
            Size = new Size(600, 400);
        }

        private void SetBusy(bool busy)
        {
            _buttonRefresh.Enabled = !busy;
            _buttonMeasure.Enabled = !busy;
        }

        /// <summary>
        /// Starts a measurement on the device and schedules the read of the new curve.
        /// </summary>
        private void Measure()
        {
            if (HandleRdeAction(() => ft.InitiateMeasurements()))
            {
                SetBusy(true);
                _labelStatus.Text = "Measuring...";
                _measureTimer.Start();
            }
        }

        /// <summary>
        /// Reads the IV-fit results and the sweep points and redraws the plot. The plot is cleared
        /// before the read, so a failed read leaves it empty rather than showing an older curve.
        /// </summary>
        public void RefreshCurve()
        {
            GraphPane pane = _graph.GraphPane;
            pane.CurveList.Clear();
            _labelFit.Text = "";
            _labelStatus.Text = "";
            int count = 0;

            bool ok = HandleRdeAction(() =>
            {
                var values = ft.ReadRegisters(Channel,
                    RegisterAddress.Isc, RegisterAddress.Voc, RegisterAddress.Vmpp, RegisterAddress.Impp,
                    RegisterAddress.Pmax, RegisterAddress.MeasurementTemperature, RegisterAddress.NumberOfIvPointsAvailableToRead);
                Func<RegisterAddress, double> get = a =>
                {
                    object v;
                    if (!values.TryGetValue(a, out v) || v == null)
                        throw new Exception("Failed to read " + a + " from RDE");
                    return Convert.ToDouble(v);
                };

                double vmpp = get(RegisterAddress.Vmpp), impp = get(RegisterAddress.Impp);
                _labelFit.Text = string.Format("IV fit:  Isc {0:0.000} A   Voc {1:0.00} V   Vmpp {2:0.00} V   Impp {3:0.000} A   Pmax {4:0.00} W   T {5:0.0} °C",
                    get(RegisterAddress.Isc), get(RegisterAddress.Voc), vmpp, impp, get(RegisterAddress.Pmax), get(RegisterAddress.MeasurementTemperature));

                count = (int)Math.Min(get(RegisterAddress.NumberOfIvPointsAvailableToRead), MaximumPoints);
                if (count <= 0)
                    return;

                List<RdeIvPoint> points = ft.ReadIvPoints(Channel, count);
                var current = new PointPairList();
                var power = new PointPairList();
                foreach (RdeIvPoint p in points)
                {
                    if (float.IsNaN(p.Voltage) || float.IsNaN(p.Current) || float.IsInfinity(p.Voltage) || float.IsInfinity(p.Current))
                        continue;
                    current.Add(p.Voltage, p.Current);
                    power.Add(p.Voltage, p.Voltage * p.Current);
                }
                count = current.Count;

                LineItem currentCurve = pane.AddCurve("Current", current, Color.Blue, SymbolType.None);
                currentCurve.Line.Width = 2;
                LineItem powerCurve = pane.AddCurve("Power", power, Color.Red, SymbolType.None);
                powerCurve.IsY2Axis = true;
                powerCurve.Line.Width = 2;

                if (!double.IsNaN(vmpp) && !double.IsNaN(impp))
                {
                    LineItem mpp = pane.AddCurve("MPP (fit)", new PointPairList(new[] { vmpp }, new[] { impp }), Color.Black, SymbolType.Diamond);
                    mpp.Line.IsVisible = false;
                    mpp.Symbol.Fill = new Fill(Color.Black);
                }
            });

            _labelStatus.Text = !ok ? "Read failed" : count > 0 ? count + " points" : "No IV points available";
            _graph.AxisChange();
            _graph.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _measureTimer != null)
            {
                _measureTimer.Stop();
                _measureTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
