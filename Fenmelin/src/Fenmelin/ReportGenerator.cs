/*
 * Pulls IV sweep data, IV tracking data and chamber sensor readings from the database through
 * DataStore queries and draws them on ZedGraph controls. It also fills a DataGridView with fitted
 * analysis parameters. The database-facing methods copy rows into parallel lists and pack them
 * into Report, TrackingReport or ChamberStatusReport objects. They then pass these to the drawing
 * methods, which clear a pane and add one axis per curve. Graph controls come from a dictionary
 * keyed by channel: key 0 holds the chamber status graph and keys from 1 up hold the per-DUT
 * graphs. Curve styling for the chamber status graph comes from the two static tables, indexed by
 * the order in which curves are drawn.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Fenmelin.Database;
using System.Drawing;
using ZedGraph;

namespace Fenmelin
{
    /// <summary>
    /// Static helpers only; every method takes the graph control or grid it should draw into, and
    /// the only shared state is the two read-only style tables.
    /// </summary>
    public class ReportGenerator
    {
        /// <summary>
        /// Curve colors for the chamber status graph, keyed by draw order;
        /// GenerateChamberStatusReport clamps its counter to 9 before the lookup, so it reads keys
        /// 0 to 9.
        /// </summary>
        private static Dictionary<int, Color> _graphColors = new Dictionary<int, Color>()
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
        /// Marker shapes paired with _graphColors by the same draw-order key, so the n-th visible
        /// curve gets both entry n of this table and entry n of the colors table.
        /// </summary>
        private static Dictionary<int, SymbolType> _graphSymbols = new Dictionary<int, SymbolType>()
        {
            { 0, SymbolType.Circle },
            { 1, SymbolType.Diamond },
            { 2, SymbolType.Plus },
            { 3, SymbolType.Square },
            { 4, SymbolType.Triangle },
            { 5, SymbolType.TriangleDown },
            { 6, SymbolType.VDash },
            { 7, SymbolType.XCross },
            { 8, SymbolType.Star },
            { 9, SymbolType.HDash },
            { 10, SymbolType.Circle }
        };

        /// <summary>
        /// Loads one IV sweep by its result id and plots current and power against voltage on the
        /// graph for that sweep's channel. It returns the drawn control, or null when dl is null,
        /// no rows came back, or the channel is not positive. A positive channel missing from
        /// graphs makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static ZedGraphControl GenerateIvTrace(Dictionary<int, ZedGraphControl> graphs, BaseDb dl, int ivResultId, bool showCurrent, bool showPower)
        {
            if (dl == null)
            {
                return null;
            }
            // CHAMBER_DUT_LOCATION wins over the system channel index when both are set; points
            // come out in IV_DATA_ID order, which is the order they are plotted.
            string sql = @"select d.I,
                               d.V,
                               coalesce(a.CHAMBER_DUT_LOCATION, b.CHANNEL_INDEX) as CHANNEL_INDEX,
                               c.IV_RESULT_TIMESTAMP
                         from 
                               IV_TEST_EXECUTION a,
                               IV_SYSTEM_CHANNEL b,
                               IV_RESULT c,
                               IV_DATA d
                         where
                               a.IV_SYSTEM_CHANNEL_ID = b.IV_SYSTEM_CHANNEL_ID
                               and a.IV_TEST_EXECUTION_ID = c.IV_TEST_EXECUTION_ID
                               and d.IV_RESULT_ID = c.IV_RESULT_ID
                               and c.IV_RESULT_ID = @0
                      order by 
                               d.IV_DATA_ID";

            DataStore ds = new DataStore(dl, sql);
            int rows = ds.Retrieve(ivResultId);

            List<double> currents = new List<double>();
            List<double> voltages = new List<double>();
            List<double> powers = new List<double>();
            // -1 marks "no rows read"; it survives only if the result set is empty and then
            // selects the null return below.
            int channel = -1;
            DateTime timestamp = DateTime.Now;
            for (int i = 0; i < rows; i++)
            {
                double i_i = ds.GetDouble("I", i, -1);
                double v_i = ds.GetDouble("V", i, -1);
                // Channel and timestamp are overwritten on every row, so the values from the last
                // row are the ones used for the graph choice and the title.
                channel = ds.GetInt("CHANNEL_INDEX", i, -1);
                timestamp = ds.GetDateTime("IV_RESULT_TIMESTAMP", i, DateTime.Now);

                currents.Add(i_i);
                voltages.Add(v_i);
                powers.Add(i_i * v_i);
            }

            // With no rows the title falls back to the current time set above.
            Report report = new Report()
            {
                GraphTitle = "IV Curve - " + timestamp.ToString(),
                Channel = channel
            };
            // Voltages are always copied because they form the x axis; currents and powers are
            // copied only when requested, otherwise those report fields keep whatever they held.
            addList(true, voltages, ref report.Voltages);
            addList(showCurrent, currents, ref report.Currents);
            addList(showPower, powers, ref report.Powers); 
            // Only positive channels have a graph here, because key 0 of graphs is the chamber
            // status graph.
            if (channel > 0)
            {
                ZedGraphControl graphControl = graphs[channel];
                ReportGenerator.GenerateIvReport(graphControl, report);
                return graphControl;
            }
            else if (channel == -1)
            {
                // -1 means the query returned no rows.
                return null;
            }
            else
            {
                // Channel 0 or a negative value other than -1 ends here and returns null.
                new FenmelinException("No graph for channel: " + channel.ToString());
                return null;
            }

        }

        /// <summary>
        /// One series for demoStyle: a name that must be a key of its color table, and values
        /// aligned index by index with the shared x array.
        /// </summary>
        public class NamedData
        {
            public string Name;
            public double[] Data;
        }

        /// <summary>
        /// A named series already turned into ZedGraph points; demoStyle builds these and passes
        /// the name on as the axis title.
        /// </summary>
        public class NamedPointPairList
        {
            public string Name;
            public PointPairList Points;
        }

        /// <summary>
        /// Draws the chamber status graph on graphs[0] from the 1000 most recent status updates of
        /// a task execution. When the chamber has no IV system, it also fills graphs 1 to 6 with
        /// DUT temperature and average light intensity. In that case graphs must hold keys 0 to 6.
        /// The optional columns in the SQL follow the show flags. The optional series follow the
        /// chamber's capabilities.
        /// </summary>
        public static Dictionary<int, ZedGraphControl> GenerateChamberReport(BaseDb dl, Chamber chamber, Dictionary<int, ZedGraphControl> graphs, UI.SystemsTabDisplayOptions displayOptions, bool showAnalogInput, bool showUvAccumulation, bool showTemperatures, bool showLightIntensities, bool showBallastPower, int taskExecutionId)
        {
            // Order matters: entries 0 to 5 are filled from TC1 to TC6, and entries 6, 7 and 8
            // from TC_EXHAUST, TC_INTAKE and TC_ELECTRICAL_CABINET. The labels also become curve
            // names and display option keys.
            List<string> locations = new List<string>() { "DUT 1", "DUT 2", "DUT 3", "DUT 4", "DUT 5", "DUT 6", "Exhaust", "Intake", "Elec. Cab." };

            // The inner query yields one row per sensor reading; PIVOT turns each
            // CHAMBER_LOCATION_NAME into a column holding the average reading for that status
            // update, grouped by the other selected columns. IS1 below 1 and IS2 below 0 become
            // NULL. Ballast power is the average over all BALLAST_STATUS rows of the same update.
            string sql = "select top 1000 CHAMBER_STATUS_UPDATE_TIMESTAMP," + (showAnalogInput ? "ANALOG_INPUT_1, " : "") + (showUvAccumulation ? "UV_ACCUMULATION, " : "") + (showBallastPower ? "BALLAST_POWER, " : "") + @"
           TC1,
           TC2,
           TC3,
           TC4,
	       TC5,
	       TC6,
	       TC_ELECTRICAL_CABINET,
		   TC_EXHAUST,
		   TC_INTAKE,
	       case when IS1 < 1 
		        then null 
		        else IS1
            end as IS1,
            case when IS2 < 0
		         then null
		         else IS2
		    end as IS2
        from
		    (select 
			    a.CHAMBER_STATUS_UPDATE_TIMESTAMP," + (showUvAccumulation ? "a.UV_ACCUMULATION, " : "") + (showBallastPower ? "(select AVG(e.BALLAST_POWER) from BALLAST_STATUS e where e.CHAMBER_STATUS_UPDATE_ID = a.CHAMBER_STATUS_UPDATE_ID) as BALLAST_POWER," : "") + @"
                b.SENSOR_VALUE,
			    d.CHAMBER_LOCATION_NAME 
		     from
			    CHAMBER_STATUS_UPDATE a,
			    SENSOR_READING b,
			    SENSOR c,
			    CHAMBER_LOCATION d
		     where
			    b.CHAMBER_STATUS_UPDATE_ID = a.CHAMBER_STATUS_UPDATE_ID
			    and b.SENSOR_ID = c.SENSOR_ID
			    and c.CHAMBER_LOCATION_ID = d.CHAMBER_LOCATION_ID
			    and a.TASK_EXECUTION_ID = @0
			    ) as SourceTable
			    pivot(
				    avg (SENSOR_VALUE) 
				    FOR CHAMBER_LOCATION_NAME IN([TC1], [TC2], [TC3], [TC4], [TC5], [TC6],
				                                 [TC_ELECTRICAL_CABINET], [TC_EXHAUST],[TC_INTAKE], [IS1], [IS2] " + (showAnalogInput ? ",[ANALOG_INPUT_1]" : "") + @")
			    ) as pvt

                ORDER BY CHAMBER_STATUS_UPDATE_TIMESTAMP DESC";

            DataStore ds = new DataStore(dl, sql);
            int rows = ds.Retrieve(taskExecutionId);

            List<double> xValues = new List<double>();


            // Keys here are labels as well as lookup keys into DisplayOptions.ChamberViewOptions
            // in GenerateChamberStatusReport, so the two must use the same names.
            Dictionary<string, List<double>> sensorValues = new Dictionary<string, List<double>>();
            for(int i = 0; i < 9; i++)
            {
                sensorValues[locations[i]] = new List<double>();
            }
            sensorValues["LS Intensity"] = new List<double>();
            sensorValues["RS Intensity"] = new List<double>();
            // The optional series depend on chamber capabilities, while the matching SQL columns
            // depend on showUvAccumulation, showAnalogInput and showBallastPower.
            if(chamber.HasUvInformation)
            {
                sensorValues["UV_ACCUMULATION"] = new List<double>();
            }
            if(chamber.HasAnalogInputs)
            {
                sensorValues["ANALOG_INPUT"] = new List<double>();
            }
            if(chamber.HasBallastStatusDatabaseTables)
            {
                sensorValues["BALLAST_POWER"] = new List<double>();
            }

            List<double> lightIntensities = new List<double>();
            // Values come back in the order most recent -> least recent, so walk
            // the rows from the last one to the first.
            DateTime timestamp = DateTime.Now;
            // After this loop the x values run oldest to newest, and timestamp holds the newest
            // update because row 0 is read last.
            for (int i = rows-1; i > -1; i--)
            {
                timestamp = ds.GetDateTime("CHAMBER_STATUS_UPDATE_TIMESTAMP", i, DateTime.Now);
                // ZedGraph's date type; its double value is what a Date-typed x axis plots.
                XDate xDate = new XDate(timestamp);
                xValues.Add((double)xDate);

                for(int j = 1; j <= 6; j++)
                {
                    // j runs 1 to 6, so TC1 lands in "DUT 1" and TC6 in "DUT 6".
                    sensorValues[locations[j-1]].Add(ds.GetDouble(string.Format("TC{0}", j), i, -1));
                }
                sensorValues[locations[6]].Add(ds.GetDouble("TC_EXHAUST", i, -1));
                sensorValues[locations[7]].Add(ds.GetDouble("TC_INTAKE", i, -1));
                sensorValues[locations[8]].Add(ds.GetDouble("TC_ELECTRICAL_CABINET", i, -1));
                // Intensities default to 0 where temperatures default to -1, so a nulled IS
                // reading plots at zero.
                sensorValues["LS Intensity"].Add(ds.GetDouble("IS1", i, 0));
                sensorValues["RS Intensity"].Add(ds.GetDouble("IS2", i, 0));

                if(sensorValues.ContainsKey("UV_ACCUMULATION"))
                {
                    sensorValues["UV_ACCUMULATION"].Add(ds.GetDouble("UV_ACCUMULATION", i, 0));
                }
                if(sensorValues.ContainsKey("ANALOG_INPUT"))
                {
                    sensorValues["ANALOG_INPUT"].Add(ds.GetDouble("ANALOG_INPUT_1", i, 0));
                }
                if (sensorValues.ContainsKey("BALLAST_POWER"))
                {
                    sensorValues["BALLAST_POWER"].Add(ds.GetDouble("BALLAST_POWER", i, 0));
                }


                // Averages the two side intensities while ignoring a null or zero side, so a
                // single working sensor is not halved.
                double avgIs = average(ds.GetDouble("IS1", i), ds.GetDouble("IS2", i));
                lightIntensities.Add(avgIs);
            }

            // Without an IV system the per-DUT graphs would otherwise stay empty, so each one gets
            // its DUT temperature and the shared intensity average.
            if (!chamber.HasIvSystem)
            {
                for (int i = 1; i <= 6; i++)
                {
                    TrackingReport trackingReport = new TrackingReport()
                    {
                        GraphTitle = "Chamber Conditions - " + timestamp.ToString(),
                        Times = xValues.ToArray(),
                        Channel = i
                    };
                    // Only temperature and irradiance have data here; voltage, current and power
                    // slots stay hidden in demoStyle.
                    trackingReport.showCurrent = false;
                    trackingReport.showVoltage = false;
                    trackingReport.showPower = false;
                    trackingReport.showIntensities = showLightIntensities;
                    trackingReport.showTemps = showTemperatures;
                    // i - 1 maps graph i to label "DUT i"; the intensity series is the same list
                    // for all six graphs.
                    addList(showTemperatures, sensorValues[locations[i - 1]], ref trackingReport.ModuleTemperatures);
                    addList(showLightIntensities, lightIntensities, ref trackingReport.LightIntensities);
                    ReportGenerator.GenerateTrackingReport(graphs[i], trackingReport);
                }
            }

            ChamberStatusReport statusReport = new ChamberStatusReport()
            {
                GraphTitle = "Chamber Conditions - " + timestamp.ToString(),
                Times = xValues.ToArray(),
                SensorValues = sensorValues,
                DisplayOptions = displayOptions
            };
            // Drawn after the per-DUT graphs; the same dictionary is returned so callers can chain
            // on it.
            ReportGenerator.GenerateChamberStatusReport(graphs[0], statusReport);
            return graphs;
        }

        /// <summary>
        /// Mean of the readings that are neither null nor zero, or 0 if none are. Examples: 800 and
        /// 600 give 700; 800 and 0 give 800; null and null give 0.
        /// </summary>
        private static double average(double? is1, double? is2)
        {
            double sum = 0;
            sum += is1.GetValueOrDefault(0);
            sum += is2.GetValueOrDefault(0);
            int count = (is1 == null || is1 == 0 ? 0 : 1) + (is2 == null || is2 == 0 ? 0 : 1);
            return (count <= 0 ? 0 : sum / count);
        }

        /// <summary>
        /// Loads every IV point of the listed test executions in timestamp order as one merged
        /// series. It plots the selected quantities over time on the graph of the channel read from
        /// the last row. The return value is that control, or null when no rows came back or the
        /// channel is not positive.
        /// </summary>
        public static ZedGraphControl GenerateTrackingReport(Dictionary<int, ZedGraphControl> graphs, BaseDb dl, List<int?> ivTestExecutionIds, bool showVoltages, bool showCurrents, bool showPowers, bool showTemperatures, bool showLightIntensities, string graphTitle)
        {
            // The id list is written straight into the SQL text by BaseDb.ListToIn, so this query
            // takes no parameters and Retrieve is called without arguments.
            string sql = @"select d.IV_DATA_TIMESTAMP,
                               d.I, d.V,
                               coalesce(a.CHAMBER_DUT_LOCATION, b.CHANNEL_INDEX) as CHAMBER_DUT_LOCATION,
                               c.MODULE_TEMPERATURE,
                               c.CHAMBER_LIGHT_INTENSITY
                               
                                        from 
                                        IV_TEST_EXECUTION a,
                                        IV_SYSTEM_CHANNEL b,
                                        IV_RESULT c,
                                        IV_DATA d
                                        where
                                         a.IV_SYSTEM_CHANNEL_ID = b.IV_SYSTEM_CHANNEL_ID
                                         and a.IV_TEST_EXECUTION_ID = c.IV_TEST_EXECUTION_ID
                                         and d.IV_RESULT_ID = c.IV_RESULT_ID
                                         and a.IV_TEST_EXECUTION_ID in " + BaseDb.ListToIn(ivTestExecutionIds) + @"order by d.IV_DATA_TIMESTAMP";
            DataStore ds = new DataStore(dl, sql);
            // Raises the row cap because long tracking runs hold many points per execution.
            ds.SetMaxRows(200000);
            int rows = ds.Retrieve();

            int channel = -1;

            List<double> xValues = new List<double>();
            List<double> currents = new List<double>();
            List<double> voltages = new List<double>();
            List<double> powers = new List<double>();
            List<double> temps = new List<double>();
            List<double> lightIntensities = new List<double>();
            DateTime timestamp = DateTime.Now;
            for (int i = 0; i < rows; i++)
            {
                // Missing values default to -1 and power is I × V as in GenerateIvTrace; every
                // list gains one entry per row, so all stay the same length as xValues.
                timestamp = ds.GetDateTime("IV_DATA_TIMESTAMP", i, DateTime.Now);
                XDate xDate = new XDate(timestamp);
                xValues.Add((double)xDate);
                double i_i = ds.GetDouble("I", i, -1);
                double v_i = ds.GetDouble("V", i, -1);
                double temp_i = ds.GetDouble("MODULE_TEMPERATURE", i, -1);
                double light_i = ds.GetDouble("CHAMBER_LIGHT_INTENSITY", i, -1);
                currents.Add(i_i);
                voltages.Add(v_i);
                powers.Add(i_i * v_i);
                temps.Add(temp_i);
                lightIntensities.Add(light_i);
                // Overwritten per row: if the ids span several channels, only the last row's
                // channel picks the graph.
                channel = ds.GetInt("CHAMBER_DUT_LOCATION", i, -1);
            }

            TrackingReport report = new TrackingReport()
            {
                GraphTitle = graphTitle + " - " + timestamp.ToString(),
                Times = xValues.ToArray(),
                Channel = channel
            };
            report.showCurrent = showCurrents;
            report.showVoltage = showVoltages;
            report.showPower = showPowers;
            report.showIntensities = showLightIntensities;
            report.showTemps = showTemperatures;
            addList(showVoltages, voltages, ref report.Voltages);
            addList(showCurrents, currents, ref report.Currents);
            addList(showPowers, powers, ref report.Powers);
            addList(showTemperatures, temps, ref report.ModuleTemperatures);
            addList(showLightIntensities, lightIntensities, ref report.LightIntensities);

            // A positive channel missing from graphs throws KeyNotFoundException from the
            // dictionary indexer.
            if (channel > 0)
            {
                ZedGraphControl graphControl = graphs[channel];
                GenerateTrackingReport(graphControl, report);
                return graphControl;
            }
            else
            {
                // Reached for -1 (no rows) or any channel at or below zero; the method returns
                // null.
                new FenmelinException("No graph for channel: " + channel.ToString());
                return null;
            }
        }

        /// <summary>
        /// Replaces the referenced report array with a copy of values only when include is true;
        /// otherwise the field is left as it was.
        /// </summary>
        private static void addList(bool include, List<double> values, ref double[] reportList)
        {
            if (include)
            {
                reportList = values.ToArray();
            }
        }

        /// <summary>
        /// Rebuilds the chamber status graph from scratch, one curve and one axis per series whose
        /// display option is on. It walks SensorValues in dictionary order, so the draw order
        /// decides colors, symbols and which curve goes right. Each key must also exist in
        /// DisplayOptions.ChamberViewOptions.
        /// </summary>
        public static void GenerateChamberStatusReport(ZedGraphControl zedGraph, ChamberStatusReport report)
        {
            zedGraph.GraphPane.Title.Text = report.GraphTitle;
            // All axes are cleared because AddCurve creates a new axis for every curve; keeping
            // old ones would stack stale axes on each redraw.
            if (zedGraph.GraphPane.Y2AxisList != null)
            {
                zedGraph.GraphPane.Y2AxisList.Clear();
            }
            zedGraph.GraphPane.YAxisList.Clear();
            zedGraph.GraphPane.CurveList.Clear();
            int curveCounter = 0;
            foreach (string name in report.SensorValues.Keys)
            {
                if(report.DisplayOptions.ChamberViewOptions[name])
                {
                    // Caps the style index at 9, so the tenth and any later visible series all get
                    // the same color and marker.
                    curveCounter = curveCounter > 9 ? 9 : curveCounter;
                    // The counter is incremented inside the call, so curveCounter == 2 holds only
                    // for the second visible series, which goes on the right axis. Example: with
                    // "DUT 1" hidden and "DUT 2" and "DUT 3" shown, DUT 2 gets blue circles on a
                    // left axis and DUT 3 gets red diamonds on a right axis.
                    AddCurve(zedGraph, new PointPairList(report.Times, report.SensorValues[name].ToArray()), name, _graphColors[curveCounter++], curveCounter == 2, _graphSymbols[curveCounter - 1], 1);
                }
            }
            if (zedGraph.GraphPane.Y2Axis != null)
            {
                if (zedGraph.GraphPane.Y2AxisList != null)
                {
                    // The right-hand axis shows only when some curve was put on it.
                    zedGraph.GraphPane.Y2Axis.IsVisible = zedGraph.GraphPane.Y2AxisList.Count > 0;
                }
                else
                {
                    zedGraph.GraphPane.Y2Axis.IsVisible = false;
                }
                zedGraph.GraphPane.Y2Axis.MajorGrid.IsVisible = true;
                zedGraph.GraphPane.Y2Axis.Scale.Align = AlignP.Inside;
            }
            zedGraph.GraphPane.XAxis.Title.Text = "Time";
            zedGraph.GraphPane.XAxis.Type = AxisType.Date;
            // "T" is the .NET long time pattern, so ticks show time of day without the date.
            zedGraph.GraphPane.XAxis.Scale.Format = "T";
            zedGraph.GraphPane.XAxis.Scale.MinorStepAuto = true;
            zedGraph.GraphPane.XAxis.Scale.MajorStepAuto = true;
            // Keeps text at a fixed size as the control is resized.
            zedGraph.MasterPane[0].IsFontsScaled = false;
            return;
        }

        /// <summary>
        /// Adds points as a curve with its own new Y axis, left or right, titled and colored with
        /// label. The legend entry stays blank so the axis title names the curve. Null points add
        /// nothing. The curve is bound to its axis through YAxisIndex, the axis's position in the
        /// list it was added to.
        /// </summary>
        public static void AddCurve(ZedGraphControl graph, PointPairList points, string label, Color color, bool right, SymbolType symbol, int lineWdith)
        {
            float labelFont = 12;
            LineItem item = null;
            GraphPane pane = graph.GraphPane;
            if (points != null)
            {
                item = pane.AddCurve("", points, color, symbol);
                item.Line.Width = lineWdith;
                // A white fill makes markers hollow so overlapping series stay readable.
                item.Symbol.Fill = new Fill(Color.White);
                if (!right)
                {
                    YAxis axis = new YAxis();
                    axis.Title = new AxisLabel(label, "consolas", labelFont, color, false, false, false);
                    axis.Scale.FontSpec.FontColor = color;
                    // Ticks on one side only; with many axes, opposite ticks would clutter the
                    // other edge of the chart.
                    axis.MajorTic.IsOpposite = false;
                    axis.MinorTic.IsOpposite = false;
                    axis.Scale.MinAuto = true;
                    axis.Scale.MaxAuto = true;
                    pane.YAxisList.Add(axis);
                    item.YAxisIndex = pane.YAxisList.IndexOf(axis);
                }
                else
                {
                    Y2Axis axis = new Y2Axis();
                    axis.Title = new AxisLabel(label, "consolas", labelFont, color, false, false, false);
                    axis.Scale.FontSpec.FontColor = color;
                    axis.MajorTic.IsOpposite = false;
                    axis.MinorTic.IsOpposite = false;
                    axis.Scale.MinAuto = true;
                    axis.Scale.MaxAuto = true;
                    pane.Y2AxisList.Add(axis);
                    // Both flags are needed: IsY2Axis selects the right-hand list and YAxisIndex
                    // picks the axis within it.
                    item.IsY2Axis = true;
                    item.YAxisIndex = pane.Y2AxisList.IndexOf(axis);
                }
            }
        }

        /// <summary>
        /// Shorthand with diamond markers and a one-pixel line.
        /// </summary>
        public static void AddCurve(ZedGraphControl graph, PointPairList points, string label, Color color, bool right)
        {
            AddCurve(graph, points, label, color, right, SymbolType.Diamond, 1);
        }

        /// <summary>
        /// Draws named time series against x on a date axis, each with its own axis, in light gray.
        /// Null entries in data are skipped. Every other entry's name must be a key of the local
        /// color table, or the lookup throws KeyNotFoundException. Each Data array must be at least
        /// as long as x.
        /// </summary>
        public static void demoStyle(ZedGraphControl zg1, string title, double[] x, List<NamedData> data)
        {
            Dictionary<string, Color> colors = new Dictionary<string, Color>();
            colors.Add("Voltage", Color.Blue);
            colors.Add("Current", Color.Red);
            colors.Add("Power", Color.Purple);
            colors.Add("Temp", Color.Green);
            colors.Add("Irradiance", Color.Black);
            GraphPane myPane = zg1.GraphPane;

            // Clear existing curves.
            myPane.CurveList.Clear();

            // Set titles.
            if (title != "SAMPLE")
            {
                myPane.Title.Text = title;
            }
            myPane.XAxis.Title.Text = "Time";

            // X Axis stuff..
            myPane.XAxis.Type = AxisType.Date;
            myPane.XAxis.Scale.Format = "T";
            myPane.XAxis.Scale.MinorStepAuto = true;
            myPane.XAxis.Scale.MajorStepAuto = true;

            List<NamedPointPairList> pointLists = new List<NamedPointPairList>();
            // Skipping nulls lets callers keep fixed slots per quantity and leave unused ones
            // empty.
            for (int j = 0; j < data.Count; j++)
            {
                if (data[j] != null)
                {
                    NamedPointPairList nppl = new NamedPointPairList();
                    nppl.Name = data[j].Name;
                    nppl.Points = new PointPairList();
                    for (int i = 0; i < x.Length; i++)
                    {
                        nppl.Points.Add(x[i], data[j].Data[i]);
                    }
                    pointLists.Add(nppl);
                }
            }

            // Axes from earlier calls are dropped so each redraw starts with only the axes
            // AddCurve is about to create.
            myPane.Y2AxisList.Clear();
            myPane.YAxisList.Clear();
            foreach (NamedPointPairList nppl in pointLists)
            {
                // Only "Power" is placed on a right-hand axis; all other names get left axes.
                ReportGenerator.AddCurve(zg1, nppl.Points, nppl.Name, colors[nppl.Name], nppl.Name == "Power");
            }
            if (myPane.Y2Axis != null)
            {
                if (myPane.Y2AxisList != null)
                {
                    myPane.Y2Axis.IsVisible = myPane.Y2AxisList.Count > 0;
                }
                else
                {
                    myPane.Y2Axis.IsVisible = false;
                }
                myPane.Y2Axis.MajorGrid.IsVisible = true;
                myPane.Y2Axis.Scale.Align = AlignP.Inside;
            }
            myPane.XAxis.MajorGrid.IsVisible = true;
            // The primary Y axis is the first left axis added above, and it gets a fixed range of
            // -30 to 30.
            if (myPane.YAxis != null)
            {
                myPane.YAxis.MajorTic.IsOpposite = false;
                myPane.YAxis.MinorTic.IsOpposite = false;
                myPane.YAxis.MajorGrid.IsZeroLine = false;
                myPane.YAxis.Scale.Align = AlignP.Inside;
                myPane.YAxis.Scale.Min = -30;
                myPane.YAxis.Scale.Max = 30;
            }
            myPane.Chart.Fill = new Fill(Color.LightGray);
            // Any exception from rescaling or repainting is ignored, so a failed draw leaves the
            // control as it was without stopping the caller.
            try
            {
                zg1.AxisChange();
                zg1.Invalidate();
            }
            catch
            {
                //NOP
            }
        }

        /// <summary>
        /// Draws one IV sweep: current (red) on the left axis and power (blue) on the right axis,
        /// both against voltage. The current axis is fixed at -30 to 30. A null y or y2 produces an
        /// empty curve, but both curves and their legend entries are still added.
        /// </summary>
        private static void demoStyleIvCurve(ZedGraphControl zg1, string title, double[] x, double[] y, double[] y2)
        {
            GraphPane pane = zg1.GraphPane;

            // Clear existing curves.
            pane.CurveList.Clear();

            // Set titles.
            if (title != "SAMPLE")
            {
                pane.Title.Text = title;
            }
            pane.YAxis.Title.Text = "Current";
            pane.Y2Axis.Title.Text = "Power";
            pane.XAxis.Title.Text = "Voltage";

            // X Axis stuff..
            pane.XAxis.Scale.MinorStepAuto = true;
            pane.XAxis.Scale.MajorStepAuto = true;

            // Create Lists
            PointPairList ivPoints = new PointPairList();
            PointPairList powerPoints = new PointPairList();
            // y and y2, when set, must each be at least as long as x.
            for (int i = 0; i < x.Length; i++)
            {
                if (y != null) ivPoints.Add(x[i], y[i]);
                if (y2 != null) powerPoints.Add(x[i], y2[i]);
            }

            // Add to axes
            LineItem ivLine = pane.AddCurve("Current", ivPoints, Color.Red, SymbolType.Diamond); ;
            ivLine.Symbol.Fill = new Fill(Color.White);
            ivLine.IsY2Axis = false;

            LineItem powerLine = pane.AddCurve("Power", powerPoints, Color.Blue, SymbolType.Circle);
            powerLine.Symbol.Fill = new Fill(Color.White);
            powerLine.IsY2Axis = true;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.Scale.FontSpec.FontColor = Color.Red;
            pane.YAxis.Title.FontSpec.FontColor = Color.Red;
            pane.YAxis.MajorTic.IsOpposite = false;
            pane.YAxis.MinorTic.IsOpposite = false;
            pane.YAxis.MajorGrid.IsZeroLine = false;
            pane.YAxis.Scale.Align = AlignP.Inside;
            pane.YAxis.Scale.Min = -30;
            pane.YAxis.Scale.Max = 30;
            pane.Y2Axis.IsVisible = true;
            pane.Y2Axis.Scale.FontSpec.FontColor = Color.Blue;
            pane.Y2Axis.Title.FontSpec.FontColor = Color.Blue;
            pane.Y2Axis.MajorTic.IsOpposite = false;
            pane.Y2Axis.MinorTic.IsOpposite = false;
            pane.Y2Axis.MajorGrid.IsVisible = true;
            pane.Y2Axis.Scale.Align = AlignP.Inside;
            pane.Chart.Fill = new Fill(Color.LightGray);

            zg1.AxisChange();
            zg1.Invalidate();
        }

        /// <summary>
        /// Adds a left axis with a fixed min and max and the given title color. It colors the
        /// default right axis blue and appends a right axis titled "test". Curves are not bound to
        /// the new axis here.
        /// </summary>
        private static void AddAxis(ZedGraphControl graph, string label, Color color, double min, double max)
        {
            YAxis axis;
            axis = new YAxis(label);
            axis.MinorTic.IsCrossInside = true;
            axis.Title.FontSpec.FontColor = color;
            axis.IsVisible = true;
            axis.MajorTic.IsInside = false;
            axis.MinorTic.IsInside = false;
            axis.MajorTic.IsOpposite = false;
            axis.MinorTic.IsOpposite = false;
            axis.MajorGrid.IsVisible = false;
            axis.Scale.Align = AlignP.Inside;
            axis.Scale.Min = min;
            axis.Scale.Max = max;
            graph.GraphPane.YAxisList.Add(axis);
            graph.GraphPane.Y2Axis.Scale.FontSpec.FontColor = Color.Blue;
            graph.GraphPane.Y2Axis.Title.FontSpec.FontColor = Color.Blue;
            graph.GraphPane.Y2AxisList.Add("test");
        }

        /// <summary>
        /// Voltages are the x values; currents and powers are passed straight to demoStyleIvCurve,
        /// which skips whichever is null.
        /// </summary>
        public static void GenerateIvReport(ZedGraphControl graph, Report report)
        {
            demoStyleIvCurve(graph, report.GraphTitle, report.Voltages, report.Currents, report.Powers);
        }

        /// <summary>
        /// Turns a tracking report into demoStyle input with five fixed slots: Voltage, Current,
        /// Power, Temp, Irradiance. A hidden quantity keeps its slot as null. The names must match
        /// demoStyle's color keys, and "Power" is what puts a series on the right axis.
        /// </summary>
        public static void GenerateTrackingReport(ZedGraphControl graph, TrackingReport report)
        {
            List<NamedData> namedData = new List<NamedData>();
            if (report.showVoltage)
            {
                NamedData nd1 = new NamedData()
                {
                    Data = report.Voltages,
                    Name = "Voltage"
                };
                namedData.Add(nd1);
            }
            else
            {
                namedData.Add(null);
            }
            if (report.showCurrent)
            {
                NamedData nd2 = new NamedData()
                {
                    Data = report.Currents,
                    Name = "Current"
                };
                namedData.Add(nd2);
            }
            else
            {
                namedData.Add(null);
            }
            if (report.showPower)
            {
                NamedData nd3 = new NamedData()
                {
                    Data = report.Powers,
                    Name = "Power"
                };
                namedData.Add(nd3);
            }
            else
            {
                namedData.Add(null);
            }
            if (report.showTemps)
            {
                NamedData nd4 = new NamedData()
                {
                    Data = report.ModuleTemperatures,
                    Name = "Temp"
                };
                namedData.Add(nd4);
            }
            else
            {
                namedData.Add(null);
            }
            if (report.showIntensities)
            {
                NamedData nd5 = new NamedData()
                {
                    Data = report.LightIntensities,
                    Name = "Irradiance"
                };
                namedData.Add(nd5);
            }
            else
            {
                namedData.Add(null);
            }
            demoStyle(graph, report.GraphTitle, report.Times, namedData);
        }

        /// <summary>
        /// Sets up a date x axis and orange-red right-axis styling, then recomputes scales.
        /// demoStyle later overrides the x format with "T".
        /// </summary>
        public static void SetupTrackingGraph(ZedGraphControl control)
        {

            GraphPane pane = control.GraphPane;

            // X Axis stuff..
            pane.XAxis.Type = AxisType.Date;
            // Custom format with "hh", a 12-hour clock without an AM/PM marker.
            pane.XAxis.Scale.Format = "hh:mm:ss";
            pane.XAxis.Scale.MinorStepAuto = true;
            pane.XAxis.Scale.MajorStepAuto = true;

            pane.Y2Axis.Scale.FontSpec.FontColor = Color.OrangeRed;
            pane.Y2Axis.Title.FontSpec.FontColor = Color.OrangeRed;

            control.AxisChange();
        }

        /// <summary>
        /// Copies the column at index into parameters under parameterName only when it is not DB
        /// null; otherwise any existing entry stays as it was.
        /// </summary>
        private static void SetParameter(SqlDataReader reader, string parameterName, int index, Dictionary<string, double> parameters)
        {
            if (!reader.IsDBNull(index))
            {
                parameters[parameterName] = reader.GetDouble(index);
            }
        }

        /// <summary>
        /// Signature matching updateGrid, so it can be posted to the grid's UI thread.
        /// </summary>
        public delegate void updateGridDelegate(DataGridView grid, Dictionary<string, double> parameters);
        /// <summary>
        /// Loads the fitted values of one IV analysis into a name-to-value map and shows them in
        /// grid. A missing fit value becomes -1. If two rows share a parameter name, the later row
        /// overwrites the earlier one.
        /// </summary>
        public static void GenerateAnalysisParameterReport(BaseDb dl, DataGridView grid, int analysisId)
        {

            Dictionary<string, double> parameters = new Dictionary<string, double>();
            
            string sql = @"select c.PARAMETER_NAME, b.IV_ANALYSIS_PARAMETER_FIT_VALUE from IV_ANALYSIS a, IV_ANALYSIS_PARAMETER b, SETUP_PARAMETER c
                         where a.IV_ANALYSIS_ID = b.IV_ANALYSIS_ID and b.PARAMETER_ID = c.PARAMETER_ID
                         and a.IV_ANALYSIS_ID = @0";
            DataStore ds = new DataStore(dl, sql);
            int retrieved = ds.Retrieve(analysisId);
            for (int i = 0; i < retrieved; i ++)
            {
                parameters[ds.GetString("PARAMETER_NAME", i)] = ds.GetDouble("IV_ANALYSIS_PARAMETER_FIT_VALUE", i, -1);
            }
            updateGrid(grid, parameters);
        }

        /// <summary>
        /// Replaces the grid's columns and rows with one row per parameter, in dictionary order.
        /// Called off the UI thread, it posts itself with BeginInvoke and returns at once. The grid
        /// is then filled later, on the thread that owns it.
        /// </summary>
        public static void updateGrid(DataGridView grid, Dictionary<string, double> parameters)
        {
            
            if (grid.InvokeRequired)
            {

                grid.BeginInvoke(new updateGridDelegate(updateGrid), new object[] { grid, parameters });
                return;
            }

            // Rows are cleared before columns, and both are rebuilt on every call, so repeated
            // calls never pile up columns.
            grid.Rows.Clear();
            grid.Columns.Clear();
            grid.Columns.Add("ParameterName", "Parameter");
            grid.Columns.Add("ParameterValue", "Value");

            foreach (KeyValuePair<string, double> kvp in parameters)
            {
                grid.Rows.Add(new object[] { kvp.Key, kvp.Value });
            }
        }
    }
}
