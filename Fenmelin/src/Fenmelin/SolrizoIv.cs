/*
 * Wraps one networked IV measurement device and records its test activity in a database. The
 * constructor and Initialize configure the device object; Connect, ResetConnection and Disconnect
 * (in the finalizer) manage its link; ExecuteCommand sends commands through it. For storage,
 * GetDatabaseId finds or creates the IV_SYSTEM row keyed by IpAddress, GetChannelDatabaseId finds
 * or creates channel rows under it, and GetIvResult chains both to find or create an
 * IV_TEST_EXECUTION per task, channel and command before inserting an IV_RESULT row. GetDatabaseId
 * must run before any channel lookup, because channel queries filter on _databaseId, which stays
 * -1 until then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fenmelin;
using Fenmelin.Analysis;
using Fenmelin.SolreNix_System;
using Fenmelin.Database;
using SolreNix.SystemB;
using static SolreNix.SystemB.Communication.UdpComm;
using Fenmelin.UI;

namespace Fenmelin
{
    public class SolrizoIv
    {

        /// <summary>
        /// Device object; the finalizer sets it to null, which IsConnected and SetIpAddress check
        /// before touching it.
        /// </summary>
        private SolreNix_System.SolreNix _ivsystem;
        public string IpAddress = String.Empty;
        

        public ApplicationConfiguration ApplicationConfiguration;

        /// <summary>
        /// -1 means the IV_SYSTEM row has not been looked up yet; GetDatabaseId replaces it with
        /// the row id and then reuses it.
        /// </summary>
        private int _databaseId = -1;

        public HashSet<int> CurrentResultIds = new HashSet<int>();

        /// <summary>
        /// Cache of IV_TEST_EXECUTION ids nested as task execution id, then channel database id,
        /// then command. GetIvTestExecution clears it whenever a new task id arrives, so it holds
        /// at most one task at a time.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<SystemCommand, int>>> _ivTestExecutionIds = new Dictionary<int, Dictionary<int, Dictionary<SystemCommand, int>>>();
        /// <summary>
        /// May be null; keys are one-based channel indexes, as GetIvResult looks them up.
        /// </summary>
        private Dictionary<int, int> _ivChannelToChamberDutMap; //this maps the iv chan index to the chamber dut index if they are not in the same order
        /// <summary>
        /// Maps CHANNEL_INDEX to IV_SYSTEM_CHANNEL_ID for this system; null means the map must be
        /// reloaded from the database on next use.
        /// </summary>
        private Dictionary<int, int> ChannelDatabaseIds;
        

        /// <summary>
        /// Only stores settings on the device object; the IP address reaches the device later
        /// through Initialize or SetIpAddress, and no connection is opened here.
        /// </summary>
        public SolrizoIv(string ip, int controlPort, bool isPcControlled, bool darkIvIsTesterSource, bool lightIvIsTesterSource, 
                       ApplicationConfiguration appConfig, Dictionary<int, int> ivChannelToChamberDutMap)
        {
            // Plugin IV into chamber.
            _ivsystem = new SolreNix_System.SolreNix();
            _ivsystem.PcControl = isPcControlled;
            _ivsystem.UdpLocalPort = controlPort;

            _ivsystem.DarkIvIsTesterSource = darkIvIsTesterSource;
            _ivsystem.LightIvIsTesterSource = lightIvIsTesterSource;

            _ivChannelToChamberDutMap = ivChannelToChamberDutMap;

            IpAddress = ip;

            ApplicationConfiguration = appConfig;
        }

        public NetworkSettingsCompatibleResult TestIvConnection()
        {
            return _ivsystem.TestIvConnection();
        }

        /// <summary>
        /// Returns the IV_SYSTEM id for IpAddress, inserting a new row if none exists, and caches
        /// it in _databaseId for later calls and for channel queries.
        /// </summary>
        public int GetDatabaseId(BaseDb dl) 
        {
            if (_databaseId < 0)
            {
                string d = "select IV_SYSTEM_ID from IV_SYSTEM where IV_SYSTEM_IP = @0";
                DataStore dataIds = new DataStore(dl, d);
                int n = dataIds.Retrieve(new object[]{IpAddress});
                // If several rows share the IP, the loop leaves the id of the last row returned.
                for (int i = 0;i < n;i++)
                {
                    _databaseId = dataIds.GetInt("IV_SYSTEM_ID", i, -1);
                }
                if (_databaseId < 0)
                {
                    // The value returned by InsertRecord becomes the cached system id.
                    _databaseId = dl.InsertRecord("insert into IV_SYSTEM(IV_SYSTEM_IP, IV_SYSTEM_TIMESTAMP) values(@0,@1)", new object[]{IpAddress, DateTime.Now});
                }
            }
            return _databaseId;
        }

        /// <summary>
        /// Returns the IV_SYSTEM_CHANNEL id for a one-based channel under the cached system id. On
        /// a miss it inserts the channel row, drops the cached map and calls itself, so the reload
        /// picks up the new row.
        /// </summary>
        public int GetChannelDatabaseId(BaseDb dl, int oneBasedChannelIndex)
        {
            if (ChannelDatabaseIds == null)
            {
                ChannelDatabaseIds = new Dictionary<int, int>();
                var d = "select IV_SYSTEM_CHANNEL_ID, CHANNEL_INDEX from IV_SYSTEM_CHANNEL where IV_SYSTEM_ID = @0";
                DataStore dataIds = new DataStore(dl, d);
                var n = dataIds.Retrieve(new object[] { _databaseId });
                for (int i = 0; i < n; i++)
                {
                    // A null column reads as -1, so a row with a missing index is stored under key
                    // -1.
                    ChannelDatabaseIds[dataIds.GetInt("CHANNEL_INDEX", i, -1)] = dataIds.GetInt("IV_SYSTEM_CHANNEL_ID", i, -1);
                }
            }

            if (!ChannelDatabaseIds.ContainsKey(oneBasedChannelIndex))
            {
                // Checks the IV_SYSTEM row for _databaseId before adding a channel under it; if a
                // returned count differs from 1 the method returns -1 and inserts nothing.
                var channelsAtOneBasedIndex = "select count(*) as NUMBER_OF_CHANNELS from IV_SYSTEM where IV_SYSTEM_ID = @0";
                DataStore dataIds = new DataStore(dl, channelsAtOneBasedIndex);
                var count = dataIds.Retrieve(new object[] { _databaseId });
                for (int i = 0; i < count; i++)
                {
                    if (dataIds.GetInt("NUMBER_OF_CHANNELS", i, -1) != 1)
                    {
                        new FenmelinException("No Iv system found with id" + _databaseId.ToString());
                        return -1;
                    }
                }
                dl.Execute("insert into IV_SYSTEM_CHANNEL(IV_SYSTEM_ID, CHANNEL_INDEX, IV_SYSTEM_CHANNEL_TIMESTAMP) values(@0,@1,@2)", new object[] { _databaseId, oneBasedChannelIndex, DateTime.Now });
                // Clearing the map forces the recursive call to re-query, so the id of the row
                // just inserted is read back from the database.
                ChannelDatabaseIds = null;
                return GetChannelDatabaseId(dl, oneBasedChannelIndex);
            }
            return ChannelDatabaseIds[oneBasedChannelIndex];
        }

        /// <summary>
        /// Returns the IV_TEST_EXECUTION id for a task, channel and command, creating and caching
        /// the row on first use. Returns null when no task id is given.
        /// </summary>
        private int? GetIvTestExecution(BaseDb dl, int? taskExecutionId, int channelDbId, SystemCommand command, string dutId, int chamberDutLocation)
        {
            if (!taskExecutionId.HasValue)
            {
                return null;
            }

            if (!_ivTestExecutionIds.ContainsKey(taskExecutionId.Value))
            {
                // A different task id discards every cached entry of the previous task, so later
                // lookups for that older task find nothing and return early.
                _ivTestExecutionIds.Clear();
                _ivTestExecutionIds[taskExecutionId.Value] = new Dictionary<int, Dictionary<SystemCommand, int>>();
            }

            if (!_ivTestExecutionIds[taskExecutionId.Value].ContainsKey(channelDbId))
            {
                _ivTestExecutionIds[taskExecutionId.Value][channelDbId] = new Dictionary<SystemCommand, int>();
            }

            if (!_ivTestExecutionIds[taskExecutionId.Value][channelDbId].ContainsKey(command))
            {
                // Commands not listed in the switch keep an empty string, which is still stored as
                // the TEST_MODE parameter.
                var testMode = "";
                try
                {
                    switch (command)
                    {
                        case SystemCommand.SAMPLE_TRACK:
                            testMode = "SAMPLE";
                            break;
                        case SystemCommand.INTERVAL_IV:
                            testMode = "IV CURVE";
                            break;
                        case SystemCommand.CURRENT_TRACK:
                            testMode = "CURRENT TRACK";
                            break;
                        case SystemCommand.VOLTAGE_TRACK:
                            testMode = "VOLTAGE TRACK";
                            break;
                        case SystemCommand.VOC_TRACK:
                            testMode = "VOC TRACK";
                            break;
                        case SystemCommand.ISC_TRACK:
                            testMode = "ISC TRACK";
                            break;
                        case SystemCommand.MPP_TRACK:
                            testMode = "MPP TRACK";
                            break;
                    }
                }
                catch (Exception e)
                {
                    new FenmelinException(e);
                }

                var testExecutionId = dl.InsertRecord("insert into IV_TEST_EXECUTION(IV_TEST_EXECUTION_TIMESTAMP, IV_SYSTEM_CHANNEL_ID, TASK_EXECUTION_ID, DUT_ID, CHAMBER_DUT_LOCATION) values(@0,@1,@2,@3,@4)",
                      new object[] { DateTime.Now, channelDbId, taskExecutionId, dutId, chamberDutLocation });
                // Cached before the parameter insert, so a failure there still leaves the
                // execution row reusable for later results.
                _ivTestExecutionIds[taskExecutionId.Value][channelDbId][command] = testExecutionId;

                try
                {
                    // The parameter id comes from a subquery on SETUP_PARAMETER by the name
                    // TEST_MODE, so no separate lookup is needed.
                    dl.InsertRecord("insert into IV_TEST_PARAMETER(IV_TEST_EXECUTION_ID, IV_TEST_PARAMETER_VALUE, IV_TEST_PARAMETER_TIMESTAMP, PARAMETER_ID) values(@0,@1,@2, (select PARAMETER_ID from SETUP_PARAMETER where PARAMETER_NAME = 'TEST_MODE'))",
                         new object[] { testExecutionId, testMode, DateTime.Now });

                }
                catch (Exception e )
                {
                    new FenmelinException(e);
                }
            }

            return _ivTestExecutionIds[taskExecutionId.Value][channelDbId][command];
        }

        /// <summary>
        /// Rewrites DUT_ID on every cached execution of this task and channel, across all commands.
        /// Returns without changes when the task or channel is not in the cache.
        /// </summary>
        public void UpdateTestExecutionDutIds(BaseDb dl, int taskExecutionId, int channel, string dutId) 
        {
            if (!_ivTestExecutionIds.ContainsKey(taskExecutionId))
            {
                new FenmelinException("Missing task execution id in dictionary: " + taskExecutionId.ToString());
                return;
            }
            
            // channel is treated as one-based here, the same as in GetIvResult.
            var channelDbId = GetChannelDatabaseId(dl, channel);
            if (!_ivTestExecutionIds[taskExecutionId].ContainsKey(channelDbId))
            {
                new FenmelinException("Missing channel " + channel.ToString() + ", db key " + channelDbId.ToString() + " in dictionary.");
                return;
            }

            foreach (var testExecutionId in _ivTestExecutionIds[taskExecutionId][channelDbId].Values)
            {
                 dl.Execute("update IV_TEST_EXECUTION set DUT_ID = @0 where IV_TEST_EXECUTION_ID = @1",
                      new object[] { dutId, testExecutionId });
            }
        }

        /// <summary>
        /// Stores one IV measurement row and returns its new id, handing back the linked execution
        /// id through ivTestExecutionId. The three lookups must run in this order, because each
        /// uses the id produced by the step before.
        /// </summary>
        public int GetIvResult(BaseDb dl, int taskExecutionId, int oneBasedChannelIndex, SystemCommand command, string dutId, double moduleTemperature, double chamberIntensity, out int? ivTestExecutionId, RefCellData refCellData, double refCellTemp)
        {
            GetDatabaseId(dl);
            var ivChanDbId = GetChannelDatabaseId(dl, oneBasedChannelIndex);
            ivTestExecutionId = null;

            // Defaults to the channel index itself; for example, with a map entry 3 to 5, channel
            // 3 is recorded at chamber location 5, while an unmapped channel 4 stays at 4.
            int chamberDutLocation = oneBasedChannelIndex;
            if (_ivChannelToChamberDutMap != null && _ivChannelToChamberDutMap.ContainsKey(oneBasedChannelIndex))
            {
                chamberDutLocation = _ivChannelToChamberDutMap[oneBasedChannelIndex];
            }
            ivTestExecutionId = GetIvTestExecution(dl, taskExecutionId, ivChanDbId, command, dutId, chamberDutLocation);

            // Reference cell voltage, current, both RTD resistances and thermocouple reading come
            // from refCellData, while the calibrated temperature comes from the separate
            // refCellTemp argument.
            return dl.InsertRecord(@"insert into IV_RESULT(IV_RESULT_TIMESTAMP, IV_TEST_EXECUTION_ID, MODULE_TEMPERATURE, CHAMBER_LIGHT_INTENSITY,    
                                                          REF_CELL_VOLTAGE, REF_CELL_CURRENT, REF_CELL_RTD_3_WIRE_RESISTANCE, REF_CELL_RTD_4_WIRE_RESISTANCE,
                                                          REF_CELL_TC_TEMPERATURE, REF_CELL_CALIBRATED_TEMPERATURE)
                                    values(@0,@1,@2,@3,@4,@5,@6,@7,@8,@9)",
                            new object[] { DateTime.Now, ivTestExecutionId, moduleTemperature, chamberIntensity, refCellData.V, refCellData.I,  refCellData.Rtd3, refCellData.Rtd4, refCellData.TC, refCellTemp });
        }

        /// <summary>
        /// Returns the execution id of a tracking command run on this channel for this task, or
        /// null if none is cached. SAMPLE_TRACK and INTERVAL_IV are skipped; if several tracking
        /// commands exist, the first in the dictionary's enumeration order wins.
        /// </summary>
        public int? GetTestResultForTracking(BaseDb dl, int taskExecutionId, int oneBasedChannel)
        {
            // Runs before the cache checks, so it can insert a channel row even when the method
            // then returns null.
            var channelDbId = GetChannelDatabaseId(dl, oneBasedChannel);
            if (!_ivTestExecutionIds.ContainsKey(taskExecutionId))
            {
                return null;
            }

            if (!_ivTestExecutionIds[taskExecutionId].ContainsKey(channelDbId))
            {
                return null;
            }

            foreach (var entry in _ivTestExecutionIds[taskExecutionId][channelDbId].Keys)
            {
                switch (entry)
                {
                    case SystemCommand.MPP_TRACK:
                    case SystemCommand.VOLTAGE_TRACK:
                    case SystemCommand.VOC_TRACK:
                    case SystemCommand.CURRENT_TRACK:
                    case SystemCommand.ISC_TRACK:
                        return _ivTestExecutionIds[taskExecutionId][channelDbId][entry];
                }
            }

            return null;
        }

        public CommandResponse ExecuteCommand(UdpCommand command)
        {
            // Passes the command straight to the device and returns its response unchanged.
            return _ivsystem.Execute(command);
        }

        /**
            * Apply the configured IP address and
            * model to the IV system.
            */
        public void Initialize()
        {
            // Exceptions are caught here, so a failed setup does not stop the caller; the model is
            // fixed to Iv101 whatever device is attached.
            try
            {
                _ivsystem.IpAddress = IpAddress;

                _ivsystem.SetName(IpAddress);
                _ivsystem.Model = IvSystemModelEnum.Iv101;
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
        }

        ~SolrizoIv()
        {
            try
            {
                // Runs during garbage collection, so the disconnect happens whenever the object is
                // collected rather than at a chosen point.
                _ivsystem.Disconnect();
                _ivsystem = null;
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
        }

        /**
             * Change the ip address of the IV. This method
             * does not require a call to initialize, since the
             * UDPClient is destroyed and rebuilt when ready to connect
             * at the given IP
             */
        public void SetIpAddress(string ip)
        {
            // The field is updated even if the device object is gone, so a later use still sees
            // the new address.
            IpAddress = ip;
            if (_ivsystem != null)
            {
                _ivsystem.IpAddress = ip;
                _ivsystem.SetName(ip);
            }
        }

        /**
             * Getter for the connection status
             */ 
        public virtual bool IsConnected()
        {
            return (_ivsystem != null && _ivsystem.Connected);
        }

        /**
             * Getter for the dictionary of currents/scales
             */
        public virtual Dictionary<int, string> GetCurrentScales()
        {
            return _ivsystem.CurrentScales;
        }

        /**
             * Getter for the dictionary of voltages/scales
             */
        public virtual Dictionary<int, string> GetVoltageScales()
        {
            return _ivsystem.VoltageScales;
        }

        public virtual void ResetConnection()
        {
            try
            {
                // Disconnecting first only when connected lets the same call serve both a fresh
                // connect and a reconnect.
                if (_ivsystem.Connected)
                {
                    _ivsystem.Disconnect();
                }

                _ivsystem.Connect();
            }
            catch (Exception e)
            {
                new FenmelinException(e);
                // After a failure the method waits one second and returns without retrying; the
                // caller decides whether to try again.
                System.Threading.Thread.Sleep(1000);
            }
        }

        public virtual void Connect()
        {
            _ivsystem.Connect();
        }

        public virtual void LaunchEngMode()
        {
            // manual dispatch since we dont' care about system order or @ actual dispatch time.

            var thr = new System.Threading.Thread(() =>
            {
                // The engineering form talks to the device over the same UDP client this class
                // uses, and Application.Run blocks this thread until the form closes.
                Application.Run(new Iv300Engineering(_ivsystem.GetUdpClient()));
            });

            // Windows Forms needs a single-threaded apartment, and this must be set before Start
            // or it has no effect.
            thr.SetApartmentState(System.Threading.ApartmentState.STA);
            thr.Start();
        }
    }
}
