/*
 * Controls a programmable DC supply through the MPEIVI IVI driver over a TCP/IP socket. The
 * constructor only creates the driver object. Connect must run before the supply can be set or
 * measured, because it opens the session and takes the first output; until then, SetSupply does
 * nothing and the measure methods return null. Failures while creating, opening or configuring the
 * driver are rethrown as plain exceptions that carry the driver's details.
 */
using System;
using System.Net.Sockets;
using MPEIVILib;
using System.Diagnostics;


namespace Fenmelin.Calibration
{
    class MagnaPowerSource : PowerSource
    {
        private IMPEIVI _driver;
        private IMPEIVIOutput _mpeOutput;
        private bool _isConnected = false;
        private string _outputName;
        /// <summary>
        /// Used when the constructor is given null.
        /// </summary>
        private string _ipAddress = "10.244.69.254";

        /// <summary>
        /// Keeps the default address.
        /// </summary>
        public MagnaPowerSource() : this(null)
        {
        }

        public MagnaPowerSource(string ipAddress)
        {
            _driver = null;
            this._ipAddress = ipAddress ?? _ipAddress;
            try
            {
                _driver = new MPEIVILib.MPEIVI();

            }
            catch(Exception e)
            {
                // Adds an installation hint to the failure; no connection is attempted here.
                throw new Exception("Error creating driver object.  Ensure IVI driver is installed.\nException Details: " + e.ToString());
            }
        }

        public override void Connect()
        {
            Connect(_ipAddress);
        }

        public void Connect(string ip)
        {

            try
            {
                // VISA socket resource string on port 50505.
                string resourceDescriptor = "TCPIP::" + ip + "::50505::SOCKET";
                string optionsString1 = "Cache=true, InterchangeCheck=false, QueryInstrStatus=true, RangeCheck=true, RecordCoercions=false, Simulate=false";
                string optionsString2 = "DriverSetup= Model=MPEIVI, Trace=false";

                 // The options enable range checking and instrument status queries, and turn
                 // simulation and tracing off.
                 _driver.Initialize(resourceDescriptor, true, false, optionsString1 + "," + optionsString2);
            }
            catch(Exception e)
            {
                throw new Exception("Error initializing driver.\nEnsure resource descriptor is correct and power supply is on and no other system is currently remotely connected to the power supply.\nException Message:" + e.Message);
            }


            //Configuring base power settings
            try
            {
                // Output names are fetched by index starting at 1. The first output is disabled
                // and set to remote setpoints before the source counts as connected.
                _outputName = _driver.Outputs.get_Name(1);
                _mpeOutput = _driver.Outputs[_outputName];
                _mpeOutput.Enabled = false;
                _mpeOutput.Setpoint = MPEIVISetpointEnum.MPEIVISetpointRemote;
            }
            catch (Exception e)
            {
                throw new Exception("Error" + e.ToString());
            }

            // Reached only when both steps succeed; any earlier throw leaves _isConnected false.
            _isConnected = true;
        }

        public override void Disconnect()
        {
            if (!_isConnected) return;
            // Switches the output off before the session is closed.
            SetOutputPower(false);
            if (_driver != null)
                _driver.Close();
            _isConnected = false;
        }

        public void MeasureOutput(out double? current, out double? voltage)
        {
            if (!_isConnected)
            {
                voltage = current = null;
                return;
            }

            // Current is read first, then voltage; both are null when not connected.
            current = _mpeOutput.Measure(Ivi.DCPwr.Interop.IviDCPwrMeasurementTypeEnum.IviDCPwrMeasurementCurrent);
            voltage = _mpeOutput.Measure(Ivi.DCPwr.Interop.IviDCPwrMeasurementTypeEnum.IviDCPwrMeasurementVoltage);
        }

        public double? MeasureCurrent()
        {
            if (!_isConnected)
            {
                return null;
            }

            return _mpeOutput.Measure(Ivi.DCPwr.Interop.IviDCPwrMeasurementTypeEnum.IviDCPwrMeasurementCurrent);
        }

        public double? MeasureVoltage()
        {
            if (!_isConnected)
            {
                return null ;
            }

            return _mpeOutput.Measure(Ivi.DCPwr.Interop.IviDCPwrMeasurementTypeEnum.IviDCPwrMeasurementVoltage);
        }

        public override void SetSupply(double voltageLimit, double voltage, double current)
        {
            if (!_isConnected || _mpeOutput == null) return;
            // The over-voltage limit is written first, then the voltage level, then the current
            // limit.
            _mpeOutput.OVPLimit = voltageLimit;
            _mpeOutput.VoltageLevel = voltage;
            _mpeOutput.CurrentLimit = current;  
        }

        public override void SetOutputPower(bool on)
        {
            // Checks only that an output was taken, not _isConnected.
            if (_mpeOutput == null) return;
            _mpeOutput.Enabled = on;
            // If the read-back state differs, output protection and the current limit are reset
            // and the state is written once more. A second mismatch is not checked.
            if (_mpeOutput.Enabled != on)
            {
                _mpeOutput.ResetOutputProtection();
                _mpeOutput.ResetCurrentLimitInit();
                _mpeOutput.Enabled = on;
            }
        }

    }
}
