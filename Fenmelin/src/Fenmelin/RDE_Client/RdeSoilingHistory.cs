using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Modbus;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// "Soiling History" page of the soiling channel: the device's daily soiling averages, one
    /// Rde300Client.ReadSoilingHistoryDay record per day going back from today, listed in a grid
    /// (day, device timestamp, SR, SR Isc, SR Pmax, irradiance, number of points, valid) and
    /// plotted with ZedGraph as the three soiling ratios over the days; days without a ratio are
    /// left out of the plot. Refresh reads the number of days chosen (7 by default, read
    /// when the page is first shown) and Read Year the whole last year, the same days that
    /// ReadSoilingHistoryYear reads. Every day costs a write and a read, so the days are read one
    /// per timer tick, each inside HandleRdeAction, with progress shown and a Stop button, rather
    /// than in one ReadSoilingHistoryYear call that would hold the window for the whole year. A
    /// failed access stops the read and keeps the days already read. A record counts as valid when
    /// the device flags it so or it averages at least one point with a ratio.
    /// </summary>
    public class RdeSoilingHistory : Rde300Control
    {
        private const int DefaultDays = 7;

        private readonly RdeApplicationConfiguration _appConfig;
        private readonly List<KeyValuePair<DateTime, RdeSoilingDailyAvgRecord>> _records = new List<KeyValuePair<DateTime, RdeSoilingDailyAvgRecord>>();
        private readonly Queue<DateTime> _pending = new Queue<DateTime>();
        private int _requested;
        private bool _loaded;
        private bool _busy;

        private ZedGraphControl _graph;
        private DataGridView _grid;
        private NumericUpDown _numericDays;
        private Button _buttonRefresh;
        private Button _buttonYear;
        private Button _buttonStop;
        private Label _labelStatus;
        private Timer _readTimer;

        public RdeSoilingHistory(Rde300Client client, RdeApplicationConfiguration appConfig, int channel)
            : base(client, channel)
        {
            _appConfig = appConfig;
            BuildUi();
            VisibleChanged += (s, e) =>
            {
                if (Visible && !_loaded)
                {
                    _loaded = true;
                    StartRead(DefaultDays);
                }
            };
        }

        private void BuildUi()
        {
            _graph = new ZedGraphControl { Dock = DockStyle.Fill };
            GraphPane pane = _graph.GraphPane;
            pane.Title.Text = "Channel " + Channel + " Soiling History";
            pane.XAxis.Title.Text = "Day";
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.Title.Text = "Soiling Ratio";
            pane.YAxis.MajorGrid.IsVisible = true;

            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Control
            };
            foreach (string column in new[] { "Day", "Timestamp", "SR", "SR Isc", "SR Pmax", "Irradiance (W/m²)", "Points", "Valid" })
                _grid.Columns.Add(column, column);

            // The size is given before the splitter distance, which must fit inside it.
            var split = new SplitContainer { Orientation = Orientation.Horizontal, Size = new Size(700, 450) };
            split.SplitterDistance = 240;
            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(_graph);
            split.Panel2.Controls.Add(_grid);

            _numericDays = new NumericUpDown { Minimum = 1, Maximum = 366, Value = DefaultDays, Width = 55, Margin = new Padding(3, 12, 3, 3) };
            _buttonRefresh = new Button { Text = "Refresh", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonRefresh.Click += (s, e) => StartRead((int)_numericDays.Value);
            _buttonYear = new Button { Text = "Read Year", Size = new Size(75, 37), UseVisualStyleBackColor = true };
            _buttonYear.Click += (s, e) => StartRead((DateTime.Today - DateTime.Today.AddYears(-1)).Days);
            _buttonStop = new Button { Text = "Stop", Size = new Size(75, 37), UseVisualStyleBackColor = true, Enabled = false };
            _buttonStop.Click += (s, e) => FinishRead("Stopped");
            _labelStatus = new Label { AutoSize = true, Margin = new Padding(10, 15, 3, 3) };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 45, Padding = new Padding(3) };
            buttons.Controls.Add(new Label { Text = "Days:", AutoSize = true, Margin = new Padding(3, 15, 0, 3) });
            buttons.Controls.Add(_numericDays);
            buttons.Controls.Add(_buttonRefresh);
            buttons.Controls.Add(_buttonYear);
            buttons.Controls.Add(_buttonStop);
            buttons.Controls.Add(_labelStatus);

            _readTimer = new Timer { Interval = 1 };
            _readTimer.Tick += (s, e) => ReadNextDay();

            Controls.Add(split);
            Controls.Add(buttons);
            split.BringToFront();
            Name = "RdeSoilingHistory";
            Size = new Size(700, 500);
        }

        /// <summary>Starts reading the given number of days, today first.</summary>
        private void StartRead(int days)
        {
            if (_busy)
                return;
            _records.Clear();
            _grid.Rows.Clear();
            _pending.Clear();
            for (int i = 0; i < days; i++)
                _pending.Enqueue(DateTime.Today.AddDays(-i));
            _requested = days;
            SetBusy(true);
            UpdatePlot();
            _labelStatus.Text = "Reading...";
            _readTimer.Start();
        }

        private void SetBusy(bool busy)
        {
            _busy = busy;
            _buttonRefresh.Enabled = !busy;
            _buttonYear.Enabled = !busy;
            _numericDays.Enabled = !busy;
            _buttonStop.Enabled = busy;
        }

        /// <summary>
        /// Reads one day. The timer is stopped while it runs, so an error message box cannot let
        /// another tick in, and restarted only while days are left and the read succeeded.
        /// </summary>
        private void ReadNextDay()
        {
            _readTimer.Stop();
            if (_pending.Count == 0)
            {
                FinishRead(null);
                return;
            }
            DateTime day = _pending.Dequeue();
            RdeSoilingDailyAvgRecord record = null;
            bool ok = HandleRdeAction(() =>
            {
                // ReadSoilingHistoryDay hides its own errors, so a lost connection is checked here.
                if (!ft.IsConnected())
                    throw new Exception("Not connected to the RDE");
                record = ft.ReadSoilingHistoryDay(Channel, day);
            });
            if (!ok || record == null)
            {
                FinishRead("Read failed");
                return;
            }
            _records.Add(new KeyValuePair<DateTime, RdeSoilingDailyAvgRecord>(day, record));
            AddRow(day, record);
            _labelStatus.Text = string.Format("Reading... {0} of {1} days", _records.Count, _requested);
            if (_records.Count % 30 == 0)
                UpdatePlot();
            if (_pending.Count > 0)
                _readTimer.Start();
            else
                FinishRead(null);
        }

        private void FinishRead(string message)
        {
            _readTimer.Stop();
            _pending.Clear();
            SetBusy(false);
            UpdatePlot();
            _labelStatus.Text = (message != null ? message + ": " : "") + _records.Count + " of " + _requested + " days read at " + DateTime.Now.ToLongTimeString();
        }

        private static bool IsValid(RdeSoilingDailyAvgRecord r)
        {
            return r.Valid || (r.NumberOfPoints > 0 && !float.IsNaN(r.SR));
        }

        private void AddRow(DateTime day, RdeSoilingDailyAvgRecord r)
        {
            // A record carrying nothing but the day asked for is what the client returns when the
            // day could not be read; it gets no timestamp.
            bool empty = r.Timestamp == day && r.Version == 0 && r.NumberOfPoints == 0;
            _grid.Rows.Add(
                day.ToString("yyyy-MM-dd"),
                empty ? "-" : r.Timestamp.ToString("yyyy-MM-dd HH:mm:ss"),
                r.SR.ToString("0.0000"),
                r.SRIsc.ToString("0.0000"),
                r.SRPmax.ToString("0.0000"),
                r.Irr.ToString("0.0"),
                r.NumberOfPoints,
                IsValid(r) ? "Yes" : "No");
        }

        private static bool HasRatio(float ratio)
        {
            return !float.IsNaN(ratio) && !float.IsInfinity(ratio) && ratio > 0;
        }

        /// <summary>Redraws the three soiling ratios of the days read so far, oldest first.</summary>
        private void UpdatePlot()
        {
            GraphPane pane = _graph.GraphPane;
            pane.CurveList.Clear();
            var ordered = _records.OrderBy(r => r.Key).ToList();
            AddCurve(pane, "SR", ordered, r => r.SR, Color.Blue, SymbolType.Circle, 2);
            AddCurve(pane, "SR Isc", ordered, r => r.SRIsc, Color.Green, SymbolType.None, 1);
            AddCurve(pane, "SR Pmax", ordered, r => r.SRPmax, Color.Red, SymbolType.None, 1);
            _graph.AxisChange();
            _graph.Invalidate();
        }

        private static void AddCurve(GraphPane pane, string name, List<KeyValuePair<DateTime, RdeSoilingDailyAvgRecord>> records,
            Func<RdeSoilingDailyAvgRecord, float> ratio, Color color, SymbolType symbol, float width)
        {
            var points = new PointPairList();
            foreach (var r in records.Where(r => HasRatio(ratio(r.Value))))
                points.Add(new XDate(r.Key), ratio(r.Value));
            LineItem curve = pane.AddCurve(name, points, color, symbol);
            curve.Line.Width = width;
            if (symbol != SymbolType.None)
                curve.Symbol.Fill = new Fill(color);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _readTimer != null)
            {
                _readTimer.Stop();
                _readTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
