/*
 * Polls a set of RDE devices on a timer and bins each reading by the request time shared across
 * one poll. After a set number of polls it averages the bins that every RDE answered, derives
 * ratios against the reference RDE, and either writes them to the acquisition database or keeps
 * them in an in-memory cache for the graph callback. The results dictionary is shared state: RDE
 * threads fill it, and the timer handler reads and clears it. Washer remote IO units report input
 * changes, which are stored as wash station events. The constructor's call order matters, because
 * persistence must set up the database ids before anything reads them.
 */
using System;
using System.Collections.Generic;
using Fenmelin.Database;
using Fenmelin.RDE_Client;
using Timer = System.Timers.Timer;
using Fenmelin.Database;
using System.Linq;
using System.IO;
using System.Collections.Concurrent;

namespace Fenmelin.SMS {
    public delegate void RdeConnectionChangeDelegate(RdeMetaData metaData);
    public delegate void RdeResultRecievedDelegate(string ipAddress, RdeResult result, DateTime requestTime);
    /// <summary>
    /// The results cache argument is null on the constructor's first call, and is otherwise the
    /// in-memory cache, which is only filled when no database is configured.
    /// </summary>
    public delegate void UpdateSmsGraphDelegate(BaseDb dl, int databaseId, Dictionary<DateTime, Dictionary<string, RdeResult>> resultsCache);

    public class SoilingMonitoringStation {
        private SmsConfiguration config;
        /// <summary>
        /// One thread per distinct RDE IP address, keyed by that IP.
        /// </summary>
        private Dictionary<string, RdeThread> _rdes;
        /// <summary>
        /// The outer key is the request time handed to every RDE in one poll, and the inner key is
        /// the RDE IP, so a complete bin has one entry per RDE.
        /// </summary>
        private ConcurrentDictionary<DateTime, ConcurrentDictionary<string, RdeResult>> _results = new ConcurrentDictionary<DateTime, ConcurrentDictionary<string, RdeResult>>();
        private Timer _timer;
        private RdeResultRecievedDelegate _rdeResultCallback;
        private RdeConnectionChangeDelegate _rdeConnectionChangedCallback;
        private UpdateSmsGraphDelegate _updateGraphCallback;
        private BaseDb _dl;
        /// <summary>
        /// The rde_group_id of this station; it stays null when no acquisition connection string is
        /// set.
        /// </summary>
        private int? _databaseId;
        /// <summary>
        /// Maps RDE IP to its rde_id in the database; it stays empty without a database.
        /// </summary>
        public Dictionary<string, int> RdeIds = new Dictionary<string, int>();
        private static Dictionary<int, string> RemoteIoEventCodes = new Dictionary<int,string>();
        /// <summary>
        /// The outer key is the new input state, and the inner value is the software key resolved
        /// through SetupIoEventIds to an event type id.
        /// </summary>
        private static Dictionary<bool, Dictionary<SmsRemoteIoInput, string>> IoDbKeys = new Dictionary<bool,Dictionary<SmsRemoteIoInput,string>>();
        private static Dictionary<string, int> SetupIoEventIds = new Dictionary<string,int>();
        private MoxaE1210 washerIo;
        public bool HasWasherIo;
        private bool _hasReference;
        /// <summary>
        /// Maps each washer IO unit's IP back to the RDE it belongs to, so events can be stored
        /// under that RDE's rde_id.
        /// </summary>
        private Dictionary<string, string> rdeIpFromMoxaIp = new Dictionary<string,string>();
        private Dictionary<DateTime, Dictionary<string, RdeResult>> _resultsCache = new Dictionary<DateTime, Dictionary<string, RdeResult>>();
        private MoxaE1210.InputChanged _moxaInputChangedCallback;
        public static Dictionary<string, string> WashStationSensorNames = new Dictionary<string, string>();
        public static Dictionary<string, int> WashStationSensorPositions = new Dictionary<string, int>();
        /// <summary>
        /// Counts timer ticks since results were last processed.
        /// </summary>
        private int _averageCount;

