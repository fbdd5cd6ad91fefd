using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Forms;
using Fenmelin;

namespace Fenmelin.RDE_Client

{
    public class RDE_CalibrationItem
    {
        public string DataName;
        public string Units;
        public UInt16? Register;
        public double Value;
        public Modbus.Rde300Registers.RegisterAddress? Address;
        public bool IsPvModuleSpecific = false;
        public RDE_CalibrationItem(string dataName, double value) : this (dataName, value, null) { }
        public RDE_CalibrationItem(string dataName, double value, Modbus.Rde300Registers.RegisterAddress? address)
        {
            DataName = dataName;
            Value = value;
            Address = address;
        }

        /// <summary>
        /// Register-based constructor. An item is flagged as PV-module specific when its address is
        /// one of the module-rating, temperature-coefficient, reference serial number or
        /// cable-resistance registers.
        /// </summary>
        public RDE_CalibrationItem(string dn, string u, UInt16? reg, Modbus.Rde300Registers.RegisterAddress? address)
        {
            DataName = dn;
            Units = u;
            Register = reg;
            Address = address;
            if (address.HasValue)
            {
                switch(address.Value)
                {
                    case Modbus.Rde300Registers.RegisterAddress.PmaxRef:
                    case Modbus.Rde300Registers.RegisterAddress.VocRef:
                    case Modbus.Rde300Registers.RegisterAddress.VocNoct:
                    case Modbus.Rde300Registers.RegisterAddress.IscRef:
                    case Modbus.Rde300Registers.RegisterAddress.IrradianceRef:
                    case Modbus.Rde300Registers.RegisterAddress.TempRef:
                    case Modbus.Rde300Registers.RegisterAddress.VmppTemperatureCoefficient:
                    case Modbus.Rde300Registers.RegisterAddress.ImppTemperatureCoefficient:
                    case Modbus.Rde300Registers.RegisterAddress.VocTemperatureCoefficient:
                    case Modbus.Rde300Registers.RegisterAddress.PmaxTemperatureCoefficient:
                    case Modbus.Rde300Registers.RegisterAddress.IscTemperatureCoefficient:
                    case Modbus.Rde300Registers.RegisterAddress.Noct:
                    case Modbus.Rde300Registers.RegisterAddress.RefModuleSn:
                    case Modbus.Rde300Registers.RegisterAddress.CableResistance:
                        IsPvModuleSpecific = true;
                        break;

                }
            }
        }
    }


    /// <summary>
    /// This class contains the collection of all the calibration values required for the Electrical Measurements Component
    /// </summary>
    public class RDE_Calibration
    {
        /// <summary>
        /// This flag is static and shared by every instance. Each constructor overwrites it, but
        /// each instance keeps its own copy for the entries it creates and the defaults it fills.
        /// </summary>
        public static bool isRDE100200 = false;
        private bool deviceIsRDE100200 = false;
        /// <summary>
        /// The Channel Number of the device
        /// </summary>
        public int Channel = 1;

        /// <summary>
        /// A hash table containing all the calibration constant names and their values for the Electrical Measurements Component
        /// </summary>
        public Dictionary<string,RDE_CalibrationItem> CalibrationTable = new Dictionary<string,RDE_CalibrationItem>();

        /// <summary>
        /// This is a constructor for the Calibration Constants for the Electrical Measurements Component
        /// </summary>
        /// <param name="calibration">The hashtable of Calibration Components that must be sent to all the components of the RDE-200 device</param>
        /// <param name="channel">The channel number of the device</param>
        public RDE_Calibration(Dictionary<string, RDE_CalibrationItem> calibration, int channel)
        {
            isRDE100200 = false;
            CalibrationTable = calibration;
            Channel = channel;
        }

        /// <summary>
        /// The empty constructor for the Calibration class that will contain the calibration constants of the Electrical Measurements Component
        /// </summary>
        public RDE_Calibration()
        {
            isRDE100200 = false;
            createCalibrationTable();
            setCalibrationDefaults();
        }

        public RDE_Calibration(bool isRDE100or200)
        {
            isRDE100200 = isRDE100or200;
            deviceIsRDE100200 = isRDE100or200;
            createCalibrationTable();
            setCalibrationDefaults();
        }

