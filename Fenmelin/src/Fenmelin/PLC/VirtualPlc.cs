/*
 * Runs recipes in software in place of a PLC. executeRecipe blocks its calling thread while
 * executeTask steps each task through a startup delay, an optional temperature-conditional start
 * and its run time, resending IV tracking commands to the chamber's SolrizoIv system every 20
 * seconds. pauseRecipe, resumeRecipe and cancelRecipe act from other threads through shared flags,
 * the task state and the pauseTimes list, which the wait loops poll. Run time excludes pauses, and
 * temperatures come from six thermocouple entries, TC1 to TC6, that SetModuleTemperature sets and
 * getAverageTemperature averages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SolreNix;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using System.Data.SqlClient;
using SolreNix.SystemB.Communication;
using Fenmelin.Analysis;

namespace Fenmelin.PLC
{
    public class VirtualPlc : PlcConfiguration
    {

        /// <summary>
        /// Reported only while recipeRunning is true; getTaskState shows IDLE otherwise.
        /// </summary>
        private PlcTaskState taskState = PlcTaskState.IDLE;
        /// <summary>
        /// -1 means no task; executeTask sets it to the running task's id cast to Int16, and
        /// executeRecipe resets it.
        /// </summary>
        private short currentTaskId = -1;
        /// <summary>
        /// These flags are written from the control thread and polled by executeTask's wait loops,
        /// which sleep at most 100 ms between checks.
        /// </summary>
        private bool recipeRunning = false;
        private bool isRecipePaused = false;
        private bool isRecipeCanceled = false;
        private Chamber _chamber;

        private const int UdpLocalPort = 15450;
        private const int UdpRemotePort = 15457;

        /// <summary>
        /// IV profiles of the current task keyed by one-based channel; null until the first task
        /// loads, which stopIvSystem treats as a request to stop all six channels.
        /// </summary>
        private Dictionary<int, IVProfile> _ivProfiles;

        public bool IsRecipePaused
        {
            get { return this.isRecipePaused; }
        }

        /// <summary>
        /// One-based channel numbers; SendIvCommands exits tracking on them and
        /// getAverageTemperature leaves out their TCn entries.
        /// </summary>
        public HashSet<int> DisabledChannels = new HashSet<int>();

        public bool UseOutputChannelThermocouples = true;

        public bool UseRefCellThermocouple;

        public bool UseRefCellRtd;

        public bool UseThreeWireRefCellRtd;

        /// <summary>
        /// Keyed by one-based channel; ReadModuleTemperature maps raw readings through the matching
        /// entry.
        /// </summary>
        public Dictionary<Int32, CustomerTemperatureCalibration> CustomerIvChannelTemperatureCalibrations;

        /// <summary>
        /// Set while executeTask runs and null afterwards, so IvChannelEnabledChanged resends
        /// commands only during a task.
        /// </summary>
        private Task _currentTask;

        /// <summary>
        /// Set when RUNNING begins, after the startup and conditional waits, so those waits do not
        /// count toward run time.
        /// </summary>
        private DateTime _taskStartedTime;

        /// <summary>
        /// Finished pauses of the current task; locked on every access because resumeRecipe adds to
        /// it while executeTask reads it.
        /// </summary>
        private List<PauseTime> pauseTimes = new List<PauseTime>();

        /// <summary>
        /// The pause in progress; a struct, so resumeRecipe adds a copy to pauseTimes and the next
        /// pauseRecipe starts a fresh one.
        /// </summary>
        private PauseTime currentPauseTime;

        public VirtualPlc(Chamber chamber, String ipAddress) : base(chamber)
        {
            this._chamber = chamber;
            this.ivSystemIpAddress = ipAddress;
            // Six thermocouples start at 25 so averages and the conditional start have values
            // before any SetModuleTemperature call.
            for (int tc = 1; tc <= 6; tc++)
            {
                string key = "TC" + tc;
                _TCs[key] = new Thermocouple(key, Thermocouple.TEMPERATURE_TYPE.SYSTEM);
                _TCs[key].Temperature = 25.0d;
            }
        }

        public override PlcTaskState getTaskState()
        {
            // IDLE while no recipe runs, as an Allen-Bradley chamber reports it: the idle state
            // machine's RUNNING to IDLE change ends the recipe (RecipeEnded) and goes on to its next loop.
            return recipeRunning ? taskState : PlcTaskState.IDLE;
        }

        public override bool isRecipeRunning()
        {
            return recipeRunning;
        }

        public override short getCurrentTaskId()
        {
            return currentTaskId;
        }

        public override void executeRecipe(Recipe recipe)
        {

            // The IV system must answer a ping first; otherwise the user is alerted and no task
            // runs, leaving the run flags as they were.
            UdpComm.NetworkSettingsCompatibleResult result =
                this.chamber.SolrizoIv.TestIvConnection();
            if (result.State != UdpComm.NetworkSettingsCompatibleResult.NetworkSettingsState.PingSuccessful)
            {
                this.chamber.SystemsTabPage.AlertIvCommsProblem(result);
                return;
            }

            // Puts the IV system in automatic mode before any task sends tracking commands.
            this.chamber.SolrizoIv.ExecuteCommand(new EnterModeCommand(IvSystemMode.Automatic));

            initializeRecipe();
            List<Task> tasks = recipe.GetTasks();
            // Once a cancel clears recipeRunning, the remaining tasks still load their IV profiles
            // but skip the rest of executeTask; cancelling task 2 of 4 leaves tasks 3 and 4 only
            // loading profiles.
            foreach (Task task in tasks)
            {
                executeTask(task);
            }
            // Resets the run flags after the last task, whether the tasks ended or were cancelled,
            // and leaves no task and the IDLE state for the start of the next run.
            this.recipeRunning = false;
            isRecipeCanceled = false;
            isRecipePaused = false;
            taskState = PlcTaskState.IDLE;
            currentTaskId = -1;
        }

        private void initializeRecipe()
        {
            isRecipeCanceled = false;
            isRecipePaused = false;
            recipeRunning = true;
        }

        private void LoadIvProfiles(Task task)
        {
            // A new dictionary for each task, so profiles from the previous task never carry over.
            this._ivProfiles = new Dictionary<Int32, IVProfile>();
            SqlDataReader dr = _chamber.Dl.GetDataReader(@"select a.PROFILE_ID from TASK_PROFILE a, PROFILE b, SETUP_PROFILE_TYPE c
                                            where a.PROFILE_ID = b.PROFILE_ID and b.PROFILE_TYPE_ID = c.PROFILE_TYPE_ID
                                                  and c.PROFILE_TYPE_NAME = 'IV Profile'
                                                  and a.TASK_ID = @0",
                                          task.TaskId);
            // Ids are collected and the reader closed before any IVProfile is built from the same
            // _chamber.Dl.
            List<Int32> profileIds = new List<Int32>();
            while (dr.Read())
            {
                profileIds.Add(dr.GetInt32(0));
            }
            dr.Close();
            foreach (Int32 profileId in profileIds)
            {
                IVProfile ivProfile = new IVProfile(_chamber.Dl, profileId, "");
                // If two profiles share a channel, the later one replaces the earlier.
                this._ivProfiles[ivProfile.Channel] = ivProfile;
            }
        }

        public override TimeSpan? GetTaskRunTime()
        {
            // Null between tasks, during the startup and conditional waits, and after ENDED or
            // ABORTED.
            if (recipeRunning && (taskState == PlcTaskState.RUNNING || taskState == PlcTaskState.PAUSED))
            {
                return this.calculateElapsedRunningTime(this._taskStartedTime, this.pauseTimes);
            }
            else
            {
                return null;
            }
        }

        public void executeTask(Task task)
        {
            this._currentTask = task;

            this.LoadIvProfiles(task);
            if (recipeRunning)
            {
                this.currentTaskId = (Int16)task.TaskId;
                this.taskState = PlcTaskState.STARTING;

                // Startup delay, polled every 100 ms; a cancel ends it early.
                DateTime startTime = DateTime.Now.Add(task.TaskStartupTime);
                while (DateTime.Now < startTime && !isRecipeCanceled)
                {
                    Thread.Sleep(100);
                }

                // Conditional start waits until the average temperature lies within StartThreshold
                // plus or minus the tolerance, for example 50 plus or minus 2 gives 48 to 52. This
                // wait ends early on cancel.
                if (task.TaskStartMode == Mode.CONDITIONAL)
                {
                    bool thresholdReached = false;
                    double? lowThreshold = task.StartThreshold - task.StartThresholdTolerance;
                    double? highThreshold = task.StartThreshold + task.StartThresholdTolerance;
                    while (!thresholdReached && !isRecipeCanceled)
                    {
                        Thread.Sleep(100);
                        double averageTemperature = this.getAverageTemperature();
                        thresholdReached = averageTemperature >= lowThreshold && averageTemperature <= highThreshold;
                    }
                }

                TimeSpan runTime = task.TaskRunTime;
                // Pauses are measured against pauseTimes, which resumeRecipe fills on the UI thread
                // and which starts empty for each task, so a finished pause does not count against
                // run time.
                lock (this.pauseTimes) this.pauseTimes.Clear();
                // Same list object as pauseTimes, so calculateElapsedRunningTime locks the list
                // that resumeRecipe locks.
                List<PauseTime> pauses = this.pauseTimes;
                bool ended = false;
                this._taskStartedTime = DateTime.Now;
                // A zero time makes the first pass send IV commands at once; after that they go
                // out about every 20 s, pauses included, for example at 0, 20 and 40 s in a 60 s
                // task.
                DateTime lastUpdateTime = new DateTime(0);
                TimeSpan updateInterval = new TimeSpan(0, 0, 20);
                this.taskState = PlcTaskState.RUNNING;
                while (!ended && !isRecipeCanceled)
                {
                    Thread.Sleep(10);

                    // Checked every 10 ms; while paused the elapsed time stops growing, so a pause
                    // lengthens the loop by its own length.
                    ended = runTime <= this.calculateElapsedRunningTime(this._taskStartedTime, pauses);

                    //resend iv commands every update interval (20 s)
                    if (DateTime.Now > lastUpdateTime.Add(updateInterval))
                    {
                        lastUpdateTime = DateTime.Now;
                        this.SendIvCommands(task);
                    }

                }
                // Clears the task before stopping the IV channels, so SendIvCommands has no task
                // to send for afterwards.
                this._currentTask = null;

                this.stopIvSystem();

                if (ended)
                {
                    // ENDED is held 5 seconds, as ABORTED is below, before the next task sets
                    // STARTING; a cancel during this wait turns it into ABORTED.
                    this.taskState = PlcTaskState.ENDED;
                    Thread.Sleep(5000);
                }

                if (isRecipeCanceled)
                {
                    this.taskState = PlcTaskState.ABORTED;
                    // Keeps ABORTED visible for 5 seconds while the recipe still runs, as ENDED
                    // above, so the recipe state machine marks the task's row ABORTED.
                    Thread.Sleep(5000);
                    this.recipeRunning = false;
                }
            }
        }

        public override void IvChannelEnabledChanged(Int32 oneBasedChannel, bool enabled)
        {
            // Disabling sends exit tracking to the zero-based channel at once; failures are passed
            // to FenmelinException and not rethrown.
            if (!enabled)
            {
                TrackingCommandParameterSet parameterSet = new TrackingCommandParameterSet();
                parameterSet.Channel = oneBasedChannel - 1;
                try
                {
                    this.chamber.SolrizoIv.ExecuteCommand(new ExitTrackingModeCommand(oneBasedChannel - 1));
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex);
                }
            }
            else if(this.recipeRunning)
            {
                // Re-enabling during a run resends the whole task's commands; SendIvCommands
                // returns at once if no task is active.
                this.SendIvCommands(this._currentTask);
            }
        }

        private void SendIvCommands(Task task)
        {
            if (task == null)
            {
                return;
            }

            foreach (IVProfile ivProfile in this._ivProfiles.Values)
            {

                // Splits the update period into SamplesPerUpdate+1 parts, for example 60 s with 2
                // samples gives 20 s; with 0 samples the value is replaced by 0 below.
                double sampleInterval = (double)ivProfile.TimeBetween.TotalSeconds / (ivProfile.SamplesPerUpdate + 1.0);

                TrackingCommandParameterSet parameterSet = new TrackingCommandParameterSet();
                parameterSet.Channel = ivProfile.Channel - 1;
                // UInt16 casts drop fractions, so 2.9 s becomes 2.
                parameterSet.UpdateInterval = (UInt16)ivProfile.TimeBetween.TotalSeconds;
                parameterSet.SampleInterval = (UInt16)(ivProfile.SamplesPerUpdate == 0 ? 0.0 : sampleInterval);
                parameterSet.IvInterval = (UInt16)ivProfile.IvSweepInterval.TotalSeconds;
                parameterSet.IntegOpts = (byte)ivProfile.AveragingTime;
                parameterSet.IvStart = (float)ivProfile.StartVoltage;
                parameterSet.IvStop = (float)ivProfile.EndVoltage;
                // Voltage step per sweep point, for example 0 to 1 V over 100 points gives 0.01 V.
                parameterSet.IvStep = (float)(ivProfile.EndVoltage - ivProfile.StartVoltage) / ivProfile.NumberOfPoints;
                parameterSet.IvCompSink = (float)ivProfile.CurrentLimitSinking;
                parameterSet.IvCompSource = (float)ivProfile.CurrentLimitSourcing;
                parameterSet.GuessValue = (float)ivProfile.TrackingModeValue;

                // Voltage-ramp profiles sweep at the TimeBetween period and send no tracking
                // updates.
                if (ivProfile.IvMode == "VOLTAGERAMP")
                {
                    parameterSet.IvInterval = (UInt16)ivProfile.TimeBetween.TotalSeconds;
                    parameterSet.UpdateInterval = 0;
                }

                // Disabled channels get zeroed intervals and exit tracking, then skip the mode
                // switch.
                if (DisabledChannels.Contains(ivProfile.Channel))
                {
                    parameterSet.IvInterval = 0;
                    parameterSet.UpdateInterval = 0;
                    parameterSet.SampleInterval = 0;

                    this.chamber.SolrizoIv.ExecuteCommand(new ExitTrackingModeCommand(parameterSet));
                    continue;
                }

                switch (ivProfile.GetTestSetup().Test)
                {
                    case TestSetup.TestMode.MPPT:
                        // Starting guesses are fractions of the larger sweep limit: with IvStart 0
                        // and IvStop 0.7, MPPT gets 0.42 and VOCTRACK 0.595.
                        parameterSet.GuessValue = 0.6f * Math.Max(parameterSet.IvStart, parameterSet.IvStop);
                        this.chamber.SolrizoIv.ExecuteCommand(new MaxPowerTrackingModeCommand(parameterSet) { TaskId = (UInt16)task.TaskId});
                        break;
                    case TestSetup.TestMode.VOCTRACK:
                        parameterSet.GuessValue = 0.85f * Math.Max(parameterSet.IvStart, parameterSet.IvStop);
                        this.chamber.SolrizoIv.ExecuteCommand(new VocTrackingModeCommand(parameterSet) { TaskId = (UInt16)task.TaskId});
                        break;
                    case TestSetup.TestMode.ISCTRACK:
                        parameterSet.GuessValue =  0.0f;
                        this.chamber.SolrizoIv.ExecuteCommand(new IscTrackingModeCommand(parameterSet) { TaskId = (UInt16)task.TaskId});
                        break;
                    case TestSetup.TestMode.FIXEDVOLTAGE:
                        this.chamber.SolrizoIv.ExecuteCommand(new VoltageTrackingModeCommand(parameterSet) { TaskId = (UInt16)task.TaskId});
                        break;
                    case TestSetup.TestMode.FIXEDCURRENT:
                        // Fixed current is always sent as zero or negative, so 0.5 becomes -0.5.
                        if (parameterSet.GuessValue > 0f)
                        {
                            parameterSet.GuessValue *= -1.0f;
                        }
                        this.chamber.SolrizoIv.ExecuteCommand(new CurrentTrackingModeCommand(parameterSet) { TaskId = (UInt16)task.TaskId});
                        break;
                    case TestSetup.TestMode.VOLTAGERAMP:
                        this.chamber.SolrizoIv.ExecuteCommand(new ExitTrackingModeCommand(parameterSet) { TaskId = (UInt16)task.TaskId});
                        break;
                    default:
                        break;
                }
            }

            // Start is sent once after all channels whenever the task has profiles, even if every
            // one was disabled.
            if (this._ivProfiles.Count > 0)
            {
                this.chamber.SolrizoIv.ExecuteCommand(new StartTrackingCommand() { TaskId = (UInt16)task.TaskId});
            }
        }

        private void stopIvSystem()
        {
            // Before any task has loaded profiles, exit tracking goes to zero-based channels 0 to
            // 5; afterwards it goes only to the current profiles' channels, and to none when the
            // task had no profiles.
            if (this._ivProfiles == null)
            {
                for (int i = 0; i < 6; i++)
                {
                    this._chamber.SolrizoIv.ExecuteCommand(new ExitTrackingModeCommand(i));
                }
            }
            else
            {
                foreach (Int32 channel in this._ivProfiles.Keys)
                {
                    this._chamber.SolrizoIv.ExecuteCommand(new ExitTrackingModeCommand(channel-1));
                }
            }
        }

        public override void SetModuleTemperature(int oneBasedChannel, double temperature)
        {
            // Keys exist for channels 1 to 6, as the constructor made them.
            this._TCs["TC" + oneBasedChannel].Temperature = temperature;
        }

        public override double GetModuleTemperature(int oneBasedChannel)
        {
            string key = "TC" + oneBasedChannel;
            if (_TCs.ContainsKey(key))
            {
                if (!Double.NaN.Equals(_TCs[key].Temperature))
                {
                    return _TCs[key].Temperature;
                }
            }
            // -1 stands for an unknown channel or a NaN reading.
            return -1.0d;
        }

        public override double getAverageTemperature()
        {
            try
            {
                double sum = 0.0d;
                int tcs = 0;
                foreach (KeyValuePair<string, Thermocouple> tcPair in _TCs)
                {
                    Thermocouple tc = tcPair.Value;

                    int channel = -1;
                    try
                    {
                        // Takes the number after the 'C', so "TC3" splits into "T" and "3", giving
                        // channel 3; on a parse failure the channel stays -1 and the entry is
                        // still averaged unless -1 is disabled.
                        channel = int.Parse(tcPair.Key.Split(new char[] { 'C' })[1]);
                    }
                    catch (Exception e)
                    {
                        new FenmelinException(e);
                    }
                    if (!this.DisabledChannels.Contains(channel))
                    {
                        double temperature = tc.Temperature;
                        // Only readings strictly between 0 and 400 count; readings of 25, 30 and
                        // 500 average to 27.5.
                        if (temperature > 0.0d && temperature < 400.0d)
                        {
                            sum += temperature;
                            tcs++;
                        }
                    }
                }
                // 0 when no reading qualifies, and also when anything throws.
                return (tcs > 0 ? sum / tcs : 0.0d);
            }
            catch
            {
            }
            return 0.0d;
        }

        private MeasurementPoint ReadRefCell()
        {
            MeasurementPoint result = null;

            CommandResponse response = this._chamber.SolrizoIv.ExecuteCommand(new ReadRefCellCommand());

            if (response.Status == CommandResponseStatus.Normal)
            {
                return ReadRefCellCommand.ParseResponse(response);
            }

            return result;
        }

        private double ReadRefCellTemp()
        {
            // Returns the RTD reading when UseRefCellRtd is set and the reply is Normal; every
            // other path returns -1.
            int channel = -1;

            CommandResponse response = null;

            if (this.UseRefCellRtd)
            {
                response = this._chamber.SolrizoIv.ExecuteCommand(new ReadRefCellRtdCommand());

                if (response.Status == CommandResponseStatus.Normal)
                {
                    return ReadRefCellRtdCommand.ParseResponse(response, this.UseThreeWireRefCellRtd);
                }

            }

            if (this.UseRefCellThermocouple)
            {
                response = this._chamber.SolrizoIv.ExecuteCommand(new ReadTemperatureCommand(255));
            }

            return channel;
        }

        private double ReadModuleTemperature(int oneBasedChannel)
        {
            // Stays -1 unless the reply is Normal; a calibration for the channel then maps the
            // value, and a null calibrated result also gives -1.
            double result = -1.0;

            CommandResponse response = this._chamber.SolrizoIv.ExecuteCommand(new ReadTemperatureCommand(oneBasedChannel));

            if (response.Status == CommandResponseStatus.Normal)
            {
                result = ReadTemperatureCommand.ParseResponse(response, false);
            }

            if (this.CustomerIvChannelTemperatureCalibrations != null
                && this.CustomerIvChannelTemperatureCalibrations.ContainsKey(oneBasedChannel))
            {
                CustomerTemperatureCalibration calibration = this.CustomerIvChannelTemperatureCalibrations[oneBasedChannel];
                if (calibration != null)
                {
                    result = calibration.GetTemperature(0, 0, result) ?? -1.0;
                }
            }

            return result;
        }

        private TimeSpan calculateElapsedRunningTime(DateTime start, List<PauseTime> pauses)
        {
            DateTime now = DateTime.Now;
            // Wall time since start, minus the open pause if PAUSED, minus each finished pause;
            // 100 s since start with a 15 s finished pause and 5 s of open pause gives 80 s.
            TimeSpan result = now - start;
            if (this.taskState == PlcTaskState.PAUSED)
            {
                result -= now - this.currentPauseTime.pauseStarted;
            }

            // Locks the same list that resumeRecipe adds to, so a pause is never added in the
            // middle of the sum.
            lock (pauses)
            foreach (PauseTime pause in pauses)
            {
                TimeSpan pauseTime = pause.pauseEnded - pause.pauseStarted;
                result -= pauseTime;
            }
            return result;
        }

        private struct PauseTime
        {
            public DateTime pauseStarted;
            public DateTime pauseEnded;
        }

        public override void pauseRecipe()
        {
            // Acts as a toggle: a second call while paused resumes.
            if (!this.IsRecipePaused)
            {
                // Opens a new pause at the current time; it counts through
                // calculateElapsedRunningTime while PAUSED and through pauseTimes once
                // resumeRecipe closes it.
                this.currentPauseTime = new PauseTime();
                this.currentPauseTime.pauseStarted = DateTime.Now;
                this.isRecipePaused = true;
                this.taskState = PlcTaskState.PAUSED;
            }
            else
            {
                this.resumeRecipe();
            }
        }

        public override void resumeRecipe()
        {
            // Outside a running recipe this does nothing, so the paused flag and the PAUSED state
            // stay as they are.
            if (this.recipeRunning)
            {
                this.currentPauseTime.pauseEnded = DateTime.Now;
                // Adds a copy of the closed pause under the list lock, then returns to RUNNING.
                lock (this.pauseTimes) this.pauseTimes.Add(currentPauseTime);
                this.isRecipePaused = false;
                this.taskState = PlcTaskState.RUNNING;
            }
        }

        public override void cancelRecipe()
        {
            // Every wait loop in executeTask polls this flag; the IV channels are stopped here at
            // once rather than only when the loop exits.
            this.isRecipeCanceled = true;
            this.stopIvSystem();
        }

    }
}