        public SoilingMonitoringStation(SmsConfiguration configuration, RdeConnectionChangeDelegate connectionChangedCallback,
            RdeResultRecievedDelegate rdeResultCallback, UpdateSmsGraphDelegate updateGraphCallback,
            MoxaE1210.InputChanged moxaInputChangedCallback, MoxaE1210.InputsRead moxaInputsReadCallback)
        {
            config = configuration;
            this._rdeConnectionChangedCallback = connectionChangedCallback;
            this._rdeResultCallback = rdeResultCallback;
            this._updateGraphCallback = updateGraphCallback;
            // This must run first: it sets _dl, _databaseId and RdeIds, which the graph callback,
            // the event key lookups and RDE connection handling all read.
            InitializePersistence();
            // Without a database, _databaseId is null and the callback receives 0.
            updateGraphCallback(_dl, _databaseId.GetValueOrDefault(), null);
            LoadRemoteIoSoftwareKeys();
            // This runs last, because it starts the acquisition timer.
            ConnectToRdes(moxaInputChangedCallback, moxaInputsReadCallback);
        }

        /// <summary>
        /// Requests for an IP that has no RDE thread are ignored.
        /// </summary>
        public void SetRdePauseStateConnection(string ipAddress, bool pause) {
            if (_rdes.ContainsKey(ipAddress)) {
                _rdes[ipAddress].SetPauseState(pause);
            }
        }

        /// <summary>
        /// Called by RDE threads. The database row is refreshed only for IPs found in RdeIds, so
        /// nothing is written without a database, and the outer callback is still forwarded.
        /// </summary>
        public void RdeConnectionChanged(RdeMetaData metaData) {
            if (RdeIds.ContainsKey(metaData.UserConfig.IpAddress)) {
                UpdateRdeInfo(RdeIds[metaData.UserConfig.IpAddress], metaData);
            }
            if (_rdeConnectionChangedCallback != null) {
                _rdeConnectionChangedCallback(metaData);
            }
        }

        /// <summary>
        /// Load software event keys and descriptions from database
        /// </summary>
        private void LoadRemoteIoSoftwareKeys() {
            // These dictionaries are static, so each new station rebuilds them and every instance
            // shares them.
            IoDbKeys[true] = new Dictionary<SmsRemoteIoInput, string>();
            IoDbKeys[false] = new Dictionary<SmsRemoteIoInput,string>();

            // starts closed
            IoDbKeys[true][SmsRemoteIoInput.WaterFlow] = "WATER_FLOW_1";
            IoDbKeys[true][SmsRemoteIoInput.WaterLevel] = "WATER_LEVEL_1";
            IoDbKeys[true][SmsRemoteIoInput.SoapFlow] = "SOAP_FLOW_1";
            IoDbKeys[true][SmsRemoteIoInput.SoapLevel] = "SOAP_LEVEL_1";

            // starts open
            IoDbKeys[false][SmsRemoteIoInput.WaterFlow] = "WATER_FLOW_0";
            IoDbKeys[false][SmsRemoteIoInput.WaterLevel] = "WATER_LEVEL_0";
            IoDbKeys[false][SmsRemoteIoInput.SoapFlow] = "SOAP_FLOW_0";
            IoDbKeys[false][SmsRemoteIoInput.SoapLevel] = "SOAP_LEVEL_0";

            // don't bother looking these events up if we don't have a database
            if (SmsConfiguration.AcquisitionDatabaseConnectionString == null) {
                return;
            }

            // Event type ids are keyed by software key; a row with a null id is stored as -1.
            var eventCache = new DataStore(_dl, @"select wash_station_event_type_id, wash_station_event_type_software_key from wash_station_event_type");
            int count = eventCache.Retrieve();
            for (int i = 0; i < count; i++) {
                string key = eventCache.GetString("wash_station_event_type_software_key", i);
                int eventId = eventCache.GetInt("wash_station_event_type_id", i, -1);
                SetupIoEventIds[key] = eventId;
            }

            // Rows come back ordered by order_id, so each key's position is its index in that
            // order; a duplicate key keeps the last name and position.
            var stationNameCache = new DataStore(_dl, "select wash_station_sensor_name, wash_station_sensor_software_key from wash_station_sensor order by order_id");
            count = stationNameCache.Retrieve();
            for (int i = 0; i < count; i++) {
                string key = stationNameCache.GetString("wash_station_sensor_software_key", i);
                WashStationSensorNames[key] = stationNameCache.GetString("wash_station_sensor_name", i);
                WashStationSensorPositions[key] = i;
            }

        }

