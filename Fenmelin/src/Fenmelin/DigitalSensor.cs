using System;
using System.Collections.Generic;

namespace Fenmelin
{
    /// <summary>
    /// RS-485 bus sensor. It has the same calibration layout as Sensor, but its photodiode values
    /// are stored without scaling.
    /// </summary>
    public class DigitalSensor
    {
        // added for RS-485 versions of the sensor
        private int _digitalAddress;
        private int _serialNumber;
        private int _modelNumber;
        private double _vpd_uvb;
        private double _vtherm_uvb;
        private double _vpd_uvab;
        private double _vtherm_uvab;
        // The UV value of the sensors
        private double _intensity;

        /// <summary>
        /// Private index to hold the calibration numbers in a dictionary.
        /// </summary>
        private Dictionary<string, double> PD1Cal = new Dictionary<string, double>();
        private Dictionary<string, double> PD2Cal = new Dictionary<string, double>();
        public int PD1_calibration_location = 0;
        public int PD2_calibration_location = 1;
        public int Sensor_Info_location = 7;

        private Dictionary<int, Dictionary<string, double>> CalibrationDictionary = new Dictionary<int, Dictionary<string, double>>();
        private int _calibrationConstantsSetToUse = 1;

        public DigitalSensor(int Address)
        {
            _digitalAddress = Address;

            CalibrationDictionary.Add(1, PD1Cal);
            PD1Cal.Clear();
            PD1Cal.Add("A", 64.8);
            PD1Cal.Add("B", 0.00101);
            PD1Cal.Add("C", -23.71);
            PD1Cal.Add("D", 0);
            PD1Cal.Add("E", 1);

            CalibrationDictionary.Add(2, PD2Cal);
            PD2Cal.Clear();
            PD2Cal.Add("A", 34.3);
            PD2Cal.Add("B", 6.49e-05);
            PD2Cal.Add("C", 38.61);
            PD2Cal.Add("D", 0);
            PD2Cal.Add("E", 1);

            CalibrationDate = new DateTime(2000, 1, 1);
            NextCalibrationDate = new DateTime(2000, 1, 1);

            // Unlike Sensor, sets 3 to 8 start empty here, so getIntensity returns 0 for them
            // until all five keys are set.
            for (int x = 3; x < 9; x++)
            {
                Dictionary<string, double> aSet = new Dictionary<string, double>();
                CalibrationDictionary.Add(x, aSet);
            }
        }

        public int Address
        {
            get { return _digitalAddress; }
        }

        /// <summary>
        /// When we are testing actual sterilliztion cycle sensors the sensor calibration constant will be different than an 
        /// ordinary UV sensor.  So, we have added this variable to help set when we are making the automated connection.
        /// </summary>

        public int whichCalibrationSet
        {
            get { return Convert.ToInt32((_calibrationConstantsSetToUse + 1) / 2); }
        }

        /// <summary>
        /// Sensor serial number set once on initialization
        /// </summary>
        public int SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
        /// <summary>
        /// Model Number - use in the event we have multiple UV sensors
        /// </summary>
        public int ModelNumber
        {
            get { return _modelNumber; }
            set { _modelNumber = value; }
        }
        /// <summary>
        /// Sensor Calibration Date
        /// </summary>
        public DateTime CalibrationDate
        {
            get;
            set;
        }
        /// <summary>
        /// Next Calibration Date
        /// </summary>
        public DateTime NextCalibrationDate
        {
            get;
            set;
        }
        /// <summary>
        /// Sets the photodiode voltage
        /// </summary>
        public double PhotodioideVoltageUVB
        {
            get { return _vpd_uvb; }
            set { _vpd_uvb = value; }
        }
        /// <summary>
        /// Sets the thermistor temperature - we don't currently use this in the calculated UV values
        /// </summary>
        public double ThermistorVoltageUVB
        {
            get { return _vtherm_uvb; }
            set { 
                // Counts are converted to volts with 2.2 V over 4095 counts, then to °C at 10 mV
                // per degree with a 0.5 V offset. For example, 1396 counts gives about 25 °C.
                double ADC_value = ((value / 4095) * 2.2);
                // A reading of zero or below is stored as 0 °C.
                if (ADC_value > 0)
                {
                    _vtherm_uvb = (ADC_value - 0.5) / 0.01;
                }
                else
                {
                    _vtherm_uvb = 0;
                }
            }
        }
        /// <summary>
        /// Sets the photodiode voltage
        /// </summary>
        public double PhotodioideVoltageUVAB
        {
            get { return _vpd_uvab; }
            set { _vpd_uvab = value; }
        }
        /// <summary>
        /// Sets the thermistor temperature - we don't currently use this in the calculated UV values
        /// </summary>
        public double ThermistorVoltageUVAB
        {
            get { return _vtherm_uvab; }
            set
            {
                double ADC_value = ((value / 4095) * 2.2);
                if (ADC_value > 0)
                {
                    _vtherm_uvab = (ADC_value - 0.5) / 0.01;
                }
                else
                {
                    _vtherm_uvab = 0;
                }
            }
        }
        
