/*
 * Exchanges Modbus RTU frames with one device over a serial port. The constructor turns a
 * data-format choice into parity, data bits and stop bits, and Connect opens a SerialPort with
 * them. Reads and writes build a ModbusFrame and pass it to SendFrame, which writes the RTU bytes
 * and collects reply bytes until a complete frame arrives or the timeout passes. ReadRegister then
 * sets ReadTimeout and CrcError and decodes the big-endian payload into the requested type.
 * Connect must open the port before any exchange, and dataError holds the text of the last open
 * failure or serial error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;

namespace Fenmelin.Modbus
{
    public class ModbusRTUClient
    {
        /// <summary>
        /// Enumeration describing the RTU Data format
        /// </summary>
        public enum RtuDataFormat
        {
            /// <summary>
            /// Each member names 8 data bits, a parity (None, Even or Odd) and a stop-bit count,
            /// which the constructor's switch maps to SerialPort settings.
            /// </summary>
            EightN1,
            EightN2,
            EightE1,
            EightO1
        }

        // set when the last read timed out
        public bool ReadTimeout = false;

        // set when the last read failed the crc check
        public bool CrcError = false;

        /// <summary>
        /// The constructor fills these from its arguments, and Connect uses them whenever it builds
        /// a new SerialPort.
        /// </summary>
        int sBaud;
        RtuDataFormat sDataFormat;
        Parity sParity; 
        int sBits; 
        StopBits sStopBits;
        /// <summary>
        /// Null until the first Connect; each later Connect replaces it with a new port.
        /// </summary>
        private SerialPort _client = null;
        /// <summary>
        /// Unit identifier stamped on every frame sent through SendFrame(command), and the byte
        /// SendFrame waits for to mark the start of a reply.
        /// </summary>
        private int Address = 1;
        string sComPort = "COM1";
        private string FirmwareVersion = "";
        /// <summary>
        /// Connect resets this to empty, then sets it on an open failure; HandleError overwrites it
        /// from the port's error event.
        /// </summary>
        public string dataError = "";
        /// <summary>
        /// Bytes per 32-bit value, which is two 16-bit Modbus registers.
        /// </summary>
        private int DATA_PACKETSIZE = 4;
        /// <summary>
        /// Reply timeout used by SendFrame(command) and by SendFrame when it is given a null
        /// timeout.
        /// </summary>
        private TimeSpan _defaultTimeout = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Enforces a minimum gap of 1 ms between transactions.
        /// </summary>
        private Stopwatch _CommunicationGate = new Stopwatch();

        /// <summary>
        /// Creates a new ModbusRTUClient.
        /// </summary>
        /// <param name="rtuAddress">The rtu address.</param>
        /// <param name="comPort">The com port.</param>
        /// <param name="baud">The baud.</param>
        /// <param name="format">The format.</param>
        public ModbusRTUClient(int rtuAddress, string comPort, int baud, RtuDataFormat format)
        {
            sComPort = comPort;
            Address = rtuAddress;
            sBaud = baud;
            sDataFormat = format;
            // An enum value outside the four cases leaves parity, bits and stop bits at their
            // default values.
            switch (format)
            {
                case RtuDataFormat.EightN1:
                    sParity = Parity.None;
                    sBits = 8;
                    sStopBits = StopBits.One;
                    break;
                case RtuDataFormat.EightN2:
                    sParity = Parity.None;
                    sBits = 8;
                    sStopBits = StopBits.Two;
                    break;
                case RtuDataFormat.EightE1:
                    sParity = Parity.Even;
                    sBits = 8;
                    sStopBits = StopBits.One;
                    break;
                case RtuDataFormat.EightO1:
                    sParity = Parity.Odd;
                    sBits = 8;
                    sStopBits = StopBits.One;
                    break;
            }
            //handle to the communication gate. 
            _CommunicationGate.Start();
        }
        /// <summary>
        /// Determines whether the instrument is still connected.
        /// </summary>
        public bool IsConnected()
        {
            // Any exception from IsOpen is reported as not connected.
            try
            {
                return _client != null && _client.IsOpen;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true without touching the port.
        /// </summary>
        public bool TestConnection()
        {
            return true;
        }
        /// <summary>
        /// Returns the stored firmware version.
        /// </summary>
        public string GetFWVersion()
        {
            return FirmwareVersion;
        }
        public void SetFWVersion(string fwstr)
        {
            FirmwareVersion = fwstr;
        }

        public string GetAddress()
        {
            return Convert.ToString(Address);
        }
        public int GetAddressInt()
        {
            return Address;
        }
        public int getBaudRate()
        {
            return sBaud;
        }
        public RtuDataFormat getDataFormat()
        {
            return sDataFormat;
        }
        public string getComPort()
        {
            return sComPort;
        }
        public string Connect(int address)
        {
            // The new address applies to every later frame, because SendFrame(command) stamps
            // Address on each one.
            Address = address;
            dataError = "";
            // Each call makes a new SerialPort. Any port opened by an earlier call is closed
            // first.
            if (_client != null)
            {
                // The handler is detached before the old port is closed, so the old port's errors
                // no longer reach dataError.
                _client.ErrorReceived -= HandleError;
                Disconnect();
            }
            _client = new SerialPort(sComPort, sBaud, sParity, sBits, sStopBits);
            _client.ErrorReceived += new SerialErrorReceivedEventHandler(HandleError);
            try
            {
                // Only the three caught exception types become messages, and an empty return means
                // the port opened. Other exceptions from Open reach the caller.
                _client.Open();
            }
            catch (UnauthorizedAccessException)
            {
                dataError = "Denied port access.  Please check COM port is correct or not already in use.";
            }
            catch (ArgumentException)
            {
                dataError = "Invalid settings. Please check device communication settings.";
            }
            catch (InvalidOperationException)
            {
                dataError = "COM Port is already open.";
            }
            return dataError;
        }

        /// <summary>
        /// Runs on the port's event thread and replaces dataError with the event arguments' text.
        /// </summary>
        void HandleError(object sender, SerialErrorReceivedEventArgs e)
        {
            dataError = e.ToString();
        }

        public void Connect(string address)
        {
            // Int32.Parse throws on text that is not a number. The message from Connect(int) is
            // dropped here, so callers must read dataError.
            Connect(Int32.Parse(address));
        }

        public void Disconnect()
        {
            // Closing leaves _client in place, so IsConnected returns false until the next
            // Connect. Exceptions from Close are ignored.
            if (IsConnected())
            {
                try
                {
                    _client.Close();
                }
                catch
                { ;}
            }
        }

        /// <summary>
        /// Reads a Discrete Input register.
        /// </summary>
        public ushort? ReadDiscreteInput(ushort address)
        {
            // Sends the discrete-input function code and decodes through the byte branch. An empty
            // list, which covers timeouts and missing data, becomes null. For example, reply data
            // {1, 0x01} gives 1.
            var result = ReadRegister<byte>(address, 1, true);
            if (result == null || result.Count < 1)
                return null;
            return (ushort)result[0];
        }

        /// <summary>
        /// Reads one or more registers from the device.
        /// </summary>
        /// <param name="register">The register MSB.</param>
        public List<T> ReadRegister<T>(ushort register)
        {
            // The count is in 16-bit registers. A float, int or UInt32 needs a count of 2, because
            // with a count of 1 the reply carries only 2 data bytes and the 4-byte loops yield an
            // empty list.
            return ReadRegister<T>(register, 1, false);
        }
        public List<T> ReadRegister<T>(ushort register, ushort count)
        {
            return ReadRegister<T>(register, count, false);
        }
        private List<T> ReadRegister<T>(ushort register, ushort count, bool isDiscreteInput)
        {
            // Returned empty when the reply has no data or T is not one of the handled types.
            List<T> results = new List<T>();
            // Null here means no open port, while an empty list means the exchange produced
            // nothing usable.
            if (!IsConnected())
                return null;
            var command = new ModbusFrame(9, isDiscreteInput ? FunctionCode.ReadDiscreteInput : FunctionCode.ReadHoldingRegisters);
            command.UnitIdentifier = (byte)Address;
            // Start register and count, each high byte first. For example, register 0x0102 with
            // count 2 gives {0x01, 0x02, 0x00, 0x02}.
            command.Data = new byte[] { (byte)(register >> 8), (byte)(register), (byte)(count >> 8), (byte)(count) };
            ModbusFrame result = (ModbusFrame)SendFrame(command);

            // Both flags are recomputed on every read. ReadTimeout covers both no parsed frame and
            // the parser's Timeout code, and CrcError is set only for a returned frame marked
            // ReadError.
            ReadTimeout = result == null || result.FunctionCode == FunctionCode.Timeout;
            CrcError = result != null && result.FunctionCode == FunctionCode.ReadError;
            if (result != null)
            {
                if (result.Data != null)
                {
                    byte[] bytes = new byte[DATA_PACKETSIZE];
                    if (typeof(T) == typeof(float))
                    {
                        List<float> values = new List<float>();
                        // Data[0] is the byte count, so values start at index 1, and the loop
                        // stops once fewer than 4 bytes remain. For example, 9 data bytes (a count
                        // of 8) give values at offsets 1 and 5.
                        for (int i = 1; i + DATA_PACKETSIZE <= result.Data.Length; i += DATA_PACKETSIZE)
                        {
                            bytes = new byte[DATA_PACKETSIZE];
                            System.Buffer.BlockCopy(result.Data, i, bytes, 0, DATA_PACKETSIZE);
                            // Reversal turns the device's most-significant-first order into the
                            // little-endian order BitConverter reads on a little-endian host.
                            Array.Reverse(bytes);
                            values.Add((float)BitConverter.ToSingle(bytes, 0));
                        }
                        return (List<T>)(object)values;
                    }
                    if (typeof(T) == typeof(int))
                    {
                        List<int> values = new List<int>();
                        for (int i = 1; i + DATA_PACKETSIZE <= result.Data.Length; i += DATA_PACKETSIZE)
                        {
                            bytes = new byte[DATA_PACKETSIZE];
                            System.Buffer.BlockCopy(result.Data, i, bytes, 0, DATA_PACKETSIZE);
                            Array.Reverse(bytes);
                            values.Add(BitConverter.ToInt32(bytes, 0));
                        }
                        return (List<T>)(object)values;
                    }
                    if (typeof(T) == typeof(UInt32))
                    {
                        List<UInt32> values = new List<UInt32>();
                        for (int i = 1; i + DATA_PACKETSIZE <= result.Data.Length; i += DATA_PACKETSIZE)
                        {
                            bytes = new byte[DATA_PACKETSIZE];
                            System.Buffer.BlockCopy(result.Data, i, bytes, 0, DATA_PACKETSIZE);
                            Array.Reverse(bytes);
                            values.Add(BitConverter.ToUInt32(bytes, 0));
                        }
                        return (List<T>)(object)values;
                    }
                    if (typeof(T) == typeof(UInt16))
                    {
                        List<UInt16> values = new List<UInt16>();
                        // Each register is one 2-byte value. For example, data {4, 0x12, 0x34,
                        // 0x56, 0x78} gives 0x1234 and then 0x5678.
                        for (int i = 1; i + 2 <= result.Data.Length; i += 2)
                        {
                            bytes = new byte[2];
                            System.Buffer.BlockCopy(result.Data, i, bytes, 0, 2);
                            Array.Reverse(bytes);
                            values.Add(BitConverter.ToUInt16(bytes, 0));
                        }
                        return (List<T>)(object)values;
                    }
                    if (typeof(T) == typeof(byte[]))
                    {
                        List<byte[]> values = new List<byte[]>();
                        if (result.Data.Length > 1)
                        {
                            // The whole payload after the count byte becomes one array, reversed
                            // so that the last byte on the wire comes first.
                            bytes = new byte[result.Data.Length - 1];
                            System.Buffer.BlockCopy(result.Data, 1, bytes, 0, result.Data.Length - 1);
                            Array.Reverse(bytes);
                            values.Add(bytes);
                        }
                        return (List<T>)(object)values;
                    }
                    if (typeof(T) == typeof(byte))
                    {
                        List<byte> values = new List<byte>();
                        // A 2-byte payload (count plus one status byte) yields the status byte.
                        // Any other length yields Data[0], the count byte.
                        values.Add(result.Data.Length == 2 ? result.Data[1] : result.Data[0]);
                        Array.Reverse(bytes);
                        return (List<T>)(object)values;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Writes a value to a register
        /// </summary>
        public int? WriteRegister<T>(ushort register, T value)
        {
            // SendFrame(command) replaces the unit identifier of 1 with Address. The reply is not
            // inspected, and 1 is returned even after a timeout.
            var command = new WriteHoldingRegister(1, register, ModbusFrame.RdeGetBytes(value));
            ModbusFrame result = (ModbusFrame)SendFrame(command);
            return 1;
        }

        public ModbusFrame SendFrame(ModbusFrame command)
        {
            command.UnitIdentifier = (byte)Address;
            return SendFrame(command, _defaultTimeout);
        }

        public ModbusFrame SendFrame(ModbusFrame command, TimeSpan? timeout)
        {
            ModbusFrame result = null;
            // A missing or closed port gives null, which ReadRegister treats as a timeout.
            if (_client == null || !_client.IsOpen)
            {
                return null;
            }
            // The gate is started in the constructor, so this spins until at least 1 ms has passed
            // since the previous transaction, then restarts the clock for the next one.
            if (_CommunicationGate.IsRunning)
            {
                do { } while (_CommunicationGate.ElapsedMilliseconds < 1);
                _CommunicationGate.Restart();
            }
            // Any exception in the exchange is swallowed, and the method returns null as on a
            // timeout. This includes a command with fewer than two data bytes or a reply longer
            // than the 1024-byte buffer.
            try
            {
                byte bl = command.Data[0];  // address
                byte bh = command.Data[1];
                ushort register = BitConverter.ToUInt16(new byte[2] { bh, bl }, 0);

                // send the frame if the client is connected
                byte[] bytes = command.GetRtuBytes();
                _client.Write(bytes, 0, bytes.Length);
                // now wait for a reply or a timeout
                DateTime timeOut = DateTime.Now + (timeout ?? _defaultTimeout);
                byte[] responseBytes = new byte[1024];
                bool keepWaitingForResponse = true;
                bool doneWaitingForResponseHead = false;
                int responseDataIdx = 0;
                // Until the byte-count field arrives, 8 bytes are expected: the length of a
                // non-read reply (address, function, four data bytes, two CRC bytes).
                int readCnt = 8;
                while (keepWaitingForResponse && DateTime.Now < timeOut)
                {
                    if (_client.BytesToRead > 0)
                    {
                        // Bytes that arrive before the first byte equal to the unit address are
                        // discarded.
                        byte rb = (byte)_client.ReadByte();
                        // wait for start of response from our target
                        if (doneWaitingForResponseHead || rb == command.UnitIdentifier)
                        {                         
                            doneWaitingForResponseHead = true;
                            responseBytes[responseDataIdx] = rb;
                            if (responseDataIdx == 2)
                            {
                                // For function codes 1 to 4, the third byte is the data byte
                                // count. The total is that count plus address, function, count
                                // byte and two CRC bytes; for example, a count of 4 means 9 bytes.
                                readCnt = ((byte)command.FunctionCode <= 4) ? rb + 5 : 8; // 5 octets for the basic header of a read response otherwise its unsigned 16
                            }
                            ++responseDataIdx;
                            // is the last byte we are expecting?
                            if (responseDataIdx >= readCnt) 
                            {
                                keepWaitingForResponse = false;
                            }
                        }
                    }
                }
                // Only a reply that reached its expected length is parsed. A partial reply at the
                // deadline returns null.
                if (!keepWaitingForResponse)
                {
                    result = ModbusFrame.RtuParseByteArray(responseBytes, responseDataIdx);
                }
            }
            catch
            {
            }
            return result;
        }

    }
}