        /// <summary>
        /// This is the input change callback given to the washer IO unit. The event row needs two
        /// lookup chains: Moxa IP to RDE IP to rde_id, and state plus input to software key to
        /// event type id. A key missing anywhere in these chains makes the dictionary indexer
        /// throw.
        /// </summary>
        private void RecordRemoteIoEvent(string ipAddress, SmsRemoteIoInput input, bool newState, bool atSoftwareStartup) {
            if (_dl != null) {
                _dl.Execute("insert into wash_station_event(rde_id, wash_station_event_timestamp, occurred_at_software_startup, wash_station_event_type_id) values(@0,@1,@2,@3)", 
                    RdeIds[rdeIpFromMoxaIp[ipAddress]], 
                    DateTime.Now, 
                    atSoftwareStartup, 
                    SetupIoEventIds[IoDbKeys[newState][input]]
                );
            }
            
            // The graph is refreshed after every IO event, not only after new readings.
            if (_updateGraphCallback != null) {
                _updateGraphCallback(_dl, _databaseId.GetValueOrDefault(), _resultsCache);
            }

            if (_moxaInputChangedCallback != null) {
                _moxaInputChangedCallback(ipAddress, input, newState, atSoftwareStartup);
            }
        }

        /// <summary>
        /// With a connection string, this finds or creates this station's rde_group row, then
        /// resolves an rde_id for every configured RDE.
        /// </summary>
        private void InitializePersistence() {
            // don't initialize any persistence if we don't have a database connection string
            if (SmsConfiguration.AcquisitionDatabaseConnectionString == null) {
                return;
            }

            _dl = new DataLayer();
            _dl.IntializeDatabaseConnection(SmsConfiguration.AcquisitionDatabaseConnectionString);
            var sms = new DataStore(_dl, @"select rde_group_id, rde_group_name, rde_group_description, rde_group_timestamp from rde_group where rde_group_name = @0");
            // Retrieve returns the row count. After inserting, the code queries again so the row
            // carries its generated id.
            if (sms.Retrieve(config.SmsName) < 1) {
                _dl.InsertRecord("insert into rde_group(rde_group_name, rde_group_description, rde_group_timestamp) values(@0, @1, getdate())", config.SmsName, config.SmsDescription);
                if (sms.Retrieve(config.SmsName) < 1) {
                    throw new FenmelinException("Could not insert new RDE group into database");
                }
            }
            else {
                // A null stored description compares as an empty string, so a configured empty
                // description does not cause an update.
                if (!sms.GetString("rde_group_description", 0, "").Equals(config.SmsDescription)) {
                    // Uh oh, the rde_group description changed, update the record.
                    sms.SetUpdateTable("rde_group");
                    sms.SetPrimaryKey("rde_group_id");
                    // Only the timestamp and the description are changed on the existing row.
                    sms.SetValue("rde_group_timestamp", 0, DateTime.Now);
                    sms.SetValue("rde_group_description", 0, config.SmsDescription);
                    sms.Save();
                }
            }

            _databaseId = sms.GetInt("rde_group_id", 0);

            foreach (RdeUserConfig rde in config.AllRdes) {
                // A null id from GetRdeId is stored as 0.
                RdeIds[rde.IpAddress] = GetRdeId(rde.IpAddress, _databaseId.GetValueOrDefault(-1), rde.Name, rde.Description).GetValueOrDefault();
            }
        }

        /// <summary>
        /// This builds one thread per unique IP; a repeated IP keeps the first thread but is still
        /// checked for reference and washer IO settings. Every RDE with a washer IO address gets a
        /// mapping from that address back to the RDE IP.
        /// </summary>
        public void ConnectToRdes(MoxaE1210.InputChanged moxaInputChangedCallback, MoxaE1210.InputsRead moxaInputsReadCallback) {
            _rdes = new Dictionary<string, RdeThread>();
            foreach (RdeUserConfig entry in config.AllRdes) {
                if (!_rdes.ContainsKey(entry.IpAddress)) {
                    _rdes[entry.IpAddress] = new RdeThread(entry, RdeResultRecieved, RdeConnectionChanged);
                }
                if (entry.IsReference) {
                    _hasReference = true;
                }

                if (entry.WasherIoConfig != null && !String.IsNullOrWhiteSpace(entry.WasherIoConfig.IpAddress)) {
                    rdeIpFromMoxaIp[entry.WasherIoConfig.IpAddress] = entry.IpAddress;
                    // RecordRemoteIoEvent is the change handler, so input changes pass through
                    // event storage before reaching the outer callback.
                    washerIo = new MoxaE1210(entry.WasherIoConfig, RecordRemoteIoEvent, moxaInputsReadCallback);
                    HasWasherIo = true;
                    _moxaInputChangedCallback = moxaInputChangedCallback;
                }
            }

            config.GetSamplingInterval();
            // A missing acquisition interval defaults to one second per poll.
            StartAcquisition(config.AcquisitionInterval ?? new TimeSpan(0, 0, 1));
        }

