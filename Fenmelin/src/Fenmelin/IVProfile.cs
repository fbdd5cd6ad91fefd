/*
 * Holds one channel's IV settings and stores them as a profile. Save first inserts the shared
 * profile row through InsertProfile and then an IV_PROFILE row with the same id, and the loading
 * constructor reads those columns back by profile id. The two intervals are kept in text columns,
 * written with TimeSpan.ToString and read with TimeSpan.Parse. GetTestSetup turns the stored mode
 * text and the sweep and range settings into a TestSetup.
 */
using System;
using Fenmelin.Database;

namespace Fenmelin
{
    /// <summary>
    /// The IV sweep and tracking settings of one channel in one task, stored in IV_PROFILE. IvMode
    /// holds the texts IvRecipeControl writes ("VOLTAGERAMP", "MPPT", "ISC TRACKING", "VOC
    /// TRACKING", "FIXED VOLTAGE", "FIXED CURRENT"), or "NONE" for an idle channel.
    /// </summary>
    public class IVProfile : Profile
    {
        /// <summary>
        /// The profile type under which Save registers the row through InsertProfile.
        /// </summary>
        private const string ProfileTypeName = "IV Profile";

        public int Channel { get; set; }
        public double StartVoltage { get; set; }
        public double EndVoltage { get; set; }
        public int NumberOfPoints { get; set; }
        public double CurrentLimitSinking { get; set; }
        public double CurrentLimitSourcing { get; set; }
        public TimeSpan TimeBetween { get; set; }
        public bool DoIntervalIvSweeps { get; set; }
        public TimeSpan IvSweepInterval { get; set; }
        public int SamplesPerUpdate { get; set; }
        // Integration time code of IvSweepParameterSet.EncodeIntegrationTime.
        public int AveragingTime { get; set; }
        /// <summary>
        /// Null on a profile built with the parameterless constructor; GetTestSetup treats that as
        /// NONE.
        /// </summary>
        public string IvMode { get; set; }
        public string IvAnalysis { get; set; }
        public double TrackingModeValue { get; set; }
        public double ModuleArea { get; set; }
        public double MpptSweepPercent { get; set; }
        public int VoltageScale { get; set; }
        public int CurrentScale { get; set; }
        public int LowestAutoscale { get; set; }
        public bool IsTestSink { get; set; }
        public int TemperatureSensor { get; set; }

        /// <summary>
        /// Leaves every setting at its type default, so ModuleArea is 0 here, whereas the loading
        /// constructor gives a missing area 1.
        /// </summary>
        public IVProfile()
        {
        }

        /// <summary>
        /// Name comes from the caller, not from IV_PROFILE. A null column takes the default given
        /// in its read, so a null IV_PROFILE_MODE becomes "NONE".
        /// </summary>
        public IVProfile(BaseDb ds, int profileId, string name)
        {
            Name = name;
            string sql = @"select IV_PROFILE_CHANNEL, IV_PROFILE_START_VOLTAGE, IV_PROFILE_END_VOLTAGE, IV_PROFILE_NUMBER_OF_POINTS,
                                IV_PROFILE_CURRENT_LIMIT_SINKING, IV_PROFILE_CURRENT_LIMIT_SOURCING, IV_PROFILE_TIME_BETWEEN,
                                IV_PROFILE_INTERVAL_SWEEPS, IV_PROFILE_SWEEP_INTERVAL, IV_PROFILE_SAMPLES_PER_UPDATE, IV_PROFILE_AVERAGING_TIME,
                                IV_PROFILE_MODE, IV_PROFILE_ANALYSIS, IV_PROFILE_TRACKING_MODE_VALUE, IV_PROFILE_MODULE_AREA,
                                IV_PROFILE_MPPT_SWEEP_PERCENT, IV_PROFILE_VOLTAGE_SCALE, IV_PROFILE_CURRENT_SCALE, IV_PROFILE_LOWEST_AUTOSCALE,
                                IV_PROFILE_TESTER_SINK, IV_PROFILE_TEMPERATURE_SENSOR
                          from IV_PROFILE where PROFILE_ID = @0";
            var profileDs = new DataStore(ds, sql);
            // With no row the profile keeps its defaults.
            if (profileDs.Retrieve(profileId) > 0)
            {
                Channel = profileDs.GetInt("IV_PROFILE_CHANNEL", 0, 0);
                StartVoltage = profileDs.GetDouble("IV_PROFILE_START_VOLTAGE", 0, 0.0);
                EndVoltage = profileDs.GetDouble("IV_PROFILE_END_VOLTAGE", 0, 0.0);
                NumberOfPoints = profileDs.GetInt("IV_PROFILE_NUMBER_OF_POINTS", 0, 0);
                CurrentLimitSinking = profileDs.GetDouble("IV_PROFILE_CURRENT_LIMIT_SINKING", 0, 0.0);
                CurrentLimitSourcing = profileDs.GetDouble("IV_PROFILE_CURRENT_LIMIT_SOURCING", 0, 0.0);
                // Times are stored as TimeSpan text, as Save writes them.
                TimeBetween = TimeSpan.Parse(profileDs.GetString("IV_PROFILE_TIME_BETWEEN", 0, TimeSpan.Zero.ToString()));
                DoIntervalIvSweeps = profileDs.GetBoolean("IV_PROFILE_INTERVAL_SWEEPS", 0, false);
                IvSweepInterval = TimeSpan.Parse(profileDs.GetString("IV_PROFILE_SWEEP_INTERVAL", 0, TimeSpan.Zero.ToString()));
                SamplesPerUpdate = profileDs.GetInt("IV_PROFILE_SAMPLES_PER_UPDATE", 0, 0);
                AveragingTime = profileDs.GetInt("IV_PROFILE_AVERAGING_TIME", 0, 0);
                IvMode = profileDs.GetString("IV_PROFILE_MODE", 0, "NONE");
                IvAnalysis = profileDs.GetString("IV_PROFILE_ANALYSIS", 0);
                TrackingModeValue = profileDs.GetDouble("IV_PROFILE_TRACKING_MODE_VALUE", 0, 0.0);
                // A missing area is 1, as RecipeStateMachine.GetModuleAreas reads it.
                ModuleArea = profileDs.GetDouble("IV_PROFILE_MODULE_AREA", 0, 1.0);
                MpptSweepPercent = profileDs.GetDouble("IV_PROFILE_MPPT_SWEEP_PERCENT", 0, 0.0);
                VoltageScale = profileDs.GetInt("IV_PROFILE_VOLTAGE_SCALE", 0, 0);
                CurrentScale = profileDs.GetInt("IV_PROFILE_CURRENT_SCALE", 0, 0);
                LowestAutoscale = profileDs.GetInt("IV_PROFILE_LOWEST_AUTOSCALE", 0, 0);
                IsTestSink = profileDs.GetBoolean("IV_PROFILE_TESTER_SINK", 0, false);
                TemperatureSensor = profileDs.GetInt("IV_PROFILE_TEMPERATURE_SENSOR", 0, 0);
            }
        }

