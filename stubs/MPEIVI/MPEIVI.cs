// Stand-in for Magna-Power's IVI-COM driver (MPEIVILib, with the IVI DC power interop types),
// a Windows COM library that drives a Magna-Power supply over TCP and can't be had here. The
// driver object is the supply: Initialize opens it (nothing is contacted), the first output keeps
// what is set, and while it is enabled it publishes its volts and amps in this process's
// "PV source" data slot, as the GPIB supplies of the NI-488.2 stand-in do; Measure reads them back.
using System;
using System.Collections.Generic;

namespace Ivi.DCPwr.Interop
{
    public enum IviDCPwrMeasurementTypeEnum { IviDCPwrMeasurementCurrent = 0, IviDCPwrMeasurementVoltage = 1 }
}

namespace MPEIVILib
{
    using Ivi.DCPwr.Interop;

    public enum MPEIVISetpointEnum { MPEIVISetpointFrontPanel = 0, MPEIVISetpointRemote = 1 }

    public interface IMPEIVI
    {
        void Initialize(string ResourceName, bool IdQuery, bool Reset, string OptionString);
        IMPEIVIOutputs Outputs { get; }
        void Close();
    }

    public interface IMPEIVIOutputs
    {
        string get_Name(int Index);
        IMPEIVIOutput this[string Name] { get; }
    }

    public interface IMPEIVIOutput
    {
        bool Enabled { get; set; }
        MPEIVISetpointEnum Setpoint { get; set; }
        double OVPLimit { get; set; }
        double VoltageLevel { get; set; }
        double CurrentLimit { get; set; }
        double Measure(IviDCPwrMeasurementTypeEnum MeasurementType);
        void ResetOutputProtection();
        void ResetCurrentLimitInit();
    }

    public class MPEIVI : IMPEIVI, IMPEIVIOutputs
    {
        readonly Output _output = new Output();
        bool _initialized;

        public void Initialize(string ResourceName, bool IdQuery, bool Reset, string OptionString)
        {
            if (!ResourceName.StartsWith("TCPIP::")) throw new ArgumentException("Unknown resource " + ResourceName);
            _initialized = true;
        }

        public IMPEIVIOutputs Outputs { get { return this; } }

        public string get_Name(int Index)
        {
            if (!_initialized || Index != 1) throw new InvalidOperationException("No output " + Index);
            return "Output1";
        }

        public IMPEIVIOutput this[string Name]
        {
            get
            {
                if (Name != "Output1") throw new KeyNotFoundException(Name);
                return _output;
            }
        }

        public void Close()
        {
            _output.Enabled = false;
            _initialized = false;
        }
    }

    class Output : IMPEIVIOutput
    {
        bool _enabled;
        double _volts, _amps;

        public MPEIVISetpointEnum Setpoint { get; set; }
        public double OVPLimit { get; set; }

        public double VoltageLevel { get { return _volts; } set { _volts = value; Publish(); } }
        public double CurrentLimit { get { return _amps; } set { _amps = value; Publish(); } }

        public bool Enabled { get { return _enabled; } set { _enabled = value; Publish(); } }

        public double Measure(IviDCPwrMeasurementTypeEnum MeasurementType)
        {
            if (!_enabled) return 0;
            return MeasurementType == IviDCPwrMeasurementTypeEnum.IviDCPwrMeasurementVoltage ? _volts : _amps;
        }

        public void ResetOutputProtection() { }
        public void ResetCurrentLimitInit() { }

        double[] _published;

        void Publish()
        {
            if (_enabled) AppDomain.CurrentDomain.SetData("PV source", _published = new[] { _volts, _amps });
            else if (_published != null && AppDomain.CurrentDomain.GetData("PV source") == _published) AppDomain.CurrentDomain.SetData("PV source", null);
        }
    }
}