        /// <summary>
        /// Method that is called to change calibration  Constants.  The set is left unchanged if the value
        /// is out of range.
        /// </summary>
        /// <param name="newSet"></param>
        public void changeCalbrationConstants(int newSet)
        {
            if (newSet < CalibrationDictionary.Count)
            {
                this._calibrationConstantsSetToUse = newSet;
            }
        }

        public double getIntensity(int sensor)
        {
            Dictionary<string, double> myCalibrations;
            double pd = 0.0;
            double thermistor = 0.0;
            switch (sensor)
            {
                case (int)AbsorptionProfile.UV_B:
                    myCalibrations = this.CalibrationDictionary[this._calibrationConstantsSetToUse];
                    pd = _vpd_uvb;
                    thermistor = _vtherm_uvb;
                    break;
                case (int)AbsorptionProfile.UV_AB:
                    myCalibrations = this.CalibrationDictionary[this._calibrationConstantsSetToUse + 1];
                    pd = _vpd_uvab;
                    thermistor = _vtherm_uvab;
                    // Model 820610 uses the UVB thermistor temperature for the UV(A+B) channel as
                    // well.
                    if (this._modelNumber == 820610)
                    {
                        thermistor = _vtherm_uvb;
                    }
                    break;

                default:
                    return 0;
            }
            _intensity = 0;

            if (pd != 0)
            {
                try
                {
                    if (hasAllConstants(myCalibrations))
                    {
                        _intensity = ((myCalibrations["A"] * pd) * (1 + (myCalibrations["B"] * (thermistor - myCalibrations["C"])))) + myCalibrations["D"];
                    }
                }
                catch (Exception ex)
                {
                    // The exception is wrapped, but the intensity already reset to 0 is still
                    // returned.
                    FenmelinException ae = new FenmelinException(ex);
                }
            }

            return _intensity;
        }

        public void setCalibrationConstants(int sensor, string key, double value)
        {
            // Keys run from 1 to Count. An unknown key is added rather than rejected.
            if (sensor <= this.CalibrationDictionary.Count)
            {
                Dictionary<string, double> myCalibrations = this.CalibrationDictionary[sensor];
                if (myCalibrations.ContainsKey(key))
                {
                    myCalibrations[key] = value;
                }
                else
                {
                    myCalibrations.Add(key, value);
                }
            }
        }
        /// <summary>
        /// This function sets all the sensors constants in the application only - does not do the writes to the sensors EEPROM NVM.
        /// </summary>
        /// <param name="sensor">This is the selected sensor we are calibrating</param>
        /// <param name="a">The calibration constant</param>
        /// <param name="b">calibration constant</param>
        /// <param name="c">calibration constant</param>
        /// <param name="d">calibration constant</param>
        /// <param name="e">calibration constant</param>
        public void setCalibrationConstants(int sensor, double a, double b, double c, double d, double e)
        {
            if (sensor > this.CalibrationDictionary.Count)
            {
                return;
            }
            Dictionary<string, double> myCalibrations = this.CalibrationDictionary[sensor];
            // Indexer assignment adds any missing keys, which is how the empty sets 3 to 8 become
            // usable.
            try
            {
                myCalibrations["A"] = a;
                myCalibrations["B"] = b;
                myCalibrations["C"] = c;
                myCalibrations["D"] = d;
                myCalibrations["E"] = e;
            }
            catch (Exception ex)
            {
                FenmelinException ae = new FenmelinException(ex);
            }
        }
        /// <summary>
        /// This method has grown into a way to update the sensor values based of the getIntensity and returning the uvab and uvb values to the related objects
        /// OK.
        /// </summary>
        /// <param name="uvab"></param>
        /// <param name="uvb"></param>

