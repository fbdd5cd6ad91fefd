using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using SolreNix.SystemB.Communication.Data;


namespace Fenmelin
{
    /// <summary>
    /// Represents a single output channel, which allows the software to
    /// separate the data analysis and calibration features from the host
    /// communication and hardware specific aspects of the channel.
    /// </summary>
    public class OutputChannel
    {
        #region "Private Members"

        /// <summary>
        /// Last calibrated readings; ParseResults writes them directly, bypassing the public
        /// setters.
        /// </summary>
        float lastVoltage;
        float lastCurrent;
        float _lastRawVoltage;
        float _lastRawCurrent;
        bool ErrorReceived;
        int _oneBasedChannelNumber;
        string _channelName;
        int _loopCount;
        /// <summary>
        /// Holds the current range or reference index decoded from the function key of the last
        /// parsed packet.
        /// </summary>
        int _currentChannel;

        /// <summary>
        /// Handles conversations with the analog to digital converter
        /// </summary>
        SolreNix_System.AdcAd7738 ADC = new SolreNix_System.AdcAd7738();

        /// <summary>
        /// Reference to the current test based on the settings last sent to the IV system
        /// </summary>
        SolreNix_System.IvCurveTest curveTest = new SolreNix_System.IvCurveTest(" ", true);

        /// <summary>
        /// Encapsulates the idea that each of the measurement sites (aka Calibration types) has
        /// it's own drift factor.  The offset is applied to the converted analog to digital reading
        /// specific for that measurement site.
        /// </summary>
        Dictionary<MeasurementSite, double> _driftConstants = new Dictionary<MeasurementSite, double>();

        /// <summary>
        /// The result ID number for the current test.
        /// </summary>
        int RESULT_ID = -1;

        /// <summary>
        /// Calibration dictionary.  Organized by measurement site, 1T00 configuration.
        /// </summary>
        Dictionary<MeasurementSite, SortedDictionary<double, double>> calibrationData = new Dictionary<MeasurementSite, SortedDictionary<double, double>>();

        /// <summary>
        /// holds the hystersis correction factors
        /// </summary>
        double[,] hystersisArray = new double[8, 2];

        /// <summary>
        /// Holds the current setup description for the channel
        /// </summary>
        TestSetup _setup = new TestSetup();

        /// <summary>
        /// Calibration memory location lookup for 1T100 configuration
        /// </summary>
        Dictionary<MeasurementSite, ushort> _nextCalibrationAddress = new Dictionary<MeasurementSite, ushort>();
        /// <summary>
        /// Calculated at the time a calibration is setup.  It represents the offset correction caused by PCB related factors.
        /// 
        /// </summary>
        private Dictionary<MeasurementSite, int> _CalibrationFullScale = new Dictionary<MeasurementSite, int>();

        #endregion

        #region "Public Accessors"

        /// <summary>
        /// Returns true if an error was detected during the scan.
        /// </summary>
        public bool Error
        {
            get { return ErrorReceived; }
            set { ErrorReceived = value; }
        }

        /// <summary>
        /// Holds the most recent converted analog to digital voltage reading
        /// </summary>
        public float lastVoltageReading   
        {
            get { return lastVoltage; }
            set { lastVoltage = value; }

        }

        /// <summary>
        /// Holds the last converted analog to digital current reading for this channel.
        /// </summary>
        public float lastCurrentReading { get { return lastCurrent; } set { lastCurrent = value; } }

        /// <summary>
        /// Holds the last actual voltage reading before any manipulations are made to the result
        /// </summary>
        public float lastRawVoltageReading { get { return _lastRawVoltage; } set { _lastRawVoltage = value; } }

        /// <summary>
        /// Holds the last actual current reading before any manipulations are made to the result.
        /// </summary>
        public float lastRawCurrentReading { get { return _lastRawCurrent; } set { _lastRawCurrent = value; } }

        /// <summary>
        /// Holds the Database result ID number for the current test.
        /// </summary>
        public int lastResultID { get { return RESULT_ID; } set { RESULT_ID = value; } }

        /// <summary>
        /// Holds a reference to the most recent MPP scan
        /// </summary>
        public DateTime LastMPPUpdateTime { get; set; }

        /// <summary>
        /// Holds the last voltage of the maximum power point
        /// </summary>
        public double LastMaxPowerVoltage { get; set; }


        /// <summary>
        /// Updated only by ParseResults, from the low nibble of the function key or from the
        /// function key minus 0xA0.
        /// </summary>
        public int LastCurrentChannel { get { return _currentChannel; } }

        public int LoopCount { get { return _loopCount; } set { _loopCount = value; } }

        /// <summary>
        /// Current test setup for this channel.
        /// </summary>
        public TestSetup Setup { get { return _setup; } set { _setup = value; } }

        /// <summary>
        /// The channel number used by the Fluke controller - numbering begins at 1
        /// </summary>
        public int OneBasedChannelNumber { get { return _oneBasedChannelNumber; } }

        /// <summary>
        /// Name of this channel.  Typically the box name then the channel number.
        /// </summary>
        public string Name { get { return _channelName; } set { _channelName = value; } }

        /// <summary>
        /// Latest IV test to run on this channel
        /// </summary>
        public SolreNix_System.IvCurveTest currentIVTest { get { return curveTest; } }

