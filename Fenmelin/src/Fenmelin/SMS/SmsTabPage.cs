/*
 * Shows one soiling monitoring station: a chart of selected RDE quantities and washer IO sensor
 * states over a chosen time window, plus a row of live status controls for each RDE and washer IO
 * device. The constructor builds an RDE checkbox and status control per configured RDE. It then
 * creates the SoilingMonitoringStation with callbacks, including an UpdateGraph overload, that
 * route connection, temperature and washer IO updates to those status controls by IP address. A
 * redraw starts a background thread that reads points from the acquisition database or, when no
 * connection string is set, from an in-memory results cache, then hands them to the UI thread
 * through Invoke to rebuild the ZedGraph curves. The database handle, station id and cache used by
 * the last draw are kept in fields, so later checkbox and time window changes can redraw with
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZedGraph;
using System.Drawing;
using System.Threading;
using Fenmelin.Database;
using Fenmelin.SMS;
using Fenmelin.RDE_Client;
using System.Data;

namespace Fenmelin.SMS
{
    public class SmsTabPage : UserControl
    {
        /// <summary>
        /// Station settings: the RDE list (names, IP addresses, order, reference flag, washer IO
        /// config), the name appended to the page text and the power index flag.
        /// </summary>
        SmsConfiguration _configuration;
        /// <summary>
        /// Station id for the database queries; it stays null until a draw reaches the UI pass of
        /// GraphUpdateThread.
        /// </summary>
        int? _smsId;

        /// <summary>
        /// RDE status controls keyed by RDE IP address; the station callbacks look them up here, so
        /// an IP that is not in the configuration raises KeyNotFoundException.
        /// </summary>
        Dictionary<string, RdeInfoControl> _RdeInfoControls = new Dictionary<string, RdeInfoControl>();
        /// <summary>
        /// Washer IO status controls keyed by the washer IO device's own IP address, not by the
        /// RDE's.
        /// </summary>
        Dictionary<string, MoxaInfoControl> _MoxaInfoControls = new Dictionary<string, MoxaInfoControl>();

        /// <summary>
        /// Curve colours by curve number. Drawing clamps the number to 9 before indexing, so all
        /// curves past the tenth share entry 9.
        /// </summary>
        Dictionary<int, Color> _graphColors = new Dictionary<int, Color>()
        { 
            {0,Color.Blue},
            {1,Color.Red},
            {2,Color.Green},
            {3,Color.Purple},
            {4,Color.LightBlue},
            {5,Color.Orange},
            {6,Color.Gray},
            {7,Color.Maroon},
            {8,Color.LimeGreen},
            {9,Color.Chartreuse},
            {10,Color.Black}
        };
        /// <summary>
        /// Symbols use the same index as the colours, so the first curve is a blue circle and the
        /// second a red diamond.
        /// </summary>
        Dictionary<int, SymbolType> _graphSymbols = new Dictionary<int, SymbolType>()
        { 
            {0,SymbolType.Circle},
            {1,SymbolType.Diamond},
            {2,SymbolType.Plus},
            {3,SymbolType.Square},
            {4,SymbolType.Triangle},
            {5,SymbolType.TriangleDown},
            {6,SymbolType.VDash},
            {7,SymbolType.XCross},
            {8,SymbolType.Star},
            {9,SymbolType.HDash},
            {10,SymbolType.Circle}
        };

        /// <summary>
        /// Database handle from the last draw, reused when a checkbox or the time window asks for a
        /// redraw.
        /// </summary>
        BaseDb _dl;
        /// <summary>
        /// Station created in the constructor; it also supplies RdeIds, which maps an RDE IP to its
        /// database id for the washer IO graph.
        /// </summary>
        SoilingMonitoringStation sms;
        /// <summary>
        /// Results cache from the last draw, keyed by timestamp and then by RDE IP address.
        /// </summary>
        Dictionary<DateTime, Dictionary<string, RdeResult>> _resultsCache;


        /// <summary>
        /// Order matters here: the station must exist before the RDE status controls take its pause
        /// callback, and the RDE checkboxes must be in groupBoxRDEs before AddRefreshGraphHander
        /// scans that box, or they would not trigger redraws.
        /// </summary>
        public SmsTabPage(SmsConfiguration configuration)
        {
            _configuration = configuration;
            InitializeComponent();
            InitializeGraph();

            // Without an acquisition database only the cache is graphed, and the time window only
            // filters the database queries, so it is disabled.
            if (string.IsNullOrEmpty(SmsConfiguration.AcquisitionDatabaseConnectionString))
            {
                this.groupBoxTimeWindow.Enabled = false;
                this.comboBoxTimeWindow.Enabled = false;
            }

            checkBoxPowerIndex.Enabled = configuration.AcquirePowerIndex;
            checkBoxPowerIndexRatio.Enabled = configuration.AcquirePowerIndex;

            // Index 0 is Last Hour. Setting it fires SelectedIndexChanged and so UpdateGraph, but
            // nothing is drawn yet because no handle, id or cache has been stored.
            comboBoxTimeWindow.SelectedIndex = 0;

            sms = new SoilingMonitoringStation(
                _configuration,
                RdeConnectionChanged,
                RdeDataReceived,
                UpdateGraph,
                WasherIoInputChanged,
                WasherIoInputsRead
                );

            Text += " - " + _configuration.SmsName;

            // controlStart ends as the bottom of the last RDE checkbox added, which sets the box
            // height below.
            int controlStart = groupBoxRDEs.Top;
            groupBoxWasherIo.Visible = false;
            foreach (var rdeConfig in _configuration.AllRdes)
            {
                // Tag and Name both hold the IP address: Name lets Controls[ip] find the box, and
                // Tag gives GraphMoxaValues the key into sms.RdeIds.
                groupBoxRDEs.Controls.Add(
                    new CheckBox()
                    {
                        Tag = rdeConfig.IpAddress,
                        Text = rdeConfig.Name,
                        Name = rdeConfig.IpAddress
                    });

                groupBoxRDEs.Controls[rdeConfig.IpAddress].Left = 7;
                // Rows are placed by RdeOrder, not by loop order; e.g. with a 24-pixel checkbox,
                // order 2 goes to top 2*24+20 = 68.
                groupBoxRDEs.Controls[rdeConfig.IpAddress].Top =
                   rdeConfig.RdeOrder * groupBoxRDEs.Controls[rdeConfig.IpAddress].Height + 20;

                controlStart = groupBoxRDEs.Controls[rdeConfig.IpAddress].Bottom;

                // The washer IO group box stays hidden unless at least one RDE has a washer IO
                // config. Its labels and positions are reapplied for each such RDE, from the same
                // static names and positions each time.
                if (rdeConfig.WasherIoConfig != null)
                {
                    groupBoxWasherIo.Visible = true;

                    MoxaInfoControl.UpdateLabels(groupBoxWasherIo, SoilingMonitoringStation.WashStationSensorNames);
                    MoxaInfoControl.UpdatePositions(
                        groupBoxWasherIo, 
                        SoilingMonitoringStation.WashStationSensorPositions,
                        5,20);

                    var info = new MoxaInfoControl(
                        rdeConfig.WasherIoConfig.IpAddress, 
                        rdeConfig.WasherIoConfig.Order,
                        SoilingMonitoringStation.WashStationSensorNames,
                        SoilingMonitoringStation.WashStationSensorPositions);

                    // A second RDE with the same washer IO IP replaces this dictionary entry,
                    // while both controls remain in rdeStatusPanel.
                    _MoxaInfoControls[rdeConfig.WasherIoConfig.IpAddress] = info;

                    rdeStatusPanel.Controls.Add(info);
                }
            }

            // Leaves 10 pixels of padding below the last checkbox; the washer IO box then sits 6
            // pixels under the RDE box.
            groupBoxRDEs.Height = controlStart + 10;
            groupBoxWasherIo.Top = groupBoxRDEs.Bottom + 6;

            // Hooks CheckedChanged on the quantity checkboxes and the RDE checkboxes just created;
            // the washer IO checkboxes are hooked in InitializeComponent.
            AddRefreshGraphHander(groupBoxMeasurements);
            AddRefreshGraphHander(groupBoxRatios);
            AddRefreshGraphHander(groupBoxRDEs);

            foreach (var rdeConfig in _configuration.AllRdes)
            {
                // Pause requests from each status control go to the station through
                // SetRdePauseStateConnection.
                _RdeInfoControls[rdeConfig.IpAddress] = new RdeInfoControl(rdeConfig);
                _RdeInfoControls[rdeConfig.IpAddress].SetRdePauseStateCallback = sms.SetRdePauseStateConnection;
                rdeStatusPanel.Controls.Add(_RdeInfoControls[rdeConfig.IpAddress]);
            }

            // This is called directly once so the status controls are laid out before the first
            // Resize event. The handler is hooked only now: under Mono the font scaling at the end
            // of InitializeComponent resizes the page before any status control exists.
            this.Resize += new System.EventHandler(this.SmsTabPage_Resize);
            SmsTabPage_Resize(null, null);
        }

        /// <summary>
        /// Only direct CheckBox children of the given control are hooked; checkboxes nested deeper
        /// are not reached.
        /// </summary>
        private void AddRefreshGraphHander(Control control)
        {
            foreach (var smsAndRde in control.Controls)
            {
                if (smsAndRde is CheckBox)
                {
                    ((CheckBox)smsAndRde).CheckedChanged += UpdateGraph;
                }
            }
        }

        /// <summary>
        /// Puts the version label in the header's bottom right corner and shares the status panel
        /// width equally among all RDE and washer IO status controls, each in the slot given by its
        /// order. For example, a 1170-pixel panel with three RDEs and one washer IO device gives
        /// 1170/4 = 292 pixels each (integer division), and order 2 starts at 584. RDE and washer
        /// IO orders share one row of slots.
        /// </summary>
        private void SmsTabPage_Resize(object sender, EventArgs e)
        {
            labelVersion.Text = FenmelinVersion.GetVersion();
            labelVersion.Top = panelHeader.Bottom - labelVersion.Height;
            labelVersion.Left = panelHeader.Right - labelVersion.Width;

            int numberOfRdeControls = _RdeInfoControls.Count + _MoxaInfoControls.Count;
            int newNormalRdeStatusWidth = rdeStatusPanel.Size.Width / numberOfRdeControls;
           
            foreach (var control in _RdeInfoControls.Values)
            {
                control.Width = newNormalRdeStatusWidth;
                control.Left = control.GetOrder() * newNormalRdeStatusWidth;
            }

            foreach (var control in _MoxaInfoControls.Values)
            {
                control.Width = newNormalRdeStatusWidth;
                control.Left = control.GetOrder() * newNormalRdeStatusWidth;
            }
        }

        /// <summary>
        /// Only the temperature of each result reaches the status control here.
        /// </summary>
        private void RdeDataReceived(string ipAddress, RdeResult result, DateTime timestamp)
        {
            _RdeInfoControls[ipAddress].UpdateTemperature(result.Temperature);
        }

        private void RdeConnectionChanged(RdeMetaData metaData)
        {
            _RdeInfoControls[metaData.UserConfig.IpAddress].UpdateConnection(metaData.Connected);
        }

        /// <summary>
        /// Washer IO events are routed by device IP, which must match a key added in the
        /// constructor.
        /// </summary>
        private void WasherIoInputChanged(string ipAddress, SmsRemoteIoInput input, bool value, bool atStartup)
        {
            _MoxaInfoControls[ipAddress].UpdateValue(input, value, atStartup);
        }

        private void WasherIoInputsRead(string ipAddress, DateTime readTime)
        {
            _MoxaInfoControls[ipAddress].UpdateLastResult(readTime);
        }

        #region Graph methods

        /// <summary>
        /// Time goes on a date axis with the .NET "T" long time pattern, so labels show the time of
        /// day without the date, even for the year window.
        /// </summary>
        void InitializeGraph()
        {
            (zedGraph.GraphPane.XAxis.Title as ZedGraph.Label).Text = "Time";
            (zedGraph.GraphPane.YAxis.Title as ZedGraph.Label).Text = "";
            zedGraph.GraphPane.Title.Text = "RDE Measurements";

            GraphPane pane = zedGraph.GraphPane;
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.Format = "T";
            pane.XAxis.Scale.MinorStepAuto = true;
            pane.XAxis.Scale.MajorStepAuto = true;
        }

        /// <summary>
        /// Redraws with the handle, id and cache stored by the last draw; before any draw all three
        /// are unset and the event is ignored. The selection checkboxes and the time window combo
        /// box call this.
        /// </summary>
        void UpdateGraph(object sender, EventArgs e)
        {
            if ((_dl != null && _smsId != null)|| _resultsCache != null)
            {
                UpdateGraph(_dl, _smsId.Value, _resultsCache);
            }
        }

        Thread _lastGraphThread = null;

        /// <summary>
        /// Runs GraphUpdateThread on a background thread, so the queries do not block the UI and
        /// the thread does not keep the process alive at exit. A request made while the previous
        /// thread is alive is dropped, not queued, so a change made during a draw appears only with
        /// the next request.
        /// </summary>
        void UpdateGraph(BaseDb dl, int smsId,Dictionary<DateTime, Dictionary<string, RdeResult>> resultsCache)
        {
            try
            {
                if (_lastGraphThread != null && _lastGraphThread.IsAlive)
                {
                    // Just drop the request if we're trying
                    // to update the same graph already
                    return;
                }

                Thread graphUpdateThread = new Thread(
                    new ThreadStart(
                    () =>
                    {
                        GraphUpdateThread(dl, smsId,resultsCache);
                    }
                    )
                    );

                graphUpdateThread.IsBackground = true;
                _lastGraphThread = graphUpdateThread;
                graphUpdateThread.Start();
            }
            catch (Exception ex)
            {
                // The exception is handed to a new FenmelinException and not rethrown.
                new FenmelinException(ex);
            }
        }

        /// <summary>
        /// Start of the time window, counted back from local now: Last Hour 1 hour, Last Day 1 day,
        /// Last Week 7 days, Last Month 31 days, Last Year 365 days. Any other index, including -1
        /// with nothing selected, gives 7 days. E.g. Last Week selected at 12:00 gives 12:00 seven
        /// days earlier.
        /// </summary>
        DateTime GetEpoch()
        {
            TimeSpan span = new TimeSpan(1, 0, 0, 0);
            switch (comboBoxTimeWindow.SelectedIndex)
            {
                case 0: span = new TimeSpan(1, 0, 0); break;
                case 1: span = new TimeSpan(1, 0, 0, 0); break;
                case 2: span = new TimeSpan(7, 0, 0, 0); break;
                case 3: span = new TimeSpan(31, 0, 0, 0); break;
                case 4: span = new TimeSpan(365, 0, 0, 0); break;
                default:
                    span = new TimeSpan(7, 0, 0, 0); break;
            }

            return DateTime.Now - span;
        }

        /// <summary>
        /// One washer IO state change row: the sensor's graph value after the event, and
        /// InvertedState, the graph value of that sensor's other event type, used as the level just
        /// before the step.
        /// </summary>
        private class SmsEvent
        {
            public int RdeId;
            public string EventName;
            public string SensorName;
            public double SensorState;
            public double InvertedState;
            public DateTime Timestamp;
            public bool OccurredAtStartup;
            public string SensorKey;
        }

        /// <summary>
        /// Reads washer IO events for the station's RDEs after the window start and groups them by
        /// sensor software key, then by database RDE id. Each list keeps the returned row order,
        /// and the query sets no ordering.
        /// </summary>
        private Dictionary<string, Dictionary<int, List<SmsEvent>>> UpdateMoxaGraph(BaseDb dl, int smsId)
        {
            string sql = 
                @"  select 
	                          d.rde_id,
                              a.wash_station_event_timestamp,
	                          a.occurred_at_software_startup,
	                          b.wash_station_event_type_description,
                              c.wash_station_sensor_name,
                              b.graph_value,
                              (select e.graph_value from wash_station_event_type e where e.wash_station_sensor_id = b.wash_station_sensor_id and e.wash_station_event_type_id <> b.wash_station_event_type_id) as inverted_value,
                              c.wash_station_sensor_software_key
                            from
                              wash_station_event a,
                              wash_station_event_type b,
                              wash_station_sensor c,
                              rde d
                           where 
                              a.wash_station_event_type_id = b.wash_station_event_type_id
                              and c.wash_station_sensor_id = b.wash_station_sensor_id
                              and d.rde_id = a.rde_id
                              and d.rde_group_id = @0 
                              and wash_station_event_timestamp > @1";
            var ds = new DataStore(dl, sql);
            // Here @0 is the group id and @1 the window start, the reverse of
            // GetValuesFromDatabase; Retrieve takes its arguments in the same order as the
            // placeholders.
            var rowCount = ds.Retrieve(smsId, GetEpoch()); 
            var results = new Dictionary<string, Dictionary<int, List<SmsEvent>>>(); // key -> rdeId -> list of state changes
            
            for (int row = 0; row < rowCount; row++)
            {
                // Null columns fall back to RDE id -1, state 0, inverted state 1, timestamp now
                // and startup false.
                var smsEvent = new SmsEvent()
                {
                    RdeId = ds.GetInt("rde_id", row, -1),
                    EventName = ds.GetString("wash_station_event_type_description", row),
                    SensorName = ds.GetString("wash_station_sensor_name", row),
                    SensorState = ds.GetDouble("graph_value", row, 0d),
                    InvertedState = ds.GetDouble("inverted_value", row, 1d),
                    Timestamp = ds.GetDateTime("wash_station_event_timestamp", row, DateTime.Now),
                    OccurredAtStartup = ds.GetBoolean("occurred_at_software_startup", row, false),
                    SensorKey = ds.GetString("wash_station_sensor_software_key", row)
                };

                // The inner dictionary and list are created the first time a sensor key or RDE id
                // is seen.
                if (!results.ContainsKey(smsEvent.SensorKey))
                {
                    results[smsEvent.SensorKey] = new Dictionary<int, List<SmsEvent>>();
                }

                if (!results[smsEvent.SensorKey].ContainsKey(smsEvent.RdeId))
                {
                    results[smsEvent.SensorKey][smsEvent.RdeId] = new List<SmsEvent>();
                }

                results[smsEvent.SensorKey][smsEvent.RdeId].Add(smsEvent);
            }
            return results;
        }

        /// <summary>
        /// Reads up to 10000 RDE result rows for the station group after the window start, newest
        /// first. It returns one point list per configured RDE IP and quantity, with X as the
        /// timestamp in XDate form. The limit counts rows, one per RDE per group result, so four
        /// RDEs leave about 2500 timestamps each.
        /// </summary>
        private Dictionary<string,Dictionary<string,PointPairList>> GetValuesFromDatabase(BaseDb dl, int smsId)
        {
            string sql = @"select top 10000
                            a.rde_group_result_timestamp,
	                        c.ip_address,
	                        c.rde_name,
	                        b.irradiance,
	                        b.amperage,
	                        b.temperature,
                            b.maximum_power,
	                        b.irradiance_ratio,
	                        b.power_index_ratio
                        from
	                        rde_group_result a,
	                        rde_result b,
	                        rde c
                        where 
	                        a.rde_group_result_id = b.rde_group_result_id
	                        and b.rde_id = c.rde_id
	                        and a.rde_group_result_timestamp > @0
	                        and a.rde_group_id = @1
                       order by
                            rde_group_result_timestamp desc";
            DataStore ds = new DataStore(dl, sql);
            // Here @0 is the window start and @1 the group id.
            int numberOfResults = ds.Retrieve(GetEpoch(), smsId);

            var values = new Dictionary<string, Dictionary<string, PointPairList>>(); // ipAddress -> key -> PointPairList
            // These names are both the selected columns and the Tag values of the quantity
            // checkboxes, which is how the draw step picks a list.
            var allPoints = new List<string>() { "irradiance", "amperage", "temperature", "maximum_power", "irradiance_ratio", "power_index_ratio" };
            // Every configured RDE gets six empty lists up front, so the draw step can index any
            // checked RDE and quantity even when no rows come back.
            foreach (var rde in _configuration.AllRdes)
            {
                values[rde.IpAddress] = new Dictionary<string, PointPairList>();
                foreach (var point in allPoints)
                {
                    values[rde.IpAddress][point] = new PointPairList();
                }
            }

            // Rows come newest first, so walking from the last row back to row 0 adds points
            // oldest first.
            for (int resultNumber = numberOfResults - 1; resultNumber > -1; resultNumber--)
            {
                XDate xtime = new XDate(ds.GetDateTime("rde_group_result_timestamp", resultNumber, DateTime.Now));
                foreach (var point in allPoints)
                {
                    var pt = new PointPair();
                    pt.X = (double)xtime;
                    // A null quantity is plotted as 0.
                    pt.Y = ds.GetDouble(point, resultNumber, 0d);
                    // The row's IP must be a configured RDE, since only those keys were created
                    // above.
                    values[ds.GetString("ip_address", resultNumber)][point].Add(pt);
                }
            }
            return values;
        }

        /// <summary>
        /// Builds the same shape as GetValuesFromDatabase from the in-memory cache: one list per
        /// configured RDE and quantity, filled from each cached timestamp and each RDE result under
        /// it. No time window is applied, and points follow the order in which the cache enumerates
        /// its keys.
        /// </summary>
        Dictionary<string, Dictionary<string, PointPairList>> GetValuesFromCache(Dictionary<DateTime, Dictionary<string, RdeResult>> resultsCache)
        {
            Dictionary<string, Dictionary<string, PointPairList>> values = new Dictionary<string, Dictionary<string, PointPairList>>();
            // A null cache gives an empty dictionary with no RDE keys.
            if (resultsCache == null)
            {
                return values;
            }

            List<string> allPoints = new List<string>() { "irradiance", "amperage", "temperature", "maximum_power", "irradiance_ratio", "power_index_ratio" };
            foreach (var rde in _configuration.AllRdes)
            {
                values[rde.IpAddress] = new Dictionary<string, PointPairList>();
                foreach (var point in allPoints)
                {
                    values[rde.IpAddress][point] = new PointPairList();
                }
            }

            foreach (var ts in resultsCache.Keys)
            {
                XDate xTime = new XDate(ts);
                foreach (var rdeIpAddress in resultsCache[ts].Keys)
                {
                    foreach (var point in allPoints)
                    {
                        var pt = new PointPair();
                        pt.X = (double)xTime;
                        // Maps quantity names onto RdeResult members: amperage reads Isc,
                        // maximum_power reads Pmax, and unset nullable values become 0.
                        switch (point)
                        {
                            case "irradiance": pt.Y = resultsCache[ts][rdeIpAddress].Irradiance; break;
                            case "amperage": pt.Y = resultsCache[ts][rdeIpAddress].Isc; break;
                            case "temperature": pt.Y = resultsCache[ts][rdeIpAddress].Temperature; break;
                            case "maximum_power": pt.Y = resultsCache[ts][rdeIpAddress].Pmax.GetValueOrDefault(); break;
                            case "irradiance_ratio": pt.Y = resultsCache[ts][rdeIpAddress].IrradianceRatio.GetValueOrDefault(); break;
                            case "power_index_ratio": pt.Y = (double)resultsCache[ts][rdeIpAddress].PowerIndexRatio.GetValueOrDefault(); break;
                        }
                        // A cached RDE IP must be configured, since only those keys were created
                        // above.
                        values[rdeIpAddress][point].Add(pt);
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Matches GraphUpdateThread with every argument explicit, so Invoke can call it back on
        /// the UI thread.
        /// </summary>
        delegate void GraphUpdateThreadDelegate(BaseDb dl, int smsId, Dictionary<DateTime, Dictionary<string, RdeResult>> resultsCache,
            Dictionary<string, Dictionary<string, PointPairList>> values, Dictionary<string, Dictionary<int, List<SmsEvent>>> moxaValues);

        /// <summary>
        /// Runs twice per redraw. It first runs on the worker thread, where InvokeRequired is true,
        /// to fetch the values, then runs on the UI thread through Invoke with those values passed
        /// in and rebuilds the curves. A non-null connection string selects the database path,
        /// otherwise the cache path; washer IO values come only from the database.
        /// </summary>
        void GraphUpdateThread(BaseDb dl, int smsId, Dictionary<DateTime, Dictionary<string, RdeResult>> resultsCache,
            Dictionary<string, Dictionary<string, PointPairList>> values = null, Dictionary<string, Dictionary<int, List<SmsEvent>>> moxaValues = null)
        {
            DateTime graphTime = DateTime.Now;
            try
            {
                // The worker thread runs the queries, then waits while the UI thread draws, so
                // the window answers during the queries and the next request starts only after
                // this one is drawn.
                if (zedGraph.InvokeRequired)
                {
                    if (SmsConfiguration.AcquisitionDatabaseConnectionString != null)
                    {
                        values = GetValuesFromDatabase(dl, smsId);
                        moxaValues = UpdateMoxaGraph(dl, smsId);
                    }
                    else
                    {
                        values = GetValuesFromCache(resultsCache);
                    }
                    zedGraph.Invoke(
                        new GraphUpdateThreadDelegate(GraphUpdateThread),
                        dl, smsId, resultsCache, values, moxaValues);
                    return;
                }

                // Stored only on the UI pass, so checkbox redraws reuse the parameters of the last
                // draw that reached the UI thread.
                _dl = dl;
                _smsId = smsId;
                _resultsCache = resultsCache;

                // Axes and curves are removed, so the chart is rebuilt only from the current
                // selection.
                if (zedGraph.GraphPane.Y2AxisList != null)
                {
                    zedGraph.GraphPane.Y2AxisList.Clear();
                }

                zedGraph.GraphPane.YAxisList.Clear();
                zedGraph.GraphPane.CurveList.Clear();

                List<GroupBox> allGroupBoxes = new List<GroupBox>() { groupBoxMeasurements, groupBoxRatios  };
                int graphNumber=0;
                // Curves are added for each checked RDE in configuration order, then for each
                // checked quantity in the measurements box followed by the ratios box, in the
                // order of each box's Controls collection.
                foreach (var rde in _configuration.AllRdes)
                {
                    if ((groupBoxRDEs.Controls[rde.IpAddress] as CheckBox).Checked)
                    {
                        foreach (var groupBox in allGroupBoxes)
                        {
                            for (int controlIndex = 0; controlIndex < groupBox.Controls.Count; controlIndex++)
                            {
                                if ((rde.IsReference && groupBox.Equals(groupBoxRatios)))
                                {
                                    // Ratios are always N/A on the reference RDE
                                }
                                else
                                {
                                    var control = groupBox.Controls[controlIndex];
                                    if ((control as CheckBox) != null && (control as CheckBox).Checked)
                                    {
                                        // graphNumber picks the colour and symbol. It is clamped
                                        // to 9 before use, so the first curve is Blue with a
                                        // circle, the second Red with a diamond, and every curve
                                        // from the tenth on gets entry 9. The fifth argument is
                                        // true only for the second curve, since graphNumber is 2
                                        // just after that curve's increment.
                                        graphNumber = graphNumber > 9 ? 9 : graphNumber;
                                        ReportGenerator.AddCurve(
                                            zedGraph,
                                            values[rde.IpAddress][control.Tag.ToString()],
                                            control.Tag.ToString() + " - " + rde.Name,
                                            _graphColors[graphNumber++],
                                            graphNumber == 2,
                                            _graphSymbols[graphNumber - 1],
                                            1);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // The Y2 axis is shown only when the Y2 axis list has entries after the curves are
                // added; it gets a major grid and inside-aligned scale labels.
                if (zedGraph.GraphPane.Y2Axis != null)
                {

                    if (zedGraph.GraphPane.Y2AxisList != null)
                    {
                        zedGraph.GraphPane.Y2Axis.IsVisible = zedGraph.GraphPane.Y2AxisList.Count > 0;
                    }
                    else
                    {
                        zedGraph.GraphPane.Y2Axis.IsVisible = false;
                    }
                    zedGraph.GraphPane.Y2Axis.MajorGrid.IsVisible = true;
                    zedGraph.GraphPane.Y2Axis.Scale.Align = AlignP.Inside;
                    
                }

                // Washer IO curves continue the curve numbering, so their colours follow on from
                // the RDE curves.
                if (SmsConfiguration.AcquisitionDatabaseConnectionString != null)
                {
                    GraphMoxaValues(moxaValues, graphNumber, graphTime);
                }

                try
                {
                    // Errors while rescaling the axes are ignored, so the control is still
                    // repainted.
                    zedGraph.AxisChange();
                }
                catch
                {
                }
                zedGraph.Invalidate();
            }
            catch (Exception ex)
            {
                // Errors on the UI pass are caught here too, so a failed draw leaves the chart as
                // far as it got.
                new FenmelinException(ex);
            }

        }

        /// <summary>
        /// Adds one step curve for each pair of checked RDE and checked washer IO sensor that has
        /// events in values. Each event adds a vertical step at its timestamp, from InvertedState
        /// to SensorState; the first event instead starts a flat line at the window start. Example
        /// with events at 10:00 (state 1, inverted 0) and 11:00 (state 0, inverted 1): the points
        /// are (start,1), (10:00,1), (11:00,1), (11:00,0) and (graphTime,0).
        /// </summary>
        private void GraphMoxaValues(Dictionary<string, Dictionary<int, List<SmsEvent>>> values, int graphNumber, DateTime graphTime )
        {
            // Every child of groupBoxRDEs is cast to CheckBox, and the constructor adds only
            // checkboxes there. The IP in Tag maps to the database RDE id through sms.RdeIds.
            foreach (CheckBox rde in groupBoxRDEs.Controls)
            {
                if (rde.Checked)
                {
                    var rdeId = sms.RdeIds[rde.Tag.ToString()];
                    foreach (CheckBox sensor in groupBoxWasherIo.Controls)
                    {
                        if (sensor.Checked)
                        {
                            // The Tag is the sensor software key set in InitializeComponent,
                            // matched against wash_station_sensor_software_key.
                            var sensorKey = sensor.Tag.ToString();
                            if (values.ContainsKey(sensorKey) && values[sensorKey] != null && values[sensorKey].Count >= 1
                                && values[sensorKey].ContainsKey(rdeId))
                            {
                                PointPairList points = new PointPairList();
                                string sensorName = "";
                                bool first = true;
                                SmsEvent lastSmsEvent = null;
                                foreach (var smsEvent in values[sensorKey][rdeId])
                                {
                                    lastSmsEvent = smsEvent;
                                    sensorName = smsEvent.SensorName + " - " + rde.Text;
                                    graphNumber = graphNumber > 9 ? 9 : graphNumber;
                                    
                                    if (!first)
                                    {
                                        points.Add(new PointPair(new XDate(smsEvent.Timestamp), smsEvent.InvertedState));
                                    }
                                    else
                                    {
                                        points.Add(new PointPair(new XDate(GetEpoch()), smsEvent.SensorState));
                                    }

                                    points.Add(new PointPair(new XDate(smsEvent.Timestamp), smsEvent.SensorState));

                                    first = false;
                                }

                                if (lastSmsEvent != null)
                                {
                                    // This adds extra points at the current time with the current state
                                    // so that the display doesn't go flat in the eventualily of no events coming in
                                    points.Add(new PointPair(new XDate(graphTime), lastSmsEvent.SensorState));
                                }
                                
                                // Drawn with width 2 and no symbols. The colour index is clamped
                                // as for the RDE curves, so washer curves past the tenth curve
                                // overall share entry 9.
                                ReportGenerator.AddCurve(
                                    zedGraph,
                                    points,
                                    sensorName,
                                    _graphColors[graphNumber++],
                                    false,
                                    SymbolType.None,
                                    2);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer component container when one exists, then the base control.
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
        /// Designer-style layout. Quantity checkbox Tags are the column names used as keys in the
        /// value lists, and washer IO Tags are the sensor software keys. Only the washer IO
        /// checkboxes and the time window combo box get their redraw handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdeStatusPanel = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelGraphSetup = new System.Windows.Forms.Panel();
            this.groupBoxWasherIo = new System.Windows.Forms.GroupBox();
            this.checkBoxSoapLevel = new System.Windows.Forms.CheckBox();
            this.checkBoxWaterLevel = new System.Windows.Forms.CheckBox();
            this.checkBoxSoapFlow = new System.Windows.Forms.CheckBox();
            this.checkBoxWaterFlow = new System.Windows.Forms.CheckBox();
            this.groupBoxRDEs = new System.Windows.Forms.GroupBox();
            this.groupBoxTimeWindow = new System.Windows.Forms.GroupBox();
            this.comboBoxTimeWindow = new System.Windows.Forms.ComboBox();
            this.groupBoxQuantities = new System.Windows.Forms.GroupBox();
            this.groupBoxRatios = new System.Windows.Forms.GroupBox();
            this.checkBoxPowerIndexRatio = new System.Windows.Forms.CheckBox();
            this.checkBoxIrradianceRatio = new System.Windows.Forms.CheckBox();
            this.groupBoxMeasurements = new System.Windows.Forms.GroupBox();
            this.checkBoxPowerIndex = new System.Windows.Forms.CheckBox();
            this.checkBoxCurrent = new System.Windows.Forms.CheckBox();
            this.checkBoxTemperature = new System.Windows.Forms.CheckBox();
            this.checkBoxIrradiance = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.zedGraph = new ZedGraph.ZedGraphControl();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelGraphSetup.SuspendLayout();
            this.groupBoxWasherIo.SuspendLayout();
            this.groupBoxTimeWindow.SuspendLayout();
            this.groupBoxQuantities.SuspendLayout();
            this.groupBoxRatios.SuspendLayout();
            this.groupBoxMeasurements.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdeStatusPanel
            // 
            this.rdeStatusPanel.BackColor = System.Drawing.SystemColors.Window;
            this.rdeStatusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rdeStatusPanel.Location = new System.Drawing.Point(0, 602);
            this.rdeStatusPanel.Name = "rdeStatusPanel";
            this.rdeStatusPanel.Size = new System.Drawing.Size(1170, 94);
            this.rdeStatusPanel.TabIndex = 2;
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.SystemColors.Window;
            this.panelHeader.Controls.Add(this.labelVersion);
            this.panelHeader.Controls.Add(this.pictureBox1);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(1170, 45);
            this.panelHeader.TabIndex = 3;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(1089, 25);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(64, 13);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "labelVersion";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Fenmelin.Properties.Resources.FENMELIN_Gradient_1_Color_RGB;
            this.pictureBox1.Location = new System.Drawing.Point(0, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(201, 44);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // panelGraphSetup
            // 
            this.panelGraphSetup.BackColor = System.Drawing.SystemColors.Window;
            this.panelGraphSetup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelGraphSetup.Controls.Add(this.groupBoxWasherIo);
            this.panelGraphSetup.Controls.Add(this.groupBoxRDEs);
            this.panelGraphSetup.Controls.Add(this.groupBoxTimeWindow);
            this.panelGraphSetup.Controls.Add(this.groupBoxQuantities);
            this.panelGraphSetup.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelGraphSetup.Location = new System.Drawing.Point(0, 45);
            this.panelGraphSetup.Name = "panelGraphSetup";
            this.panelGraphSetup.Size = new System.Drawing.Size(172, 557);
            this.panelGraphSetup.TabIndex = 5;
            // 
            // groupBoxWasherIo
            // 
            this.groupBoxWasherIo.Controls.Add(this.checkBoxSoapLevel);
            this.groupBoxWasherIo.Controls.Add(this.checkBoxWaterLevel);
            this.groupBoxWasherIo.Controls.Add(this.checkBoxSoapFlow);
            this.groupBoxWasherIo.Controls.Add(this.checkBoxWaterFlow);
            this.groupBoxWasherIo.Location = new System.Drawing.Point(5, 328);
            this.groupBoxWasherIo.Name = "groupBoxWasherIo";
            this.groupBoxWasherIo.Size = new System.Drawing.Size(161, 114);
            this.groupBoxWasherIo.TabIndex = 2;
            this.groupBoxWasherIo.TabStop = false;
            this.groupBoxWasherIo.Text = "Washer IO";
            // 
            // checkBoxSoapLevel
            // 
            this.checkBoxSoapLevel.AutoSize = true;
            this.checkBoxSoapLevel.Location = new System.Drawing.Point(11, 89);
            this.checkBoxSoapLevel.Name = "checkBoxSoapLevel";
            this.checkBoxSoapLevel.Size = new System.Drawing.Size(80, 17);
            this.checkBoxSoapLevel.TabIndex = 3;
            this.checkBoxSoapLevel.Tag = "SOAP_LEVEL";
            this.checkBoxSoapLevel.Text = "Soap Level";
            this.checkBoxSoapLevel.UseVisualStyleBackColor = true;
            this.checkBoxSoapLevel.CheckedChanged += new System.EventHandler(this.UpdateGraph);
            // 
            // checkBoxWaterLevel
            // 
            this.checkBoxWaterLevel.AutoSize = true;
            this.checkBoxWaterLevel.Location = new System.Drawing.Point(11, 66);
            this.checkBoxWaterLevel.Name = "checkBoxWaterLevel";
            this.checkBoxWaterLevel.Size = new System.Drawing.Size(84, 17);
            this.checkBoxWaterLevel.TabIndex = 2;
            this.checkBoxWaterLevel.Tag = "WATER_LEVEL";
            this.checkBoxWaterLevel.Text = "Water Level";
            this.checkBoxWaterLevel.UseVisualStyleBackColor = true;
            this.checkBoxWaterLevel.CheckedChanged += new System.EventHandler(this.UpdateGraph);
            // 
            // checkBoxSoapFlow
            // 
            this.checkBoxSoapFlow.AutoSize = true;
            this.checkBoxSoapFlow.Location = new System.Drawing.Point(11, 43);
            this.checkBoxSoapFlow.Name = "checkBoxSoapFlow";
            this.checkBoxSoapFlow.Size = new System.Drawing.Size(76, 17);
            this.checkBoxSoapFlow.TabIndex = 1;
            this.checkBoxSoapFlow.Tag = "SOAP_FLOW";
            this.checkBoxSoapFlow.Text = "Soap Flow";
            this.checkBoxSoapFlow.UseVisualStyleBackColor = true;
            this.checkBoxSoapFlow.CheckedChanged += new System.EventHandler(this.UpdateGraph);
            // 
            // checkBoxWaterFlow
            // 
            this.checkBoxWaterFlow.AutoSize = true;
            this.checkBoxWaterFlow.Location = new System.Drawing.Point(11, 20);
            this.checkBoxWaterFlow.Name = "checkBoxWaterFlow";
            this.checkBoxWaterFlow.Size = new System.Drawing.Size(80, 17);
            this.checkBoxWaterFlow.TabIndex = 0;
            this.checkBoxWaterFlow.Tag = "WATER_FLOW";
            this.checkBoxWaterFlow.Text = "Water Flow";
            this.checkBoxWaterFlow.UseVisualStyleBackColor = true;
            this.checkBoxWaterFlow.CheckedChanged += new System.EventHandler(this.UpdateGraph);
            // 
            // groupBoxRDEs
            // 
            this.groupBoxRDEs.Location = new System.Drawing.Point(4, 288);
            this.groupBoxRDEs.Name = "groupBoxRDEs";
            this.groupBoxRDEs.Size = new System.Drawing.Size(162, 34);
            this.groupBoxRDEs.TabIndex = 0;
            this.groupBoxRDEs.TabStop = false;
            this.groupBoxRDEs.Text = "RDEs";
            // 
            // groupBoxTimeWindow
            // 
            this.groupBoxTimeWindow.Controls.Add(this.comboBoxTimeWindow);
            this.groupBoxTimeWindow.Location = new System.Drawing.Point(3, 233);
            this.groupBoxTimeWindow.Name = "groupBox3";
            this.groupBoxTimeWindow.Size = new System.Drawing.Size(163, 49);
            this.groupBoxTimeWindow.TabIndex = 1;
            this.groupBoxTimeWindow.TabStop = false;
            this.groupBoxTimeWindow.Text = "Time Window";
            // 
            // comboBoxTimeWindow
            // 
            this.comboBoxTimeWindow.FormattingEnabled = true;
            this.comboBoxTimeWindow.Items.AddRange(new object[] {
            "Last Hour",
            "Last Day",
            "Last Week",
            "Last Month",
            "Last Year"});
            this.comboBoxTimeWindow.Location = new System.Drawing.Point(6, 19);
            this.comboBoxTimeWindow.Name = "comboBoxTimeWindow";
            this.comboBoxTimeWindow.Size = new System.Drawing.Size(147, 21);
            this.comboBoxTimeWindow.TabIndex = 0;
            this.comboBoxTimeWindow.SelectedIndexChanged += new System.EventHandler(this.UpdateGraph);
            // 
            // groupBoxQuantities
            // 
            this.groupBoxQuantities.Controls.Add(this.groupBoxRatios);
            this.groupBoxQuantities.Controls.Add(this.groupBoxMeasurements);
            this.groupBoxQuantities.Location = new System.Drawing.Point(3, 6);
            this.groupBoxQuantities.Name = "groupBoxQuantities";
            this.groupBoxQuantities.Size = new System.Drawing.Size(163, 221);
            this.groupBoxQuantities.TabIndex = 0;
            this.groupBoxQuantities.TabStop = false;
            this.groupBoxQuantities.Text = "RDE Quantities";
            // 
            // groupBoxRatios
            // 
            this.groupBoxRatios.Controls.Add(this.checkBoxPowerIndexRatio);
            this.groupBoxRatios.Controls.Add(this.checkBoxIrradianceRatio);
            this.groupBoxRatios.Location = new System.Drawing.Point(6, 141);
            this.groupBoxRatios.Name = "groupBoxRatios";
            this.groupBoxRatios.Size = new System.Drawing.Size(147, 71);
            this.groupBoxRatios.TabIndex = 1;
            this.groupBoxRatios.TabStop = false;
            this.groupBoxRatios.Text = "RDE Ratios";
            // 
            // checkBoxPowerIndexRatio
            // 
            this.checkBoxPowerIndexRatio.AutoSize = true;
            this.checkBoxPowerIndexRatio.Location = new System.Drawing.Point(7, 43);
            this.checkBoxPowerIndexRatio.Name = "checkBoxPowerIndexRatio";
            this.checkBoxPowerIndexRatio.Size = new System.Drawing.Size(85, 17);
            this.checkBoxPowerIndexRatio.TabIndex = 1;
            this.checkBoxPowerIndexRatio.Tag = "power_index_ratio";
            this.checkBoxPowerIndexRatio.Text = "Power Index";
            this.checkBoxPowerIndexRatio.UseVisualStyleBackColor = true;
            // 
            // checkBoxIrradianceRatio
            // 
            this.checkBoxIrradianceRatio.AutoSize = true;
            this.checkBoxIrradianceRatio.Location = new System.Drawing.Point(7, 20);
            this.checkBoxIrradianceRatio.Name = "checkBoxIrradianceRatio";
            this.checkBoxIrradianceRatio.Size = new System.Drawing.Size(73, 17);
            this.checkBoxIrradianceRatio.TabIndex = 0;
            this.checkBoxIrradianceRatio.Tag = "irradiance_ratio";
            this.checkBoxIrradianceRatio.Text = "Irradiance";
            this.checkBoxIrradianceRatio.UseVisualStyleBackColor = true;
            // 
            // groupBoxMeasurements
            // 
            this.groupBoxMeasurements.Controls.Add(this.checkBoxPowerIndex);
            this.groupBoxMeasurements.Controls.Add(this.checkBoxCurrent);
            this.groupBoxMeasurements.Controls.Add(this.checkBoxTemperature);
            this.groupBoxMeasurements.Controls.Add(this.checkBoxIrradiance);
            this.groupBoxMeasurements.Location = new System.Drawing.Point(6, 19);
            this.groupBoxMeasurements.Name = "groupBoxMeasurements";
            this.groupBoxMeasurements.Size = new System.Drawing.Size(147, 116);
            this.groupBoxMeasurements.TabIndex = 0;
            this.groupBoxMeasurements.TabStop = false;
            this.groupBoxMeasurements.Text = "RDE Measurements";
            // 
            // checkBoxPowerIndex
            // 
            this.checkBoxPowerIndex.AutoSize = true;
            this.checkBoxPowerIndex.Location = new System.Drawing.Point(6, 89);
            this.checkBoxPowerIndex.Name = "checkBoxPowerIndex";
            this.checkBoxPowerIndex.Size = new System.Drawing.Size(85, 17);
            this.checkBoxPowerIndex.TabIndex = 3;
            this.checkBoxPowerIndex.Tag = "maximum_power";
            this.checkBoxPowerIndex.Text = "Maximum Power";
            this.checkBoxPowerIndex.UseVisualStyleBackColor = true;
            // 
            // checkBoxCurrent
            // 
            this.checkBoxCurrent.AutoSize = true;
            this.checkBoxCurrent.Location = new System.Drawing.Point(6, 66);
            this.checkBoxCurrent.Name = "checkBoxCurrent";
            this.checkBoxCurrent.Size = new System.Drawing.Size(60, 17);
            this.checkBoxCurrent.TabIndex = 2;
            this.checkBoxCurrent.Tag = "amperage";
            this.checkBoxCurrent.Text = "Current";
            this.checkBoxCurrent.UseVisualStyleBackColor = true;
            // 
            // checkBoxTemperature
            // 
            this.checkBoxTemperature.AutoSize = true;
            this.checkBoxTemperature.Location = new System.Drawing.Point(7, 43);
            this.checkBoxTemperature.Name = "checkBoxTemperature";
            this.checkBoxTemperature.Size = new System.Drawing.Size(86, 17);
            this.checkBoxTemperature.TabIndex = 1;
            this.checkBoxTemperature.Tag = "temperature";
            this.checkBoxTemperature.Text = "Temperature";
            this.checkBoxTemperature.UseVisualStyleBackColor = true;
            // 
            // checkBoxIrradiance
            // 
            this.checkBoxIrradiance.AutoSize = true;
            this.checkBoxIrradiance.Location = new System.Drawing.Point(7, 20);
            this.checkBoxIrradiance.Name = "checkBoxIrradiance";
            this.checkBoxIrradiance.Size = new System.Drawing.Size(73, 17);
            this.checkBoxIrradiance.TabIndex = 0;
            this.checkBoxIrradiance.Tag = "irradiance";
            this.checkBoxIrradiance.Text = "Irradiance";
            this.checkBoxIrradiance.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.zedGraph);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(172, 45);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(998, 557);
            this.panel1.TabIndex = 6;
            // 
            // zedGraph
            // 
            this.zedGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraph.Location = new System.Drawing.Point(0, 0);
            this.zedGraph.Name = "zedGraph";
            this.zedGraph.Padding = new System.Windows.Forms.Padding(2);
            this.zedGraph.ScrollGrace = 0D;
            this.zedGraph.ScrollMaxX = 0D;
            this.zedGraph.ScrollMaxY = 0D;
            this.zedGraph.ScrollMaxY2 = 0D;
            this.zedGraph.ScrollMinX = 0D;
            this.zedGraph.ScrollMinY = 0D;
            this.zedGraph.ScrollMinY2 = 0D;
            this.zedGraph.Size = new System.Drawing.Size(998, 557);
            this.zedGraph.TabIndex = 3;
            // 
            // SmsTabPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelGraphSetup);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.rdeStatusPanel);
            this.Name = "SmsTabPage";
            this.Size = new System.Drawing.Size(1170, 696);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelGraphSetup.ResumeLayout(false);
            this.groupBoxWasherIo.ResumeLayout(false);
            this.groupBoxWasherIo.PerformLayout();
            this.groupBoxTimeWindow.ResumeLayout(false);
            this.groupBoxQuantities.ResumeLayout(false);
            this.groupBoxRatios.ResumeLayout(false);
            this.groupBoxRatios.PerformLayout();
            this.groupBoxMeasurements.ResumeLayout(false);
            this.groupBoxMeasurements.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel rdeStatusPanel;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelGraphSetup;
        private System.Windows.Forms.GroupBox groupBoxRDEs;
        private System.Windows.Forms.GroupBox groupBoxTimeWindow;
        private System.Windows.Forms.ComboBox comboBoxTimeWindow;
        private System.Windows.Forms.GroupBox groupBoxQuantities;
        private System.Windows.Forms.GroupBox groupBoxRatios;
        private System.Windows.Forms.CheckBox checkBoxPowerIndexRatio;
        private System.Windows.Forms.CheckBox checkBoxIrradianceRatio;
        private System.Windows.Forms.GroupBox groupBoxMeasurements;
        private System.Windows.Forms.CheckBox checkBoxPowerIndex;
        private System.Windows.Forms.CheckBox checkBoxCurrent;
        private System.Windows.Forms.CheckBox checkBoxTemperature;
        private System.Windows.Forms.CheckBox checkBoxIrradiance;
        private System.Windows.Forms.Panel panel1;
        private ZedGraph.ZedGraphControl zedGraph;
        private System.Windows.Forms.GroupBox groupBoxWasherIo;
        private System.Windows.Forms.CheckBox checkBoxSoapLevel;
        private System.Windows.Forms.CheckBox checkBoxWaterLevel;
        private System.Windows.Forms.CheckBox checkBoxSoapFlow;
        private System.Windows.Forms.CheckBox checkBoxWaterFlow;
    }
}