        public void updateUV(out double uvab, out double uvb)
        {
            uvab = getIntensity((int)AbsorptionProfile.UV_B); //way around the UVB problem
            uvb = getIntensity((int)AbsorptionProfile.UV_AB);
        }

        
        /// <summary>
        /// This method gets the calibration constants with a specified sensor passed in.
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public string getCalibrationConstants(int sensor)
        {
            // Only values above Count are rejected; the key must also exist in
            // CalibrationDictionary.
            if (sensor > this.CalibrationDictionary.Count)
            {
                return string.Format("Invalid Sensor {0}", sensor);
            }
            Dictionary<string, double> myCalibrations = this.CalibrationDictionary[sensor];
            // A set still missing one of its five constants, as sets 3 to 8 are until set, is
            // reported the same way.
            if (!hasAllConstants(myCalibrations))
            {
                return string.Format("Invalid Sensor {0}", sensor);
            }

            return string.Format("{0},{1},{2},{3},{4}", myCalibrations["A"], myCalibrations["B"], myCalibrations["C"], myCalibrations["D"], myCalibrations["E"]);
        }

        /// <summary>
        /// A constant set is usable only once all five of its constants, A to E, are set.
        /// </summary>
        private static bool hasAllConstants(Dictionary<string, double> calibrations)
        {
            return calibrations.ContainsKey("A") && calibrations.ContainsKey("B") && calibrations.ContainsKey("C") && calibrations.ContainsKey("D") && calibrations.ContainsKey("E");
        }

        /// <summary>
        /// Returns the 32-bit encoded value of the given calibration constant that is written to the NVM.
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="constant"></param>
        /// <returns></returns>
        public uint getCalibrationConstantCode(int sensor, string constant)
        {
            if (sensor > this.CalibrationDictionary.Count)
            {
                return 0;
            }
            Dictionary<string, double> myCalibrations = this.CalibrationDictionary[sensor];

            // A constant not yet set gives 0, as an invalid sensor does.
            return myCalibrations.ContainsKey(constant) ? convertToNVMCode(myCalibrations[constant]) : 0;
        }

        /// <summary>
        /// Uses the same packing as Sensor.convertToNVMCode: exponent byte in bits 24 to 31 and a
        /// signed 24-bit mantissa scaled by 2^23.
        /// </summary>
        public uint convertToNVMCode(double value)
        {
            uint multiplier = 8388608; //2^23
            uint signedOffset = 16777215;
            
            double power = 1;
            if (value != 0)
            {
                if (Math.Abs(value) > 1)
                {
                    while (Math.Pow(10, power) <= Math.Abs(value))
                    {
                        power++;
                    }
                }
                else
                {
                    while (Math.Pow(10, power) > Math.Abs(value))
                    {
                        power--;
                    }
                    power++;
                }
            }

            
            double powerValue = Math.Pow(10, power);
            uint code = (uint)((multiplier / powerValue) * value);
            code = code | 0xff000000;

            //here we are packing to exponent byte and return the value.    This is a packed exponent with the actual value, converted into a 32-bit exponent.
            if (power > 0)
            {
                // The OR here and the + in Sensor give the same mask, because the exponent bits
                // and signedOffset do not overlap.
                code = code & ((uint)(Convert.ToByte(power) << 24) | signedOffset);
            }
            else
            {
                power = 255 + power;
                code = code & ((uint)(Convert.ToByte(power) << 24) | signedOffset);
            }

            return code;

        }//end convert to NVMCode

        public double convertToNVMVoltage(int code)
        {
            double multiplier = 8388608; //2^23
            byte power = (byte)(code >> 24);
            double decodeDouble = Convert.ToDouble(power);

            // Keeps the 24-bit mantissa. Its bit 23 is the sign, which is applied below.
            code = (code & 0x00ffffff); //clear he exponent, but maintain sign

            if (code >= multiplier)
            {
                code = (int)(code | 0xff000000); //set sign of number
            }

            double powerValue = 10;

            if (power > 127)
            {
                decodeDouble = -(Convert.ToDouble(255 - power));
            }

            powerValue = Math.Pow(10, decodeDouble);

            return (double)(code * powerValue) / multiplier;

        }
    } // end class
}