        /// <summary>
        /// Holds the model of this particular IV hardware on which 
        /// the test is being run.
        /// </summary>
        public SolreNix_System.IvSystemModelEnum Model { get { return model; } set { model = value; modelAdjustments(); } }

        /// <summary>
        /// Assign through Model rather than this field so that the full-scale table is rebuilt.
        /// </summary>
        SolreNix_System.IvSystemModelEnum model;
        #endregion


        /// <summary>
        /// Called when the model changes so that the classes adust to the
        /// model.
        /// </summary>
        void modelAdjustments()
        {
            // The table is cleared first because Add throws on a duplicate key when the model
            // changes more than once.
            _CalibrationFullScale.Clear();
            //we don't want  multiple listings in the full scale dictionary
            if (model == SolreNix_System.IvSystemModelEnum.Iv201)  //<- old 2 box system
            {

                // Each value is a power-of-ten exponent: convertToNVMCode and convertToNVMVoltage
                // use 10^value as full scale, so 2 means 100 and 0 means 1.
                _CalibrationFullScale.Add(MeasurementSite.I0, 2);
                _CalibrationFullScale.Add(MeasurementSite.I1, 1);
                _CalibrationFullScale.Add(MeasurementSite.I2, 1);
                _CalibrationFullScale.Add(MeasurementSite.I3, 0);
                _CalibrationFullScale.Add(MeasurementSite.I4, 0);
                _CalibrationFullScale.Add(MeasurementSite.I5, 0);
                _CalibrationFullScale.Add(MeasurementSite.I6, 0);
                _CalibrationFullScale.Add(MeasurementSite.I7, 0);
                _CalibrationFullScale.Add(MeasurementSite.V0, 3);
                _CalibrationFullScale.Add(MeasurementSite.V1, 2);
                _CalibrationFullScale.Add(MeasurementSite.T1, 3);
            }
            else    //<- newer 1T00 system
            {
                // Only I0 and V0 differ from the Iv201 table; RI1..RI3, RV and NA have no entry,
                // so scaled conversion for those sites throws KeyNotFoundException.
                _CalibrationFullScale.Add(MeasurementSite.I0, 1);
                _CalibrationFullScale.Add(MeasurementSite.I1, 1);
                _CalibrationFullScale.Add(MeasurementSite.I2, 0);
                _CalibrationFullScale.Add(MeasurementSite.I3, 0);
                _CalibrationFullScale.Add(MeasurementSite.I4, 0);
                _CalibrationFullScale.Add(MeasurementSite.I5, 0);
                _CalibrationFullScale.Add(MeasurementSite.I6, 0);
                _CalibrationFullScale.Add(MeasurementSite.I7, 0);
                _CalibrationFullScale.Add(MeasurementSite.V0, 3);
                _CalibrationFullScale.Add(MeasurementSite.V1, 2);
                _CalibrationFullScale.Add(MeasurementSite.T1, 3);
            }
        }


        /// <summary>
        /// Site codes of 10 and above that stand for one site measured through another's NVM
        /// block; SolreNix maps each back to the site it reads and writes.
        /// </summary>
        public enum ScanSites : byte
        {
            V1asV0 = 20,
            T1asV1 = 21,
            V0asT1 = 22
        }

        /// <summary>
        /// Represents the internal calibration / ambiguous measurement site for each
        /// channel.  This includes the 3 internal current reference points, the reference voltage,
        /// and the internal temperature sensor on the channel.
        /// 
        /// Note:  value is byte in IV 1T00 system.
        /// </summary>
        public enum MeasurementSite : byte
        {
            /// <summary>
            /// Codes between 0 and 7, represent the 8 distinct current ranges.  
            /// </summary>
            I0 = 0x00,  //0000
            /// <summary>
            /// The range codes 0..7 are also reached by casting the low nibble of the function key,
            /// so they must stay equal to their numeric values.
            /// </summary>
            I1 = 0x01,
            I2 = 0x02,
            I3 = 0x03,
            I4 = 0x04,
            I5 = 0x05,
            I6 = 0x06,
            I7 = 0x07,

            /// <summary>
            /// Internal Reference Current 1
            /// </summary>
            RI1 = 0x0A,  //1010

            /// <summary>
            /// Internal Reference Current 2
            /// </summary>
            RI2 = 0x0B,  //1011

            /// <summary>
            /// Internal Reference Current 3
            /// </summary>
            RI3 = 0x0C,  //1100

            /// <summary>
            /// Voltage out on the base card
            /// </summary>
            V0 = 0xFF,  //11111111

            /// <summary>
            /// Unused - legacy value
            /// </summary>
            V1 = 0x10,

            /// <summary>
            /// Unused - legacy value
            /// </summary>
            V2 = 0x20,

            /// <summary>
            /// Unsude - legacy value
            /// </summary>
            V3 = 0x30,

            /// <summary>
            /// Internal Thermometer
            /// </summary>
            T1 = 0x70,

            /// <summary>
            /// Unused - reserved for future use.
            /// </summary>
            RV = 0xa0,

            /// <summary>
            /// NA marks an unrecognised or absent site in the calibration loaders, and clears every
            /// table when passed to loadCalibrationData(cData, site).
            /// </summary>
            NA = 0x55

        }        

