/*
 * Drives calibration and verification of instrument scales from a Windows Forms test form. Points
 * are gathered from grid rows or test plans and measured, then fitted to a straight line, and the
 * resulting two-point calibration is written to the hardware and read back until it matches.
 * CalibratePoints measures the points and hands them to writeCalibrationFromPoints, which fits,
 * transforms, persists and calls WriteCalibration. VerifyPoints re-measures each point against a
 * tolerance band, and the menu handlers chain these per scale. The external power-supply path
 * shares the _running and _canceled flags, colours grid cells, and always ends by stopping
 * measurement and switching sources off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Fenmelin.Database;
using SolreNix.SystemB;
using Fenmelin.UI;

namespace Fenmelin.Calibration
{
    public partial class TestAndCalibration : Form, Iv300Form
    {

        #region CalibrationModule
        /// <summary>
        /// Measures every point in list order and stores each reading on its point. The first null
        /// reading returns false before anything is written. Otherwise the method returns whatever
        /// writeCalibrationFromPoints returns for the whole list.
        /// </summary>
        private bool CalibratePoints(List<ScaleTestPoint> points)
        {
            SortedList<double, ScaleTestPoint> referenceMeasurementCalibrationSortedList = new SortedList<double, ScaleTestPoint>();
            foreach (ScaleTestPoint tp in points)
            {
                tp.LastReading = MeasurePoint(tp);
                if (tp.LastReading == null)
                {
                    return false;
                }
                else
                {
                    // Aggregate readings use AverageRaw and single readings use RawValue.
                    // Assigning through the indexer means a later point with the same measured
                    // value replaces the earlier entry instead of throwing a duplicate-key
                    // exception.
                    double measured = tp.LastReading.IsAggregate ? tp.LastReading.AverageRaw : tp.LastReading.RawValue;
                    //Need to sort by calibration value, not by dataGridView position
                    referenceMeasurementCalibrationSortedList[measured] = tp;
                }
            }
            return writeCalibrationFromPoints(points);
        }
        #endregion
        /// <summary>
        /// Utility method to write given Calibration across full scale range.
        /// </summary>
        /// <param name="calibration"></param>
        private bool WriteCalibration(TwoPointCalibration calibration)
        {
            // Stays false unless a readback equals the written calibration. When _simulateHardware
            // is set, nothing is sent to the hardware and false is returned.
            bool success = false;
            if (!_simulateHardware)
            {
                bool tryAgain = true;
                // Counts attempts so that the operator is prompted only on every tenth mismatch,
                // not on each one.
                int tries = 0;
                // The loop variable is true while another try is wanted; a
                // matching readback or a Cancel at the prompt ends it.
                while (tryAgain)
                {
                    tries++;
                    // Short pause before each write attempt, including the first.
                    Thread.Sleep(200);
                    CommandResponse cr = _bci.Execute(new WriteIvCalibrationCommand(_zeroBasedChannel, calibration));
                    // A rejected write returns false at once, so the reload and Engineering-mode
                    // commands after the loop are not sent in this case.
                    if (cr.Status != CommandResponseStatus.Normal)
                    {
                        MessageBox.Show("Error writing calibration");
                        return false;
                    }

                    // ParseResponses takes responses grouped by calibration location, so the
                    // readback is collected under the single location that was just written.
                    Dictionary<CalibrationLocation, List<CommandResponse>> checkResponses = new Dictionary<CalibrationLocation, List<CommandResponse>>();
                    checkResponses.Add(calibration.MemoryLocation, new List<CommandResponse>());
                    List<object> readCCommandsForCheck = new List<object>();
                    // When _zeroBasedChannel is 255, the read commands come from the table indexed
                    // by location. Any other channel asks for the commands specific to that
                    // channel.
                    if (_zeroBasedChannel == 255)
                    {
                        readCCommandsForCheck.AddRange(ReadIvCalibrationCommand.GetReadCommands()[calibration.MemoryLocation]);
                    }
                    else
                    {
                        readCCommandsForCheck.AddRange(ReadIvCalibrationCommand.GetCalibration(_zeroBasedChannel, calibration.MemoryLocation));
                    }
                    foreach (var c in readCCommandsForCheck)
                    {
                        checkResponses[calibration.MemoryLocation].Add(_bci.Execute((UdpCommand)c));
                    }
                    TwoPointCalibration written = ReadIvCalibrationCommand.ParseResponses(checkResponses).calibrations[calibration.MemoryLocation];

                    // A mismatch between the readback and the requested calibration leaves
                    // tryAgain true, so the write is repeated.
                    if (!written.Equals(calibration))
                    {
                        // Attempts 10, 20, 30 and so on show the written and requested high and
                        // low values side by side. OK keeps retrying. Cancel ends the loop with
                        // success still false.
                        if (tries % 10 == 0)
                        {
                            tryAgain = (DialogResult.OK == MessageBox.Show(string.Format("Writing and Reading Calibration Failed!\n Try Again?\n{0},{1}\n{2},{3}\n{4},{5}\n{6},{7}",
                                written.HighPoint.MeasuredValue, calibration.HighPoint.MeasuredValue,
                                written.HighPoint.TruthValue, calibration.HighPoint.TruthValue,
                                written.LowPoint.MeasuredValue, calibration.LowPoint.MeasuredValue,
                                written.LowPoint.TruthValue, calibration.LowPoint.TruthValue
                                ),
                                "Calibration writing failure", MessageBoxButtons.OKCancel));
                        }

                    }
                    else
                    {
                        tryAgain = false;
                        success = true;
                    }
                }
                // Runs once the loop ends, whether through a match or a Cancel, so the device
                // reloads its calibration and returns to Engineering mode.
                _bci.Execute(new ReloadCalibrationCommand());
                _bci.Execute(new EnterModeCommand(IvSystemMode.Engineering));
            }
            return success;
        }

        /// <summary>
        /// Calibrates all rows of the calibration grid as one set, using each row's Tag as a
        /// ScaleTestPoint. The boolean result of CalibratePoints is ignored, so a measurement or
        /// write failure shows no message here. An exception, including a bad Tag cast, is shown as
        /// text.
        /// </summary>
        private void toolStripMenuItemAutoCalibratePoint_Click_1(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                //Pull out tagged cal point
                List<ScaleTestPoint> points = new List<ScaleTestPoint>();
                for (int i = 0; i < dataGridViewCalibrationPoints.Rows.Count; i++)
                {
                    ScaleTestPoint point = (ScaleTestPoint)dataGridViewCalibrationPoints.Rows[i].Tag;
                    points.Add(point);
                }
                this.CalibratePoints(points);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Selects the first list-view plan whose TestPlanType equals type and calls
        /// TestPlanChanged for it. When no plan matches, it resets the cursor and reports the
        /// problem itself. That is why callers simply return when they get null.
        /// </summary>
        private TestPlan SetTestPlan(String type)
        {
            TestPlan testPlan = null;
            for (int i = 0; i < listViewTestPlans.Items.Count; i++)
            {
                TestPlan candidate = (TestPlan)listViewTestPlans.Items[i].Tag;
                if (candidate.TestPlanType == type)
                {
                    testPlan = candidate;
                    listViewTestPlans.Items[i].Selected = true;
                    TestPlanChanged(testPlan);
                    break;
                }
            }
            if (testPlan == null)
            {
                Cursor = Cursors.Default;
                MessageBox.Show(String.Format("No {0} Test Plan Found.", type));
            }
            return testPlan;
        }

        private void autoCalibrateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Anything other than No, such as closing the dialog, is treated as consent.
            if (DialogResult.No == MessageBox.Show("Are you sure you want to calibrate all scales?", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            TestPlan testPlan = SetTestPlan("Calibration");
            if (testPlan == null)
            {
                return;
            }
            // Calibrates each scale in list-view order and stops at the first failure. Scales
            // calibrated earlier keep their new calibration. The CTF is disconnected only after
            // every scale succeeds.
            for (int j = 0; j < listViewScales.Items.Count; j++)
            {
                OutputChannelScale ocs = (OutputChannelScale)listViewScales.Items[j].Tag;
                List<ScaleTestPoint> points = GetCalibrationPoints(testPlan, ocs);
                if (!CalibratePoints(points))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("Error Calibrating");
                    return;
                }
            }
            DisconnectCtf();
            Cursor = Cursors.Default;
            MessageBox.Show("Autocalibration has successfully completed.");

        }
        #region VerificationModule


        /// <summary>
        /// Verifies the verification grid's rows as one set with alerts on, so a failing point is
        /// named in its own message. The success message appears only when every point passes.
        /// </summary>
        private void toolStripMenuItemVerifyScale_Click(object sender, EventArgs e)
        {
            List<ScaleTestPoint> points = new List<ScaleTestPoint>();
            for (int i = 0; i < dataGridViewVerificationPoints.Rows.Count; i++)
            {
                ScaleTestPoint point = (ScaleTestPoint)dataGridViewVerificationPoints.Rows[i].Tag;
                points.Add(point);

            }
            if (VerifyPoints(points, true))
            {
                MessageBox.Show("Verification Successful");
            }
        }

        /// <summary>
        /// Measures and verifies each point provided.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="alert"></param>
        private bool VerifyPoints(List<ScaleTestPoint> points, bool alert)
        {
            // Points are checked in order, and the first point that fails all its attempts ends
            // the method with false. Later points are then never measured. An empty list returns
            // true.
            foreach (ScaleTestPoint testPoint in points)
            {
                // The scale is looked up for each point, because its percentage settings define
                // the tolerance band.
                OutputChannelScale ocs = OutputChannelScale.GetOutputChannelScale(_dl, testPoint.ScaleId);
                bool verified = false;

                // Up to 25 measurements per point. A null reading, or one with no reference value,
                // just uses up an attempt.
                for (int k = 0; k < 25; k++)
                {
                    TestReading reading = MeasurePoint(testPoint);
                    if (reading != null)
                    {
                        if (reading.ReferenceReading != null || reading.AverageReference != null)
                        {

                            // The magnitude always comes from ReferenceReading, even for aggregate
                            // readings. A null reference gives 0, so only the full-scale term
                            // remains in the tolerance.
                            double absRef = Math.Abs(reading.ReferenceReading ?? 0);
                            
                            // For example, with a reference of 10,
                            // PercentageReadingCalibrationVerification 0.5 and
                            // PercentageFullScaleCalibrationVerification 0.02: 10 * 0.5 / 100 +
                            // 0.02 = 0.07, giving a band of 9.93 to 10.07.
                            double? extraTolerance = (absRef * ocs.PercentageReadingCalibrationVerification)/ 100 + ocs.PercentageFullScaleCalibrationVerification;

                            double? refMinusExtra = reading.IsAggregate
                                ? reading.AverageReference - extraTolerance
                                : reading.ReferenceReading - extraTolerance;
                            double? refPlusExtra = reading.IsAggregate
                                ? reading.AverageReference + extraTolerance
                                : reading.ReferenceReading + extraTolerance;

                            double? calibratedVal = reading.IsAggregate ? reading.AverageCalibrated : reading.CalibratedValue;
                            // The calibrated value must lie both inside the reference band and
                            // inside the point's expected-value limits. Lifted comparisons with a
                            // null operand are false, so a null value or bound fails the attempt.
                            if (calibratedVal >= refMinusExtra && calibratedVal <= refPlusExtra &&
                                calibratedVal >= testPoint.GetExpectedValueLowerLimit() && calibratedVal <= testPoint.GetExpectedValueUpperLimit())
                            {
                                verified = true;
                            }
                        }
                    }

                    if (verified)
                    {
                        break;
                    }
                }
                if (!verified)
                {
                    if (alert)
                    {
                        MessageBox.Show("Failed Verification Point: " + testPoint.TestPointName);
                    }
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same flow as auto-calibration, but it uses the "Calibration Verification" plan and
        /// verifies each list-view scale with alerts on. It stops at the first scale that fails.
        /// </summary>
        private void autoVerifyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            TestPlan testPlan = SetTestPlan("Calibration Verification");
            if (testPlan == null)
            {
                return;
            }
            for (int j = 0; j < listViewScales.Items.Count; j++)
            {
                OutputChannelScale ocs = (OutputChannelScale)listViewScales.Items[j].Tag;
                List<ScaleTestPoint> points = GetVerificationPoints(testPlan, ocs);
                if (!VerifyPoints(points, true))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("Error Verifying");
                    return;
                }
            }


            DisconnectCtf();
            Cursor = Cursors.Default;
            MessageBox.Show("Autoverification completed successfully.");
        }
        #endregion



        private void contextMenuStripScaleTestPoints_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void toolStripMenuItemRunTestPoints_Click(object sender, EventArgs e)
        {
            RunTestPoints();
        }
        /// <summary>
        /// Selects the first-column cell of each row in turn and calls the read button handler with
        /// null arguments. That handler must therefore find its point from the current selection,
        /// not from sender or args.
        /// </summary>
        private void RunTestPoints()
        {
            for (int i = 0; i < dataGridViewTestPoints.Rows.Count; i++)
            {
                dataGridViewTestPoints[0, i].Selected = true;
                this.buttonRead_Click(null, null);
                UpdateUI();
            }
        }

        /// <summary>
        /// DoEvents processes pending window messages, including user input, between long hardware
        /// steps. Refresh then repaints the form at once.
        /// </summary>
        private void UpdateUI()
        {
            Application.DoEvents();
            this.Refresh();
        }

        /// <summary>
        /// Runs the foldback handler once per row, selecting the row first in the same way as
        /// RunTestPoints.
        /// </summary>
        private void toolStripMenuItemRunSourceFoldback_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < dataGridViewCurrentFoldbackPoints.Rows.Count; i++)
            {
                dataGridViewCurrentFoldbackPoints[0, i].Selected = true;
                this.buttonDoFoldback_Click(null, null);
                UpdateUI();
            }
        }

        /// <summary>
        /// Both plans must exist, and the verification plan is looked up first. After
        /// SetTestPlan("Calibration") the calibration plan is the one left selected.
        /// </summary>
        private void autocalifyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            try
            {
                TestPlan verification = SetTestPlan("Calibration Verification");

                if (verification == null)
                {
                    return;
                }
                TestPlan calibration = SetTestPlan("Calibration");

                if (calibration == null)
                {
                    return;
                }

                // The scales come from the database for the current serial number and calibration
                // plan, not from the list view.
                List<OutputChannelScale> scales = OutputChannelScale.GetOutputChannelScales(_dl, _currentOutputChannelSerialNumber, calibration.DatabaseId);

                foreach (OutputChannelScale ocs in scales)
                {
                    List<ScaleTestPoint> points = GetCalibrationPoints(calibration, ocs);
                    List<ScaleTestPoint> veriPoints = GetVerificationPoints(verification, ocs);

                    bool verified = false;
                    int tries = 0;
                    bool failed = false;
                    // Verification runs only after a successful calibration, and with alerts off
                    // so no per-point popups appear. Because the check is tries > 10, a scale gets
                    // 11 calibrate attempts: after the 11th failure, tries is 11 and failed is
                    // set.
                    while (!verified && !failed)
                    {
                        tries++;
                        if (CalibratePoints(points))
                        {
                            verified = VerifyPoints(veriPoints, false);
                        }
                        if (!verified && tries > 10)
                        {
                            failed = true;
                        }
                    }
                    // The first scale that cannot be calibrated and verified stops the whole run.
                    // Scales before it keep their new calibration, and the CTF stays connected.
                    if (failed)
                    {
                        MessageBox.Show(String.Format("Failed to calibrate and verify {0}.", ocs.OutputChannelScaleName), "Calibration and Verification Failure.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                DisconnectCtf();
                MessageBox.Show("Auto calibration and verification has successfully completed.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the wait cursor is
                // always cleared.
                Cursor = Cursors.Default;
            }
        }




        /// <summary>
        /// Checks the IV system connection first, so at most one prompt is shown. The CTF is
        /// required only when needCtf is true.
        /// </summary>
        private bool validateHardware(bool needCtf)
        {

            if (_bci == null)
            {
                MessageBox.Show("Please connect to IV System");
                return false;
            }
            if (needCtf && _ctf == null)
            {
                MessageBox.Show("Please connect to CTF");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Three HVPS points at +12, +14 and +20 V plus-rail settings. Each gets a VfVoltage 10
        /// above its plus rail (22, 24 and 30) and the same DMM setup. The returned calibration is
        /// discarded.
        /// </summary>
        private void autocalibrateHVPSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScaleTestPoint cp1 = new ScaleTestPoint();
            cp1.HvpsPlusVoltage = 12;
            ScaleTestPoint cp2 = new ScaleTestPoint();
            cp2.HvpsPlusVoltage = 14;
            ScaleTestPoint cp3 = new ScaleTestPoint();
            cp3.HvpsPlusVoltage = 20;
            List<ScaleTestPoint> points = new List<ScaleTestPoint>() { cp1, cp2, cp3 };
            foreach (ScaleTestPoint p in points)
            {
                p.HvpsMinusVoltage = -3;
                p.VfVoltage = p.HvpsPlusVoltage + 10;
                p.ResistorId = 25;
                p.DmmSetupCommands = new string[] { "SENS:VOLT:RANG 1000" };
                p.DmmReadCommand = "Meas:volt:dc? 100";
                p.ScaleId = -1;
                p.RepeatCount = -1;
                p.DatabaseId = -1;
            }
            calibrateDac("HVPS_DAC", points);
        }

        /// <summary>
        /// Two output-voltage points with VfVoltage 0 and -15 on fixed rails. The resulting
        /// calibration is shown with two set values and two physical values when calibrateDac does
        /// not return null.
        /// </summary>
        private void autocalibrateOutputVoltageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScaleTestPoint cp1 = new ScaleTestPoint();
            ScaleTestPoint cp2 = new ScaleTestPoint();
            List<ScaleTestPoint> points = new List<ScaleTestPoint>();
            points.Add(cp1);
            points.Add(cp2);
            foreach (ScaleTestPoint p in points)
            {
                p.HvpsMinusVoltage = -22;
                p.HvpsPlusVoltage = 12;
                p.ResistorId = 25;
                p.DmmSetupCommands = new string[] { "SENS:VOLT:RANG 1000" };
                p.DmmReadCommand = "Meas:volt:dc? 20";
                p.ScaleId = -1;
                p.RepeatCount = -1;
                p.DatabaseId = -1;
            }
            cp1.VfVoltage = 0;
            cp2.VfVoltage = -15;
            TwoPointCalibration calibration = calibrateDac("VDAC", points);
            if (calibration != null)
            {
                MessageBox.Show(String.Format("Calibration results:\n Set Value Low: {0:0.000}, Physical Value Low: {1:0.000}\n Set Value High: {2:0.000} Physical Value High: {3:0.000}",
                    calibration.LowPoint.TruthValue, calibration.LowPoint.MeasuredValue, calibration.HighPoint.TruthValue, calibration.HighPoint.MeasuredValue));
            }
        }

        /// <summary>
        /// Calibrates a DAC by commanding known settings and measuring them with the DMM. It
        /// returns null if hardware validation or any point setup fails.
        /// </summary>
        private TwoPointCalibration calibrateDac(String calibrationLocation, List<ScaleTestPoint> points)
        {
            if (!validateHardware(true))
            {
                return null;
            }

            _bci.Execute(new EnterModeCommand(IvSystemMode.Engineering));


            // The two points map 2 to 2 and -2 to -2, so this calibration passes values through
            // unchanged. Measurements that follow therefore reflect the DAC's uncalibrated
            // behaviour.
            TwoPointCalibration unitCal = new TwoPointCalibration();
            unitCal.MemoryLocation = CalibrationLocation.GetLocation(calibrationLocation);
            unitCal.HighPoint = new CalibrationPoint();
            unitCal.HighPoint.MeasuredValue = -2;
            unitCal.HighPoint.TruthValue = -2;
            unitCal.LowPoint = new CalibrationPoint();
            unitCal.LowPoint.MeasuredValue = 2;
            unitCal.LowPoint.TruthValue = 2;
            WriteCalibration(unitCal);
            _bci.Execute(new ReloadCalibrationCommand());
            LinearFitResult result;
            TwoPointCalibration calibration;
            foreach (ScaleTestPoint p in points)
            {

                bool success = SetupTestExecution(p);
                if (!success)
                {
                    return null;
                }
                _bci.Execute(new TurnOutputChannelOn(0));


                // The roles are swapped after measuring. The DMM reference (0 if null) becomes
                // RawValue, and the commanded setting becomes ReferenceReading. This makes the fit
                // map measured output back to the setting: VfVoltage for "VDAC", HvpsPlusVoltage
                // otherwise.
                p.LastReading = handleMeasurement(p);
                double? setting = calibrationLocation == "VDAC" ? p.VfVoltage : p.HvpsPlusVoltage;
                p.LastReading.RawValue = p.LastReading.ReferenceReading ?? 0;
                p.LastReading.ReferenceReading = setting;
            }
            result = CalibrationAnalysis.GetSlopeAndIntercept(points);
            // Takes two points on the fitted line, at x = 0 and x = 1. For slope 0.98 and
            // intercept 0.1 those are (0, 0.1) and (1, 1.08). Transform then restates the
            // calibration over -20 to +20.
            calibration = new TwoPointCalibration(0, result.Intercept, 1, result.Slope + result.Intercept);
            int range = 20;
            calibration.Transform(range * -1, range);
            calibration.MemoryLocation = CalibrationLocation.GetLocation(calibrationLocation);
            // The result of WriteCalibration is not checked, so the calibration is returned and
            // displayed even if the readback never matched.
            WriteCalibration(calibration);
            _bci.Execute(new TurnOutputChannelOff(0));
            return calibration;

        }

        /// <summary>
        /// Imports a calibration plan from an XML file for the current part's output channel type.
        /// Only the imported plan is passed to LoadTestPlans. Nothing happens if the dialog is
        /// cancelled, the type id is unknown, or the import returns no id.
        /// </summary>
        private void calibrateViaFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Calibration Files (*.xml)|*.xml";
            if (DialogResult.OK != ofd.ShowDialog())
            {
                return;
            }
            int? outputChannelTypeId = Part.GetOutputChannelTypeId(_dl, _currentOutputChannelSerialNumber);
            if (!outputChannelTypeId.HasValue)
            {
                return;
            }
            int? importedId = TestPlan.LoadFromXml(ofd.FileName, outputChannelTypeId.Value, _dl);
            if (importedId.HasValue)
            {
                List<TestPlan> importedPlans = new List<TestPlan>();
                importedPlans.Add(TestPlan.GetPlanById(_dl, importedId.Value));
                LoadTestPlans(importedPlans);
            }
        }

        /// <summary>
        /// Sets the AC power flag on the IV system. It is true only for a point whose
        /// PowerSupplyModelId is 2 and whose scale name is in the set below. Any other model, or a
        /// null point, sends false. Simulated hardware sends nothing.
        /// </summary>
        private void ActivateLineFrequencySync(ScaleTestPoint point)
        {
            if (_simulateHardware)
            {
                return;
            }
            if (point != null)
            {
                bool sync = (point.PowerSupplyModelId == 2);
                if (sync)
                {

                    HashSet<String> iScales = new HashSet<string>(new String[] { "I6", "I5" });//only do this for 100a and 150 amp scales due to lines interference on the DMM
                    _bci.Execute(new SetHasAcPowerCommand(iScales.Contains(OutputChannelScale.GetOutputChannelScaleName(_dl, point.ScaleId))));
                }
                else
                {
                    _bci.Execute(new SetHasAcPowerCommand(false));
                }
            }
            else
            {
                _bci.Execute(new SetHasAcPowerCommand(false));
            }
        }
        /// <summary>
        /// Marks the row as PartialData, runs one external-supply point and writes its readings
        /// into the row. Only the passing path sets Passed and resets line-frequency sync. Every
        /// false return leaves the row at PartialData with sync still set for this point.
        /// </summary>
        private bool runExternalPowerSupplyPoint(int row, ScaleTestPoint point, bool verify)
        {
            ActivateLineFrequencySync(point);
            SetTestPointStatus(dataGridViewExternalPowerSupplyPoints, columnState.Index, row, TestStatus.PartialData);
            UpdateUI();

            bool success = SetupTestExecution(point);
            if (!success)
            {
                return false;
            }


            point.LastReading = handleMeasurement(point);

            dataGridViewExternalPowerSupplyPoints[ColumnReading.Name, row].Value = point.LastReading.RawValue;
            if (verify)
            {
                dataGridViewExternalPowerSupplyPoints[ColumnCalibratedIVReading.Name, row].Value = point.LastReading.CalibratedValue;
            }
            dataGridViewExternalPowerSupplyPoints[ColumDmmReading.Name, row].Value = point.LastReading.ReferenceReading;

            // Compares the reference reading with the point's limits. A null reference makes both
            // comparisons false, so it passes these checks.
            if (point.LastReading.ReferenceReading < point.LowerLimit)
            {
                dataGridViewExternalPowerSupplyPoints[ColumnMin.Name, row].Style.BackColor = Color.Red;
                return false;
            }

            if (point.LastReading.ReferenceReading > point.UpperLimit)
            {
                dataGridViewExternalPowerSupplyPoints[ColumnMax.Name, row].Style.BackColor = Color.Red;
                return false;
            }
            // In verify mode the calibrated reading must be within reference ± AbsoluteTolerance.
            // For example, reference 5.00 with tolerance 0.01 gives 4.99 to 5.01. Each bound cell
            // turns green or red as it is checked.
            if (verify)
            {
                double? lowerTolerance = point.LastReading.ReferenceReading - point.AbsoluteTolerance;
                double? upperTolerance = point.LastReading.ReferenceReading + point.AbsoluteTolerance;
                dataGridViewExternalPowerSupplyPoints[ColumnLowerTolerance.Name, row].Value = lowerTolerance;
                dataGridViewExternalPowerSupplyPoints[ColumnUpperTolerance.Name, row].Value = upperTolerance;
                if (point.LastReading.CalibratedValue < lowerTolerance)
                {
                    dataGridViewExternalPowerSupplyPoints[ColumnLowerTolerance.Name, row].Style.BackColor = Color.Red;
                    return false;
                }
                else
                {
                    dataGridViewExternalPowerSupplyPoints[ColumnLowerTolerance.Name, row].Style.BackColor = Color.Green;
                }

                if (point.LastReading.CalibratedValue > upperTolerance)
                {
                    dataGridViewExternalPowerSupplyPoints[ColumnUpperTolerance.Name, row].Style.BackColor = Color.Red;
                    return false;
                }
                else
                {
                    dataGridViewExternalPowerSupplyPoints[ColumnUpperTolerance.Name, row].Style.BackColor = Color.Green;
                }
            }

            SetTestPointStatus(dataGridViewExternalPowerSupplyPoints, columnState.Index, row, TestStatus.Passed);
            ActivateLineFrequencySync(null);
            UpdateUI();
            return true;
        }

        /// <summary>
        /// Runs the selected row with verification. When no row is selected, cell results are
        /// written to row 0.
        /// </summary>
        private void buttonRunPoint_Click(object sender, EventArgs e)
        {
            ScaleTestPoint point = (ScaleTestPoint)GetTag(dataGridViewExternalPowerSupplyPoints);
            int? row = GetSelectedRow(dataGridViewExternalPowerSupplyPoints);
            runExternalPowerSupplyPoint(row ?? 0, point, true);

        }

        /// <summary>
        /// Only acts when _zeroBasedChannel is 255. It writes the default calibration for the
        /// location named by the scale of the temperature-calibration grid's first row.
        /// </summary>
        private void writeDefaultRefCellCal()
        {
            if (_zeroBasedChannel == 255)
            {
                //write initial cal for volt ref cell
                ScaleTestPoint tp = (ScaleTestPoint)dataGridViewTempCal.Rows[0].Tag;
                CalibrationLocation location = _zeroBasedChannel == 255 ? CalibrationLocation.GetIv300ControllerBoardCalibrationLocations()[OutputChannelScale.GetOutputChannelScaleName(_dl, tp.ScaleId)] :
                     CalibrationLocation.GetIv300OutputChannelCalibrationLocations()[OutputChannelScale.GetOutputChannelScaleName(_dl, tp.ScaleId)];
                TwoPointCalibration unitCal = TwoPointCalibration.GetDefaultCalibration(location);
                unitCal.MemoryLocation = location;
                WriteCalibration(unitCal);
            }
        }
        /// <summary>
        /// Runs calibration, verification or both over the external power-supply grid. Failures and
        /// cancellation are thrown as exceptions and reported by the catch. The finally block ends
        /// measurement, switches each non-null source output off, clears _running and resets the
        /// cursor on every exit.
        /// </summary>
        private bool executeExternalPowerSupplyCalibration(bool calibrate, bool verify, bool continueVerificationOnFailure)
        {
            if (!_simulateHardware)
            {
                if (!validateHardware(true))
                {
                    return false;
                }
            }
            bool passed = true;
            try
            {
                if (!_simulateHardware)
                {
                    _bci.Execute(new EnterModeCommand(IvSystemMode.Engineering));
                }
                foreach (DataGridViewRow row in dataGridViewExternalPowerSupplyPoints.Rows)
                {
                    foreach (DataGridViewColumn column in dataGridViewExternalPowerSupplyPoints.Columns)
                    {
                        // Resets every cell to white so that colours from an earlier run do not
                        // mix with this one.
                        dataGridViewExternalPowerSupplyPoints[column.Index, row.Index].Style.BackColor = Color.White;
                    }
                }
                // The default reference-cell calibration is written before any point is measured,
                // so the measurements run against it.
                if (calibrate)
                {
                    //For some 300A shunts, there is no current flowing through the controller board when calibrating, which results in a garbage calibration.
                    //Work around for now by writing an incorrect but functional calibration and goes last to allow the current to be modeled.

                    writeDefaultRefCellCal();

                    SortedList<double, ScaleTestPoint> calMeasurementSortedList = new SortedList<double, ScaleTestPoint>();
                    foreach (DataGridViewRow row in dataGridViewExternalPowerSupplyPoints.Rows)
                    {
                        // _canceled is checked before each row. Setting it stops the run at the
                        // next row, not during a measurement.
                        if (_canceled)
                        {
                            throw new Exception("Canceled");
                        }
                        ScaleTestPoint point = (ScaleTestPoint)row.Tag;
                        if (point.IsCalibrationPoint)
                        {
                            if (!runExternalPowerSupplyPoint(row.Index, point, false))
                            {
                                throw new Exception("Setup or Verification Problem");
                            }
                            else
                            {
                                //Need to sort by calibration value, not by dataGridView position
                                calMeasurementSortedList[point.LastReading.RawValue] = point;
                                dataGridViewExternalPowerSupplyPoints[ColumnIsCalibrationPoint.Name, row.Index].Style.BackColor = Color.Green;
                            }
                        }
                    }
                    // The points are passed in ascending RawValue order. Two points with equal
                    // RawValue leave only the later one. The write result is not checked here.
                    writeCalibrationFromPoints(calMeasurementSortedList.Values);
                }
                if (verify)
                {
                    // Verification covers every row, not only the calibration points.
                    foreach (DataGridViewRow row in dataGridViewExternalPowerSupplyPoints.Rows)
                    {
                        if (_canceled)
                        {
                            throw new Exception("Canceled");
                        }
                        ScaleTestPoint point = (ScaleTestPoint)row.Tag;

                        bool verifyPass = runExternalPowerSupplyPoint(row.Index, point, true);
                        if (!verifyPass)
                        {
                            passed = false;
                            // With continueVerificationOnFailure set, every row is still run and
                            // false is returned at the end. Otherwise the first failure returns
                            // false at once, and the finally block still runs.
                            if (!continueVerificationOnFailure)
                            {
                                return false;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                passed = false;
                MessageBox.Show("Error: " + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                EndIvMeasurement();
                if (_agilentE633A != null)
                {
                    _agilentE633A.SetOutputPower(false);
                }
                if (_agilentB2900 != null)
                {
                    _agilentB2900.SetOutputPower(false);
                }
                if (_agilentB2900_B != null)
                {
                    _agilentB2900_B.SetOutputPower(false);
                }
                _running = false;
                setCursor(Cursors.Default);
            }
            return passed;
        }
        /// <summary>
        /// Fits a line to the points, turns it into a two-point calibration over -Range to +Range
        /// of the first point's scale, and stores the record before writing it to the device. The
        /// record is therefore saved even if WriteCalibration later returns false. All points are
        /// taken to belong to the first point's scale.
        /// </summary>
        private bool writeCalibrationFromPoints(IList<ScaleTestPoint> points)
        {
            LinearFitResult result = CalibrationAnalysis.GetSlopeAndIntercept(points);

            TwoPointCalibration cal = new TwoPointCalibration(0, result.Intercept, 1, result.Slope + result.Intercept);
            OutputChannelScale ocs = OutputChannelScale.GetOutputChannelScale(_dl, points[0].ScaleId);
            cal.Transform(ocs.Range * -1, ocs.Range);

            String name = OutputChannelScale.GetOutputChannelScaleName(_dl, points[0].ScaleId);
            // The memory location is looked up by scale name. The controller-board table is used
            // when _zeroBasedChannel is 255, and the output-channel table otherwise.
            if (_zeroBasedChannel == 255)
            {
                cal.MemoryLocation = CalibrationLocation.GetIv300ControllerBoardCalibrationLocations()[name];
            }
            else
            {
                cal.MemoryLocation = CalibrationLocation.GetIv300OutputChannelCalibrationLocations()[name];

            }
            CalibrationRecord.Persist(_dl, _currentOutputChannelSerialNumber, cal, points);
            return WriteCalibration(cal);
        }

        /// <summary>
        /// When called from a thread other than the UI thread, the call is re-invoked on the UI
        /// thread, because control properties must be set there.
        /// </summary>
        private void setCursor(Cursor cursor)
        {
            if (InvokeRequired)
            {
                SetCursorDelegate del = new SetCursorDelegate(setCursor);
                this.Invoke(del, new Object[] { cursor });
            }
            else
            {
                this.Cursor = cursor;
            }
        }

        /// <summary>
        /// Ignores clicks while a run is in progress. The clicked item chooses the mode: Run
        /// Calibration only calibrates, Run Verification only verifies, the combined item does
        /// both, and the complete-verification item verifies every row despite failures. Any
        /// exception escaping the run is swallowed.
        /// </summary>
        private void contextMenuStripExternalPowerSupply_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (_running)
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                _canceled = false;
                _running = true;
                contextMenuStripExternalPowerSupply.Hide();
                UpdateUI();
                bool calibrate = e.ClickedItem == toolStripMenuItemRunCalibration || e.ClickedItem == toolStripMenuItemRunCalibrationAndVerification;
                bool verify = e.ClickedItem == toolStripMenuItemRunVerification || e.ClickedItem == toolStripMenuItemRunCalibrationAndVerification || e.ClickedItem == runVerificationCompleteToolStripMenuItem;
                bool continueOnFailure = e.ClickedItem == runVerificationCompleteToolStripMenuItem;
                if (!executeExternalPowerSupplyCalibration( calibrate,  verify,  continueOnFailure))
                {
                    // Clears the running state on failure and leaves _canceled set.
                    _running = false;
                    _canceled = true;
                    setCursor(Cursors.Default);
                }
            }
            catch
            {

            }
        }



    }
}
