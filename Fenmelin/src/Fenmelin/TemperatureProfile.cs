/*
 * Holds a task's temperature target: a setpoint, optionally ramped from Startpoint over RampTime,
 * with a tolerance. It is saved as a PROFILE row, through the base class's InsertProfile, followed
 * by a TEMPERATURE_PROFILE row holding these values. Setpoint is clamped from below to Minsetpoint
 * on every assignment, including loads. The thermocouple lists, PID group map and fan timestamp
 * are not persisted; CopyHw hands them to another profile.
 */
using System;
using System.Collections.Generic;
using Fenmelin.Database;
using SolreNix;

namespace Fenmelin
{
    public class TemperatureProfile : Profile
    {
        public double Minsetpoint = 10;
        public double Maxsetpoint = 95;

        public bool IsRamp { get; set; }

        private double _setpointTolerance = 0.0;
        public double SetpointTolerance
        {
            get
            {
                return _setpointTolerance;
            }
            set
            {
                _setpointTolerance = value;
            }
        }
        public double Startpoint { get; set; }

        private double _setpoint;
        public double Setpoint
        {
            get
            {
                return _setpoint;
            }
            set
            {
                // Raises low values to Minsetpoint, e.g. 5 becomes 10 with the default.
                // Maxsetpoint is not consulted, and a later change to Minsetpoint does not
                // re-clamp a stored value.
                _setpoint = (value < Minsetpoint) ? Minsetpoint : value;
            }
        }

        private List<Thermocouple> _monitoring = new List<Thermocouple>();

        private Dictionary<string, Thermocouple> _system = new Dictionary<string, Thermocouple>();

        public TimeSpan RampTime = new TimeSpan(0, 0, 0);

        private Dictionary<int, double> _pidGroups = new Dictionary<int, double>();

        private DateTime _lastFanChange = DateTime.Now;

        public TemperatureProfile(string name)
        {
            Name = name;
            Setpoint = Minsetpoint;
        }

        /// <summary>
        /// When no TEMPERATURE_PROFILE row exists, every field keeps its default, and Name stays
        /// unset because it is assigned only inside the loop. Null columns fall back to a setpoint
        /// of 0 (raised to Minsetpoint by the setter), a zero ramp time and a tolerance of 2.0.
        /// </summary>
        public TemperatureProfile(BaseDb ds, int profileId, string name)
        {
            string sql = @"select SETPOINT, PROFILE_STARTPOINT, PROFILE_RAMPTIME, PROFILE_ISRAMP, PROFILE_SETPOINT_TOLERANCE
                          from TEMPERATURE_PROFILE where PROFILE_ID = @0";

            var profilesDs = new DataStore(ds, sql);
            var profileRows = profilesDs.Retrieve(profileId);
            for (int i = 0; i < profileRows; i++)
            {
                Name = name;
                Setpoint = profilesDs.GetDouble("SETPOINT", i, 0.0);
                Startpoint = profilesDs.GetDouble("PROFILE_STARTPOINT", i, 0.0);
                RampTime = TimeSpan.Parse(profilesDs.GetString("PROFILE_RAMPTIME", i, new TimeSpan(0, 0, 0).ToString()));
                IsRamp = profilesDs.GetBoolean("PROFILE_ISRAMP", i, false);
                _setpointTolerance = profilesDs.GetDouble("PROFILE_SETPOINT_TOLERANCE", i, 2.0);
            }
        }

        /// <summary>
        /// Copies references, not contents. Afterwards both profiles share the same lists and
        /// dictionaries, so a change made through either one is seen by both.
        /// </summary>
        public void CopyHw(TemperatureProfile tp)
        {
            tp._pidGroups = _pidGroups;
            tp._system = _system;
            tp._monitoring = _monitoring;
            tp._lastFanChange = _lastFanChange;
        }

        public void setMode(TemperatureMode mode)
        {
        }

        /// <summary>
        /// Compares thermocouple names by exact, case-sensitive equality.
        /// </summary>
        public bool usingTC(string tcName)
        {
            foreach (Thermocouple tc in _monitoring)
            {
                if (tc.Name == tcName)
                {
                    return true;
                }
            }
            return false;
        }

        public enum TemperatureStatus
        {
            Normal,
            OverTemp,
            UnderTemp
        }

        public enum TemperatureMode
        {
            Average,
            Pid,
            Max,
            Min
        }

        public override void Save(BaseDb ds, int taskId, int recipeId)
        {
            int profileId = InsertProfile(ds, Name, "Temperature Profile", taskId, recipeId);

            var sqlTempProf = @"insert into TEMPERATURE_PROFILE(SETPOINT, PROFILE_SETPOINT_TOLERANCE, PROFILE_ID, PROFILE_STARTPOINT, PROFILE_RAMPTIME, PROFILE_ISRAMP, TEMPERATURE_PROFILE_TIMESTAMP) 
                                values(@0,@1,@2,@3,@4, @5, getdate())";

            // The setpoint written here is the clamped value, and RampTime is passed as a
            // TimeSpan.
            ds.InsertRecord(sqlTempProf, Setpoint, _setpointTolerance, profileId, Startpoint, RampTime, IsRamp);
        }
    }
}
