/*
 * Represents one test chamber. The constructor picks a PLC configuration from the archetype, sets
 * the capability flags and then starts a background recipe thread and two timers. The recipe loop
 * waits for the systems tab page to finish initializing and connects to the IV system. It then
 * polls the PLC for task id and state, reloads the recipe when the task changes, raises
 * RecipeChange and feeds a RecipeStateMachine, which also receives IV sweep data through
 * IvDataCallback. SetDataStore supplies the database handle and looks up the chamber id, which
 * status logging, fault logging and sensor registration all use; most other public methods hand
 * off directly to the PLC configuration in _plc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenmelin.SolreNix_System;
using Fenmelin.PLC;
using SolreNix;
using System.Threading;
using SolreNix.SystemB;
using Fenmelin.Database;
using Fenmelin.Hardware;
using Fenmelin.Custom.Bravavex;
using Fenmelin.UI;
using System.Windows.Forms;
using System.Net;
using Fenmelin.UDP_Messaging.UDP_Commands;
using Fenmelin.UDP_Messaging;
using Fenmelin.Analysis;

namespace Fenmelin
{
    /// <summary>
    /// A chamber is a controllable space that has one or more PLCs, a set of sensors, and an IV System.
    /// </summary>
    public class Chamber
    {
        /// <summary>
        /// RecipeLoop invokes this on every polling pass, so it needs a subscriber before the loop
        /// gets past the IV connection step; LoadRecipe raises it with Status.Loaded and task index
        /// 0.
        /// </summary>
        public event RecipeStatusHandler RecipeChange;
        public BaseDb Dl { get; set; }
        public int TestResultId = -1;
        public bool IsChamberEnabled = true;
        /// <summary>
        /// For the Null archetype the same set instance is handed to the VirtualPlc, so additions
        /// and removals made by IvChannelEnabledChanged are seen there directly.
        /// </summary>
        public HashSet<int> DisabledChannels = new HashSet<int>();
        public string ChamberStatus = String.Empty;
        public string IvStatus = String.Empty;
        public RefCellData RefCellData = new RefCellData();
        /// <summary>
        /// Fires every 60 seconds by default, and each tick logs one chamber status row;
        /// SetChamberStatusUpdatePeriod changes the interval.
        /// </summary>
        private readonly System.Timers.Timer _statusUpdateTimer = new System.Timers.Timer(60000);
        /// <summary>
        /// Stays -1 until SetDatabaseId finds a CHAMBER row whose customer name matches Name.
        /// </summary>
        private int _databaseId = -1;
        /// <summary>
        /// Fires every second to check how old the last IV heartbeat is.
        /// </summary>
        private readonly System.Timers.Timer _uiUpdateTimer = new System.Timers.Timer(1000);

        /// <summary>
        /// Status logging is skipped until 15 seconds after construction, which gives the PLC
        /// readings time to fill in first.
        /// </summary>
        private System.DateTime _instantiationOverTime = System.DateTime.Now + new TimeSpan(0,0,15);

        #region constructors


        /// <summary>
        /// Builds a standalone IV chamber: Null archetype and therefore a virtual PLC, IV address
        /// taken from the interpreter, port -1, and empty names.
        /// </summary>
        public Chamber(BlockingCommandInterpreter bci)
            : this(ChamberArchetypeEnum.Null, SolreNix_System.IvSystemModelEnum.Iv302, null, "", "", bci.GetTargetIPAddress().ToString(), -1, "")
        {
        }


        public Chamber(ChamberArchetypeEnum archetype, SolreNix_System.IvSystemModelEnum model, OpcControl opcControl, string topicName, string name, string ivIpAddress, int port, string plcIpAddress)
        {
            this.Name = name;
            this.PlcType = Fenmelin.PlcType.Beckhoff;
            IvSystemModel = model;
            // Stores the trimmed address; a null address stays null.
            _ivSystemIpAddress = ivIpAddress != null ? ivIpAddress.Trim() : ivIpAddress;
            _ivSystemControlPort = port;
            _archetype = archetype;

            // The local copies are trimmed as well, because they are passed on to VirtualPlc and
            // to the PLC configuration constructors below.
            if (ivIpAddress != null)
                ivIpAddress = ivIpAddress.Trim();

            if (plcIpAddress != null)
                plcIpAddress = plcIpAddress.Trim();

            // Any archetype not listed here, such as VirtualSn1004, leaves _plc and _abPlc
            // unassigned and every capability flag at its field default.
            switch (archetype)
            {
                case ChamberArchetypeEnum.Sn1049:
                case ChamberArchetypeEnum.Sn1052:
                    // In this group the AllenBradley link is created whether or not opcControl is
                    // null, unlike the group below, which checks for it first.
                    Ab = new AllenBradley(opcControl, topicName);
                    AbRegisters = new PlcRegisterDirectory(Ab);
                    AbRegisters = new PlcRegisterDirectory(Ab);
                    switch (archetype)
                    {
                        case ChamberArchetypeEnum.Sn1049: _abPlc = new ConfigurationSn1049(AbRegisters, this, plcIpAddress); break;
                        case ChamberArchetypeEnum.Sn1052: _abPlc = new ConfigurationSn1052(AbRegisters, this, plcIpAddress); break;
                    }
                    PlcType = Fenmelin.PlcType.AllenBradley;
                    _plc = _abPlc;
                    HasAnalogInputs = true;
                    HasTemperatureControl = true;
                    HasLampControl = true;
                    HasLightIntensityInformation = false;
                    HasIvSystem = true;
                    HasUvInformation = true;
                    break;
                case ChamberArchetypeEnum.Sn1004:
                case ChamberArchetypeEnum.Sn1048:
                case ChamberArchetypeEnum.Sn1050:
                case ChamberArchetypeEnum.Sn1053:
                    // Without an opcControl no configuration is built, so _abPlc and therefore
                    // _plc stay null while the capability flags below are still set.
                    if (opcControl != null)
                    {
                        try
                        {
                            Ab = new AllenBradley(opcControl, topicName);
                        }
                        catch (Exception e)
                        {
                            // If creating the link fails, the error is wrapped and shown to the
                            // user, and construction continues, building the register directory
                            // from whatever Ab holds.
                            new FenmelinException(e);
                            MessageBox.Show("Error starting RS Linx: \n\n" + e.ToString());
                        }
                        AbRegisters = new PlcRegisterDirectory(Ab);
                        switch (archetype)
                        {
                            case ChamberArchetypeEnum.Sn1004: _abPlc = new ConfigurationSn1004(AbRegisters, this, plcIpAddress); break;
                            case ChamberArchetypeEnum.Sn1048:
                            case ChamberArchetypeEnum.Sn1053:
                                // Sn1048 and Sn1053 share one configuration class.
                                _abPlc = new ConfigurationFiveByThirteenLightSoaker(AbRegisters, this, plcIpAddress);
                                break;
                            case ChamberArchetypeEnum.Sn1050: _abPlc = new ConfigurationSn1050(AbRegisters, this, plcIpAddress); break;
                        }
                    }
                    PlcType = Fenmelin.PlcType.AllenBradley;
                    _plc = _abPlc;
                    HasTemperatureControl = true;
                    HasLightIntensityInformation = true;
                    HasLampControl = true;
                    // Within this group only Sn1053 has analog inputs, and only Sn1050 has no IV
                    // system.
                    HasAnalogInputs = archetype == ChamberArchetypeEnum.Sn1053;
                    HasIvSystem = archetype != ChamberArchetypeEnum.Sn1050;
                    break;
                case ChamberArchetypeEnum.Null:
                    // The virtual PLC receives the trimmed IV address.
                    _plc = new VirtualPlc(this, ivIpAddress);
                    ((VirtualPlc)_plc).DisabledChannels = this.DisabledChannels;
                    PlcType = Fenmelin.PlcType.Virtual;
                    HasTemperatureControl = false;
                    HasLampControl = false;
                    HasLightIntensityInformation = true;
                    HasIvSystem = true;
                    // IsStandaloneIv makes connectToIv call Initialize on the IV object and makes
                    // GetIntensity use the reference-cell calibration.
                    IsStandaloneIv = true;
                    break;
            }
            // Both network events go to one handler, which resets the IV connection whenever
            // addresses or availability change.
            System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += new System.Net.NetworkInformation.NetworkAddressChangedEventHandler(AddressChangedCallback);
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(AddressChangedCallback);
            // Called last so that _plc and every capability flag are set before the recipe thread
            // and timers start reading them.
            SetupChamber();
        }

        public void determineVersion()
        {
            if (PlcType == Fenmelin.PlcType.AllenBradley)
            {
                var versionNumArray = GetAbPlc().getVersion().Split('.');
                if (versionNumArray.Length > 3)
                {
                    if (int.Parse(versionNumArray[0]) >= 3)
                    {
                        if (int.Parse(versionNumArray[0]) >= 3900)
                            GetAbPlc().setCooldown(true);
                    }
                }
                    

            }
        }

        public BallastState GetBallastState()
        {
            return _plc.GetBallastState();
        }

        /// <summary>
        /// Seconds are converted to the timer's milliseconds; 30 becomes 30000.
        /// </summary>
        public void SetChamberStatusUpdatePeriod(int periodInSeconds)
        {
            _statusUpdateTimer.Interval = periodInSeconds * 1000;
        }
        public short[] GetSensorAddresses()
        {
            return _plc.getSensorAddresses();
        }
        public ThermocoupleCalibrations GetThermocoupleCalibrations()
        {
            return _plc.getThermocoupleCalibrations();
        }

        #endregion

        #region public methods
        public void Connect()
        {
            _plc.connect();
        }

        /// <summary>
        /// Handles both network events; only chambers that have an IV system reset their IV
        /// connection.
        /// </summary>
        private void AddressChangedCallback(object sender, EventArgs e)
        {
            if (HasIvSystem)
            {

                SolrizoIv.ResetConnection();
            }
        }

        /// <summary>
        /// Returns an empty list rather than null when no recipe is loaded.
        /// </summary>
        public List<Fenmelin.Task> GetCurrentRecipeTasks()
        {
            if (_currentRecipe == null)
                return new List<Fenmelin.Task>();
            else
                return _currentRecipe.GetTasks();
        }

        /// <summary>
        /// "None" is the display value when no recipe is loaded.
        /// </summary>
        public string GetCurrentRecipeName()
        {
            if (_currentRecipe == null)
                return "None";
            else
                return _currentRecipe.Name;
        }

        /// <summary>
        /// Gives IV channels 1 to 6 a default DUT label wherever none exists yet. With a mapping of
        /// 1 to 7, key 1 would get "Channel 7". The only caller is the constructor, which runs
        /// before any caller can assign IvChannelToDutMapping, so there the labels come out as
        /// "Channel 1" to "Channel 6".
        /// </summary>
        private void SetupChamber()
        {
            for (int x = 1; x <= 6; x++)
            {
                if (!dutIds.ContainsKey(x))
                {
                    // Use x or the value in this Chamber.IvChannelToDutMapping, if it exists (not null)
                    int channel = x;
                    if (IvChannelToDutMapping != null && IvChannelToDutMapping.ContainsKey(x))
                        channel = IvChannelToDutMapping[x];
                    dutIds[x] = "Channel " + channel;
                }
            }

            // RecipeLoop keeps polling only while _status is Ready.
            _status = Status.Ready;

            _ivSystemThread = new Thread(RecipeLoop);
            // A background thread does not keep the process alive when the application exits.
            _ivSystemThread.IsBackground = true;
            _ivSystemThread.Start();
            // Both timers start at once; UpdateTimerElapsed returns early until a state machine
            // exists and the 15 second start-up delay has passed.
            _statusUpdateTimer.Elapsed += UpdateTimerElapsed; ;
            _statusUpdateTimer.Start();
            _uiUpdateTimer.Elapsed += UpdateUiTimerElapsed;
            _uiUpdateTimer.Start();


        }

        /// <summary>
        /// Returns null when no PLC configuration was built.
        /// </summary>
        public TimeSpan? GetTaskRunTime()
        {
            if (_plc == null)
                return null;
            return _plc.GetTaskRunTime();
        }

        /// <summary>
        /// Returns null until RecipeLoop has created its first state machine.
        /// </summary>
        public int? GetCurrentTaskExecutionId()
        {
            if (currentRecipeStateMachine != null)
                return currentRecipeStateMachine.GetCurrentTaskExecutionId();
            return null;
        }

        private bool _hasNewDataForUi = false;
        /// <summary>
        /// Read-and-clear flag: it returns true once after each successful status log and then
        /// false until the next one.
        /// </summary>
        public bool HasNewDataForUi()
        {
            bool ret =_hasNewDataForUi;
            _hasNewDataForUi = false;
            return ret;
        }

        /// <summary>
        /// Logs one status row tying temperatures, intensities, enabled thermocouples, analog
        /// inputs, UV accumulation and ballast state to the current task execution and chamber id.
        /// </summary>
        private void UpdateTimerElapsed(object sender, EventArgs e)
        {
            if (currentRecipeStateMachine == null)
                return;

            if (System.DateTime.Now < _instantiationOverTime)
                return;

            try
            {
                ChamberStatusUpdate.LogChamberUpdate(
                    Dl, 
                    currentRecipeStateMachine.GetCurrentTaskExecutionId(), 
                    _databaseId, 
                    ReadTemperatures(), 
                    ReadIntensitySensors(), 
                    GetEnabledTcs(), 
                    GetAnalogPlcInputs().Take(NumberOfAnalogChannels).ToArray(),
                    _plc.GetUvAccumulation(), 
                    HasBallastStatusDatabaseTables? _plc.GetBallastState() : null,
                    GetNumberOfBallasts()
                    );
                _hasNewDataForUi = true;
            }
            catch (Exception ex)
            {
                // Errors are wrapped and swallowed so the timer keeps firing; the new-data flag
                // then stays as it was.
                new FenmelinException(ex);
            }
        }

        /// <summary>
        /// Builds a comma-separated list of one-based indices of the enabled thermocouples; for
        /// example, [true, false, true] gives "1,3", and all false gives "".
        /// </summary>
        private string GetEnabledTcs()
        {
            StringBuilder sb = new StringBuilder();
            string comma = "";
            bool[] enabledTcArray = _plc.GetEnabledTcs();
            for (int n = 1; n <= enabledTcArray.Length; n++)
            {
                if (enabledTcArray[n - 1])
                {
                    sb.Append(comma).Append(n.ToString());
                    comma = ",";
                }
            }
            return sb.ToString();
        }

        public bool[] GetEnabledTcArray()
        {
            return _plc.GetEnabledTcs();
        }

		/// <summary>
		/// LastHeartbeatTime starts in the year 3000, so the difference stays negative and no
		/// lost-connection message appears until a first heartbeat has arrived and then 30 seconds
		/// pass without another.
		/// </summary>
		private void UpdateUiTimerElapsed(object sender, EventArgs e)
        {
            try
            {
                if (System.DateTime.Now - LastHeartbeatTime > MaxHeartbeatInterval)
                {
                    IvStatus = "Lost IV Connection:" + _ivSystemIpAddress;
                }

            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return;
        }

        /// <summary>
        /// The control is later cast to SystemsTabPage by createStateMachine and RecipeEnded, so it
        /// has to be one.
        /// </summary>
        public void AttachIvUserInterface(Control graphForm)
        {
            _mainUi = graphForm;
        }

        public void SetIvPower(bool powersetting)
        {
            _plc.setIvPower(powersetting);
        }

        public void ConnectToIv()
        {
            SolrizoIv.Connect();
        }

        /// <summary>
        /// Without an IV object, a modal engineering dialog is opened with no connection.
        /// </summary>
        public void ShowIvEngineering()
        {
            if (SolrizoIv != null)
                SolrizoIv.LaunchEngMode();
            else
            {
                Fenmelin.UI.Iv300Engineering frm = new Fenmelin.UI.Iv300Engineering(null);
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Returns true once the IV system is connected, and keeps IvStatus up to date along the
        /// way. RecipeLoop calls it every 200 ms until it succeeds.
        /// </summary>
        private bool connectToIv()
        {
            if (String.IsNullOrEmpty(_ivSystemIpAddress))
            {
                // With no configured address, falls back to the address stored in the PLC; if that
                // is empty too, there is nothing to connect to.
                _ivSystemIpAddress = _plc.getIvSystemIpAddress();
            }
            if (string.IsNullOrEmpty(_ivSystemIpAddress))
                return false;
            if (SolrizoIv == null)
            {
                IvStatus = "IV Connecting to " + _ivSystemIpAddress;
                this.SolrizoIv = new SolrizoIv(_ivSystemIpAddress, _ivSystemControlPort, this.IsStandaloneIv, DarkIvTesterIsSource, LightIvTesterIsSource, ApplicationCofiguration, IvChannelToDutMapping);
                // Standalone IV systems need Initialize on the first instance.
                if (IsStandaloneIv)
                {
                    this.SolrizoIv.Initialize();
                }
            }

            // A new instance is built whenever the current one is disconnected or points at an
            // address other than the current one.
            if (!SolrizoIv.IsConnected() || SolrizoIv.IpAddress != _ivSystemIpAddress)
            {
                SolrizoIv = new SolrizoIv(_ivSystemIpAddress, _ivSystemControlPort, this.IsStandaloneIv, DarkIvTesterIsSource, LightIvTesterIsSource, ApplicationCofiguration, IvChannelToDutMapping);
                SolrizoIv.ApplicationConfiguration = ApplicationCofiguration;
                IvStatus = "IV Connecting to " + _ivSystemIpAddress;
                Thread.Sleep(10);
                SolrizoIv.SetIpAddress(_ivSystemIpAddress);
                ConnectToIv();
                // Heartbeats from this address are routed to IvConnectionCallback, which refreshes
                // LastHeartbeatTime and IvStatus.
                IvSystemListener.GetInstance(IPAddress.Parse(SolrizoIv.IpAddress)).Subscribe(IPAddress.Parse(SolrizoIv.IpAddress), IvConnectionCallback);
            }
            if (SolrizoIv.IsConnected())
            {
                IvStatus = "IV IP Address : " + SolrizoIv.IpAddress;
                return true;
            }
            IvStatus = "Check IV Connection : " + SolrizoIv.IpAddress;
            
            return false;
        }

        /// <summary>
        /// Only responses whose first entry carries the CHANGECHANNEL system command count as
        /// heartbeats; anything else is ignored.
        /// </summary>
        private void IvConnectionCallback(CommandResponse response)
        {
            if (response.ReponseData == null || response.ReponseData.Count < 1)
                return;
            if (response.ReponseData[0].SysCmd != (int)IvControlCommands.CHANGECHANNEL)
                return;
            // The time is stamped before parsing, so even a fault heartbeat counts as proof that
            // the link is alive.
            LastHeartbeatTime = System.DateTime.Now;

            Heartbeat hb = Heartbeat.ParseHeartBeat(response);
            LogIvFault(hb);
            // In FAULT mode with a real fault code, the status shows the fault text. In FAULT mode
            // with NO_FAULT, IvStatus keeps its previous text.
            if (hb.Mode == IvSystemMode.FAULT)
            {
                if (hb.FaultCode != IvFaultCode.NO_FAULT)
                {
                    IvStatus = hb.PrintFault();
                }
                return;
            }
            else
            {
                IvStatus = "IV Connected: " + SolrizoIv.IpAddress;
            }
        }

        /// <summary>
        /// Holds the last fault code seen, so a row is logged only when the code changes.
        /// </summary>
        IvFaultCode? _currentIvFaultCode;
        /// <summary>
        /// Receives every heartbeat. Reading codes A, A, B writes two rows. The first NO_FAULT
        /// heartbeat outside FAULT mode is also logged once, as is each later return to NO_FAULT. A
        /// FAULT-mode heartbeat carrying NO_FAULT leaves the tracked code unchanged.
        /// </summary>
        public void LogIvFault(Heartbeat beat)
        {
            if (beat.Mode == IvSystemMode.FAULT && beat.FaultCode == IvFaultCode.NO_FAULT)
                return;
            if (_currentIvFaultCode == null || _currentIvFaultCode != beat.FaultCode)
            {
                //we have a new fault type!
                int? faultyChannel = null;
                // A channel is recorded only for the three channel-specific fault codes; every
                // other code logs a null channel.
                switch (beat.FaultCode)
                {
                    case IvFaultCode.CHANNEL_190_FAULT_HANDSHAKE:
                    case IvFaultCode.CHANNEL_190_FAULT_VOLTAGE_CURRENT:
                    case IvFaultCode.CHANNEL_190_FAULT_POWER:
                        faultyChannel = beat.FaultyChannel;
                        break;
                }
                string logEntryStatement = "insert into IV_SYSTEM_FAULT(IV_SYSTEM_ID, IV_SYSTEM_FAULT_CODE_ID, IV_SYSTEM_CHANNEL_INDEX, IV_SYSTEM_FAULT_TIMESTAMP) values(@0,@1,@2,getdate())";
                Dl.Execute(
                    logEntryStatement,
                    new object[]{
                        SolrizoIv.GetDatabaseId(this.Dl),
                        beat.FaultCode.ToString(),
                        faultyChannel == 255? (object)0 : faultyChannel == null? null : faultyChannel + 1
                    }
                );
            }
            // Updated even when no row was written, so a repeated code is not logged again.
            _currentIvFaultCode = beat.FaultCode;
        }

        /// <summary>
        /// Update the DUT ids that are stored in the chamber. this is how the chamber knows the string identifying the dut name.
        /// It then passes the name on for a calibration dataset, and also goes on to update the RecipeStateMachine, whiich maintains the dut_id for the IV parameter sets that
        /// get logged.
        /// </summary>
        /// <param name="ivChannel"></param>
        /// <param name="dutId"></param>
        public void DutIdChanged(int ivChannel, string dutId)
        {
            // dutIds is created non-null, so the error path is reached only if something has set
            // it to null.
            if (dutIds != null)
            {
                dutIds[ivChannel] = dutId;
                int? customerChannel = null;
                if (IvChannelToDutMapping != null && IvChannelToDutMapping.ContainsKey(ivChannel))
                    customerChannel = IvChannelToDutMapping[ivChannel];
                if (currentRecipeStateMachine != null)
                    currentRecipeStateMachine.UpdateDutId(ivChannel, customerChannel, dutId);
            }
            else
                new FenmelinException("Tried to change dut id but channel list was null or did not contain channel");
        }

        #endregion
        /// <summary>
        /// Runs on the background thread for the chamber's lifetime: wait for the UI, connect to
        /// the IV system, subscribe to IV data, then poll the PLC.
        /// </summary>
        public void RecipeLoop()
        {
            // Waits for the systems tab page, because the state machines this loop creates hand IV
            // data to that page.
            while (SystemsTabPage == null || !SystemsTabPage.InitializationFinished)
            {
                System.Threading.Thread.Sleep(100);
            }
            // connectToIv runs at least once even without an IV system; the loop only keeps
            // retrying when HasIvSystem is true.
            while (!this.connectToIv() && HasIvSystem)
            {
                Thread.Sleep(200);
            }
            this.currentRecipeStateMachine = null;

            // IV sweep data from this address now flows into IvDataCallback.
            if (HasIvSystem)
            {
                IvSystemListener l = IvSystemListener.GetInstance(IPAddress.Parse(SolrizoIv.IpAddress));
                l.DebugModeEnabled = IvDebugModeEnabled;
                l.Subscribe(IPAddress.Parse(SolrizoIv.IpAddress), IvDataCallback);
            }
            
            if (IvDebugModeEnabled)
            {
                // The window runs on the main window's message loop, shown once the main window
                // exists: a loop of its own shares Mono's one X11 connection and froze the main window.
                Control mainWindow;
                while ((mainWindow = SystemsTabPage.TopLevelControl) == null || !mainWindow.IsHandleCreated)
                    Thread.Sleep(100);
                mainWindow.BeginInvoke(new Action(() => new IvDebugWindow(IPAddress.Parse(SolrizoIv.IpAddress), this.ApplicationCofiguration).Show()));
            }
            while (_status == Status.Ready)
            {
                try
                {
                    // The 1 ms sleep stops the loop from spinning a core at full load.
                    Thread.Sleep(1);
                    short currentTaskId = _plc.getCurrentTaskId();
                    // The first loaded task is read only when the PLC reports no current task
                    // (-1); it lets the idle chamber show the recipe waiting to run.
                    int firstTaskId = currentTaskId == -1? _plc.GetFirstLoadedTask() : -1;
                    PlcTaskState taskState = _plc.getTaskState();
                    bool isRecipeRunning = _plc.isRecipeRunning();
                    // While no recipe is running, the task id is forced to 1, which marks the idle
                    // state. For example, running on task 42 loads the recipe containing 42 at
                    // that task's index, while idle with first loaded task 40 loads that recipe at
                    // index 0.
                    currentTaskId = isRecipeRunning ? currentTaskId : (short)1;
                    
                    _currentRecipe = this.LoadRecipeFromTaskId(_currentRecipe, currentTaskId > 1 ? currentTaskId : firstTaskId);
                    // WhichPositionIsTask may give -1, which TurnOnLightsHack skips.
                    int taskIndex = currentTaskId > 1 ? _currentRecipe.WhichPositionIsTask(currentTaskId) : 0;
                    this.RecipeChange(this, taskIndex, TranslateTaskStateToStatus(taskState), null);

                    TurnOnLightsHack(taskIndex, isRecipeRunning);

                    // A fresh idle machine (task id 1) replaces the current one when none exists,
                    // or when the recipe has stopped but the current machine is not the idle one.
                    if (this.currentRecipeStateMachine == null || (!isRecipeRunning && !this.currentRecipeStateMachine.IsIdleRecipeStateMachine))
                    {
                        this.currentRecipeStateMachine = this.createStateMachine(1);  //create the idle recipe state machine.
                    }
                    // When the current machine's Update returns false, a machine is built for the
                    // PLC's current task and given the same update, so this poll is not lost.
                    if (this.currentRecipeStateMachine != null && !this.currentRecipeStateMachine.Update(currentTaskId, taskState, isRecipeRunning))
                    {
                        this.currentRecipeStateMachine = this.createStateMachine(currentTaskId);
                        this.currentRecipeStateMachine.Update(currentTaskId, taskState, isRecipeRunning);
                    }
                }
                catch (Exception e)
                {
                    // Errors are wrapped and the loop keeps polling.
                    new FenmelinException(e);
                }
            }
        }


        /// <summary>
        /// Builds a state machine bound to this chamber, its IV object and its database id, with
        /// its data and analysis callbacks aimed at the systems tab page.
        /// </summary>
        private RecipeStateMachine createStateMachine(short currentTaskId)
        {
            RecipeStateMachine rsm = new RecipeStateMachine(Dl, currentTaskId, _databaseId, this.SolrizoIv,this);

            if (this.PlcType == PlcType.Virtual)
            {
                // With a virtual PLC, the premature data point timeout is set to zero.
                rsm.PrematureDataPointTimeout = 0;
            }
            rsm.VisualizeIvDataCallback = new RecipeStateMachine.VisualizeIvData(((SystemsTabPage)this._mainUi).UpdateIvData);
            rsm.AnalyzeIvDataCallback = new VisualizeAnalysis(((SystemsTabPage)this._mainUi).UpdateAnalysis);
            rsm.BravavexDataLoggingEnabled = this.BravavexDataLoggingEnabled;
            return rsm;
        }


        Recipe _currentRecipe;
        public ChamberArchetypeEnum Archetype
        {
            get { return _archetype; }
        }
        Status _status;
        Thread _executionRecipeThread;
        Thread _ivSystemThread;
        Control _mainUi;

        string _ivSystemIpAddress;
        int _ivSystemControlPort;

        public IvSystemModelEnum IvSystemModel;
        public int IvSystemChannelCount;
        private readonly PlcConfiguration _plc;
        public PlcRegisterDirectory AbRegisters;

        public AllenBradley Ab;
        public PlcType PlcType;
        public string Name;
        private readonly ChamberArchetypeEnum _archetype;
        private readonly AbMl1400Chamber _abPlc;

        /// <summary>
        /// Runs only with lamp control and the configuration flag set. The cast assumes the
        /// AllenBradley configurations, which are the only ones that set lamp control. Lamps are
        /// forced off when no recipe is loaded or none is running, left alone for an unknown task
        /// index (-1), and otherwise follow the task's AreLightsOn.
        /// </summary>
        private void TurnOnLightsHack(int taskIndex, bool isRecipeRunning)
        {
            if (!HasLampControl)
                return;
            if (!ApplicationCofiguration.TurnOnAllLightsDuringRecipe)
                return;
            
            AbMl1400Chamber ablegacy = (AbMl1400Chamber)this._plc;
            if (_currentRecipe == null || !isRecipeRunning)
            {
                ablegacy.WriteAllLampsOn = false;
                return;
            }
            if (taskIndex == -1)
                return;
            if (!_currentRecipe.TaskList[taskIndex].AreLightsOn)
            {
                ablegacy.WriteAllLampsOn = false;
                return;
            }
            ablegacy.WriteAllLampsOn = true;
            return;
        }

        public bool IsRecipeHmiControlled = false;
        public bool BravavexDataLoggingEnabled;

        /// <summary>
        /// Tells the systems tab page the recipe has finished; _mainUi has to be a SystemsTabPage.
        /// </summary>
        public void RecipeEnded()
        {
            ((SystemsTabPage)_mainUi).RecipeFinishedCallback();
        }

        public string GetListOfBallastErrors()
        {
            return _plc.GetListOfBallastErrors();
        }

        /// <summary>
        /// Task ids of zero or below keep the current recipe. If the current recipe already
        /// contains the task it is kept; otherwise the recipe owning that task is loaded from the
        /// database.
        /// </summary>
        private Recipe LoadRecipeFromTaskId(Recipe current, int taskId)
        {
            if (taskId <= 0)
                return current;

            if (_currentRecipe != null)
            {
                //don't reload it if it is already loaded
                foreach (Fenmelin.Task task in _currentRecipe.TaskList)
                {
                    if (task.TaskId == taskId)
                        return current;
                }
            }
            Recipe newRecipe = new Recipe("");
            newRecipe.LoadRecipeByTaskId(this.Dl, taskId);
            return newRecipe;
        }
        
        /// <summary>
        /// Listener entry point; a null lights state means the invert flag is derived from the
        /// task.
        /// </summary>
        public void IvDataCallback(CommandResponse response)
        {
            IvDataCallback(response, null);
        }

        public void IvDataCallback(CommandResponse response, bool? areLightsOn)
        {
            // The channel comes from the first response entry and is zero-based in the data, so
            // raw 2 becomes channel 3.
            int ivChannel = 1;
            if (response != null && response.ReponseData != null && response.ReponseData.Count > 0)
            {
                ivChannel = response.ReponseData[0].Channel+1;
            }
            else
                return;
            // Only channels 1 to 6, plus 256 (raw 255), are accepted; anything else is dropped.
            if (ivChannel < 1 || (ivChannel > 6 && ivChannel != 256))
            {
                return;
            }
            double module_temp = -1;


            module_temp = GetModuleTemperature(ivChannel);

            double intensity = GetIntensity();
            double refCellTemperature = GetRefCellTemperature();
            // A channel with no registered label, such as 256, gets an empty DUT id.
            string dutId = dutIds.ContainsKey(ivChannel) ? dutIds[ivChannel] : "";

            if (currentRecipeStateMachine != null)
                currentRecipeStateMachine.HandleIvData(
                    response, dutId, module_temp, intensity, areLightsOn?? doInvertCurrent(response.GetTaskId()), areLightsOn, this.RefCellData, refCellTemperature
                );
        }

        /// <summary>
        /// Task 1, the idle task, always inverts. Otherwise the result follows the state machine's
        /// lamp state: with lamps on and LightIvTesterIsSource false it returns true, and with
        /// lamps off and DarkIvTesterIsSource true it returns false.
        /// </summary>
        public bool doInvertCurrent(int taskId)
        {
            //within the context of the whole program, a negative current (from the IV machine's point of view, comes from the perspective of the module).
            //But in a light taks, the module is actually acting like a battery with its own internal photo current source.  Therefore, the voltage sweeps will,
            //under lights, be negative current, but in dark conditions they'll be positive.  If the user doesn't specify a setting, assume the light iv tester meter isn't the 
            //source and the dark iv tester meter isn't the source respectively.
            if (taskId == 1)
                return true;
            if (currentRecipeStateMachine.AreLampsOn())
            {
                return !this.LightIvTesterIsSource;
            }
            return !this.DarkIvTesterIsSource;
        }


        /// <summary>
        /// The user can run thousands of sweeps with different sweep configurations, from arbitrarily and do many things that could leave nonsensical Task states in the Chamber Status Update.
        /// I.E manual iv started with no recipe, they abort. crazy.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private static Status TranslateTaskStateToStatus(PlcTaskState state)
        {
            // UNKNOWN and any unlisted state both map to Error.
            switch (state)
            {
                case PlcTaskState.ABORTED: return Status.Aborted;
                case PlcTaskState.ENDED: return Status.Completed;
                case PlcTaskState.ERROR: return Status.Error;
                case PlcTaskState.IDLE: return Status.Ready;
                case PlcTaskState.PAUSED: return Status.Pause;
                case PlcTaskState.RUNNING: return Status.Running;
                case PlcTaskState.STARTING: return Status.WaitOnStartConditions;
                case PlcTaskState.STARTUP_COMPLETED: return Status.StartConditionsCompleted;
                case PlcTaskState.UNKNOWN: return Status.Error;
                default: return Status.Error;
            }
        }

        /// <summary>
        /// Loads by name from the database and, if anyone is subscribed, reports it as loaded at
        /// task index 0.
        /// </summary>
        public void LoadRecipe(string recipeName)
        {
            _currentRecipe = new Recipe(recipeName);
            _currentRecipe.LoadRecipe(Dl, recipeName);
            if (RecipeChange != null)
                RecipeChange(this, 0, Status.Loaded, null);
        }

        /// <summary>
        /// Lamp-control chambers start the recipe already stored in the PLC, and the name is not
        /// used. Other chambers load the recipe by name and execute it through the PLC
        /// configuration on a background thread.
        /// </summary>
        public void RunRecipe(string recipeName)
        {
            if (HasLampControl)
            {
                _plc.startRecipe();
            }
            else
            {
                Recipe recipe = new Recipe(recipeName);
                recipe.LoadRecipe(Dl, recipeName);
                _currentRecipe = recipe;
                // The lambda reads _currentRecipe when the thread runs, not when it is created.
                _executionRecipeThread = new Thread(() => { _plc.executeRecipe(_currentRecipe); });
                _executionRecipeThread.IsBackground = true;
                _executionRecipeThread.Start();
            }
        }

        /// <summary>
        /// When the recipe has cooldown tasks that are not yet running, the user is asked with a
        /// modal box on the calling thread; Yes starts cooldown, and No or an already running
        /// cooldown cancels the recipe.
        /// </summary>
        public void StopRecipe()
        {
            if (_currentRecipe != null && _currentRecipe.HasCooldown)
            {
                if (!_plc.isCooldownRunning())
                {
                    if (MessageBox.Show("Stopping recipe.  Do you want to move to cooldown tasks?", "Move to cooldown?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        _plc.startCooldown();
                        return;
                    }
                }
                _plc.cancelRecipe();
                return;
            }
            _plc.cancelRecipe();
            return;
        }

        public void PauseRecipe()
        {
            _plc.pauseRecipe();
        }
        public string GetIvSysIpAddress()
        {
            return _plc.getIvSystemIpAddress();
        }
        public void SetIvSysIpAddress(string ipAddress)
        {
            _plc.setIvSystemIpAddress(ipAddress);
        }

        public IEnumerable<string> GetSystemRecipeNames()
        {
            return _plc.getSystemRecipeNames();
        }

        /// <summary>
        /// The PLC recipe index is one-based.
        /// </summary>
        public void SetCurrentRecipeIndex(int oneBasedIndex)
        {
            _plc.setCurrentRecipeIndex(oneBasedIndex);
        }
        public void WriteHmiLoadRecipeFromPc()
        {
            _plc.writeHmiLoadRecipeFromPc();
        }

        public void SetSystemRecipeNames(IEnumerable<string> names)
        {
            _plc.setSystemRecipeNames(names);
        }

        public override string ToString()
        {
            return this.Name == null ? base.ToString() : this.Name;
        }

        /// <summary>
        /// Returns a snapshot of every thermocouple's current temperature keyed by its label.
        /// </summary>
        public Dictionary<string, double> ReadTemperatures()
        {
            Dictionary<string, double> ret = new Dictionary<string, double>();
            foreach (string label in _plc.Thermocouples.Keys)
            {
                ret.Add(label, _plc.Thermocouples[label].Temperature);
            }
            return ret;
        }

        public double GetModuleTemperature(int oneBasedChannel)
        {
            return _plc.GetModuleTemperature(oneBasedChannel);
        }

        /// <summary>
        /// Only channels below 7 are forwarded; higher channels are ignored without any message.
        /// </summary>
        public void SetModuleTemperature(int oneBasedChannel, double temperature)
        {
            if(oneBasedChannel < 7)
                _plc.SetModuleTemperature(oneBasedChannel, temperature);
        }

        /// <summary>
        /// Converts the heartbeat's two RTD readings and thermocouple reading with the channel's
        /// customer calibration. A null result is written as -1, and channels without a calibration
        /// are left unchanged.
        /// </summary>
        public void SetModuleTemperature(int oneBasedChannel, Heartbeat heartbeat)
        {
            // Changing local variable copy to avoid nlll reference exception
            Dictionary<int, CustomerTemperatureCalibration> customerIvChannelTemperatureCalibrations = _customerIvChannelTemperatureCalibrations;
            if (oneBasedChannel < 7 && customerIvChannelTemperatureCalibrations != null && customerIvChannelTemperatureCalibrations.ContainsKey(oneBasedChannel))
            {
                double? temp = customerIvChannelTemperatureCalibrations[oneBasedChannel].GetTemperature(heartbeat.Rtd3Reading, heartbeat.Rtd4Reading, heartbeat.TcReading);
                _plc.SetModuleTemperature(oneBasedChannel, temp ?? -1);
            }
        }
        /// <summary>
        /// A null argument is ignored and the previous data kept.
        /// </summary>
        public void SetRefCellData(RefCellData refCellData)
        {
            if (refCellData != null)
            this.RefCellData = refCellData;
        }

        public double GetAverageTemperature()
        {
            return _plc.getAverageTemperature();
        }

        /// <summary>
        /// With lamp control, thermocouples are searched by name. For a virtual PLC, everything
        /// after the first two characters is parsed as a channel, so "TC3" reads channel 3.
        /// Anything else, or no match, gives 0.
        /// </summary>
        public double GetTemperature(string name)
        {
            if (HasLampControl)
            {
                foreach (Thermocouple t in _plc.Thermocouples.Values)
                {
                    if (t.Name == name)
                        return t.Temperature;
                }
            }
            if (_plc is VirtualPlc)//for the virtual plc, all they have is the hacked ivchannel set temperature, so look
            {
                int ch = int.Parse(name.Substring(2));
                return _plc.GetModuleTemperature(ch);

            }
            return 0;
        }
        /// <summary>
        /// Checked in priority order: reset needed, then downloading, then download requested, then
        /// normal.
        /// </summary>
        public string GetStatus()
        {
            if (_plc.isWaitForReset())
                return "Reset Needed.";
            if (_plc.RecipeDownloading())
                return "\n Recipe Downloading";
            if (_plc.RequestingRecipeDownload())
                return "\nNeed Download";
            return "Normal";
        }

		/// <summary>
		/// Returns -1 when no calibration or reference-cell data is set, or when the calibration
		/// cannot produce a temperature.
		/// </summary>
		public double GetRefCellTemperature()
		{
			if (RefCellIrradianceCalibration != null && this.RefCellData != null)
			{
                double? refCellTemperature = RefCellIrradianceCalibration.CalculateTemperature(
                    RefCellData.Rtd3,
                    RefCellData.Rtd4,
                    RefCellData.TC);
                return (refCellTemperature == null)? -1 : refCellTemperature.GetValueOrDefault();
			}
			return -1;
		}

        public double GetUvAccumulation()
        {
            return _plc.GetUvAccumulation();
        }

        public float[] GetAnalogPlcInputs()
        {
            return _plc.GetAnalogInputs();
        }

        /// <summary>
        /// Standalone IV chambers with a calibration convert reference-cell data directly, and a
        /// null result gives -1. Otherwise the method averages the sensors whose reading is
        /// positive and changed within the last two minutes.
        /// </summary>
        public double GetIntensity()
        {
            if (this.IsStandaloneIv && RefCellIrradianceCalibration != null && this.RefCellData != null)
            {
                double? onesunintensity = RefCellIrradianceCalibration.Convert(this.RefCellData);
                return (onesunintensity == null)? -1 : onesunintensity.GetValueOrDefault();
            }
            else
            {
                double totalintensity = 0;
                int sensorCount = 0;
                int intensityInvalidCount = 0;
                foreach (IntensitySensor f in _plc.getIntensitySensorValues())
                {
                    ////NEW - adding time variable to exclude old values
                    DateTime oldestTime = DateTime.Now - new TimeSpan(0, 2, 0);
                    // A sensor that never changed is given an old date so that it is excluded as
                    // stale.
                    DateTime valueTime = f.LastChange ?? new DateTime(2000, 1, 1);
                    if (f.IntensityReading == 0)
                        intensityInvalidCount++;
                    if (valueTime > oldestTime && f.IntensityReading > 0)
                    {
                        totalintensity = totalintensity + f.IntensityReading;
                        sensorCount += 1;
                    }
                }
                // With no usable sensor, a sensor reading exactly 0 yields 0 (lamps off);
                // otherwise -1 (no data). For example, fresh readings of 1000, 980 and 0 average
                // to 990, while a single stale reading gives -1.
                if (sensorCount <= 0)
                {
                    return intensityInvalidCount > 0? 0 : -1;
                }
                return totalintensity / sensorCount;
            }
        }

        /// <summary>
        /// Keys are one-based, so sensor Id 0 becomes "IS1"; a repeated Id overwrites the earlier
        /// entry.
        /// </summary>
        public Dictionary<string, double> ReadIntensitySensors()
        {
            Dictionary<string, double> ret = new Dictionary<string, double>();
            foreach (IntensitySensor s in _plc.getIntensitySensorValues())
            {
                ret["IS" + (s.Id + 1).ToString()] = s.IntensityReading;
            }
            return ret;
            
        }

        public List<Sensor> ReadSensors()
        {
            List<Sensor> ret = new List<Sensor>();
            foreach (Sensor s in _plc.Sensors.Values)
                ret.Add(s);
            return ret;
        }

        public float[] GetProfileValues(int file)
        {
            return _plc.getProfileValues(file);
        }
        public int? GetProfileTargetIntensity(int file)
        {
            return _plc.getProfileTargetIntensity(file);
        }

        public void SetProfileValues(int file, float[] values)
        {
            _plc.setProfileValues(file,values);
        }

        public void SetProfileTargetIntensity(int file, int? value)
        {
            _plc.setProfileTargetIntensity(file, value);
        }

        /// <summary>
        /// Each ballast receives the address found at its PlcMemoryOffset in the array. A null or
        /// empty array is returned unchanged and no ballast is touched.
        /// </summary>
        public short[] GetBallastAddressesFromPlc()
        {

                short[] ballastAddresses = _plc.getBallastAddresses();

                if (ballastAddresses != null && ballastAddresses.Length > 0)
                {
                    // This assigns the ballast address to each ballast object for later useage
                    foreach (Ballast b in _plc.Ballasts.Values)
                    {
                        b.SetDigitalAddress(ballastAddresses[b.PlcMemoryOffset]);
                    }
                }
                return ballastAddresses;

        }
        public String[] GetProfileNames()
        {
            return _plc.getProfileNames();
        }

        public void SetBallastAddressesOnPlc(short[] addresses)
        {
            _plc.setBallastAddresses(addresses);
        }

        public void SetSensorAddressesOnPlc(short[] addresses)
        {
            _plc.setSensorAddresses(addresses);
        }

        public void SetThermocoupleCalibrationsOnPlc(ThermocoupleCalibrations cals)
        {
            _plc.setThermocoupleCalibrations(cals);
        }

        public int GetNumberOfBallastRows()
        {
            return _plc.getNumberOfBallastRows();
        }

        public int GetNumberOfBallastColumns()
        {
            return _plc.getNumberOfBallastColumns();
        }

        /// <summary>
        /// Columns times rows; for example, 4 columns and 3 rows give 12.
        /// </summary>
        public int GetNumberOfBallasts()
        {
            return _plc.getNumberOfBallastColumns() * _plc.getNumberOfBallastRows();
        }

        /// <summary>
        /// For the legacy recipe actionpane, which handles light settings.
        /// </summary>
        /// <returns></returns>
        public bool AreLampsOn()
        {
            // Returns true whatever the PLC state is.
            return true;
        }

        /// <summary>
        /// Order matters: the PLC gets the database first, then the chamber id is looked up, and a
        /// CHAMBER row is inserted and read back when none matches Name. Sensors are registered
        /// next, and the ballast tables are checked before ballast setup.
        /// </summary>
        public void SetDataStore(BaseDb dl)
        {
            this.Dl = dl;
            _plc.setDataStorage(this.Dl);
            SetDatabaseId(dl);
            if (_databaseId == -1)
            {
                string insertStatement = "insert into CHAMBER(CHAMBER_CUSTOMER_NAME, CHAMBER_TIMESTAMP) values(@0,GETDATE())";
                Dl.Execute(insertStatement, this.Name);
                SetDatabaseId(dl);
            }
            SetChamberSensors();
            HasBallastStatusDatabaseTables = ChamberStatusUpdate.HasBallastStatusTables(dl);
            // Ballast descriptions are set up only when the tables exist and the PLC is an
            // AbMl1400Chamber.
            if (HasBallastStatusDatabaseTables && _plc is AbMl1400Chamber)
            {
                ChamberStatusUpdate.SetupBallasts(dl, _databaseId, ((AbMl1400Chamber)_plc).GetBallastDescriptions());
            }
        }

        /// <summary>
        /// Registers in the database any sensor location this chamber should have but does not yet
        /// have. TC1 to TC6 are always needed; lamp control adds the intensity and cabinet
        /// thermocouple locations, and analog inputs add four more.
        /// </summary>
        private void SetChamberSensors()
        {
            HashSet<String> neededSensors = new HashSet<string>(new string[]{ "TC1", "TC2", "TC3", "TC4", "TC5", "TC6"});
            string[] irradianceSensors = new string[] { "IS1", "IS2", "TC_INTAKE", "TC_EXHAUST" , "TC_ELECTRICAL_CABINET"};
            string[] analogInputNames = new string[] { "ANALOG_INPUT_1", "ANALOG_INPUT_2", "ANALOG_INPUT_3", "ANALOG_INPUT_4" };
            if (HasLampControl)
            {
                Enumerable.ToList(irradianceSensors).ForEach(t => neededSensors.Add(t));
            }
            if (HasAnalogInputs)
            {
                Enumerable.ToList(analogInputNames).ForEach(t => neededSensors.Add(t));
            }
            string query = @"select
	                    c.CHAMBER_LOCATION_NAME
                      from
	                     CHAMBER a,
	                     SENSOR b,
	                     CHAMBER_LOCATION c
                     where
	                    a.CHAMBER_ID = b.CHAMBER_ID
	                    and b.CHAMBER_LOCATION_ID = c.CHAMBER_LOCATION_ID
	                    and a.CHAMBER_ID = @0";

            DataStore ds = new DataStore(this.Dl, query);
            int count = ds.Retrieve(this._databaseId);

            // Locations already registered for this chamber are removed from the needed set, so
            // running this again inserts nothing new.
            for (int i = 0; i < count; i++)
            {
                neededSensors.Remove(ds.GetString("CHAMBER_LOCATION_NAME",i));
            }


            foreach (string sensor in neededSensors)
            {
                string sensorType = "Thermocouple";
                // IS1 and IS2 are intensity sensors and ANALOG_INPUT_1 to 4 are analog inputs;
                // every other location, including TC_INTAKE and TC_EXHAUST, is registered as a
                // thermocouple.
                switch (sensor)
                {
                    case "IS1": case "IS2": sensorType = "Intensity Sensor"; break;
                    case "ANALOG_INPUT_1":
                    case "ANALOG_INPUT_2":
                    case "ANALOG_INPUT_3":
                    case "ANALOG_INPUT_4":
                        sensorType = "Analog Input"; break;
                }
                // Sensor type and location ids are looked up by name inside the insert itself.
                query = @"insert into SENSOR(SENSOR_TYPE_ID, CHAMBER_LOCATION_ID, SENSOR_TIMESTAMP, CHAMBER_ID)
	                        values(
                                    (select sensor_type_id from SETUP_SENSOR_TYPE where SENSOR_TYPE_NAME = @0),
                                    (select CHAMBER_LOCATION_ID from CHAMBER_LOCATION where CHAMBER_LOCATION_NAME = @1),
                                    GETDATE(),
                                    @2)";
                this.Dl.Execute(query, sensorType, sensor, this._databaseId);
            }            
        }

        /// <summary>
        /// The databaseId is set on connect / or init.
        /// </summary>
        /// <param name="dl"></param>
        private void SetDatabaseId(BaseDb dl)
        {
            string query = "select CHAMBER_ID from CHAMBER where CHAMBER_CUSTOMER_NAME = @0";
            DataStore ds = new DataStore(dl, query);
            int count = ds.Retrieve(this.Name);
            // If several rows share the name, the last one read wins; with no rows, _databaseId
            // keeps its previous value, such as -1.
            for (int i = 0; i < count; i++)
            {
                _databaseId = ds.GetInt("CHAMBER_ID", i, -1);
            }
        }

        public int GetOvertempWarningSetpoint()
        {
	        return _plc.getOvertempWarningSetpoint();
        }
        public void SetOvertempWarningSetpoint(int setpointValue)
        {
	        _plc.setOvertempWarningSetpoint(setpointValue);
        }
        public void SetOvertempFaultSetpoint(int setpointValue)
        {
	        _plc.setOvertempFaultSetpoint(setpointValue);
        }
        public void SetDefaultChamberTempSetpoint(int setpointValue)
        {
	        _plc.setDefaultChamberTempSetpoint(setpointValue);
        }
        
        public int GetOvertempFaultSetpoint()
        {
	        return _plc.getOvertempFaultSetpoint();
        }
        public int GetDefaultTemperatureSetpoint()
        {
	        return _plc.getDefaultTemperatureSetpoint();
        }
        public int GetIndividialDutOvertemp()
        {
	        return _plc.GetIndividialDutOvertemp();
        }
        public void SetIndividualDutOvertemp(int setpoint)
        {
	        _plc.SetIndividualDutOvertemp(setpoint);
        }
        public int GetMaxDutDeltaTemperature()
        {
	        return _plc.GetMaxDutDeltaTemperature();
        }
        public void SetMaxDutDeltaTemperature(int setpoint)
        {
	        _plc.SetMaxDutDeltaTemperature(setpoint);
        }
        public int GetExhaustFanSafetyTemp()
        {
	        return _plc.GetExhaustFanSafetyTemp();
        }
        public void SetExhaustFanSafetyTemp(int setpoint)
        {
	        _plc.SetExhaustFanSafetyTemp(setpoint);
        }


        /// <summary>
        /// The sweep runs on a background thread so the event's caller is not blocked.
        /// </summary>
        public void ExecuteManualIvSweep(object sender, IvChannelExecuteSweepEventArgs e)
        {
            Thread t = new System.Threading.Thread(() => { RunSweep(e); });
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Runs SweepCount sweeps, using the autoscaling ramp or the engineering ramp. Only
        /// responses with Normal status are passed on, with the sweep's lights setting as the
        /// invert flag. The channel is then set to 0 V and switched off, and a SweepCount of 0 does
        /// only that.
        /// </summary>
        private void RunSweep(IvChannelExecuteSweepEventArgs e)
        {
            for (int i = 0; i < e.ParameterSet.SweepCount; i++)
            {
                if (e.ParameterSet.Autoscale)
                {
                    CommandResponse response = this.SolrizoIv.ExecuteCommand(new VoltageRampCommand(e));
                    if (response.Status == CommandResponseStatus.Normal)
                        IvDataCallback(response, e.ParameterSet.AreLightsOn);
                }
                else
                {
                    CommandResponse response = this.SolrizoIv.ExecuteCommand(new EngineeringVoltageRampCommand(e));
                    if (response.Status == CommandResponseStatus.Normal)
                        IvDataCallback(response, e.ParameterSet.AreLightsOn);
                }
            }

            // IV commands take zero-based channels, so one-based channel 3 is sent as 2.
            this.SolrizoIv.ExecuteCommand(new SetOutputVoltageCommand(e.OneBasedChannel - 1, 0));
            this.SolrizoIv.ExecuteCommand(new TurnOutputChannelOff(e.OneBasedChannel - 1));

        }

        /// <summary>
        /// The set ignores repeated adds or removes; the PLC configuration is told about every
        /// change either way.
        /// </summary>
        public void IvChannelEnabledChanged(object sender, IvChannelEnabledChangedEventArgs e)
        {
            if (e.IsEnabled)
            {
                DisabledChannels.Remove(e.OneBasedChannel);
            }
            else
            {
                DisabledChannels.Add(e.OneBasedChannel);
            }

            _plc.IvChannelEnabledChanged(e.OneBasedChannel, e.IsEnabled);
        }

        /// <summary>
        /// Converts a zero-based ballast index to one-based row and column; with 5 columns, index 7
        /// gives R2, C3. A CHAMBER_EVENT row is written only when a state machine exists, with a
        /// null task execution id below 1, and the UI is alerted in every case.
        /// </summary>
        public void RecordBallastError(int ballastIndex, MadliError error)
        {
            int cols = _plc.getNumberOfBallastColumns();
            int row = ballastIndex / cols + 1;
            int col = ballastIndex % cols + 1;
            if (this.currentRecipeStateMachine != null)
            {
                int currentTaskExecutionId = currentRecipeStateMachine.GetCurrentTaskExecutionId();
                Dl.Execute("insert into CHAMBER_EVENT(CHAMBER_EVENT_CODE, CHAMBER_EVENT_DESCRIPTION, CHAMBER_EVENT_TIMESTAMP, TASK_EXECUTION_ID) values(@0,@1,@2,@3)",
                    "BLLST_ERR",
                    String.Format("Ballast Error R{0}, C{1}: Error {2} - {3}", row, col, (int)error, error.ToString()),
                    DateTime.Now,
                    (currentTaskExecutionId >= 1) ? (object)currentTaskExecutionId : null
                );
            }
            this.SystemsTabPage.AlertBallastFailure(row, col, error.ToString());
        }

        public virtual void SetLightProfileName(string name, int oneBasedIndex)
        {
            _plc.setLightProfileName(name, oneBasedIndex);
        }

        

        /// <summary>
        /// Maps the numeric archetype text to the enum. Text that is not a number is logged and
        /// leaves ival at 0, so "abc" gives VirtualSn1004, while an unlisted number such as 1051
        /// gives Null.
        /// </summary>
        public static ChamberArchetypeEnum ParseChamberType(string chamberArchetype)
        {
            ChamberArchetypeEnum type = ChamberArchetypeEnum.Null;
            int ival = 0;
            try
            {
                ival = int.Parse(chamberArchetype);
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
            switch (ival)
            {
                case 1004: type = ChamberArchetypeEnum.Sn1004; break;
                case 1048: type = ChamberArchetypeEnum.Sn1048; break;
                case 1049: type = ChamberArchetypeEnum.Sn1049; break;
                case 1050: type = ChamberArchetypeEnum.Sn1050; break;
                case 1052: type = ChamberArchetypeEnum.Sn1052; break;
                case 1053: type = ChamberArchetypeEnum.Sn1053; break;
                case 0: type = ChamberArchetypeEnum.VirtualSn1004; break;
                default: break;
            }
            return type;
        }

        public bool IsInEngineeringMode;
        public int NumberOfAnalogChannels;
        public bool HasBallastStatusDatabaseTables = false;
        public bool DebugHeartbeat = false;
        /// <summary>
        /// Maps a one-based IV channel to the DUT label used when IV data is logged.
        /// </summary>
        public Dictionary<int, string> dutIds = new Dictionary<int,string>();
        public bool HasLightIntensityInformation = false;
        /// <summary>
        /// A far-future start value keeps the lost-connection check quiet until the first heartbeat
        /// arrives.
        /// </summary>
        private DateTime LastHeartbeatTime = new DateTime(3000, 1, 1);
        /// <summary>
        /// Heartbeats more than 30 seconds old make the UI timer report a lost connection.
        /// </summary>
        private TimeSpan MaxHeartbeatInterval = new TimeSpan(0,0,30);
        public bool HasIvSystem = false;
        public bool HasUvInformation = false;
        public bool HasTemperatureControl = false;
        public bool HasLampControl = false;
        public bool HasAnalogInputs = false;
        public bool IsStandaloneIv = false;
        public bool UseSubId = false;
        public bool DarkIvTesterIsSource;
        public bool LightIvTesterIsSource;


        public bool IvDebugModeEnabled = false;
        /// <summary>
        /// Maps an IV channel to the customer's channel number, used for default labels and DUT id
        /// updates.
        /// </summary>
        public Dictionary<int, int> IvChannelToDutMapping = null;
        public Dictionary<int, int[]> TcChannelToDutMapping = null;
        public List<List<int>> ChannelLayout = null;
        public Irradiance RefCellIrradianceCalibration = null;

        private Dictionary<int, CustomerTemperatureCalibration> _customerIvChannelTemperatureCalibrations = null;
        /// <summary>
        /// The setter also passes the calibrations to a VirtualPlc, which uses them itself.
        /// </summary>
        public Dictionary<int, CustomerTemperatureCalibration> CustomerIvChannelTemperatureCalibrations
        {
            get { return _customerIvChannelTemperatureCalibrations; }
            set {
                _customerIvChannelTemperatureCalibrations = value;
                if (_plc != null && _plc is VirtualPlc)
                {
                    ((VirtualPlc)_plc).CustomerIvChannelTemperatureCalibrations = value;
                }
            }
        }

        /// <summary>
        /// Assigned by connectToIv; it stays null until the first connection attempt finds an
        /// address.
        /// </summary>
        public SolrizoIv SolrizoIv { get; private set; }
        /// <summary>
        /// Flattens ChannelLayout into one ascending list, keeping duplicates; ChannelLayout has to
        /// be set first.
        /// </summary>
        public List<int> GetChannels()
        {
            List<int> ret = new List<int>();
            foreach (List<int> ch in ChannelLayout)
            {
                foreach (int c in ch)
                {
                    ret.Add(c);
                }
            }
            ret.Sort();
            return ret;
        }

        /// <summary>
        /// The cast throws for PLC configurations that are not AbMl1400Chamber, such as the virtual
        /// PLC.
        /// </summary>
        public AbMl1400Chamber GetAbPlc()
        {
            return (AbMl1400Chamber)_plc;
        }

        /// <summary>
        /// Returns false when no PLC configuration was built.
        /// </summary>
        public bool isRecipeRunning()
        {
            return _plc == null? false : _plc.isRecipeRunning();
        }

        public SystemsTabPage SystemsTabPage;
        public Custom.Bravavex.GenerateCsvReport BravavexReport;
        /// <summary>
        /// Replaced by RecipeLoop on its thread and read by the timers and the IV callbacks on
        /// theirs.
        /// </summary>
        private RecipeStateMachine currentRecipeStateMachine;

        /// <summary>
        /// Read by connectToIv when building the IV object and by TurnOnLightsHack for the
        /// all-lights setting.
        /// </summary>
        public ApplicationConfiguration ApplicationCofiguration;
    }

}