        public override void Save(BaseDb ds, int taskId, int recipeId)
        {
            // Every Save inserts a new profile row and uses its id, so saving twice gives two
            // profiles rather than updating one.
            int profileId = InsertProfile(ds, Name, ProfileTypeName, taskId, recipeId);

            string sql = @"insert into IV_PROFILE(PROFILE_ID, IV_PROFILE_CHANNEL, IV_PROFILE_START_VOLTAGE, IV_PROFILE_END_VOLTAGE, IV_PROFILE_NUMBER_OF_POINTS,
                                IV_PROFILE_CURRENT_LIMIT_SINKING, IV_PROFILE_CURRENT_LIMIT_SOURCING, IV_PROFILE_TIME_BETWEEN,
                                IV_PROFILE_INTERVAL_SWEEPS, IV_PROFILE_SWEEP_INTERVAL, IV_PROFILE_SAMPLES_PER_UPDATE, IV_PROFILE_AVERAGING_TIME,
                                IV_PROFILE_MODE, IV_PROFILE_ANALYSIS, IV_PROFILE_TRACKING_MODE_VALUE, IV_PROFILE_MODULE_AREA,
                                IV_PROFILE_MPPT_SWEEP_PERCENT, IV_PROFILE_VOLTAGE_SCALE, IV_PROFILE_CURRENT_SCALE, IV_PROFILE_LOWEST_AUTOSCALE,
                                IV_PROFILE_TESTER_SINK, IV_PROFILE_TEMPERATURE_SENSOR)
                           values(@0,@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11,@12,@13,@14,@15,@16,@17,@18,@19,@20,@21)";
            // The values must stay in the order of the column list, @0 to @21. Both TimeSpans are
            // stored as their invariant text, so 90 seconds is stored as "00:01:30".
            ds.Execute(sql, profileId, Channel, StartVoltage, EndVoltage, NumberOfPoints,
                CurrentLimitSinking, CurrentLimitSourcing, TimeBetween.ToString(),
                DoIntervalIvSweeps, IvSweepInterval.ToString(), SamplesPerUpdate, AveragingTime,
                IvMode, IvAnalysis, TrackingModeValue, ModuleArea,
                MpptSweepPercent, VoltageScale, CurrentScale, LowestAutoscale,
                IsTestSink, TemperatureSensor);
        }

        /// <summary>
        /// The IV test setup these settings describe; the ramp modes LIGHTIV and DARKIV of older
        /// profiles map to VOLTAGERAMP, and any unknown mode to NONE.
        /// </summary>
        public TestSetup GetTestSetup()
        {
            TestSetup.TestMode test;
            // Matching is exact and case sensitive, so "Mppt" or a null mode gives NONE.
            switch (IvMode)
            {
                case "VOLTAGERAMP":
                case "LIGHTIV":
                case "DARKIV":
                    test = TestSetup.TestMode.VOLTAGERAMP;
                    break;
                case "MPPT":
                    test = TestSetup.TestMode.MPPT;
                    break;
                case "ISC TRACKING":
                    test = TestSetup.TestMode.ISCTRACK;
                    break;
                case "VOC TRACKING":
                    test = TestSetup.TestMode.VOCTRACK;
                    break;
                case "FIXED VOLTAGE":
                    test = TestSetup.TestMode.FIXEDVOLTAGE;
                    break;
                case "FIXED CURRENT":
                    test = TestSetup.TestMode.FIXEDCURRENT;
                    break;
                default:
                    test = TestSetup.TestMode.NONE;
                    break;
            }

            // The timing, interval sweeps, samples per update, averaging, analysis and module area
            // are not carried into the setup.
            return new TestSetup
            {
                Test = test,
                Channel = Channel,
                VoltageStart = (float)StartVoltage,
                VoltageEnd = (float)EndVoltage,
                NumberOfSteps = NumberOfPoints,
                CurrentLimitSinking = CurrentLimitSinking,
                CurrentLimitSourcing = CurrentLimitSourcing,
                VoltageScale = VoltageScale,
                CurrentScale = CurrentScale,
                LowestAutoscale = LowestAutoscale,
                TesterSink = IsTestSink,
                TemperatureSensor = TemperatureSensor,
                MPPTSweepPercentage = MpptSweepPercent,
                TrackingValue = TrackingModeValue
            };
        }
    }
}
