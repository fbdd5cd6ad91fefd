/*
 * Polls four digital inputs of a Modbus remote I/O unit on a background thread: water flow, water
 * level, soap level and soap flow. It reports each change through the InputChanged callback and
 * calls the InputsRead callback after each full pass. The constructor starts the thread only when
 * the config has an IP address, and Disconnect stops the loop at its next check. In fake mode
 * there is no Modbus traffic and the inputs are toggled at random instead. The public boolean
 * fields hold the last known states and are written by the polling thread, which is also the
 * thread the callbacks run on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Fenmelin.Modbus;

namespace Fenmelin.SMS
{
    public class MoxaE1210 {
        private ModbusClient _client;
        private string _ipAddress;

        public bool WaterFlow;
        public bool WaterLevelLow;
        public bool SoapFlow;
        public bool SoapLevelLow;

        private InputChanged _inputChangedCallback;
        private InputsRead _inputsReadCallback;
        private bool _isFake;
        private bool _liveOn = true;

        /// <summary>
        /// Maps each input to its discrete-input address on the unit, 0 to 3.
        /// </summary>
        private Dictionary<SmsRemoteIoInput, ushort> _moxaInputs = new Dictionary<SmsRemoteIoInput, ushort>() {
            { SmsRemoteIoInput.WaterFlow, 0 },
            { SmsRemoteIoInput.WaterLevel, 1 },
            { SmsRemoteIoInput.SoapLevel, 2 },
            { SmsRemoteIoInput.SoapFlow, 3 }
        };

        /// <summary>
        /// atSoftwareStartup is true for reports made during the first pass, and those reports are
        /// sent whether or not the value changed.
        /// </summary>
        public delegate void InputChanged(string ipAddress, SmsRemoteIoInput input, bool newState, bool atSoftwareStartup);
        public delegate void InputsRead(string ipAddress, DateTime readTime);

        public MoxaE1210(WasherIoConfig config, InputChanged inputChangedCallback, InputsRead inputsReadCallback) {
            // Only the change callback is required; the per-pass InputsRead callback may be null
            // and is checked before each call.
            if (inputChangedCallback == null) {
                throw new ArgumentNullException();
            }
            _isFake = config.IsFake;
            _inputChangedCallback = inputChangedCallback;
            _inputsReadCallback = inputsReadCallback;

            // config
            if (!string.IsNullOrWhiteSpace(config.IpAddress)) {
                _client = new ModbusClient();
                _ipAddress = config.IpAddress;
                Thread thread = new Thread(() => { Run(); });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public void Disconnect() {
            _liveOn = false;
        }

        private void Run() {            
            // Waits two seconds before the first poll.
            Thread.Sleep(2000);
            bool firstLoop = true;
            while (_liveOn) {
                try {
                    if (!_isFake) {                        
                        Thread.Sleep(200);
                        // When not connected, one connect attempt is made, any failure is ignored
                        // and the pass restarts, so reconnects are retried about every 200 ms.
                        if (!_client.IsConnected()) {
                            try {
                                _client.Connect(_ipAddress);
                            }
                            catch {
                            }
                            continue;
                        }
                    }
                    if (!_isFake) {
                        Thread.Sleep(100);
                        bool newVal;

                        // A discrete input reading 1 sets the flag and any other value clears it.
                        // On the first pass every input is reported even if its value matches the
                        // false default.
                        newVal = _client.ReadDiscreteInput(_moxaInputs[SmsRemoteIoInput.WaterLevel]) == (ushort)1;
                        if (newVal != WaterLevelLow || firstLoop) {
                            WaterLevelLow = newVal;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.WaterLevel, newVal, firstLoop);
                        }
                        newVal = _client.ReadDiscreteInput(_moxaInputs[SmsRemoteIoInput.SoapLevel]) == (ushort)1;
                        if (newVal != SoapLevelLow || firstLoop) {
                            SoapLevelLow = newVal;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.SoapLevel, newVal, firstLoop);
                        }
                        newVal = _client.ReadDiscreteInput(_moxaInputs[SmsRemoteIoInput.SoapFlow]) == (ushort)1;
                        if (newVal != SoapFlow || firstLoop) {
                            SoapFlow = newVal;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.SoapFlow, newVal, firstLoop);
                        }
                        newVal = _client.ReadDiscreteInput(_moxaInputs[SmsRemoteIoInput.WaterFlow]) == (ushort)1;
                        if (newVal != WaterFlow || firstLoop) {
                            WaterFlow = newVal;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.WaterFlow, newVal, firstLoop);
                        }
                        if (_inputsReadCallback != null) {
                            _inputsReadCallback(_ipAddress, DateTime.Now);
                        }
                    }
                    else {
                        // Seeded from the current millisecond on each pass. Each input flips with
                        // a 1% chance per pass, so at roughly 50 ms per pass a given input toggles
                        // about every 100 passes, near five seconds. On the first pass all four
                        // flip from false to true and are reported.
                        Random rand = new Random(DateTime.Now.Millisecond);
                        if (rand.NextDouble() < 0.01 || firstLoop) {
                            WaterFlow = !WaterFlow;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.WaterFlow, WaterFlow, firstLoop);
                        }
                        if (rand.NextDouble() < 0.01 || firstLoop) {
                            SoapFlow = !SoapFlow;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.SoapFlow, SoapFlow, firstLoop);
                        }
                        if (rand.NextDouble() < 0.01 || firstLoop) {
                            WaterLevelLow = !WaterLevelLow;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.WaterLevel, WaterLevelLow, firstLoop);
                        }
                        if (rand.NextDouble() < 0.01 || firstLoop) {
                            SoapLevelLow = !SoapLevelLow;
                            _inputChangedCallback(_ipAddress, SmsRemoteIoInput.SoapLevel, SoapLevelLow, firstLoop);
                        }
                        Thread.Sleep(50);
                        if (_inputsReadCallback != null) {
                            _inputsReadCallback(_ipAddress, DateTime.Now);
                        }
                    }
                    // Cleared only after a pass completes. If a read throws first, the next pass
                    // again reports every input as at startup.
                    firstLoop = false;
                } catch (Exception E) {
                    // The exception is handed to FenmelinException's constructor and the loop goes
                    // on to the next pass. Inputs after the failing read are not updated in that
                    // pass.
                    new FenmelinException(E);
                }
            }
        }
    }
}