        /// <summary>
        /// A method that creates the calibration table for the Electrical Measurements Component.
        /// If any new member needs to be added to the Calibration Constants of the Electrical Measurements Componentm then it should be
        /// also added to this method.
        /// </summary>
        private void createCalibrationTable()
        {
            
            // The order in which entries are added matters. setCalibrationDefaults assigns its
            // defaults by position over CalibrationTable.Values, so this list and that one must
            // keep the same order and the same conditional entries.
            CalibrationTable.Add("I0_Slope", new RDE_CalibrationItem("I0_Slope", "Amps/Volt", 21, Modbus.Rde300Registers.RegisterAddress.I0Slope));
            CalibrationTable.Add("I0_Offset", new RDE_CalibrationItem("I0_Offset", "Amps", 22, Modbus.Rde300Registers.RegisterAddress.I0Offset));
            CalibrationTable.Add("I1_Slope", new RDE_CalibrationItem("I1_Slope", "Amps/Volt", 23, Modbus.Rde300Registers.RegisterAddress.I1Slope));
            CalibrationTable.Add("I1_Offset", new RDE_CalibrationItem("I1_Offset", "Amps", 24, Modbus.Rde300Registers.RegisterAddress.I1Offset));
            CalibrationTable.Add("V0_Slope", new RDE_CalibrationItem("V0_Slope", "Volts/Volt", 25, Modbus.Rde300Registers.RegisterAddress.V0Slope));
            CalibrationTable.Add("V0_Offset", new RDE_CalibrationItem("V0_Offset", "Volts", 26, Modbus.Rde300Registers.RegisterAddress.V0Offset));
            CalibrationTable.Add("V1_Slope", new RDE_CalibrationItem("V1_Slope", "Volts/Volt", 27, Modbus.Rde300Registers.RegisterAddress.V1Slope));
            CalibrationTable.Add("V1_Offset", new RDE_CalibrationItem("V1_Offset", "Volts", 28, Modbus.Rde300Registers.RegisterAddress.V1Offset));
            CalibrationTable.Add("RTD_Slope", new RDE_CalibrationItem("RTD_Slope", "°C/Ohm", 29, Modbus.Rde300Registers.RegisterAddress.RtdSlope));
            CalibrationTable.Add("RTD_Offset", new RDE_CalibrationItem("RTD_Offset", "°C", 30, Modbus.Rde300Registers.RegisterAddress.RtdOffset));
            CalibrationTable.Add("Isc_Tempco", new RDE_CalibrationItem("Isc Temperature Coefficient", "%/°C", 31, Modbus.Rde300Registers.RegisterAddress.IscTemperatureCoefficient));
            CalibrationTable.Add("Isc_Cal", new RDE_CalibrationItem("Isc Ref", "A", 32, Modbus.Rde300Registers.RegisterAddress.IscRef));

            // Pmax Ref and Voc Ref are left out for RDE-100/200 devices; the defaults list leaves
            // out the matching Pmax value.
            if (!deviceIsRDE100200) CalibrationTable.Add("Pmax_Cal", new RDE_CalibrationItem("Pmax Ref", "W", null, Modbus.Rde300Registers.RegisterAddress.PmaxRef));
            CalibrationTable.Add("Irradiance_Cal", new RDE_CalibrationItem("Irradiance Ref", "W/m²", 33, Modbus.Rde300Registers.RegisterAddress.IrradianceRef));
            CalibrationTable.Add("Temp_Cal", new RDE_CalibrationItem("Temp Ref", "°C", 34, Modbus.Rde300Registers.RegisterAddress.TempRef));
            CalibrationTable.Add("Voc_Tempco", new RDE_CalibrationItem("Voc Temperature Coefficient", "%/°C", 35, Modbus.Rde300Registers.RegisterAddress.VocTemperatureCoefficient));
            if (!deviceIsRDE100200) CalibrationTable.Add("Voc_Ref", new RDE_CalibrationItem("Voc Ref", "V", null, Modbus.Rde300Registers.RegisterAddress.VocRef));
            CalibrationTable.Add("Vmpp_Tempco", new RDE_CalibrationItem("Vmpp_Tempco", "%/°C", 37, Modbus.Rde300Registers.RegisterAddress.VmppTemperatureCoefficient));
            CalibrationTable.Add("Impp_Tempco", new RDE_CalibrationItem("Impp_Tempco", "%/°C", 38, Modbus.Rde300Registers.RegisterAddress.ImppTemperatureCoefficient));
            CalibrationTable.Add("Pmax_Tempco", new RDE_CalibrationItem("Pmax Temperature Coefficient", "%/°C", 39, Modbus.Rde300Registers.RegisterAddress.PmaxTemperatureCoefficient));
            CalibrationTable.Add("NOCT", new RDE_CalibrationItem("Nominal Operating Cell Temperature (NOCT)", "°C", null, Modbus.Rde300Registers.RegisterAddress.Noct));
            CalibrationTable.Add("Voc_NOCT", new RDE_CalibrationItem("Voc at NOCT", "V", null, Modbus.Rde300Registers.RegisterAddress.VocNoct));
            CalibrationTable.Add("Cable_Resistance", new RDE_CalibrationItem("Round-trip Cable Resistance", "Ohms", null, Modbus.Rde300Registers.RegisterAddress.CableResistance));

        }


