/*
 * Describes one step of a recipe. It covers how the step starts (immediately after a delay, or
 * conditionally on a temperature), how it ends (after a run time, optionally combined with UV
 * accumulation), whether lamps are on, and which lighting, temperature and add-on profiles apply.
 * The database constructor reads the task's linked profiles and its name/value configuration rows
 * into these fields. Save writes them back as a new TASK row plus one TASK_CONFIGURATION row per
 * setting, resolving setting names to ids through the SETUP lookup tables, then lets each profile
 * save itself under the new task id.
 */
using System;
using System.Collections.Generic;
using Fenmelin.Database;

namespace Fenmelin
{
    public class Task
    {
        /// <summary>
        /// Profiles beyond the single lighting and temperature ones. The database constructor fills
        /// this list with IV profiles, and GetAllIV filters it by exact type.
        /// </summary>
        private readonly List<Profile> _addOnProfiles = new List<Profile>();
        private DateTime _testStarted = DateTime.MaxValue;
        private DateTime _testStop = DateTime.MinValue;

        public TemperatureProfile TempProfile;
        public LightingProfile LightProfile;

        public string Name;
        public bool StartCoolDown = false;

        public bool AreLightsOn = true;

        /// <summary>
        /// The defaults give zero start delay, a one-hour run, a one-minute shutdown and a
        /// 30-second logging interval.
        /// </summary>
        public TimeSpan TaskStartupTime = new TimeSpan(0, 0, 0);

        public TimeSpan TaskRunTime = new TimeSpan(1, 0, 0);

        public TimeSpan TaskShutdownTime = new TimeSpan(0, 1, 0);

        public TimeSpan LoggingTimeInterval = new TimeSpan(0, 0, 30);

        public double? StartThreshold = null; // The temperture setting for the conditional mode
        public double? StartThresholdTolerance = null;
        public double? EndThreshold = null; // The uv accumulation setting

        public string Description;

        public Mode TaskStartMode = Mode.IMMEDIATE;

        /// <summary>
        /// Holds the enum's default value until it is set. Save accepts only TIMED or
        /// TIMED_OR_CODITIONAL.
        /// </summary>
        public Mode TaskRunMode; // Is the task timed or accumulation

        public int TaskId = -1; // the database id

        public Task()
            : this(-1)
        {
        }

        /// <summary>
        /// Both profiles start null, and Save skips null profiles.
        /// </summary>
        public Task(int databaseId)
        {
            LightProfile = null;
            TempProfile = null;
            TaskId = databaseId;
        }

