/*
 * Lets an operator pick a recipe slot and tell the chamber to load it, and, through the static
 * helpers, pushes one recipe from the database to the PLC and checks it. The form fills its combo
 * box from the chamber's recipe names, and Download_Click hands the chosen 1-based position to the
 * chamber. downloadRecipe runs three queries, one for each task's lighting profile, one for its
 * temperature and timing rows, and one for its cooldown flags. It packs them into parallel arrays
 * whose slot 0 holds the task count, and writes them with per-channel IV blocks from
 * buildTaskIvData. verifyRecipe then reads the arrays back and compares them before the load is
 * marked complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin
{
    public partial class RecipeDownloadForm : Form
    {

        /// <summary>
        /// Combo box item that keeps a recipe's 1-based position in the chamber's name list beside
        /// its display name.
        /// </summary>
        struct PlcRecipeEntry
        {
            public string name;
            public int index;
            /// <summary>
            /// The combo box shows an item's ToString, so the list displays only the name.
            /// </summary>
            override
            public String ToString()
            {
                return name;
            }
        }

        /// <summary>
        /// Chamber passed in by the caller; it supplies the recipe names and receives the chosen
        /// index.
        /// </summary>
        private Chamber chamber;
        public RecipeDownloadForm(Chamber chamber)
        {
            InitializeComponent();
            this.chamber = chamber;
            // Runs after InitializeComponent because it fills comboBoxRecipes, which that call
            // creates.
            initializeRecipeList();
        }


        /// <summary>
        /// Adds one entry per non-empty name, keeping the name's 1-based position in the full list.
        /// </summary>
        private void initializeRecipeList()
        {
            int index = 1;
            foreach (String name in chamber.GetSystemRecipeNames())
            {
                if (name != null && name.Length > 0)
                {
                    PlcRecipeEntry entry = new PlcRecipeEntry()
                    {
                        name = name,
                        index = index
                    };
                    comboBoxRecipes.Items.Add(entry);
                }

                // Counts skipped null or empty names too, so positions stay aligned with the
                // source list: names "A", "", "B" give A index 1 and B index 3.
                index++;
            }
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Download_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // SelectedIndex is -1 when nothing is chosen; the form then stays open and only the
            // cursor is restored.
            int i = comboBoxRecipes.SelectedIndex;
            if (i > -1)
            {
                PlcRecipeEntry entry = (PlcRecipeEntry)(comboBoxRecipes.Items[i]);
                // The stored position is set first so the following load request acts on the
                // chosen recipe.
                chamber.SetCurrentRecipeIndex(entry.index);
                chamber.WriteHmiLoadRecipeFromPc();
                Cursor = Cursors.Default;
                this.Close();
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds and writes a full recipe for recipeName, with progress shown in window, and then
        /// verifies it. A task missing from the first query only updates the progress text and
        /// returns before any PLC write. Errors raised inside the try block end with a message box
        /// instead of propagating.
        /// </summary>
        public static void downloadRecipe(Fenmelin.Database.BaseDb ds, Fenmelin.PLC.AbMl1400Chamber plc, ProgressWindow window, string recipeName, Chamber chamber)
        {
            // Stays -1 unless some task has its cooldown flag set.
            int lowerCooldownIndex = -1;
            bool cooldown = false;
            IProgressCallback callback = window;
            // Sets the progress range to 0 through 20; the calls below advance it one step at a
            // time.
            callback.Begin(0, 20);
            callback.Increment(1);
            callback.SetText("Loading recipe: " + recipeName);
            ds.GetConnection();
            // The not-exists clause keeps only the recipe row with no higher RECIPE_VERSION under
            // the same name, so each query reads the latest version.
            String sqlTasks = " select \r\n\t\t                        b.TASK_ID,\r\n\t\t                        e.PROFILE_NAME\r\n                        from\r\n\t\t                        RECIPE a,\r\n\t\t                        TASK b,\r\n\t\t                        TASK_PROFILE d,\r\n\t\t                        PROFILE e\r\n                        where \r\n                                a.RECIPE_NAME = @0\r\n                                and b.RECIPE_ID = a.RECIPE_ID\r\n                                and d.TASK_ID = b.TASK_ID\r\n                                and d.PROFILE_ID = e.PROFILE_ID\r\n                                and e.PROFILE_TYPE_ID = (select PROFILE_TYPE_ID from SETUP_PROFILE_TYPE where PROFILE_TYPE_NAME = 'Lighting Profile')\r\n                                and not exists(select 1 from RECIPE g where g.RECIPE_NAME = a.RECIPE_NAME and g.RECIPE_VERSION > a.RECIPE_VERSION)";

            Fenmelin.Database.DataStore dataStoreTask = new Fenmelin.Database.DataStore(ds, sqlTasks);
            // The recipe name fills the @0 parameter; count is the number of rows returned.
            int count = dataStoreTask.Retrieve(recipeName);
            callback.Increment(1);
            callback.SetText("Reading recipe from database");
            Dictionary<int, Fenmelin.PLC.RecipeTask> recipeTasks = new Dictionary<int, Fenmelin.PLC.RecipeTask>();
            for (int i = 0; i < count; i++)
            {
                int taskId = dataStoreTask.GetInt("TASK_ID", i, -1);
                String lightingProfile = dataStoreTask.GetString("PROFILE_NAME", i);
                Fenmelin.PLC.RecipeTask newtask = new Fenmelin.PLC.RecipeTask();
                newtask.taskId = (short)taskId;
                newtask.lightprofile = lightingProfile;
                // Dictionary.Add throws if the same TASK_ID comes back twice, for example when a
                // task has two lighting profiles.
                recipeTasks.Add(taskId, newtask);
            }
            callback.Increment(1);
            callback.SetText("Loading tasks from database");
            // Can return two rows per task, one for RUN_TIME and one for UV_ACCUMULATION, each
            // carrying the same temperature profile columns.
            sqlTasks = "select \r\n\t                    b.TASK_ID,\r\n\t                    f.TASK_CONFIGURATION_VALUE, \r\n\t                    b.TASK_DESCRIPTION,\r\n\t                    d.SETPOINT,\r\n\t                    d.PROFILE_STARTPOINT,\r\n\t                    d.PROFILE_ISRAMP,\r\n\t                    d.PROFILE_RAMPTIME,\r\n\t                    b.ORDER_ID,\r\n                        d.PROFILE_SETPOINT_TOLERANCE,\r\n                        g.PARAMETER_NAME\r\n                    from\r\n\t                    RECIPE a,\r\n                        TASK b,\r\n                        TEMPERATURE_PROFILE d,\r\n                        TASK_PROFILE e,\r\n                        TASK_CONFIGURATION f,\r\n                        SETUP_PARAMETER g\r\n                    where\r\n\t                    a.RECIPE_NAME = @0\r\n\t                    and a.RECIPE_ID = b.RECIPE_ID\r\n\t                    and e.TASK_ID = b.TASK_ID\r\n\t                    and e.PROFILE_ID = d.PROFILE_ID\r\n\t                    and f.TASK_ID = b.TASK_ID\r\n\t                    and f.PARAMETER_ID = g.PARAMETER_ID\r\n                        and g.PARAMETER_NAME in('RUN_TIME', 'UV_ACCUMULATION')\r\n                        and not exists(select 1 from RECIPE h where h.RECIPE_NAME = a.RECIPE_NAME and h.RECIPE_VERSION > a.RECIPE_VERSION)\r\n                    order by b.ORDER_ID";
            callback.SetText("Loading Profiles from database");
            Fenmelin.Database.DataStore ds2 = new Fenmelin.Database.DataStore(ds, sqlTasks);
            count = ds2.Retrieve(recipeName);
            for (int i = 0; i < count; i++)
            {
                int taskId = ds2.GetInt("TASK_ID", i, 0);
                String key = ds2.GetString("PARAMETER_NAME", i);
                String parameterValue = ds2.GetString("TASK_CONFIGURATION_VALUE", i);
                String description = ds2.GetString("TASK_DESCRIPTION", i);
                double endTemperature = ds2.GetDouble("SETPOINT", i, (double)0);
                double startTemperature = ds2.GetDouble("PROFILE_STARTPOINT", i, (double)0);
                bool isRamp = ds2.GetBoolean("PROFILE_ISRAMP", i, false);
                String rampTime = ds2.GetString("PROFILE_RAMPTIME", i);
                int order = ds2.GetInt("ORDER_ID", i, 0);
                double taskTolerance = ds2.GetDouble("PROFILE_SETPOINT_TOLERANCE", i, 2);

                int runTimeHold = 0;
                float accumulationTime = 0;
                bool accumulationIn = false;
                bool runTimeIn = false;

                // Only the row's own parameter is applied, so a task's hold time and UV limit come
                // from separate rows and don't overwrite each other.
                if ("RUN_TIME".Equals(key))
                {
                    runTimeIn = true;
                    runTimeHold = Fenmelin.PLC.AbMl1400Chamber.convertTimeStringToSeconds(parameterValue);
                }

                if ("UV_ACCUMULATION".Equals(key))
                {
                    accumulationIn = true;
                    accumulationTime = float.Parse(parameterValue);
                }

                // The ramp time is converted even for non-ramp rows and then zeroed below.
                int rampDuration = Fenmelin.PLC.AbMl1400Chamber.convertTimeStringToSeconds(rampTime);

                // A non-ramp task holds one temperature, so its start equals its end and it has no
                // ramp time: a setpoint of 85 gives 85 to 85 over 0 seconds.
                if (!isRamp)
                {
                    rampDuration = 0;
                    startTemperature = endTemperature;
                }

                // Rows from this query fill tasks created by the lighting query; the shared fields
                // are rewritten by each row for the same task.
                if (recipeTasks.ContainsKey(taskId))
                {
                    if (runTimeIn)
                    {
                        recipeTasks[taskId].postRampDuration = runTimeHold;
                    }
                    if (accumulationIn)
                    {
                        recipeTasks[taskId].UvAccumulation = accumulationTime;
                    }
                    recipeTasks[taskId].rampDuration = rampDuration;
                    // The casts to short drop any fractional part: 85.7 becomes 85.
                    recipeTasks[taskId].endTemp = (short)endTemperature;
                    recipeTasks[taskId].order = (short)order;
                    recipeTasks[taskId].startTemp = (short)startTemperature;
                    recipeTasks[taskId].isRamp = isRamp;
                    recipeTasks[taskId].taskName = description;
                    recipeTasks[taskId].setpointTolerance = (short)taskTolerance;
                }
                else
                {
                    callback.SetText("Error. Task Id not found: " + taskId.ToString());
                    return;
                }
            }

            sqlTasks = "select \r\n\t                    b.TASK_ID,\r\n\t                    f.TASK_CONFIGURATION_VALUE, \r\n\t                    b.ORDER_ID,\r\n                        g.PARAMETER_NAME\r\n                    from\r\n \t                    RECIPE a,\r\n                        TASK b,\r\n                        TASK_CONFIGURATION f,\r\n                        SETUP_PARAMETER g\r\n                    where\r\n\t                    a.RECIPE_NAME = @0\r\n\t                    and a.RECIPE_ID = b.RECIPE_ID\r\n\t                    and f.TASK_ID = b.TASK_ID\r\n\t                    and f.PARAMETER_ID = g.PARAMETER_ID\r\n                        and g.PARAMETER_NAME in('COOL_DOWN')\r\n                        and not exists(select 1 from RECIPE h where h.RECIPE_NAME = a.RECIPE_NAME and h.RECIPE_VERSION > a.RECIPE_VERSION)\r\n                    order by b.ORDER_ID";

            Fenmelin.Database.DataStore ds3 = new Fenmelin.Database.DataStore(ds, sqlTasks);
            count = ds3.Retrieve(recipeName);
            // Any row with cooldown set turns the flag on, and lowerCooldownIndex keeps the last
            // order that had cooldown set.
            for (int i = 0; i < count; i++)
            {
                // Boolean.Parse accepts only "True" or "False", in any letter case and with
                // surrounding spaces, and throws on anything else.
                bool taskCooldown = Boolean.Parse(ds3.GetString("TASK_CONFIGURATION_VALUE", i));
                if (taskCooldown)
                {
                    cooldown = true;
                    lowerCooldownIndex = ds3.GetInt("ORDER_ID", i, -1);
                }
            }

            // The number of tasks to add in.
            short totalTasks = (short)recipeTasks.Count; //makes the calculation easier
            // One extra slot because slot 0 carries the task count and tasks occupy 1 through
            // totalTasks.
            short paddedCount = (short)(totalTasks + 1);
            short[] taskIdList = new short[paddedCount];
            int[] taskTimes = new int[paddedCount];
            short[] rampStartTemps = new short[paddedCount];
            short[] profileList = new short[paddedCount];
            short[] rampEndTemps = new short[paddedCount];
            string[] taskNames = new string[paddedCount];
            int[] taskHoldTimes = new int[paddedCount];
            short[] tempTolerance = new short[paddedCount];

            Dictionary<int, SortedDictionary<int, IVProfile>> ivProfiles = new Dictionary<int, SortedDictionary<int, IVProfile>>();//outer dictionary key is a index into the first part of the array 1 <= x < 64, inner key is the channel (1..6)

            //first index of the write array is the total number of tasks
            taskIdList[0] = totalTasks;
            taskTimes[0] = totalTasks;
            rampStartTemps[0] = totalTasks;
            rampEndTemps[0] = totalTasks;
            profileList[0] = totalTasks;
            taskNames[0] = "Waiting";
            taskHoldTimes[0] = totalTasks;
            tempTolerance[0] = totalTasks;

            // Light profiles get PLC codes by their position in the PLC's name list, with "Lights
            // Off" fixed at 200.
            string[] profileNames = plc.getProfileNames();

            Dictionary<string, short> lightProfilesMap = new Dictionary<string, short>();
            lightProfilesMap.Add("Lights Off", 200);
            for (short i = 0; i < profileNames.Length; i++)
            {
                if (!lightProfilesMap.ContainsKey(profileNames[i]))
                {
                    // The i-th PLC name maps to 201 + i, so the third name (i = 2) becomes 203;
                    // backslashes are removed from the stored key.
                    lightProfilesMap.Add(profileNames[i].Replace("\\", ""), (short)(i + 201));
                }
            }

            foreach (Fenmelin.PLC.RecipeTask t in recipeTasks.Values)
            {
                int index = t.order + 1;//array index must been id 1 greater than database order 0
                taskIdList[index] = t.taskId;
                taskTimes[index] = t.rampDuration;
                rampStartTemps[index] = t.startTemp;
                rampEndTemps[index] = t.endTemp;
                taskHoldTimes[index] = t.postRampDuration;
                tempTolerance[index] = t.setpointTolerance;

                // A lighting profile name with no PLC match falls back to 200, the same code as
                // "Lights Off".
                if (lightProfilesMap.ContainsKey(t.lightprofile)) profileList[index] = lightProfilesMap[t.lightprofile];
                else profileList[index] = 200;

                // Maps IV profile IDs to channels for this task; each one becomes that channel's
                // IVProfile in this task's slot.
                Dictionary<int, int> ivProfileMap = getIvProfilesFromTaskId(ds, t.taskId);
                foreach (int profile in ivProfileMap.Keys)
                {
                    int channel = ivProfileMap[profile];
                    if (!ivProfiles.ContainsKey(index)) ivProfiles[index] = new SortedDictionary<int, IVProfile>();
                    ivProfiles[index][channel] = new IVProfile(ds, profile, String.Format("{0} Profile {1}", t.taskName, t.taskId));
                }
                // Fewer than six IV profiles means some channels are unset; those get the blank
                // profiles so every slot ends up with channels 1 through 6.
                if (ivProfileMap.Count < 6)
                {
                    SortedDictionary<int, IVProfile> doNothingTask = getDoNothingTaskIvData();
                    for (int z = 1; z <= 6; z++)
                    {
                        if (!ivProfiles.ContainsKey(index)) ivProfiles[index] = new SortedDictionary<int, IVProfile>();
                        if (!ivProfiles[index].ContainsKey(z))
                        {
                            ivProfiles[index][z] = doNothingTask[z - 1];//task start at zero base all the way through the plc
                        }
                    }
                }
                callback.SetText("Setting Task Name: " + t.taskName);
                // Task names go to the PLC here, before the load-started flag and outside the try
                // block below.
                plc.writeTaskName(t.taskName, index);
            }
            try
            {
                callback.Increment(1);
                callback.SetText("Initializing PLC download");
                // Marks the load as started and clears the load-needed flag before any task data
                // is written.
                plc.writePcLoadStarted();
                plc.clearPcLoadNeeded();
                callback.Increment(1);
                callback.SetText("Downloading tasks");
                plc.writeTaskIds(taskIdList);
                // With cooldown on from order 4 in a 6-task recipe this writes 6 - 4 = 2 and 4 + 1
                // = 5. With no cooldown it writes false, totalTasks + 1 and 0.
                plc.writeCooldownParameters(cooldown, totalTasks - lowerCooldownIndex, lowerCooldownIndex + 1);
                callback.Increment(1);
                callback.SetText("Download ramp times");
                plc.writeTaskTimes(taskTimes);
                callback.Increment(1);
                callback.SetText("Downloading ramp start temperatures");
                plc.writeTaskTemps(rampStartTemps);
                callback.Increment(1);
                callback.SetText("Downloading start temperature tolerances");
                plc.writeTaskTolerances(tempTolerance);
                callback.Increment(1);
                callback.SetText("Downloading task lamp profiles");
                plc.writeTaskProfiles(profileList);
                callback.Increment(1);
                callback.SetText("Downloading task hold temperatures");
                plc.writeTaskEndTemps(rampEndTemps);
                callback.Increment(1);
                callback.SetText("Downloading task hold times");
                plc.writeTaskHoldTimes(taskHoldTimes);
                // Each task holding a UV limit writes it in turn through the same call, so with
                // several the last one enumerated is written last.
                foreach (var task in recipeTasks.Values) {
                    if (task.UvAccumulation.HasValue)
                        plc.WriteAccumulationLimit(task.UvAccumulation.Value);
                }

                // Slot 35 always gets the six blank profiles, keyed 0 to 5, overwriting anything a
                // task put there.
                ivProfiles[35] = getDoNothingTaskIvData();
                foreach (int i in ivProfiles.Keys)
                {
                    callback.Increment(1);
                    callback.SetText(String.Format("Downloading IV Task Data: Task {0}", i));
                    // Slots below 35 count as lit when their lamp profile code isn't 200; slot 35
                    // and above never do. This flag decides bit 0x80 of byte 8 in the IV block.
                    bool inLightState = (i < 35 ? (profileList[i] != 200) : false);
                    // Each IV slot gets its own block, written only after all the task arrays are
                    // on the PLC.
                    ushort[] taskData = buildTaskIvData(chamber, ivProfiles[i], chamber.DisabledChannels, inLightState);
                    plc.writeTaskIvData(i, taskData);
                }

                if (plc.getCooldown())
                {
                    callback.Increment(1);
                }

                callback.Increment(1);
                callback.SetText("Recipe Downloaded");

                // Verification reads back the same arrays written above; any mismatch or read
                // error makes it return false, and that is raised here into the catch.
                if (!verifyRecipe(window, taskIdList, taskTimes, rampStartTemps, tempTolerance, rampEndTemps, profileList, taskNames, taskHoldTimes, plc))
                {
                    throw new Exception("Error in verification");
                }

                callback.SetText("Recipe Successfully Loaded");
                System.Threading.Thread.Sleep(500);
                callback.End();
                // The load is flagged complete only after verification passes and the progress
                // window ends.
                plc.writePcLoadComplete();

            }
            catch (Exception e)
            {
                // Builds a FenmelinException from the error without throwing it, then shows the
                // message box.
                new FenmelinException(e);
                MessageBox.Show("Error downloading, check RsLinx.");
            }
        }

        /// <summary>
        /// Returns IV profile ID to channel for one task; a repeated profile ID keeps the last
        /// row's channel, and a null channel reads as 0.
        /// </summary>
        public static Dictionary<int, int> getIvProfilesFromTaskId(Fenmelin.Database.BaseDb ds, int taskId)
        {
            String sql = "select \r\n\t                        a.PROFILE_ID,\r\n                            a.IV_PROFILE_CHANNEL\r\n                        from\r\n\t                            IV_PROFILE a,\r\n                                TASK_PROFILE b \r\n                        where\r\n\t                        b.TASK_ID = @0\r\n                            and a.PROFILE_ID = b.PROFILE_ID";
            Fenmelin.Database.DataStore dataStore = new Fenmelin.Database.DataStore(ds, sql);
            int count = dataStore.Retrieve(taskId);
            Dictionary<int, int> rv = new Dictionary<int, int>();
            for (int i = 0; i < count; i++)
            {
                int profileId = dataStore.GetInt("PROFILE_ID", i, 0);
                int profileChannel = dataStore.GetInt("IV_PROFILE_CHANNEL", i, 0);
                rv[profileId] = profileChannel;
            }
            return rv;
        }

        /// <summary>
        /// Six blank profiles keyed 0 to 5 with Channel 1 to 6. Mode "NONE" matches no case in
        /// buildTaskIvData's switch, so it takes the default branch and zero settings.
        /// </summary>
        public static SortedDictionary<int, IVProfile> getDoNothingTaskIvData()
        {
            SortedDictionary<int, IVProfile> rv = new SortedDictionary<int, IVProfile>();
            for (int i = 0; i < 6; i++)
            {
                rv.Add(i, new IVProfile());
                rv[i].Channel = (i + 1);
                rv[i].StartVoltage = 0;
                rv[i].EndVoltage = 0;
                rv[i].NumberOfPoints = 0;
                rv[i].IvMode = "NONE";
                rv[i].SamplesPerUpdate = 0;
                rv[i].IvSweepInterval = TimeSpan.Zero;
                rv[i].TimeBetween = TimeSpan.Zero;
                rv[i].CurrentLimitSinking = 0;
                rv[i].CurrentLimitSourcing = 0;
                rv[i].AveragingTime = 0;
            }
            return rv;
        }

        /// <summary>
        /// Packs each profile into a 30-byte block at position Channel - 1, then folds the blocks
        /// into 16-bit words, 15 per channel. Multi-byte floats are written high byte first through
        /// Array.Reverse on a little-endian host.
        /// </summary>
        public static ushort[] buildTaskIvData(Chamber chamber, SortedDictionary<int, IVProfile> ivProfiles, HashSet<int> disabledChannels, bool lightsOn)
        {
            ushort[] rv;
            Dictionary<int, byte[]> ivBytes = new Dictionary<int, byte[]>();
            foreach (int index in ivProfiles.Keys)
            {
                IVProfile profile = ivProfiles[index];
                byte[] unPackedIv = new byte[30];
                // Blocks are keyed by zero-based channel, so two profiles for the same channel
                // make Add throw.
                ivBytes.Add((byte)(profile.Channel - 1), unPackedIv);
                unPackedIv[0] = (byte)(profile.Channel - 1);
                // A disabled channel keeps only its channel byte and mode byte; bytes 2 to 29 stay
                // zero.
                if (disabledChannels.Contains(index))
                {
                    unPackedIv[1] = 0x70;
                }
                else
                {
                    switch (profile.IvMode)
                    {
                        case "VOLTAGERAMP":
                            unPackedIv[1] = 0x70;
                            break;
                        case "MPPT":
                            unPackedIv[1] = 0x74;
                            break;
                        case "ISC TRACKING":
                            unPackedIv[1] = 0x7e;
                            break;
                        case "FIXED VOLTAGE":
                            unPackedIv[1] = 0x78;
                            break;
                        case "FIXED CURRENT":
                            unPackedIv[1] = 0x7c;
                            // A positive fixed current is negated on the profile object itself, so
                            // the change is visible to the caller after this returns.
                            if (profile.TrackingModeValue > (double)0) profile.TrackingModeValue *= (double)-1;
                            break;
                        case "VOC TRACKING":
                            unPackedIv[1] = 0x7a;
                            break;
                        default:
                            unPackedIv[1] = 0x70;
                            break;
                    }
                    // Bytes 2-3 hold TimeBetween for a voltage ramp, but the interval-sweep
                    // seconds below overwrite them when both apply.
                    if ("VOLTAGERAMP" == profile.IvMode)
                    {
                        unPackedIv[2] = (byte)(Convert.ToInt16(profile.TimeBetween.TotalSeconds) >> 8);
                        unPackedIv[3] = (byte)(Convert.ToInt16(profile.TimeBetween.TotalSeconds) & 0xff);
                    }
                    if (profile.DoIntervalIvSweeps)
                    {
                        unPackedIv[2] = (byte)(Convert.ToInt16(profile.IvSweepInterval.TotalSeconds) >> 8);
                        unPackedIv[3] = (byte)(Convert.ToInt16(profile.IvSweepInterval.TotalSeconds) & 0xff);
                    }
                    // Convert.ToInt16 rounds to the nearest whole second and throws
                    // OverflowException above 32767.
                    unPackedIv[4] = (byte)(Convert.ToInt16(profile.TimeBetween.TotalSeconds) >> 8);
                    unPackedIv[5] = (byte)(Convert.ToInt16(profile.TimeBetween.TotalSeconds) & 0xff);
                    // Update interval is TimeBetween split by samples: 60 seconds over 4 samples
                    // gives 15, written as bytes 0 and 15.
                    if (profile.SamplesPerUpdate != 0)
                    {
                        double updateInterval = profile.TimeBetween.TotalSeconds / profile.SamplesPerUpdate;
                        unPackedIv[6] = (byte)(Convert.ToInt16(updateInterval) >> 8);
                        unPackedIv[7] = (byte)(Convert.ToInt16(updateInterval) & 0xff);
                    }
                    else
                    {
                        unPackedIv[6] = 0;
                        unPackedIv[7] = 0;
                    }
                    // The cast keeps only the low byte of the averaging time; bit 0x80 is then set
                    // for lit slots unless light current limiting is disabled.
                    unPackedIv[8] = (byte)profile.AveragingTime;
                    if (lightsOn && !chamber.ApplicationCofiguration.DisableLightIvCurrenLimiting) unPackedIv[8] |= 0x80;

                    byte[] bytes = BitConverter.GetBytes(System.Convert.ToSingle(profile.StartVoltage));
                    Array.Reverse(bytes);
                    unPackedIv[9] = bytes[0];
                    unPackedIv[10] = bytes[1];
                    unPackedIv[11] = bytes[2];
                    unPackedIv[12] = bytes[3];

                    bytes = BitConverter.GetBytes(System.Convert.ToSingle(profile.EndVoltage));
                    Array.Reverse(bytes);
                    unPackedIv[13] = bytes[0];
                    unPackedIv[14] = bytes[1];
                    unPackedIv[15] = bytes[2];
                    unPackedIv[16] = bytes[3];

                    double stepSize;
                    // Step size is the voltage span over the point count, with 0 points giving 0:
                    // from 0 V to 10 V in 20 points gives 0.5.
                    if (profile.NumberOfPoints == 0)
                        stepSize = 0;
                    else
                        stepSize = (profile.EndVoltage - profile.StartVoltage) / profile.NumberOfPoints;


                    bytes = BitConverter.GetBytes(System.Convert.ToSingle(stepSize));
                    Array.Reverse(bytes);
                    unPackedIv[17] = bytes[0];
                    unPackedIv[18] = bytes[1];
                    unPackedIv[19] = bytes[2];
                    unPackedIv[20] = bytes[3];

                    // The current-limit bytes use two 16-bit steps when limiting is enabled, but
                    // one float over the same four bytes when it is disabled. In that case the
                    // sourcing limit isn't written.
                    if (!chamber.ApplicationCofiguration.DisableLightIvCurrenLimiting)
                    {
                        // For example, 5 maps to 5 / (20 / 65536) = 16384 = 0x4000. A value of 20
                        // or more gives MakeDiscrete's top step, 0xFFFF, so that it fits in the two
                        // bytes written.
                        uint discreteVal = MakeDiscrete(0, 20, 16, profile.CurrentLimitSinking);
                        unPackedIv[21] = (byte)((discreteVal >> 8) & 0xff);
                        unPackedIv[22] = (byte)(discreteVal & 0xff);

                        discreteVal = MakeDiscrete(0, 20, 16, profile.CurrentLimitSourcing);
                        unPackedIv[23] = (byte)((discreteVal >> 8) & 0xff);
                        unPackedIv[24] = (byte)(discreteVal & 0xff);
                    }
                    else
                    {
                        bytes = System.BitConverter.GetBytes(System.Convert.ToSingle(profile.CurrentLimitSinking));
                        Array.Reverse(bytes);
                        unPackedIv[21] = bytes[0];
                        unPackedIv[22] = bytes[1];
                        unPackedIv[23] = bytes[2];
                        unPackedIv[24] = bytes[3];


                    }

                    double trackingModeTempValue;
                    // Chooses the tracking value from the mode byte. Fixed modes send the
                    // profile's value, and MPPT and VOC tracking send 0.6 and 0.85 of the larger
                    // sweep voltage: a 10 V maximum gives 6.0 and 8.5. Other modes send 0.
                    if (unPackedIv[1] == 0x7c || unPackedIv[1] == 0x78)
                        trackingModeTempValue = profile.TrackingModeValue;
                    else if (unPackedIv[1] == 0x74)
                        trackingModeTempValue = 0.6 * Math.Max(profile.StartVoltage, profile.EndVoltage);
                    else if (unPackedIv[1] == 0x7a)
                        trackingModeTempValue = 0.85 * Math.Max(profile.StartVoltage, profile.EndVoltage);
                    else if (unPackedIv[1] == 0x7e)
                        trackingModeTempValue = 0.0;
                    else
                        trackingModeTempValue = 0.0;

                    bytes = BitConverter.GetBytes(System.Convert.ToSingle(trackingModeTempValue));
                    Array.Reverse(bytes);
                    unPackedIv[25] = bytes[0];
                    unPackedIv[26] = bytes[1];
                    unPackedIv[27] = bytes[2];
                    unPackedIv[28] = bytes[3];
                    unPackedIv[29] = 0;//spare
                }
            }

            // The array covers channels 0 through the highest key, 15 words each, so a gap in
            // channels leaves zero words.
            rv = new ushort[15 * (ivBytes.Keys.Max() + 1)];
            foreach (int key in ivBytes.Keys)
            {
                byte channel = (byte)key;
                for (int i = 0; i < 30; i += 2)
                {
                    // Byte i is the low half and byte i+1 the high half of each word. Channel 2
                    // fills words 30 to 44, and its bytes 0x01, 0x70 become 0x7001.
                    rv[(int)(i / 2) + 15 * channel] = (ushort)((ivBytes[channel][i + 1] << 8) | ivBytes[channel][i]);
                }
            }
            return rv;
        }

        /// <summary>
        /// Reads each array back from the PLC at its written length and compares it in order. The
        /// first mismatch or read failure is wrapped in a FenmelinException and gives false, so the
        /// later arrays aren't checked.
        /// </summary>
        public static bool verifyRecipe(ProgressWindow window, short[] tasks, int[] taskTimes,
                                    short[] temps, short[] tolerances, short[] tempsEnd, short[] profiles,
                                    string[] taskNames, int[] taskHoldTimes,
                                    Fenmelin.PLC.AbMl1400Chamber plc)
        {

            IProgressCallback callback = window;
            try
            {
                callback.SetText("Verifying Downloaded Recipe");
                // Every array shares the task-array length, slot 0 included, so the count slot is
                // verified as well.
                int count = tasks.Length;
                verifyArrays(callback, "Verifying Tasks", tasks, plc.readTaskIds(count));
                verifyArrays(callback, "Verifying Ramps Times", taskTimes, plc.readTaskTimes(count));
                verifyArrays(callback, "Verifying Start Temperatures", temps, plc.readTaskTemps(count));
                verifyArrays(callback, "Verifiying Temperature Tolerances", tolerances, plc.readTaskTolerances(count));
                verifyArrays(callback, "Verifying Lamp Profiles", profiles, plc.readTaskProfiles(count));
                verifyArrays(callback, "Verifying Hold Temperatures", tempsEnd, plc.readTaskEndTemps(count));
                verifyArrays(callback, "Verifying Hold Times", taskHoldTimes, plc.readTaskHoldTimes(count));

            }
            catch (Exception e)
            {
                new FenmelinException(e);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Advances progress and shows the message, then pauses 250 ms so each step stays visible.
        /// It throws when the arrays differ.
        /// </summary>
        public static void verifyArrays(IProgressCallback callback, string Message, Array arr1, Array arr2)
        {
            callback.Increment(1);
            callback.SetText(Message);
            System.Threading.Thread.Sleep(250);
            if (!compareArrays(arr1, arr2))
            {
                throw new Exception("Arrays did not match, recipe download validation failed.");
            }
        }
        /// <summary>
        /// Fails on null, on different lengths, or on the first unequal element.
        /// </summary>
        public static bool compareArrays(Array arr1, Array arr2)
        {
            if (arr1 == null || arr2 == null || arr1.Length != arr2.Length) { return false; }
            for (int i = 0; i < arr1.Length; i++)
            {
                // Elements are boxed and compared with Equals, which also requires the same
                // element type: a short 5 doesn't equal an int 5.
                if (!arr1.GetValue(i).Equals(arr2.GetValue(i))) { return false; }
            }
            return true;
        }
    }
}
