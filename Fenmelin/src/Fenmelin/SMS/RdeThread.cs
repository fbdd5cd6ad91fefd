/*
 * Runs one background worker per RDE300 device that connects, reads a fixed set of registers when
 * asked and reports the values through callbacks. A caller arms a reading with Acquire; the worker
 * loop sees the pending timestamp, connects if needed, reads the registers and passes the
 * timestamp back with the result. Pausing makes the loop drop the connection, and SetPauseState
 * blocks until that is done. Simulated mode goes through the same steps with random delays and no
 * network traffic. Connection changes are reported through a second callback carrying device
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;

using System.Threading;

using Fenmelin.Modbus;

namespace Fenmelin.SMS
{
    class RdeThread
    {
        /// <summary>
        /// Timestamp of the pending reading, set by Acquire and cleared by the worker once a result
        /// has been delivered; null means nothing is requested.
        /// </summary>
        private DateTime? _currentDateTime;
        private Thread _thread;
        private Rde300Client _rde;
        private string _ipAddress;
        /// <summary>
        /// Connection state as last reported to the connection-change callback, which is not always
        /// the client's own state.
        /// </summary>
        private bool _connected;
        private RdeResultRecievedDelegate _resultCallback;
        /// <summary>
        /// Checked at the top of every loop pass, so clearing it stops the worker after its current
        /// pass.
        /// </summary>
        private bool _liveOn = true;
        private bool _isFake = true;
        /// <summary>
        /// Cached by GetRdeMetadata and sent with the next successful connection; these stay null
        /// until that method has run once.
        /// </summary>
        private string _firmwareVersion;
        private string _serialNumberRde;
        private string _serialNumberPcba;
        private bool _paused;
        private RdeUserConfig _rdeUserConfig;
        private RdeConnectionChangeDelegate _connectionChangedCallback;
  
        /// <summary>
        /// The worker thread starts here, so the register map and callbacks must be set before
        /// Start is called.
        /// </summary>
        public RdeThread(RdeUserConfig config, RdeResultRecievedDelegate resultCallback, RdeConnectionChangeDelegate connectionChangedCallback)
        {
            _registersToRead = new Dictionary<Rde300Registers.RegisterAddress, RdeRegister>();
            Rde300Registers registers = new Rde300Registers();
            var registersToRead = new HashSet<Rde300Registers.RegisterAddress>
            {
                Rde300Registers.RegisterAddress.Irradiance,
                Rde300Registers.RegisterAddress.ShortCircuitCurrent,
                Rde300Registers.RegisterAddress.PvTemperature,
                Rde300Registers.RegisterAddress.Pmax,
                Rde300Registers.RegisterAddress.SoilingRatio,
                Rde300Registers.RegisterAddress.IscIndex,
                Rde300Registers.RegisterAddress.PowerIndex,
            };
            // Maps each wanted address to its register definition, taken from the entry keyed 1 of
            // the register map, so results can later be looked up by address.
            foreach (Rde300Registers.RegisterAddress address in registersToRead)
            {
                _registersToRead[address] = registers.RegisterMap[1][address];
            }
            _rdeUserConfig = config;
            _isFake = config.IsFake;
            _ipAddress = config.IpAddress;
            _resultCallback = resultCallback;
            _connectionChangedCallback = connectionChangedCallback;
            _thread = new Thread(run);
            // As a background thread it does not keep the process alive on exit.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void Kill()
        {
            _liveOn = false;
        }

        public string IpAddress()
        {
            return _ipAddress;
        }

        /// <summary>
        /// Setting a new timestamp before the worker has cleared the previous one replaces it, so
        /// only one result is delivered for both calls.
        /// </summary>
        public void Acquire(DateTime timestamp)
        {
            _currentDateTime = timestamp;
        }

        public void SetPauseState(bool pause)
        {
            _paused = pause;
            // Waits for the worker loop to clear _connected, which it does only while paused, so
            // this call returns once the device is released. If nothing was connected it returns
            // at once.
            if (pause)
            {
                DateTime time = DateTime.Now + new TimeSpan(0, 0, 20);
                while (_connected)
                {
                    Thread.Sleep(1);
                }
            }
        }

        private Dictionary<Rde300Registers.RegisterAddress, RdeRegister> _registersToRead;

        /// <summary>
        /// Shared by every instance, and seeded with the current millisecond (0 to 999).
        /// </summary>
        private static Random r = new Random(DateTime.Now.Millisecond);

        public void run()
        {
            // Delays the first connection attempt by three seconds after construction.
            Thread.Sleep(3000);
            while (_liveOn)
            {
                try
                {
                    Thread.Sleep(1);
                    // While paused the loop only tears the connection down and then keeps
                    // spinning, so any pending timestamp waits until the pause ends.
                    if (_paused)
                    {
                        if (_connected)
                        {
                            if (_isFake)
                            {
                                Thread.Sleep(500);
                                _connected = false;
                            }
                            else
                            {
                                try
                                {
                                    _rde.Disconnect();
                                    // If Disconnect throws, _connected stays true and the next
                                    // pass tries again, which keeps SetPauseState waiting.
                                    _connected = false;
                                }
                                catch
                                {
                                }
                            }
                        }
                        continue;
                    }
                    if (_rde == null)
                    {
                        _rde = new Rde300Client();
                    }
                    if(_currentDateTime !=null)
                    {
                        if (_isFake)
                        {
                            if (!_connected)
                            {
                                // Simulated connect takes a random 0 to 2000 ms, for example 0.25
                                // gives 500 ms.
                                Thread.Sleep((int)(r.NextDouble() * 2000));
                                _connected = true;
                                RdeMetaData rdeMetaData = new RdeMetaData();
                                rdeMetaData.UserConfig = _rdeUserConfig;
                                rdeMetaData.Connected = true;
                                rdeMetaData.SerialNumber = "123456";
                                rdeMetaData.PcbAserialNumber = "543251";
                                rdeMetaData.FirmwareVersion = "3.0.0.1";
                                _connectionChangedCallback(rdeMetaData);
                            }
                        }
                        else
                        {
                            if (!_rde.IsConnected())
                            {
                                // Reports the drop only once, on the change from connected to not
                                // connected.
                                if (_connected)
                                {
                                    _connected = false;
                                    RdeMetaData rdeMetaData = new RdeMetaData();
                                    rdeMetaData.UserConfig = _rdeUserConfig;
                                    rdeMetaData.Connected = false;
                                    _connectionChangedCallback(rdeMetaData);
                                }
                                try
                                {
                                    _rde.Connect(_ipAddress);
                                    if (_rde.IsConnected())
                                    {
                                        _connected = true;
                                        RdeMetaData rdeMetaData = new RdeMetaData();
                                        rdeMetaData.UserConfig = _rdeUserConfig;
                                        rdeMetaData.Connected = true;
                                        // Serial numbers and firmware come from the previous
                                        // GetRdeMetadata call, so the first connection reports
                                        // whatever those fields held before, null if it has never
                                        // run.
                                        rdeMetaData.SerialNumber = _serialNumberRde;
                                        rdeMetaData.PcbAserialNumber = _serialNumberPcba;
                                        rdeMetaData.FirmwareVersion = _firmwareVersion;
                                        _connectionChangedCallback(rdeMetaData);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failed connect leaves _currentDateTime set, so the same
                                    // reading is tried again on the next pass.
                                    continue;
                                }
                            }
                        }
                        // Random wait of up to 200 ms before reading, for example 0.5 gives 100
                        // ms.
                        Thread.Sleep((int)(200 * r.NextDouble()));
                        // Simulated mode has no device to read, so it reports the register map's
                        // default values, as the simulated RDE300 does.
                        Dictionary<RdeRegister, object> result = _isFake ? _registersToRead.Values.ToDictionary(reg => reg, reg => reg.DefaultValue) : _rde.ReadRegisters(_registersToRead.Values.ToList());
                        // Metadata is read only for real devices and only when an acquisition
                        // database connection string is configured.
                        if (!_isFake && SmsConfiguration.AcquisitionDatabaseConnectionString != null)
                        { 
                            GetRdeMetadata();
                        }

                        // A null result keeps the pending timestamp and the open connection, so
                        // the next pass reads again without reconnecting.
                        if (result == null)
                        {
                            continue;
                        }
                        if (_resultCallback != null)
                        {
                            RDE_Client.RdeResult rdeResult = new RDE_Client.RdeResult();
                            // Each value is unboxed straight to float, so a register value boxed
                            // as any other type throws InvalidCastException, which the outer catch
                            // handles while the timestamp is still pending.
                            rdeResult.Irradiance = (float)result[_registersToRead[Rde300Registers.RegisterAddress.Irradiance]];
                            rdeResult.Isc = (float)result[_registersToRead[Rde300Registers.RegisterAddress.ShortCircuitCurrent]];
                            rdeResult.Temperature = (float)result[_registersToRead[Rde300Registers.RegisterAddress.PvTemperature]];
                            rdeResult.Pmax = (float)result[_registersToRead[Rde300Registers.RegisterAddress.Pmax]];
                            rdeResult.PowerIndex = (float)result[_registersToRead[Rde300Registers.RegisterAddress.PowerIndex]];
                            _resultCallback(_ipAddress, rdeResult, _currentDateTime.Value);
                        }
                        // Clearing the timestamp here is what makes each Acquire produce a single
                        // reading.
                        _currentDateTime = null;
                        if (!_isFake)
                        {
                            // The client is closed after every reading, so each acquisition on a
                            // real device opens a new connection.
                            _rde.Disconnect();
                        }
                    }
                }
                catch (Exception e)
                {
                    // The failure is wrapped and the loop carries on with the next pass.
                    new FenmelinException(e);
                }
            }
        }

        /// <summary>
        /// Reads the two serial numbers and the firmware version over the current connection and
        /// caches them for the next connection report.
        /// </summary>
        private void GetRdeMetadata()
        {
            _serialNumberRde = _rde.ReadRegister<string>(Rde300Registers.RegisterAddress.RdeSn);
            _serialNumberPcba = _rde.ReadRegister<string>(Rde300Registers.RegisterAddress.PcbaSn);
            _firmwareVersion = _rde.ReadFirmwareVersion();
        }
    }
}
