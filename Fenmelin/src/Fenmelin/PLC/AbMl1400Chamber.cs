/*
 * Drives a chamber through a PLC, reached both by named registers in PlcRegisterDirectory and by
 * numbered data files on an AllenBradley object, and mirrors its thermocouples, ballasts,
 * intensity sensors and recipe state into local fields. connect starts a background updateLoop
 * that does one pass of PLC access each time giveMutex grants it. Each pass reads ballast errors
 * and profile names, and polls registers directly whenever no UDP datagram has arrived in the last
 * 10 s. Datagrams go through ProcessDataGram into PlcStream, which decodes them by heartbeat type,
 * and ProcessPlcStream copies the result into the same fields the polling path fills. Getters
 * return this cached state; setters either write the PLC at once or set flags that the loop writes
 * on its next pass.
 */
using Fenmelin.Hardware;
using SolreNix;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;


namespace Fenmelin.PLC
{
    /// <summary>
    /// Holds cached PLC state that the update thread, the datagram callback and UI callers all
    /// share; the fields are plain fields with no locking around them.
    /// </summary>
    public class AbMl1400Chamber : PlcConfiguration
    {
        /// <summary>
        /// Keeps updateLoop running; disconnect clears it, and the loop then ends after its current
        /// pass.
        /// </summary>
        private bool pcConnected = false;
        /// <summary>
        /// Set by giveMutex and cleared at the end of each real pass, so the loop does one pass of
        /// PLC access per grant; in fake mode it is never cleared.
        /// </summary>
        private bool hasMutex = false;

        /// <summary>
        /// Rows times columns, set in the constructor; sizes the ballast register reads and the
        /// list of descriptions.
        /// </summary>
        protected int _numberOfBallasts = 0;

        protected const int _numberOfSensorThermocouples = 6;
        protected const int _numberOfSensors = 2;

        public int NumberOfBallastRows = 0;
        public int NumberOfBallastColumns = 0;

        public const int numberOfRecipes = 10;
        public const int ivSystemUdpPort = 15457;

        /// <summary>
        /// Derives a grid position and display name from a zero-based ballast index laid out row by
        /// row. Example with 4 columns and index 7: Row = 7 / 4 + 1 = 2, Column = 7 % 4 + 1 = 4,
        /// letter index ((1 % 3) + 3) % 3 = 1 gives B, and number (3 / 3) + 1 = 2, so the name is
        /// 2B2.
        /// </summary>
        public class BallastDescription
        {
            public readonly int Index;
            public readonly string Name;
            public readonly int Row;
            public readonly int Column;

            public BallastDescription(int index, int rows, int cols)
            {
                Row = (index / cols) + 1;
                Column = (index % cols) + 1;
                // Letters cycle A, B, C along a row and shift by one per row, so column 1 is A in
                // row 1, B in row 2, C in row 3 and A again in row 4.
                int letterIndex = (((Row - 1) % 3) + (Column - 1)) % 3;
                char letter = "ABC"[letterIndex];
                // Each run of three columns shares a number: columns 1 to 3 give 1, columns 4 to 6
                // give 2.
                int number = ((Column - 1) / 3) + 1;
                Name = string.Format("{0}{1}{2}", Row, letter, number);
                Index = index;
            }
        }

        /// <summary>
        /// Ballast names. The constructor replaces this array with the one passed in, and its
        /// length sizes the ballast address and profile reads.
        /// </summary>
        protected string[] hp = new string[100];

        private AllenBradley plc;

        protected PlcRegisterDirectory plcDirectory;

        /// <summary>
        /// Raw sensor block of SIZE_OF_SENSOR_DATA shorts per sensor; the first short of each group
        /// is that sensor's address.
        /// </summary>
        private short[] sensorData;
        private const int SIZE_OF_SENSOR_DATA = 5;

        /// <summary>
        /// Nine floats in the order TC1 to TC6, intake, exhaust and electrical cabinet, matching
        /// the plcIndex values the constructor assigns.
        /// </summary>
        private float[] thermocoupleData;
        /// <summary>
        /// Constants for converting between a percentage and the ballast power range; see
        /// convertPercentageToMadliRange for the arithmetic.
        /// </summary>
        private const float mininumMadliPercentage = 36.0f;
        private const float madliScale = 3.4425f;
        private const float madliOffset = -91.035f;
        private const float madliMax = 255;
        /// <summary>
        /// File 30 holds 36 floats: elements 0 to 8 are live temperatures, 9 to 17 scale terms, 18
        /// to 26 offset terms and 27 to 35 quadratic terms.
        /// </summary>
        private const int thermocoupleCalibrationFile = 30;
        private const int thermocoupleCalibrationOffset = 9;
        private const int thermocoupleCalibrationLength = 9;

        private AbInteger tempSetpointRegister;
        protected List<IntensitySensor> intensitySensorReadings = new List<IntensitySensor>();
        private const int ballastAddressFileNumber = 24;
        private const int SENSOR_FILE = 37;

        private const int recipeNamesFile = 62;
        private const int profileNamesFile = 44;
        private const int taskNumbersFile = 63;
        private const int taskNamesFile = 64;
        private const int taskTempsFile = 65;
        private const int taskProfilesFile = 66;
        private const int taskTimesFile = 67;
        private const int taskEndTempsFile = 68;
        private const int taskHoldTimesFile = 69;
        private const int taskTolerancesFile = 85;
        private const int ballastOnFile = 31;
        private const int ballastEnabledFile = 43;
        private const int ballastStatusFile = 86;
        private const int ballastErrorFile = 87;
        private const int ballastPowerFile = 89;
        private const int taskCooldownFile = 99;
        private const int INTENSITIES_FILE = 83;
        private const int LIGHT_PROFILE_OFFSET = 200;
        private bool hasCooldown = false;
        private bool ivSystemReady = false;
        private bool ivSystemFinished = false;
        private PlcTaskState taskState = PlcTaskState.IDLE;

        private bool[] _enabledThermocouples = new bool[_numberOfSensorThermocouples];
        private bool recipeNeedsIv = false;
        private bool ivIsConnected = false;
        private bool recipeParamsComplete = false;
        /// <summary>
        /// -1 means no task. The loop forces it back to -1 on every pass where no recipe is
        /// running.
        /// </summary>
        private short taskId = -1;
        private short _firstLoadedTask = -1;
        private bool isRecipeRunningBool = false;
        private bool isCooldownRunningBool = false;
        private bool recipeHasCooldown = false;

        private bool _interlockLs1 = false;
        private bool _interlockLs2 = false;
        private bool _interlockRs3 = false;
        private bool _interlockRs4 = false;
        private bool _resetNeeded = false;
        private bool _emoPressed = false;
        private bool _recipeDownloadRequested = false;
        private bool _recipeDownloading = false;

        /// <summary>
        /// Seconds reported by the last task datagram; null until the first one arrives.
        /// </summary>
        private int? _taskElapsedSeconds = null;

        /// <summary>
        /// Called at the end of each loop pass without a null check, so it must be assigned before
        /// connect.
        /// </summary>
        public releaseRsLinxMutex updateLoopCallback;

        /// <summary>
        /// Ballast registers are read on passes where loopIndex is a multiple of this, e.g. passes
        /// 0, 10 and 20.
        /// </summary>
        private const int checkBallastErrorsLoopFrequency = 10;
        /// <summary>
        /// These five arrays are filled only from stream datagrams of types 777, 778 and 779 and
        /// are returned together by GetBallastState.
        /// </summary>
        private byte[] _ballastErrors;
        private byte[] _ballastStatus;
        private short[] _ballastPower;
        private bool[] _ballastOn;
        private bool[] _ballastEnabled;

        /// <summary>
        /// Null when the constructor got no address, or one that IPAddress.Parse rejected.
        /// </summary>
        private IPAddress _plcIpAddress;

        private double averageTemperature = 0d;

        /// <summary>
        /// While set, each enabled loop pass writes every lamp bit on. It is checked before
        /// WriteAllLampsOff, so with both flags set the off write comes last and wins.
        /// </summary>
        public bool WriteAllLampsOn = false;
        public bool WriteAllLampsOff = false;