        /// <summary>
        /// The post-increment compares the old count. With NumberOfAveragesPerSample = 3, ticks 1
        /// to 3 see 0, 1 and 2. Tick 4 sees 3, so it processes and resets to 1, and processing then
        /// follows every third tick. Processing runs before this tick's own request, so it covers
        /// only earlier bins.
        /// </summary>
        public void TimerElapsed(object sender, EventArgs e) {
            if (_averageCount++ >= config.NumberOfAveragesPerSample) {
                _averageCount = 1;
                ProcessResults();
            }
            // All RDEs get one shared timestamp, so their answers land in the same bin.
            DateTime requestTime = DateTime.Now;
            foreach (var rde in _rdes.Values) {
                rde.Acquire(requestTime);
            }
        }

        /// <summary>
        /// This averages all complete bins per RDE, stores or caches them if irradiance allows, and
        /// then empties the bins.
        /// </summary>
        private void ProcessResults() {
            // Lump the results into lists
            var lumpedResults = new Dictionary<string, List<RdeResult>>();

            // remove results that don't contain all the rdes. It's better to be consistent than have half the RDEs in each graph.
            var concurrentResults = _results.Where(s => s.Value != null && s.Value.Count == _rdes.Count).ToDictionary(s => s.Key, p => p.Value);

            // If this turns out to be empty, it means that some of the RDEs did not return a response for the timeframe, we can't process it.
            if (concurrentResults.Count < 1)
            {
                CleanResults();
                return;
            }

            // find the average time stamp:
            DateTime avgTime = new DateTime((long)concurrentResults.Keys.Average(s => s.Ticks), DateTimeKind.Local);

            // Readings are regrouped by RDE IP across all complete bins.
            foreach (var val in concurrentResults.Values) {
                foreach (string strKey in val.Keys) {
                    if (!lumpedResults.ContainsKey(strKey)) {
                        lumpedResults[strKey] = new List<RdeResult>();
                    }
                    lumpedResults[strKey].Add(val[strKey]);
                }
            }

            // Calculate averages
            var avgResults = new Dictionary<string, RdeResult>();
            var hasValidIrradiance = false;
            foreach (var key in lumpedResults.Keys) {
                var vals = lumpedResults[key];
                // Each field is averaged over that RDE's readings in the complete bins; for
                // nullable fields, null readings are skipped by Average.
                var averagedIrradiance = new RdeResult {
                    Isc = vals.Average(s => s.Isc),
                    Irradiance = vals.Average(s => s.Irradiance),
                    Temperature = vals.Average(s => s.Temperature),
                    Pmax = vals.Average(s => s.Pmax),
                    PowerIndex = vals.Average(s => s.PowerIndex)
                };

                // One RDE above the threshold is enough to store the whole set, and a NaN
                // irradiance also counts as valid.
                if(averagedIrradiance.Irradiance > config.PauseStorageIrradianceThreshold || Double.IsNaN(averagedIrradiance.Irradiance)) {
                    hasValidIrradiance = true;
                }
                avgResults[key] = averagedIrradiance;
            }

			// When every RDE is at or below the threshold, the averages are discarded without
			// being stored or displayed.
			if(hasValidIrradiance) {
				PersistAndDisplayData(avgTime, avgResults);
			}
            
            // clear out the old results so we don't reprocess the same results
            CleanResults();
        }

        /// <summary>
        /// Each call makes a new timer; its Elapsed handler runs on thread pool threads.
        /// </summary>
        public void StartAcquisition(TimeSpan period) {
            _timer = new Timer(period.TotalMilliseconds);
            _timer.Elapsed += TimerElapsed;
            _timer.Start();
        }

