/*
 * Fills the foldback, test point and test ramp grids and runs measurement, ramp, foldback,
 * calibration and verification actions against the connected instrument, or against simulated data
 * when _simulateHardware is set. Each grid row's Tag holds its ScaleTestPoint or TestRamp, and
 * GetSelectedRow and GetTag recover that object from a single selected row or cell. The handlers
 * share _bci, _dl, _zeroBasedChannel, _currentOutputChannelSerialNumber and _isCtfConnected.
 * SetUdpClient must assign _bci before hardware runs, and each point must be measured, which sets
 * its LastReading, before programming calibration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Fenmelin.Database;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using Fenmelin.UI;
using ZedGraph;


namespace Fenmelin.Calibration
{
	/// <summary>
	/// This is all measurement and calibration related - wrapped up in a Windows application
	/// </summary>
	public partial class TestAndCalibration : Form, Iv300Form
	{
		#region Additional Implementation

		/// <summary>
		/// Set up the foldback point controls
		/// </summary>
		private void SetupFoldbackPoints(TestPlan testPlan, OutputChannelScale scale, IList<ScaleTestPoint> scaleTestPoints)
		{
			IList<ScaleTestPoint> testPoints = scaleTestPoints;

			// Clearing first makes a repeated setup replace the rows rather than append to them.
			this.dataGridViewCurrentFoldbackPoints.Rows.Clear();

			foreach (ScaleTestPoint testPoint in testPoints)
			{
				// The comparison is exact and case-sensitive, so only points typed exactly
				// "Current Foldback" get a row.
				if (testPoint.ScaleTestPointTypeName == "Current Foldback")
				{
					int rowIndex = this.dataGridViewCurrentFoldbackPoints.Rows.Add();

					this.dataGridViewCurrentFoldbackPoints[ForceVoltageColumn.Index, rowIndex].Value = testPoint.VfVoltage;

					this.dataGridViewCurrentFoldbackPoints[HvpsColumn.Index, rowIndex].Value = testPoint.HvpsPlusVoltage;
					this.dataGridViewCurrentFoldbackPoints[CurrentMinimumColumn.Index, rowIndex].Value = testPoint.LowerLimit;
					this.dataGridViewCurrentFoldbackPoints[CurrentMaximumColumn.Index, rowIndex].Value = testPoint.UpperLimit;

					// The Tag is what buttonDoFoldback_Click reads back through GetTag for each
					// row.
					this.dataGridViewCurrentFoldbackPoints.Rows[rowIndex].Tag = testPoint;
				}
			}
		}

		/// <summary>
		/// Set up the test point controls
		/// </summary>
		private void SetupTestPoints(TestPlan testPlan, OutputChannelScale scale, IList<ScaleTestPoint> testPoints)
		{
			IList<ScaleTestPoint> scaleTestPoints = testPoints;

			this.dataGridViewTestPoints.Rows.Clear();

			foreach (ScaleTestPoint testPoint in scaleTestPoints)
			{
				// Accuracy and Repeatibility points share this grid, and every other type is
				// skipped.
				if (testPoint.ScaleTestPointTypeName == "Accuracy" || testPoint.ScaleTestPointTypeName == "Repeatibility")
				{
					int rowIndex = this.dataGridViewTestPoints.Rows.Add();
					this.dataGridViewTestPoints[TestPointNameColumn.Index, rowIndex].Value = testPoint.TestPointName;
					this.dataGridViewTestPoints[TestPointNameColumn.Index, rowIndex].ToolTipText = testPoint.TestPointDescription; 
					this.dataGridViewTestPoints[TestPointMinimumValueColumn.Index, rowIndex].Value = testPoint.LowerLimit;
					this.dataGridViewTestPoints[TestPointMaximumValueColumn.Index, rowIndex].Value = testPoint.UpperLimit;

					// Any recorded pass for the current DUT shows Pass, otherwise Blank, so this
					// setup never shows Fail.
					SetTestPointStatus(this.dataGridViewTestPoints, TestPointStatusColumn.Index, rowIndex, testPoint.LastPassForCurrentDut == null ? TestStatus.Blank : TestStatus.Pass);

					this.dataGridViewTestPoints.Rows[rowIndex].Tag = testPoint;
				}
			}

			// Passing nulls reruns the selection handler so the measurement history matches the
			// selection after the repopulation; with no selection it does nothing.
			dataGridViewTestPoints_SelectionChanged(null, null);
		}

		/// <summary>
		/// Set up the test ramp controls
		/// </summary>
		private void SetupTestRamps(TestPlan testPlan, OutputChannelScale scale)
		{
			// The statuses are keyed by ramp database id for the current output channel serial
			// number.
			Dictionary<int, TestPointStatus> statuses = TestRamp.GetRampTestStatuses(_dl, _currentOutputChannelSerialNumber);
			List<TestRamp> rows = TestRamp.GetScaleTestRamps(_dl, scale.ScaleId, testPlan.DatabaseId);
			this.dataGridViewTestRamps.Rows.Clear();

			foreach (TestRamp testRamp in rows)
			{
				int rowIndex = this.dataGridViewTestRamps.Rows.Add();
				// Every row shows the scale description, so ramps of one scale look alike and only
				// their Tags tell them apart.
				this.dataGridViewTestRamps[RampNameColumn.Index, rowIndex].Value = scale.OutputChannelScaleDescription;
				this.dataGridViewTestRamps.Rows[rowIndex].Tag = testRamp;

				// A null DatabaseId is looked up as -1. Ramps with no stored status keep an empty
				// cell, and otherwise the image is picked from _statuses by the TestStatus name.
				if (statuses.ContainsKey(testRamp.DatabaseId ?? -1))
					this.dataGridViewTestRamps[TestRampStatusColumn.Index, rowIndex].Value = this._statuses.Images[statuses[testRamp.DatabaseId ?? -1].TestStatus.ToString()];
			}
		}
		#endregion

		#region Data Handling
		/// <summary>
		/// The response content is ignored, and each receipt only refreshes the status bar with the
		/// target IP, the current time and the last parsed firmware revision.
		/// </summary>
		private void IvDataReceived(CommandResponse response)
		{
			string value = String.Format("IP Address {0} - Last message received {1} - Firmware Rev {2}",
				this._bci.GetTargetIPAddress(), DateTime.Now, _firmwareVersionNumber);
			UiUtils.UpdateToolStripLabel(this.toolStripStatusLabel1, value);
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Gets the currently selected scale test point
		/// </summary>
		private ScaleTestPoint GetCurrentScaleTestPoint()
		{
			return (ScaleTestPoint)GetTag(this.dataGridViewTestPoints);
		}

		/// <summary>
		/// Returns a row index when exactly one row or exactly one cell is selected; the cell check
		/// runs second, so it wins when both apply. Any other selection gives null.
		/// </summary>
		private int? GetSelectedRow(DataGridView control)
		{
			int index = -1;
			if (control.SelectedRows.Count == 1)
			{
				index = control.SelectedRows[0].Index;
			}
			if (control.SelectedCells.Count == 1)
			{
				index = control.SelectedCells[0].RowIndex;
			}

			if (index == -1)
			{
				return null;
			}

			return index;
		}

		/// <summary>
		/// Returns the selected row's Tag or null, and callers cast it to the type they put there.
		/// </summary>
		private object GetTag(DataGridView control)
		{
			int? index = GetSelectedRow(control);

			if (index != null)
			{
				return control.Rows[index.Value].Tag;
			}

			return null;
		}

		/// <summary>
		/// Gets the currently selected test ramp
		/// </summary>
		private TestRamp GetCurrentTestRamp()
		{
			return (TestRamp)GetTag(this.dataGridViewTestRamps);
		}

		/// <summary>
		/// The selected test point has changed
		/// </summary>
		private void dataGridViewTestPoints_SelectionChanged(object sender, EventArgs e)
		{
			ScaleTestPoint point = GetCurrentScaleTestPoint();
			// A null point means there is no single selection, so the history is left unchanged.
			if (point == null)
				return;

			UpdateMeasurementHistory(point.DatabaseId, _currentOutputChannelSerialNumber);
		}

		/// <summary>
		/// Load or reload the calibration
		/// </summary>
		private void loadDefaultCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (this._bci == null)
			{
				MessageBox.Show("Please connect to an IV System First");
				return;
			}

			// The dialog gets the channel list 1 through 6 and the current command interpreter.
			CalibrationDialog dlg = new CalibrationDialog(new List<int> { 1 , 2, 3, 4, 5, 6}, this._bci);
			dlg.ShowDialog();
		}

		/// <summary>
		/// fill the info via barcodes
		/// </summary>
		private void enterBarcodeToolStripMenuItem_Click_1(object sender, EventArgs e)
		{
			SerialNumberInput serialForm = new SerialNumberInput();

			// All five serial numbers are replaced only on OK, and SerialNumberChanged then runs
			// once for the whole set.
			if (DialogResult.OK == serialForm.ShowDialog())
			{
				_currentOutputChannelSerialNumber = serialForm.OutputChannelSerialNumber;
				_currentTestFixtureSerialNumber = serialForm.TestFixtureSerialNumber;
				_currentMasterChassisSerialNumber = serialForm.MasterChassisSerialNumber;
				_currentDmm1SerialNumber = serialForm.Dmm1SerialNumber;
				_currentDmm2SerialNumber = serialForm.Dmm2SerialNumber;

				SerialNumberChanged();
			}
		}

		private void listViewTestPlans_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// No selection or a multi-selection is ignored.
				if (listViewTestPlans.SelectedItems.Count != 1)
					return;

				TestPlan testPlan = (TestPlan)listViewTestPlans.SelectedItems[0].Tag;

				TestPlanChanged(testPlan);
			} catch(Exception ex)
			{
				// Any exception from TestPlanChanged is shown in full instead of escaping the
				// event handler.
				MessageBox.Show(ex.ToString());
			}
		}
		# endregion

		#region IV 300 Function Methods

		private void findIVSystemsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FindIvSystems fInd = new FindIvSystems(this);
			fInd.ShowDialog();
		}

		/// <summary>
		/// _bci is closed but not cleared, so later null checks still see it as set.
		/// </summary>
		public void CloseUdpClient()
		{
			if (null != _bci)
			{
				_bci.Close();
			}
		}

		/// <summary>
		/// The old target's listener is unsubscribed before _bci is swapped, so IvDataReceived
		/// stays registered only for the new target. The software version is read last: for a reply
		/// "1.2.37" the text after the final dot gives 37. If the status is not Normal,
		/// _firmwareVersionNumber keeps its earlier value, and Int32.Parse throws on a non-numeric
		/// last part.
		/// </summary>
		public void SetUdpClient(BlockingCommandInterpreter bci, IPAddress hostAddress)
		{
			if (null != _bci)
			{
				IvSystemListener.GetInstance(_bci.GetTargetIPAddress(), hostAddress).Unsubscribe(hostAddress, new IvSystemListener.IvCommandResponseReceived(IvDataReceived));
			}

			_bci = bci;

			IPAddress remoteIp = _bci.GetTargetIPAddress();
			IvSystemListener.GetInstance(remoteIp, hostAddress).Subscribe(remoteIp, new IvSystemListener.IvCommandResponseReceived(IvDataReceived));
			CommandResponse response = _bci.Execute(new ReadControllerSoftwareVersion());

			if (CommandResponseStatus.Normal == response.Status)
			{
				string[] rev = ReadControllerSoftwareVersion.ParseSoftwareRev(response).Split(new char[] { '.' });
				_firmwareVersionNumber = Int32.Parse(rev.Last());
			}
		}

		private void buttonRunRamp_Click(object sender, EventArgs e)
		{
			// Both graphs are cleared first, so a run that stops early leaves them empty.
			this.zedGraphControl1.GraphPane.CurveList.Clear();
			this.zedGraphControl2.GraphPane.CurveList.Clear();
			int? selectedRow = GetSelectedRow(dataGridViewTestRamps);

			if (selectedRow == null || selectedRow < 0)
			{
				MessageBox.Show("Please select a ramp");
				return;
			}

			((DataGridViewImageCell)dataGridViewTestRamps[TestRampStatusColumn.Index, selectedRow.Value]).Value = this._statuses.Images[TestStatus.PartialData.ToString()];
			// Repainting and pumping messages makes the partial-data icon appear before the
			// blocking hardware calls start.
			this.Invalidate();
			this.Update();
			Application.DoEvents();

			// The ramp comes from the same single selection as selectedRow.
			TestRamp testPoint = GetCurrentTestRamp();
			OutputChannelScale scale = OutputChannelScale.GetOutputChannelScale(_dl, testPoint.CurrentScaleId);

			// The output channel id for the current serial number is attached to every reading
			// stored below.
			int outputChannelId = Part.GetOutputChannelId(_dl, _currentOutputChannelSerialNumber);

			// If setup fails, the run stops and the partial-data icon stays in the cell.
			if (!SetupTestExecution(testPoint))
			{
				return;
			}

			IvSweepParameterSet sweepParams = new IvSweepParameterSet();
			sweepParams.AreLightsOn = false;
			sweepParams.Autoscale = false;
			sweepParams.CurrentScale = OutputChannelScale.GetOutputChannelIndex(_dl, testPoint.CurrentScaleId);
			sweepParams.VoltageScale = OutputChannelScale.GetOutputChannelIndex(_dl, testPoint.VoltageScaleId);
			sweepParams.SweepCount = 1;
			sweepParams.StartVoltage = (float)testPoint.StartVoltage;
			sweepParams.StopVoltage = (float)testPoint.EndVoltage;
			// Example: StartVoltage 0, EndVoltage 10 and NumberOfPoints 10 give a step of 1.0.
			sweepParams.StepSize = (float)(testPoint.EndVoltage - testPoint.StartVoltage) / testPoint.NumberOfPoints;
			sweepParams.MeasurementTime = testPoint.IntegrationTime;
			sweepParams.SinkingLimit = 20.0f;
			sweepParams.SourcingLimit = 20.0f;

			List<MeasurementPoint> points = null;
			// The simulated sweep is a 0.5 resistance with noise arguments 0.001 and 0.21, and on
			// this path the status cell is not cleared.
			if (_simulateHardware)
			{
				double multi = 0.5;
				points = this.FakeResistor(sweepParams, multi, 0.001, 0.21);
			}
			else
			{
				dataGridViewTestRamps[TestRampStatusColumn.Index, selectedRow.Value].Value = "";

				//enter engineering mode
				CommandResponse response = this._bci.Execute(new EnterModeCommand(SolreNix.SystemB.IvSystemMode.Engineering));
				// The ramp command is sent only after engineering mode is entered with a Normal
				// response.
				if (response.Status != SolreNix.SystemB.CommandResponseStatus.Normal)
				{
					MessageBox.Show("Failed to enter engineering mode");
					return;
				}

				// The sweep command receives the channel as _zeroBasedChannel + 1.
				response = this._bci.Execute(new EngineeringVoltageRampCommand(new IvChannelExecuteSweepEventArgs(this._zeroBasedChannel + 1, sweepParams)));

				if (CommandResponseStatus.Normal == response.Status)
				{
					points = VoltageRampCommand.ParseResponse(response);
					if (points.Count < 1)
					{
						MessageBox.Show("No data points in curve");
						return;
					}
				}
				else
				{
					MessageBox.Show("Curve Failed");
					return;
				}
			}

			// One TEST_RAMP_RESULT row is created per run, and its returned id links all readings
			// and the FunctionalSuite results.
			int testRampResultId = _dl.InsertRecord("insert into TEST_RAMP_RESULT(TEST_RAMP_ID,TEST_RAMP_RESULT_TIMESTAMP) values(@0,@1)", new object[] {
				testPoint.DatabaseId, DateTime.Now
			});

			// Each point is stored twice under the same sequence number starting at 1: the voltage
			// under the voltage scale id and the current under the current scale id. A NaN value
			// is stored as 0.0.
			int i = 1;
			foreach(var p in points)
			{
				TestReading.InsertTestReading(_dl, testRampResultId, i, outputChannelId, testPoint.VoltageScaleId, float.IsNaN(p.Voltage) ? 0.0f : p.Voltage, this._softwareVersionNumber, this._firmwareVersionNumber);
				TestReading.InsertTestReading(_dl, testRampResultId, i, outputChannelId, testPoint.CurrentScaleId, float.IsNaN(p.Current) ? 0.0f : p.Current, this._softwareVersionNumber, this._firmwareVersionNumber);
				i++;
			}

			FunctionalSuite suite = new FunctionalSuite(_dl, testRampResultId, scale, points);

			// A ramp passes only when the maximum, minimum and residual checks all pass.
			TestStatus status = (suite.MaximumValuePassed && suite.MinimumValuePassed && suite.ResidualTestPassed) ? TestStatus.Pass : TestStatus.Fail;
			((DataGridViewImageCell)dataGridViewTestRamps[TestRampStatusColumn.Index, selectedRow.Value]).Value = this._statuses.Images[status.ToString()];			

			if (null != this._bci)
			{
				// The channel is switched off after grading and before plotting.
				this._bci.Execute(new TurnOutputChannelOff(_zeroBasedChannel));
			}

			this.zedGraphControl2.GraphPane.Legend.IsVisible = false;
			this.zedGraphControl2.GraphPane.AddCurve("min", suite.Bounds.MinimumLevel, Color.Black, SymbolType.None);
			this.zedGraphControl2.GraphPane.AddCurve("max", suite.Bounds.MaximumLevel, Color.Black, SymbolType.None);
			this.zedGraphControl2.GraphPane.AddCurve("vals", GetPointPairList(points), Color.Black);

			// The full-range graph's color reflects only the minimum and maximum checks, not the
			// residual check.
			Color colorPass = (suite.MinimumValuePassed && suite.MaximumValuePassed) ? Color.Green : Color.Red;

			this.zedGraphControl2.GraphPane.Title.Text = String.Format("Full Range Test");
			this.zedGraphControl1.GraphPane.XAxis.Title.Text = "Voltage";
			this.zedGraphControl1.GraphPane.YAxis.Title.Text = "Current";

			this.zedGraphControl2.GraphPane.Chart.Fill.Color = colorPass;
			this.zedGraphControl2.GraphPane.XAxis.Scale.MinorStepAuto = true;
			this.zedGraphControl2.GraphPane.XAxis.Scale.MajorStepAuto = true;
			zedGraphControl2.AxisChange();
			zedGraphControl2.Invalidate();

			// Subtracting the fitted current in place turns the points into residuals for the
			// second graph. Index i pairs with FittedCurrent by position, so FittedCurrent needs
			// at least as many entries as points. The full-range curve is unaffected because
			// GetPointPairList copied the values into new PointPairs.
			i = 0;
			foreach (var p in points)
			{
				p.Current -= (float)suite.Bounds.FittedCurrent[i].Y;
				++i;
			}

			this.zedGraphControl1.GraphPane.Legend.IsVisible = false;
			this.zedGraphControl1.GraphPane.AddCurve("lower", suite.Bounds.LowerBounds, Color.Black, SymbolType.None);
			this.zedGraphControl1.GraphPane.AddCurve("upper", suite.Bounds.UpperBounds, Color.Black, SymbolType.None);
			this.zedGraphControl1.GraphPane.AddCurve("vals", GetPointPairList(points), Color.Black);

			colorPass = suite.ResidualTestPassed ? Color.Green : Color.Red;

			this.zedGraphControl1.GraphPane.Chart.Fill.Color = colorPass;
			this.zedGraphControl1.GraphPane.Title.Text = String.Format("Residual Test");
			this.zedGraphControl1.GraphPane.XAxis.Title.Text = "Voltage";
			this.zedGraphControl1.GraphPane.YAxis.Title.Text = "Current";
			this.zedGraphControl1.GraphPane.XAxis.Scale.MinorStepAuto = true;
			this.zedGraphControl1.GraphPane.XAxis.Scale.MajorStepAuto = true;
			zedGraphControl1.AxisChange();
			zedGraphControl1.Invalidate();
		}

		/// <summary>
		/// Voltage steps from StartVoltage by StepSize while it stays at or below StopVoltage. Each
		/// value comes from SimpleRNG.GetNormal around the ideal voltage and around voltage divided
		/// by resistance; for example, 2 V at 0.5 centers the current on 4. Because currentOffset
		/// is 0, it adds nothing.
		/// </summary>
		private List<MeasurementPoint> FakeResistor(IvSweepParameterSet sweepParams, double resistance, double vNoise, double iNoise)
		{
			int currentOffset = 0;

			List<MeasurementPoint> points = new List<MeasurementPoint>();
			for (float voltageForSim = sweepParams.StartVoltage; voltageForSim <= sweepParams.StopVoltage; voltageForSim += sweepParams.StepSize)
			{
				double noisyVoltage = TestSimpleRNG.SimpleRNG.GetNormal(voltageForSim, vNoise);
				double noisyCurrent = TestSimpleRNG.SimpleRNG.GetNormal(voltageForSim / resistance, iNoise);

				points.Add(new MeasurementPoint((float)noisyVoltage, (float)noisyCurrent + currentOffset));
			}
			return points;
		}

		/// <summary>
		/// Each point becomes a new PointPair with voltage as X and current as Y.
		/// </summary>
		private PointPairList GetPointPairList(List<MeasurementPoint> points)
		{
			PointPairList value = new PointPairList();
			foreach (var p in points)
			{
				value.Add(new PointPair(p.Voltage, p.Current));
			}

			return value;
		}
		#endregion

		#region Foldback

		/// <summary>
		/// Perform the Foldback tests
		/// </summary>
		private void buttonDoFoldback_Click(object sender, EventArgs e)
		{
			// Selecting the first cell makes GetTag return the first row's point, which sets up
			// test execution once for the whole run. This needs at least one row.
			dataGridViewCurrentFoldbackPoints.CurrentCell = dataGridViewCurrentFoldbackPoints[0, 0];
			ScaleTestPoint testPoint = (ScaleTestPoint)GetTag(this.dataGridViewCurrentFoldbackPoints);

			if (testPoint == null)
			{
				return;
			}

			if (!SetupTestExecution(testPoint))
			{
				return;
			}

			PointPairList listUpper = new PointPairList();
			PointPairList listLower = new PointPairList();
			PointPairList stepsMeasured = new PointPairList();

			for (int row = 0; row < dataGridViewCurrentFoldbackPoints.Rows.Count; ++row)
			{
				// Moving CurrentCell to each row is how GetTag reads that row's point.
				dataGridViewCurrentFoldbackPoints.CurrentCell = dataGridViewCurrentFoldbackPoints[0,row];
				testPoint = (ScaleTestPoint)GetTag(this.dataGridViewCurrentFoldbackPoints);

				if (testPoint == null || row < 0)
					continue;

				TestReading reading = handleMeasurement(testPoint);
				//does a test
				if (_simulateHardware)
				{
					// In simulation, the reading is the limit midpoint, so it always passes; for
					// example, limits 1.0 and 3.0 give 2.0.
					reading.CalibratedValue = (testPoint.LowerLimit + testPoint.UpperLimit) / 2;
				}

				// The limits are inclusive, and a null CalibratedValue makes both comparisons
				// false, so the row fails.
				bool passed = reading.CalibratedValue >= testPoint.LowerLimit && reading.CalibratedValue <= testPoint.UpperLimit;

				//record the data/ results
				dataGridViewCurrentFoldbackPoints[CurrentColumn.Index, row].Value = reading.CalibratedValue.ToString();
				dataGridViewCurrentFoldbackPoints[PassedTestColumn.Index, row].Value = passed;

				// X is the HVPS+ voltage, with null plotted as 0, and a null measured value is
				// plotted as 0 too.
				listUpper.Add(testPoint.HvpsPlusVoltage.GetValueOrDefault(), (double)testPoint.UpperLimit);
				listLower.Add(testPoint.HvpsPlusVoltage.GetValueOrDefault(), (double)testPoint.LowerLimit);
				stepsMeasured.Add(testPoint.HvpsPlusVoltage.GetValueOrDefault(), reading.CalibratedValue.GetValueOrDefault());

				// The curves are rebuilt from the growing lists after each row, and Refresh
				// repaints immediately, so the plot grows during the run.
				zedGraphControlCurrentFoldback.GraphPane.CurveList.Clear();
				zedGraphControlCurrentFoldback.GraphPane.AddCurve("Max", listUpper, Color.Red);
				zedGraphControlCurrentFoldback.GraphPane.AddCurve("Min", listLower, Color.Orange);
				zedGraphControlCurrentFoldback.GraphPane.AddCurve("Measured", stepsMeasured, Color.Black);
				zedGraphControlCurrentFoldback.Refresh();
			}
		}
		#endregion

		#region Iv 300 functions
		/// <summary>
		/// Indices 0 through 5 are set to 0 V before the selected channel is turned off. Nothing is
		/// sent in simulation.
		/// </summary>
		private void EndIvMeasurement()
		{
			if (!_simulateHardware)
			{
				for (int i = 0; i < 6; ++i)
				{
					this._bci.Execute(new SetOutputVoltageCommand(i, 0.0f));
				}

				this._bci.Execute(new TurnOutputChannelOff(_zeroBasedChannel));
			}
		}
        #endregion

		private void DisconnectCtf()
		{
			// This acts only after clickToolStripMenuItem_Click has completed its state sequence.
			if (_isCtfConnected)
			{
				_ctf.SetState(0, false, false, true);   
			}
		}

		#region Calibration

		private void buttonReadCalibration_Click(object sender, EventArgs e)
		{
			ScaleTestPoint point = (ScaleTestPoint)GetTag(this.dataGridViewCalibrationPoints);
			int? selectedRow = GetSelectedRow(this.dataGridViewCalibrationPoints);

			if (point == null || selectedRow == null || selectedRow < 0)
			{
				MessageBox.Show("Please select a point first");
				return;
			}

			TestReading value = MeasurePoint(point);

			if (null == value)
				return;
		
			dataGridViewCalibrationPoints[InstrumentVoltageColumn.Index, selectedRow.Value].Value = value.RawValue.ToString();
			// A missing reference reading shows as -1.
			dataGridViewCalibrationPoints[DmmReadingColumn.Index, selectedRow.Value].Value = (value.ReferenceReading ?? -1).ToString();
		}

		/// <summary>
		/// Returns null, leaving LastReading unchanged, if setup fails. Otherwise the reading is
		/// stored in LastReading for the two-point programming step before the output is shut down.
		/// </summary>
		private TestReading MeasurePoint(ScaleTestPoint point)
		{
			if (!SetupTestExecution(point))
			{
				return null;
			}

			TestReading reading = handleMeasurement(point);
			point.LastReading = reading;
			EndIvMeasurement();

			return reading;
		}

        private void contextMenuStripCalibration_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == this.toolStripMenuItemProgramAllPoints)
			{
				// Keying by raw value sorts the points ascending, and an equal raw value
				// overwrites the earlier entry, so two points with identical raw readings count as
				// one. Every row must already have a LastReading.
				SortedList<double, ScaleTestPoint> points = new SortedList<double, ScaleTestPoint>();

				for (int row = 0; row < dataGridViewCalibrationPoints.Rows.Count; ++row)
				{
					ScaleTestPoint point = (ScaleTestPoint)dataGridViewCalibrationPoints.Rows[row].Tag;
					points[point.LastReading.RawValue] = point;
				}

				// Exactly two distinct raw readings are required.
				if (points.Count != 2)
				{
					MessageBox.Show("Only two point calibration supported!");
					return;
				}

				TestReading reading1 = points.Values[0].LastReading;
				TestReading reading2 = points.Values[1].LastReading;
				// Both readings must have a ReferenceReading, because the nullable casts need a
				// value.
				TwoPointCalibration calSet = new TwoPointCalibration((float)reading1.RawValue, (float)reading1.ReferenceReading, (float)reading2.RawValue, (float)reading2.ReferenceReading);

				OutputChannelScale outputChannelScale = OutputChannelScale.GetOutputChannelScale(this._dl, points.Values[0].ScaleId);
				// The range passed is symmetric about zero; for example, Range 10 gives -10 to 10.
				calSet.Transform(outputChannelScale.Range * -1, outputChannelScale.Range);
				string scaleName = OutputChannelScale.GetOutputChannelScaleName(this._dl, points.Values[0].ScaleId);
				// The scale name must be a key in the location table.
				calSet.MemoryLocation = CalibrationLocation.GetIv300OutputChannelCalibrationLocations()[scaleName];
				this.WriteCalibration(calSet);
			}
		}
		#endregion

		#region Verification
		private void buttonVerify_Click(object sender, EventArgs e)
		{
			ScaleTestPoint point = (ScaleTestPoint)GetTag(this.dataGridViewVerificationPoints);
			int? selectedRow = GetSelectedRow(this.dataGridViewVerificationPoints);

			if (point == null || selectedRow == null || selectedRow < 0)
			{
				MessageBox.Show("Please select a point first");
				return;
			}

			OutputChannelScale scale = OutputChannelScale.GetOutputChannelScale(_dl, point.ScaleId);

			TestReading value  = this.MeasurePoint(point);

			if (null == value)
				return;

			// With no reference reading, nothing is written to the row.
			if (value.ReferenceReading != null)
			{
				double referenceReadingABS = Math.Abs((double)value.ReferenceReading);
				// The tolerance is |reference| times the reading percentage over 100, plus the
				// full-scale figure as is. Example: a reference of -5.0 with 0.1 and 0.002 gives
				// 0.007, for limits of -5.007 and -4.993.
				double? tolerance = (referenceReadingABS * scale.PercentageReadingCalibrationVerification / 100.0) + scale.PercentageFullScaleCalibrationVerification;
				// tolerance holds the half-width. The bounds are upperLimit and lowerLimit.
				double? upperLimit = (double)value.ReferenceReading + tolerance;
				double? lowerLimit = (double)value.ReferenceReading - tolerance;

				dataGridViewVerificationPoints[VerificationCalibratedReadingColumn.Index, selectedRow.Value].Value = value.CalibratedValue.ToString();
				dataGridViewVerificationPoints[VerificationMeterReadingColumn.Index, selectedRow.Value].Value = value.ReferenceReading.ToString();
				dataGridViewVerificationPoints[VerificationLowerLimitColumn.Index, selectedRow.Value].Value = lowerLimit;
				dataGridViewVerificationPoints[VerificationUpperLimitColumn.Index, selectedRow.Value].Value = upperLimit;

				bool passed = false;
				// A pass needs the calibrated value inside the reference tolerance band and inside
				// the point's own expected-value limits; a null value fails both.
				if (value.CalibratedValue >= lowerLimit && value.CalibratedValue <= upperLimit)
				{
					if (value.CalibratedValue >= point.GetExpectedValueLowerLimit() && value.CalibratedValue <= point.GetExpectedValueUpperLimit())
					{
						passed = true;
					}
				}

				((DataGridViewCheckBoxCell)dataGridViewVerificationPoints[VerificationPassedColumn.Index, selectedRow.Value]).Value = passed;
			}
		}
		#endregion

		private void engineeringModeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Iv300Engineering eng = new Iv300Engineering(_bci);
			eng.Show();
		}

		/// <summary>
		/// Channel changed
		/// </summary>
		private void channelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The sender's Tag must hold an int channel index. Clicking the checked item keeps the
			// channel and unchecks the others.
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			if (item.Checked == false)
			{
				item.Checked = true;
				this._zeroBasedChannel = (int)item.Tag;
			}

			foreach (ToolStripMenuItem subItem in _channelMenuItems)
			{
				if (subItem.Equals(item) == false)
				{
					subItem.Checked = false;
				}
			}
		}

		private void connectToCTFToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// After opening, the same state sequence as the click handler runs.
			_ctf.Open();
			clickToolStripMenuItem_Click(null, null);
		}
		
		private void clickToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// The flag stays false until all three state changes succeed, so any exception
				// leaves it false. The two 200 ms sleeps block the UI thread.
				_isCtfConnected = false;
				this._ctf.SetState(false, false, false, false, false, false, false, false, false, true, false, false, true);   
				Thread.Sleep(200);
				this._ctf.SetState(false, false, false, false, false, false, false, false, true, false, false, false, true);
				Thread.Sleep(200);
				this._ctf.SetState(false, false, false, false, false, false, false, false, false, false, false, false, true);
				_isCtfConnected = true;
			} catch
			{
				_isCtfConnected = false;
				MessageBox.Show("Failed to connect to CTF.");
			}
		}
	}
}