        /// <summary>
        /// Number of light profiles; getProfileNames returns one fewer name than this.
        /// </summary>
        private int NUMBER_OF_LIGHT_PROFILES = 7;
        /// <summary>
        /// Milliseconds slept before each pass once the mutex is held; setRsLinxSleepTime changes
        /// it.
        /// </summary>
        private int rsLinxSleepTime = 100;
        /// <summary>
        /// Milliseconds waited before re-reading the IV system address on any pass after the
        /// startup pass.
        /// </summary>
        private int rsLinxRefreshWait = 3000;

        /// <summary>
        /// ballastNames must hold at least ballastRows * ballastColumns entries, because each
        /// ballast takes its name from that array by index. Thermocouples TC1 to TC6 map to data
        /// indices 0 to 5 and the three system probes to 6 to 8; ProcessPlcStream and
        /// readThermocouples rely on this mapping.
        /// </summary>
        public AbMl1400Chamber(string plcIpAddress, PlcRegisterDirectory plcDirectory, Chamber chamber, int ballastRows, int ballastColumns, string[] ballastNames)
            : base(chamber)
        {
            NumberOfBallastRows = ballastRows;
            NumberOfBallastColumns = ballastColumns;
            hp = ballastNames;

            try
            {
                // A null address leaves _plcIpAddress null. A malformed address is caught here, so
                // construction carries on without a PLC address.
                if (plcIpAddress != null)
                {
                    _plcIpAddress = IPAddress.Parse(plcIpAddress);
                }
            }
            catch (Exception E)
            {
                new FenmelinException(E);
            }

            this.plcDirectory = plcDirectory;

            this.plc = plcDirectory.getPlc();
            _numberOfBallasts = NumberOfBallastColumns * NumberOfBallastRows;

            for (int i = 1; i <= _numberOfSensorThermocouples; i++)
            {
                addThermocouple(string.Format("TC{0}", i), Thermocouple.TEMPERATURE_TYPE.SYSTEM, i - 1);
            }
            addThermocouple("TC_INTAKE", Thermocouple.TEMPERATURE_TYPE.SYSTEM, 6);
            addThermocouple("TC_EXHAUST", Thermocouple.TEMPERATURE_TYPE.SYSTEM, 7);
            addThermocouple("TC_ELECTRICAL_CABINET", Thermocouple.TEMPERATURE_TYPE.SYSTEM, 8);
            // Sized to nine so that every plcIndex assigned above falls inside the array.
            thermocoupleData = new float[_numberOfSensorThermocouples + 3];

            for (int i = 0; i < _numberOfBallasts; i++)
            {
                Ballast b = new Ballast(string.Format("{0}", hp[i]), i, chamber);
                _Ballasts.Add(b.Name, b);
            }

            for (int i = 0; i < _numberOfSensors; i++)
            {
                Sensor s = new Sensor(string.Format("IS{0}", i + 1));
                _Sensors.Add(s.Name, s);
            }
            // Two sensors of five shorts each give ten shorts.
            sensorData = new short[_numberOfSensors * SIZE_OF_SENSOR_DATA];

            tempSetpointRegister = this.plcDirectory.getIntRegister("HMI_TEMP_SET_POINT");


            // One reading object per sensor, held in Id order, so readIntensitySensors can update
            // each one in place.
            for (int i = 0; i < _numberOfSensors; i++)
            {
                IntensitySensor intensitySensorReading = new IntensitySensor { Id = i, LastChange = null, IntensityReading = 0 };
                intensitySensorReadings.Add(intensitySensorReading);
            }
        }

        /// <summary>
        /// Returns null until a type 777 datagram has supplied power. Error, status, on and enabled
        /// can still be null if their datagram types have not arrived yet. CalibratedPower scales
        /// each raw power value by 0.6125, so 200 gives 122.5.
        /// </summary>
        public override Fenmelin.PLC.BallastState GetBallastState()
        {
            if (_ballastPower == null) { return null; }
            return new Fenmelin.PLC.BallastState
            {
                Power = _ballastPower,
                Error = _ballastErrors,
                Status = _ballastStatus,
                On = _ballastOn,
                Enabled = _ballastEnabled,
                CalibratedPower = _ballastPower.ToList().Select(s => (s * 0.6125f)).ToArray()
            };
        }

        /// <summary>
        /// Builds one description per ballast index, using the row-by-row numbering in
        /// BallastDescription.
        /// </summary>
        public List<BallastDescription> GetBallastDescriptions()
        {
            return Enumerable.Range(0, _numberOfBallasts).Select(s => new BallastDescription(s, NumberOfBallastRows, NumberOfBallastColumns)).ToList();
        }

