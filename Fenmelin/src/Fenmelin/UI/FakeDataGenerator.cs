using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;

namespace Fenmelin.UI
{
    public partial class FakeDataGenerator : Form
    {
        /// <summary>
        /// Entry point that shows the form modally; it returns only after the dialog closes.
        /// </summary>
        public static void Main()
        {
            FakeDataGenerator f = new FakeDataGenerator();
            f.ShowDialog();
        }

        /// <summary>
        /// One control per channel, indexed 0 to 2 for channels 1 to 3; the click handler reaches
        /// each graph through these.
        /// </summary>
        private IvChannelControl[] controls = new IvChannelControl[3];

        public FakeDataGenerator()
        {
            InitializeComponent();

            for (int i = 0; i < 3; i++)
            {
                // Channel numbers are 1-based, so index 0 becomes channel 1.
                IvChannelControl tempControl = new IvChannelControl(i + 1, null, false, true, false, null);
                controls[i] = tempControl;
            }

            // Extra gap between neighbouring controls; at zero each control begins exactly at the
            // previous one's right edge.
            int incWidth = 0;

            // With the designer layout the voltage box spans x 12 to 191, so the first control's
            // Left becomes 201.
            int mostRight = this.groupBoxVoltage.Right;
            mostRight += 10;

            // Aligning with the topmost input box puts the row level with the top of the input
            // column.
            int mostTop = this.groupBoxPoints.Top;

            for (int i = 0; i < 3; i++)
            {
                controls[i].Left = mostRight;

                controls[i].Top = mostTop;
                this.Controls.Add(controls[i]);

                mostRight = (controls[i].Right) + incWidth;
            }

            // Seeded from the clock so each run gives a different series.
            TestSimpleRNG.SimpleRNG.SetSeedFromSystemTime();
        }

        /// <summary>
        /// A FormatException, an overflow or a negative point count (which fails when the arrays
        /// are created) lands in the catch and is shown as text.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                int numOfPoints = Int32.Parse(numPoints.Text);
                // The four-argument TimeSpan is days, hours, minutes, seconds, so the box gives
                // whole seconds between consecutive timestamps.
                TimeSpan seconds = new TimeSpan(0, 0, 0, Int32.Parse(secondsBetween.Text));

                // The three voltage boxes are coefficients of a quadratic in the point index,
                // a*j*j + b*j + c, used as the mean of each sample; the current boxes work the
                // same way.
                double vRootA = double.Parse(vA.Text);
                double vRootB = double.Parse(vB.Text);
                double vRootC = double.Parse(vC.Text);

                double aRootA = double.Parse(IA.Text);
                double aRootB = double.Parse(IB.Text);
                double aRootC = double.Parse(IC.Text);

                double vStd = double.Parse(stdV.Text);
                double aStd = double.Parse(stdI.Text);

                // These arrays are shared by all three channels and overwritten on each pass; with
                // zero points they are empty and nothing is charted, though each graph is still
                // reset.
                DateTime[] dates = new DateTime[numOfPoints];

                double[] voltage = new double[numOfPoints];
                double[] current = new double[numOfPoints];
                double[] power = new double[numOfPoints];