        /// <summary>
        /// Every raw reading is appended before any averaging, as one comma-separated line, with a
        /// null Pmax written as 0.
        /// </summary>
        private void DumpDataToFile(string ipAddress, RdeResult result, DateTime requestTime) {
            // Don't bother if the config doesn't define a data dump file
            if (SmsConfiguration.DataDumpFilePath == null) {
                return;
            }
            // The lock serializes appends from the RDE threads that deliver results concurrently.
            lock (SmsConfiguration.DataDumpFilePath) {
                File.AppendAllText(SmsConfiguration.DataDumpFilePath,
                    String.Format("{0}, {1}, {2}, {3}, {4}, {5}\r\n",
                        ipAddress,
                        result.Irradiance,
                        result.Isc,
                        result.Temperature,
                        result.Pmax ?? 0.0,
                        requestTime.ToString()));
            }
        }

        /// <summary>
        /// Called from RDE threads for each reading; this stores the reading in its request-time
        /// bin for ProcessResults.
        /// </summary>
        private void RdeResultRecieved(string ipAddress, RdeResult result, DateTime requestTime) {
            DumpDataToFile(ipAddress, result, requestTime);
            // if we haven't grabbed any results from this time, create the time bin
            if (!_results.ContainsKey(requestTime)) {
                _results[requestTime] = new ConcurrentDictionary<string, RdeResult>();
            }

            if (_results[requestTime].ContainsKey(ipAddress)) {
                // A second answer from the same IP for the same request time is rejected with an
                // exception.
                throw new Exception("Duplicate Result Found.");
            }

            // put the result away for later processing
            _results[requestTime][ipAddress] = result;
            // The reading is already binned before the callback runs, so a failure inside the
            // callback does not lose it.
            try {
                if (_rdeResultCallback != null) {
                    _rdeResultCallback(ipAddress, result, requestTime);
                }
            }
            catch (Exception ex) {
                new FenmelinException(ex);
            }
        }

        /// <summary>
        /// Clears out the results we have been storing as they come in from the RDEs.
        /// </summary>
        private void CleanResults() {
            // This drops every bin, including incomplete ones, so a late answer for an old request
            // time starts a new bin.
            _results.Clear();
        }

        private int GetSmsResultId(int smsId, DateTime time) {
            // Returns the id that InsertRecord gives for the new rde_group_result row, which then
            // groups this sample's rde_result rows.
            return _dl.InsertRecord("insert into rde_group_result(rde_group_id, rde_group_result_timestamp) values(@0,@1)", smsId, time);
        }

        private void PersistAndDisplayData(DateTime time, Dictionary<string, RdeResult> results) {
            // Without a connection string there is no group result id, and the cache branch below
            // keeps the results instead.
            int? smsResultId = SmsConfiguration.AcquisitionDatabaseConnectionString == null ? default(int?) : GetSmsResultId(_databaseId.Value, time);
            // store the results in memory in case the acquisition database isn't configured, so we can show display results in the GUI
            if (SmsConfiguration.AcquisitionDatabaseConnectionString == null) {
                _resultsCache[time] = results;
            }
            foreach (var result in results) {
                // Calculate the ratios
                result.Value.IrradianceRatio = _hasReference ? (double?)BaseDb.SanitizeFloatingPoints(result.Value.Irradiance / results[config.ReferenceRde.IpAddress].Irradiance) : default(double?);
                result.Value.PowerIndexRatio = _hasReference ? (double?)BaseDb.SanitizeFloatingPoints(result.Value.PowerIndex / results[config.ReferenceRde.IpAddress].PowerIndex) : default(double?);

                // if the acquisition database is configured, then store the results away
                if (smsResultId != null) {
                    // One rde_result row is written per RDE, stamped with the averaged time and
                    // linked to the group result.
                    _dl.InsertRecord("insert into rde_result(rde_group_result_id, rde_id, irradiance, amperage, temperature, irradiance_ratio, power_index_ratio, rde_result_timestamp, maximum_power) values(@0,@1,@2,@3,@4,@5,@6,@7,@8)", smsResultId, RdeIds[result.Key], result.Value.Irradiance, result.Value.Isc, result.Value.Temperature, result.Value.IrradianceRatio, result.Value.PowerIndexRatio, time, result.Value.Pmax);
                }
            }
            _results[time] = null;
            if(_updateGraphCallback != null) {
                _updateGraphCallback(_dl, _databaseId.GetValueOrDefault(), _resultsCache);
            }
        }

