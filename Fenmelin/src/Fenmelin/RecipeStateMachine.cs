using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Fenmelin.Database;
using Fenmelin.PLC;
using SolreNix;
using System.IO;
using System.Threading;
using Fenmelin.Custom.Bravavex;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using Fenmelin.UDP_Messaging.UDP_Commands;


namespace Fenmelin
{
    /// <summary>
    /// Follows one recipe on one chamber: maps task ids reported by the PLC to the recipe's ordered
    /// tasks, writes recipe and task execution rows, and routes IV responses to saving, analysis
    /// and display.
    /// </summary>
    class RecipeStateMachine
    {
        public delegate void VisualizeIvData(BaseDb dl, int oneBasedChannel, List<int?> ivTestExecutionId, int ivResultId, SystemCommand command);

        /// <summary>
        /// Per-task state, keyed by task id in _taskStates. TaskExecutionId stays 0 until the task
        /// is first entered while a recipe execution row exists.
        /// </summary>
        class TaskState
        {
            public int TaskId;
            public int Position;
            public int TaskExecutionId;
            public PlcTaskState PlcTaskState;
            public DateTime StartTime;
            public DateTime EndTime;
            public bool AreLightsOn;
            public Dictionary<int, double> ModuleAreas;
        }

        /// <summary>
        /// Returned by GetCurrentTaskExecutionId when there is no current state.
        /// </summary>
        private const int PlcNullTaskStateId = -1;
        public const int IdleRecipeId = 1;
        public const int DbIdleTaskId = 1;

        private BaseDb _dl;
        public bool IsIdleRecipeStateMachine = false;
        private int _recipeId;
        private int _recipeExecutionId;
        private readonly int _chamberId;
        private bool _isRecipeRunning;
        private Chamber _chamber;
        private int _ch6DebugBadReadCount = 0;

        Dictionary<int, TaskState> _taskStates;
        TaskState _currentState;
        /// <summary>
        /// Static, so it is shared by every instance and loaded once, by the first constructor that
        /// finds it null.
        /// </summary>
        static Dictionary<string, int> PlcTaskStateDbIdsCache;

        SolrizoIv _ivSystem;

        public VisualizeIvData VisualizeIvDataCallback;
        public VisualizeAnalysis AnalyzeIvDataCallback;

        public bool BravavexDataLoggingEnabled = false;
        public int AnalysisThreadTimeout = 120000;
        public int PrematureDataPointTimeout = 120;

        public Dictionary<int, Dictionary<string, string>> ModuleParameters = new Dictionary<int,Dictionary<string,string>>();

        /// <summary>
        /// The task id is normalised before BuildStates, so any PLC id of 1 or below yields the
        /// idle machine with its single idle state.
        /// </summary>
        public RecipeStateMachine(BaseDb dl, int taskId, int chamberId, SolrizoIv iv, Chamber chamber)
        {
            this._dl = dl;
            this._chamberId = chamberId;
            this._ivSystem = iv;
            this._chamber = chamber;
            taskId = TranslateTaskId(taskId);
            IsIdleRecipeStateMachine = taskId == DbIdleTaskId;
            BuildStates(taskId);

            if(PlcTaskStateDbIdsCache == null)
            {
                GrabPlcTaskStateDbIds();
            }
        }

        /// <summary>
        /// Sets the module parameter in ModuleParamters Dictionary
        /// </summary>
        /// <param name="oneBasedChannel"></param>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void SetModuleParameter(int oneBasedChannel, string parameter, string value)
        {
            // Creates the per-channel dictionary on first use; a repeated parameter name
            // overwrites the earlier value.
            if(!ModuleParameters.ContainsKey(oneBasedChannel))
            {
                ModuleParameters[oneBasedChannel] = new Dictionary<string, string>();
            }
            ModuleParameters[oneBasedChannel][parameter] = value;
        }