                for (int i = 0; i < 3; i++)
                {
                    // All three temperatures are set on every pass of the channel loop, not only
                    // for channel i.
                    controls[0].SetTemperature(double.Parse(temp1.Text), "TC1");
                    controls[1].SetTemperature(double.Parse(temp2.Text), "TC2");
                    controls[2].SetTemperature(double.Parse(temp3.Text), "TC3");

                    // Starts channel i from a fresh pane with empty curves, so repeated clicks
                    // replace the old series rather than append to it.
                    SetupContinuousDataGraph(controls[i].Graph);

                    for (int j = 0; j < numOfPoints; j++)
                    {
                        // Example: with a=0, b=0.1, c=12 the mean at j=5 is 0*25 + 0.5 + 12 =
                        // 12.5, and vStd sets the spread around it.
                        double v = TestSimpleRNG.SimpleRNG.GetNormal((vRootA * j * j) + (vRootB * j) + vRootC, vStd);
                        double a = TestSimpleRNG.SimpleRNG.GetNormal((aRootA * j * j) + (aRootB * j) + aRootC, aStd);
                        voltage[j] = v;
                        current[j] = a;
                        // Power is the product of the two noisy samples, so its noise follows
                        // theirs.
                        power[j] = v * a;

                        if (j > 0)
                        {
                            // Example: with 10 seconds and 20 points the last timestamp is 190
                            // seconds after the first.
                            dates[j] = dates[j - 1] + seconds;
                        }
                        else
                        {
                            // The series starts at the current time, and ScrollXAxis shows one
                            // minute either side of now, widened to reach the newest point.
                            dates[0] = DateTime.Now;
                        }

                        ChartContinousData(controls[i].Graph, new ZedGraph.XDate(dates[j]), voltage[j], power[j], current[j]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Turns a channel's graph into a linear voltage-versus-current plot with zero lines and
        /// fixed number formats, keeping the power axis hidden; unlike the continuous setup it adds
        /// no curves.
        /// </summary>
        public void SetupIvGraph(IvChannelControl control)
        {
            ZedGraphControl dataGraph = control.Graph;


            // Swapping in a new pane drops any earlier date axis and extra Y axes before the
            // linear settings are applied.
            ResetGraph(dataGraph);


            GraphPane dataGraphPane = dataGraph.GraphPane;

            if (dataGraphPane.CurveList != null)
            {
                dataGraphPane.CurveList.Clear();
            }

            dataGraphPane.Y2Axis.IsVisible = false;

            dataGraphPane.XAxis.Type = AxisType.Linear;
            dataGraphPane.YAxis.MajorTic.IsOpposite = true;
            dataGraphPane.YAxis.MinorTic.IsOpposite = true;
            dataGraphPane.YAxis.MajorTic.IsInside = true;
            dataGraphPane.YAxis.MinorTic.IsInside = true;
            dataGraphPane.YAxis.Scale.FormatAuto = true;

            dataGraphPane.XAxis.MajorGrid.IsVisible = true;
            dataGraphPane.YAxis.MajorGrid.IsVisible = true;

            dataGraphPane.YAxis.MajorGrid.IsZeroLine = true;
            dataGraphPane.XAxis.MajorGrid.IsZeroLine = true;
            dataGraphPane.YAxis.Scale.Format = "0.000";
            dataGraphPane.XAxis.Scale.Format = "0.0";

            dataGraphPane.Title.Text = string.Format("MPPT");

            dataGraphPane.XAxis.Title.Text = "V (V)";
            dataGraphPane.YAxis.Title.Text = "I (A)";

            dataGraphPane.Y2Axis.Title.Text = "Power (W)";

            dataGraphPane.Title.IsVisible = true;
            dataGraphPane.Y2Axis.IsVisible = false;
            dataGraphPane.Border.IsVisible = true;


            RefreshGraph(dataGraph);
        }

        /// <summary>
        /// Refreshes the graph contained in the specified ZedGraphControl.
        /// </summary>
        /// <param name="graph"></param>
        public void RefreshGraph(ZedGraphControl graph)
        {
            graph.AxisChange();
            graph.Invalidate();
            // AxisChange recomputes scale ranges first so the repaint uses them; Refresh then
            // redraws the whole form synchronously, once per charted point.
            this.Refresh();
        }

        /// <summary>
        /// Clears all curve and graph pane properties of a given ZedGraphControl
        /// </summary>
        /// <param name="graph">ZedGraphControl that needs cleared</param>
        public static void ResetGraph(ZedGraphControl graph)
        {
            // A new pane has default axes and no curves, which is why SetupContinuousDataGraph
            // finds exactly one Y axis and adds the current axis once.
            GraphPane dataGraphPane = new GraphPane();
            graph.GraphPane = dataGraphPane;

            // The new pane has no size until it is fitted to the control's client area.
            dataGraphPane.ReSize(graph.CreateGraphics(), graph.ClientRectangle);
        }

        /// <summary>
        /// Appends one sample to each of the first three curves, building the graph first if it has
        /// none: curve 0 gets yValue, 1 gets y1Value and 2 gets y2Value. The pane must hold at
        /// least three curves or the index lookup throws.
        /// </summary>
        private void ChartContinousData(ZedGraphControl graph, double xValue, double yValue, double y1Value, double y2Value)
        {
            // ------------------------------------------
            // If no curves are currently graphed, then call SetupContinuousData()
            // to set up a graph before charting data.
            // ------------------------------------------
            if (graph.GraphPane.CurveList.Count <= 0)
            {
                SetupContinuousDataGraph(graph);
            }

            // ------------------------------------------
            // Loop through each of the three curves
            // and add a new point to them.
            // ------------------------------------------
            for (int i = 0; i < 3; i++)
            {
                ZedGraph.LineItem curve = graph.GraphPane.CurveList[i] as ZedGraph.LineItem;
                // A curve of another type is skipped and its value dropped.
                if (curve == null) { continue; }

                IPointListEdit line = curve.Points as IPointListEdit;
                // A point list that cannot be edited ends the call for all remaining curves and
                // skips the scroll and redraw.
                if (line == null) { return; }

                double tempY = yValue;
                switch (i)
                {
                    case 0: tempY = yValue;
                        break;
                    case 1: tempY = y1Value;
                        break;
                    case 2: tempY = y2Value;
                        break;
                    default:
                        break;
                }
                line.Add(xValue, tempY);
            }

            ScrollXAxis(graph);
            RefreshGraph(graph);
        }

        /// <summary>
        /// Rebuilds a graph for time series: a date X axis, voltage on the left Y axis, power on
        /// the right Y2 axis and current on an added second Y axis, each coloured like its curve.
        /// </summary>
        public void SetupContinuousDataGraph(ZedGraphControl graph)
        {
            ResetGraph(graph);

            GraphPane dataGraphPane = graph.GraphPane;

            dataGraphPane.CurveList.Clear();

            // --------------------------------------------
            // Turn on the right hand y-axis.
            // --------------------------------------------
            dataGraphPane.Y2Axis.IsVisible = true;

            // --------------------------------------------
            // Turn of ticks on left y axis pointing in and up.
            // --------------------------------------------
            dataGraphPane.YAxis.MajorTic.IsOpposite = true;
            dataGraphPane.YAxis.MinorTic.IsOpposite = true;
            dataGraphPane.YAxis.MajorTic.IsInside = true;
            dataGraphPane.YAxis.MinorTic.IsInside = true;
            dataGraphPane.YAxis.Scale.FormatAuto = true;


            // --------------------------------------------
            // Set up the x axis.
            // --------------------------------------------
            dataGraphPane.XAxis.Type = AxisType.Date;
            dataGraphPane.XAxis.Scale.MinorStepAuto = true;
            dataGraphPane.XAxis.Scale.MajorStepAuto = true;
            dataGraphPane.XAxis.Title.Text = "Time";
            dataGraphPane.YAxis.Title.Text = "V, Volts";

            dataGraphPane.YAxis.Scale.FontSpec.FontColor = Color.Blue;
            dataGraphPane.YAxis.Title.FontSpec.FontColor = Color.Blue;
            // In .NET date formats "hh" is the 12-hour clock, so afternoon times look the same as
            // morning ones.
            dataGraphPane.XAxis.Scale.Format = "hh:mm:ss";

            // --------------------------------------------
            // Set up the right hand y-axis.
            // --------------------------------------------
            dataGraphPane.Y2Axis.Title.Text = "Power, W";
            dataGraphPane.Y2Axis.Scale.FontSpec.FontColor = Color.OrangeRed;
            dataGraphPane.Y2Axis.Title.FontSpec.FontColor = Color.OrangeRed;
            dataGraphPane.Y2Axis.MajorTic.IsOpposite = false;
            dataGraphPane.Y2Axis.MinorTic.IsOpposite = false;
            dataGraphPane.Y2Axis.Scale.Align = AlignP.Inside;


            // --------------------------------------------
            // Set up the left hand current Y axis.
            // --------------------------------------------
            if (dataGraphPane.YAxisList.Count == 1)
            {
                // The reset pane starts with one Y axis, so this branch runs and the new axis
                // becomes index 1 in YAxisList, which curveI refers to below.
                YAxis currentAxis = new YAxis("I, Amps");
                dataGraphPane.YAxisList.Add(currentAxis);
                currentAxis.Scale.FontSpec.FontColor = Color.Green;
                currentAxis.Title.FontSpec.FontColor = Color.Green;
                currentAxis.Color = Color.Green;
                currentAxis.MajorTic.IsInside = false;
                currentAxis.MinorTic.IsInside = false;
                currentAxis.MajorTic.IsOpposite = false;
                currentAxis.MinorTic.IsOpposite = false;
                currentAxis.Scale.Align = AlignP.Inside;
            }

            // --------------------------------------------
            // Create curves of each.
            // Need to make three Rolling Point Lists.
            // --------------------------------------------
            RollingPointPairList listV = new RollingPointPairList(500);
            // Each rolling list keeps only the newest 500 points and drops the oldest once full,
            // so longer runs show only their tail.
            RollingPointPairList listP = new RollingPointPairList(500);
            RollingPointPairList listI = new RollingPointPairList(500);

            ZedGraph.LineItem curveV = dataGraphPane.AddCurve("V", listV, Color.Blue, SymbolType.Diamond);
            ZedGraph.LineItem curveP = dataGraphPane.AddCurve("P", listP, Color.OrangeRed, SymbolType.Circle);
            ZedGraph.LineItem curveI = dataGraphPane.AddCurve("I", listI, Color.Green, SymbolType.Square);
            // Index 1 is the current axis added above; power goes on Y2, and voltage stays on the
            // default Y axis.
            curveI.YAxisIndex = 1;
            curveP.IsY2Axis = true;

            ScrollXAxis(graph);
            RefreshGraph(graph);
        }

        /// <summary>
        /// Takes a given graph and sets the x axis to span one minute either side of now,
        /// widened to reach the newest point.
        /// </summary>
        /// <param name="graph">The graph that's axis needs pushed.</param>
        private static void ScrollXAxis(ZedGraphControl graph)
        {
            // XDate turns the calendar value into a day count as a double, which is what the scale
            // stores; Min is one minute before now and Max one minute after.
            graph.GraphPane.XAxis.Scale.Min = (new XDate(DateTime.Now.Year,
                                                           DateTime.Now.Month,
                                                           DateTime.Now.Day,
                                                           DateTime.Now.Hour,
                                                           DateTime.Now.Minute - 1,
                                                           DateTime.Now.Second,
                                                           DateTime.Now.Millisecond));

            graph.GraphPane.XAxis.Scale.Max = (new XDate(DateTime.Now.Year,
                                              DateTime.Now.Month,
                                              DateTime.Now.Day,
                                              DateTime.Now.Hour,
                                              DateTime.Now.Minute + 1,
                                              DateTime.Now.Second,
                                              DateTime.Now.Millisecond));

            // Only the voltage curve's newest point is checked. Example: with points 10 seconds
            // apart, the 20th point lies about 190 seconds after the first, past the default
            // window, so Max is pushed out to reach it; Min is never moved.
            if (graph.GraphPane.CurveList.Count > 0 && graph.GraphPane.CurveList[0].Points.Count > 0)
            {
                IPointList points = graph.GraphPane.CurveList[0].Points;
                graph.GraphPane.XAxis.Scale.Max = Math.Max(graph.GraphPane.XAxis.Scale.Max, points[points.Count - 1].X);
            }
        }
    }
}