        /// <summary>
        /// Constructor for an output channel
        /// </summary>
        /// <param name="channelOneBasedChannelNumber"></param>
        /// <param name="ivBoxName"></param>
        public OutputChannel(int channelOneBasedChannelNumber, string ivBoxName)
        {
            _oneBasedChannelNumber = channelOneBasedChannelNumber;
            // The name is formatted as box name, two underscores, then "Ch" and the number, for
            // example "BoxA__Ch3".
            _channelName = String.Format("{0}__Ch{1}", ivBoxName, channelOneBasedChannelNumber);
            //by default, make the drift offsets for this channel the same as for all other channels
            _driftConstants.Add(MeasurementSite.I0, 0);
            _driftConstants.Add(MeasurementSite.I1, 0);
            _driftConstants.Add(MeasurementSite.I2, 0);
            _driftConstants.Add(MeasurementSite.I3, 0);
            _driftConstants.Add(MeasurementSite.I4, 0);
            _driftConstants.Add(MeasurementSite.I5, 0);
            _driftConstants.Add(MeasurementSite.I6, 0);
            _driftConstants.Add(MeasurementSite.I7, 0);
            _driftConstants.Add(MeasurementSite.V0, 0);
            _driftConstants.Add(MeasurementSite.V1, 0);

            // Each site gets a 0x200-byte block starting at an odd page, and the low byte is the
            // offset within the table that reset clears.
            _nextCalibrationAddress.Add(MeasurementSite.I0, 0x0100);  //1T00
            _nextCalibrationAddress.Add(MeasurementSite.I1, 0x0300);
            _nextCalibrationAddress.Add(MeasurementSite.I2, 0x0500);
            _nextCalibrationAddress.Add(MeasurementSite.I3, 0x0700);
            _nextCalibrationAddress.Add(MeasurementSite.I4, 0x0900);
            _nextCalibrationAddress.Add(MeasurementSite.I5, 0x0B00);
            _nextCalibrationAddress.Add(MeasurementSite.I6, 0x0D00);
            _nextCalibrationAddress.Add(MeasurementSite.I7, 0x0F00);
            _nextCalibrationAddress.Add(MeasurementSite.V0, 0x1100);
            _nextCalibrationAddress.Add(MeasurementSite.V1, 0x1300);
            _nextCalibrationAddress.Add(MeasurementSite.T1, 0x1500);

            // Must run last so that getFullScale and the scaled conversions have entries from the
            // moment the object exists.
            modelAdjustments();


        }

        /// <summary>
        /// Returns the nfull scale setting for a given measurement site
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public int getFullScale(MeasurementSite site)
        {
            // Throws KeyNotFoundException for sites missing from the full-scale table, such as
            // RI1..RI3 and RV.
            return (int)_CalibrationFullScale[site];
        }

        /// <summary>
        /// Converts the supplied value from volts to the nvm code representation
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public uint convertToNVMCode(MeasurementSite site, double value, bool isScaled)
        {
            double convFactor, maxValue;

            // 0x800000 is 2^23, the positive half of a 24-bit two's-complement code, so full scale
            // maps to 8388608.
            convFactor = 0x800000;
            maxValue = 10;
            // With isScaled and an exponent of 2, maxValue is 100 and one unit becomes 83886
            // counts; unscaled, 10 units become 0x800000.
            if (isScaled) maxValue = Math.Pow(10, ((double)_CalibrationFullScale[site]));

            // A negative value gives a negative double, and casting that to UInt32 is not
            // range-checked.
            return (UInt32)((double)((UInt32)convFactor / maxValue) * value);
        }

        /// <summary>
        /// Converts the supplied code to the voltage based on the supplied measurement site
        /// </summary>
        /// <param name="site">msitre</param>
        /// <param name="value"></param>
        /// <returns></returns>
        public double convertToNVMVoltage(MeasurementSite site, int code, bool isScaled)
        {
            double convFactor = 0x800000;

            // Sign-extends a 24-bit code: 0xFFFFFF becomes -1, so with a 10 V range it returns
            // about -1.19e-6 V.
            if (code >= convFactor) code |= unchecked(-0x1000000);

            double myFullScale = 10;//volts
            if (isScaled) myFullScale = Math.Pow(10, ((double)_CalibrationFullScale[site]));

            // For code 0x400000 and a 10 V range the result is 5.0 V.
            return ((double)code * myFullScale) / convFactor;
        }

        /// <summary>
        /// reset the calibration address pointer to the beginning of the calibration table
        /// </summary>
        public void resetCalibrationAddressPointer(MeasurementSite site)
        {
            // Clearing the low byte returns the pointer to the start of its 256-byte page, such as
            // 0x0128 to 0x0100.
            _nextCalibrationAddress[site] = (UInt16)(_nextCalibrationAddress[site] & 0xFF00);
        }

        /// <summary>
        /// Increment the NVM pointer value so that reads / writes to the board will occur at the next point in the 
        /// calibration table.
        /// </summary>
        public void incrementCalibrationAddressPointer(MeasurementSite site)
        {
            // Each table entry is 8 bytes; 32 steps fill the 256 bytes of one page.
            int increment = 8;  //default 1ten00 step value
            // On Iv201 the pointer never advances, and no bounds check stops it running past the
            // end address of the site.
            if (Model != SolreNix_System.IvSystemModelEnum.Iv201) //handling for 2 box here
            {
                UInt16 temp;
                temp = _nextCalibrationAddress[site];
                temp += (UInt16)increment;
                _nextCalibrationAddress[site] = temp;
            }
        }