        public int GetCurrentTaskExecutionId()
        {
            if (_currentState == null)
            {
                return PlcNullTaskStateId;
            }
            else
            {
                return _currentState.TaskExecutionId;
            }
        }


   
        /// <summary>
        /// Maps status names to database ids. PlcTaskStateToDbTaskState looks these up by the
        /// enum's ToString, so every PlcTaskState used must have a row with exactly that name or
        /// the lookup throws KeyNotFoundException.
        /// </summary>
        private void GrabPlcTaskStateDbIds()
        {
            PlcTaskStateDbIdsCache = new Dictionary<string, int>();

            string sql = "select TASK_STATUS_ID, TASK_STATUS_NAME from SETUP_TASK_STATUS";
            DataStore ds = new DataStore(_dl, sql);

            int rowCount = ds.Retrieve();
            for (int row = 0; row < rowCount; row++)
            {
                PlcTaskStateDbIdsCache[ds.GetString("TASK_STATUS_NAME", row)] = ds.GetInt("TASK_STATUS_ID", row, -1);
            }
        }

        /// <summary>
        /// Folds zero, negative and 1 into DbIdleTaskId; for example 0 and -5 both become 1, while
        /// 7 stays 7.
        /// </summary>
        private static int TranslateTaskId(int taskIdFromPlc)
        {
            // Hack for backing in new phony naming system into database
            if (taskIdFromPlc <= DbIdleTaskId)
            {
                return DbIdleTaskId;
            }
            else
            {
                return taskIdFromPlc;
            }
        }

