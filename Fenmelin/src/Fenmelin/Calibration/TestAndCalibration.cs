/*
 * Runs single test and calibration measurements on one output channel, writes each reading to the
 * TEST_READING table, and fills the test plan grids for the selected scale. handleMeasurement
 * drives a measurement in a fixed order. SetupTestPoint configures the channel through _bci
 * commands and ramps the plus supply. HandleExternalPowerSupply sets up any external supply. Read
 * or ReadHeatSinkThermistor then takes the readings, and RecordMeasurement stores each one. A
 * finally block then calls EndMeasurement and disconnects the supply objects. When
 * _simulateHardware is set, the hardware commands are skipped and random readings are produced.
 * The listViewScales selection handler loads the test points of the chosen scale and plan and
 * passes them to each grid builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Fenmelin.Agilent;
using Fenmelin.Calibration;
using Fenmelin.Database;
using Fenmelin.UI;
using Fenmelin.Hardware;
using SolreNix;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication;

namespace Fenmelin.Calibration
{
    public partial class TestAndCalibration : Form, Iv300Form
    {
        /// <summary>
        /// Takes one reading, or repeatCount readings, of voltage or current on the scale given by
        /// scaleIndex. Each channel reading is paired with a multimeter reference and recorded when
        /// scaleTestPointId is above -1. With repeat set, it returns the aggregate reading;
        /// otherwise it returns the reading from the last pass.
        /// </summary>
        private TestReading Read(int scaleTestPointId,
												int ivAverages, 
												int scaleIndex, 
                                                bool voltage, 
												bool current, 
												bool repeat, 
												int? repeatCount, 
												IEnumerable<String> flukeSetupCommands,
                                                String flukeReadCommand,
                                                ScaleTestPoint point,
                                                Boolean enterLowCurrentScale = false)
        {
            // With repeat set, the aggregate reading is created before any pass so that its
            // AggregateReadingId can become the parent id of every single reading. Without repeat,
            // parentId is null and the readings are stored with no aggregate link.
            var repeatReading = repeat ? new TestReading(_dl, true, _currentOutputChannelSerialNumber) : null;
			
			var parentId = (repeatReading != null) ?  repeatReading.AggregateReadingId  : (int?)null;
            // A non-repeat call always makes exactly one pass. With repeat set and a null
            // repeatCount, the lifted comparison i < null is false, so the loop makes no passes.
            repeatCount = repeat ? repeatCount : 1;
            if (!_simulateHardware)
            {
                // _dmm1 is created once and kept across calls, but _dmmSet is rebuilt as a
                // one-element list on each call. The Sum and Average over it below therefore equal
                // that single meter's value.
                if (_dmm1 == null)
                {
                    _dmm1 = new FlukeMultimeter(0, flukeMeterAddress1);
                }
                _dmmSet = new List<FlukeMultimeter> { _dmm1 };
            }

            // Setup commands go to every meter in list order, and null or empty entries are
            // skipped. No commands are sent in simulation.
            if (flukeSetupCommands != null && !_simulateHardware)
            {
                foreach (var command in flukeSetupCommands)
                {
                    if (!String.IsNullOrEmpty(command))
                    {
                        _dmmSet.ForEach(dmm => dmm.WriteString(command));
                    }
                }
            }
            // The low current switch, with its 20 second wait, happens once before the loop. It is
            // undone by ResetResistor after the loop, not after each pass.
            if (enterLowCurrentScale)
            {
                EnterLowCurrentScale();
            }
            TestReading ret = null;
            for (int i = 0; i < repeatCount; i++)
            {
                // A fresh reading is made on each pass, so after the loop ret holds only the last
                // pass.
                ret = new TestReading();

                // This voltage read uses flag 2 and its response is discarded. The stored voltage
                // value comes from the flagged read further down.
                if (voltage && !_simulateHardware)
                {
                    _bci.Execute(new ReadPhyscialFixedScaleCommand(_zeroBasedChannel, (byte)2, (byte)scaleIndex, (byte)ivAverages));
                }

                if (current && !_simulateHardware)
                {

					// In current mode the meter is triggered and queried before the channel read
					// with flag 1. That reference value is replaced below whenever the read
					// command is not blank.
					if ( !String.IsNullOrEmpty (flukeReadCommand))
					{
                        _dmmSet.ForEach(dmm => dmm.TriggerCurentRead(flukeReadCommand));
                        ret.ReferenceReading = _dmmSet.Sum(dmm => dmm.QueryCurrent(flukeReadCommand));
                    }

                    _bci.Execute(new ReadPhyscialFixedScaleCommand(_zeroBasedChannel, (byte)1, (byte)scaleIndex, (byte)ivAverages));
                }

                if (!_simulateHardware)
                {

					// A null read command leaves ReferenceReading as it is. A non-null but empty
					// or whitespace command stores the fixed value 17 instead.
					if (flukeReadCommand !=null)
					{
						if (!_simulateHardware && !String.IsNullOrWhiteSpace(flukeReadCommand))
						{
                            _dmmSet.ForEach(dmm => dmm.TriggerCurentRead(flukeReadCommand));
						    // For current, the reference is summed over the meters in _dmmSet; for
						    // voltage, it is averaged.
						    ret.ReferenceReading = current ? _dmmSet.Sum(dmm => dmm.QueryCurrent(flukeReadCommand)) : _dmmSet.Average(dmm => dmm.QueryVoltage(flukeReadCommand));
                        }
                        else
						{
							ret.ReferenceReading = 17;
						}
					}

					// The flag is 2 for voltage, 1 for current and -1 when neither is asked for,
					// as with the "None" scale. With -1 no channel read is made, and the pass
					// keeps only the reference value.
					var voltageCurrentFlag = voltage ? (sbyte)2 : current ? (sbyte)1 : (sbyte)(-1);

					if (voltageCurrentFlag > -1)
					{
					    // Channel 255 takes the reference cell path instead of the fixed scale
					    // command. There, RawValue and CalibratedValue both get the cell's voltage
					    // or current, and AggregateReadingId is not set on the reading.
					    if (_zeroBasedChannel != 255) {
					        var commandResponse = _bci.Execute(new ReadPhyscialFixedScaleCommand(_zeroBasedChannel, (byte)voltageCurrentFlag, (byte)scaleIndex, (byte) ivAverages));
					        // On any status other than Normal, ret becomes null, so this pass is
					        // neither recorded nor added to the aggregate. The loop still goes on
					        // with the remaining passes.
					        if (commandResponse.Status == CommandResponseStatus.Normal) {
					            ret.AggregateReadingId = parentId;
					            ret.CalibratedValue = ReadPhyscialFixedScaleCommand.ParseCalibratedValue(commandResponse);
					            ret.RawValue = ReadPhyscialFixedScaleCommand.ParseRawValue(commandResponse);
					        } else {
					            ret = null;
					            MessageBox.Show("Error reading scale");
					        }
					    } else {
					        var commandResponse = _bci.Execute(new ReadRefCellCommand());
					        if (commandResponse.Status == CommandResponseStatus.Normal) {
					            var measurementPoint = ReadRefCellCommand.ParseResponse(commandResponse);

					            ret.RawValue = voltage ? measurementPoint.Voltage : measurementPoint.Current;
					            ret.CalibratedValue = ret.RawValue;
					        } else {
					            ret = null;
					            MessageBox.Show("Error reading scale");
					        }
					    }
					}


                }
                else
                {
                    // Simulation waits 50 ms per pass for a repeat run of more than one pass, and
                    // 1 second otherwise.
                    UpdateUI();
                    Thread.Sleep(repeatCount > 1 ? 50 : 1000);

                    var random = new Random();
                    // base_V falls in the range -2 to 2 and the calibrated value is ten times it.
                    // For example, 0.5 gives 5.0, and the reference is drawn by GetNormal from 5.0
                    // and 0.001.
                    var base_V = random.NextDouble() * 4.0 - 2.0;
                    var base_A = base_V * 10.0;
                    ret = new TestReading
                        {
                            RawValue = base_V,
                            CalibratedValue = base_A,
                            ReferenceReading = TestSimpleRNG.SimpleRNG.GetNormal(base_A, 0.001),
                            AggregateReadingId = parentId
                        };

                }

                // An id of -1 means read without recording. The aggregate index is i + 1 only when
                // a parent exists, so three repeats are stored with indices 1, 2 and 3.
                if (ret != null && scaleTestPointId > -1)
                {

                    RecordMeasurement(scaleTestPointId, 
                                        ret, 
                                        parentId, 
                                        parentId != null ? i + 1 : (int?)null);
                    if (repeat)
                    {
                        repeatReading.AggregateReadings.Add(ret);
                    }
                }
            }

            // Runs after every call, so a low current scale never stays switched once Read
            // returns.
            ResetResistor();

            if (repeat)
            {
                // Aggregation runs over the readings added in the loop, before outliers are
                // removed and the result is persisted through _dl.
                repeatReading.Aggregate();
				// These settings work pretty well for every scale except the low current scales
                repeatReading.KickoutOutlierData(0.75, 0.25 / 100.0);
                repeatReading.Persist(_dl);
            }

            return repeat ? repeatReading : ret;
        }
		// This is used by the temperature sense byte from the heat sink thermistor required
		// to tell the master what array it is using.  The could be as high as 6 locations (3 for each array)
		// so each iteration gets compared before the next one is executed.  Also note
		// each thermister has a unique temperature offset for a given Vf so this is handled
		// better this way
		TestReading ReadHeatSinkThermistor(int scaleTestPointId, int thermistorIndex)
		{
			List<TestReading> measurements = null;
			if (!_simulateHardware)
			{
				// One command returns a list of thermistor readings, and thermistorIndex picks the
				// entry to record and return.
				var commandResponse = _bci.Execute(new ReadHeatSinkThermistorCommand(_zeroBasedChannel));
				if (commandResponse.Status == CommandResponseStatus.Normal)
				{
					measurements = ReadHeatSinkThermistorCommand.GetMeasurements(commandResponse);
				}
				else
				{
					MessageBox.Show("Error reading heat sink thermocouple");
				}
			}
			else
			{
				// Simulation builds a one-element list from a raw value of -1.95 passed through
				// HeatSinkThermistor.Calibrate. It forces index 0 so that the lookup below stays
				// in range.
				double rawValue = -1.95;
				thermistorIndex = 0;
				measurements = new List<TestReading>
					{
						new TestReading {RawValue = rawValue, CalibratedValue = Fenmelin.Hardware.HeatSinkThermistor.Calibrate(rawValue)}
					};
			}

			// The reading is recorded under the given test point id with no aggregate id or index.
			if (measurements != null)
				RecordMeasurement(scaleTestPointId, measurements[thermistorIndex]);
			return measurements[thermistorIndex];
		}

        /// <summary>
        /// Runs one scale test point from start to end and returns its reading. It returns null
        /// when setup fails, when an exception is caught, or when the scale name matches no case.
        /// The finally block runs on every one of these exits.
        /// </summary>
        private TestReading handleMeasurement(ScaleTestPoint scaleTestPoint)
        {
            try
            {
                // A RepeatCount of -1 means a single reading; any other value, 0 included, turns
                // on aggregation. For example, 5 produces five stored readings plus one aggregate.
                var repeat = scaleTestPoint.RepeatCount != -1;
                var repeatCount = repeat ? scaleTestPoint.RepeatCount : 1;

				byte ivAverages=1;
				// A null IntegrationTimeId counts as 0. Ids 0 to 3 map to 17, 7, 13 and 160
				// averages, and any other id keeps 1.
				switch (scaleTestPoint.IntegrationTimeId.GetValueOrDefault())
				{
					case 0:
						ivAverages = 17;
						break;
					case 1:
						ivAverages = 7;
						break;
					case 2:
						ivAverages = 13;
						break;
					case 3:
						ivAverages = 160;
						break;
				}

                // On failure the method returns at once, but the finally block still turns the
                // channel off.
                if (!SetupTestPoint(scaleTestPoint))
                {
                    MessageBox.Show("Setting up measurement failed");
                    return null;
                }
				// The dispatch below is chosen by this scale name, not by ScaleId. "V" and "V0"
				// both read voltage at scale index 0, and "I" and "I0" both read current at index
				// 0.
				String scaleName = OutputChannelScale.GetOutputChannelScaleName(_dl,(int)scaleTestPoint.ScaleId);

				//Heat Sink 1 and 2 are not connected, but cannot be None, because None Calibration Is a BDD and Not Allowed
				switch (scaleName)
				{
					// Only the heat sink scale names route to the thermistor read; every other
					// matched name goes through Read.
					case "HEAT_SINK_TEMP_1":
						{
							return ReadHeatSinkThermistor(scaleTestPoint.DatabaseId, 0);
						}
					case "HEAT_SINK_TEMP_2":
						{
							// The second heat sink scale reads thermistor index 1.
							return ReadHeatSinkThermistor(scaleTestPoint.DatabaseId, 1);
						}
					case "V":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 0, true, false, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "I":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 0, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "V0":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 0, true, false, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "V1":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 1, true, false, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "V2":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 2, true, false, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "I0":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 0, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "I1":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 1, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "I2":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 2, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "I3":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 3, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
					case "I4":
						{
							// The I4 to I6 scales pass enterLowCurrentScale. Read then switches
							// the sense resistor to the low current state.
							return Read(scaleTestPoint.DatabaseId, ivAverages, 4, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint, true);
						}
					case "I5":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 5, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint, true);
						}
					case "I6":
						{
							return Read(scaleTestPoint.DatabaseId, ivAverages, 6, false, true, repeat, repeatCount, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint, true);
						}
					// "None" asks for neither voltage nor current, so Read sends no channel
					// command. The -1 averages and scale index are never used, and only the
					// multimeter setup and reference read take place. The count of 0 is ignored
					// because repeat is false.
					case "None":
						{
							return Read(scaleTestPoint.DatabaseId, -1, -1, false, false, false, 0, scaleTestPoint.DmmSetupCommands, scaleTestPoint.DmmReadCommand, scaleTestPoint);
						}
				}
            }
            catch (Exception ex)
            {
                // The exception is handed to a new FenmelinException, which is not thrown, and
                // null is returned in place of a reading.
                new FenmelinException(ex);
                return null;
            }
            finally
            {
                // EndMeasurement runs before the disconnects so that each external supply is
                // switched off and zeroed while still connected. Setting the fields to null makes
                // the next HandleExternalPowerSupply call create new supply objects.
                EndMeasurement();
                if (_agilentE633A != null)
                {
                    _agilentE633A.Disconnect();
                    _agilentE633A = null;
                }

                if (_agilentB2900 != null)
                {
                    _agilentB2900.Disconnect();
                    _agilentB2900 = null;
                }

                if (_agilentB2900_B != null)
                {
                    _agilentB2900_B.Disconnect();
                    _agilentB2900_B = null;
                }
            }

            // Reached only when the scale name matches none of the cases.
            return null;
        }

        /// <summary>
        /// Returns the channel and every connected external supply to an off state after each test
        /// point. The channel steps run only when _bci exists.
        /// </summary>
        private void EndMeasurement()
        {
            if (_bci != null)
            {
                _bci.Execute(new TurnOutputChannelOff(_zeroBasedChannel));
                // The HVPS minus setting goes back to Negative4 whether or not SetupTestPoint
                // changed it.
                _bci.Execute(new SetOutputChannelHvpsMinusSetting(_zeroBasedChannel, SetOutputChannelHvpsMinusSetting.HvpsMinusValue.Negative4));
                ResetResistor();
            }

            if (_agilentB2900 != null)
            {
                _agilentB2900.SetOutputPower(false);
                _agilentB2900.SetSupply("Voltage", 0, 0);
            }

            if (_agilentB2900_B != null)
            {
                _agilentB2900_B.SetOutputPower(false);
                _agilentB2900_B.SetSupply("Voltage", 0, 0);
            }

            if (_agilentE633A != null)
            {
                _agilentE633A.SetOutputPower(false);
                // The supply is zeroed after its output is switched off.
                _agilentE633A.SetSupply(0, 0, 0);
            }
        }

        private void ResetResistor()
        {
            if(!_simulateHardware)
            {
                // Sense resistor state 1 is restored here, while EnterLowCurrentScale selects
                // state 0.
                _bci.Execute(new SetSenseResistorStateEngineeringCommand(_zeroBasedChannel, 1));
            }
        }

        private void EnterLowCurrentScale()
        {
            if(!_simulateHardware)
            {
                _bci.Execute(new SetSenseResistorStateEngineeringCommand(_zeroBasedChannel, 0));
            }
            // The 20 second wait runs even in simulation, so every low current read takes at least
            // that long.
            Thread.Sleep(20000);
        }

        /// <summary>
        /// Puts the system into engineering mode and, when the point has a Vf voltage, brings the
        /// channel up step by step before any external supply is set. Simulation skips all of this
        /// and reports success.
        /// </summary>
        private bool SetupTestPoint(ScaleTestPoint scaleTestPoint)
        {
            if (_simulateHardware)
            {
                return true;
            }
            _bci.Execute(new EnterModeCommand(IvSystemMode.Engineering));
            if (scaleTestPoint.VfVoltage != null)
            {
                const float hvpsAt0 = 0;
                var hvpsMinusVoltage = scaleTestPoint.HvpsMinusVoltage;
                var hvpsPlusVoltage = scaleTestPoint.HvpsPlusVoltage;
                var VfVoltage = scaleTestPoint.VfVoltage.Value;

                const float voltageStep = 5.0f;

                var voltage = hvpsAt0;
                // Step mode is on only when the plus voltage is above zero. It sets the first two
                // supply flags, and the supplies start at 0.
                var enterStepMode = hvpsPlusVoltage > 0;
                _bci.Execute(new SetOutputVoltageCommand(_zeroBasedChannel, (float)VfVoltage));
                _bci.Execute(new SetPowerSuppliesCommand(enterStepMode, enterStepMode, true, hvpsAt0));
                // A minus voltage below -2 selects setting 1; -2 and above select setting 0.
                _bci.Execute(new SetOutputChannelHvpsMinusSetting(_zeroBasedChannel, hvpsMinusVoltage < -2 ? 1 : 0));
                //TurnOutputChannelOn
                _bci.Execute(new TurnOutputChannelOn(_zeroBasedChannel));

                while (voltage < hvpsPlusVoltage)
                {
                    var voltageDelta = (float)hvpsPlusVoltage - voltage;
                    voltageDelta = voltageDelta < 0 ? voltageStep : voltageDelta;
                    // Each step is at most 5. A target of 12 is reached as 5, 10 and then 12, with
                    // a 20 ms pause after each step. A target of 0 or less skips the loop.
                    voltageDelta = voltageDelta < voltageStep ? voltageDelta : voltageStep;
                    voltage += voltageDelta;

                    //Set power 
                    _bci.Execute(new SetPowerSuppliesCommand(true, true, true, voltage));
                    Thread.Sleep(20);
                }
                // The output voltage is sent again once the plus supply has reached its target.
                _bci.Execute(new SetOutputVoltageCommand(_zeroBasedChannel, (float)VfVoltage));
            }

            HandleExternalPowerSupply(scaleTestPoint);
            return true;
        }

        /// <summary>
        /// Configures an external supply only when the point has both a lower and an upper limit.
        /// Model 1 uses a single E3633A object; model 2 uses a primary B2900 plus an optional
        /// second unit.
        /// </summary>
        private void HandleExternalPowerSupply(ScaleTestPoint scaleTestPoint)
        {
            if (scaleTestPoint.LowerLimit != null && scaleTestPoint.UpperLimit != null)
            {
                if (scaleTestPoint.PowerSupplyModelId == 1)
                {
                    _agilentE633A = _agilentE633A ?? new Agilent_E3633A_PowerSupply(0, agilentE633AAddress);
                    _agilentE633A.Connect();
                    // The range flag is true when the expected value is below 0.1. The supply is
                    // set to 0 V with the point's voltage and current limits, where a missing
                    // limit counts as 0.
                    _agilentE633A.SetRange(scaleTestPoint.ExpectedValue < 0.1);
                    _agilentE633A.SetSupply(0, scaleTestPoint.ExternalPowerSupplyVoltageLimit.GetValueOrDefault(),
                                            scaleTestPoint.ExternalPowerSupplyCurrentLimt.GetValueOrDefault());
                }
                else if (scaleTestPoint.PowerSupplyModelId == 2)
                {
                    _agilentB2900 = _agilentB2900 ?? new AgilentB2900(agilentB2900Address);
                    _agilentB2900_B = _agilentB2900_B ?? new AgilentB2900(agilentB2900AddressB);
					
					// The original voltage limit is kept here because the point is changed below
					// for the second unit and has to be restored afterwards. A null limit comes
					// back as 0.0.
					var voltageTemp = new double?(scaleTestPoint.ExternalPowerSupplyVoltageLimit.GetValueOrDefault(0.0));
					
					// If the second unit does not answer, its field is set to null so that
					// EndMeasurement and the finally block skip it, and the primary gets the full
					// limit.
					bool isPresent = _agilentB2900_B.canTalk();
					if (isPresent){
						_agilentB2900_B.floatGrounds();
                        if (OutputChannelScale.GetOutputChannelScaleType(_dl, scaleTestPoint.ScaleId).Equals("Current")) //Current Scale
						{
                            // On a current scale the limit is halved before both units are set
                            // from the point. For example, 300 gives each unit 150.
                            scaleTestPoint.ExternalPowerSupplyVoltageLimit = new double?(voltageTemp.GetValueOrDefault(0.0) / 2.0);
							_agilentB2900_B.SetSupply(_dl, scaleTestPoint);
						}
						else // V Supply Scale
						{
						    if (scaleTestPoint.ExternalPowerSupplyVoltageLimit.GetValueOrDefault(0.0) > 200.0)
						    {
						        // On a voltage scale above 200, the second unit supplies the
						        // excess and the primary is capped at 200. For example, 250 gives
						        // 50 on the second unit and 200 on the primary.
						        var extraVoltage = scaleTestPoint.ExternalPowerSupplyVoltageLimit.GetValueOrDefault(200.0) - 200.0;
								_agilentB2900_B.SetSupply("Voltage", extraVoltage, scaleTestPoint.ExternalPowerSupplyCurrentLimt.GetValueOrDefault(0.1));
                                scaleTestPoint.ExternalPowerSupplyVoltageLimit = new double?(200.0);
								
						    }
						    else
						    {
						        // At 200 or less the second unit sits at 0 V, with a default
						        // current limit of 0.1.
						        _agilentB2900_B.SetSupply("Voltage", 0, scaleTestPoint.ExternalPowerSupplyCurrentLimt.GetValueOrDefault(0.1));
						    }
						}
						_agilentB2900_B.SetOutputPower(true);
					}
					else
					{
						_agilentB2900_B = null;
					}
					_agilentB2900.SetSupply(_dl, scaleTestPoint);
					_agilentB2900.SetOutputPower(true);
					// The limit is restored only when the second unit was present, because that is
					// the only case in which the point was changed.
					if (isPresent){
                        scaleTestPoint.ExternalPowerSupplyVoltageLimit = new double?(voltageTemp.GetValueOrDefault(0.0));
					}
                }
                // This wait applies to any non-null model id, including ids other than 1 and 2,
                // which configure nothing.
                if (scaleTestPoint.PowerSupplyModelId != null)
                {
                    //Some time for the settling of the current... we get negative values if we don't wait here
                    Thread.Sleep(250);
                }
            }
        }

        /// <summary>
        /// Joins the test point to its scale to get the scale type id. It returns -1 unless the
        /// query matches exactly one row.
        /// </summary>
        private int GetScaleTypeId(ScaleTestPoint point)
        {
            var ds = new DataStore(_dl,
                        "select b.OUTPUT_CHANNEL_SCALE_TYPE_ID " +
                        "from SCALE_TEST_POINT a, OUTPUT_CHANNEL_SCALE b " +
                        "where a.OUTPUT_CHANNEL_SCALE_ID = b.OUTPUT_CHANNEL_SCALE_ID and SCALE_TEST_POINT_ID = @0");
            if (ds.Retrieve(point.DatabaseId) != 1)
            {
                return -1;
            }
            else
            {
                return ds.GetInt("OUTPUT_CHANNEL_SCALE_TYPE_ID", 0, -1);
            }
        }

        static double? NoNaN(double? value)
        {
            // The nullable value is boxed, and double.NaN.Equals returns true only for a boxed
            // NaN. A NaN becomes null, while null and ordinary numbers such as 1.5 pass through
            // unchanged.
            return double.NaN.Equals(value) ? null : value;
        }

        static double NoNaNNoNull(double? value)
        {
            // Both NaN and null become 0.
            return NoNaN(value).GetValueOrDefault();
        }

        /// <summary>
        /// Inserts one reading row stamped with the database server time and stores the new row id
        /// in measurement.DatabaseId. The reading object is changed in place, so its NaN clean-up
        /// also shows in any aggregate list that holds it.
        /// </summary>
        private void RecordMeasurement(int scaleTestPointId, TestReading measurement, int? aggregateId = null, int? aggregateIndex = null)
        {
            try
            {
		        measurement.RawValue = NoNaNNoNull(measurement.RawValue);
		        measurement.CalibratedValue = NoNaN(measurement.CalibratedValue);
		        measurement.ReferenceReading = NoNaN(measurement.ReferenceReading);
		        measurement.ReferenceReading2 = NoNaN(measurement.ReferenceReading2);
		        // The output channel id is looked up from the current serial number on every
		        // insert.
		        var outputChannelId = Part.GetOutputChannelId(_dl, _currentOutputChannelSerialNumber);
		        measurement.DatabaseId = _dl.InsertRecord
		        (
			        @"insert into TEST_READING(OUTPUT_CHANNEL_ID,
                                                       SCALE_TEST_POINT_ID,
                                                       AGGREGATE_TEST_READING_ID,
                                                       AGGREAGE_TEST_READING_INDEX,
                                                       TEST_READING_RAW_VALUE,
                                                       TEST_READING_CALIBRATED_VALUE,
                                                       REFERENCE_READING,
                                                       LOGIN_ID,
                                                       SOFTWARE_VERSION_NUMBER,
                                                       FIRMWARE_VERSION_NUMBER,                                                       
                                                       TEST_READING_TIMESTAMP)
                                                values(@0,@1,@2,@3,@4,@5,@6,@7,@8,@9, getdate())"
			        , outputChannelId
			        , scaleTestPointId
			        , aggregateId
			        , aggregateIndex
			        , measurement.RawValue
			        , measurement.CalibratedValue
			        , measurement.ReferenceReading
			        , _apm.GetCurrentLoginIdName()
			        , _softwareVersionNumber
			        , _firmwareVersionNumber
		        );
            }
            catch (Exception ex)
            {
                // Errors are shown to the user but not rethrown, so a repeat loop in Read carries
                // on after a failed insert.
                MessageBox.Show(ex.ToString());
            }
        }

        bool validateSerialNumber(string text)
        {
            return true;
        }

        #region Menu Items

        private void menuItemLogin_Click(object sender, EventArgs e)
        {
            // The login dialog is modal and works on the shared _apm.
            LoginForm loginForm = new LoginForm(_apm);
            loginForm.ShowDialog();
        }

        private void managePermissionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ManagePermissions managePermissionsForm = new ManagePermissions(_apm);
            managePermissionsForm.ShowDialog();
        }

        private void menuItemLogout_Click(object sender, EventArgs e)
        {
            _apm.Logout();
        }

        #endregion

        #region Histories

        /// <summary>
        /// Rebuilds every test plan grid only when exactly one scale and exactly one test plan are
        /// selected. The points are loaded once and the same list is passed to each builder;
        /// SetupTestRamps takes no points.
        /// </summary>
        private void listViewScales_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (listViewScales.SelectedItems.Count != 1)
                {
                    return;
                }

                if (listViewTestPlans.SelectedItems.Count != 1)
                {
                    return;
                }

                var scale = (OutputChannelScale)listViewScales.SelectedItems[0].Tag;
                var testPlan = (TestPlan)listViewTestPlans.SelectedItems[0].Tag;
                // Only the reading history grid is cleared here; each builder clears its own grid.
                ClearHistories();
				
                Cursor = Cursors.WaitCursor;

                var scaleTestPoints = ScaleTestPoint.GetScaleTestPoints(_dl, scale.ScaleId, _currentOutputChannelSerialNumber, testPlan.DatabaseId);
                SetupTestPoints(testPlan, scale, scaleTestPoints);
                SetupTestRamps(testPlan, scale);
                SetupFoldbackPoints(testPlan, scale, scaleTestPoints);
                SetupCalibrationPoints(testPlan, scale, scaleTestPoints);
                SetupVerificationPoints(testPlan, scale, scaleTestPoints);
				SetupExternalPowerSupplyCalibrationPoints(testPlan, scale, scaleTestPoints);
                SetupTemperaturePoints(testPlan, scale, scaleTestPoints);
                
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void ClearHistories()
        {
            dataGridViewTestReadingHistory.Rows.Clear();
        }

        private void SetupTemperaturePoints(TestPlan testPlan, OutputChannelScale scale, IList<ScaleTestPoint> scaleTestPoints)
        {
			// Every point gets a row here, with no type filter, and the Vf voltage is shown as the
			// reference temperature.
			var temperaturePoints = scaleTestPoints;
            dataGridViewTempCal.Rows.Clear();
            foreach (var scaleTestPoint in temperaturePoints)
            {
                var row = dataGridViewTempCal.Rows.Add();
                dataGridViewTempCal[ColumnReferenceTemperature.Index, row].Value = scaleTestPoint.VfVoltage;
                dataGridViewTempCal[ColumnIsTemperatureCalibration.Index, row].Value = scaleTestPoint.IsCalibrationPoint;
                // The plausible range is the Vf voltage plus or minus the absolute tolerance, left
                // empty when either value is missing. For example, 25 with a tolerance of 2 shows
                // 23 to 27.
                dataGridViewTempCal[ColumnMinPlausibleTempReading.Index, row].Value = (scaleTestPoint.VfVoltage != null && scaleTestPoint.AbsoluteTolerance != null)
                        ? scaleTestPoint.VfVoltage.GetValueOrDefault() - scaleTestPoint.AbsoluteTolerance.GetValueOrDefault()
                        : (double?)null;
                dataGridViewTempCal[ColumnMaxPlausibleTempReading.Index, row].Value = (scaleTestPoint.VfVoltage.HasValue && scaleTestPoint.AbsoluteTolerance.HasValue)
                        ? scaleTestPoint.VfVoltage.GetValueOrDefault() + scaleTestPoint.AbsoluteTolerance.GetValueOrDefault()
                        : (double?)null;
                dataGridViewTempCal[ColumnRunPoint.Index, row].Value = "Run";
                // Each row's Tag holds its test point, so a row can be mapped back to the point it
                // shows.
                dataGridViewTempCal.Rows[row].Tag = scaleTestPoint;
            }
        }
		
		private void SetupExternalPowerSupplyCalibrationPoints(TestPlan testPlan, OutputChannelScale scale, IList<ScaleTestPoint> scaleTestPoints)
        {
			var externalPowerSupplystPoints = scaleTestPoints;
            dataGridViewExternalPowerSupplyPoints.Rows.Clear();
            foreach (var scaleTestPoint in externalPowerSupplystPoints)
            {
                // Only points whose type name is exactly "Agilent Point" are listed, each starting
                // with the NoData status.
                if ("Agilent Point".Equals(scaleTestPoint.ScaleTestPointTypeName))
                {
                    var row = dataGridViewExternalPowerSupplyPoints.Rows.Add();
                    SetTestPointStatus(dataGridViewExternalPowerSupplyPoints, columnState.Index, row, TestStatus.NoData);
                    dataGridViewExternalPowerSupplyPoints[ColumnName.Name, row].Value = scaleTestPoint.TestPointName;
                    dataGridViewExternalPowerSupplyPoints[ColumnMin.Name, row].Value = scaleTestPoint.LowerLimit;
                    dataGridViewExternalPowerSupplyPoints[ColumnMax.Name, row].Value = scaleTestPoint.UpperLimit;
                    dataGridViewExternalPowerSupplyPoints[ColumnIsCalibrationPoint.Name, row].Value = scaleTestPoint.IsCalibrationPoint;
                    dataGridViewExternalPowerSupplyPoints.Rows[row].Tag = scaleTestPoint;
                    
                }
            }
        }

        void SetupVerificationPoints(TestPlan testPlan, OutputChannelScale scale, IList<ScaleTestPoint> scaleTestPoints)
        {
			var verificationPoints = scaleTestPoints;
            dataGridViewVerificationPoints.Rows.Clear();
            foreach (var scaleTestPoint in verificationPoints)
            {
                // Only points typed "Verification" are shown, with limits from the point's
                // expected value limit methods.
                if (scaleTestPoint.ScaleTestPointTypeName != "Verification")
                {
                    continue;
                }
                var row = dataGridViewVerificationPoints.Rows.Add();
                dataGridViewVerificationPoints[VerificationPointNameColumn.Index, row].Value = scaleTestPoint.TestPointName;
                dataGridViewVerificationPoints[ExpectedValueLowerLimitColumn.Index, row].Value = scaleTestPoint.GetExpectedValueLowerLimit();
                dataGridViewVerificationPoints[ExpectedValueUpperLimitColumn.Index, row].Value = scaleTestPoint.GetExpectedValueUpperLimit();
                dataGridViewVerificationPoints.Rows[row].Tag = scaleTestPoint;
            }
        }

        void SetupCalibrationPoints(TestPlan testPlan, OutputChannelScale scale, IList<ScaleTestPoint> scaleTestPoints)
        {
			var calibrationPoints = scaleTestPoints;
            dataGridViewCalibrationPoints.Rows.Clear();
            foreach (var scaleTestPoint in calibrationPoints)
            {
                // Only points typed "Calibration" are listed, showing just their names.
                if (scaleTestPoint.ScaleTestPointTypeName != "Calibration")
                {
                    continue;
                }
                var row = dataGridViewCalibrationPoints.Rows.Add();
                dataGridViewCalibrationPoints[CalibrationPointNameColumn.Index, row].Value = scaleTestPoint.TestPointName;
                dataGridViewCalibrationPoints.Rows[row].Tag = scaleTestPoint;
            }
        }

        private List<ScaleTestPoint> GetCalibrationPoints(TestPlan testPlan, OutputChannelScale scale)
        {
            return GetPoints(testPlan, scale, "Calibration");
        }

        private List<ScaleTestPoint> GetVerificationPoints(TestPlan testPlan, OutputChannelScale scale)
        {
            return GetPoints(testPlan, scale, "Verification");
        }

        /// <summary>
        /// Queries the database again on each call and keeps the points whose type name exactly
        /// matches type. It returns an empty list when none match.
        /// </summary>
        private List<ScaleTestPoint> GetPoints(TestPlan testPlan, OutputChannelScale scale, string type)
        {
            var scaleTestPoints = new List<ScaleTestPoint>();
            foreach (var scaleTestPoint in ScaleTestPoint.GetScaleTestPoints(_dl, scale.ScaleId, _currentOutputChannelSerialNumber, testPlan.DatabaseId))
            {
                if (scaleTestPoint.ScaleTestPointTypeName != type)
                {
                    continue;
                }
                scaleTestPoints.Add(scaleTestPoint);
            }

            return scaleTestPoints;
        }

        #endregion
    }
}
