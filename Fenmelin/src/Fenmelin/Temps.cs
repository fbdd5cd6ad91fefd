/*
 * Turns raw card readings into calibrated temperatures by table lookup. Solrizo710005 maps
 * numbered channels to K thermocouples and pairs each one with a cold-junction thermistor. To read
 * a channel it asks the shared SolreNix system for a sample, converts LastTempPos with the
 * thermocouple table and LastTempNeg with the thermistor table, adds the two and applies a
 * per-channel scaler and offset. Each sensor type builds a sorted reading-to-temperature table
 * from a tab-separated text block in its constructor through loadConstants. getValue then
 * interpolates between the two entries that bracket a reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Fenmelin.SolreNix_System;

namespace Fenmelin
{
    /// <summary>
    /// Reads thermocouples through the base class's _ivsystem and sensor dictionaries. The nine
    /// calibration slots are indices 0 to 7 for measurement channels 1 to 8 and index 8 for
    /// reference channel 1.
    /// </summary>
    class Solrizo710005 : TemperatureCard
    {
        /// <summary>
        /// Cold-junction thermistors; each is shared by three thermocouples through CJC.
        /// </summary>
        private Thermistor TM1, TM2, TM3;
        /// <summary>
        /// J2 to J9 serve measurement channels and J10 serves the reference channel.
        /// </summary>
        private K_Thermocouple J2, J3, J4, J5, J6, J7, J8, J9, J10;
        int maxSensors;

        /// <summary>
        /// Maps each thermocouple to the thermistor whose temperature is added to it. Every
        /// thermocouple created here has an entry, so the lookups in getTemperature and
        /// getReferenceTemperature succeed for any sensor this class registers.
        /// </summary>
        Dictionary<K_Thermocouple, Thermistor> CJC = new Dictionary<K_Thermocouple, Thermistor>();

        public Solrizo710005(SolreNix_System.SolreNix ivsystem, int sensors)
            : base(ivsystem)
        {
            // Highest measurement channel number; the removal loop below trims channels above the
            // requested count up to this limit.
            const int maxSen = 8;
            // Each sensor parses its own table in its constructor, so building these twelve
            // objects loads twelve lookup tables.
            TM1 = new Thermistor("TM1", 0xBA);
            TM2 = new Thermistor("TM2", 0xB3);
            TM3 = new Thermistor("TM3", 0xBB);
            
                        
            J2 = new K_Thermocouple("J2", 0xA0);
            J3 = new K_Thermocouple("J3", 0xA1);
            J4 = new K_Thermocouple("J4", 0xA2);
            J5 = new K_Thermocouple("J5", 0xA3);
            J6 = new K_Thermocouple("J6", 0xa4);
            J7 = new K_Thermocouple("J7", 0xa5);
            J8 = new K_Thermocouple("J8", 0xa6);
            J9 = new K_Thermocouple("J9", 0xa7);
            // J10 is read only on card 1 by getReferenceTemperature, while J2 on channel 8 is read
            // on card 0, so the two share an address on different cards.
            J10 = new K_Thermocouple("J10", 0xA0);

            // Scalers start at 1 and offsets at 0, so an uncalibrated channel returns the raw
            // thermocouple-plus-thermistor sum.
            CalibrationScaler = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            CalibrationOffset = new double[9];
            // Channel numbers run in reverse of connector order: channel 8 is J2 and channel 1 is
            // J9.
            _tempSensors.Add(8, J2); 
            
            _tempSensors.Add(7, J3);
            _tempSensors.Add(6, J4);
            _tempSensors.Add(5, J5);
            _tempSensors.Add(4, J6);
            _tempSensors.Add(3, J7);
            _tempSensors.Add(2, J8);
            _tempSensors.Add(1, J9);
            // Drops channels above the requested count. For sensors = 5 it removes 6, 7 and 8,
            // leaving J5 to J9 on channels 5 to 1. A count of 8 or more removes nothing and 0
            // removes all; removing an absent key does nothing, so any count is accepted.
            for (int t = sensors + 1; t < maxSen + 1; t++)
            {
                _tempSensors.Remove(t);
            }

            // The reference thermocouple lives in its own dictionary under channel 1, apart from
            // the measurement channels.
            _referenceSensors.Add(1, J10);
           
            CJC.Add(J2, TM1);
            CJC.Add(J3, TM1);
            CJC.Add(J4, TM1);
            CJC.Add(J5, TM2);
            CJC.Add(J6, TM2);
            CJC.Add(J7, TM2);
            CJC.Add(J8, TM3);
            CJC.Add(J9, TM3);
            CJC.Add(J10, TM3);

            maxSensors = sensors;

        }

        /// <summary>
        /// Returns the thermocouple temperature plus its thermistor's temperature, then scaled and
        /// offset. For example, if the thermocouple converts to 10.325 and the thermistor to 25,
        /// scaler 1 and offset 0 give 35.325, and scaler 1.02 with offset -0.5 give 1.02 × 35.325 -
        /// 0.5 = 35.5315.
        /// </summary>
        public override double getTemperature(int channel)
        {
            TemperatureSensor sensor = getSensor(_tempSensors, channel);
            double outval = 0;
            double temp = 0;
            // When no sensor is found, both parts stay 0 and the result is just the channel's
            // offset.
            if (sensor != null)
            {
                byte card = (byte)0;
                // Channels above 8 are addressed on card 1; measurement channels 1 to 8 go to card
                // 0.
                if (channel > 8)
                {
                    card = (byte)1;
                }
                
                // The cast holds because this class puts only K_Thermocouple objects into its
                // dictionaries.
                Thermistor cjcTM = CJC[(K_Thermocouple)sensor];
                // One call samples both the thermocouple and its thermistor. The values are then
                // taken from the system's LastTempPos and LastTempNeg, so both conversions must
                // follow this call.
                _ivsystem.ReadTemperature(card, sensor.Address, 1, cjcTM.Address, false);
                outval = sensor.getValue(_ivsystem.LastTempPos);
                // If either reading falls outside its table, getValue returns -1000, which drags
                // the sum far below any real temperature.
                temp = cjcTM.getValue(_ivsystem.LastTempNeg);
            }
            // Slot channel - 1, so channel 1 uses index 0 and channel 8 uses index 7.
            return (CalibrationScaler[(channel - 1)] * (outval + temp)) + CalibrationOffset[channel - 1];
        }

        /// <summary>
        /// Same conversion as getTemperature for the reference channel, but always on card 1.
        /// </summary>
        public override double getReferenceTemperature(int channel)
        {
            TemperatureSensor sensor = getSensor(_referenceSensors, channel);
            double outval = 0;
            double temp = 0;
            if (sensor != null)
            {
                byte card = (byte)1;

                Thermistor cjcTM = CJC[(K_Thermocouple)sensor];
                _ivsystem.ReadTemperature(card, sensor.Address, 1, cjcTM.Address, false);
                outval = sensor.getValue(_ivsystem.LastTempPos);
                temp = cjcTM.getValue(_ivsystem.LastTempNeg);
                

            }
            // Reference channel 1 maps to slot 8, after the eight measurement slots.
            return (CalibrationScaler[(channel + 7)] * (outval + temp)) + CalibrationOffset[channel + 7];
        }

        /// <summary>
        /// Reports whether a channel answers by sampling the sensor alone and converting
        /// LastTempPos. The test fails only when getValue hands back its input unchanged, which its
        /// exception path does. A reading outside the table converts to -1000, so it still counts
        /// as valid. A missing channel returns false without a hardware read.
        /// </summary>
        public override bool validChannel(Dictionary<int, TemperatureSensor> sensorDictionary, int channel)
        {
            TemperatureSensor sensor = getSensor(sensorDictionary, channel);
            if (sensor != null)
            {
                byte card = (byte)0;
                // The card is chosen by comparing dictionary references, so only the
                // _referenceSensors object itself selects card 1.
                if (sensorDictionary == _referenceSensors)
                {
                    card = (byte)1;
                }
                _ivsystem.ReadTemperature(card, sensor.Address, (byte)0, (byte)0, false);

                if (_ivsystem.LastTempPos != (sensor.getValue(_ivsystem.LastTempPos)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes calibration slot channel - 1, so reference channel 1 is reached by passing
        /// channel 9. The offset is always replaced; the scaler is replaced only when updateScaler
        /// is true.
        /// </summary>
        public override void adjustCalibration(int channel, double offset, double scaler, bool updateScaler)
        {
            if (updateScaler)
            {
                CalibrationScaler[channel - 1] = scaler;
            }
            CalibrationOffset[channel - 1] = offset;

        }

        /// <summary>
        /// Builds an array indexed by channel - 1, holding each channel's sensor or null where
        /// validChannel fails. Walking 1 to Count covers every channel because the constructor
        /// leaves contiguous keys starting at 1. Each entry costs one hardware read.
        /// </summary>
        public override TemperatureSensor[] getValidSensors()
        {
            TemperatureSensor[] sensors = new TemperatureSensor[_tempSensors.Count];
            for (int i = 0; i < _tempSensors.Count; i++)
            {
                if (validChannel(_tempSensors, i + 1))
                {
                    sensors[i] = getSensor(_tempSensors, i + 1);
                }
                else
                {
                    sensors[i] = null;
                }
            }
            
            return sensors;
        }

        /// <summary>
        /// Same as getValidSensors for the reference dictionary, whose only key is 1.
        /// </summary>
        public override TemperatureSensor[] getValidReferenceSensors()
        {
            TemperatureSensor[] sensors = new TemperatureSensor[_referenceSensors.Count];
            for (int i = 0; i < _referenceSensors.Count; i++)
            {
                if (validChannel(_referenceSensors, i + 1))
                {
                    sensors[i] = getSensor(_referenceSensors, i + 1);
                }
                else
                {
                    sensors[i] = null;
                }
            }
            return sensors;
        }


    }
    /// <summary>
    /// Base for table-driven sensors. A subclass assigns its text table to NIST_Constants and then
    /// calls loadConstants. getValue works only after that, since it reads temperatureConstants.
    /// </summary>
    public class TemperatureSensor
    {
        /// <summary>
        /// Channel address passed to ReadTemperature.
        /// </summary>
        protected byte _address;
        protected string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Raw table text parsed by loadConstants: rows holding a label followed by eleven
        /// readings.
        /// </summary>
        protected string NIST_Constants = string.Empty;
        /// <summary>
        /// Reading-to-temperature pairs kept in ascending reading order, which getValue relies on
        /// to find neighbours.
        /// </summary>
        protected SortedDictionary<double, double> temperatureConstants = new SortedDictionary<double, double>();



        public TemperatureSensor(string sensorName,  byte channelAddress)
        {
            _Name = sensorName;
            _address = channelAddress;
        }
        public byte Address
        {
            get { return _address; }
        }

        

        
        /// <summary>
        /// Converts a reading to degrees from the two table entries that strictly bracket vin. An
        /// exact match on a key is also bracketed by its neighbours. For example, a K table with
        /// keys 0.000397 -&gt; 10 and 0.000437 -&gt; 11 and vin 0.00041 gives 10 + (0.00041 -
        /// 0.000397) / 0.00004 = 10.325.
        /// </summary>
        public double getValue(double vin)
        {
            // On any exception, a FenmelinException is constructed and the input is returned
            // unchanged. validChannel detects a failed conversion by that equality.
            try
            {           
            
                // Entries with keys strictly above vin; the first is the upper neighbour.
                var Tl = temperatureConstants.SkipWhile(n => n.Key <= vin);
                // Entries with keys strictly below vin, walked from the top; the first is the
                // lower neighbour.
                var Th = temperatureConstants.Reverse().SkipWhile(n => n.Key >= vin);

                // Both neighbours exist only when vin lies strictly between the smallest and
                // largest keys. Otherwise, including an empty table, the result is -1000.
                if (Th.Count() > 0 && Tl.Count() > 0)
                {
                    double Tgh = Th.First().Value;
                    // Fraction of the gap between neighbours. Adding it to the lower neighbour's
                    // temperature assumes adjacent entries are one degree apart, as loadConstants
                    // steps each row one degree per column.
                    double Tgl = (vin - Th.First().Key) / (Tl.First().Key - Th.First().Key);
                    return Tgh + Tgl;
                }
                else
                    return -1000; // handles the red leads removed from the thermocouples.

            }
            catch (Exception ex)
            {
                FenmelinException t = new FenmelinException(ex);
            }
            // Reached only after the catch block.
            return vin;
        }

        /// <summary>
        /// Fills temperatureConstants from NIST_Constants, dividing each reading by scale. A usable
        /// row has 12 tokens: a label and eleven readings for label, label ± 1, up to label ± 10.
        /// Rows with a negative label count downward. Loading stops after the row labelled 200, so
        /// later rows are never read.
        /// </summary>
        protected void loadConstants(int scale)
        {
            char[] separators = { '\n' };
            // Splitting on '\n' leaves each line's '\r', which the Trim and the token split below
            // remove.
            string[] values = NIST_Constants.Split(separators);
            char[] separatorTab = { '\r', '\n', ' ', '\t' };
            foreach (string v in values)
            {
                // Step per column, reset for each row: +1 normally, -1 for negative labels.
                int delta = 1;
                string[] breakValues = v.Trim().Split(separatorTab, StringSplitOptions.RemoveEmptyEntries);
                // Lines with any other token count, such as the empty piece after the final \r\n,
                // are skipped.
                if (breakValues.Length == 12)
                {
                    for (int j = 1; j < 12; j++)
                    {
                        // The "-0" row covers 0 to -10 degrees and needs its own branch because
                        // its label parses to zero, which would count upward. Column j gives -(j -
                        // 1); in the K table, the third reading, -0.079, maps to -2.
                        if (breakValues[0] == "-0")
                        {
                            try
                            {
                                // Readings are stored in scaled units: the K and J tables pass
                                // 1000, so -0.079 becomes -0.000079.
                                double temp = Convert.ToDouble(breakValues[j], CultureInfo.InvariantCulture)/scale;
                                double actTemp = (j-1) * -1;
                                // A reading already present keeps its first temperature. Each
                                // row's last reading repeats the next row's first, as 0.397 closes
                                // the K 0 row and opens its 10 row, so these duplicates are
                                // dropped.
                                if (!temperatureConstants.ContainsKey(temp))
                                {
                                    temperatureConstants.Add(temp, actTemp);
                                }
                            }
                            catch (Exception ex)
                            {
                                FenmelinException tx = new FenmelinException(ex);
                            }

                        }
                        else
                        {
                            // Example: row "-10" gets delta -1, so readings -0.392, -0.431 …
                            // -0.778 map to -10, -11 … -20.
                            if (breakValues[0] != "-0" && Convert.ToDouble(breakValues[0]) < 0)
                                delta = -1;
                            try
                            {
                                double temp = Convert.ToDouble(breakValues[j], CultureInfo.InvariantCulture)/scale;
                                // Example: row "10" at j = 2 gives 10 + 1 = 11 for reading 0.437.
                                double actTemp = Convert.ToDouble(breakValues[0]) + (j - 1) * delta;
                                if (!temperatureConstants.ContainsKey(temp))
                                {
                                    temperatureConstants.Add(temp, actTemp);
                                }
                            }
                            catch (Exception ex)
                            {
                                FenmelinException tx = new FenmelinException(ex);
                            }
                        }
                    }
                    // Breaks only after the 200 row has been loaded, so the K and J tables end at
                    // 210 degrees.
                    if (Convert.ToDouble(breakValues[0]) == 200)
                        break;
                }

            }

        }
    }
    /// <summary>
    /// K-type thermocouple whose readings are divided by 1000 at load. After the 200-row cutoff, it
    /// covers -100 to 210 degrees.
    /// </summary>
    class K_Thermocouple : TemperatureSensor
        // Markup = 1000
    {

        
        /// <summary>
        /// Each row is a label and eleven readings, one per degree from the label outward; negative
        /// rows run down ten degrees from their label.
        /// </summary>
        private string Constants =  "-90    \t -3.243  \t -3.274  \t -3.306  \t -3.337  \t -3.368  \t -3.400  \t -3.431  \t -3.462  \t -3.492  \t -3.523  \t -3.554\r\n" +
                                    "-80 \t-2.920 \t-2.953 \t-2.986 \t-3.018 \t-3.050 \t-3.083 \t-3.115 \t-3.147 \t-3.179 \t-3.211 \t-3.243\r\n" +
                                    "-70 \t-2.587 \t-2.620 \t-2.654 \t-2.688 \t-2.721 \t-2.755 \t-2.788 \t-2.821 \t-2.854 \t-2.887 \t-2.920\r\n" +
                                    "-60 \t-2.243 \t-2.278 \t-2.312 \t-2.347 \t-2.382 \t-2.416 \t-2.450 \t-2.485 \t-2.519 \t-2.553 \t-2.587\r\n" +
                                    "-50 \t-1.889 \t-1.925 \t-1.961 \t-1.996 \t-2.032 \t-2.067 \t-2.103 \t-2.138 \t-2.173 \t-2.208 \t-2.243\r\n" +
                                    "-40 \t-1.527 \t-1.564 \t-1.600 \t-1.637 \t-1.673 \t-1.709 \t-1.745 \t-1.782 \t-1.818 \t-1.854 \t-1.889\r\n" +
                                    "-30 \t-1.156 \t-1.194 \t-1.231 \t-1.268 \t-1.305 \t-1.343 \t-1.380 \t-1.417 \t-1.453 \t-1.490 \t-1.527\r\n" +
                                    "-20 \t-0.778 \t-0.816 \t-0.854 \t-0.892 \t-0.930 \t-0.968 \t-1.006 \t-1.043 \t-1.081 \t-1.119 \t-1.156\r\n" +
                                    "-10 \t-0.392 \t-0.431 \t-0.470 \t-0.508 \t-0.547 \t-0.586 \t-0.624 \t-0.663 \t-0.701 \t-0.739 \t-0.778\r\n" +
                                    "-0 \t0.000 \t-0.039 \t-0.079 \t-0.118 \t-0.157 \t-0.197 \t-0.236 \t-0.275 \t-0.314 \t-0.353 \t-0.392\r\n" +
                                    "0    \t 0.000  \t 0.039   \t 0.079  \t 0.119  \t 0.158  \t 0.198  \t 0.238  \t 0.277  \t 0.317  \t 0.357  \t 0.397\r\n" +
                                    "10 \t0.397 \t0.437 \t0.477 \t0.517 \t0.557 \t0.597 \t0.637 \t0.677 \t0.718 \t0.758 \t0.798\r\n" +
                                    "20 \t0.798 \t0.838 \t0.879 \t0.919 \t0.960 \t1.000 \t1.041 \t1.081 \t1.122 \t1.163 \t1.203\r\n" +
                                    "30 \t1.203 \t1.244 \t1.285 \t1.326 \t1.366 \t1.407 \t1.448 \t1.489 \t1.530 \t1.571 \t1.612\r\n" +
                                    "40 \t1.612 \t1.653 \t1.694 \t1.735 \t1.776 \t1.817 \t1.858 \t1.899 \t1.941 \t1.982 \t2.023 \r\n" +
                                    "50 \t2.023 \t2.064 \t2.106 \t2.147 \t2.188 \t2.230 \t2.271 \t2.312 \t2.354 \t2.395 \t2.436\r\n" +
                                    "60 \t2.436 \t2.478 \t2.519 \t2.561 \t2.602 \t2.644 \t2.685 \t2.727 \t2.768 \t2.810 \t2.851\r\n" +
                                    "70 \t2.851 \t2.893 \t2.934 \t2.976 \t3.017 \t3.059 \t3.100 \t3.142 \t3.184 \t3.225 \t3.267\r\n" +
                                    "80 \t3.267 \t3.308 \t3.350 \t3.391 \t3.433 \t3.474 \t3.516 \t3.557 \t3.599 \t3.640 \t3.682\r\n" +
                                    "90 \t3.682 \t3.723 \t3.765 \t3.806 \t3.848 \t3.889 \t3.931 \t3.972 \t4.013 \t4.055 \t4.096\r\n" +
                                    "100 \t4.096 \t4.138 \t4.179 \t4.220 \t4.262 \t4.303 \t4.344 \t4.385 \t4.427 \t4.468 \t4.509\r\n" +
                                    "110 \t4.509 \t4.550 \t4.591 \t4.633 \t4.674 \t4.715 \t4.756 \t4.797 \t4.838 \t4.879 \t4.920\r\n" +
                                    "120 \t4.920 \t4.961 \t5.002 \t5.043 \t5.084 \t5.124 \t5.165 \t5.206 \t5.247 \t5.288 \t5.328\r\n" +
                                    "130 \t5.328 \t5.369 \t5.410 \t5.450 \t5.491 \t5.532 \t5.572 \t5.613 \t5.653 \t5.694 \t5.735\r\n" +
                                    "140 \t5.735 \t5.775 \t5.815 \t5.856 \t5.896 \t5.937 \t5.977 \t6.017 \t6.058 \t6.098 \t6.138\r\n" +
                                    "150 \t6.138 \t6.179 \t6.219 \t6.259 \t6.299 \t6.339 \t6.380 \t6.420 \t6.460 \t6.500 \t6.540\r\n" +
                                    "160 \t6.540 \t6.580 \t6.620 \t6.660 \t6.701 \t6.741 \t6.781 \t6.821 \t6.861 \t6.901 \t6.941\r\n" +
                                    "170 \t6.941 \t6.981 \t7.021 \t7.060 \t7.100 \t7.140 \t7.180 \t7.220 \t7.260 \t7.300 \t7.340\r\n" +
                                    "180 \t7.340 \t7.380 \t7.420 \t7.460 \t7.500 \t7.540 \t7.579 \t7.619 \t7.659 \t7.699 \t7.739\r\n" +
                                    "190 \t7.739 \t7.779 \t7.819 \t7.859 \t7.899 \t7.939 \t7.979 \t8.019 \t8.059 \t8.099 \t8.138 \r\n" +
                                    "200 \t8.138 \t8.178 \t8.218 \t8.258 \t8.298 \t8.338 \t8.378 \t8.418 \t8.458 \t8.499 \t8.539\r\n" +
                                    "210 \t8.539 \t8.579 \t8.619 \t8.659 \t8.699 \t8.739 \t8.779 \t8.819 \t8.860 \t8.900 \t8.940\r\n" +
                                    "220 \t8.940 \t8.980 \t9.020 \t9.061 \t9.101 \t9.141 \t9.181 \t9.222 \t9.262 \t9.302 \t9.343\r\n" +
                                    "230 \t9.343 \t9.383 \t9.423 \t9.464 \t9.504 \t9.545 \t9.585 \t9.626 \t9.666 \t9.707 \t9.747\r\n" +
                                    "240 \t9.747 \t9.788 \t9.828 \t9.869 \t9.909 \t9.950 \t9.991 \t10.031 \t10.072 \t10.113 \t10.153\r\n" +
                                    "250 \t10.153 \t10.194 \t10.235 \t10.276 \t10.316 \t10.357 \t10.398 \t10.439 \t10.480 \t10.520 \t10.561\r\n" +
                                    "";

        /// <summary>
        /// Field initializers run before this body, so Constants is already set when copied. The
        /// copy must come before loadConstants, which reads NIST_Constants.
        /// </summary>
        public K_Thermocouple(string Name, byte channelAddress)
            : base(Name,  channelAddress)
        {
            NIST_Constants = Constants;
            loadConstants(1000);
            _Name = Name;        
        }

        


    }

    /// <summary>
    /// J-type counterpart of K_Thermocouple, with its own table parsed the same way and also cut
    /// off after the 200 row.
    /// </summary>
    class J_Thermocouple : TemperatureSensor
    // Markup = 1000
    {        
        
        /// <summary>
        /// The trailing whitespace-only piece has no tokens and is skipped by the parser.
        /// </summary>
        private string Constants =  "-90    \t -4.215  \t -4.257  \t -4.300  \t -4.342  \t -4.384  \t -4.425  \t -4.467  \t -4.509  \t -4.550  \t -4.591  \t -4.633\r\n" +
                                    "-80 \t-3.786 \t-3.829 \t-3.872 \t-3.916 \t-3.959 \t-4.002 \t-4.045 \t-4.088 \t-4.130 \t-4.173 \t-4.215\r\n" +
                                    "-70 \t-3.344 \t-3.389 \t-3.434 \t-3.478 \t-3.522 \t-3.566 \t-3.610 \t-3.654 \t-3.698 \t-3.742 \t-3.786\r\n" +
                                    "-60 \t-2.893 \t-2.938 \t-2.984 \t-3.029 \t-3.075 \t-3.120 \t-3.165 \t-3.210 \t-3.255 \t-3.300 \t-3.344\r\n" +
                                    "-50 \t-2.431 \t-2.478 \t-2.524 \t-2.571 \t-2.617 \t-2.663 \t-2.709 \t-2.755 \t-2.801 \t-2.847 \t-2.893\r\n" +
                                    "-40 \t-1.961 \t-2.008 \t-2.055 \t-2.103 \t-2.150 \t-2.197 \t-2.244 \t-2.291 \t-2.338 \t-2.385 \t-2.431\r\n" +
                                    "-30 \t-1.482 \t-1.530 \t-1.578 \t-1.626 \t-1.674 \t-1.722 \t-1.770 \t-1.818 \t-1.865 \t-1.913 \t-1.961\r\n" +
                                    "-20 \t-0.995 \t-1.044 \t-1.093 \t-1.142 \t-1.190 \t-1.239 \t-1.288 \t-1.336 \t-1.385 \t-1.433 \t-1.482\r\n" +
                                    "-10 \t-0.501 \t-0.550 \t-0.600 \t-0.650 \t-0.699 \t-0.749 \t-0.798 \t-0.847 \t-0.896 \t-0.946 \t-0.995\r\n" +
                                    "-0 \t0.000 \t-0.050 \t-0.101 \t-0.151 \t-0.201 \t-0.251 \t-0.301 \t-0.351 \t-0.401 \t-0.451 \t-0.501 \r\n" +
                                    "0    \t 0.000  \t 0.050   \t 0.101  \t 0.151  \t 0.202  \t 0.253  \t 0.303  \t 0.354  \t 0.405  \t 0.456  \t 0.507\r\n" +
                                    "10 \t0.507 \t0.558 \t0.609 \t0.660 \t0.711 \t0.762 \t0.814 \t0.865 \t0.916 \t0.968 \t1.019\r\n" +
                                    "20 \t1.019 \t1.071 \t1.122 \t1.174 \t1.226 \t1.277 \t1.329 \t1.381 \t1.433 \t1.485 \t1.537\r\n" +
                                    "30 \t1.537 \t1.589 \t1.641 \t1.693 \t1.745 \t1.797 \t1.849 \t1.902 \t1.954 \t2.006 \t2.059\r\n" +
                                    "40 \t2.059 \t2.111 \t2.164 \t2.216 \t2.269 \t2.322 \t2.374 \t2.427 \t2.480 \t2.532 \t2.585\r\n" +
                                    "50 \t2.585 \t2.638 \t2.691 \t2.744 \t2.797 \t2.850 \t2.903 \t2.956 \t3.009 \t3.062 \t3.116\r\n" +
                                    "60 \t3.116 \t3.169 \t3.222 \t3.275 \t3.329 \t3.382 \t3.436 \t3.489 \t3.543 \t3.596 \t3.650\r\n" +
                                    "70 \t3.650 \t3.703 \t3.757 \t3.810 \t3.864 \t3.918 \t3.971 \t4.025 \t4.079 \t4.133 \t4.187\r\n" +
                                    "80 \t4.187 \t4.240 \t4.294 \t4.348 \t4.402 \t4.456 \t4.510 \t4.564 \t4.618 \t4.672 \t4.726\r\n" +
                                    "90 \t4.726 \t4.781 \t4.835 \t4.889 \t4.943 \t4.997 \t5.052 \t5.106 \t5.160 \t5.215 \t5.269\r\n" +
                                    "100 \t5.269 \t5.323 \t5.378 \t5.432 \t5.487 \t5.541 \t5.595 \t5.650 \t5.705 \t5.759 \t5.814\r\n" +
                                    "110 \t5.814 \t5.868 \t5.923 \t5.977 \t6.032 \t6.087 \t6.141 \t6.196 \t6.251 \t6.306 \t6.360\r\n" +
                                    "120 \t6.360 \t6.415 \t6.470 \t6.525 \t6.579 \t6.634 \t6.689 \t6.744 \t6.799 \t6.854 \t6.909\r\n" +
                                    "130 \t6.909 \t6.964 \t7.019 \t7.074 \t7.129 \t7.184 \t7.239 \t7.294 \t7.349 \t7.404 \t7.459\r\n" +
                                    "140 \t7.459 \t7.514 \t7.569 \t7.624 \t7.679 \t7.734 \t7.789 \t7.844 \t7.900 \t7.955 \t8.010\r\n" +
                                    "150 \t8.010 \t8.065 \t8.120 \t8.175 \t8.231 \t8.286 \t8.341 \t8.396 \t8.452 \t8.507 \t8.562\r\n" +
                                    "160 \t8.562 \t8.618 \t8.673 \t8.728 \t8.783 \t8.839 \t8.894 \t8.949 \t9.005 \t9.060 \t9.115\r\n" +
                                    "170 \t9.115 \t9.171 \t9.226 \t9.282 \t9.337 \t9.392 \t9.448 \t9.503 \t9.559 \t9.614 \t9.669\r\n" +
                                    "180 \t9.669 \t9.725 \t9.780 \t9.836 \t9.891 \t9.947 \t10.002 \t10.057 \t10.113 \t10.168 \t10.224\r\n" +
                                    "190 \t10.224 \t10.279 \t10.335 \t10.390 \t10.446 \t10.501 \t10.557 \t10.612 \t10.668 \t10.723 \t10.779\r\n" +
                                    "200 \t10.779 \t10.834 \t10.890 \t10.945 \t11.001 \t11.056 \t11.112 \t11.167 \t11.223 \t11.278 \t11.334\r\n" +
                                    "210 \t11.334 \t11.389 \t11.445 \t11.501 \t11.556 \t11.612 \t11.667 \t11.723 \t11.778 \t11.834 \t11.889\r\n" +
                                    "220 \t11.889 \t11.945 \t12.000 \t12.056 \t12.111 \t12.167 \t12.222 \t12.278 \t12.334 \t12.389 \t12.445\r\n" +
                                    "230 \t12.445 \t12.500 \t12.556 \t12.611 \t12.667 \t12.722 \t12.778 \t12.833 \t12.889 \t12.944 \t13.000\r\n" +
                                    "240 \t13.000 \t13.056 \t13.111 \t13.167 \t13.222 \t13.278 \t13.333 \t13.389 \t13.444 \t13.500 \t13.555\r\n" +
                                    "    ";

        public J_Thermocouple(string Name, byte channelAddress)
            : base(Name, channelAddress)
        {
            NIST_Constants = Constants;
            loadConstants(1000);
            _Name = Name;
        }



    }
    /// <summary>
    /// Thermistor table loaded at scale 1, so its readings are used as written.
    /// </summary>
    class Thermistor_Orig : TemperatureSensor
    {
        

        private string Constants =  "-5\t0.02397794\t0.025390833\t0.026803726\t0.028216618\t0.029629511\t0.031042404\t0.032766968\t0.034491533\t0.036216097\t0.037940661\t0.039665225\r\n" +
                            "5\t0.039665225\t0.041786979\t0.043908733\t0.046030486\t0.04815224\t0.050273993\t0.052863018\t0.055452043\t0.058041068\t0.060630093\t0.063219117\r\n" +
                            "15\t0.063219117\t0.066355632\t0.069492146\t0.07262866\t0.075765174\t0.078901688\t0.082729194\t0.086556699\t0.090384205\t0.09421171\t0.098039216\r\n" +
                            "25\t0.098039216\t0.102585962\t0.107132708\t0.111679454\t0.116226201\t0.120772947\t0.126164819\t0.131556692\t0.136948564\t0.142340437\t0.147732309\r\n" +
                            "35\t0.147732309\t0.154079602\t0.160426894\t0.166774187\t0.17312148\t0.179468772\t0.186827613\t0.194186454\t0.201545294\t0.208904135\t0.216262976\r\n" +
                            "45\t0.216262976\t0.224810432\t0.233357889\t0.241905346\t0.250452802\t0.259000259\t0.26894766\t0.278895061\t0.288842462\t0.298789863\t0.308737265\r\n" +
                            "55\t0.308737265\t0.320089227\t0.331441189\t0.342793151\t0.354145114\t0.365497076\t0.378308314\t0.391119551\t0.403930789\t0.416742027\t0.429553265\r\n" +
                            "65\t0.429553265\t0.443943514\t0.458333764\t0.472724014\t0.487114264\t0.501504514\t0.517618046\t0.533731579\t0.549845112\t0.565958644\t0.582072177\r\n" +
                            "75\t0.582072177\t0.599885929\t0.617699682\t0.635513435\t0.653327187\t0.67114094\t0.690758906\t0.710376871\t0.729994837\t0.749612803\t0.769230769\r\n" +
                            "85\t0.769230769\t0.79054664\t0.811862511\t0.833178382\t0.854494253\t0.875810124\t0.898864155\t0.921918186\t0.944972216\t0.968026247\t0.991080278\r\n" +
                            "95\t0.991080278\t1.01577996\t1.040479642\t1.065179325\t1.089879007\t1.114578689\t1.14041917\t1.166259651\t1.192100132\t1.217940613\t1.243781095\r\n" +
                            "105\t1.243781095\t1.270925\t1.298068905\t1.32521281\t1.352356716\t1.379500621\t1.407875561\t1.436250502\t1.464625442\t1.493000383\t1.521375323\r\n" +
                            "";

        public Thermistor_Orig(string Name,  byte channelAddress)
            : base(Name,  channelAddress)
        {
            NIST_Constants = Constants;
            loadConstants(1);
            _Name = Name;
        }

    }

    /// <summary>
    /// Thermistor table used for cold-junction readings in CJC. Loaded with scale 1 and spanning 5
    /// to 85 degrees. Readings outside that span convert to -1000.
    /// </summary>
    class Thermistor : TemperatureSensor
    {


        /// <summary>
        /// Eight rows labelled 5 to 75, each spanning ten degrees, so keys run from 0.027345 at 5
        /// to 0.704584041 at 85. No label reaches 200, so every row loads.
        /// </summary>
        private string Constants =  "5\t0.027345\t0.029593819\t0.031842638\t0.034091458\t0.036340277\t0.038589096\t0.040728759\t0.042868422\t0.045008085\t0.047147748\t0.049287411\r\n" +
                            "15\t0.049287411\t0.051917391\t0.054547371\t0.057177352\t0.059807332\t0.062437312\t0.065642797\t0.068848282\t0.072053768\t0.075259253\t0.078464738\r\n" +
                            "25\t0.078464738\t0.082342646\t0.086220555\t0.090098463\t0.093976371\t0.09785428\t0.102578477\t0.107302674\t0.112026871\t0.116751069\t0.121475266\r\n" +
                            "35\t0.121475266\t0.127075758\t0.132676251\t0.138276743\t0.143877236\t0.149477728\t0.156103157\t0.162728585\t0.169354013\t0.175979441\t0.182604869\r\n" +
                            "45\t0.182604869\t0.190382063\t0.198159257\t0.205936451\t0.213713644\t0.221490838\t0.230477498\t0.239464158\t0.248450818\t0.257437479\t0.266424139\r\n" +
                            "55\t0.266424139\t0.276822175\t0.287220212\t0.297618249\t0.308016286\t0.318414322\t0.330461385\t0.342508447\t0.35455551\t0.366602572\t0.378649635\r\n" +
                            "65\t0.378649635\t0.392327248\t0.406004862\t0.419682475\t0.433360089\t0.447037702\t0.462384053\t0.477730404\t0.493076755\t0.508423106\t0.523769457\r\n" +
                            "75\t0.523769457\t0.540895155\t0.558020852\t0.575146549\t0.592272247\t0.609397944\t0.628435164\t0.647472383\t0.666509602\t0.685546821\t0.704584041\r\n" +
                            "";
       
        /// <summary>
        /// Same construction order as the thermocouples: table text first, then loadConstants with
        /// scale 1.
        /// </summary>
        public Thermistor(string Name,  byte channelAddress)
            : base(Name,  channelAddress)
        {
            NIST_Constants = Constants;
            loadConstants(1);
            _Name = Name;
        }

    }

 
    /// <summary>
    /// Plain holder of a name, a value and its units, all kept as strings.
    /// </summary>
    public class GenericParameter
    {
        public string Name;
        public string Value;
        public string Units;

        public GenericParameter(string name, string value, string unit)
        {
            Name = name;
            Value = value;
            Units = unit;
        }
    }


}
