using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenmelin
{
    /// <summary>
    /// The Sensor Class is designed to set and provide the sensor values.  All the data is generated on the controller card and is
    /// packaged and sent to this program.  The Sensor class converts the incoming raw values into voltages, temperatures and
    /// intensities.  The calibration constants are kept in a dictionary of constant sets.
    /// Also, this class provides a method to calculate the compressed 32-bit encoded value that will be stored in the sensor's 4K NVM.
    /// </summary>
    public class Sensor
    {
        /// <summary>
        /// Holds the enabled state that Enabled reads and writes at index 0, which starts as
        /// false.
        /// </summary>
        private List<bool> _isEnabled = new List<bool>() { false };
        public List<int> availableAddresses = new List<int>();
        public string Name
        {
            get { return _name; }
        }
        public int Address
        {
            get { 
                // The first address added is treated as this sensor's address, and 0 is returned
                // while none has been added.
                if (availableAddresses.Count > 0)
                {
                    return availableAddresses[0];
                }
                else
                {
                    return 0;
                }
            }
        }

        public int whichCalibrationSet
        {
            // Integer division maps the active constant set to a pair number: sets 1 and 2 give 1,
            // 3 and 4 give 2, and so on.
            get { return Convert.ToInt32((_calibrationConstantsSetToUse + 1) / 2); }
        }

        public double CalibratedSensorValue = 0;
        /// <summary>
        /// Private index to hold the calibration numbers in a dictionary.
        /// </summary>
        private Dictionary<string, double> PD1Cal = new Dictionary<string, double>();
        private Dictionary<string, double> PD2Cal = new Dictionary<string, double>();
        public int PD1_calibration_location = 0;
        public int PD2_calibration_location = 1;
        public int Sensor_Info_location = 7;

        /// <summary>
        /// Sets are keyed 1 to 8. Set 1 holds the UVB constants, set 2 the UV(A+B) constants, and
        /// sets 3 to 8 hold further pairs.
        /// </summary>
        private Dictionary<int, Dictionary<string, double>> CalibrationDictionary = new Dictionary<int, Dictionary<string, double>>();
        /// <summary>
        /// getIntensity reads this set for UVB and the next set up for UV(A+B), so the value is the
        /// odd first key of a pair.
        /// </summary>
        private int _calibrationConstantsSetToUse = 1;
        /// <summary>
        /// private value holder for the internal Sensor Name
        /// </summary>
        private string _name;
        private uint _serialNumber;
        private uint _modelNumber;
        private uint _revision;
        private double _vpd_uvb;
        private double _vtherm_uvb;
        private double _vpd_uvab;
        private double _vtherm_uvab;
        // The UV value of the sensors
        private double _intensity;
        private double _vpd;
        private double _vtherm;
        /// <summary>
        /// Sensor serial number set once on initialization
        /// </summary>
        public uint SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
        /// <summary>
        /// Model Number - use in the event we have multiple UV sensors
        /// </summary>
        public uint ModelNumber
        {
            get { return _modelNumber; }
            set { _modelNumber = value; }
        }
        /// <summary>
        /// Sensor Revision
        /// </summary>
        public uint Revision
        {
            get { return _revision; }
            set { _revision = value; }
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
        /// Photodiode Voltage
        /// </summary>
        public double PhotodioideVoltage
        {
            get { return _vpd; }
            set { _vpd = value; }
        }
        /// <summary>
        /// Thermistor voltage received from the controller
        /// </summary>
        public double ThermistorVoltage
        {
            get { return _vtherm; }
            set { _vtherm = value; }
        }
        /// <summary>
        /// Checks whether the sensor is enabled or not - queries whatever is in the stored sensor bits array.
        /// </summary>
        public bool Enabled
        {
            // Uses the list's first entry only, which starts as false.
            get { return this._isEnabled[0]; }
            set { _isEnabled[0] = value; }
        }
        /// <summary>
        /// Returns the current intensity
        /// </summary>
        public double Intensity
        {
            get { return _intensity; }
        }
        /// <summary>
        /// Sets the thermistor voltage based on it's orientation throughout the overall system.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sensor"></param>
        public void setThermistorVoltage(double value, int sensor)
        {
            int mySensor = sensor;
            // A revision of 255 swaps channels 0 and 1, so a raw thermistor reading goes to the
            // other channel's property.
            if (_revision == 255)
            {
                mySensor = (sensor == 0) ? 1 : 0;
            }
            switch (mySensor)
            {
                case 0:
                    ThermistorVoltageUVB = value;
                    break;
                case 1:
                    ThermistorVoltageUVAB = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the photodiode voltage and adjusts to be voltage and current 
        /// </summary>
        public double PhotodioideVoltageUVB
        {
            get { return _vpd_uvb; }
            // The raw reading is stored already scaled, so the getter returns volts, not ADC
            // counts.
            set { _vpd_uvb = scaleRawValue(value); }
        }
        /// <summary>
        /// Sets the thermistor temperature - we don't currently use this in the calculated UV values
        /// </summary>
        public double ThermistorVoltageUVB
        {
            get { return _vtherm_uvb; }            
            set 
            {
                // The setter converts counts to degrees Celsius, so reading the property back does
                // not return the value that was set.
                _vtherm_uvb = scaleTemperature(value);
            }
        }
        /// <summary>
        /// Sets the photodiode voltage and adjusts to be voltage and current based on scaling values from board measurement
        /// </summary>
        public double PhotodioideVoltageUVAB
        {
            get { return _vpd_uvab; }
            set { _vpd_uvab = scaleRawValue(value); }
        }
        /// <summary>
        /// Sets the thermistor temperature - we don't currently use this in the calculated UV values
        /// </summary>
        public double ThermistorVoltageUVAB
        {
            get { return _vtherm_uvab; }
            set { _vtherm_uvab = scaleTemperature(value); }
        }

        /// <summary>
        /// Sensor Class Constructor that takes the sensor's name upon initialization and sets up the default calibration constant sets.
        /// </summary>
        /// <param name="name"></param>
        public Sensor(string name)
        {
            _name = name;

            // The dictionary stores a reference to PD1Cal, so filling PD1Cal after Add still fills
            // set 1. getCalibrationConstant reads PD1Cal and PD2Cal directly for the same reason.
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

            // Sets 3 to 8 start as copies of the set 2 defaults, so every set has keys A to E and
            // getIntensity can use any of them.
            for (int x = 3; x < 9; x++)
            {
                Dictionary<string, double> aSet = new Dictionary<string, double>();
                CalibrationDictionary.Add(x, aSet);
                aSet.Clear();
                aSet.Add("A", 34.3);
                aSet.Add("B", 6.49e-05);
                aSet.Add("C", 38.61);
                aSet.Add("D", 0);
                aSet.Add("E", 1);
            }
        }
 
        /// <summary>
        /// We are converting the Vpd voltage to a current by scaling it based on the op-amp and feedback resistor and the ADC value ratio scale.  We call this a raw value as a guestimate
        /// of the current.
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private double scaleRawValue(double raw)
        {
            // The factor equals 2.2 / 4095, which turns 12-bit ADC counts into volts. For example,
            // 4095 counts gives 2.2 V and 1396 counts gives about 0.75 V.
            return raw * 0.0005372405372405372;

        } // end scaleRawValue
        /// <summary>
        /// Converts the scaled thermistor voltage to a Temperature Celcius.
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private double shiftTemperature(double raw)
        {
            // Zero, negative and NaN readings all give 0 instead of a negative temperature. Note
            // that 0 is also a valid result for an input of 0.5 V.
            if (!(raw > 0))
            {
                return 0;
            }
            else
            {
                // Linear sensor at 10 mV per degree with 0.5 V at 0 °C. For example, 0.75 V gives
                // (0.75 - 0.5) / 0.01 = 25 °C.
                return (raw - 0.5) / 0.01;
            }
        } // end shiftTemperature

        /// <summary>
        /// Scales the raw thermistor value and converts it to a temperature.
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private double scaleTemperature(double raw)
        {
            // Scaling must come before shifting because shiftTemperature expects volts, not
            // counts.
            return shiftTemperature(scaleRawValue(raw));
        }

        /// <summary>
        /// This method provides access to the calibration constants for each of the UV channels.
        /// </summary>
        /// <param name="sensor">need to identify the UVB and UVAB channel</param>
        /// <param name="constant">returns the given constant from the dictionary, since it is encapsulated within this class</param>
        /// <returns></returns>
        public double getCalibrationConstant(int sensor, string constant)
        {
            double value = 0;
            Dictionary<string, double> myCal = new Dictionary<string, double>();
            // Channel 0 reads PD1Cal and channel 1 reads PD2Cal; any other value falls back to
            // PD1Cal. An unknown constant name throws KeyNotFoundException.
            switch (sensor)
            {
                case 0:
                    myCal = this.PD1Cal;
                    break;
                case 1:
                    myCal = this.PD2Cal;
                    break;
                default:
                    myCal = this.PD1Cal;
                    break;
            }
            value = myCal[constant];

            return value;
        }
        /// <summary>
        /// Standard function for dealing with this sensor type.  We just add the address to the list of addresses to an internal collection.
        /// </summary>
        /// <param name="addr"></param>
        public virtual void addAddress(int addr)
        {
            availableAddresses.Add(addr);
        }
        /// <summary>
        /// Method that is called to change calibration  Constants.  The set is left unchanged if the value
        /// is out of range.
        /// </summary>
        /// <param name="newSet"></param>
        public void changeCalibrationConstants(int newSet)
        {
            // The sets are keyed 1 to 8, so with 8 sets the limit is newSet < 8. This keeps
            // newSet + 1, the UV(A+B) set, within the keys.
            if (newSet < CalibrationDictionary.Count)
            {
                this._calibrationConstantsSetToUse = newSet;
            }
        } // end change calibration constants

        /// <summary>
        /// The getIntensity function is used in any situation where we need to return the calculated intensity from the given sensor address
        /// has been assigned.
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public virtual double getIntensity(int sensor)
        {
            Dictionary<string, double> myCalibrations;
            double pd = 0.0;
            double thermistor = 0.0;
            switch (sensor)
            {
                case 1:
                    myCalibrations = this.CalibrationDictionary[_calibrationConstantsSetToUse];
                    pd = _vpd_uvb;
                    thermistor = _vtherm_uvb;
                    break;
                case 2:
                    myCalibrations = this.CalibrationDictionary[_calibrationConstantsSetToUse + 1];
                    pd = _vpd_uvab;
                    thermistor = _vtherm_uvab;
                    break;

                default:
                    return 0;
            }
            _intensity = 0;

            // A photodiode reading of zero gives an intensity of 0 without using the constants.
            if (pd != 0)
            {
                try
                {
                    // All five keys must be present, even though E is not used in the formula. If
                    // any key is missing, the intensity stays 0.
                    if (myCalibrations.ContainsKey("A") && myCalibrations.ContainsKey("B") && myCalibrations.ContainsKey("C") && myCalibrations.ContainsKey("D") && myCalibrations.ContainsKey("E"))
                    {
                        // The formula is I = A * Vpd * (1 + B * (T - C)) + D. With set 1, Vpd = 1
                        // and T = 25 it gives 64.8 * (1 + 0.00101 * 48.71) ≈ 67.99.
                        _intensity = ((myCalibrations["A"] * pd) * (1 + (myCalibrations["B"] * (thermistor - myCalibrations["C"])))) + myCalibrations["D"];
                    }
                }
                catch
                {
                }
            }

            return _intensity;
        } // end getIntenity with sensor passed in

        /// <summary>
        /// This method sets the calibration constants for the given sensor and the constant label passed in as 'A' thru 'E'.
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void setCalibrationConstants(int sensor, string key, double value)
        {
            // Keys run from 1 to Count. An unknown key is added to the set rather than rejected.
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
            else
            {
                return;
            }
        } // end set CalibrationConstants with Key and one sensor
        /// <summary>
        /// sets the calibration constants of set 1 by passing in the 5 constants.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public void setCalibrationConstants(double a, double b, double c, double d, double e)
        {
            setCalibrationConstants(1, a, b, c, d, e);
        }

        public void setCalibrationConstants(int sensor, double[] constants)
        {
            // The array needs at least four entries, and E is always written as 0.
            setCalibrationConstants(sensor, constants[0], constants[1], constants[2], constants[3], 0);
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
            try
            {
                myCalibrations["A"] = a;
                myCalibrations["B"] = b;
                myCalibrations["C"] = c;
                myCalibrations["D"] = d;
                myCalibrations["E"] = e;
            }
            catch
            {
            }
        }  // end set calibration constants
        /// <summary>
        /// This method has grown into a way to update the sensor values based of the getIntensity and returning the uvab and uvb values to the related objects
        /// OK.
        /// </summary>
        /// <param name="uvab"></param>
        /// <param name="uvb"></param>

        public virtual void updateUV(out double uvab, out double uvb)
        {
            uvab = getIntensity((int)AbsorptionProfile.UV_B); //way around the UVB problem
            uvb = getIntensity((int)AbsorptionProfile.UV_AB);
        }

        /// <summary>
        /// Default method to get the calibration constants for a sensor with method overrides to also include the passing in of the Sensor Address to reference.
        /// </summary>
        /// <returns></returns>
        public string getCalibrationConstants()
        {
            return getCalibrationConstants(1);
        }
        /// <summary>
        /// This method gets the calibration constants with a specified sensor passed in.
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public string getCalibrationConstants(int sensor)
        {
            if (sensor <= this.CalibrationDictionary.Count)
            {
                Dictionary<string, double> myCalibrations = this.CalibrationDictionary[sensor];

                // The result is A to E separated by commas, in the culture's number format. It
                // throws if any of the keys is missing.
                return string.Format("{0},{1},{2},{3},{4}", myCalibrations["A"], myCalibrations["B"], myCalibrations["C"], myCalibrations["D"], myCalibrations["E"]);
            }
            else
            {
                return string.Format("Invalid Sensor {0}", sensor);
            }
        } // end get CalibrationConstants

        /// <summary>
        /// Returns the 32-bit encoded value of the given calibration constant that is written to the NVM.
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="constant"></param>
        /// <returns></returns>
        public uint getCalibrationConstantCode(int sensor, string constant)
        {
            if (sensor <= this.CalibrationDictionary.Count)
            {

                Dictionary<string, double> myCalibrations = this.CalibrationDictionary[sensor];

                return convertToNVMCode(myCalibrations[constant]);
            }
            else
            {
                return 0;
            }
        } // end getCalibrationConstantCode

        /// <summary>
        /// Packs a value as an 8-bit signed exponent of ten over a 24-bit mantissa that is scaled
        /// by 2^23. For example, 64.8 gives power 2, mantissa 8388608 / 100 * 64.8 = 5435817 and
        /// exponent byte 2.
        /// </summary>
        public static uint convertToNVMCode(double value)
        {
            uint multiplier = 8388608; //2^23
            uint signedOffset = 16777215;
            double power = 1;
            // Zero skips the search and keeps power 1, so it encodes as mantissa 0 with exponent
            // byte 1.
            if (value != 0)
            {
                if (Math.Abs(value) > 1)
                {
                    // Finds the smallest power with 10^power > |value|, which keeps |value| /
                    // 10^power below 1.
                    while (Math.Pow(10, power) <= Math.Abs(value))
                    {
                        power++;
                    }
                }
                else
                {
                    // For |value| ≤ 1 the loop steps down past the value, and the increment steps
                    // back up one. For example, 0.00101 stops at -3 and ends at power -2, giving
                    // mantissa 847249.
                    while (Math.Pow(10, power) > Math.Abs(value))
                    {
                        power--;
                    }
                    power++;
                }
            }

            double powerValue = Math.Pow(10, power);
            uint code = (uint)(multiplier / powerValue * value);
            // Fills the top byte with ones so that the AND below leaves exactly the exponent byte
            // there.
            code = code | 0xff000000;

            if (power > 0)
            {
                code = code & ((uint)(Convert.ToByte(power) << 24) + signedOffset);
            }
            else
            {
                // Negative exponents are stored in one's complement form as 255 + power. For
                // example, -2 becomes 253, and convertToNVMVoltage reverses this.
                power = 255 + power;
                code = code & ((uint)(Convert.ToByte(power) << 24) + signedOffset);
            }

            return code;

        } //end convert to NVMCode

        /// <summary>
        /// Reverses convertToNVMCode. For example, exponent byte 2 and mantissa 5435817 give
        /// 5435817 * 100 / 8388608 ≈ 64.8.
        /// </summary>
        public static double convertToNVMVoltage(int code)
        {
            double multiplier = 8388608; //2^23
            byte power = (byte)(code >> 24);
            double decodeDouble = Convert.ToDouble(power);

            code = (code & 0x00ffffff); //clear he exponent, but maintain sign

            // A mantissa at or above 2^23 has its 24-bit sign bit set, so the top byte is filled
            // to make the int negative.
            if (code >= multiplier)
            {
                code = (int)(code | 0xff000000); //set sign of number
            }

            double powerValue = 10;

            // An exponent byte above 127 is read as a negative exponent. For example, 253 gives
            // 10^-2.
            if (power > 127)
            {
                decodeDouble = -(Convert.ToDouble(255 - power)); 
            }

            powerValue = Math.Pow(10, decodeDouble);

            return (double)(code * powerValue) / multiplier;

        }

        /// <summary>
        /// This method takes the raw values passed in as a dictionary and places them into the sensor values for use.
        /// </summary>
        /// <param name="values"></param>
        public void setVoltages(Dictionary<int, int[]> values)
        {
            if (values != null)
            {
                // Keys 0 and 1 must both exist. Each array holds the thermistor reading at index 0
                // and the photodiode reading at index 1.
                int[] sensorValueUVB = values[0]; //UVB
                int[] sensorValueUVAB = values[1]; //UVAB
                
                setThermistorVoltage(sensorValueUVB[0], 0);
                setThermistorVoltage(sensorValueUVAB[0], 1);

                PhotodioideVoltageUVB = sensorValueUVB[1];
                PhotodioideVoltageUVAB = sensorValueUVAB[1];

                // An optional third UVB entry carries a value in tenths, so 1234 becomes 123.4.
                // Values outside the UInt16 range throw, the exception is swallowed, and the
                // previous value is kept.
                if (sensorValueUVB.Count() > 2)
                {
                    try
                    {
                        CalibratedSensorValue = Convert.ToUInt16(sensorValueUVB[2]);
                        CalibratedSensorValue /= 10;
                    }
                    catch
                    {
                    }
                }
            }
        }

        public string formatSensorValues()
        {
            return string.Format("UVB:  {0} ,  {1}        " +
                "UV (A+B):   {2}   ,   {3}     \n",
                ThermistorVoltageUVAB.ToString("G6"), PhotodioideVoltageUVB.ToString("G6"),
                ThermistorVoltageUVB.ToString("G6"), PhotodioideVoltageUVAB.ToString("G6"));
        }

        public string formatSensorValuesExcel()
        {
            // The timestamp goes first, followed by temperature and volts for each channel. A
            // trailing comma ends the row.
            return string.Format("{4},UVB,{0},{1},UV (A+B),{2},{3},", ThermistorVoltageUVB.ToString("G6"), PhotodioideVoltageUVB.ToString("G6"),
                ThermistorVoltageUVAB.ToString("G6"), PhotodioideVoltageUVAB.ToString("G6"),
                DateTime.Now.ToString());
        }

    } // end class
}