        /// <summary>
        /// For real tasks, the IV system's test executions are updated first, then the DUT_ID row.
        /// Exceptions are wrapped and not rethrown, so the caller never sees a failure.
        /// </summary>
        public void UpdateDutId(int ivChannel, int? dutLocation, string dutId)
        {
            try{
                if(_currentState.TaskId > DbIdleTaskId)
                {
                    if(_currentState != null && _currentState.TaskExecutionId > DbIdleTaskId)
                    {
                        _ivSystem.UpdateTestExecutionDutIds(_dl, _currentState.TaskExecutionId, ivChannel, dutId);
                    }
                    else
                    {
                        throw new FenmelinException("Error updating DutId's for task execution");
                    }
                }
                // Falls back to the IV channel as the chamber location when no location is given.
                UpdateTaskExecutionDutId(_currentState.TaskExecutionId, dutLocation ?? ivChannel, dutId);
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
        }

        private void UpdateTaskExecutionDutId(int taskExecutionId, int dutLocation, String dutId)
        {
            String sql = "update DUT_ID set DUT_ID = @0, DUT_ID_TIMESTAMP = @1 where TASK_EXECUTION_ID = @2 and CHAMBER_LOCATION_ID = @3";
            _dl.Execute(sql, dutId, DateTime.Now, taskExecutionId, dutLocation);
        }

        /// <summary>
        /// Returns false when the task id is not part of this recipe. Otherwise it returns true
        /// when nothing changed, or the result of taskTransition. The recipe execution row is
        /// created on the first call, before the membership check, so even a rejected update
        /// inserts it.
        /// </summary>
        public bool Update(int taskId, PlcTaskState plcTaskState, bool isRecipeRunning)
        {
            taskId = TranslateTaskId(taskId);
            bool oldIsRunning = _isRecipeRunning;
            _isRecipeRunning = isRecipeRunning;
            if (_recipeExecutionId == 0)
            {
                this.CreateRecipeExecutionRecord();
            }

            if (!_taskStates.ContainsKey(taskId))
            {
                return false;
            }

            // Any change to the task id, the PLC state or the running flag counts as a transition.
            if (taskId != _currentState.TaskId || plcTaskState != _currentState.PlcTaskState || isRecipeRunning != oldIsRunning)
            {
                return taskTransition(taskId, plcTaskState, isRecipeRunning);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The idle machine has one state, already RUNNING, so a first report of IDLE for task 1
        /// counts as a change.
        /// </summary>
        private void BuildNullState()
        {
            _taskStates = new Dictionary<int, TaskState>();
            _taskStates[DbIdleTaskId] = new TaskState
                {
                    TaskId = DbIdleTaskId,
                    PlcTaskState = PlcTaskState.RUNNING,
                };
            _currentState = _taskStates[DbIdleTaskId];
            _recipeId = IdleRecipeId;
        }

        private void BuildStates(int taskId)
        {
            // Note: the recipe state machine allows for the overall process to be extended
            // to more then just a switch of task id's
            //    but checking directly against the passed in taskID or the Idle taskid for speed
            if (IsIdleRecipeStateMachine)
            {
                BuildNullState();
                return;
            }

            // Loads every task in the recipe that owns taskId, in ORDER_ID order. ARE_LAMPS_ON
            // comes from a scalar subquery on that task's configuration.
            String sql = @"select a.RECIPE_ID,
                               a.TASK_ID,
                               a.ORDER_ID,
                               (select TASK_CONFIGURATION_VALUE from TASK_CONFIGURATION b, SETUP_PARAMETER c where a.TASK_ID = b.TASK_ID and b.PARAMETER_ID = c.PARAMETER_ID and c.PARAMETER_NAME = 'ARE_LAMPS_ON') as ARE_LAMPS_ON 
                          from 
                               TASK a
                         where 
                                a.RECIPE_ID = (select RECIPE_ID from TASK where TASK_ID = @0) order by ORDER_ID ";

            DataStore ds = new DataStore(_dl, sql);
            int rowCount = ds.Retrieve(taskId);

            _recipeId = IdleRecipeId;
            _taskStates = new Dictionary<int, TaskState>();
            for (int row = 0; row < rowCount; row++)
            {
                // Every row belongs to the same recipe, so the last row sets _recipeId. With no
                // rows it stays IdleRecipeId.
                _recipeId = ds.GetInt("RECIPE_ID", row, IdleRecipeId);
                int nextTaskId = ds.GetInt("TASK_ID", row, -1);
                int position = ds.GetInt("ORDER_ID", row, -1);
                // Only a case-insensitive "true" turns the lamps on; a missing value counts as
                // "false".
                bool areLampsOn = ("true" == ds.GetString("ARE_LAMPS_ON", row, "false").ToLower());
                _taskStates[nextTaskId] = new TaskState()
                {
                    TaskId = nextTaskId,
                    Position = position,
                    PlcTaskState = PlcTaskState.UNKNOWN,
                    AreLightsOn = areLampsOn
                };
            }
            foreach (int taskIdKey in _taskStates.Keys)
            {
                _taskStates[taskIdKey].ModuleAreas = GetModuleAreas(_dl, taskIdKey);
            }
            // If taskId is not among the loaded tasks, _currentState keeps its previous value,
            // which is null for a new instance.
            try
            {
                _currentState = _taskStates[taskId];
            }
            catch
            {
                // if not found, just leave it.
            }
        }


        /// <summary>
        /// Returns the Record's global toggle for the lamps
        /// </summary>
        /// <returns></returns>
        public bool AreLampsOn()
        {
            // Defaults to lamps on when there is no current state.
            return _currentState == null || _currentState.AreLightsOn;
        }

        private Dictionary<int, double> GetModuleAreas(BaseDb dl, int taskId)
        {
            Dictionary<int, double> dct = new Dictionary<int,double>();
            // Areas are per IV channel for the task's profile. A missing channel gets the default
            // 1, and later rows for the same channel overwrite earlier ones.
            String sql = "select a.IV_PROFILE_CHANNEL, a.IV_PROFILE_MODULE_AREA from IV_PROFILE a,\tTASK_PROFILE b where a.PROFILE_ID = b.PROFILE_ID and b.TASK_ID = @0";
            DataStore ds = new DataStore(dl, sql);
            int rowCount = ds.Retrieve(taskId);
            for (int row = 0; row < rowCount; row++)
            {
                int chan = ds.GetInt("IV_PROFILE_CHANNEL", row, 1);
                double area = ds.GetDouble("IV_PROFILE_MODULE_AREA", row, 1);
                dct[chan] = area;
            }
            return dct;
        }

        /// <summary>
        /// The FenmelinException is built for its side effects and then the original exception is
        /// rethrown. Update calls this on every call while the id is still 0.
        /// </summary>
        private void CreateRecipeExecutionRecord()
        {
            String sql = "insert into RECIPE_EXECUTION(RECIPE_ID, RECIPE_EXECUTION_TIMESTAMP, CHAMBER_ID) values(@0,@1,@2)";
            try
            {
                _recipeExecutionId = _dl.InsertRecord(sql, _recipeId, DateTime.Now, _chamberId);
            }
            catch (Exception e)
            {
                new FenmelinException(
                    string.Format(
                        "Couldn't add recipe execution: [chamber id: {0}] [recipe id: {1}]",
                        _chamberId,
                        _recipeId
                    )
                );

                throw e;
            }
        }

        private static int PlcTaskStateToDbTaskState(PlcTaskState plcTaskState)
        {
            return PlcTaskStateDbIdsCache[plcTaskState.ToString()];
        }

        /// <summary>
        /// The previous Bravavex report is written out and dropped before a new one starts, and
        /// only non-idle tasks get one. Each known DUT id is then copied into DUT_ID under the new
        /// task execution.
        /// </summary>
        private int CreateTaskExecutionRecord(int recipeExecutionId, int taskId, PlcTaskState plcTaskState)
        {
            Dictionary<int, string> dutIds = null;
            dutIds = _chamber.dutIds;
            if(BravavexDataLoggingEnabled)
            {
                if(_chamber.BravavexReport != null)
                {
                    _chamber.BravavexReport.WriteFile();
                    _chamber.BravavexReport = null;
                }

                if (taskId > DbIdleTaskId)
                {
                    _chamber.BravavexReport = new GenerateCsvReport(_dl);
                }
            }

            String sql = @"insert into TASK_EXECUTION(TASK_EXECUTION_TIMESTAMP, RECIPE_EXECUTION_ID, TASK_ID, TASK_STATUS_ID) values(@0,@1,@2,@3)";
            int taskExecutionId = _dl.InsertRecord(sql, DateTime.Now, recipeExecutionId, taskId, PlcTaskStateToDbTaskState(plcTaskState));
            if (dutIds != null)
            {
                foreach (int dutIdKey in dutIds.Keys)
                {
                    _dl.InsertRecord(
                        "insert into DUT_ID(TASK_EXECUTION_ID, CHAMBER_LOCATION_ID, DUT_ID, DUT_ID_TIMESTAMP) values(@0,@1,@2,@3)",
                        taskExecutionId, dutIdKey, dutIds[dutIdKey], DateTime.Now
                    );
                }
            }
            return taskExecutionId;
        }
        
        private void UpdateTaskStartTime()
        {
            DateTime start = _currentState.StartTime;
        }

        private void UpdateTaskEndTime()
        {
            DateTime end = _currentState.EndTime;
        }

        /// <summary>
        /// Returns false to reject a jump: a move to another task is accepted only when the new
        /// task's Position is exactly the current Position plus 1.
        /// </summary>
        private bool taskTransition(int newTaskId, PlcTaskState plcTaskState, bool isRecipeRunning)
        {
            // Set the idle recipe,idle task ID to 1
            if(newTaskId < 0)
            {
                newTaskId = DbIdleTaskId;
            }
            
            // If the NEW Task Id (from the PLC) is not a valid TASK FOR current recipe (Id does not exists in the dictionary of task id's keys)
            //      Update the task end  time
            //      return true when the primary isRecipe Running is false 
            //          Indicates the recipe has has been interrupted (if the command is stop, and the ongoing recipe (what we've been waiting for) has has been interrupted)
            //          Then continue on to process the next recipe command (return true)
            if (!_taskStates.ContainsKey(newTaskId))  
            {
                // A task id that is not in this recipe is only accepted, by returning true, once
                // the recipe has stopped running.
                if(_currentState.TaskExecutionId > 0)
                {
                    UpdateTaskEndTime();
                }
                return !isRecipeRunning;
            }

            // if the OLD Current state id exists and the NEW Task id <> OLD(current) task id
            if (_currentState != null && newTaskId != _currentState.TaskId)
            {
                // and the new task is not at the next position
                // return false
                if(_taskStates[newTaskId].Position != _currentState.Position + 1)
                {
                    return false;
                }
                // else
                // update the task end time
                UpdateTaskEndTime();
            }


            // set is complte flag if last state is Running and we have transtioned to Idle
            // this flag indicate in handle iv data to clear display
            if (_currentState.PlcTaskState == PlcTaskState.RUNNING && PlcTaskState.IDLE == plcTaskState)
            {
                _chamber.RecipeEnded();
            }

            // if new task state does not equal the old task state
            // update the database with the new state
            if (newTaskId == _currentState.TaskId && _currentState.PlcTaskState != plcTaskState)
            {
                UpdateTaskStatus(_currentState.TaskExecutionId, plcTaskState);
            }

            // finally update our current task to the new current stated id
            _currentState = _taskStates[newTaskId];

            // if the new task has no task execution id yet
            // create a new TASK EXECUTION Record to expect to see TaskStates for
            // and send back a message to visualize the new iv  data state
            if (_currentState != null && _currentState.TaskExecutionId == 0 && _recipeExecutionId > 0)
            {
                _currentState.TaskExecutionId = CreateTaskExecutionRecord(_recipeExecutionId, newTaskId, plcTaskState);
                // The null arguments and DO_NOTHING ask the callback only to refresh the display
                // for the new task execution.
                if (VisualizeIvDataCallback != null & isRecipeRunning && _currentState.TaskExecutionId > 1)
                {
                    VisualizeIvDataCallback(null, -1, null, 0, SystemCommand.DO_NOTHING);
                }
            }
            if (!IsInitState(plcTaskState))
            {
                UpdateTaskStartTime();
            }
            _currentState = _taskStates[newTaskId];
            // The new PLC state is stored last, so the earlier comparisons still see the old
            // state.
            _currentState.PlcTaskState = plcTaskState;
            return true;
        }

        private void UpdateTaskStatus(int taskExecutionId, PlcTaskState plcTaskState)
        {
            _dl.Execute("update TASK_EXECUTION set TASK_STATUS_ID = @0 where TASK_EXECUTION_ID = @1", PlcTaskStateToDbTaskState(plcTaskState), taskExecutionId);
        }

        private static bool IsInitState(PlcTaskState plcTaskState)
        {
            if (plcTaskState == PlcTaskState.IN_PROGRESS || PlcTaskState.DONE == plcTaskState)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves IV responses and starts their analysis. Channels above 6 are dropped, except the
        /// broadcast channel, which becomes 256 after the one-based shift. Task-mismatched data is
        /// dropped unless it is a heartbeat or debug message. All exceptions are wrapped, never
        /// rethrown.
        /// </summary>
        public void HandleIvData(CommandResponse response, string dutId, double moduleTemperature, double lightIntensity,
            bool invertCurrent,bool? isLightIv,RefCellData refCellData, double refCellTemperature)
        {
            try
            {
                if (response.ReponseData == null ||response.ReponseData.Count < 1)
                {
                    new FenmelinException("Received invalid Iv response data");
                    return;
                }
                bool saveData = false;
                CommandDatagram d = response.ReponseData[0];
                SystemCommand command = (SystemCommand)d.SysCmd;
                int oneBasedChannel = d.Channel + 1;
                if (oneBasedChannel > 6 && oneBasedChannel != 256)//all module broadcast channel number is 255
                {
                    return;
                }
                        
                //Allow DEBUG_MESSAGES to pass through.  Else make sure they're in sync.
                if (_currentState.TaskId != d.Task && command != SystemCommand.DEBUG_MESSAGE && command != SystemCommand.HEARTBEAT)
                {
                    return;
                }
                // Because the running task id is always translated to 1 or more, this is true
                // whenever the current task id comes from the PLC.
                saveData = (_currentState.TaskId >= DbIdleTaskId);

                try
                {   //associate task executions with print outs yet to run
                    if (_chamber.BravavexReport != null && saveData && _currentState.TaskExecutionId > 0)
                    {
                        _chamber.BravavexReport.AddTaskExecutionId(_currentState.TaskExecutionId);
                    }
                    //heart beat run here
                    if (command == SystemCommand.HEARTBEAT)
                    {
                        handleHeartbeat(oneBasedChannel, response);
                        return; //skip first logic of IvSaveFlag
                    }

                    if (command == SystemCommand.DEBUG_MESSAGE)
                    {
                        return; //skip first logic of IvSaveFlag
                    }

                    if (!saveData)
                    {
                        return; //skip following logic
                    }

                    //save iv data and veryfy the result run here
                    int ivResultId = _ivSystem.GetIvResult(_dl, _currentState.TaskExecutionId, oneBasedChannel,
                        command, dutId, moduleTemperature, lightIntensity, out int? testExecutionId,
                        refCellData, refCellTemperature);
                    List<MeasurementPoint> points = VoltageRampCommand.ParseResponse(response);
                    foreach (MeasurementPoint datapoint in points)
                    {
                        datapoint.Save(_dl, ivResultId, invertCurrent);
                    }

                    if (BravavexDataLoggingEnabled)
                    {
                        if (points.Count > 1)
                        {
                            IvCurveExporter.PrintIvCurve(_dl, _currentState.TaskExecutionId, oneBasedChannel, points,
                                dutId, moduleTemperature, lightIntensity, refCellTemperature);
                        }
                    }

                    //calculate iv curve parameters
                    double area = 1;
                    if (_currentState.ModuleAreas != null && _currentState.ModuleAreas.ContainsKey(oneBasedChannel))
                    {
                        area = _currentState.ModuleAreas[oneBasedChannel];
                    }
                    // With sub ids (USE_SUB_ID) the channel's id is its module's sub id, whose
                    // workflow the dark IV plug-in looks up where Populate SubIDs finds them.
                    if (_chamber.UseSubId)
                    {
                        SetModuleParameter(oneBasedChannel, "subID", dutId);
                        SetModuleParameter(oneBasedChannel, "serverConnection", _chamber.ApplicationCofiguration.DutIdPopulationConnectionString);
                    }
                    // The analysis runs on a background thread but is joined for up to
                    // AnalysisThreadTimeout ms. After a timeout the display refresh goes ahead
                    // while the analysis may still be running.
                    Thread analiyzeThread = new Thread(() =>
                    {
                        DataAnalyzer.PerformAnalysis(_dl, isLightIv ?? _currentState.AreLightsOn, points,ivResultId,
                            command, oneBasedChannel, lightIntensity, area,
                            ModuleParameters, AnalyzeIvDataCallback);
                    });
                    analiyzeThread.IsBackground = true;
                    analiyzeThread.Start();

                    analiyzeThread.Join(AnalysisThreadTimeout);

                    //need refresh regardless of MPP count
                    if (VisualizeIvDataCallback != null)
                    {
                        List<int?> ivTestExecutionId = new List<int?>();
                        // SAMPLE_TRACK results are saved and analysed but not sent to the display
                        // callback.
                        if (command != SystemCommand.SAMPLE_TRACK)
                        {
                            ivTestExecutionId.Add(testExecutionId);
                            VisualizeIvDataCallback(_dl, oneBasedChannel, ivTestExecutionId, ivResultId, command);
                        }
                    }
                }
                catch (Exception e)
                {
                    new FenmelinException(e);
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
        }

        //used to debug continuous PLC send
        private void logHeartbeatDebug(int channel, int mode, float i, float v, float tc, float rtd3, float rtd4,DateTime beatTime)
        {
            using (StreamWriter sw = new StreamWriter(@"C:\Fenmelin\Heartbeat.csv", true))
            {
                //Date Chamber  HeartBeat   
                sw.Write(DateTime.Now.ToString("MM/dd/yy, hh:mm:ss.ffffff")+",");
                sw.Write(_chamber.ToString()+",");
                sw.Write(beatTime.ToString("hh:mm:ss.ffffff") + ",");
                sw.Write(channel.ToString() + ",");//channel
                sw.Write(mode.ToString() + ",");//mode
                sw.Write(i.ToString() + ",");
                sw.Write(v.ToString() + ",");
                sw.Write(tc.ToString() + ",");
                sw.Write(rtd3.ToString() + ",");
                sw.WriteLine(rtd4.ToString());
            }
        }
        //used to debug continuous PLC send
        private void logDebugMessage(string msg)
        {
            using (StreamWriter sw = new StreamWriter(@"C:\Fenmelin\Debug.csv", true))
            {
                //Date Chamber  HeartBeat   
                sw.Write(DateTime.Now.ToString("MM/dd/yy, hh:mm:ss.ffffff") + ",");
                sw.WriteLine(msg);
            }
        }

        //used to debug continuous PLC send
        private void debugChannel6(CommandResponse response,bool isGood)
        {
            byte[] data = response.ReponseData[0].GetData();
            using (StreamWriter sw = new StreamWriter((@"C:\Fenmelin\sixChannelDebug.txt"), true))
            {
                sw.Write(DateTime.Now.ToString());
                sw.Write(isGood ? "  GOOD:  " : "   BAD:  ");
                sw.Write(ByteArrayToString(data)+ "  :  ");
            }

            this.GetFloat(data, 7, true);

        }
        /// <summary>
        /// Reverses 4 bytes from startByte before BitConverter, turning big-endian wire order into
        /// the little-endian order of the host. For example, bytes 3F 80 00 00 become 00 00 80 3F,
        /// which reads as 1.0f.
        /// </summary>
        private float GetFloat(byte[] data,int startByte, bool writeConvBuffer)
        {
            byte[] buf = new byte[sizeof(float)];
            //4 bytes are moved
            for (int ii = 0; ii < 4; ii++)
            {
                //Iterating thru the convBuf, from 4th to 1st byte in reverse index order
                ////        .pc is little-endian: it stores least significant byte at the smallest address
                ////        e.g. index 0 is least significant byte and 3 is the most significant byte
                buf[ii] = data[startByte + 3- ii];
            }
            if (writeConvBuffer)
            {
                using (StreamWriter sw = new StreamWriter((@"C:\Fenmelin\sixChannelDebug.txt"), true))
                {
                    sw.Write(ByteArrayToString(buf) + "  :  ");
                    sw.WriteLine(BitConverter.ToSingle(buf, 0));
                }
            }
            return BitConverter.ToSingle(buf, 0);
        }

        public static string ByteArrayToString(byte[] ba)
        {
            return BitConverter.ToString(ba).Replace("-", " ");
        }

        /// <summary>
        /// Builds the per-module status text from a heartbeat, for example "V=1.2, I=0.0030\nNext
        /// ... in 1 Second". IV101 heartbeats leave out the V/I line.
        /// </summary>
        private void handleHeartbeat(int oneBasedChannel, CommandResponse response)
        {

            Heartbeat beat = Heartbeat.ParseHeartBeat(response);
            
            string userStatus = "";
            //parse info 
            if (beat.HasNextUpdate())
            {
                userStatus = string.Format(
                    @"Next {0} in {1} Second{2}",
                    beat.DisplayUserUpdateType(),
                    beat.TimeUntilNextUpdateSeconds,
                    beat.TimeUntilNextUpdateSeconds == 1 ? "" : "s"
                );
            }
            if (_chamber.DebugHeartbeat && _currentState.TaskId >= DbIdleTaskId) //Chamber and disabled on global level  and Chamber level
            {
                logHeartbeatDebug(
                    oneBasedChannel, ((int)beat.CurrentMode), beat.SenseCurrent, beat.SenseVoltage,
                    beat.TcReading, beat.Rtd3Reading, beat.Rtd4Reading, beat.Received);
            }
            string iv101Info = beat is Iv101HeartBeat ? "" :
                string.Format("V={0:0.0}, I={1:0.0000}\n", beat.SenseVoltage, Math.Abs(beat.SenseCurrent));
            string messageMode = string.Format("{0}{1}", iv101Info, userStatus);
            // Every "NaN" in the text is shown as 0.
            messageMode = messageMode.Replace("NaN", "0");//HACK:: modules don't know their addresss at startup and show little nan which shows up in temperature reading
            _chamber.SystemsTabPage.DisplayMessage(oneBasedChannel, messageMode);
            _chamber.SetModuleTemperature(oneBasedChannel, beat);
            _chamber.SetRefCellData(beat.RefCellData);
        }
    }
}