        /// <summary>
        /// Gets the id of the RDE from the database, or inserts a new RDE if one couldn't be found.
        /// </summary>
        private int? GetRdeId(string ipAddress, int smsId, string name, string description) {
            DataStore rde = new DataStore(_dl, "select rde_id, rde_group_id, ip_address, rde_name, rde_description, rde_timestamp from rde where rde_name = @0");
            rde.SetUpdateTable("rde");
            rde.SetPrimaryKey("rde_id");
            if (rde.Retrieve(name) < 1) {
                int row = rde.Insert();
                rde.SetValue("ip_address", row, ipAddress);
                rde.SetValue("rde_name", row, name);
                rde.SetValue("rde_group_id", row, smsId);
                rde.SetValue("rde_timestamp", row, DateTime.Now);
                rde.SetUpdateTable("rde");
                rde.SetPrimaryKey("rde_id");
                rde.Save();
            
                if (rde.Retrieve(name) < 1) {
                    throw new FenmelinException("Error inserting RDE into database.");
                }
            }
            return rde.GetInt("rde_id", 0);
        }

        /// <summary>
        /// This syncs the rde row with the metadata reported on connection and records changes in
        /// rde_history.
        /// </summary>
        private void UpdateRdeInfo(int rdeId, RdeMetaData metaData) {
            var rdeConfig = new DataStore(_dl, "select rde_id, ip_address, rde_description, is_reference, serial_number, pcba_serial_number, firmware_version from rde where rde_id = @0");
            // Exactly one row is required; otherwise the method returns without writing.
            if (rdeConfig.Retrieve(rdeId) != 1) {
                new FenmelinException("Couldn't find RDE in database with id = " + rdeId);
                return;
            }

            // Until the device has reported its serial number, firmware version and PCBA serial
            // number, nothing is compared or written.
            if (metaData.SerialNumber == null || metaData.FirmwareVersion == null || metaData.PcbAserialNumber == null) {
                return;
            }

            // log the most recent change to the RDE table in the history table if there are no records in history.
            var rdeHistoryCount = new DataStore(_dl, "select case when exists(select 1 from rde_history where rde_id = @0) then 1 else 0 end as history_count");
            rdeHistoryCount.Retrieve(rdeId);
            bool rdeHistoryNeedsUpdate = rdeHistoryCount.GetInt("history_count", 0) < 1;

            // Null database values compare as an empty string or false. Any difference in these
            // six fields rewrites all of them on the row.
            if (!rdeConfig.GetString("serial_number", 0, "").Equals(metaData.SerialNumber) ||
                !rdeConfig.GetString("firmware_version", 0, "").Equals(metaData.FirmwareVersion) ||
                !rdeConfig.GetString("ip_address", 0, "").Equals(metaData.UserConfig.IpAddress) ||
                !rdeConfig.GetString("pcba_serial_number", 0, "").Equals(metaData.PcbAserialNumber) ||
                !rdeConfig.GetString("rde_description", 0, "").Equals(metaData.UserConfig.Description) ||
                !rdeConfig.GetBoolean("is_reference", 0, false).Equals(metaData.UserConfig.IsReference)) {
                rdeConfig.SetValue("serial_number", 0, metaData.SerialNumber);
                rdeConfig.SetValue("pcba_serial_number", 0, metaData.PcbAserialNumber);
                rdeConfig.SetValue("firmware_version", 0, metaData.FirmwareVersion);
                rdeConfig.SetValue("ip_address", 0, metaData.UserConfig.IpAddress);
                rdeConfig.SetValue("rde_description", 0, metaData.UserConfig.Description);
                rdeConfig.SetValue("is_reference", 0, metaData.UserConfig.IsReference);
                rdeConfig.SetPrimaryKey("rde_id");
                rdeConfig.SetUpdateTable("rde");
                rdeConfig.Save();
                rdeHistoryNeedsUpdate = true;
            }

            // we need to create an update history
            if (rdeHistoryNeedsUpdate) {
                _dl.InsertRecord("insert into rde_history(rde_id, ip_address, rde_description, is_reference, serial_number, pcba_serial_number, firmware_version, rde_history_timestamp) values(@0,@1,@2,@3,@4,@5,@6, getdate())",
                    rdeId, metaData.UserConfig.IpAddress, metaData.UserConfig.Description, metaData.UserConfig.IsReference, metaData.SerialNumber, metaData.PcbAserialNumber, metaData.FirmwareVersion);
            }
            
        }
    }
}