        /// <summary>
        /// Query the current address pointer so that reads / writes for the respective measurement 
        /// site will be made to the next entry in the, calibration table.
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public UInt16 getNextCalibrationAddressPointer(MeasurementSite site)
        {
            return _nextCalibrationAddress[site];
        }

        /// <summary>
        /// Get the starting and ending address for the specified measurent site.  Address are provided
        /// in NVM memory space format.
        /// </summary>
        /// <param name="mSite"></param>
        /// <param name="startAddress">start address for the respective site</param>
        /// <param name="endAddress">end address for the respective site</param>
        public void getNVMAddress(MeasurementSite mSite, out UInt16 startAddress, out  UInt16 endAddress)
        {
            startAddress = 0;
            endAddress = 0;
            // On Iv201 both addresses stay 0, and so do sites not listed below, such as RI1..RI3
            // and RV.
            if (Model != SolreNix_System.IvSystemModelEnum.Iv201) //Handling for 1T100 system here
            {
                switch (mSite)
                {
                    //Current ranges
                    case MeasurementSite.I0:
                        startAddress = 0x0100;
                        endAddress = 0x02FF;
                        break;
                    case MeasurementSite.I1:
                        startAddress = 0x0300;
                        endAddress = 0x04FF;
                        break;
                    case MeasurementSite.I2:
                        startAddress = 0x0500;
                        endAddress = 0x06FF;
                        break;
                    case MeasurementSite.I3:
                        startAddress = 0x0700;  //0x07
                        endAddress = 0x08FF;
                        break;
                    case MeasurementSite.I4:
                        startAddress = 0x0900;
                        endAddress = 0x0aFF;
                        break;
                    case MeasurementSite.I5:
                        startAddress = 0x0B00;
                        endAddress = 0x0CFF;
                        break;
                    case MeasurementSite.I6:
                        startAddress = 0x0D00;
                        endAddress = 0x0Eff;
                        break;
                    case MeasurementSite.I7:
                        startAddress = 0x0F00;
                        endAddress = 0x10FF;
                        break;
                    case MeasurementSite.V0:
                        startAddress = 0x1100;
                        endAddress = 0x12ff;
                        break;
                    case MeasurementSite.V1:
                        startAddress = 0x1300;
                        endAddress = 0x14ff;
                        break;
                    case MeasurementSite.T1:
                        // T1 spans 0x300 bytes (0x1500-0x17FF), where the other sites span 0x200.
                        startAddress = 0x1500;
                        endAddress = 0x17FF;
                        break;
                }
            }
        }

        /// <summary>
        /// Set the known drift offset for the supplied measurement site.
        /// </summary>
        /// <param name="mSite"></param>
        /// <param name="driftValue"></param>
        public void setDrift(MeasurementSite mSite, double driftValue)
        {
            // Adds a new entry if the site has none, so it can also create drift values for sites
            // the constructor left out.
            _driftConstants[mSite] = driftValue;
        }

        /// <summary>
        /// Query the known drift offsets for all current measurement ranges.
        /// </summary>
        /// <returns></returns>
        public string getDriftTable()
        {
            string DriftString = "Drift offsets:\n";

            // Covers indices 0..6, so I7 is not listed although it has a drift entry; the labels
            // run from 1 to 7.
            for (int i = 0; i < 7; ++i)
            {
                DriftString = string.Format("{0}\nCurrent Channel {1}: {2}", DriftString, i + 1, _driftConstants[(MeasurementSite)i]);
            }

            return DriftString;
        }

        /// <summary>
        /// Inverts the calibration lookup table to determine the raw value
        /// associated with the scaled voltage value provided.
        /// </summary>
        /// <param name="Vin"></param>
        /// <param name="mSite"></param>
        /// <returns></returns>
        public double getRawValue(float Vin, MeasurementSite mSite)
        {
            double RV_high = 0, RV_low = 0, A_SV_low = 0, A_SV_high = 0;  //<- voltage interpolation variables
            // Throws KeyNotFoundException when no table was loaded for this site.
            SortedDictionary<double, double> dic = calibrationData[mSite];

            //verify there's data available
            if (dic.Count == 0) return (double)Vin;

            // Placeholder key, overwritten before use because index 0 returns early.
            double currentRawKey = -100;
            int index = 0;
            foreach (Double rawKey in dic.Keys)
            {
                // The table is keyed by raw value, so this assumes scaled values rise with raw
                // values; otherwise the first bracket found may be the wrong one.
                if (dic[rawKey] > Vin) //first scaled voltage in the table that is > the anlog to digital reading represents a lower bracket for the calibrated voltage
                {
                    //special handling if the voltage is found at the beginning of the arrary; assume that the first key is the upper part of the bracket
                    if (index == 0)
                    {
                        // An input below the first scaled value clamps to the first raw key
                        // instead of extrapolating.
                        return rawKey;
                    }
                    RV_low = currentRawKey;
                    RV_high = rawKey;
                    A_SV_low = dic[currentRawKey];
                    A_SV_high = dic[rawKey];
                    // Linear interpolation, for example scaled 1.0→2.0 against raw 10→20 with Vin
                    // 1.5 gives 15; equal scaled values at both ends divide by zero.
                    return ((double)Vin - A_SV_low) * (RV_high - RV_low) / (A_SV_high - A_SV_low) + RV_low;
                }
                currentRawKey = rawKey;
                index++;

                //if we got to the end of the array, the needed value is beyond the range we have, so just return the last number
                if (index == dic.Keys.Count)
                {
                    // An input at or above the last scaled value clamps to the last raw key.
                    return rawKey;
                }
            }

            // This point is not reached while the table has entries, because one of the two
            // returns above always fires.
            return 4;
        }

