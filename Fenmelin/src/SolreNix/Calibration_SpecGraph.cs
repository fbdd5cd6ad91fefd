/*
 * Runs a pass/fail calibration check on paired readings and shows the result in a form with two
 * ZedGraph charts. The constructor stores the settings and both reading lists and checks that
 * every required setting is present. It then builds the controls and writes the settings to a log
 * file that is appended to. Test fits a least-squares line to the readings whose Y lies between
 * the range limits, compares each in-range residual with a spec limit derived from the scale range
 * and the reading, and checks that the readings reach both limits. It plots the raw data and fit
 * results on the left chart and residuals against spec limits on the right. Each log line goes
 * through logResult, which reopens the file for every line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using ZedGraph;

namespace SolreNix
{
    /// <summary>
    /// TestCase fills the result fields and CreateChart reads them. For each chart type, TestCase
    /// must run before CreateChart, which Test does.
    /// </summary>
    public class Calibration_SpecGraph : Form
    {
        /// <summary>
        /// Independent axis of the fit. The constructor sets it to the voltage list, and the
        /// parameterless Test swaps it with Yvalues for a voltage channel.
        /// </summary>
        List<double> Xvalues = new List<double>();
        /// <summary>
        /// Measured quantity that the range and spec limits apply to. It needs at least as many
        /// entries as Xvalues, because TestCase indexes it by each X position.
        /// </summary>
        List<double> Yvalues = new List<double>();
        /// <summary>
        /// After construction this is the caller's own dictionary object, so the SLOPE and
        /// INTERCEPT written by the fit are visible to the caller.
        /// </summary>
        Dictionary<string, string> Settings = new Dictionary<string, string>();
        /// <summary>
        /// Spec limit per X value, recorded for every point whether or not it is in range; the
        /// right chart plots it.
        /// </summary>
        Dictionary<double, double> SpecLimits = new Dictionary<double, double>();
        Dictionary<double, double> LinearFit = new Dictionary<double, double>();
        /// <summary>
        /// Absolute residual per X value, recorded only for points whose Y lies within the range
        /// limits.
        /// </summary>
        Dictionary<double, double> ResidualScaled = new Dictionary<double, double>();
        /// <summary>
        /// Absolute correlation coefficient from the most recent fit.
        /// </summary>
        double currentRvalue = 0;
        string logFileName;
        /// <summary>
        /// Pass flags from the last TestCase, all reset to false when it starts.
        /// </summary>
        bool residualTestPassed = true;
        /// <summary>
        /// AND of the residual flag and both range-limit flags from the last TestCase. Test colours
        /// the status label from it.
        /// </summary>
        public bool currentTestPassed;
        bool linearLowTestPassed = false;
        bool linearHighTestPassed = false;
        /// <summary>
        /// Captured when the form object is created and written at the head of the log.
        /// </summary>
        DateTime testDate = DateTime.Now;

        private System.ComponentModel.IContainer components;
        private ZedGraph.ZedGraphControl zedGraphControl1;
        private ZedGraph.ZedGraphControl zedGraphControl2;
        private System.Windows.Forms.Label testStatus;
        private System.Windows.Forms.Label testDetailsLabel;

        /// <summary>
        /// Each _V member draws the same chart as its plain member, but with current on X and
        /// voltage on Y.
        /// </summary>
        public enum CHARTTYPE
        {
            LINEARFIT = 0,
            LINEARFIT_V = 1,
            SPEC = 2,
            SPEC_V = 3,
        }

        public Calibration_SpecGraph(Dictionary<string, string> testSettings, List<double> I, List<double> V, string fileName)
        {
            Settings = testSettings;
            this.Xvalues = V;
            this.Yvalues = I;
            logFileName = fileName;
            List<string> missingReqFields = verifyInputs(testSettings);
            if (missingReqFields.Count > 0)
            {
                // Example: if FILE and ID are both missing, the message ends "FILE, ID, ",
                // following the order of requiredFields.
                string errorMessage = "The input file is missing the following fields: ";
                foreach (string s in missingReqFields)
                    errorMessage += s + ", ";
                MessageBox.Show(errorMessage, "Missing Input Field", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // InitializeComponent must run before logTestSetup, because logTestSetup writes to
            // testDetailsLabel.
            InitializeComponent();
            logTestSetup();
        }

        /// <summary>
        /// Verifies that all needed parameters are present within the input file
        /// </summary>
        /// <param name="testSettings"></param>
        public List<string> verifyInputs(Dictionary<string, string> testSettings)
        {
            // Extra keys in the settings are ignored. An empty returned list means all seventeen
            // listed fields are present.
            List<string> requiredFields = new List<string>();
            List<string> missingfields = new List<string>();
            requiredFields.Add("SCALERANGE");
            requiredFields.Add("SPECPCTREADING");
            requiredFields.Add("SPECPCTRANGE");
            requiredFields.Add("RANGE_UPPER_LIMIT");
            requiredFields.Add("RANGE_LOWER_LIMIT");
            requiredFields.Add("FILE");
            requiredFields.Add("ID");
            requiredFields.Add("RESISTOR");
            requiredFields.Add("SWITCH_LOAD");
            requiredFields.Add("SWITCH_RANGE");
            requiredFields.Add("RAMP_ICHANNEL");
            requiredFields.Add("RAMP_VCHANNEL");
            requiredFields.Add("VOUT_MIN");
            requiredFields.Add("VOUT_MAX");
            requiredFields.Add("VOUT_NUMPTS");
            requiredFields.Add("AVGTIME");
            requiredFields.Add("TESTCHANNEL");

            foreach (string s in requiredFields)
            {
                if (!testSettings.Keys.Contains(s))
                    missingfields.Add(s);
            }

            return missingfields;
        }

        /// <summary>
        /// Log the test details to the log file
        /// </summary>
        private void logTestSetup()
        {
            // Construct the test details message for display.
            string details = string.Format(@"Test Date : {0} {1}     
Test File: {2}  
Test ID: {3}
SolreNix Test/Cal Fixture :  Resister {4} Meter Range {6}  {5}
IV Setup :  Channels {7} {8}  Ramp {9}V to {10}V  {11}  {12}
",
                                                  testDate.ToLongDateString(), testDate.ToLongTimeString(), Settings["FILE"],
                                                  Settings["ID"], Settings["RESISTOR"], Settings["SWITCH_LOAD"],
                                                  Settings["SWITCH_RANGE"], Settings["RAMP_ICHANNEL"], Settings["RAMP_VCHANNEL"],
                                                  Settings["VOUT_MIN"], Settings["VOUT_MAX"], Settings["VOUT_NUMPTS"], Settings["AVGTIME"]);

            // Log all common information to the test log
            logResult("Test Date : " + testDate.ToLongDateString() + " " + testDate.ToLongTimeString());

            details = "";
            // Each setting is written to the log and also collected as one "key : value" line for
            // the label, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> kvp in Settings)
            {
                logResult(kvp.Key + " : " + kvp.Value);
                details += kvp.Key + " : " + kvp.Value + "\n";
            }

            
            // Update the user interface components.
            testDetailsLabel.Text = details;
        }

        /// <summary>
        /// Driver for test cases to run
        /// </summary>
        /// <param name="testcases"></param>
        public void Test(params CHARTTYPE[] testcases)
        {
            // For each chart type asked for
            for (int i = 0; i < testcases.Length; i++)
            {
                // Perform the test and generate a corresponding chart.
                TestCase(testcases[i]);
                // CreateChart adds curves and text objects to the existing pane, so each pass
                // through this loop draws on top of what earlier passes drew.
                CreateChart(zedGraphControl1, testcases[i]);
                // The right chart is always a residual chart. A TESTCHANNEL starting with "I"
                // gives current axis titles; any other value gives voltage titles.
                CreateChart(zedGraphControl2, Settings["TESTCHANNEL"].StartsWith("I") ? CHARTTYPE.SPEC : CHARTTYPE.SPEC_V);
            }

            // Show the overall test result.
            if (currentTestPassed)
            {
                // Only the last test case decides the status label, because each TestCase
                // overwrites currentTestPassed.
                testStatus.BackColor = Color.LimeGreen;
                testStatus.Text = "PASS";
            }
            else
            {
                testStatus.BackColor = Color.Red;
                testStatus.Text = "FAIL";
            }
        }

        /// <summary>
        /// Chooses the chart type from TESTCHANNEL, arranges the axes to match, and runs one test.
        /// </summary>
        public void Test()
        {
            // Default chart to display is the current graph
            CHARTTYPE testType = CHARTTYPE.LINEARFIT;
            try
            {
                // Example: a TESTCHANNEL of "I1" gives LINEARFIT, while "V1" gives LINEARFIT_V.
                testType = Settings["TESTCHANNEL"].StartsWith("I") ? CHARTTYPE.LINEARFIT : CHARTTYPE.LINEARFIT_V;

                // If test type is Voltage invert the axes when calling graphin
                if (testType == CHARTTYPE.LINEARFIT_V)
                {
                    // The swap puts current on X and voltage on Y, so voltage becomes the measured
                    // quantity. It acts on the fields themselves, so a second call on the same
                    // form swaps them back.
                    List<double> temp = Xvalues;
                    Xvalues = Yvalues;
                    Yvalues = temp;
                }
            }
            catch(Exception ex)
            {
                // If TESTCHANNEL is absent the lookup throws, no swap happens, and the test runs
                // as LINEARFIT.
                new Fenmelin.FenmelinException(ex);
                // If we dont have the additional .ini parameter notify that info to use the older version of this function
                MessageBox.Show("Unknown test type, please verify settings file contains TESTCHANNEL");
            
            }
            // Run the current test with however many Title/Axis flips needed for test types
            Test(testType);
        }

        /// <summary>
        /// Test case handler
        /// </summary>
        /// <param name="type"></param>
        private void TestCase(CHARTTYPE type)
        {
            int i = 0;
            double lowerSpecLimit, measuredCurrentRes, slope, intercept;
            double scalerange = Convert.ToDouble(Settings["SCALERANGE"]);
            // Percentage settings become fractions; for example, 0.1 becomes 0.001.
            double specpctRange = Convert.ToDouble(Settings["SPECPCTRANGE"]) * 0.01;
            double specpctReading = Convert.ToDouble(Settings["SPECPCTREADING"]) * 0.01;
            double rangeUL = Convert.ToDouble(Settings["RANGE_UPPER_LIMIT"]);
            double rangeLL = Convert.ToDouble(Settings["RANGE_LOWER_LIMIT"]);
            // residualTestPassed starts false and turns true only on the first point, so an empty
            // Xvalues fails the residual check.
            residualTestPassed = false;
            linearLowTestPassed = false;
            linearHighTestPassed = false;
            // The dictionaries are emptied so a repeated test does not keep points from an earlier
            // run.
            LinearFit.Clear();
            ResidualScaled.Clear();
            SpecLimits.Clear();

            // Obtain the best fit line parameters between the range limits
            getSlopeAndIntercept(Xvalues, Yvalues, rangeLL, rangeUL, out slope, out intercept, out currentRvalue);

            logResult("Residual & Range Limit Test");
            logResult(string.Format("Slope : {0} \t Intercept {1}",
                                     slope, intercept));

            // Report back to the log
            if (type == CHARTTYPE.LINEARFIT)
                logResult("Voltage (V)\tCurrent (A)\t Linear Current (A)\t Residual Current (A) \t Spec Current (A) \t Residual Test");
            else if (type == CHARTTYPE.LINEARFIT_V)
                logResult("Current (A)\tVoltage (V)\t Linear Voltage (V)\t Residual Voltage (V) \t Spec Voltage (V) \t Residual Test");


            // Iterate over every collected points
            foreach (double x in Xvalues)
            {
                // Only run for the first iteration
                if (i == 0)
                    residualTestPassed = true;

                // Construct the spec limit
                lowerSpecLimit = scalerange * specpctRange + Math.Abs(Yvalues[i]) * specpctReading;

                // Calculate measure current residual by comparing measured current to value on linear fit curve.
                measuredCurrentRes = Math.Abs(Yvalues[i] - (Xvalues[i] * slope + intercept));

                // Log to the corresponding graphing dictionaries
                LinearFit[x] = Xvalues[i] * slope + intercept;
                // Only readings inside the range limits, including the limits themselves, are held
                // to the spec. Readings outside are still logged, marked BEYOND RANGE.
                if ((Yvalues[i] <= rangeUL) && (Yvalues[i] >= rangeLL))
                {
                    if (measuredCurrentRes > lowerSpecLimit)
                    {
                        residualTestPassed = false;
                    }
                    // Dictionary keys are X values, so a repeated X reading keeps only its last
                    // point; this applies to LinearFit, ResidualScaled and SpecLimits alike.
                    ResidualScaled[x] = measuredCurrentRes;
                }
                // Example: SCALERANGE 10, SPECPCTRANGE 0.1 and SPECPCTREADING 0.05 with a reading
                // of 2 give 10*0.001 + 2*0.0005 = 0.011. A residual above 0.011 fails.
                SpecLimits[x] = lowerSpecLimit;

                // Test the range limits to make sure we got some points at the range limits
                if (Yvalues[i] >= rangeUL) linearHighTestPassed = true;
                // A reading exactly on a limit counts both as in range and as reaching that limit.
                // One such reading is enough to set each range flag.
                if (Yvalues[i] <= rangeLL) linearLowTestPassed = true;

                // Construct log entry
                logResult(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                         x, Yvalues[i], Xvalues[i] * slope + intercept, measuredCurrentRes, lowerSpecLimit,
                                         (((Yvalues[i] <= rangeUL) && (Yvalues[i] >= rangeLL)) ? (measuredCurrentRes > lowerSpecLimit ? "FAIL" : "PASS") : "BEYOND RANGE")));
                
                // i keeps the indexed Yvalues in step with the foreach over Xvalues.
                i++;
            }

            logResult(string.Format("\n\nResidual Test  :\t {0}", residualTestPassed ? "PASSED" : "FAILED"));
            logResult(string.Format("\nFull Range Test  :\t   High Limit: \t {0} \t  Low Limit :\t {1}",
                                    linearHighTestPassed? "PASSED":"FAILED",linearLowTestPassed ? "PASSED" : "FAILED"));
            // The test passes only when every in-range residual is within spec and the readings
            // reach both the upper and the lower limit.
            currentTestPassed = linearLowTestPassed & linearHighTestPassed & residualTestPassed;
            logResult(string.Format("\nTest  :\t {0}", currentTestPassed ? "PASSED" : "FAILED"));
            logResult("*************************************************************** ");
        }

        /// <summary>
        /// Performs least squared fitting to obtain the linear fit for the test linearity test
        /// </summary>
        /// <param name="x">Voltage</param>
        /// <param name="y">Current</param>
        /// <param name="slope">Slope is returned by reference</param>
        /// <param name="intercept">Intercept is returned by Reference</param>
        private void getSlopeAndIntercept(List<double> x, List<double> y, double lowLimit, double highLimit, out double slope, out double intercept, out double coorelationCoefficient)
        {
            // Only pairs whose y lies between lowLimit and highLimit, ends included, enter the
            // sums. The loop runs to x.Count, so y must be at least that long.
            int TotalRows = 0;
            double xsum = 0, ysum = 0, xysum = 0;
            double x2sum = 0, y2sum = 0, nxysum;

            for (int i = 0; i < x.Count; i++)
            {
                if(y[i] >= lowLimit && y[i] <= highLimit)
                {
                    TotalRows++;
                    xsum += x[i];
                    ysum += y[i];
                    xysum += (x[i] * y[i]);
                    x2sum += (x[i] * x[i]);
                    y2sum += (y[i] * y[i]);
                }
            }

            try
            {
                // Example: in-range points (1,2), (2,4) and (3,6) give n=3, sum x=6, sum y=12, sum
                // xy=28 and sum x^2=14. So slope = (84-72)/(42-36) = 2 and intercept = (12-2*6)/3
                // = 0.
                slope = (TotalRows * xysum - xsum * ysum) / (TotalRows * x2sum - xsum * xsum);
                intercept = (ysum - slope * xsum) / TotalRows;
                nxysum = TotalRows * xysum - xsum * ysum;
                // Absolute value of the Pearson correlation; the Abs inside the root keeps the
                // square root's argument non-negative. With no in-range points n is 0, and these
                // double divisions give NaN.
                coorelationCoefficient = Math.Abs(nxysum) / Math.Sqrt(Math.Abs((TotalRows * x2sum - xsum * xsum) * (TotalRows * y2sum - ysum * ysum)));

                // The latest fit overwrites SLOPE and INTERCEPT of an earlier fit with the same Settings.
                Settings["SLOPE"] = slope.ToString();
                Settings["INTERCEPT"] = intercept.ToString();
            }
            catch (Exception ex)
            {
                new Fenmelin.FenmelinException(ex);
                // All three outputs are zeroed so every out parameter is assigned when an
                // exception is caught.
                slope = 0;
                intercept = 0;
                coorelationCoefficient = 0;
            }
        }

        /// <summary>
        /// Chart Maker, creates each chart with unique titles, lines and colors based on the 
        /// type of chart currently need
        /// </summary>
        /// <param name="zgc">ZedGraphControl Pane</param>
        /// <param name="cType">Type of chart Needed</param>
        public void CreateChart(ZedGraph.ZedGraphControl zgc, CHARTTYPE cType)
        {
            // Everyone gets a graph
            GraphPane myPane = zgc.GraphPane;
            // These defaults are for the raw-data curve of the fit charts; the spec charts change
            // them for the spec-limit curve.
            Color col = Color.Blue;
            SymbolType symType = ZedGraph.SymbolType.Triangle;
            double[] xValues = new double[0];
            double[] yValues = new double[0];
            string label = "";

            // Select each type of chart depending on the test case
            switch (cType)
            {
                case CHARTTYPE.LINEARFIT:
                case CHARTTYPE.LINEARFIT_V:
                    // Based on the parameters passed in declare the Chart as Voltage/Current
                    myPane.Title.Text = "Readings and Fit";
                    myPane.XAxis.Title.Text = "Voltage (V)";
                    myPane.YAxis.Title.Text = "Current (A)";

                    
                    // Assigning Voltage as Xaxis, Currents as Yaxis
                    xValues = Xvalues.ToArray();
                    // Readings are plotted as stored, so after a voltage swap these are current on
                    // X and voltage on Y.
                    yValues = Yvalues.ToArray();

                    TextObj text;
                    // Range-limit results: the high-limit flag is drawn at 0.2 and the low-limit
                    // flag at 0.8 of the pane height, green when passed and red when failed.
                    text = new TextObj((linearHighTestPassed ? "PASSED" : "FAILED"), 0.78f, 0.2f, CoordType.PaneFraction);
                    text.Location.AlignH = AlignH.Center;
                    text.Location.AlignV = AlignV.Bottom;
                    text.FontSpec.Border.IsVisible = false;
                    text.FontSpec.Fill = new Fill(Color.White, (linearHighTestPassed ? Color.LimeGreen : Color.Red), 45.0f);
                    text.FontSpec.StringAlignment = StringAlignment.Center;
                    text.FontSpec.Size = 20.0f;
                    myPane.GraphObjList.Add(text);

                    text = new TextObj((linearLowTestPassed ? "PASSED" : "FAILED"), 0.78f, 0.8f, CoordType.PaneFraction);
                    text.Location.AlignH = AlignH.Center;
                    text.Location.AlignV = AlignV.Bottom;
                    text.FontSpec.Border.IsVisible = false;
                    text.FontSpec.Fill = new Fill(Color.White, (linearLowTestPassed ? Color.LimeGreen : Color.Red), 45.0f);
                    text.FontSpec.StringAlignment = StringAlignment.Center;
                    text.FontSpec.Size = 20.0f;
                    myPane.GraphObjList.Add(text);

                    // Shaded band placed at RANGE_UPPER_LIMIT with a height of |lower| + |upper|,
                    // starting at X 0 with width 1, drawn behind the axes and clipped to the
                    // chart.
                    BoxObj box = new BoxObj(0, Convert.ToDouble(Settings["RANGE_UPPER_LIMIT"]),
                                                1, Math.Abs(Convert.ToDouble(Settings["RANGE_LOWER_LIMIT"])) + Math.Abs(Convert.ToDouble(Settings["RANGE_UPPER_LIMIT"])),
                                                Color.Empty, Color.FromArgb(150, Color.LightGray));
                    box.Fill = new Fill(Color.White, Color.FromArgb(200, Color.LightGray), 45.0f);
                    box.ZOrder = ZOrder.D_BehindAxis;                   // Push the object to the background
                    box.IsClippedToChartRect = true;                    // Clip object to the chart rect
                    box.Location.CoordinateFrame = CoordType.XScaleYChartFraction;      // How we're gonna look for this location
                    myPane.GraphObjList.Add(box);

                    // Label placed at 0.95 across and at half the upper limit, using the same
                    // mixed coordinate frame as the band.
                    text = new TextObj("Test Range\nLimits", 
                                       0.95f, 
                                       Convert.ToDouble(Settings["RANGE_UPPER_LIMIT"]) * 0.5, 
                                       CoordType.AxisXYScale, 
                                       AlignH.Right, AlignV.Center);
                                       
                    text.FontSpec.Fill.IsVisible = false;
                    text.FontSpec.Border.IsVisible = false;
                    text.FontSpec.IsBold = true;
                    text.FontSpec.IsItalic = true;
                    text.Location.CoordinateFrame = CoordType.XScaleYChartFraction;     // How we're gonna look for this location
                    text.IsClippedToChartRect = true;                                   // Clip object to the chart rect
                    myPane.GraphObjList.Add(text);
                    break;
                case CHARTTYPE.SPEC:
                case CHARTTYPE.SPEC_V:
                    // Determine if the graph is for Current or Voltage linear fit
                    myPane.Title.Text = "Residuals and Spec";
                    myPane.XAxis.Title.Text = "Voltage (V)";
                    myPane.YAxis.Title.Text = "Current (A)";
                    // A single Dictionary enumerates its Keys and Values in matching order, so
                    // each residual stays paired with its X value.
                    xValues = ResidualScaled.Keys.ToArray<double>();
                    yValues = ResidualScaled.Values.ToArray<double>();

                    // The residual curve is drawn here; the spec-limit curve is drawn by the
                    // shared AddCurve after the switch.
                    LineItem residualCurveItem = myPane.AddCurve("", xValues, yValues, Color.Blue, SymbolType.Diamond);
                    residualCurveItem.Label.Text = "Residual Values";


                    TextObj Restext;
                    Restext = new TextObj((residualTestPassed ? "PASSED" : "FAILED"), 0.78f, 0.2f, CoordType.PaneFraction);
                    Restext.Location.AlignH = AlignH.Center;
                    Restext.Location.AlignV = AlignV.Bottom;
                    Restext.FontSpec.Border.IsVisible = false;
                    Restext.FontSpec.Fill = new Fill(Color.White, (residualTestPassed ? Color.LimeGreen : Color.Red), 45.0f);
                    Restext.FontSpec.StringAlignment = StringAlignment.Center;
                    Restext.FontSpec.Size = 20.0f;
                    myPane.GraphObjList.Add(Restext);

                    // Spec limits include out-of-range points, so this curve can have more points
                    // than the residual curve.
                    xValues = SpecLimits.Keys.ToArray<double>();
                    yValues = SpecLimits.Values.ToArray<double>();

                    // Set the other plots colors
                    col = Color.Red;
                    // Red squares labelled "Spec Limit" distinguish the limit curve from the blue
                    // residual diamonds.
                    symType = ZedGraph.SymbolType.Square;
                    label = "Spec Limit";
                    break;
            }

            // For voltage charts only the axis titles change here; the data was already swapped by
            // the parameterless Test.
            if(cType == CHARTTYPE.LINEARFIT_V || cType == CHARTTYPE.SPEC_V )
            {
                myPane.YAxis.Title.Text = "Voltage (V)";
                myPane.XAxis.Title.Text = "Current (A)"; 
            }
            // Construct the plot
            LineItem curveItem = myPane.AddCurve("", xValues, yValues, col, symType);
            // The label is empty for the raw-data curve and "Spec Limit" on the spec charts.
            curveItem.Label.Text = label;
            curveItem.Symbol.Fill = new Fill(col);
            curveItem.Symbol.Size = 5;

            // Update the graph with revised entries.
            zgc.AxisChange();
        }

        /// <summary>
        /// Log a string message to the testLog
        /// </summary>
        /// <param name="msg">Message to be logged</param>
        private void logResult(string msg)
        {
            // Every call opens the file, appends one line and closes it again. FileMode.Append
            // creates the file if it does not exist.
            try
            {
                FileStream fs = new FileStream(logFileName, FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(msg);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch(Exception ex)
            {
                new Fenmelin.FenmelinException(ex);
                // Each failed write shows its own dialog and that line is lost, but the caller
                // carries on.
                MessageBox.Show("Logging Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form: both charts at 505x421 side by side at y 143, the status label above
        /// the left chart (red with "Fail" until Test sets it), and the details label at the top
        /// left.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.zedGraphControl2 = new ZedGraph.ZedGraphControl();
            this.testStatus = new System.Windows.Forms.Label();
            this.testDetailsLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Location = new System.Drawing.Point(252, 143);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.Size = new System.Drawing.Size(505, 421);
            this.zedGraphControl1.TabIndex = 0;
            // 
            // zedGraphControl2
            // 
            this.zedGraphControl2.Location = new System.Drawing.Point(763, 143);
            this.zedGraphControl2.Name = "zedGraphControl2";
            this.zedGraphControl2.ScrollGrace = 0D;
            this.zedGraphControl2.ScrollMaxX = 0D;
            this.zedGraphControl2.ScrollMaxY = 0D;
            this.zedGraphControl2.ScrollMaxY2 = 0D;
            this.zedGraphControl2.ScrollMinX = 0D;
            this.zedGraphControl2.ScrollMinY = 0D;
            this.zedGraphControl2.ScrollMinY2 = 0D;
            this.zedGraphControl2.Size = new System.Drawing.Size(505, 421);
            this.zedGraphControl2.TabIndex = 1;
            // 
            // testStatus
            // 
            this.testStatus.BackColor = System.Drawing.Color.Red;
            this.testStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.testStatus.Location = new System.Drawing.Point(362, 45);
            this.testStatus.Name = "testStatus";
            this.testStatus.Size = new System.Drawing.Size(341, 79);
            this.testStatus.TabIndex = 3;
            this.testStatus.Text = "Fail";
            this.testStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // testDetailsLabel
            // 
            this.testDetailsLabel.AutoSize = true;
            this.testDetailsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.testDetailsLabel.Location = new System.Drawing.Point(12, 9);
            this.testDetailsLabel.Name = "testDetailsLabel";
            this.testDetailsLabel.Size = new System.Drawing.Size(44, 17);
            this.testDetailsLabel.TabIndex = 6;
            this.testDetailsLabel.Text = "Test: ";
            // 
            // Calibration_SpecGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1276, 572);
            this.Controls.Add(this.testStatus);
            this.Controls.Add(this.zedGraphControl1);
            this.Controls.Add(this.zedGraphControl2);
            this.Controls.Add(this.testDetailsLabel);
            this.Name = "Calibration_SpecGraph";
            this.Text = "Calibration Tests";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