        /// <summary>
        /// Returns a new dictionary with only the four reference-module items. The item objects
        /// themselves are shared with CalibrationTable, so changing one changes both.
        /// </summary>
        public Dictionary<string, RDE_CalibrationItem> GetRdeModuleCalibrationItems()
        {
            List<string> keys = new List<string> { "Isc_Tempco", "Isc_Cal", "Irradiance_Cal", "Temp_Cal" };
            return CalibrationTable.Where(s => keys.Contains(s.Key)).ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Updates or the Adds the calibration constant element with the corresponding value in the calibration hash table
        /// </summary>
        /// <param name="element">the name of the calibration constant</param>
        /// <param name="value">the value of the calibration constant that needs to be updated or added</param>
        public void updateOrAddCalibrationElement(string element,string units, double value, UInt16? register, Modbus.Rde300Registers.RegisterAddress? address)
        {
            try
            {
                RDE_CalibrationItem oldVal;
                // An existing key has its value, register, units and address overwritten in place.
                // Its DataName and IsPvModuleSpecific stay as they were when it was first created.
                if (CalibrationTable.TryGetValue(element, out oldVal)) // if exists, then update
                {
                    oldVal.Value = value;
                    oldVal.Register = register;
                    oldVal.Units = units;
                    oldVal.Address = address;
                }
                else // otherwise, add it to the list
                {
                    CalibrationTable.Add(element, new RDE_CalibrationItem(element, units, register, address) { Value = value });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Defaults are assigned by position in Values order, which follows insertion order as long
        /// as nothing has been removed. Example: the ninth default, 2.5888, goes to RTD_Slope and
        /// the tenth, -258.91, goes to RTD_Offset.
        /// </summary>
        public void setCalibrationDefaults()
        {
            List<double> defaults = new List<double>();
            defaults.Add(2.5);
            defaults.Add(0);
            defaults.Add(0.25);
            defaults.Add(0);
            defaults.Add(100);
            defaults.Add(0);
            defaults.Add(10);
            defaults.Add(0);
            defaults.Add(2.5888);
            defaults.Add(-258.91);
            defaults.Add(.05);
            defaults.Add(1);
            // Left out together with the Pmax_Cal entry so the positions still line up. Voc_Ref
            // has no matching skip: the ten entries from Irradiance_Cal onward on a full table get
            // only seven defaults, so later entries keep a Value of 0.
            if (!deviceIsRDE100200) defaults.Add(0); //PMAX
            defaults.Add(1000);
            defaults.Add(25);
            defaults.Add(0);
            defaults.Add(0);
            defaults.Add(0);
            defaults.Add(0);

            var keys = CalibrationTable.Values.ToList();
            
            int i = 0;
            // The defaults list has 19 entries, or 18 when Pmax is left out. A table built from
            // the dictionary constructor with fewer items than that throws
            // ArgumentOutOfRangeException here.
            foreach (var def in defaults)
            {
               
                    keys[i].Value = def;
                    i++;
               
            }
        }
    }
}