        /// <summary>
        /// Gets the scaled value for the supplied analog to digital reading.
        /// </summary>
        /// <param name="vIn"></param>
        /// <param name="mSite"></param>
        /// <returns></returns>
        public double scaledData(float vIn, MeasurementSite mSite)
        {
            double RV_high = 0, RV_low = 0, A_SV_low = 0, A_SV_high = 0;
            double high = 0;

            // Throws KeyNotFoundException when no table was loaded for this site.
            SortedDictionary<double, double> dic = calibrationData[mSite];

            // With an empty table the reading passes through unchanged.
            if (dic.Count == 0) return (double)vIn;

            double currentRawKey = -100;
            int index = 0;
            foreach (Double Rawkey in dic.Keys)
            {
                high = Rawkey;
                if (Rawkey > vIn)
                {
                    // Below the first key it extrapolates from the first two points; a table with
                    // a single entry throws here because ElementAt(1) does not exist.
                    if (index == 0)
                    //this is a bit of a hack for setting up the calibration window to aviod an exception
                    {
                        currentRawKey = Rawkey;
                        // Between the first two keys, for example with keys 1 and 3 and an input
                        // of 2, low stays at key 1 and high is key 3, so this is ordinary
                        // interpolation.
                        high = dic.Keys.ElementAt(1);
                    }
                    RV_low = currentRawKey;
                    RV_high = high;
                    A_SV_low = dic[currentRawKey];
                    A_SV_high = dic[high];

                    // scaleData takes the scaled high before the scaled low, unlike the order of
                    // the raw arguments.
                    return scaleData(vIn, RV_low, RV_high, A_SV_high, A_SV_low);
                }
                else
                {
                    currentRawKey = Rawkey;

                    index++;
                    if (index == dic.Keys.Count)
                    {
                        // Above the last key it extrapolates using the last two points, with low
                        // and high reversed; the slope is the same, so the line still fits.
                        currentRawKey = dic.Keys.Last();
                        // A table with one entry has no second-to-last key, and this index throws.
                        high = dic.Keys.ToList<double>()[dic.Keys.Count - 2];


                        RV_low = currentRawKey;
                        RV_high = high;
                        A_SV_low = dic[currentRawKey];
                        A_SV_high = dic[high];

                        return scaleData(vIn, RV_low, RV_high, A_SV_high, A_SV_low);
                    }
                }
            }

            //Only get here if something went really wrong.  There are no calibration points on either side of the 
            //analog to digital result.
            return -10000.0;
        }

        double scaleData(double vIn, double vRawLow, double vRawHigh, double mScaledHigh, double mScaledLow)
        {
            // For raw 1→3 mapping to scaled 10→30 with vIn 2, the result is 20; equal raw keys
            // would divide by zero.
            return (vIn - vRawLow) * (mScaledHigh - mScaledLow) / (vRawHigh - vRawLow) + mScaledLow;
        }

        /// <summary>
        /// Gets the calibration corrected voltage reading.
        /// </summary>
        /// <param name="Vin"></param>
        /// <param name="mSite"></param>
        /// <returns></returns>
        public float scaledVoltageReading(float Vin, MeasurementSite mSite)
        {
            // This checks whether any table is loaded, not whether one exists for this site; a
            // missing site still throws inside scaledData.
            if (calibrationData.Count == 0) return Vin;  //return raw data if no calibration

            double scaledValue = scaledData(Vin, mSite);

            // Only the -10000 sentinel from scaledData falls below -1000, so genuine readings that
            // low would be treated as invalid calibration too.
            if (scaledValue < -1000.0)
            {
                if (curveTest.Error.StartsWith("Invalid Calibration"))
                {
                    // Adds each failing site to the message once, giving for example "Invalid
                    // Calibration Data.  Saving raw values for site I0, V0".
                    if (!curveTest.Error.Contains(mSite.ToString())) curveTest.Error += String.Format(", {0}", mSite.ToString());
                }
                else
                {
                    curveTest.Error = String.Format("Invalid Calibration Data.  Saving raw values for site {0}", mSite.ToString());
                }
                return Vin;
            }

            return (float)scaledValue;
        }

        /// <summary>
        /// Get the current IV measurements (Voltage, Current) within the current IV test
        /// </summary>
        /// <param name="voltageList"></param>
        /// <param name="currentList"></param>
        public void getMeasurements(out List<float> voltageList, out List<float> currentList)
        {
            voltageList = new List<float>();
            currentList = new List<float>();
            foreach (SolreNix_System.IvDataPoint point in curveTest.IvCurve)
            {
                currentList.Add(point.CurrentReading);
                voltageList.Add(point.VoltageReading);
            }
        }

