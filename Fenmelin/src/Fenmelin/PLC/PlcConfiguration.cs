namespace Fenmelin.PLC
{
    using System.Collections.Generic;
    using System.Threading;
    using Fenmelin.Database;
    using Fenmelin.Hardware;

    /// <summary>
    /// Base controller with do-nothing defaults, so a chamber without a given feature still answers
    /// every call. Subclasses override only what their hardware supports, and callers must accept
    /// the placeholder results (null, -1, 0, empty arrays).
    /// </summary>
    public class PlcConfiguration
    {
        // Please use these properties if you're going to Upload or Download more than one PLC Tag
        // to avoid a case where you downloaded a certain value then the program Uploads a bunch before changing 
        // that bit.  These are set to true when a value is set, and are reset in the UpdateThread.
        public bool changeDimming { get; set; }
        public bool changeLamps { get; set; }
        public bool changeFans { get; set; }
        /// <summary>
        /// Set by setLampPower so the update loop knows a lamp switch request is pending. It is
        /// protected, unlike the public change flags above.
        /// </summary>
        protected bool changeSwitch;

        protected Chamber chamber;

        /// <summary>
        /// Indicates power for the IV System should be ON or OFF.  This is just a variable holder to keep track of what the HMI has requested,
        /// the actual state of the IvPower is handled internal to PLC/XmlChamber
        /// </summary>
        protected bool ivPower = true;

        /// <summary>
        /// Indicates power for the MADLI System should be ON or OFF.  This is just a variable holder to keep track of what the HMI has requested,
        /// the actual state of the Power is handled internal to PLC/XmlChamber
        /// </summary>
        protected bool madliPower = true;

        /// <summary>
        /// Indicates power for any port driven Sensors should be ON or OFF.  This is just a variable holder to keep track of what the HMI has requested,
        /// the actual state of the Power is handled internal to PLC/XmlChamber
        /// </summary>
        protected bool sensorPower = true;

        /// <summary>
        /// Indicates power for the Lamps should be ON or OFF.  This is just a variable holder to keep track of what the HMI has requested,
        /// the actual state of the Lamps is handled internal to PLC/XmlChamber
        /// </summary>
        protected bool lampPower = true;

        /// <summary>
        /// Temperature the HMI has requested, held here until a subclass pushes it to the
        /// controller. Defaults to 60 until setTemperatureSetpoint is called.
        /// </summary>
        protected double hmiSetpointTemperature = 60;

        /// <summary>
        /// -1.0 means no setpoint has been applied yet, which is different from the HMI request
        /// above.
        /// </summary>
        protected double SetpointTemperature = -1.0;

        /// <summary>
        /// Keyed by name and exposed by reference through the Ballasts, Thermocouples and Sensors
        /// properties, so callers share these same dictionaries.
        /// </summary>
        protected Dictionary<string, Ballast> _Ballasts = new Dictionary<string, Ballast>();

        protected Dictionary<string, SolreNix.Thermocouple> _TCs = new Dictionary<string, SolreNix.Thermocouple>();

        protected Dictionary<string, Fenmelin.Sensor> _Sensors = new Dictionary<string, Fenmelin.Sensor>();

        protected Thread _updateThread;

        protected string ivSystemIpAddress;

        /// <summary>
        /// Returned by getCurrentProfileName. It stays empty unless a subclass assigns it.
        /// </summary>
        protected string currentPofileName = "";

        public RecipeTaskChangedHandler recipeTaskChangedCallback;

        public RecipeRunningChangedHandler recipeRunningChangedCallback;

        public PlcConfiguration(Chamber chamber)
        {
            this.chamber = chamber;
        }

        /// <summary>
        /// Sets whatever is needed to turn IV Power ON or OFF
        /// </summary>
        public virtual void setIvPower(bool on)
        {
            // Records the request only. A subclass that switches the hardware should still store
            // the flag here so later reads stay consistent.
            ivPower = on;
        }

        /// <summary>
        /// Sets whatever is needed to turn Madli Power ON or OFF
        /// </summary>
        public void setMadliPower(bool on)
        {
            madliPower = on;
        }

        /// <summary>
        /// Sets whatever is needed to turn port driven Sensor Power ON or OFF
        /// </summary>
        public void setSensorPower(bool on)
        {
            sensorPower = on;
        }

        /// <summary>
        /// Sets whatever is needed to turn Lamp Power ON or OFF
        /// </summary>
        public void setLampPower(bool turnON)
        {
            lampPower = turnON;
            // Marks the lamp request as pending so the update loop can act on it.
            changeSwitch = true;
        }

        public void setTemperatureSetpoint(double setpoint)
        {
            this.hmiSetpointTemperature = setpoint;
        }

        /// <summary>
        /// Null means the controller has no thermocouple calibrations to offer, so callers must
        /// check for it.
        /// </summary>
        public virtual Fenmelin.PLC.ThermocoupleCalibrations getThermocoupleCalibrations()
        {
            return null;
        }

        public virtual void setThermocoupleCalibrations(Fenmelin.PLC.ThermocoupleCalibrations cals)
        {
        }

        /// <summary>
        /// Null means ballast state is not available on this controller.
        /// </summary>
        public virtual BallastState GetBallastState()
        {
            return null;
        }

        public virtual PlcTaskState getTaskState()
        {
            return PlcTaskState.UNKNOWN;
        }
        public virtual System.TimeSpan? GetTaskRunTime()
        {
            return null;
        }
        public virtual bool isEmoTripped()
        {
            return false;
        }
        /// <summary>
        /// True if the system experienced and Emergency Stop
        /// </summary>
        public virtual bool isWaitForReset()
        {
            return false;
        }

        /// <summary>
        /// True if the Task Status returns "DOWNLOAD RECIPE"
        /// </summary>
        public virtual bool RequestingRecipeDownload()
        {
            return false;
        }

        /// <summary>
        /// True if the Task Status reutrns "DOWNLOADING RECIPE"
        /// </summary>
        public virtual bool RecipeDownloading()
        {
            return false;
        }

        public virtual bool isRecipeRunning()
        {
            return false;
        }

        public virtual bool isCooldownRunning()
        {
            return false;
        }

        /// <summary>
        /// -1 means no task is active or known.
        /// </summary>
        public virtual short getCurrentTaskId()
        {
            return -1;
        }

        /// <summary>
        /// An empty array means no thermocouple channels are reported, not that all are disabled.
        /// </summary>
        public virtual bool[] GetEnabledTcs()
        {
            return new bool[0];
        }

        // returns NODE ID - OneBased index.  If the recipe has not been loaded, then -1 will be returned.
        public virtual short GetFirstLoadedTask()
        {
            return -1;
        }

        public virtual List<IntensitySensor> getIntensitySensorValues()
        {
            return new List<IntensitySensor>();
        }

        public virtual double GetUvAccumulation()
        {
            return 0;
        }

        /// <summary>
        /// Unlike the other defaults this returns one element (0) rather than an empty array, so
        /// callers that index [0] still work.
        /// </summary>
        public virtual float[] GetAnalogInputs()
        {
            return new float[1];
        }

        public virtual short[] getSensorAddresses()
        {
            return new short[0];
        }

        public virtual string[] getLeftSideBallastNames()
        {
            return new string[0];
        }

        public virtual string[] getRightSideBallastNames()
        {
            return new string[0];
        }

        public virtual short[] getBallastAddresses()
        {
            return new short[0];
        }

        public virtual string[] getProfileNames()
        {
            return new string[0];
        }

        public virtual void setProfile(int profileIndex)
        {
        }

        public virtual float[] getProfileValues(int file)
        {
            return new float[0];
        }

        /// <summary>
        /// The default is 0, not null, even though the return type allows null.
        /// </summary>
        public virtual int? getProfileTargetIntensity(int file)
        {
            return 0;
        }

        public virtual void setProfileTargetIntensity(int file, int? value)
        {
        }

        public virtual void setProfileValues(int file, float[] values)
        {
        }

        public virtual void setBallastAddresses(short[] addresses)
        {
        }

        public virtual void setSensorAddresses(short[] addresses)
        {
        }

        public virtual string read(string channelName)
        {
            return null;
        }

        public virtual IEnumerable<string> getSystemRecipeNames()
        {
            return new string[0];
        }

        public virtual void setSystemRecipeNames(IEnumerable<string> names)
        {
        }

        public virtual void setRecipeParams(bool needsIv, bool isIvConnected)
        {
        }

        public virtual void setIvSystemReady(bool ivSystemReady)
        {
        }

        public virtual void setIvFinished(bool isFinised)
        {
        }

        public virtual void setRsLinxSleepTime(int sleepTime)
        {
        }

        public virtual void executeRecipe(Recipe recipe)
        { }

        public virtual void pauseRecipe() { }

        public virtual void resumeRecipe() { }

        public virtual void IvChannelEnabledChanged(int oneBasedChannel, bool enabled) { }

        /// <summary>
        /// -1.0 means no reading is available for the one-based channel.
        /// </summary>
        public virtual double GetModuleTemperature(int oneBasedChannel)
        {
            return -1.0;
        }

        public virtual void SetModuleTemperature(int oneBasedChannel, double temperature) { }

        public virtual void cancelRecipe() { }

        public virtual void startCooldown() { }

        public virtual double getAverageTemperature()
        {
            return 0;
        }

        /// <summary>
        /// returns null if there are no errors, returns a string which details the list of faults if there are faults in the system.
        /// </summary>
        public virtual string GetListOfBallastErrors()
        {
            return null;
        }

        public virtual string getIvSystemIpAddress()
        {
            return ivSystemIpAddress;
        }

        public virtual void setIvSystemIpAddress(string ipAddress)
        {
            ivSystemIpAddress = ipAddress;
        }

        public virtual void connect()
        {
        }

        public virtual void disconnect()
        {
        }

        public string getCurrentProfileName()
        {
            return currentPofileName;
        }

        public virtual int getCurrentProfileIndex()
        {
            return -1;
        }

        public virtual int getNumberOfBallastRows()
        {
            return 0;
        }

        public virtual int getNumberOfBallastColumns()
        {
            return 0;
        }

        /// <summary>
        /// Returns null rather than an empty list, unlike the other name getters.
        /// </summary>
        public virtual List<string> getBallastNames()
        {
            return null;
        }

        public Dictionary<string, Ballast> Ballasts { get { return _Ballasts; } }

        public Dictionary<string, SolreNix.Thermocouple> Thermocouples { get { return _TCs; } }

        public Dictionary<string, Sensor> Sensors { get { return _Sensors; } }
        
        /// <summary>
        /// Critical that the caller provides a non null value for the database.  
        /// </summary>
        public void setDataStorage(BaseDb ds)
        {
            this.ds = ds;
        }

        public virtual int getOvertempWarningSetpoint()
        {
            return 0;
        }

        public virtual int getOvertempFaultSetpoint()
        {
            return 0;
        }

        public virtual int getDefaultTemperatureSetpoint()
        {
            return 0;
        }

        public virtual int GetIndividialDutOvertemp()
        {
            return 0;
        }

        public virtual void SetIndividualDutOvertemp(int setpoint) { }

        public virtual int GetMaxDutDeltaTemperature()
        {
            return 0;
        }

        public virtual void SetMaxDutDeltaTemperature(int setpoint) { }

        public virtual int GetExhaustFanSafetyTemp()
        {
            return 0;
        }

        public virtual void SetExhaustFanSafetyTemp(int setpoint) { }

        public virtual void setOvertempWarningSetpoint(int setpointValue)
        {
        }

        public virtual void setOvertempFaultSetpoint(int setpointValue)
        {
        }

        public virtual void setDefaultChamberTempSetpoint(int setpointValue)
        {
        }

        public virtual void setLightProfileName(string name, int oneBasedIndex)
        {
        }

        public virtual void startRecipe()
        {
        }

        public virtual void setCurrentRecipeIndex(int oneBasedIndex)
        {
        }

        public virtual void writeHmiLoadRecipeFromPc() { }

        /// <summary>
        /// -1 means this controller runs no update loop.
        /// </summary>
        public virtual long getCurrentUpdateLoopIndex() { return -1; }

        public virtual void writeTaskIvData(int taskNumber, ushort[] data) { }

        /// <summary>
        /// The default returns an empty array whatever length is requested.
        /// </summary>
        public virtual ushort[] readTaskIvData(int taskNumber, int length) { return new ushort[0]; }

        protected BaseDb ds;
        /// <summary>
        /// Refers whether this configuration is to be set to FAKE mode or not.
        /// </summary>
        public bool IsFake;
    }
}