        /// <summary>
        /// TaskId is read only from the profile query, so it stays -1 for a task with no linked
        /// profile rows. Every profile row repeats the same description, id and logging interval,
        /// so these fields are simply reassigned on each row. The interval always comes from the
        /// query's constant column.
        /// </summary>
        public Task(BaseDb ds, int taskId)
        {
            this.TaskId = -1;

            string profileSql = @"select b.PROFILE_ID, b.PROFILE_NAME, c.PROFILE_TYPE_NAME, d.TASK_DESCRIPTION, '0:0:30' as LOGGING_TIME_INTERVAL, d.TASK_ID 
                                from TASK d, TASK_PROFILE a, PROFILE b, SETUP_PROFILE_TYPE c 
                                where a.PROFILE_ID = b.PROFILE_ID and b.PROFILE_TYPE_ID = c.PROFILE_TYPE_ID and d.TASK_ID = a.TASK_ID and d.TASK_ID = @0";
            var profilesDs = new DataStore(ds, profileSql);
            var profileRows = profilesDs.Retrieve(taskId);
            for (int i = 0; i < profileRows; i++)
            {
                int profileId = profilesDs.GetInt("PROFILE_ID", i).Value;
                string profileName = profilesDs.GetString("PROFILE_NAME", i);
                string profileType = profilesDs.GetString("PROFILE_TYPE_NAME", i);
                Description = profilesDs.GetString("TASK_DESCRIPTION", i);
                Name = "";
                LoggingTimeInterval = TimeSpan.Parse(profilesDs.GetString("LOGGING_TIME_INTERVAL", i));
                this.TaskId = profilesDs.GetInt("TASK_ID", i).Value;

                // Profile types are matched on the trimmed type name. Unknown types are ignored,
                // and a second lighting or temperature row replaces the first.
                switch (profileType.Trim())
                {
                    case "Lighting Profile":
                        LightProfile = new LightingProfile(profileName);
                        break;
                    case "Temperature Profile":
                        TempProfile = new TemperatureProfile(ds, profileId, profileName);
                        break;
                    case "IV Profile":
                        _addOnProfiles.Add(new IVProfile(ds, profileId, profileName));
                        break;
                }
            }

            string taskConfigurationSql = @"select d.TASK_CONFIGURATION_TYPE_NAME, b.PARAMETER_NAME, a.TASK_CONFIGURATION_VALUE
                                        from TASK_CONFIGURATION a, SETUP_PARAMETER b, SETUP_TASK_CONFIGURATION_TYPE d
                                        where a.PARAMETER_ID = b.PARAMETER_ID and a.TASK_CONFIGURATION_TYPE_ID = d.TASK_CONFIGURATION_TYPE_ID and a.TASK_ID = @0";
            var configDs = new DataStore(ds, taskConfigurationSql);
            var configRows = configDs.Retrieve(taskId);
            // Rows are matched on PARAMETER_NAME alone. The configuration type name is selected
            // but not used, and unknown names are skipped. The bool, TimeSpan and double parses
            // throw on malformed values.
            for (int i = 0; i < configRows; i++)
            {
                string configType = configDs.GetString("PARAMETER_NAME", i);
                string configValue = configDs.GetString("TASK_CONFIGURATION_VALUE", i);

                switch (configType)
                {
                    case "COOL_DOWN":
                        StartCoolDown = bool.Parse(configValue);
                        break;
                    case "ARE_LAMPS_ON":
                        AreLightsOn = bool.Parse(configValue);
                        break;
                    case "START_DELAY":
                        // A delay value of "IMMEDIATE" means zero delay.
                        TaskStartupTime = configValue == "IMMEDIATE" ? new TimeSpan(0, 0, 0) : TimeSpan.Parse(configValue);
                        break;
                    case "RUN_TIME":
                        // RUN_TIME and UV_ACCUMULATION can arrive in either order. If
                        // UV_ACCUMULATION has already set TIMED_OR_CODITIONAL, RUN_TIME keeps that
                        // mode; otherwise RUN_TIME sets TIMED. For example, a UV row followed by a
                        // RUN_TIME row gives TIMED_OR_CODITIONAL, and RUN_TIME alone gives TIMED.
                        TaskRunMode = TaskRunMode == Mode.TIMED_OR_CODITIONAL ? TaskRunMode : Mode.TIMED;
                        TaskRunTime = TimeSpan.Parse(configValue);
                        break;
                    case "TEMPERATURE":
                        StartThreshold = double.Parse(configValue);
                        break;
                    case "TOLERANCE":
                        StartThresholdTolerance = double.Parse(configValue);
                        break;
                    case "START_MODE":
                        // Only "CONDITIONAL" changes the start mode. Any other value leaves the
                        // field at its default, IMMEDIATE.
                        if ("CONDITIONAL" == configValue)
                        {
                            TaskStartMode = Mode.CONDITIONAL;
                        }
                        break;
                    case "UV_ACCUMULATION":
                        TaskRunMode = Mode.TIMED_OR_CODITIONAL;
                        EndThreshold = double.Parse(configValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps only entries whose runtime type is exactly IVProfile, so subclasses are excluded.
        /// The list is new on each call but holds the same profile objects.
        /// </summary>
        public List<IVProfile> GetAllIV()
        {
            var returnList = new List<IVProfile>();
            if (_addOnProfiles.Count > 0)
            {
                foreach (Profile profile in _addOnProfiles)
                {
                    if (profile.GetType() == typeof(IVProfile))
                    {
                        returnList.Add((IVProfile)profile);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Replaces every IVProfile whose Channel equals channelNumber and reports whether any was
        /// replaced. Nothing is added when none matches.
        /// </summary>
        public bool SetIVProfile(int channelNumber, IVProfile newProfile)
        {
            bool returnValue = false;

            for (int i = 0; i < _addOnProfiles.Count; i++)
            {
                Profile profile = _addOnProfiles[i];
                if (profile.GetType() == typeof(IVProfile) &&
                    ((IVProfile)profile).Channel == channelNumber)
                {
                    _addOnProfiles[i] = newProfile;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        public void AddProfile(Profile profileToAdd)
        {
            _addOnProfiles.Add(profileToAdd);
        }

        /// <summary>
        /// Name-to-id maps for the three SETUP lookup tables, so configuration rows can be written
        /// by name.
        /// </summary>
        private class ConfigurationTables
        {
            public Dictionary<string, int> ConfigurationTypes;
            public Dictionary<string, int> Parameters;
            public Dictionary<string, int> ComparistionTypes;
        }

        /// <summary>
        /// Reads every row of each lookup table on each call. Dictionary.Add throws
        /// ArgumentException if a table holds the same name twice.
        /// </summary>
        private ConfigurationTables GetSetupTables(BaseDb ds)
        {
            Dictionary<string, int> configurationTypes = new Dictionary<string, int>();

            string sqlTask = "select TASK_CONFIGURATION_TYPE_ID, TASK_CONFIGURATION_TYPE_NAME from SETUP_TASK_CONFIGURATION_TYPE";
            var typeDs = new DataStore(ds, sqlTask);
            int rows = typeDs.Retrieve();
            for (int i = 0; i < rows; i++)
            {
                configurationTypes.Add(typeDs.GetString("TASK_CONFIGURATION_TYPE_NAME", i), typeDs.GetInt("TASK_CONFIGURATION_TYPE_ID", i).Value);
            }

            Dictionary<string, int> parameters = new Dictionary<string, int>();
            sqlTask = "select PARAMETER_ID, PARAMETER_NAME from SETUP_PARAMETER";
            var parameterDS = new DataStore(ds, sqlTask);
            rows = parameterDS.Retrieve();
            for (int i = 0; i < rows; i++)
            {
                parameters.Add(parameterDS.GetString("PARAMETER_NAME", i), parameterDS.GetInt("PARAMETER_ID", i).Value);
            }

            Dictionary<string, int> comparistionTypes = new Dictionary<string, int>();
            sqlTask = "select COMPARISON_TYPE_ID, COMPARISON_TYPE_NAME from SETUP_COMPARISON_TYPE";
            var compDs = new DataStore(ds, sqlTask);
            rows = compDs.Retrieve();
            for (int i = 0; i < rows; i++)
            {
                comparistionTypes.Add(compDs.GetString("COMPARISON_TYPE_NAME", i), compDs.GetInt("COMPARISON_TYPE_ID", i).Value);
            }

            return new ConfigurationTables { ComparistionTypes = comparistionTypes, ConfigurationTypes = configurationTypes, Parameters = parameters };
        }

        /// <summary>
        /// The run-mode check comes before any insert, so an unsupported mode throws before a TASK
        /// row exists, although the lookup tables have already been read. After that the order is
        /// the TASK row, then its settings, then its profiles, all keyed by the new taskId.
        /// </summary>
        public void Save(BaseDb ds, int recipeId, int position)
        {
            string sql = "";
            int taskId = -1;

            var configTables = GetSetupTables(ds);

            if (TaskRunMode != Mode.TIMED && TaskRunMode != Mode.TIMED_OR_CODITIONAL)
            {
                throw new FenmelinException("End mode not yet implemented: " + TaskRunMode.ToString());
            }

            sql = "insert into TASK(RECIPE_ID, ORDER_ID, TASK_TIMESTAMP, TASK_DESCRIPTION) values(@0,@1,@2,@3)";
            taskId = ds.InsertRecord(sql, recipeId, position, DateTime.Now, Description);

            string startMode = "";
            // Only IMMEDIATE (delay) and CONDITIONAL (temperature and tolerance) write extra start
            // settings. A start mode not listed here is stored as an empty string.
            switch (TaskStartMode)
            {
                case Mode.CONDITIONAL:
                    startMode = "CONDITIONAL";
                    break;
                case Mode.IMMEDIATE:
                    startMode = "IMMEDIATE";
                    break;
                case Mode.TIMED:
                    startMode = "TIMED";
                    break;
            }
            InsertTaskConfiguration(ds, configTables, "START", "START_MODE", startMode, "=", taskId);

            if (TaskStartMode == Mode.IMMEDIATE)
            {
                InsertTaskConfiguration(ds, configTables, "START", "START_DELAY", TaskStartupTime.ToString(), "=", taskId);
            }
            else if (TaskStartMode == Mode.CONDITIONAL)
            {
                if (StartThreshold.HasValue)
                    InsertTaskConfiguration(ds, configTables, "START", "TEMPERATURE", string.Format("{0:0.0}",StartThreshold), "=", taskId);
                if (StartThresholdTolerance.HasValue)
                    InsertTaskConfiguration(ds, configTables, "START", "TOLERANCE", string.Format("{0:0.0}",StartThresholdTolerance), "=", taskId);
            }

            switch (TaskRunMode)
            {
                case Mode.TIMED:
                    InsertTaskConfiguration(ds, configTables, "END", "RUN_TIME", TaskRunTime.ToString(), "=", taskId);
                    break;
                case Mode.TIMED_OR_CODITIONAL:
                    InsertTaskConfiguration(ds, configTables, "END", "RUN_TIME", TaskRunTime.ToString(), "=", taskId);
                    // An unset EndThreshold is written as 0.
                    InsertTaskConfiguration(ds, configTables, "END", "UV_ACCUMULATION", EndThreshold.GetValueOrDefault().ToString(), "=", taskId);
                    break;
                default:
                    // Any other run mode is rejected before the TASK row is written.
                    throw new FenmelinException("End mode not yet implemented: " + TaskRunMode.ToString());
            }

            InsertTaskConfiguration(ds, configTables, "RUN", "ARE_LAMPS_ON", AreLightsOn.ToString(), "=", taskId);

            // COOL_DOWN is written only when it is true. On load, its absence leaves StartCoolDown
            // false.
            if (StartCoolDown)
            {
                InsertTaskConfiguration(ds, configTables, "RUN", "COOL_DOWN", StartCoolDown.ToString(), "=", taskId);
            }

            if (LightProfile != null)
            {
                LightProfile.Save(ds, taskId, recipeId);
            }
            if (TempProfile != null)
            {
                TempProfile.Save(ds, taskId, recipeId);
            }
            foreach (Profile profile in _addOnProfiles)
            {
                profile.Save(ds, taskId, recipeId);
            }
        }

        /// <summary>
        /// Resolves the three names to ids through the lookup maps. A missing name throws
        /// KeyNotFoundException before the insert runs. The timestamp comes from the database's
        /// getdate().
        /// </summary>
        private static void InsertTaskConfiguration(BaseDb dl, ConfigurationTables configTables, string configurationType, string parameter, string value, string compareType, int taskId)
        {
            string sql = "insert into TASK_CONFIGURATION(TASK_CONFIGURATION_TYPE_ID, PARAMETER_ID, TASK_CONFIGURATION_VALUE, COMPARISON_TYPE_ID, TASK_ID, TASK_CONFIGURATION_TIMESTAMP) values(@0, @1, @2, @3, @4, getdate())";
            dl.Execute(sql, configTables.ConfigurationTypes[configurationType], configTables.Parameters[parameter], value, configTables.ComparistionTypes[compareType], taskId);
        }
    }
}