        /// <summary>
        /// Create a new IV curve and supply it with a development note and
        /// TestSinkCurrent setting.
        /// </summary>
        /// <param name="DUT_ID"></param>
        /// <param name="Temp"></param>
        /// <param name="TesterSinkCurrent"></param>
        public void setupTest(String DUT_ID, double Temp, bool TesterSinkCurrent)
        {
            // Replaces the curve object, so points from earlier tests stay with the old object and
            // are not cleared in place.
            curveTest = new SolreNix_System.IvCurveTest(DUT_ID, TesterSinkCurrent);
            curveTest.Temperature = Temp;
        }

        /// <summary>
        /// Get the calibration table for the supplied measurement site
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public SortedDictionary<double, double> getCalibration(MeasurementSite site)
        {
            // Returns the stored table itself, not a copy, so changes by the caller alter the
            // calibration in use.
            return calibrationData[site];
        }

        /// <summary>
        /// Get all calibration tables for this channel
        /// </summary>
        /// <returns></returns>
        public Dictionary<MeasurementSite, SortedDictionary<double, double>> getCalibration()
        {
            return calibrationData;
        }

        /// <summary>
        /// Load calibration tables by supplying a set of calibration data.  Data must be
        /// supplied in arrays of doubles, of equal length dimensions.  The matching index in
        /// each double list is the calibration measurement site code, the raw data value, and
        /// the scaled data value respectively.
        /// </summary>
        /// <param name="cData"></param>
        public void loadCalibrationData1010(double[][] cData)
        {
            MeasurementSite mSite = MeasurementSite.NA;

            // Only the reference tables are reset; range, voltage and T1 tables stay loaded.
            calibrationData[MeasurementSite.RI1] = new SortedDictionary<double, double>();
            calibrationData[MeasurementSite.RI2] = new SortedDictionary<double, double>();
            calibrationData[MeasurementSite.RI3] = new SortedDictionary<double, double>();
            calibrationData[MeasurementSite.RV] = new SortedDictionary<double, double>();

            // Without exactly three rows the reference tables stay empty, but T1 is still added
            // below.
            if (cData.Length == 3)  //<-validate that we have 3 rows of data
            {
                // All three rows are indexed by row 0 length, so shorter rows 1 or 2 throw
                // IndexOutOfRangeException.
                for (int i = 0; i < cData[0].Length; ++i)
                {
                    mSite = MeasurementSite.NA;
                    switch (Convert.ToInt32(cData[0][i]))
                    {
                        case 81:
                            mSite = MeasurementSite.RI1;
                            break;
                        case 82:
                            mSite = MeasurementSite.RI2;
                            break;
                        case 83:
                            mSite = MeasurementSite.RI3;
                            break;
                        case 90:
                            mSite = MeasurementSite.RV;
                            break;
                        default:
                            break;  //site is already NA
                    }

                    if (mSite != MeasurementSite.NA)
                    {
                        if (calibrationData.ContainsKey(mSite))
                        {
                            try
                            {
                                // Add throws when the raw key already exists; the catch then
                                // overwrites that entry, so the last value wins.
                                calibrationData[mSite].Add(cData[1][i], cData[2][i]);
                            }
                            catch
                            { ;
                                calibrationData[mSite][cData[1][i]] = cData[2][i];
                            }

                        }
                        else if (cData[1][i] != 0 && cData[2][i] != 0)
                        {
                            SortedDictionary<double, double> tableF = new SortedDictionary<double, double>();
                            tableF.Add(cData[1][i], cData[2][i]);
                            calibrationData.Add(mSite, tableF);
                        }
                    }
                }
            }

            //add in the temperature callibration data
            var dataT1 = new SortedDictionary<double, double>();
            dataT1.Add(-2.320, 0.0);
            dataT1.Add(-1.96, 25.0);
            dataT1.Add(-1.37, 50.0);
            dataT1.Add(-0.80, 75.0);
            dataT1.Add(-0.42, 100.0);
            dataT1.Add(-0.22, 125.0);
            //Add Temp calibration to hc set
            try
            {
                // Add throws if T1 already holds a table, which happens after loadCalibrationData
                // has loaded one; the fixed table is then not used.
                calibrationData.Add(MeasurementSite.T1, dataT1);
            }
            catch (Exception E)
            {
                new FenmelinException(E);
            }
        }

