/*
 * Loads, edits and saves a list of measured IV curves, and fits each one with IvCurveFit to
 * compare the fitted parameters with the values the user entered. Selecting a curve, or editing
 * any of the fit-rule text boxes, calls StartRun, which runs Run and moves the form through
 * Loading to CurveLoaded. Run parses the rule boxes, fills the point and parameter grids from the
 * selected test case, fits, plots samples and fitted curves in the ZedGraph pane and lists any
 * result flags. Grid edits and pastes are written back to the selected test case only while the
 * state is CurveLoaded, so the grid filling done inside Run is not echoed back. Curves come from
 * an XML file or from TorvizoGrabber, and can be exported as C initializer text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolreNix.SystemB.Communication.Data;
using ZedGraph;
using SolreNix.SystemB.Communication;
using System.Drawing.Imaging;
using Fenmelin.UI;
using System.Xml;

namespace Fenmelin.Algorithms.FirmwareFitting
{
    public partial class FittingTestForm : Form
    {
        /// <summary>
        /// Edits to the grids are forwarded to the test case only in CurveLoaded; Loading covers
        /// the time Run is refilling the grids.
        /// </summary>
        private enum FormState
        {
            NoCurve,
            Loading,
            Pasting,
            CurveLoaded
        }

        /// <summary>
        /// Read by the grid event handlers to decide whether a cell change is a user edit that
        /// should reach the selected test case.
        /// </summary>
        private FormState _state = FormState.NoCurve;

        /// <summary>
        /// Data source of the curve list box; adding, removing or clearing here updates the list
        /// and its selection.
        /// </summary>
        private BindingList<IvCurveTestCase> _allTestCases = new BindingList<IvCurveTestCase>();
        /// <summary>
        /// Order in which fitted values are written into the parameter grid's Fit Value column.
        /// </summary>
        private IList<string> Parameters = new List<string>() { "Voc", "Isc", "Roc", "Rsc", "Pmpp", "Vmpp", "Impp" };
        /// <summary>
        /// Shared by the open and save dialogs so both show only .xml files.
        /// </summary>
        string _ivCurveFilter = "IV Curve Database Files (*.xml)|*.xml";
        /// <summary>
        /// While true, StartRun returns at once, so no fit runs while many curves are being added
        /// to the bound list.
        /// </summary>
        private bool lockUi;

        /// <summary>
        /// Windows Forms and clipboard calls need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new FittingTestForm());
        }

        public FittingTestForm()
        {
            // The columns are built before the list is bound: SetFormState indexes point-grid
            // columns 0 and 1, and Run indexes parameter-grid columns 0 to 2, and Run can be
            // reached through the list's selection event.
            InitializeComponent();
            Text = "IV Curve Fitting Sandbox. " + FenmelinVersion.GetVersion();
            SetupDataGrids();
            listBoxCurve.DataSource = _allTestCases;
            SetFormState(FormState.NoCurve);
        }

        /// <summary>
        /// Point grid: column 0 is voltage and column 1 is current, matching the ColumnIndex == 0
        /// test in UpdateIvPoint. Parameter grid: column 0 is the name, column 1 the user value
        /// (the only editable one) and column 2 the fitted value.
        /// </summary>
        private void SetupDataGrids()
        {
            dataGridViewIvPoints.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()));
            dataGridViewIvPoints.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()));
            dataGridViewIvPoints.Columns[0].HeaderText = "V";
            dataGridViewIvPoints.Columns[1].HeaderText = "I";
            dataGridViewIvPoints.AllowUserToOrderColumns = false;

            dataGridViewIvCurveParameters.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()));
            dataGridViewIvCurveParameters.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()));
            dataGridViewIvCurveParameters.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()));
            dataGridViewIvCurveParameters.Columns[0].HeaderText = "Parameter";
            dataGridViewIvCurveParameters.Columns[1].HeaderText = "User Value";
            dataGridViewIvCurveParameters.Columns[2].HeaderText = "Fit Value";
            dataGridViewIvCurveParameters.Columns[0].ReadOnly = true;
            dataGridViewIvCurveParameters.Columns[2].ReadOnly = true;
            dataGridViewIvCurveParameters.AllowUserToAddRows = false;
        }

        /// <summary>
        /// Shared handler for list selection and every rule text box. The state is Loading while
        /// Run refills the grids, so the CellValueChanged events that filling raises are ignored.
        /// After Run the state is CurveLoaded, even if Run returned early.
        /// </summary>
        private void StartRun(object sender, EventArgs e)
        {
            if (lockUi) return;
            SetFormState(FormState.Loading);
            Run();
            SetFormState(FormState.CurveLoaded);
        }


        
        /// <summary>
        /// Empties the User Value column, then writes each stored user parameter through
        /// SetParameter. SetParameter adds a row for a name that is not yet present, so user rows
        /// come first in the order GetParameters returns them.
        /// </summary>
        private void SetParameters(IvCurveTestCase testCase)
        {
            for (int i = 0; i < dataGridViewIvCurveParameters.Rows.Count; i++)
            {
                dataGridViewIvCurveParameters[1, i].Value = "";
            }

            foreach (KeyValuePair<string, double> parameter in testCase.GetParameters())
            {
                SetParameter(parameter.Key, parameter.Value, true);
            }
        }

        /// <summary>
        /// Used when nothing is selected: both grids and the plot are emptied, and Invalidate makes
        /// the control repaint without the removed curves.
        /// </summary>
        private void ClearOut()
        {
            dataGridViewIvCurveParameters.Rows.Clear();
            dataGridViewIvPoints.Rows.Clear();
            zedGraphControl1.GraphPane.CurveList.Clear();
            zedGraphControl1.Invalidate();
        }

        private void Run()
        {
            // The wait cursor is reset by hand on each early return and after the outer catch, not
            // in a finally block.
            Cursor = Cursors.WaitCursor;
            try
            {
                SetScalesToDefault(zedGraphControl1);
                richTextBoxMessages.Clear();
                dataGridViewIvPoints.Rows.Clear();
                dataGridViewIvCurveParameters.Rows.Clear();

                // Every box is parsed with the current culture. A non-numeric entry throws here,
                // and the outer catch shows the exception in the message box without plotting
                // anything.
                IvFitRules rules = new IvFitRules()
                                       {
                                           VocRange = float.Parse(textBoxVocRange.Text),
                                           IscRange = float.Parse(textBoxIscRange.Text),
                                           PowerRange = float.Parse(textBoxPowerRange.Text),

                                           VocMinPoints = int.Parse(textBoxVocMinPoints.Text),
                                           IscMinPoints = int.Parse(textBoxIscMinPoints.Text),
                                           MppMinPoints = int.Parse(textBoxPowerMinPoints.Text),

                                           VocMinimumSpan = float.Parse(textBoxVocMinSpan.Text),
                                           IscMinimumSpan = float.Parse(textBoxIscMinSpan.Text),
                                           MppMinimumSpan = float.Parse(textBoxPowerMinSpan.Text),

                                           VocSmallestValueMax = float.Parse(textBoxVocSmallestValueMax.Text),
                                           IscSmallestValueMax = float.Parse(textBoxIscSmallestValueMax.Text)
                                       };



                IvCurveTestCase testCase = (IvCurveTestCase)listBoxCurve.SelectedItem;

                // No selection, for example after the last curve is deleted or the list is
                // cleared: clear the view and stop.
                if (testCase == null)
                {
                    ClearOut();
                    Cursor = Cursors.Default;
                    return;
                }
                // The point grid is filled before fitting, so the raw data stays visible even if
                // the fit throws.
                foreach (MeasurementPoint point in testCase.GetPoints())
                {
                    int newIndex = dataGridViewIvPoints.Rows.Add();
                    dataGridViewIvPoints[0, newIndex].Value = point.Voltage;
                    dataGridViewIvPoints[1, newIndex].Value = point.Current;
                }
                SetParameters(testCase);

                IvParameters parameters = null;
                // IvCurveFit.Fit adds problems it can survive to this list. If Fit throws, the
                // fatal exception is shown first, followed by each collected one.
                List<Exception> exceptions = new List<Exception>();
                try
                {
                    parameters = IvCurveFit.Fit(testCase.GetPoints(), rules, exceptions);
                }
                catch (Exception ex)
                {
                    richTextBoxMessages.Text = ex.ToString();
                    foreach (Exception exception in exceptions)
                    {
                        richTextBoxMessages.Text += "\n\n" + exception.ToString();
                    }
                    Cursor = Cursors.Default;
                    return;
                }
                foreach (Exception exception in exceptions)
                {
                    richTextBoxMessages.Text += "\n\n" + exception.ToString();
                }


                // Three groups of curves are built, one each for Voc, Isc and power. Each group
                // has the points the fit used, a 500-sample curve drawn from the fitted polynomial
                // over those points' voltage span, and a single marker at the fitted value.
                zedGraphControl1.GraphPane.CurveList.Clear();
                {
                    PointPairList pplVocSample = new PointPairList();
                    PointPairList pplVoc = new PointPairList();
                    PointPairList pplVocFit = new PointPairList();
                    for (int i = 0; i < parameters.VocFitPoints.Count; i++)
                    {
                        MeasurementPoint point = parameters.VocFitPoints[i];
                        pplVocSample.Add(new PointPair(point.Voltage, point.Current));
                    }
                    // Min and Max throw on an empty sequence, so this requires VocFitPoints to be
                    // non-empty; the outer catch reports it otherwise.
                    float min = parameters.VocFitPoints.Select(s => s.Voltage).Min();
                    float max = parameters.VocFitPoints.Select(s => s.Voltage).Max();
                    int numpoints = 500;
                    for (int i = 0; i < numpoints; i++)
                    {
                        // Samples run from min up to just below max. For example, with min 20 and
                        // max 22, i = 0 gives 20, i = 250 gives 21 and i = 499 gives 21.996, so
                        // the sample at max itself is never drawn.
                        float volt = (((max - min) * i) / numpoints) + min;
                        // The Voc coefficients are quadratic, indexed from the constant term:
                        // c2·v² + c1·v + c0.
                        pplVocFit.Add(new PointPair(volt, volt * volt * parameters.VocFitCoefficients[2] + volt * parameters.VocFitCoefficients[1] + parameters.VocFitCoefficients[0]));
                    }
                    // Voc is drawn where the curve crosses zero current.
                    pplVoc.Add(new PointPair(parameters.Voc, 0));

                    PointPairList pplIscSample = new PointPairList();
                    PointPairList pplIsc = new PointPairList();
                    PointPairList pplIscFit = new PointPairList();
                    for (int i = 0; i < parameters.IscFitPoints.Count; i++)
                    {
                        MeasurementPoint point = parameters.IscFitPoints[i];
                        pplIscSample.Add(new PointPair(point.Voltage, point.Current));
                    }
                    min = parameters.IscFitPoints.Select(s => s.Voltage).Min();
                    max = parameters.IscFitPoints.Select(s => s.Voltage).Max();
                    for (int i = 0; i < numpoints; i++)
                    {
                        float volt = (((max - min) * i) / numpoints) + min;
                        // The Isc fit is a straight line: c1·v + c0.
                        pplIscFit.Add(new PointPair(volt, volt * parameters.IscFitCoefficients[1] + parameters.IscFitCoefficients[0]));
                    }
                    // Isc is drawn on the current axis at zero volts.
                    pplIsc.Add(new PointPair(0, parameters.Isc));

                    PointPairList pplPmaxSample = new PointPairList();
                    PointPairList pplPmax = new PointPairList();
                    PointPairList pplPmaxFit = new PointPairList();
                    PointPairList pplMppVolt = new PointPairList();
                    PointPairList pplMppCurr = new PointPairList();
                    for (int i = 0; i < parameters.PmaxFitPoints.Count; i++)
                    {
                        MeasurementPoint point = parameters.PmaxFitPoints[i];
                        pplPmaxSample.Add(new PointPair(point.Voltage, point.Current * point.Voltage));
                    }
                    min = parameters.PmaxFitPoints.Select(s => s.Voltage).Min();
                    max = parameters.PmaxFitPoints.Select(s => s.Voltage).Max();
                    for (int i = 0; i < numpoints; i++)
                    {
                        float volt = (((max - min) * i) / numpoints) + min;
                        // The power fit is a cubic in voltage, c3·v³ + c2·v² + c1·v + c0, in power
                        // units.
                        pplPmaxFit.Add(new PointPair(volt, volt * volt * volt * parameters.PmaxFitCoefficients[3] +
                                              volt * volt * parameters.PmaxFitCoefficients[2] +
                                              volt * parameters.PmaxFitCoefficients[1] +
                                              parameters.PmaxFitCoefficients[0]));
                    }
                    // The maximum power point is drawn twice: (Vmpp, Pmpp) on the power axis and
                    // (Vmpp, Impp) on the current axis.
                    pplMppVolt.Add(new PointPair(parameters.Vmpp, parameters.Pmpp));
                    pplMppCurr.Add(new PointPair(parameters.Vmpp, parameters.Impp));

                    zedGraphControl1.GraphPane.Title.Text = "IV Curve Parameter Fitting";
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Voc Points", pplVocSample, Color.Blue, SymbolType.Circle));
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Voc Fit", pplVocFit, Color.Red, SymbolType.None, 2));
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Voc", pplVoc, Color.Purple, SymbolType.XCross));

                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Isc Points", pplIscSample, Color.Blue, SymbolType.Circle));
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Isc Fit", pplIscFit, Color.Red, SymbolType.None, 2));
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Isc", pplIsc, Color.Purple, SymbolType.XCross));

                    zedGraphControl1.GraphPane.YAxis.Title.Text = "Current (A)";
                    zedGraphControl1.GraphPane.Y2Axis.Title.Text = "Power (W)";
                    zedGraphControl1.GraphPane.Y2Axis.IsVisible = true;
                    // The power axis is pinned to start at zero. SetScalesToDefault at the top of
                    // the next Run turns automatic scaling back on before this is applied again.
                    zedGraphControl1.GraphPane.Y2Axis.Scale.Min = 0;

                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Power Points", pplPmaxSample, Color.Blue, SymbolType.Circle) { IsY2Axis = true });
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Power Fit", pplPmaxFit, Color.Red, SymbolType.None, 2) { IsY2Axis = true });
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Mpp", pplMppVolt, Color.Purple, SymbolType.XCross) { IsY2Axis = true });
                    zedGraphControl1.GraphPane.CurveList.Add(new LineItem("Impp", pplMppCurr, Color.Purple, SymbolType.Plus));

                    // AxisChange recomputes the scales for the new curves before the repaint.
                    zedGraphControl1.AxisChange();
                    zedGraphControl1.Invalidate();
                    richTextBoxMessages.Text = string.Format("Voc: {0:0.000}, Roc: {1:0.000}.\nIsc: {2:0.000}, Rsc: {3:0.000}\nPmpp: {4:0.000}, Vmpp: {5:0.000}, Impp: {6:0.000}",
                        parameters.Voc, parameters.Roc, parameters.Isc, parameters.Rsc, parameters.Pmpp, parameters.Vmpp, parameters.Impp);
                    // Everything appended after this offset is the list of flag names, which is
                    // colored red once the loop finishes.
                    int selStart = richTextBoxMessages.Text.Length;
                    foreach (FitResult result in Enum.GetValues(typeof(FitResult)))
                    {
                        // Result is a bit mask. Each FitResult value whose bits are set in Result
                        // is listed, so a value of zero would never be listed. The three
                        // not-enough-points flags also show the fallback range the fit used.
                        if ((parameters.Result & (int)result) > 0)
                        {
                            richTextBoxMessages.Text += "\n" + result.ToString();
                            switch (result)
                            {
                                case FitResult.NotEnoughVocPoints:
                                    richTextBoxMessages.Text += " - Effective Voc Range: " + string.Format("{0:0.000}", parameters.FallbackVocRange);
                                    break;
                                case FitResult.NotEnoughIscPoints:
                                    richTextBoxMessages.Text += " - Effective Isc Range: " + string.Format("{0:0.000}", parameters.FallbackIscRange);
                                    break;
                                case FitResult.NotEnoughMppPoints:
                                    richTextBoxMessages.Text += "  -Effective Power Range: " + string.Format("{0:0.000}", parameters.FallbackPowerRange);
                                    break;
                            }
                        }
                    }
                    int selLen = richTextBoxMessages.Text.Length;
                    richTextBoxMessages.Select(selStart, selLen - selStart);
                    richTextBoxMessages.SelectionColor = Color.Red;

                    // Fitted values keyed by the same names as the Parameters list, so each one
                    // lands in the Fit Value column of the row with that name.
                    Dictionary<string, double> parameterDictionary = new Dictionary<string, double>();
                    parameterDictionary.Add("Voc", parameters.Voc);
                    parameterDictionary.Add("Roc", parameters.Roc);
                    parameterDictionary.Add("Isc", parameters.Isc);
                    parameterDictionary.Add("Rsc", parameters.Rsc);
                    parameterDictionary.Add("Pmpp", parameters.Pmpp);
                    parameterDictionary.Add("Vmpp", parameters.Vmpp);
                    parameterDictionary.Add("Impp", parameters.Impp);

                    foreach (string str in Parameters)
                    {
                        if (parameterDictionary.ContainsKey(str))
                        {
                            SetParameter(str, parameterDictionary[str], false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                richTextBoxMessages.Text = ex.ToString();
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Finds the row whose column-0 text equals the name exactly, adding a row if there is
        /// none, then writes the value to column 1 when userParameter is true and column 2
        /// otherwise. One row per name keeps the user and fitted values side by side.
        /// </summary>
        private void SetParameter(string param, double value, bool userParameter)
        {
            int theRow = -1;
            for (int i = 0; i < dataGridViewIvCurveParameters.Rows.Count; i++)
            {
                if (param.Equals((dataGridViewIvCurveParameters[0, i].Value ?? "").ToString()))
                {
                    theRow = i;
                    break;
                }
            }
            if (theRow < 0)
            {
                theRow = dataGridViewIvCurveParameters.Rows.Add();
            }
            dataGridViewIvCurveParameters[0, theRow].Value = param;
            dataGridViewIvCurveParameters[userParameter ? 1 : 2, theRow].Value = value;
        }

        #region Properties for Form
        // Reset the axis scales to default parameters
        private void SetScalesToDefault(ZedGraphControl control)
        {
            SetScaleToDefault(control.GraphPane.XAxis);
            SetScaleToDefault(control.GraphPane.YAxis);
            SetScaleToDefault(control.GraphPane.Y2Axis);
        }

        private void SetScaleToDefault(Axis axis)
        {
            axis.Scale.MinAuto = true;
            axis.Scale.MaxAuto = true;
            axis.Scale.MajorStepAuto = true;
            axis.Scale.MinorStepAuto = true;
            axis.CrossAuto = true;
            axis.Scale.MagAuto = true;
            axis.Scale.FormatAuto = true;
        }

        #endregion

        /// <summary>
        /// Only user edits in the User Value column are stored. A blank cell passes null to
        /// SetParameter. Text that does not parse throws, and the empty catch drops it, leaving the
        /// test case unchanged.
        /// </summary>
        private void UpdateUserParameter(object sender, DataGridViewCellEventArgs e)
        {
            if (_state != FormState.CurveLoaded) return;
            if (e.ColumnIndex != 1 || e.RowIndex < 0) return;
            try
            {

                IvCurveTestCase curve = (IvCurveTestCase)listBoxCurve.SelectedItem;
                string parameter = (dataGridViewIvCurveParameters[0, e.RowIndex].Value).ToString();
                if (string.IsNullOrWhiteSpace((dataGridViewIvCurveParameters[e.ColumnIndex, e.RowIndex].Value ?? "").ToString()))
                {
                    curve.SetParameter(parameter, null);
                    return;
                }

                double newValue = double.Parse(dataGridViewIvCurveParameters[e.ColumnIndex, e.RowIndex].Value.ToString());
                curve.SetParameter(parameter, newValue);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes a single curves root with one curve element per list item. Each curve holds
        /// name-value parameter elements and point elements with v and i attributes, the same paths
        /// the loader reads. Numbers are written with ToString in the current culture.
        /// </summary>
        private void saveCurvesFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = _ivCurveFilter;
            if (DialogResult.OK != dialog.ShowDialog()) return;
            try
            {
                // Nesting depends on the WriteEndElement calls matching the starts exactly:
                // parameters, then points, then curve, then curves.
                XmlTextWriter xtw = new XmlTextWriter(dialog.FileName, Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;
                xtw.WriteStartDocument();
                xtw.WriteStartElement("curves");
                foreach (IvCurveTestCase testCase in listBoxCurve.Items)
                {
                    xtw.WriteStartElement("curve");
                    xtw.WriteAttributeString("name", testCase.Name);
                    xtw.WriteStartElement("parameters");
                    foreach (KeyValuePair<string, double> parameter in testCase.GetParameters())
                    {
                        xtw.WriteStartElement("parameter");
                        xtw.WriteAttributeString("name", parameter.Key.ToString());
                        xtw.WriteAttributeString("value", parameter.Value.ToString());
                        xtw.WriteEndElement();
                    }
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("points");
                    foreach (MeasurementPoint point in testCase.GetPoints())
                    {
                        xtw.WriteStartElement("point");
                        xtw.WriteAttributeString("v", point.Voltage.ToString());
                        xtw.WriteAttributeString("i", point.Current.ToString());
                        xtw.WriteEndElement();
                    }
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                }
                xtw.WriteEndElement();
                xtw.WriteEndDocument();
                xtw.Close();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void openCurvesFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Existing curves are cleared only after a file is chosen and read, so cancelling
            // keeps the current list.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = _ivCurveFilter;
            if (DialogResult.OK != dialog.ShowDialog()) return;
            List<IvCurveTestCase> loaded = new List<IvCurveTestCase>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external resources the file refers to.
            doc.XmlResolver = null;
            try
            {
            doc.Load(dialog.FileName);
            // Curves are built into a separate list. A parse error anywhere aborts the whole load
            // before the bound list is touched.
            foreach (XmlNode curve in doc.SelectNodes("curves/curve"))
            {
                IvCurveTestCase testCase = new IvCurveTestCase();
                // A curve, parameter or point missing its attribute throws; the error is shown
                // and the current list is kept.
                testCase.Name = curve.Attributes["name"].Value.ToString();
                foreach (XmlNode parameter in curve.SelectNodes("./parameters/parameter"))
                {
                    testCase.SetParameter(
                        parameter.Attributes["name"].Value.ToString(),
                        double.Parse(parameter.Attributes["value"].Value.ToString()));
                }
                foreach (XmlNode point in curve.SelectNodes("./points/point"))
                {
                    testCase.Points.Add(
                        new MeasurementPoint(float.Parse(point.Attributes["v"].Value.ToString()),
                            float.Parse(point.Attributes["i"].Value.ToString())));
                }
                loaded.Add(testCase);
            }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return;
            }
            // The state is set to NoCurve before clearing, so grid changes raised while the bound
            // list empties and refills are not written to any test case.
            _state = FormState.NoCurve;
            _allTestCases.Clear();
            foreach (IvCurveTestCase loadedCase in loaded)
            {
                _allTestCases.Add(loadedCase);
            }
        }

        private void AddNewCurve()
        {
            _allTestCases.Add(new IvCurveTestCase() { Name = "New Curve" });
        }
        /// <summary>
        /// The state is set to NoCurve afterwards, so both point columns become read-only until the
        /// next run sets CurveLoaded.
        /// </summary>
        private void DeleteCurve()
        {
            IvCurveTestCase testCase = (IvCurveTestCase)listBoxCurve.SelectedItem;
            _allTestCases.Remove(testCase);
            SetFormState(FormState.NoCurve);
        }
        private void EditCurve()
        {
            IvCurveTestCase testCase = (IvCurveTestCase)listBoxCurve.SelectedItem;
            if (testCase == null) return;
            string initialValue = testCase.Name;
            UserPrompt prompt =
                new UserPrompt("Curve Name", "Enter new name for curve", initialValue, null);

            // On cancel the name is kept, but ResetBindings still runs. The list box only shows a
            // rename when the bindings are reset, because changing Name on an item raises no
            // list-change event.
            if (DialogResult.OK == prompt.ShowDialog())
            {
                testCase.Name = prompt.Response;
            }
            _allTestCases.ResetBindings();
        }

        /// <summary>
        /// Column 0 sets the point's voltage and any other column sets its current, at the row
        /// index. Errors from parsing or from a missing selection are silently dropped.
        /// </summary>
        private void UpdateIvPoint(object sender, DataGridViewCellEventArgs e)
        {
            if (_state != FormState.CurveLoaded) return;
            try
            {
                IvCurveTestCase testCase = (IvCurveTestCase)listBoxCurve.SelectedItem;
                bool voltage = e.ColumnIndex == 0;
                int index = e.RowIndex;
                testCase.SetPoint(index, double.Parse(dataGridViewIvPoints[e.ColumnIndex, e.RowIndex].Value.ToString()), voltage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only CurveLoaded makes the point columns editable and shows the new-row line. The
        /// parameter grid's editability is fixed in SetupDataGrids.
        /// </summary>
        private void SetFormState(FormState state)
        {
            _state = state;
            bool allowIvEdit = state == FormState.CurveLoaded;
            dataGridViewIvPoints.Columns[0].ReadOnly = !allowIvEdit;
            dataGridViewIvPoints.Columns[1].ReadOnly = !allowIvEdit;
            dataGridViewIvPoints.AllowUserToAddRows = allowIvEdit;
        }

        private void CheckForPaste(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (_state != FormState.CurveLoaded) return;
                // Ctrl+V in the grid arrives as key character 22.
                if (e.KeyChar != 22) return;
                IvCurveTestCase testCase = (IvCurveTestCase)listBoxCurve.SelectedItem;
                List<char[]> delineators = new List<char[]>() { "\r\n".ToCharArray(), "\n".ToCharArray(), "\r".ToCharArray() };
                // Splitting on the characters '\r' and '\n' one at a time turns each CRLF into an
                // empty entry, and the Length > 1 filter then drops those entries along with any
                // one-character line.
                string[] lines = Clipboard.GetText().Split(delineators[0]);
                lines = lines.Where(s => s.Length > 1).ToArray();
                // The grid's new-row line is not a data row, hence the minus one. For example,
                // five pasted lines into a grid with three rows (two points plus the new row) add
                // 5 - 2 = 3 rows.
                int neededRows = lines.Count() - (dataGridViewIvPoints.Rows.Count - 1);
                for (int i = 0; i < neededRows; i++)
                {
                    dataGridViewIvPoints.Rows.Add();
                }
                int index = 0;
                foreach (string line in lines)
                {
                    // Tab-separated columns, as copied from a spreadsheet: the first is voltage
                    // and the second is current. Writing the cells also raises CellValueChanged,
                    // so UpdateIvPoint stores the same values again.
                    string[] values = line.Split("\t".ToCharArray());
                    if (values.Count() > 0)
                    {
                        testCase.SetPoint(index, double.Parse(values[0]), true);
                        dataGridViewIvPoints[0, index].Value = values[0];
                        if (values.Count() > 1)
                        {
                            testCase.SetPoint(index, double.Parse(values[1]), false);
                            dataGridViewIvPoints[1, index++].Value = values[1];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Oops, didn't like your data: " + ex.ToString());
            }
        }

        private void splitContainer3_Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void labelVocRange_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Wired to UserDeletingRow, so it runs before the grid removes the row. Removing the point
        /// at that index keeps the test case's point order aligned with the grid rows.
        /// </summary>
        private void dataGridViewIvPoints_UserDeletedRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (e.Row.Index < 0) return;
            ((IvCurveTestCase)listBoxCurve.SelectedItem).RemovePoint(e.Row.Index);
        }

        /// <summary>
        /// Every curve is emitted as a bare initializer and the whole text replaces the clipboard
        /// contents.
        /// </summary>
        private void pasteCCodeToClipboard(List<IvCurveTestCase> testCases)
        {
            StringBuilder sb = new StringBuilder();
            foreach (IvCurveTestCase testCase in testCases)
            {
                GetCurveText(sb, testCase, true);
            }
            Clipboard.SetText(sb.ToString());
        }

        private static void GetCurveText(StringBuilder sb, IvCurveTestCase testCase, bool anonymous)
        {
            // Spaces and hyphens become underscores so the curve name can serve as a C identifier,
            // for example "ID-7 a" becomes "ID_7_a".
            string curveStructureName = testCase.Name.Replace(" ", "_").Replace("-", "_");
            string structureType = "IvFitTestCase";
            if (!anonymous)
            {
                sb.Append("extern ").Append(structureType).Append(" ").Append(curveStructureName)
                    .Append("; \r\n").Append(structureType).Append(" ").Append(curveStructureName).Append(" = ");
            }

            // Layout is a voltage array, a current array and the point count. Points (0, 5) and
            // (10, 4.5) give {{0,10},{5,4.5},2}, separated by CRLFs and a tab indent.
            sb.Append("{\r\n")
                .Append("\t{").Append(string.Join(",", testCase.Points.Select(t => t.Voltage).ToArray())).Append("},\r\n")
                .Append("\t{").Append(string.Join(",", testCase.Points.Select(t => t.Current).ToArray())).Append("},\r\n")
                .Append("\t").Append(testCase.Points.Count).Append("\r\n")
                .Append("};\r\n\r\n");

        }

        private void contextMenuStripIvCurves_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == newCurveToolStripMenuItem)
            {
                AddNewCurve();
            }
            else if (e.ClickedItem == editCurveToolStripMenuItem)
            {
                EditCurve();
            }
            else if (e.ClickedItem == deleteCurveToolStripMenuItem)
            {
                DeleteCurve();
            }
            else if (e.ClickedItem == pasteCurveInCCodeToClipboarMenuItem)
            {
                List<IvCurveTestCase> testCases = new List<IvCurveTestCase>();
                // The export walks the list box items, which is every loaded curve, not just the
                // selected one.
                foreach (IvCurveTestCase testCase in listBoxCurve.Items)
                {
                    testCases.Add(testCase);
                }
                pasteCCodeToClipboard(testCases);
            }
        }

        private void getIVCurvesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lockUi = true;
            // Each grabbed curve becomes a test case named "ID-" plus its key, and is added while
            // lockUi stops StartRun from fitting on each addition.
            Dictionary<int, List<MeasurementPoint>> curves = TorvizoGrabber.GetCurves();
            foreach (int key in curves.Keys)
            {
                IvCurveTestCase testCase = new IvCurveTestCase(); 
                testCase.Name = "ID-" + key.ToString();
                foreach (MeasurementPoint point in curves[key])
                {
                    testCase.Points.Add(point);
                }
                _allTestCases.Add(testCase);
            }
            lockUi = false;
        }
    }

}