        /// <summary>
        /// Only channels 1 to 6 map to existing keys; any other channel, e.g. 7 producing "TC7",
        /// returns 0.
        /// </summary>
        public override double GetModuleTemperature(int oneBasedChannel)
        {
            string key = string.Format("TC{0}", oneBasedChannel);
            if (_TCs.ContainsKey(key))
            {
                return _TCs[key].Temperature;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Starts true so that the first enabled pass caches the names; nothing in the class sets
        /// it back to true.
        /// </summary>
        private bool needReadLightProfileNames = true;

        private string[] profileNames;

        /// <summary>
        /// Non-null arguments are used as given, and a null argument is read from its register
        /// instead. Each sensor's LastChange is stamped only when its intensity or raw temperature
        /// differs from the stored value, so it records the last time the reading moved.
        /// </summary>
        protected virtual void readIntensitySensors(float? is1, float? is2, short? t1, short? t2)
        {
            float[] tempIntensity = new float[_numberOfSensors];
            float[] tempTemperature = new float[_numberOfSensors];
            if (IsFake)
            {
                System.Random rnd = new System.Random();
                tempIntensity[0] = (int)rnd.NextDouble() * 20;
                tempIntensity[1] = (int)rnd.NextDouble() * 20;
                tempTemperature[0] = (int)rnd.NextDouble() * 95;
                tempTemperature[1] = (int)rnd.NextDouble() * 95;
            }
            else
            {
                tempIntensity[0] = is1 ?? (float)plcDirectory.getIntRegister("READING_IS_1_A").read(0);
                tempIntensity[1] = is2 ?? (float)plcDirectory.getIntRegister("READING_IS_2_A").read(0);

                tempTemperature[0] = t1 ?? (float)plcDirectory.getIntRegister("TEMP_IS_1_A").read(0);
                tempTemperature[1] = t2 ?? (float)plcDirectory.getIntRegister("TEMP_IS_2_A").read(0);
            }

            for (int i = 0; i < _numberOfSensors; i++)
            {
                if (intensitySensorReadings[i].IntensityReading != tempIntensity[i] ||
                    intensitySensorReadings[i].RawTemperatureReading != tempTemperature[i])
                {

                    intensitySensorReadings[i].LastChange = DateTime.Now;
                }
                intensitySensorReadings[i].IntensityReading = tempIntensity[i];
                intensitySensorReadings[i].RawTemperatureReading = tempTemperature[i];
            }
        }

        public override List<IntensitySensor> getIntensitySensorValues()
        {
            return intensitySensorReadings;
        }

        public virtual void WriteAccumulationLimit(float value) { }

        public override void setRsLinxSleepTime(int sleepTime)
        {
            rsLinxSleepTime = sleepTime;
        }


        public override bool[] GetEnabledTcs()
        {
            return _enabledThermocouples;
        }

        /// <summary>
        /// Null until the first datagram arrives; updateLoop polls registers while it is null or
        /// more than 10 s old.
        /// </summary>
        private DateTime? _lastPlcStreamRecieved = null;

        /// <summary>
        /// Reads six bits from file 34. The stream path overwrites the same field from bits in each
        /// task datagram.
        /// </summary>
        private void ReadEnabledThermocouples()
        {
            _enabledThermocouples = plc.readBitArray(34, _numberOfSensorThermocouples);
        }

        public override PlcTaskState getTaskState()
        {
            return taskState;
        }

        public override double getAverageTemperature()
        {
            return averageTemperature;
        }

        /// <summary>
        /// A failed read yields -1, which is cast to PlcTaskState unchanged.
        /// </summary>
        private void readTaskState()
        {
            int taskStateInt = (int)plcDirectory.getIntRegister("TASK_STATE").read(-1);
            this.taskState = (PlcTaskState)taskStateInt;
        }

        /// <summary>
        /// Only stores the values. The update loop writes them to the PLC on its next pass through
        /// writeRecipeParams.
        /// </summary>
        public override void setRecipeParams(bool needsIv, bool isIvConnected)
        {
            setRecipeNeedsIv(needsIv);
            setIvConnected(isIvConnected);
            recipeParamsComplete = true;
        }

        public void setRecipeNeedsIv(bool needsIv)
        {
            recipeNeedsIv = needsIv;
        }

        private void writeRecipeNeedsIv()
        {
            plcDirectory.getBitRegister("RECIPE_NEEDS_IV").write(recipeNeedsIv);
        }

        private void writeIvConnected()
        {
            plcDirectory.getBitRegister("IV_CONNECTED").write(ivIsConnected);
        }

        public void setIvConnected(bool isIvSystemConnected)
        {
            ivIsConnected = isIvSystemConnected;
        }

        private void writeRecipeParamsCompleted()
        {
            plcDirectory.getBitRegister("IV_SYS_INFO_COMPLETE").write(true);
        }

        /// <summary>
        /// Writes both values before IV_SYS_INFO_COMPLETE, then clears the pending flag so that
        /// each setRecipeParams call is written only once.
        /// </summary>
        private void writeRecipeParams()
        {
            writeRecipeNeedsIv();
            writeIvConnected();
            writeRecipeParamsCompleted();
            recipeParamsComplete = false;
        }

        public override bool isRecipeRunning()
        {
            return isRecipeRunningBool;
        }

        /// <summary>
        /// Fires recipeRunningChangedCallback with the new value, before the field is updated, and
        /// only when the value has changed.
        /// </summary>
        private void readIsRecipeRunning()
        {
            bool isRunning = (bool)plcDirectory.getBitRegister("RECIPE_RUNNING").read(false);
            if (isRunning != isRecipeRunningBool && recipeRunningChangedCallback != null)
            {
                recipeRunningChangedCallback(isRunning);
            }
            isRecipeRunningBool = isRunning;
        }

        /// <summary>
        /// Reads the version on every call. COOLDOWN_RUNNING is queried only when the version has
        /// four dot-separated parts and the fourth is at least 3916, e.g. a fourth part of 4000;
        /// otherwise the last stored value is kept.
        /// </summary>
        private void readIsCooldownRunning()
        {
            string version = this.getVersion();
            if (version.Split('.').Length == 4)
            {
                if (int.Parse(version.Split('.')[3]) >= 3916)
                {
                    bool isRunning = (bool)plcDirectory.getBitRegister("COOLDOWN_RUNNING").read(false);
                    isCooldownRunningBool = isRunning;
                }
            }
        }

        /// <summary>
        /// Makes a PLC read on each call rather than returning a value cached by the loop.
        /// </summary>
        public override bool isCooldownRunning()
        {
            readIsCooldownRunning();
            return isCooldownRunningBool;
        }

        /// <summary>
        /// Reads all 36 floats of the calibration file in one call, then slices out the three
        /// blocks of nine.
        /// </summary>
        public override ThermocoupleCalibrations getThermocoupleCalibrations()
        {
            ThermocoupleCalibrations calibrations = new ThermocoupleCalibrations();
            calibrations.scaleTerms = new float[_numberOfSensorThermocouples + 3];
            calibrations.offsetTerms = new float[_numberOfSensorThermocouples + 3];
            calibrations.quadraticTerms = new float[_numberOfSensorThermocouples + 3];
            float[] all = plc.readFloatArray(thermocoupleCalibrationFile, 0, 36);
            for (int i = 0; i < _numberOfSensorThermocouples + 3; i++)
            {
                calibrations.scaleTerms[i] = all[i + thermocoupleCalibrationOffset];
                calibrations.offsetTerms[i] = all[i + 18];
                calibrations.quadraticTerms[i] = all[i + 27];
            }
            return calibrations;
        }

        /// <summary>
        /// Writes 27 floats one at a time; each array in cals must hold at least nine entries.
        /// </summary>
        public override void setThermocoupleCalibrations(ThermocoupleCalibrations cals)
        {
            for (int i = 0; i < _numberOfSensorThermocouples + 3; i++)
            {
                plc.writeFloat(thermocoupleCalibrationFile, i + thermocoupleCalibrationOffset, cals.scaleTerms[i]);
                plc.writeFloat(thermocoupleCalibrationFile, i + 18, cals.offsetTerms[i]);
                plc.writeFloat(thermocoupleCalibrationFile, i + 27, cals.quadraticTerms[i]);
            }
        }

        public override int getNumberOfBallastRows()
        {
            return NumberOfBallastRows;
        }
        public override int getNumberOfBallastColumns()
        {
            return NumberOfBallastColumns;
        }
        /// <summary>
        /// Refreshes sensorData, then takes the first short of each five-short group, which are
        /// indices 0 and 5.
        /// </summary>
        public override short[] getSensorAddresses()
        {
            readSensorData();
            short[] result = new short[_numberOfSensors];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = sensorData[i * SIZE_OF_SENSOR_DATA];
            }
            return result;
        }
        /// <summary>
        /// Read failures are swallowed and the previous array is kept.
        /// </summary>
        public void readSensorData()
        {
            try
            {
                sensorData = plc.readShortArray(SENSOR_FILE, sensorData.Length);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each call starts a new background thread running updateLoop.
        /// </summary>
        public override void connect()
        {
            pcConnected = true;
            _updateThread = new Thread(this.updateLoop);
            _updateThread.IsBackground = true;
            _updateThread.Start();
        }

        public override void disconnect()
        {
            pcConnected = false;
        }

        /// <summary>
        /// Reads as many shorts as there are ballast names.
        /// </summary>
        public override short[] getBallastAddresses()
        {
            return plc.readShortArray(ballastAddressFileNumber, hp.Length);
        }
        public override void setBallastAddresses(short[] addresses)
        {
            plc.writeShortArray(ballastAddressFileNumber, addresses);
        }

        public int getLightProfileCount()
        {
            return NUMBER_OF_LIGHT_PROFILES;
        }

        public string[] getLightProfileNames()
        {
            return this.profileNames;
        }

        /// <summary>
        /// Profile names occupy elements 1 to 7 of file 44. Clearing the flag means the loop reads
        /// them only once.
        /// </summary>
        public void readLightProfileNames()
        {
            profileNames = new string[NUMBER_OF_LIGHT_PROFILES];

            for (int i = 1; i <= NUMBER_OF_LIGHT_PROFILES; i++)
            {
                profileNames[i - 1] = plc.readString(profileNamesFile, i);
            }
            needReadLightProfileNames = false;
        }
        /// <summary>
        /// Writes each address to the first short of its five-short group, e.g. sensor 1 at element
        /// 5.
        /// </summary>
        public override void setSensorAddresses(short[] addresses)
        {
            for (int i = 0; i < addresses.Length; i++)
            {
                plc.writeInteger(SENSOR_FILE, i * SIZE_OF_SENSOR_DATA, addresses[i]);
            }
        }
        public override List<string> getBallastNames()
        {
            return hp.ToList();
        }


        private void addThermocouple(string name, Thermocouple.TEMPERATURE_TYPE type, int plcIndex)
        {
            Thermocouple t = new Thermocouple(name, type, plcIndex);
            _TCs.Add(t.Name, t);
        }

        private void readCurrentPofileName()
        {
            AbString currentProfileName = plcDirectory.getStringRegister("CURRENT_PROFILE_NAME");
            this.currentPofileName = currentProfileName.read();
        }

        public override int getCurrentProfileIndex()
        {
            return (int)plcDirectory.getIntRegister("CURRENT_PROFILE").read(-1);
        }

        private void writeMadliPower()
        {
            plcDirectory.getBitRegister("HMI_MADLI_POWER").write(madliPower);
        }

        /// <summary>
        /// Set by the IV setters and cleared once the loop has handled the value.
        /// </summary>
        private bool ivSystemReadyDirty = false;
        private bool ivSystemFinishedDirty = false;

        private void writeIntensitySensorPower()
        {
            plcDirectory.getBitRegister("HMI_IS_POWER").write(sensorPower);
        }

        private void writeIvSystemPower()
        {
            plcDirectory.getBitRegister("HMI_IV_SYS_POWER").write(ivPower);
        }

        private void writeSafetyPower()
        {
            plcDirectory.getBitRegister("HMI_SAFETY").write(lampPower);
        }


        /// <summary>
        /// Reads the first nine floats of file 30. If the read throws, the previous data are kept
        /// and are still copied to each thermocouple.
        /// </summary>
        private void readThermocouples()
        {
            try
            {
                thermocoupleData = plc.readFloatArray(thermocoupleCalibrationFile, 0, thermocoupleCalibrationLength);
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
            foreach (Thermocouple tc in _TCs.Values)
            {
                tc.Temperature = thermocoupleData[tc.plcIndex];
            }
        }

        /// <summary>
        /// Two consecutive ballast error snapshots; GetListOfBallastErrors reports only errors that
        /// appear in both.
        /// </summary>
        private Dictionary<short, short> currentBallastErrors = null;
        private Dictionary<short, short> lastBallastErrors = null;

        private void readAvagerateDutTemp()
        {
            averageTemperature = plcDirectory.getFloatRegister("AVG_DUT_TMP").read(0);
        }

        public override bool isEmoTripped()
        {
            return false;
        }

        private MachineMode readMachineMode()
        {
            return (MachineMode)plcDirectory.getIntRegister("MACHINE_MODE").read(-1);
        }

        /// <summary>
        /// Writes only when the HMI value differs from the last setpoint read, and casts it to int
        /// first.
        /// </summary>
        public void writeTemperatureSetpoint()
        {
            if (hmiSetpointTemperature != SetpointTemperature)
            {
                tempSetpointRegister.write((int)hmiSetpointTemperature);
            }
        }

        /// <summary>
        /// The value passed to read is the fallback used when nothing can be read.
        /// </summary>
        public void readTemperatureSetpoint()
        {
            SetpointTemperature = tempSetpointRegister.read(0xDEAD);
        }

        /// <summary>
        /// Returns names 1 to 6, read straight from the PLC. getLightProfileNames instead returns
        /// the seven names the loop cached.
        /// </summary>
        public override string[] getProfileNames()
        {
            String[] result = new String[this.NUMBER_OF_LIGHT_PROFILES - 1];

            for (int i = 1; i <= result.Length; i++)
            {
                result[i - 1] = getProfileName(i);
            }
            return result;
        }

        private string getProfileName(int profileNumber)
        {
            return plc.readString(profileNamesFile, profileNumber);
        }

        private long loopIndex = 0;

        /// <summary>
        /// The version string is element 0 of file 54.
        /// </summary>
        public string getVersion()
        {
            return plc.readString(54, 0);
        }

        public void setCooldown(bool hasCd)
        {
            hasCooldown = hasCd;
        }

        public bool getCooldown()
        {
            return hasCooldown;
        }
        /// <summary>
        /// Converts a percentage to the ballast range. 0 stays 0 (off). Any other value is first
        /// raised to at least 36%, then scaled as v * 3.4425 - 91.035, capped at 255 and truncated.
        /// Examples: 36% gives 32, 100% gives 253, and 10% is treated as 36% and gives 32. The
        /// 0.001 keeps a percentage read back from the PLC from losing a count to float rounding.
        /// </summary>
        private short convertPercentageToMadliRange(double value)
        {
            short result;
            if (value == 0)
            {
                result = 0;
            }
            else
            {
                double doubleValue = (value < mininumMadliPercentage ? mininumMadliPercentage : value);
                doubleValue = doubleValue * madliScale + madliOffset;
                doubleValue = doubleValue > madliMax ? madliMax : doubleValue;
                result = (short)(doubleValue + 0.001);
            }
            return result;
        }

        public override void setCurrentRecipeIndex(int oneBasedIndex)
        {
            plcDirectory.getIntRegister("RECIPE_TO_LOAD_PC").write(oneBasedIndex);
        }

        /// <summary>
        /// A CURRENT_RECIPE of 0 is treated as slot 1, so the name always lands in a one-based
        /// slot. The method returns true whatever the write does.
        /// </summary>
        public bool writeCurrentRecipeName(string name)
        {
            int currentRecipeIndex = plcDirectory.getIntRegister("CURRENT_RECIPE").read(0);
            if (currentRecipeIndex == 0)
            {
                currentRecipeIndex = 1;
            }
            plc.writeString(recipeNamesFile, currentRecipeIndex, name);
            return true;
        }

        public override void startRecipe()
        {
            plcDirectory.getBitRegister("HMI_RUN_RECIPE").write(true);
        }

        public override void cancelRecipe()
        {
            plcDirectory.getBitRegister("HMI_CANCEL_RECIPE").write(true);
        }

        public override void startCooldown()
        {
            plcDirectory.getBitRegister("HMI_START_COOLDOWN").write(true);
        }

        /// <summary>
        /// Inverse of the forward scaling, without the 36% floor or the 255 cap: 32 gives about
        /// 35.74 and 253 gives about 99.94, while 0 stays 0.
        /// </summary>
        private float convertMadliRangeToPercentage(short value)
        {
            float result;
            if (value == 0)
            {
                result = 0f;
            }
            else
            {
                result = ((float)value - madliOffset) / madliScale;
            }
            return result;
        }

        /// <summary>
        /// Fake mode returns zeros, one per ballast name. A null read is passed on as null.
        /// </summary>
        public override float[] getProfileValues(int file)
        {
            if (IsFake)
            {
                return new float[hp.Length];
            }
            short[] temp = plc.readShortArray(file, hp.Length);
            if (temp == null)
            {
                return null;
            }
            float[] result = new float[temp.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = convertMadliRangeToPercentage(temp[i]);
            }
            return result;
        }

        /// <summary>
        /// Profile files are numbered from 200, so file 203 maps to element 3 of the intensities
        /// file.
        /// </summary>
        public override int? getProfileTargetIntensity(int file)
        {
            return plc.readInteger(INTENSITIES_FILE, file - LIGHT_PROFILE_OFFSET);
        }

        /// <summary>
        /// A null value writes nothing.
        /// </summary>
        public override void setProfileTargetIntensity(int file, int? value)
        {
            if (!value.HasValue)
            {
                return;
            }
            plc.writeInteger(INTENSITIES_FILE, file - LIGHT_PROFILE_OFFSET, (int)value);
        }

        public override void setIvPower(bool on)
        {
            plcDirectory.getBitRegister("HMI_IV_SYS_POWER").write(on);
        }

        public override void setProfile(int profileIndex)
        {
            plcDirectory.getIntRegister("CURRENT_PROFILE").write(profileIndex);
        }

        /// <summary>
        /// Each percentage goes through convertPercentageToMadliRange, so any value between 0 and
        /// 36 is raised to the 36% level. The result is written starting at element 0.
        /// </summary>
        public override void setProfileValues(int file, float[] values)
        {
            short[] temp = new short[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                temp[i] = convertPercentageToMadliRange(values[i]);
            }
            plc.writeShortArray(file, 0, temp);
        }

        public override short getCurrentTaskId()
        {
            return taskId;
        }

        public override short GetFirstLoadedTask()
        {
            return _firstLoadedTask;
        }

        private void ReadFirstLoadedTask()
        {
            _firstLoadedTask = (short)plcDirectory.getIntRegister("TASK_1").read(-1);
        }

        /// <summary>
        /// On a failed read the task id becomes -1. recipeTaskChangedCallback receives the old and
        /// new ids before the field changes.
        /// </summary>
        private void readCurrentTaskId()
        {
            short newTaskId = -1;
            try
            {
                newTaskId = (short)plcDirectory.getIntRegister("CURRENT_TASK_DB_ID").read(-1);
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }

            if (newTaskId != taskId && recipeTaskChangedCallback != null)
            {
                recipeTaskChangedCallback(taskId, newTaskId);
            }
            taskId = newTaskId;
        }


        /// <summary>
        /// Null when the PLC read returns nothing. Only true stops the loop from checking again.
        /// </summary>
        private bool? recipeToLoad = false;

        /// <summary>
        /// Clears both the local flag and PC_LOAD_NEEDED, so the PLC does not ask again for the
        /// same load.
        /// </summary>
        private void cleanupRecipeDownload()
        {
            recipeToLoad = false;
            plcDirectory.getBitRegister("PC_LOAD_NEEDED").write(false);
        }

        /// <summary>
        /// Runs on its own thread. Both the failed name read and the download path end with
        /// cleanupRecipeDownload.
        /// </summary>
        public void loadRecipe(ProgressWindow window)
        {
            String name = null;

            try
            {
                name = plcDirectory.getStringRegister("NAME_RECIPE_TO_LOAD").read("error").ToString();

            }
            catch (Exception e)
            {
                handleFatalRecipeError(window, e);
                cleanupRecipeDownload();
                return;
            }
            try
            {
                RecipeDownloadForm.downloadRecipe(this.ds, this, window, name, this.chamber);
            }
            catch (Exception e)
            {
                handleFatalRecipeError(window, e);
            }
            finally
            {
                cleanupRecipeDownload();
            }
        }

        /// <summary>
        /// ShowDialog blocks the calling thread until the window closes. When called from the loop,
        /// that thread is the update thread, so no further passes run in the meantime.
        /// </summary>
        public void checkForLoadRecipe()
        {
            recipeToLoad = plcDirectory.getBitRegister("PC_LOAD_NEEDED").read();
            if (recipeToLoad == true)
            {
                ProgressWindow window = new ProgressWindow();
                Thread t = new Thread(() => this.loadRecipe(window)) { IsBackground = true };
                t.Start();
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the message for five seconds on the calling thread, then ends the window.
        /// </summary>
        private void handleFatalRecipeError(ProgressWindow window, Exception e)
        {
            new FenmelinException(e);
            ((IProgressCallback)window).SetText(e.Message);
            ProgressWindow w2 = window;
            Thread.Sleep(5000);
            ((IProgressCallback)w2).End();
        }

        /// <summary>
        /// Adds up days, hours, minutes and seconds, so "1.02:03:04" gives 86400 + 7200 + 180 + 4 =
        /// 93784. Fractional seconds are dropped, and TimeSpan.Parse throws on text it cannot
        /// parse.
        /// </summary>
        public static int convertTimeStringToSeconds(string time)
        {
            TimeSpan value = TimeSpan.Parse(time);
            return value.Seconds + (value.Minutes * 60) + (value.Hours * 60 * 60) + (value.Days * 24 * 60 * 60);
        }


        /// <summary>
        /// True forces readIvSystemIpAddress to read again. It starts true so that the first pass
        /// reads the address.
        /// </summary>
        private bool ipAddressDirty = true;
        /// <summary>
        /// Blocks until the update loop has read the address, or until a full pass of the loop
        /// or, while a dialog pauses the loop, 30 s have gone by without reading it.
        /// </summary>
        public override string getIvSystemIpAddress()
        {
            long startIndex = loopIndex;
            DateTime giveUp = DateTime.Now.AddSeconds(30);
            while (ipAddressDirty && loopIndex - startIndex < 2 && DateTime.Now < giveUp)
            {
                Thread.Sleep(10);
            }
            return ivSystemIpAddress;
        }

        public void readIvSystemIpAddress()
        {
            readIvSystemIpAddress(false);
        }

        /// <summary>
        /// The startup pass reads at once, and later passes wait rsLinxRefreshWait first. On
        /// failure the address becomes empty and the dirty flag stays set, so the read is tried
        /// again on the next pass.
        /// </summary>
        public void readIvSystemIpAddress(bool isStartupLoop)
        {
            try
            {
                if (ipAddressDirty)
                {
                    if (!isStartupLoop)
                    {
                        Thread.Sleep(rsLinxRefreshWait);
                    }
                    ivSystemIpAddress = plcDirectory.getStringRegister("IV_SYSTEM_IP_ADDRESS").read(string.Empty).ToString();
                    ipAddressDirty = false;
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
                ivSystemIpAddress = "";
            }
        }

        /// <summary>
        /// Marks the address dirty so the loop reads it back; getIvSystemIpAddress then waits for
        /// that read.
        /// </summary>
        public override void setIvSystemIpAddress(string ipAddress)
        {
            plcDirectory.getStringRegister("IV_SYSTEM_IP_ADDRESS").write(ipAddress);
            setUdpIvSystemIpAddress(ipAddress);
            ipAddressDirty = true;
        }

        /// <summary>
        /// Packs the address plus "?port=15457" into shorts, two characters per short with the
        /// first character in the low byte, and writes the block to file 151. Element 2 holds the
        /// character count and the text starts at element 4. Example with 21 characters: sendBytes
        /// rounds up to 22, the array has 22 / 2 + 4 + 1 = 16 shorts, element 2 holds 21, the text
        /// fills elements 4 to 14 with a high byte of 0 in element 14, and element 15 stays 0.
        /// </summary>
        private void setUdpIvSystemIpAddress(string ipAddress)
        {
            String sendString = ipAddress + "?port=" + ivSystemUdpPort.ToString();
            int sendBytes = sendString.Length;
            bool sendNullBytes = (sendBytes % 2) == 1;
            if (sendNullBytes) { sendBytes += 1; }
            short[] plcSendData = new short[(sendBytes / 2) + 4 + (sendNullBytes ? 1 : 0)];

            plcSendData[0] = 170;
            plcSendData[2] = (short)(sendBytes - (sendNullBytes ? 1 : 0));

            for (int i = 0; i < sendBytes; i += 2)
            {
                short firstByte = (short)sendString[i];
                short secondByte = ((i + 1 < sendString.Length) ? (short)(sendString[i + 1] << 8) : (short)0);
                plcSendData[(i / 2) + 4] = (short)(firstByte + secondByte);
            }

            plc.writeShortArray(151, plcSendData, true);
        }

        /// <summary>
        /// Recipe names sit in elements 1 to 10 of file 62.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<string> getSystemRecipeNames()
        {
            string[] result = new string[numberOfRecipes];
            for (int i = 1; i <= numberOfRecipes; i++)
            {
                result[i - 1] = plc.readString(recipeNamesFile, i);
            }
            return result;
        }


        /// <summary>
        /// Requires exactly ten names and throws otherwise. Writes them to slots 1 to 10, then
        /// resets CURRENT_RECIPE to 0.
        /// </summary>
        public override void setSystemRecipeNames(System.Collections.Generic.IEnumerable<string> names)
        {
            if (names.Count() != numberOfRecipes)
            {
                throw new Exception(string.Format("Attempting to set {0} recipes, when {1} are allocated on PLC.", names.Count(), numberOfRecipes));
            }
            int index = 1;
            foreach (string recipeName in names)
            {
                plc.writeString(recipeNamesFile, index++, recipeName);
            }
            plcDirectory.getIntRegister("CURRENT_RECIPE").write(0);
        }


        /// <summary>
        /// Offsets outside 1 to 100 are ignored without an error.
        /// </summary>
        public void writeTaskName(string taskName, int offset)
        {
            if (offset > 0 && offset <= 100)
            {
                plc.writeString(taskNamesFile, offset, taskName);
            }
        }
        public void writeTaskIds(short[] ids)
        {
            writeAsShortArrayOrOneByOne(taskNumbersFile, ids, false);
        }
        public short[] readTaskIds(int length)
        {
            return plc.readShortArray(taskNumbersFile, length);
        }
        /// <summary>
        /// Writes the whole array in one call when asArray is true; otherwise writes one integer
        /// per element, starting at element 0.
        /// </summary>
        public void writeAsShortArrayOrOneByOne(int fileNumber, short[] data, bool asArray)
        {
            if (asArray)
            {
                plc.writeShortArray(fileNumber, data);
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    plc.writeInteger(taskNumbersFile, i, data[i]);
                }
            }
        }

        public override void writeHmiLoadRecipeFromPc()
        {
            plcDirectory.getBitRegister("HMI_LD_RECPE_FROM_PC").write(true);
        }
        /// <summary>
        /// Clears IV_UDP_SHOULD_SEND before signalling that the load started; writePcLoadComplete
        /// sets it again after writing the complete flag.
        /// </summary>
        public void writePcLoadStarted()
        {

            plcDirectory.getBitRegister("IV_UDP_SHOULD_SEND").write(false);
            plcDirectory.getBitRegister("PC_LOAD_STARTED").write(true);
        }

        public void clearPcLoadNeeded()
        {
            plcDirectory.getBitRegister("PC_LOAD_NEEDED").write(false);
        }
        public void writePcLoadComplete()
        {
            plcDirectory.getBitRegister("PC_LOAD_COMPLETE").write(true);
            plcDirectory.getBitRegister("IV_UDP_SHOULD_SEND").write(true);
        }
        public void writeTaskTimes(int[] taskTimes)
        {
            plc.writeIntArray(taskTimesFile, taskTimes, false);
        }
        public int[] readTaskTimes(int length)
        {
            return plc.readIntArray(taskTimesFile, length);
        }
        public void writeTaskTemps(short[] taskTemps)
        {
            plc.writeShortArray(taskTempsFile, taskTemps, false);
        }
        public void writeTaskTolerances(short[] taskTolerances)
        {
            plc.writeShortArray(taskTolerancesFile, taskTolerances, false);
        }
        public short[] readTaskTemps(int length)
        {
            return plc.readShortArray(taskTempsFile, length);
        }
        public short[] readTaskTolerances(int length)
        {
            return plc.readShortArray(taskTolerancesFile, length);
        }
        /// <summary>
        /// Writes the flag bit first. When the flag is false, start and count are both written as
        /// 0, so elements 0 and 1 of file 99 do not keep values from an earlier recipe.
        /// </summary>
        public void writeCooldownParameters(bool hasCooldown, int taskCount, int cooldownStart)
        {
            plc.writeBit(3, 8, 15, hasCooldown);
            if (!hasCooldown)
            {
                cooldownStart = 0;
                taskCount = 0;
            }
            plc.writeInteger(taskCooldownFile, 0, cooldownStart);
            plc.writeInteger(taskCooldownFile, 1, taskCount);
        }
        public void writeStartCooldown()
        {
            plc.writeBit(3, 8, 12, true);
        }
        public short[] readCooldownParameters(int length)
        {
            return plc.readShortArray(taskCooldownFile, length);
        }
        public void writeTaskProfiles(short[] profiles)
        {
            plc.writeShortArray(taskProfilesFile, profiles, false);
        }
        public short[] readTaskProfiles(int length)
        {
            return plc.readShortArray(taskProfilesFile, length);
        }
        public void writeTaskEndTemps(short[] tempsEnd)
        {
            plc.writeShortArray(taskEndTempsFile, tempsEnd, false);
        }
        public short[] readTaskEndTemps(int length)
        {
            return plc.readShortArray(taskEndTempsFile, length);
        }
        public void writeTaskHoldTimes(int[] taskHoldTimes)
        {
            plc.writeIntArray(taskHoldTimesFile, taskHoldTimes, false);
        }
        public int[] readTaskHoldTimes(int length)
        {
            return plc.readIntArray(taskHoldTimesFile, length);
        }

        /// <summary>
        /// Grants the update loop one pass of PLC access; the loop clears the grant when that pass
        /// ends.
        /// </summary>
        public void giveMutex()
        {
            hasMutex = true;
        }

        public override int getOvertempWarningSetpoint()
        {
            return (int)plcDirectory.getIntRegister("CHAMBER_TEMP_WARNING").read(0);
        }

        public override int getOvertempFaultSetpoint()
        {
            return (int)plcDirectory.getIntRegister("CHAMBER_TEMP_LIMIT").read(0);
        }
        public override int getDefaultTemperatureSetpoint()
        {
            return (int)plcDirectory.getIntRegister("DEFAULT_TEMP_SETPNT").read(0);
        }

        /// <summary>
        /// These setpoint accessors each use one integer at a fixed file and element; a null read
        /// gives 0.
        /// </summary>
        public override int GetIndividialDutOvertemp()
        {
            return plc.readInteger(23, 9).GetValueOrDefault();
        }

        public override void SetIndividualDutOvertemp(int setpoint)
        {
            plc.writeInteger(23, 9, setpoint);
        }

        public override int GetMaxDutDeltaTemperature()
        {
            return plc.readInteger(7, 43).GetValueOrDefault();
        }

        public override void SetMaxDutDeltaTemperature(int setpoint)
        {
            plc.writeInteger(7, 43, setpoint);
        }

        public override int GetExhaustFanSafetyTemp()
        {
            return plc.readInteger(50, 4).GetValueOrDefault();
        }

        public override void SetExhaustFanSafetyTemp(int setpoint)
        {
            plc.writeInteger(50, 4, setpoint);
        }

        public override void setOvertempWarningSetpoint(int setpointValue)
        {
            plcDirectory.getIntRegister("CHAMBER_TEMP_WARNING").write(setpointValue);
        }

        public override void setOvertempFaultSetpoint(int setpointValue)
        {
            plcDirectory.getIntRegister("CHAMBER_TEMP_LIMIT").write(setpointValue);
        }

        public override void setDefaultChamberTempSetpoint(int setpointValue)
        {
            plcDirectory.getIntRegister("DEFAULT_TEMP_SETPNT").write(setpointValue);
        }

        public override void setLightProfileName(string name, int oneBasedIndex)
        {
            plc.writeString(profileNamesFile, oneBasedIndex, name);
        }

        /// <summary>
        /// Stored and marked dirty. The loop writes it only on a pass where a recipe is running.
        /// </summary>
        public override void setIvSystemReady(bool ivSystemDone)
        {
            this.ivSystemReady = ivSystemDone;
            ivSystemReadyDirty = true;
        }

        /// <summary>
        /// Clears the dirty flag even when nothing was written, so each call to the setter leads to
        /// at most one write.
        /// </summary>
        private void writeIvSystemReady()
        {
            if (ivSystemReadyDirty)
            {
                plcDirectory.getBitRegister("IV_SYSTEM_READY").write(ivSystemReady);
            }
            ivSystemReadyDirty = false;
        }

        public override void setIvFinished(bool isFinised)
        {
            ivSystemFinished = isFinised;
            ivSystemFinishedDirty = true;
        }

        private void writeIvSystemFinished()
        {
            if (ivSystemFinishedDirty)
            {
                plcDirectory.getBitRegister("IV_FINISHED").write(ivSystemFinished);
            }
            ivSystemFinishedDirty = false;
        }

        public override long getCurrentUpdateLoopIndex()
        {
            return loopIndex;
        }

        /// <summary>
        /// Task IV data lives in file taskNumber + 100, e.g. task 3 in file 103. The
        /// ushort-to-short cast keeps the bits, so 65535 is stored as -1, and readTaskIvData turns
        /// it back into 65535.
        /// </summary>
        public override void writeTaskIvData(int taskNumber, ushort[] data)
        {
            int file = taskNumber + 100;

            short[] plcData = new short[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                plcData[i] = (short)data[i];
            }

            plc.writeShortArray(file, plcData);
        }

        public override ushort[] readTaskIvData(int taskNumber, int length)
        {
            int file = taskNumber + 100;
            short[] plcData = plc.readShortArray(file, length);
            ushort[] completeData = new ushort[plcData.Length];

            for (int i = 0; i < plcData.Length; i++)
            {
                completeData[i] = (ushort)plcData[i];
            }

            return completeData;
        }

        /// <summary>
        /// Reads five ballast arrays. If any read returns null, nothing is updated, not even the
        /// error history. An error is counted only when its code is nonzero and not 5 and the
        /// ballast's status is nonzero.
        /// </summary>
        private void readBallastErrors()
        {
            short[] errors = plc.readShortArray(ballastErrorFile, _numberOfBallasts);
            short[] status = plc.readShortArray(ballastStatusFile, _numberOfBallasts);
            short[] power = plc.readShortArray(ballastPowerFile, _numberOfBallasts);
            bool[] enabled = plc.readBitArray(ballastEnabledFile, _numberOfBallasts);
            bool[] on = plc.readBitArray(ballastOnFile, _numberOfBallasts);

            if (errors == null || status == null || power == null || enabled == null || on == null)
            {
                return;
            }

            foreach (Ballast b in _Ballasts.Values)
            {
                b.UpdateBallastStatus(status[b.PlcMemoryOffset], errors[b.PlcMemoryOffset], power[b.PlcMemoryOffset], on[b.PlcMemoryOffset], enabled[b.PlcMemoryOffset]);
            }

            // Moves the previous snapshot back before building the new one, which is keyed by
            // zero-based ballast index.
            lastBallastErrors = currentBallastErrors;
            currentBallastErrors = new Dictionary<short, short>();

            for (short i = 0; i < errors.Length; i++)
            {
                if (errors[i] != 0 && errors[i] != 5 && status[i] != 0)
                {
                    currentBallastErrors[i] = errors[i];
                }
            }

        }

        /// <summary>
        /// An error is confirmed only when its index appears in both snapshots, which are ten loop
        /// passes apart, and the older code is reported. No confirmed errors gives null and one
        /// gives a single line. More give a list that stops after six entries with "..."; exactly
        /// six entries also get the trailing "..." because the check runs after each append.
        /// </summary>
        public override string GetListOfBallastErrors()
        {
            Dictionary<short, short> confirmedErrors = new Dictionary<short, short>();

            if (currentBallastErrors != null && lastBallastErrors != null)
            {
                foreach (short key in currentBallastErrors.Keys)
                {
                    if (lastBallastErrors.ContainsKey(key))
                    {
                        confirmedErrors[key] = lastBallastErrors[key];
                    }
                }
            }

            switch (confirmedErrors.Count)
            {
                case 0:
                    return null;
                case 1:
                    return string.Format("Error found in ballast {0} - Error Code {1}", confirmedErrors.Keys.First(), (MadliError)confirmedErrors[confirmedErrors.Keys.First()]);
                default:
                    System.Text.StringBuilder sb = new System.Text.StringBuilder("Errors found in ballasts:");

                    string indicator = "\n";
                    int howManyTooMany = 5;
                    int counter = 0;
                    foreach (short key in confirmedErrors.Keys)
                    {
                        sb.Append(indicator).Append(string.Format("{0} - Error Code {1}", key, (MadliError)confirmedErrors[key]));

                        if (++counter > howManyTooMany)
                        {
                            sb.Append(indicator).Append("...");
                            break;
                        }
                    }
                    return sb.ToString();
            }

        }

        /// <summary>
        /// Called for each received datagram. It stamps the receipt time after decoding, and
        /// updateLoop uses that stamp to decide whether to poll registers.
        /// </summary>
        private void ProcessDataGram(byte[] data)
        {
            ProcessPlcStream(new PlcStream(data));
            _lastPlcStreamRecieved = DateTime.Now;
        }

        /// <summary>
        /// Ballast types 777, 778 and 779 each replace one group of arrays. The four task types
        /// refresh task, temperature, interlock, sensor and recipe download state. Any other type
        /// changes nothing, including a datagram the parser rejected as too short, whose type stays
        /// 0.
        /// </summary>
        private void ProcessPlcStream(PlcStream stream)
        {
            switch (stream.PlcHeartbeatType)
            {
                case 777:
                    _ballastPower = stream.ballastPower;
                    break;
                case 778:
                    _ballastErrors = stream.ballastError;
                    break;
                case 779:
                    _ballastStatus = stream.ballastStatus;
                    _ballastOn = stream.ballastOn;
                    _ballastEnabled = stream.ballastEnabled;
                    break;
                case 1004:
                case 1049:
                case 1052:
                case 1053:
                    _firstLoadedTask = stream.FirstTaskId;
                    taskId = stream.CurrentTaskId;

                    // Only the four active states count as a running recipe; any other state
                    // clears the flag.
                    taskState = (PlcTaskState)stream.TaskStatus;

                    switch (taskState)
                    {
                        case PlcTaskState.COUNTDOWN:
                        case PlcTaskState.READING_SENSOR:
                        case PlcTaskState.RUNNING:
                        case PlcTaskState.WAITING_FOR_IV:
                            isRecipeRunningBool = true;
                            break;
                        default:
                            isRecipeRunningBool = false;
                            break;
                    }

                    _TCs["TC1"].Temperature = stream.Temperatures[0];
                    _TCs["TC2"].Temperature = stream.Temperatures[1];
                    _TCs["TC3"].Temperature = stream.Temperatures[2];
                    _TCs["TC4"].Temperature = stream.Temperatures[3];
                    _TCs["TC5"].Temperature = stream.Temperatures[4];
                    _TCs["TC6"].Temperature = stream.Temperatures[5];
                    _TCs["TC_INTAKE"].Temperature = stream.Temperatures[6];
                    _TCs["TC_EXHAUST"].Temperature = stream.Temperatures[7];
                    _TCs["TC_ELECTRICAL_CABINET"].Temperature = stream.Temperatures[8];
                    // The tenth float is the average DUT temperature, not a thermocouple reading.
                    averageTemperature = stream.Temperatures[9];

                    _interlockLs1 = stream.Interlock_LS1;
                    _interlockLs2 = stream.Interlock_LS2;
                    _interlockRs3 = stream.Interlock_RS3;
                    _interlockRs4 = stream.Interlock_RS4;

                    // The sensor temperatures are passed as 0, so raw temperature readings set on
                    // this path are 0.
                    readIntensitySensors(stream.IS1, stream.IS2, 0, 0);

                    _emoPressed = stream.EMO_Pressed;
                    // isWaitForReset therefore returns true when bit 7 of the inputs word is
                    // clear.
                    _resetNeeded = !stream.ResetNeeded;
                    _recipeDownloadRequested = stream.RecipeLoadRequested;
                    _recipeDownloading = stream.RecipeLoading;

                    _enabledThermocouples = stream.EnabledDuts;

                    _taskElapsedSeconds = stream.TimeElapsed;

                    ProcessChamberSpecificStream(stream);
                    break;
            }
        }

        /// <summary>
        /// Hook for derived chambers to read extra datagram fields; it is called last for each task
        /// datagram.
        /// </summary>
        public virtual void ProcessChamberSpecificStream(PlcStream stream) { }

        /// <summary>
        /// Whole seconds since the task started, from the last task datagram, e.g. 125 gives
        /// 00:02:05; null before any datagram arrives.
        /// </summary>
        public override TimeSpan? GetTaskRunTime()
        {
            if (_taskElapsedSeconds == null) { return null; }
            return new TimeSpan(0, 0, (int)_taskElapsedSeconds);
        }

        public override bool isWaitForReset()
        {
            return _resetNeeded;
        }

        public override bool RequestingRecipeDownload()
        {
            return _recipeDownloadRequested;
        }

        public override bool RecipeDownloading()
        {
            return _recipeDownloading;
        }

        /// <summary>
        /// Sets all 52 lamp bits in file 31 to the same value, but only when the long at element 0
        /// of file 72 is greater than 120. A null read compares as false and writes nothing.
        /// </summary>
        private void WriteAllLampsOnBits(bool on)
        {
            bool[] newState = new bool[52];
            for (int i = 0; i < 52; i++)
            {
                newState[i] = on;
            }
            int? currentDevice = plc.readLong(72, 0);

            const int whichDeviceNumberWeDontWantToAccidentlyNulIOnAllLamps = 120;

            if (currentDevice > whichDeviceNumberWeDontWantToAccidentlyNulIOnAllLamps)
            {
                plc.writeBoolArray(ballastOnFile, 0, 52, newState);
            }
        }

        /// <summary>
        /// Hook for derived chambers; it is called on each fake-mode pass.
        /// </summary>
        protected virtual void ReadChamberSpecificFields() { }

        private void ConnectToPlcStream()
        {
            PlcStreamListener.ConnectToPlcStream(_plcIpAddress, this.ProcessDataGram);
        }

        /// <summary>
        /// Waits in 10 ms steps until giveMutex grants a pass, then sleeps rsLinxSleepTime before
        /// touching the PLC. Each real pass ends by releasing the grant, advancing loopIndex and
        /// calling updateLoopCallback, even when the chamber is disabled. In fake mode the grant is
        /// never released and loopIndex does not advance, so fake passes repeat back to back.
        /// </summary>
        private void updateLoop()
        {
            Thread.Sleep(0);
            bool isStartupLoop = true;
            while (pcConnected)
            {
                Thread.Sleep(10);
                if (!hasMutex)
                {
                    continue;
                }

                Thread.Sleep(rsLinxSleepTime);
                if (IsFake)
                {
                    readIntensitySensors(null, null, null, null);
                    ReadChamberSpecificFields();
                    Thread.Sleep(10);
                    updateLoopCallback();
                }
                else
                {
                    // A disabled chamber skips all PLC access but still completes the pass.
                    if (chamber.IsChamberEnabled)
                    {
                        readIvSystemIpAddress(isStartupLoop);
                        // Called on every pass; datagrams are delivered to ProcessDataGram.
                        ConnectToPlcStream();
                        if (loopIndex % checkBallastErrorsLoopFrequency == 0)
                        {
                            readBallastErrors();
                        }
                        if (needReadLightProfileNames)
                        {
                            readLightProfileNames();
                        }
                        if (WriteAllLampsOn)
                        {
                            WriteAllLampsOnBits(true);
                        }
                        if (WriteAllLampsOff)
                        {
                            WriteAllLampsOnBits(false);
                        }

                        // Register polling is the fallback path. It runs when no datagram has
                        // arrived yet or the last one is more than 10 s old, and it fills the same
                        // fields the stream sets.
                        if (_lastPlcStreamRecieved == null || _lastPlcStreamRecieved < DateTime.Now - new TimeSpan(0, 0, 10))
                        {
                            ReadEnabledThermocouples();
                            readThermocouples();
                            readAvagerateDutTemp();
                            readIntensitySensors(null, null, null, null);
                            readIsRecipeRunning();
                            ReadFirstLoadedTask();
                            readCurrentTaskId();
                            readTaskState();
                        }

                        // IV flags are written only while a recipe runs. When none runs, the task
                        // id and state are forced to -1 and IDLE, whatever the PLC last reported.
                        if (isRecipeRunningBool)
                        {
                            writeIvSystemReady();
                            writeIvSystemFinished();
                        }
                        else
                        {
                            taskId = -1;
                            taskState = PlcTaskState.IDLE;
                        }

                        // Skipped while a download started by checkForLoadRecipe is still pending.
                        if (recipeToLoad != true)
                        {
                            checkForLoadRecipe();
                        }
                        if (recipeParamsComplete)
                        {
                            writeRecipeParams();
                        }
                    }
                    hasMutex = false;
                    isStartupLoop = false;
                    loopIndex++;
                    updateLoopCallback();
                }
            }
        }

        /// <summary>
        /// Decodes one datagram whose first Int16 selects its layout, reading values in the byte
        /// order BitConverter uses. Fields a layout does not cover keep their defaults, and a null
        /// or too-short buffer leaves PlcHeartbeatType at 0.
        /// </summary>
        public class PlcStream
        {
            public DateTime Received = DateTime.Now;
            public float[] Temperatures = new float[10];
            public float UvAccumulation = 0f;
            public float[] AnalogInputs = new float[4];
            public short FirstTaskId = 0;
            public short CurrentTaskId = 0;
            public short TaskStatus = 0;
            public float IS1 = 0f;
            public float IS2 = 0f;
            public float? UV_IS1;
            public float? UV_IS2;
            private uint Inputs = 0;
            private ushort recipeBits = 0;
            public bool Interlock_LS1 = false;
            public bool Interlock_LS2 = false;
            public bool Interlock_RS3 = false;
            public bool Interlock_RS4 = false;
            public bool EMO_Pressed = false;
            public bool ResetNeeded = false;
            public bool[] EnabledDuts = new bool[6] { false, false, false, false, false, false };
            public bool RecipeLoadRequested = false;
            public bool RecipeLoading = false;

            public int PlcHeartbeatType = 0;
            public int TimeElapsed = 0;

            public byte[] ballastError;
            public byte[] ballastStatus;
            public short[] ballastPower;
            public bool[] ballastEnabled;
            public bool[] ballastOn;

            /// <summary>
            /// Task datagram layout: offset 2 first task, 4 current task, 6 status, 8 elapsed time
            /// as Int32, and 12 to 51 ten floats. Types 1049 and 1052 carry the sensor readings as
            /// floats at 82 and 86; types 1004 and 1053 carry them as Int16 values at 52 and 54.
            /// </summary>
            public PlcStream(byte[] data)
            {
                if (data == null || data.Length < 2)
                {
                    return;
                }
                int heartbeatType = BitConverter.ToInt16(data, 0);
                // Rejects buffers shorter than the layout needs, leaving every field at its
                // default.
                if (data.Length < RequiredLength(heartbeatType))
                {
                    return;
                }
                PlcHeartbeatType = heartbeatType;
                switch (PlcHeartbeatType)
                {
                    case 1004:
                    case 1049:
                    case 1052:
                    case 1053:
                        this.FirstTaskId = BitConverter.ToInt16(data, 2);
                        this.CurrentTaskId = BitConverter.ToInt16(data, 4);
                        this.TaskStatus = BitConverter.ToInt16(data, 6);
                        TimeElapsed = BitConverter.ToInt32(data, 8);
                        int tempIndex = 0;
                        for (int iter = 12; iter < 12 + 10 * 4; iter += 4)
                        {
                            Temperatures[tempIndex++] = BitConverter.ToSingle(data, iter);
                        }

                        IS1 = ((PlcHeartbeatType == 1049 || PlcHeartbeatType == 1052) ? BitConverter.ToSingle(data, 82) : BitConverter.ToInt16(data, 52));
                        IS2 = ((PlcHeartbeatType == 1049 || PlcHeartbeatType == 1052) ? BitConverter.ToSingle(data, 86) : BitConverter.ToInt16(data, 54));

                        // Bits 0 to 5 enable DUTs 0 to 5, e.g. 45 (binary 101101) enables DUTs 0,
                        // 2, 3 and 5.
                        short tcs = BitConverter.ToInt16(data, 56);
                        for (int i = 0; i < 6; i++)
                        {
                            EnabledDuts[i] = ((tcs & (1 << i)) > 0);
                        }

                        // Bit 11 means a load is requested. Loading is reported when bit 10 is
                        // clear and no load is requested, so 0x0800 gives requested only, 0x0400
                        // gives neither, and 0 gives loading.
                        recipeBits = BitConverter.ToUInt16(data, 58);
                        RecipeLoadRequested = (recipeBits & (1 << 11)) > 0;
                        RecipeLoading = ((recipeBits & (1 << 10)) == 0) && !RecipeLoadRequested;

                        // Bits 2 to 5 are the four interlocks, bit 6 is EMO and bit 7 is reset.
                        Inputs = BitConverter.ToUInt16(data, 60);
                        Interlock_LS1 = (Inputs & (1 << 2)) != 0;
                        Interlock_LS2 = (Inputs & (1 << 3)) != 0;
                        Interlock_RS3 = (Inputs & (1 << 4)) != 0;
                        Interlock_RS4 = (Inputs & (1 << 5)) != 0;
                        EMO_Pressed = (Inputs & (1 << 6)) != 0;
                        ResetNeeded = (Inputs & (1 << 7)) != 0;

                        // Four analog floats at offsets 62 to 77, present for every task type
                        // except 1004.
                        if (PlcHeartbeatType == 1049 || PlcHeartbeatType == 1053 || PlcHeartbeatType == 1052)
                        {
                            int analogIndex = 0;
                            for (int iter = 62; iter < 62 + 16; iter += 4)
                            {
                                AnalogInputs[analogIndex++] = BitConverter.ToSingle(data, iter);
                            }

                        }
                        if (PlcHeartbeatType == 1049 || PlcHeartbeatType == 1052)
                        {
                            UvAccumulation = BitConverter.ToSingle(data, 78);
                        }

                        break;
                    // Ballast datagrams hold 65 Int16 values at offsets 2 to 131; types 778 and
                    // 779 keep only the low byte of each value.
                    case 777:
                        ballastPower = new short[65];
                        for (int i = 0; i < 65; i++)
                        {
                            ballastPower[i] = BitConverter.ToInt16(data, (i * 2) + 2);
                        }
                        break;
                    case 778:
                        ballastError = new byte[65];
                        for (int i = 0; i < 65; i++)
                        {
                            ballastError[i] = (byte)BitConverter.ToUInt16(data, (i * 2) + 2);
                        }
                        break;
                    case 779:
                        ballastStatus = new byte[65];
                        ballastOn = new bool[65];
                        ballastEnabled = new bool[65];
                        for (int i = 0; i < 65; i++)
                        {
                            ballastStatus[i] = (byte)BitConverter.ToUInt16(data, (i * 2) + 2);
                            // On and enabled flags are packed bitmaps with eight ballasts per
                            // byte, starting at bytes 132 and 142; ballast 64 lands in bytes 140
                            // and 150.
                            ballastOn[i] = ((data[(i / 8) + 132] & (1 << (i % 8))) > 0);
                            ballastEnabled[i] = ((data[(i / 8) + 142] & (1 << (i % 8))) > 0);

                        }
                        break;
                }
            }

            /// <summary>
            /// Each minimum length covers the last byte its layout reads. 62 for 1004 ends with the
            /// inputs word at 60; 78 for 1053 ends with the analog floats; 90 for 1049 and 1052
            /// ends with the float at 86; 132 ends the 65 shorts; 151 for 779 ends with enabled
            /// byte 150. Unknown types need only the 2-byte header.
            /// </summary>
            private static int RequiredLength(int heartbeatType)
            {
                switch (heartbeatType)
                {
                    case 1004:
                        return 62;
                    case 1053:
                        return 78;
                    case 1049:
                    case 1052:
                        return 90;
                    case 777:
                    case 778:
                        return 132;
                    case 779:
                        return 151;
                    default:
                        return 2;
                }
            }
        }
    }
}