        //[0]: Entry ID
        //[1]: Raw Value
        //[2]: Voltage
        /// <summary>
        /// Load calibration tables by supplying a set of calibration data.  Data must be
        /// supplied in arrays of doubles, of equal length dimensions.  The matching index in
        /// each double list is the calibration measurement site code, the raw data value, and
        /// the scaled data value respectively.
        /// </summary>
        /// <param name="cData"></param>
        public void loadCalibrationData(double[][] cData)
        {

            MeasurementSite mSite = MeasurementSite.NA;
            // Every table is dropped before loading, so sites missing from cData end with no table
            // and throw on later lookup.
            calibrationData.Clear();
            
            if (cData.Length == 3)  //<-validate that we have 3 rows of data
            {
                for (int i = 0; i < cData[0].Length; ++i)
                {
                    mSite = MeasurementSite.NA;
                    switch (Convert.ToInt32(cData[0][i]))
                    {
                        case 10:
                            mSite = MeasurementSite.V0;
                            break;
                        case 20:
                            mSite = MeasurementSite.V1;
                            break;
                        case 70:
                            mSite = MeasurementSite.T1;
                            break;
                        //Known legacy Site codes for the 2010 board
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            // Codes 0..7 map directly to I0..I7 because the enum values match.
                            mSite =  (MeasurementSite)Convert.ToInt32(cData[0][i]);
                            break;
                        case 81:
                            mSite = MeasurementSite.RI1;
                            break;
                        case 82:
                            mSite = MeasurementSite.RI2;
                            break;
                        case 83:
                            mSite = MeasurementSite.RI3;
                            break;
                        case 90:
                            mSite = MeasurementSite.RV;
                            break;
                        default:
                            break;  //site is already NA
                    }

                    if (mSite != MeasurementSite.NA)
                    {
                        if (calibrationData.ContainsKey(mSite))
                        {
                            try
                            {
                                calibrationData[mSite].Add(cData[1][i], cData[2][i]);
                            }
                            catch (Exception E)
                            {
                                new FenmelinException(E);
                                // On a duplicate raw key the new scaled value replaces the old
                                // one.
                                calibrationData[mSite][cData[1][i]] = cData[2][i];
                            }

                        }
                        else if (cData[1][i] != 0 && cData[2][i] != 0)
                        {
                            SortedDictionary<double, double> tableF = new SortedDictionary<double, double>();
                            tableF.Add(cData[1][i], cData[2][i]);
                            calibrationData.Add(mSite, tableF);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add calibration data for a specific measurement site.
        /// </summary>
        /// <param name="cData"></param>
        /// <param name="site"></param>
        public void loadCalibrationData(double[][] cData, MeasurementSite site)
        {
            // NA clears every table; any other site clears only that site's table before loading.
            if (site == MeasurementSite.NA)
            {
                calibrationData.Clear();

            }
            else
            {
                calibrationData[site] = new SortedDictionary<double, double>();
            }

            if (cData.Length == 3)  //<-validate that we have 3 rows of data
            {
                for (int i = 0; i < cData[0].Length; ++i)
                {
                    // The parameter is reused as the per-row site, so rows for other sites are
                    // loaded as well.
                    site = MeasurementSite.NA;
                    switch (Convert.ToInt32(cData[0][i]))
                    {
                        case 10:
                            site = MeasurementSite.V0;
                            break;
                        case 20:
                            site = MeasurementSite.V1;
                            break;
                        case 70:
                            site = MeasurementSite.T1;
                            break;
                        //Known legacy Site codes for the 2010 board
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            site = (MeasurementSite)Convert.ToInt32(cData[0][i]);
                            break;
                        case 81:
                            site = MeasurementSite.RI1;
                            break;
                        case 82:
                            site = MeasurementSite.RI2;
                            break;
                        case 83:
                            site = MeasurementSite.RI3;
                            break;
                        case 90:
                            site = MeasurementSite.RV;
                            break;
                    }

                    if (site != MeasurementSite.NA)
                    {
                        if (calibrationData.ContainsKey(site))
                        {
                            try
                            {
                                if (!calibrationData[site].ContainsKey(cData[1][i]))
                                {
                                    calibrationData[site].Add(cData[1][i], cData[2][i]);
                                }
                                else
                                {
                                    calibrationData[site][cData[1][i]] = cData[2][i];
                                }
                            }
                            catch (Exception E)
                            {
                                new FenmelinException(E);
                            }

                        }
                        else if (cData[1][i] != 0 && cData[2][i] != 0)
                        {
                            SortedDictionary<double, double> tableF = new SortedDictionary<double, double>();
                            tableF.Add(cData[1][i], cData[2][i]);
                            calibrationData.Add(site, tableF);
                        }
                    }
                }
            }

        }

        public SolreNix_System.IvDataPoint ParseResults(MeasurementPoint measurementPoint, int measurementNumber, bool invertCurrent)
        {
            // Applied to current only, as a multiplier of -1 or 1.
            int invert = invertCurrent ? -1 : 1;

            SolreNix_System.IvDataPoint currentPoint = new SolreNix_System.IvDataPoint()
            {
                VoltageReading = measurementPoint.Voltage,
                CurrentReading = measurementPoint.Current * invert,
                MeasurementNumber = measurementNumber,
            };

            // Points are appended in call order, with no sorting or check for duplicates.
            currentIVTest.IvCurve.Add(currentPoint);

            return currentPoint;
        }

        /// <summary>
        /// Submit a series of data values, for scaling and conversion in the analog
        /// domain and addition to the current IV curve.
        /// </summary>
        /// <param name="tempBuffer"></param>
        /// <param name="singleRead"></param>
        /// <returns></returns>
        public bool ParseResults(byte[] tempBuffer, bool singleRead)
        {
            UInt32 currentReading;
            UInt32 voltageReading;
            Int32 measurement_number;
            // The first byte chooses the sites: 0xAA..0xAC for internal references, 0xFF for
            // error, otherwise a range in the low nibble and a voltage site in the high nibble.
            UInt16 function_key = tempBuffer[0];

            if (Model != SolreNix_System.IvSystemModelEnum.Iv201) //handling for the 1T00 here
            {
                // The 1T00 packet is 8 bytes: a 1-byte number, then 24-bit big-endian voltage and
                // current; Iv201 uses a 2-byte number and needs 9 bytes.
                measurement_number = tempBuffer[1];
                // Bytes 0x12 0x34 0x56 combine to 0x123456.
                voltageReading = (((UInt32)tempBuffer[2] << 16) + ((UInt32)tempBuffer[3] << 8) + tempBuffer[4]);
                currentReading = (((UInt32)tempBuffer[5] << 16) + ((UInt32)tempBuffer[6] << 8) + tempBuffer[7]);
            }
            else
            {
                measurement_number = (tempBuffer[1] << 8) + tempBuffer[2];  //handling for the dual board system here
                voltageReading = (((UInt32)tempBuffer[3] << 16) + ((UInt32)tempBuffer[4] << 8) + tempBuffer[5]);
                currentReading = (((UInt32)tempBuffer[6] << 16) + ((UInt32)tempBuffer[7] << 8) + tempBuffer[8]);
            }
            // Readings are decoded before the status check, so a short error packet still has to
            // hold all the reading bytes.
            if (tempBuffer[0] == 0xFF)
            {
                Error = true;
                // Only the first error message is kept, so later errors do not overwrite the first
                // one.
                if (currentIVTest.Error == string.Empty)
                {
                    switch (tempBuffer[1])
                    {
                        case 0x77:  //temperature too high
                            currentIVTest.Error = "Output Channel Overheat";
                            break;
                        case 0x55:  //temperature too low
                            currentIVTest.Error = "Output Channel Too Cold";
                            break;
                        default:
                            currentIVTest.Error = "Error during sweep";
                            break;
                    }
                }
                // A true return signals that the sweep has ended.
                return true;
            }
            else if(tempBuffer[0] == 0xBA && tempBuffer[1] == 0xD0)  //sweep aborted
            {
                // An abort ends the sweep without setting Error or adding a point.
                return true;
            }
                try
                {
                    SolreNix_System.IvDataPoint CurrentPoint = new SolreNix_System.IvDataPoint();
                    CurrentPoint.CurrentOut = curveTest.PositivePower;  //<- this isn't actually the correct value for the 1T10
                    CurrentPoint.MeasurementNumber = (int)(measurement_number);
                    CurrentPoint.RawCurrentReading = currentReading;
                    CurrentPoint.RawVoltageReading = voltageReading;
                    lastRawCurrentReading = ADC.GetVoltage(currentReading);
                    lastRawVoltageReading = ADC.GetVoltage(voltageReading);

                    //internal reference handling begins here
                    if (function_key == 0xAA || function_key == 0xAB || function_key == 0xAC)
                    {
                        lastRawCurrentReading = ADC.GetVoltage(currentReading, 1);
                        lastRawVoltageReading = ADC.GetVoltage(voltageReading, 1);
                        // 0xAA..0xAC minus 0xA0 gives 10..12, which is RI1..RI3.
                        _currentChannel = (function_key - 0xA0);
                        try
                        {
                            CurrentPoint.CurrentReading = scaledVoltageReading(ADC.GetVoltage(currentReading, 1), (MeasurementSite)function_key - 0xA0);
                        }
                        catch (Exception E)
                        {
                            new FenmelinException(E);
                            CurrentPoint.CurrentReading = ADC.GetVoltage(currentReading, 1);
                        }
                        try
                        {
                            CurrentPoint.VoltageReading = scaledVoltageReading(ADC.GetVoltage(voltageReading, 1), MeasurementSite.RV);
                        }
                        catch (Exception E)
                        {
                            new FenmelinException(E);
                            CurrentPoint.VoltageReading = ADC.GetVoltage(voltageReading, 1);
                        }
                        // Reference voltage readings are sign-inverted after scaling.
                        CurrentPoint.VoltageReading *= -1;
                    }
                    else
                    {
                        _currentChannel = function_key & 0x0f;
                        try
                        {
                            // Any failure falls back to the unscaled reading and is not reported.
                            CurrentPoint.CurrentReading = scaledVoltageReading(ADC.GetVoltage(currentReading), (MeasurementSite)(function_key & 0x0f));
                        }
                        catch
                        {
                            CurrentPoint.CurrentReading = ADC.GetVoltage(currentReading);
                        }
                        try
                        {
                            if ((function_key & 0xf0) == 0x00)
                            {
                                CurrentPoint.VoltageReading = scaledVoltageReading(ADC.GetVoltage(voltageReading), MeasurementSite.V0); //no calibration on site V1
                            }
                            else
                            {
                                // A nonzero high nibble is cast to a site directly, such as 0x10
                                // to V1 or 0x70 to T1; values with no table throw, and the reading
                                // falls back to raw.
                                CurrentPoint.VoltageReading = scaledVoltageReading(ADC.GetVoltage(voltageReading), (MeasurementSite)(function_key & 0xf0));  //<- kind of a hack. Timer test mode.
                            }
                        }
                        catch (Exception E)
                        {
                            new FenmelinException(E);
                            CurrentPoint.VoltageReading = ADC.GetVoltage(voltageReading);
                        }
                    }
                    lastVoltage = CurrentPoint.VoltageReading;
                    lastCurrent = CurrentPoint.CurrentReading;
                    currentIVTest.IvCurve.Add(CurrentPoint);
                    
                }

                catch (Exception E)
                {
                    new FenmelinException(E);
                   
                    Error = true;
                    if (currentIVTest.Error == string.Empty)
                    {
                        currentIVTest.Error = E.Message;
                    }
                }
                // Returns true only for single reads; during a sweep false means "continue".
                return singleRead;
        }
    }
}
