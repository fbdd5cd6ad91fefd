/*
 * Runs calibration and verification of an RDE's four scales, I0, I1, V0 and V1, by driving a power
 * source, reading a reference multimeter and reading the RDE's internal values, either through an
 * RDE object or through an Rde300Client channel. In calibration mode each point feeds a per-scale
 * regression set and a database row, and updateCalibration later writes the fitted offset and
 * slope back to the RDE. In verification mode each point is checked against a tolerance and
 * recorded. Callers must run InitializeMeasurementHardware, InitializeResults,
 * GetChannelRDEScalesFromDatabase and RecordCalibrationExecution before executeTest, because it
 * reads the instruments, the session dictionaries, the static scale ids and the execution id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Fenmelin.Agilent;
using Fenmelin.Analysis;
using Fenmelin.Database;
using Fenmelin.Modbus;
using Fenmelin.RDE_Client;

namespace Fenmelin.Calibration
{
    class CalibrateRDE
    {
        /// <summary>
        /// Reference meter whose reading is the truth value for each point; it is null until
        /// InitializeMeasurementHardware creates it.
        /// </summary>
        FlukeMultimeter _dmm;
        /// <summary>
        /// Stimulus source; executeTest treats an AgilentB2900 differently from every other
        /// PowerSource.
        /// </summary>
        PowerSource _VandIsource;
        /// <summary>
        /// Set by RecordCalibrationExecution and written into every point and result row; it stays
        /// 0 until then.
        /// </summary>
        int _calibrationExecutionId;

        public int CalibrationExecutionId { get { return _calibrationExecutionId; } }
        /// <summary>
        /// Keyed by the upper-case scale name and null until InitializeResults runs; executeTest
        /// and updateCalibration index it directly, so a scale outside the four keys throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, SimpleLinearRegressionSet> CalibrationSession = null;
        public Dictionary<string, ToleranceComparisonSet> VerificationSession = null;
        /// <summary>
        /// Static, so it is shared by every instance; it is filled by
        /// GetChannelRDEScalesFromDatabase, and the record methods and validateScale fail if it is
        /// still null or lacks the scale.
        /// </summary>
        public static Dictionary<string, int> _scaleDatabseIds = null;


        /// <summary>
        /// Replaces both sessions with empty sets for the four scales, discarding any points
        /// gathered earlier.
        /// </summary>
        public void InitializeResults()
        {
            CalibrationSession = new Dictionary<string, SimpleLinearRegressionSet>();
            CalibrationSession.Add("I0", new SimpleLinearRegressionSet());
            CalibrationSession.Add("I1", new SimpleLinearRegressionSet());
            CalibrationSession.Add("V0", new SimpleLinearRegressionSet());
            CalibrationSession.Add("V1", new SimpleLinearRegressionSet());

            VerificationSession = new Dictionary<string, ToleranceComparisonSet>();
            VerificationSession.Add("I0", new ToleranceComparisonSet());
            VerificationSession.Add("I1", new ToleranceComparisonSet());
            VerificationSession.Add("V0", new ToleranceComparisonSet());
            VerificationSession.Add("V1", new ToleranceComparisonSet());
        }

        void addResult(string scale, double dmmValue, double dutValue)
        {
            CalibrationSession[scale].Add(new CalibrationPoint { MeasuredValue = (float)dutValue, TruthValue = (float)dmmValue });
        }

        /// <summary>
        /// Takes one point: sets PV connect, applies the source setpoint, waits, reads the meter
        /// and then the RDE. It returns false with nothing stored when the meter value is rejected,
        /// true after storing a calibration point, or the tolerance result in verification mode.
        /// </summary>
        public bool executeTest(BaseDb dl, RDE rde, Rde300Client client, int channel, RDEScaleTestPoint test, bool calibration, RDECalibrationUI gui, int testNumber)
        {
            double? dmmReading = 0;
            // These keep their initial 1 when the scale matches none of the four switch cases.
            double truthReading = 1f;
            double dutReading = 1f;

            // The RDE object receives test.PVConnect as is, while the client receives the negated
            // flag.
            if (client == null)
                rde.ConnectToPV(Convert.ToBoolean(test.PVConnect), 1); // fast, as for the RDE300 below
            else
                client.SetPvConnect(channel, !Convert.ToBoolean(test.PVConnect), true);

            // The B2900 mode comes from the scale's first letter, for example "V0" gives "Voltage"
            // and "I1" gives "Current", and missing setpoints become 0; other sources get 190 plus
            // defaults of 1 and .2.
            if (_VandIsource is AgilentB2900)
            {
                (_VandIsource as AgilentB2900).SetSupply(test.RDEScale.ToUpperInvariant().First().Equals('V') ? "Voltage" : "Current", test.SourceVoltage.GetValueOrDefault(), test.SourceCurrent.GetValueOrDefault());
            }
            else
            {
                _VandIsource.SetSupply(190, test.SourceVoltage.GetValueOrDefault(1), test.SourceCurrent.GetValueOrDefault(.2));
            }
            _VandIsource.SetOutputPower(true);
            // The delay sits between powering the output and commanding the meter, so both
            // readings are taken only after it.
            Thread.Sleep(test.TestMeasurmentDelayMS ?? RDEScaleTestPoint.DEFAULT_DELAY_TIME_MS);
            // An absent expected value is sent as -1, and the last argument is true for current
            // scales.
            _dmm.WriteCommand(test.DmmReadCommand, test.ExpectedValue ?? -1,test.RDEScale.ToUpper().StartsWith("I"));


            // A null meter read becomes negative infinity and is passed on to ValidMeasurement.
            dmmReading = _dmm.ReadValue() ?? double.NegativeInfinity ;

            // Both the raw and the physical value come from this one snapshot.
            RdeInternalReadings internalData = (client == null) ? rde.ReadInternalReadingsData() : client.ReadInternalReadings(channel);


            // truthReading holds the uncalibrated raw voltage and dutReading the RDE's own
            // physical value; for current scales the meter value is negated, so -0.25 becomes
            // 0.25.
            switch (test.RDEScale.ToUpper())
            {
                case "I0":
                    truthReading = internalData.I0.RawVoltage;
                    dutReading = internalData.I0.PhysicalValue;
                    dmmReading = dmmReading * -1;
                    break;
                case "I1":
                    truthReading = internalData.I1.RawVoltage;
                    dutReading = internalData.I1.PhysicalValue;
                    dmmReading = dmmReading * -1;
                    break;
                case "V0":
                    truthReading = internalData.V0.RawVoltage;
                    dutReading = internalData.V0.PhysicalValue;
                    break;
                case "V1":
                    truthReading = internalData.V1.RawVoltage;
                    dutReading = internalData.V1.PhysicalValue;
                    break;
            }
            // The GUI is updated before validation, so rejected points are still shown.
            gui.UpdateTestReadings(testNumber, dmmReading, truthReading, dutReading);
            if (!test.ValidMeasurement(dmmReading ?? double.NegativeInfinity))
                return false;
            if (calibration)
            {
                // The point pairs the raw voltage (measured) with the meter value (truth),
                // narrowed to float, so the fit maps raw readings to reference values.
                CalibrationSession[test.RDEScale.ToUpper()].Add(new CalibrationPoint { MeasuredValue = (float)truthReading, TruthValue = (float)dmmReading.Value });

                // Record the calibration data point
                this.recordCalDataPoint(dl, truthReading, dmmReading.GetValueOrDefault(), test.RDEScale.ToUpper());
                return true;
            }
            else
            {
                // Verification compares the calibrated physical value with the meter value, and
                // the tolerance defaults to 0.1; Add returns the pass flag.
                bool passed = VerificationSession[test.RDEScale.ToUpper()].Add(dutReading, dmmReading.GetValueOrDefault(), test.TestTolerance ?? .1);

                // Record the verification data point
                this.recordVerifyDataPoint(dl, dutReading, dmmReading.GetValueOrDefault(), test.TestTolerance ?? .1, test.RDEScale.ToUpper(), passed);
                return passed;
            }
        }

        /// <summary>
        /// For each scale with at least two points, writes the intercept to "&lt;scale&gt;_Offset"
        /// and the slope to "&lt;scale&gt;_Slope", for example V0_Offset, and then records the
        /// result; scales with fewer points are left untouched.
        /// </summary>
        public void updateCalibration(BaseDb dl, RDE rde, Rde300Client client, int channel)
        {
            Rde300Registers rreg = new Rde300Registers();
            foreach (var calibrationSession in CalibrationSession)
            {
                if (calibrationSession.Value.Count >= 2)
                {
                    string offsetRegister = calibrationSession.Key + "_Offset";
                    string slopeRegister = calibrationSession.Key + "_Slope";

                    if (client == null)
                    {
                        rde.writeCalibrationTableValue(offsetRegister, calibrationSession.Value.YIntercept);
                        rde.writeCalibrationTableValue(slopeRegister, calibrationSession.Value.Slope);
                    }
                    else
                    {
                        // Register addresses come from the Channel1 map but are written to the
                        // given channel, with values narrowed to float.
                        client.WriteRegister(channel, rreg.Channel1RegistersByName[offsetRegister].Address, (float)calibrationSession.Value.YIntercept);
                        client.WriteRegister(channel, rreg.Channel1RegistersByName[slopeRegister].Address, (float)calibrationSession.Value.Slope);
                    }
                    // Record the calibration result
                    recordCalibrationResult(dl, calibrationSession.Key, calibrationSession.Value.YIntercept, calibrationSession.Value.Slope);
                }
            }

            
        }

        /// <summary>
        /// Disconnects any previous instruments first, so it can be called again. The device string
        /// picks the source, and any unknown string falls to MagnaPowerSource; the simulated path
        /// connects only the meter, while the others set up the Fluke and connect the source.
        /// </summary>
        public void InitializeMeasurementHardware(string device)
        {
            if (_dmm != null)
                _dmm.Disconnect();
            if (_VandIsource != null)
                _VandIsource.Disconnect();

            

            switch (device)
            {
                case "SIMULATED" :
                    _dmm = new FlukeSimulated();
                    _VandIsource = new PowerSourceSimulated();
                    (_dmm as FlukeSimulated).Connect();
                    break;
                case "AGILENT_E3631A" :
                    _dmm = new Fluke8845A_DMM();
                    _VandIsource =  new Agilent_E3631A_PowerSupply();
                    _dmm.setupFluke();
                    _VandIsource.Connect();
                    break;
                case "AGILENT_E3633A":
                    _dmm = new Fluke8845A_DMM();
                    _VandIsource = new Agilent_E3633A_PowerSupply();
                    _dmm.setupFluke();
                    _VandIsource.Connect();
                    break;
                case "AGILENT_B2900":
                    _dmm = new Fluke8845A_DMM();
                    _VandIsource = new AgilentB2900();
                    _dmm.setupFluke();
                    _VandIsource.Connect();
                    break;
                default :
                    _dmm = new Fluke8845A_DMM();
                    _VandIsource = new MagnaPowerSource();
                    _dmm.setupFluke();
                    _VandIsource.Connect();
                    break;

            }
        }

        /// <summary>
        /// The source output is switched off before the source is disconnected.
        /// </summary>
        public void DisconnectMeasurementHardware()
        {
            if (_dmm != null)
                _dmm.Disconnect();
            if (_VandIsource != null)
            {
                _VandIsource.SetOutputPower(false);
                _VandIsource.Disconnect();
            }
        }
        /// <summary>
        /// Writes an RDE_CALIBRATION element stamped with today's long date, then a calibration
        /// element and a verification element for each scale that has calibration points. A scale
        /// without calibration points emits neither, even if it has verification data, and the same
        /// writer is returned.
        /// </summary>
        public XmlWriter WriteTestResults(XmlWriter writer)
        {
            writer.WriteStartElement("RDE_CALIBRATION");
            writer.WriteStartAttribute("DATE");
            writer.WriteString(DateTime.Today.ToLongDateString());
            writer.WriteEndAttribute();

            writer.WriteStartElement("RDE_TESTS");
            foreach (string key in CalibrationSession.Keys)
            {
                SimpleLinearRegressionSet calSession = CalibrationSession[key];
                if (calSession.Count != 0)
                {
                    // Add Calibration Results
                    writer.WriteStartElement("RDE_CALIBRATION_TEST");
                    writer.WriteStartAttribute("SCALE");
                    writer.WriteString(key);
                    writer.WriteEndAttribute();
                    calSession.WriteTestResults(writer);
                    writer.WriteEndElement();

                    // Add Verification Results
                    ToleranceComparisonSet verSession = VerificationSession[key];
                    writer.WriteStartElement("RDE_VERIFICATION_TEST");
                    writer.WriteStartAttribute("SCALE");
                    writer.WriteString(key);
                    writer.WriteEndAttribute();
                    verSession.WriteTestResults(writer);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();

            writer.WriteEndElement();

            return writer;
        }

        /// <summary>
        /// Any failure, including a scale missing from _scaleDatabseIds, is rethrown wrapped with
        /// this message; note that the slope is bound before the offset.
        /// </summary>
        public void recordCalibrationResult(BaseDb dl, string scale, double offset, double slope)
        {
            try
            {
                dl.Execute("insert CALIBRATION_RESULT(CALIBRATION_EXECUTION_ID, SCALE_ID, SLOPE, OFFSET, CALIBRATION_RESULT_TIMESTAMP) values (@0,@1,@2,@3,@4)",
                    new object[] { 
                        _calibrationExecutionId, 
                        _scaleDatabseIds[scale], 
                        slope, 
                        offset,
                        DateTime.Now,
                    });
            }
            catch (Exception ex)
            {
                throw new Exception("Error Inserting Calibration Result", ex);
            }
        }

        /// <summary>
        /// measuredvalue is the raw, uncalibrated reading and truthvalue is the meter reference.
        /// </summary>
        public void recordCalDataPoint(BaseDb dl, double measuredvalue, double truthvalue, string scale)
        {
            try
            {
                dl.Execute("insert CALIBRATION_POINT(CALIBRATION_EXECUTION_ID, SCALE_ID, UNCALIBRATED_READING, REFERENCE_READING, CALIBRATION_POINT_TIMESTAMP) values (@0,@1,@2,@3,@4)",
                    new object[] { 
                        _calibrationExecutionId, 
                        _scaleDatabseIds[scale], 
                        measuredvalue, 
                        truthvalue,
                        DateTime.Now,
                    });
            }
            catch (Exception ex)
            {
                throw new Exception("Error Inserting Calibration Data Point", ex);
            }
        }

        /// <summary>
        /// measuredvalue here is the RDE's calibrated physical value.
        /// </summary>
        public void recordVerifyDataPoint(BaseDb dl, double measuredvalue, double truthvalue, double tolerance, string scale, bool passed)
        {
            try
            {
                dl.Execute("insert VERIFICATION_POINT(CALIBRATION_EXECUTION_ID, SCALE_ID, CALIBRATED_READING, REFERENCE_READING, TOLERANCE, VERIFICATION_PASSED, VERIFICATION_POINT_TIMESTAMP) values (@0,@1,@2,@3,@4,@5,@6)",
                    new object[] { 
                        _calibrationExecutionId, 
                        _scaleDatabseIds[scale], 
                        measuredvalue, 
                        truthvalue,
                        tolerance,
                        passed,
                        DateTime.Now,
                    });
            }
            catch (Exception ex)
            {
                throw new Exception("Error Inserting Verification Data Point", ex);
            }
        }


        /// <summary>
        /// Rebuilds the static name-to-id map from the SCALE table, with a missing scale_id read as
        /// -1; a repeated scale_name throws from Dictionary.Add.
        /// </summary>
        public static void GetChannelRDEScalesFromDatabase(BaseDb dl)
        {
            DataStore ds = new DataStore(dl, "select * from SCALE");
            int records = ds.Retrieve();

            _scaleDatabseIds = new Dictionary<string, int>();

            for (int i = 0; i < records; i++)
                _scaleDatabseIds.Add(ds.GetString("scale_name", i), ds.GetInt("scale_id", i, -1));
        }

        /// <summary>
        /// The lookup uses the default case-sensitive comparer, while executeTest uses upper-cased
        /// names.
        /// </summary>
        public bool validateScale(string scaleName)
        {
            return _scaleDatabseIds.ContainsKey(scaleName);
        }

        /// <summary>
        /// Finds or creates the RDE row, and a blank serial delegates to the PCBA-serial lookup.
        /// Any count other than exactly one leads to an insert and a re-query, and null is returned
        /// if the count is still not one.
        /// </summary>
        public static int? GetRDEFromDatabase(BaseDb dl, string serialNumber, string partNumber, string pcbaSerialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
                return GetRdeFromDatabase(dl, partNumber, pcbaSerialNumber);
            DataStore ds = new DataStore(dl, "select RDE_ID from RDE where RDE_SERIAL_NUMBER = @0 AND PCBA_PART_NUMBER = @1");
            int records = ds.Retrieve(serialNumber, partNumber);

            if (1 != records)
            {
                dl.Execute("insert RDE(RDE_SERIAL_NUMBER, PCBA_PART_NUMBER, PCBA_SERIAL_NUMBER, RDE_TIMESTAMP) values(@0,@1,@2,@3)"
                            ,new object[] {serialNumber, partNumber, pcbaSerialNumber, DateTime.Now});
                records = ds.Retrieve(serialNumber, partNumber);
                if (records != 1)
                    return null;
            }

            return ds.GetInt("RDE_ID", 0);
        }


        /// <summary>
        /// Matches on the PCBA serial alone, and an inserted row gets the RDE serial "Undefined - "
        /// plus the PCBA serial.
        /// </summary>
        public static int? GetRdeFromDatabase(BaseDb dl, string partNumber, string pcbaSerialNumber)
        {
            DataStore ds = new DataStore(dl, "select RDE_ID from RDE where PCBA_SERIAL_NUMBER = @0");
            int records = ds.Retrieve(pcbaSerialNumber, partNumber);

            if (1 != records)
            {
                dl.Execute("insert RDE(PCBA_PART_NUMBER, PCBA_SERIAL_NUMBER, RDE_TIMESTAMP, RDE_SERIAL_NUMBER) values(@0,@1,@2,@3)"
                            , new object[] { partNumber, pcbaSerialNumber, DateTime.Now, "Undefined - " + pcbaSerialNumber });
                records = ds.Retrieve(pcbaSerialNumber, partNumber);
                if (records != 1)
                    return null;
            }

            return ds.GetInt("RDE_ID", 0);
        }

        /// <summary>
        /// Returns false with "RDE is not connected" when neither the RDE nor the client is
        /// connected. Otherwise it reads the serials from channel 0, appends one message per
        /// missing value joined by newline and tab, and queries the database only when both PCBA
        /// values are present. rdeId stays null unless that lookup runs, and a result of 0 counts
        /// as a failure.
        /// </summary>
        public static bool ValidateRDE(BaseDb dl, RDE rde, Rde300Client client, out StringBuilder errorStr, out int? rdeId)
        {
            bool rdeIdInDataBase = true;
            rdeId = null;
            errorStr = new StringBuilder();
            string _serialNumber = null;
            string _pcbaSerialNumber = null;
            string _pcbaPartNumber = null;
            if ((rde != null && rde.isConnected) || (client != null && client.IsConnected()))
            {
                // Check to see that the serial number has been entered
                _serialNumber = (client == null)? rde.readSN(RDE.Register.RDE_SN): client.ReadRegister<string>(0, Rde300Registers.RegisterAddress.RdeSn);
                // A null serial becomes empty, which sends GetRDEFromDatabase down the PCBA-serial
                // path.
                _serialNumber = _serialNumber == null ? "" : _serialNumber.Trim();
                // Check to see that the pcba serial number has been entered
                _pcbaSerialNumber = (client == null) ? rde.readSN(RDE.Register.PCBA_SN) : client.ReadRegister<string>(0, Rde300Registers.RegisterAddress.PcbaSn);

                if ((_pcbaSerialNumber ?? "").Length == 0)
                {
                    if (errorStr.Length > 0)
                        errorStr.Append("\n\t");

                    errorStr.Append("Missing PCBA Serial Number ");
                    rdeIdInDataBase = false;
                }
                // Check to see that the pcba part number has been entered
                _pcbaPartNumber = (client == null)? rde.readSN(RDE.Register.PCBA_PN): client.ReadRegister<string>(0, Rde300Registers.RegisterAddress.PcbaPn);
                if ((_pcbaPartNumber ?? "").Length == 0)
                {
                    if (errorStr.Length > 0)
                        errorStr.Append("\n\t");

                    errorStr.Append("Missing PCBA Part Number ");
                    rdeIdInDataBase = false;
                }

                if (rdeIdInDataBase)
                {
                    // Keeps at most the first 9 characters, so a 12-character part number is cut
                    // to 9.
                    _pcbaPartNumber = _pcbaPartNumber.Substring(0, _pcbaPartNumber.Length > 9 ? 9 : _pcbaPartNumber.Length);    
                    rdeId = GetRDEFromDatabase(dl, _serialNumber, _pcbaPartNumber, _pcbaSerialNumber);
                    if ((!rdeId.HasValue) || (rdeId == 0))
                    {
                        if (errorStr.Length > 0)
                            errorStr.Append("\n\t");

                        errorStr.Append("RDE could not be inserted to the database ");
                        rdeIdInDataBase = false;
                    }

                }
            }
            else
            {
                // RDE is not Connected
                errorStr.Append("RDE is not connected");
                return false;
            }

            return rdeIdInDataBase;
        }

        /// <summary>
        /// Stores the new row id in _calibrationExecutionId; the record methods should run after
        /// this so their rows carry this execution.
        /// </summary>
        public void RecordCalibrationExecution( BaseDb dl, int rdeId, int channel, int calFileId, string userName)
        {
            _calibrationExecutionId = dl.InsertRecord("insert CALIBRATION_EXECUTION(RDE_ID,\r\n"
                                                                                 + "CHANNEL,\r\n"
                                                                                 + "CALIBRATION_SETTINGS_FILE_ID,\r\n"
                                                                                 + "CALIBRATION_EXECUTION_TIMESTAMP,\r\n"
                                                                                 + "CALIBRATION_EXECUTION_USER) values (@0,@1,@2,@3,@4)",
                                                   new object[]{
                                                           rdeId,
                                                           channel,
                                                           calFileId,
                                                           DateTime.Now,
                                                           userName
                                                       });
        }
    }
}
