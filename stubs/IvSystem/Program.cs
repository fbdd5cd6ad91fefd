// IV tester stand-in (stubs/IvSystem). No IV tester exists here, so this small program plays
// one: it listens for System B command datagrams on 127.0.0.1:15457 (or --address), answers each
// as the project's parsers read it (RTC echoed, long answers split into fragments), measures a
// one-diode PV module per channel, keeps what is written (NVM, calibrations, MAC, settings),
// and sends heartbeats and tracking data to the PC's listener on 127.0.0.1:15477. The calibration
// bench's supplies (the NI-488.2 stand-in) send what they force to its bench port, 15458.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace IvSystemStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            var tester = new Tester();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": tester.Address = IPAddress.Parse(args[i + 1]); break;
                    case "--port": tester.CommandPort = int.Parse(args[i + 1]); break;
                    case "--listener-port": tester.ListenerPort = int.Parse(args[i + 1]); break;
                    case "--model": tester.Model = byte.Parse(args[i + 1]); break;
                    case "--heartbeat-seconds": tester.HeartbeatSeconds = int.Parse(args[i + 1]); break;
                }
            }
            tester.Run();
            return 0;
        }
    }

    class Tester
    {
        public IPAddress Address = IPAddress.Loopback;
        public int CommandPort = 15457, ListenerPort = 15477, BenchPort = 15458, HeartbeatSeconds = 5;
        public byte Model = 1;

        // SysCmd codes, as the project's SystemCommand enum numbers them
        const byte HEARTBEAT = 0x01, SW_REV = 0x10, GET_IP_ADDR = 0x11, GET_MAC_ADDRESS = 0x12, READ_CONTROLLER_BOARD_TEMPERATURE = 0x13,
            GET_THERM_TRIP = 0x14, GET_BATT_TRIP = 0x15, GET_BATT_RECHARGE = 0x16, RST_SW = 0x17, FIRMWARE_CHECK = 0x18, LED_ON = 0x19, LED_OFF = 0x1A,
            TURN_OUTPUT_ON = 0x20, TURN_OUTPUT_OFF = 0x21, SET_V_OUT = 0x22, SET_V_OUT_PHYSICAL = 0x23, SET_OUTPUT_CHANNEL_HVPSM = 0x24,
            ADC_DIRECT_ENG = 0x25, SWEEP_ENG = 0x26, SET_V_RAMP = 0x27, NVMCAL_WRITE_CRC = 0x28, NVMCAL_RELOAD = 0x29, SET_SENSE_RESISTOR_ENG = 0x2A,
            READ_RAILS = 0x2B, READ_VF = 0x2C, READ_HEATSINK_THERMISTORS = 0x2D, ENTER_MODE = 0x2E, EXIT_TRACK = 0x2F,
            REF_CELL_READ = 0x30, REF_CELL_RTD_READ = 0x31, GET_AC_POWER = 0x32, SET_AC_POWER = 0x33, GET_SPI_BAUD = 0x34, SET_SPI_BAUD = 0x35,
            GET_I2C_BAUD = 0x36, SET_I2C_BAUD = 0x37, SET_BATT_TRIP = 0x38, SET_BATT_RECHARGE = 0x39, SET_MAC_ADDRESS = 0x3A,
            HV_PS_ON = 0x49, SWEEP_IV = 0x54, READ = 0x61, TEMP_READ = 0x64,
            INTERVAL_IV = 0x70, START_TRACK = 0x76, NVMCAL_READ = 0xA1, NVMCAL_WRITE_2 = 0xA9;
        const int MaxFragment = 1024 - 16;

        readonly Channel[] _channels = Enumerable.Range(0, 6).Select(i => new Channel()).ToArray();
        readonly byte[] _controllerNvm = new byte[0x10000], _flash = new byte[0x10000];
        readonly object _lock = new object();
        /// <summary>
        /// The fixed seed makes the noise on every reading follow the same sequence from one run to
        /// the next, which real measurement noise does not.
        /// </summary>
        readonly Random _noise = new Random(1);
        UdpClient _socket;
        // the volts and amps a bench supply forces on the channel terminals while its output is on
        double[] _forced;

        byte _mode;
        byte[] _mac = { 0x00, 0x50, 0xC2, 0xF7, 0xC0, 0x01 };
        byte[] _network = { 127, 0, 0, 1, 255, 0, 0, 0, 127, 0, 0, 1 };
        float _batteryTrip = 11.5f, _railVoltage = 60f;
        byte _recharge = 80, _acPower = 1, _supplies;
        int _spiBaud = 1000000, _i2cBaud = 400000;

        public void Run()
        {
            for (int i = 0; i < _channels.Length; i++) _channels[i].Module.Isc = 9.2 - 0.05 * i;
            _socket = new UdpClient(new IPEndPoint(Address, CommandPort));
            new Thread(Unsolicited) { IsBackground = true }.Start();
            new Thread(Bench) { IsBackground = true }.Start();
            Console.WriteLine("IV tester stand-in on " + Address + ":" + CommandPort + ", heartbeats to 127.0.0.1:" + ListenerPort);
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] frame;
                try { frame = _socket.Receive(ref from); }
                catch (SocketException) { continue; }
                if (frame.Length < 16) continue;
                int length = (frame[6] << 8) | frame[7];
                if (length < 16 || length > frame.Length) continue;
                byte channel = frame[8], command = frame[9];
                byte[] data = new byte[length - 16];
                Buffer.BlockCopy(frame, 14, data, 0, data.Length);
                byte[] reply;
                lock (_lock) reply = Answer(channel, command, data, ToUShort(frame, 4));
                if (reply != null) Send(from, frame, reply);
            }
        }

        /// <summary>The reply's data, or null for a command the tester does not know.</summary>
        byte[] Answer(byte channel, byte command, byte[] data, ushort task)
        {
            Channel c = channel < _channels.Length ? _channels[channel] : null;
            byte[] nvm = c != null ? c.Nvm : _controllerNvm;
            switch (command)
            {
                // The revision is four fixed words in this stub, the same on every run, whatever
                // firmware a real tester would report.
                case SW_REV: return Words(1, 4, 2, 17);
                // This stub reports the fixed loopback network settings even when --address binds
                // it to another address, and nothing here ever changes them.
                case GET_IP_ADDR: return (byte[])_network.Clone();
                case GET_MAC_ADDRESS: return (byte[])_mac.Clone();
                case SET_MAC_ADDRESS: _mac = data.Take(6).ToArray(); return Empty;
                case READ_CONTROLLER_BOARD_TEMPERATURE: return Floats(34.5 + Noise(0.2));
                case GET_THERM_TRIP: return Floats(85, 90);
                case GET_BATT_TRIP: return Floats(_batteryTrip);
                case SET_BATT_TRIP: _batteryTrip = ToFloat(data, 0); return Empty;
                case GET_BATT_RECHARGE: return new[] { _recharge };
                case SET_BATT_RECHARGE: _recharge = data[0]; return Empty;
                case GET_AC_POWER: return new[] { _acPower };
                case SET_AC_POWER: _acPower = data[0]; return Empty;
                case GET_SPI_BAUD: return Int(_spiBaud);
                case SET_SPI_BAUD: _spiBaud = ToInt(data, 0); return Empty;
                case GET_I2C_BAUD: return Int(_i2cBaud);
                case SET_I2C_BAUD: _i2cBaud = ToInt(data, 0); return Empty;
                case LED_ON:
                case LED_OFF: return Empty;
                case ENTER_MODE: _mode = data[0]; return Empty;
                case RST_SW:
                    _mode = 0;
                    foreach (Channel each in _channels) { each.OutputOn = false; each.TrackingMode = 0; each.IvInterval = 0; }
                    return Empty;
                case FIRMWARE_CHECK: Write(_flash, data); return Empty;
                case HV_PS_ON: _supplies = data[0]; _railVoltage = ToFloat(data, 1); return Empty;
                case NVMCAL_WRITE_2: Write(nvm, data); return Empty;
                case NVMCAL_WRITE_CRC:
                    {
                        int location = (data[0] << 8) | data[1];
                        Buffer.BlockCopy(data, 2, nvm, location, data.Length - 2);
                        int sum = 0;
                        for (int i = 2; i < data.Length; i++) sum += data[i];
                        nvm[location + 508] = (byte)(sum >> 8);
                        nvm[location + 509] = (byte)sum;
                        return Empty;
                    }
                case NVMCAL_READ:
                    {
                        int count = data[0], address = (data[1] << 8) | data[2];
                        var reply = new byte[3 + count];
                        Buffer.BlockCopy(data, 0, reply, 0, 3);
                        Buffer.BlockCopy(nvm, address, reply, 3, Math.Min(count, nvm.Length - address));
                        return reply;
                    }
                // Reloading is a no-op in this stub: NVMCAL_READ and the READ calibration already
                // use the bytes as soon as they are written, so there is nothing to reload.
                case NVMCAL_RELOAD: return Empty;
                case REF_CELL_READ: return Point(0.012 + Noise(0.0002), 0.1485 + Noise(0.0005));
                case REF_CELL_RTD_READ: return Floats(25.3 + Noise(0.05), 25.2 + Noise(0.05));
                case TEMP_READ:
                    {
                        double t = c != null ? c.Module.Temperature : 25.4;
                        return Floats(t + Noise(0.1), t + 0.2 + Noise(0.05), t + 0.1 + Noise(0.05));
                    }
            }
            if (c == null) return Empty;
            switch (command)
            {
                case TURN_OUTPUT_ON: c.OutputOn = true; return Empty;
                case TURN_OUTPUT_OFF: c.OutputOn = false; return Empty;
                case SET_V_OUT: c.SetVoltage = ((data[0] << 8) | data[1]) / 65536.0 * 100 - 50; return Empty;
                case SET_V_OUT_PHYSICAL: c.SetVoltage = ToFloat(data, 0); return Empty;
                case SET_OUTPUT_CHANNEL_HVPSM: c.HvpsMinus = data[0]; return Empty;
                case SET_SENSE_RESISTOR_ENG: c.SenseResistor = data[0]; return Empty;
                case READ_RAILS: return Floats(c.HvpsMinus == 0 ? -4.0 : -22.0, (_supplies & 0x04) != 0 ? _railVoltage : 0);
                case READ_VF: return Floats(c.OutputOn ? c.SetVoltage : 0);
                case READ_HEATSINK_THERMISTORS: return Floats(1.21, 31.5 + Noise(0.1), 1.18, 30.9 + Noise(0.1));
                case ADC_DIRECT_ENG:
                    {
                        int count = data.Length > 1 ? data[1] : 0;
                        var reply = new byte[Math.Max(count, 1) * 3];
                        // The ADC codes here are pseudo-random bytes from the seeded generator,
                        // three per requested count (at least one), not conversions of any channel
                        // voltage.
                        _noise.NextBytes(reply);
                        return reply;
                    }
                case READ:
                    {
                        double v = _forced != null ? _forced[0] : c.OutputOn ? c.SetVoltage : c.OperatingVoltage;
                        double i = _forced != null ? _forced[1] : c.Module.MeasuredCurrent(v);
                        if (data.Length < 3) return Point(v, i);
                        // chip 1 current, 2 voltage; the raw value is the ADC voltage of the range
                        double fullScale = data[0] == 2 ? new[] { 250.0, 20, 2 }[Math.Min((int)data[1], 2)] : new[] { 20.0, 5, 1, 0.1, 0.01, 0.001, 0.0001 }[Math.Min((int)data[1], 6)];
                        double physical = data[0] == 2 ? v : i;
                        // the ADC reads 0.5 % high and 1 mV over; the calibration held for the range (I0 at
                        // 0x1100, V0 at 0x1F00, 0x200 apart) maps its reading back to volts or amps
                        double raw = Math.Max(-2, Math.Min(2, physical / fullScale * 2 * 1.005 + 0.001));
                        return Floats(Calibrated(nvm, (data[0] == 2 ? 0x1F00 : 0x1100) + 0x200 * data[1], raw, fullScale), raw);
                    }
                case SET_V_RAMP:
                case SWEEP_ENG:
                case SWEEP_IV:
                    {
                        float start = ToFloat(data, 0), stop = ToFloat(data, 4), step = ToFloat(data, 8);
                        return Sweep(c, start, stop, step);
                    }
                case EXIT_TRACK:
                    // with a parameter set (voltage ramp mode) the channel keeps its interval sweeps
                    c.TrackingMode = 0; c.IvInterval = 0;
                    if (data.Length < 27) return Empty;
                    break;
                case START_TRACK:
                    foreach (Channel each in _channels) { each.NextUpdate = DateTime.Now; each.NextSweep = DateTime.Now; }
                    return Empty;
            }
            if ((command == EXIT_TRACK || command >= INTERVAL_IV && command <= 0x7E) && data.Length >= 27)
            {
                c.TrackingMode = command == EXIT_TRACK ? (byte)0 : command;
                c.TaskId = task;
                c.IvInterval = ToUShort(data, 0);
                c.UpdateInterval = ToUShort(data, 2);
                c.SampleInterval = ToUShort(data, 4);
                c.IvStart = ToFloat(data, 7);
                c.IvStop = ToFloat(data, 11);
                c.IvStep = ToFloat(data, 15);
                c.Guess = ToFloat(data, 23);
                c.NextUpdate = DateTime.Now.AddSeconds(Math.Max((int)c.UpdateInterval, 1));
                c.NextSweep = DateTime.Now.AddSeconds(Math.Max((int)c.IvInterval, 1));
                return Empty;
            }
            return null;
        }

        /// <summary>
        /// The bench supplies' messages: two doubles, the volts and amps one forces on the channel
        /// terminals while its output is on, or none when it is off.
        /// </summary>
        void Bench()
        {
            var bench = new UdpClient(new IPEndPoint(Address, BenchPort));
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] message;
                try { message = bench.Receive(ref from); }
                catch (SocketException) { continue; }
                lock (_lock) _forced = message.Length < 16 ? null : new[] { BitConverter.ToDouble(message, 0), BitConverter.ToDouble(message, 8) };
            }
        }

        /// <summary>
        /// A reading through the two-point calibration written at the address (type byte, count 4,
        /// then low measured, low truth, high measured, high truth as little-endian floats), or
        /// through the range's nominal scale while none is written.
        /// </summary>
        static double Calibrated(byte[] nvm, int at, double raw, double fullScale)
        {
            if (nvm[at + 1] != 4) return raw * fullScale / 2;
            float lowMeasured = BitConverter.ToSingle(nvm, at + 2), lowTruth = BitConverter.ToSingle(nvm, at + 6);
            float highMeasured = BitConverter.ToSingle(nvm, at + 10), highTruth = BitConverter.ToSingle(nvm, at + 14);
            if (highMeasured == lowMeasured) return raw * fullScale / 2;
            return lowTruth + (raw - lowMeasured) * (highTruth - lowTruth) / (highMeasured - lowMeasured);
        }

        byte[] Sweep(Channel c, double start, double stop, double step)
        {
            var points = new List<byte>();
            if (step == 0 || Math.Sign(stop - start) != Math.Sign(step)) step = stop - start == 0 ? 1 : stop - start;
            int count = Math.Min(2000, (int)Math.Round((stop - start) / step) + 1);
            for (int i = 0; i < count; i++)
            {
                double v = start + i * step;
                points.AddRange(Point(v, c.Module.MeasuredCurrent(v) * (1 + Noise(0.001))));
            }
            return points.ToArray();
        }

        /// <summary>Sends the reply in fragments, each echoing the request's RTC and header.</summary>
        void Send(IPEndPoint to, byte[] request, byte[] reply)
        {
            int offset = 0;
            do
            {
                int n = Math.Min(MaxFragment, reply.Length - offset);
                byte[] frame = new byte[16 + n];
                Buffer.BlockCopy(request, 0, frame, 0, 6);
                frame[6] = (byte)((16 + n) >> 8); frame[7] = (byte)(16 + n);
                frame[8] = request[8]; frame[9] = request[9];
                frame[10] = (byte)(reply.Length >> 8); frame[11] = (byte)reply.Length;
                frame[12] = (byte)(offset >> 8); frame[13] = (byte)offset;
                Buffer.BlockCopy(reply, offset, frame, 14, n);
                _socket.Send(frame, frame.Length, to);
                offset += n;
                // the PC's receiver handles one datagram at a time
                if (offset < reply.Length) Thread.Sleep(5);
            } while (offset < reply.Length);
        }

        /// <summary>Heartbeats, tracking data of tracking channels, and interval IV data.</summary>
        void Unsolicited()
        {
            var listener = new IPEndPoint(IPAddress.Loopback, ListenerPort);
            DateTime nextBeat = DateTime.Now;
            uint rtc = 1;
            while (true)
            {
                Thread.Sleep(200);
                var frames = new List<byte[]>();
                lock (_lock)
                {
                    DateTime now = DateTime.Now;
                    bool beat = now >= nextBeat;
                    if (beat) nextBeat = now.AddSeconds(HeartbeatSeconds);
                    for (byte i = 0; i < _channels.Length; i++)
                    {
                        Channel c = _channels[i];
                        if (c.TrackingMode != 0 && c.UpdateInterval > 0 && now >= c.NextUpdate)
                        {
                            c.NextUpdate = now.AddSeconds(c.UpdateInterval);
                            frames.AddRange(Frames(rtc++, c.TaskId, i, c.TrackingMode, Track(c)));
                        }
                        if (c.IvInterval > 0 && now >= c.NextSweep)
                        {
                            c.NextSweep = now.AddSeconds(c.IvInterval);
                            float step = c.IvStep != 0 ? c.IvStep : (c.IvStop - c.IvStart) / 100;
                            frames.AddRange(Frames(rtc++, c.TaskId, i, INTERVAL_IV, Sweep(c, c.IvStart, c.IvStop, step)));
                        }
                        if (beat) frames.AddRange(Frames(rtc++, c.TaskId, i, HEARTBEAT, Heartbeat(c)));
                    }
                }
                foreach (byte[] f in frames)
                {
                    try { _socket.Send(f, f.Length, listener); } catch (SocketException) { }
                    Thread.Sleep(2);
                }
            }
        }

        /// <summary>The points a tracking channel measured since its last update.</summary>
        byte[] Track(Channel c)
        {
            double v;
            switch (c.TrackingMode)
            {
                case 0x74: v = c.Module.MaximumPowerVoltage(); break;                       // MPP
                case 0x7A: v = c.Module.Voc; break;                                          // VOC
                case 0x7E: v = 0; break;                                                     // ISC
                case 0x78: v = c.Guess; break;                                               // fixed voltage
                case 0x7C: v = c.Module.VoltageAt(c.Guess); break;                           // fixed current
                default: v = c.OperatingVoltage; break;
            }
            c.OperatingVoltage = v;
            int samples = c.SampleInterval > 0 ? Math.Max(1, c.UpdateInterval / c.SampleInterval) : 1;
            var data = new List<byte>();
            for (int i = 0; i < samples; i++) data.AddRange(Point(v, c.Module.MeasuredCurrent(v) * (1 + Noise(0.002))));
            return data.ToArray();
        }

        byte[] Heartbeat(Channel c)
        {
            var data = new byte[52];
            data[0] = Model;
            data[1] = _mode;
            double v = c.OperatingVoltage;
            Put(data, 2, (float)v);
            Put(data, 6, (float)c.Module.MeasuredCurrent(v));
            // thermocouple and thermistor ADC codes of about 0 V and 1.25 V
            data[10] = 0x80; data[13] = 0xA0;
            data[16] = c.TrackingMode;
            int seconds = c.TrackingMode == 0 ? -1 : Math.Max(0, (int)(c.NextUpdate - DateTime.Now).TotalSeconds);
            Put(data, 17, seconds);
            data[23] = c.TrackingMode;
            Put(data, 24, (float)(c.Module.Temperature + 0.2));
            Put(data, 28, (float)(c.Module.Temperature + 0.1));
            Put(data, 32, 0.012f); Put(data, 36, 0.1485f); Put(data, 40, 25.3f); Put(data, 44, 25.2f); Put(data, 48, 25.4f);
            return data;
        }

        static List<byte[]> Frames(uint rtc, ushort task, byte channel, byte command, byte[] data)
        {
            var frames = new List<byte[]>();
            int offset = 0;
            do
            {
                int n = Math.Min(MaxFragment, data.Length - offset);
                byte[] f = new byte[16 + n];
                f[0] = (byte)(rtc >> 24); f[1] = (byte)(rtc >> 16); f[2] = (byte)(rtc >> 8); f[3] = (byte)rtc;
                f[4] = (byte)(task >> 8); f[5] = (byte)task;
                f[6] = (byte)((16 + n) >> 8); f[7] = (byte)(16 + n);
                f[8] = channel; f[9] = command;
                f[10] = (byte)(data.Length >> 8); f[11] = (byte)data.Length;
                f[12] = (byte)(offset >> 8); f[13] = (byte)offset;
                Buffer.BlockCopy(data, offset, f, 14, n);
                frames.Add(f);
                offset += n;
            } while (offset < data.Length);
            return frames;
        }

        // ---- encoding, big-endian ------------------------------------------------------------

        static readonly byte[] Empty = new byte[0];

        double Noise(double amplitude) { return (_noise.NextDouble() * 2 - 1) * amplitude; }

        static void Write(byte[] memory, byte[] data)
        {
            int count = data[0], address = (data[1] << 8) | data[2];
            Buffer.BlockCopy(data, 3, memory, address, Math.Min(count, Math.Min(data.Length - 3, memory.Length - address)));
        }

        /// <summary>
        /// A measured point. Its current is held within the channel's current range, ±20 A (the
        /// widest current range, and the full scale of the compliance codes), as a channel reads.
        /// </summary>
        static byte[] Point(double v, double i)
        {
            var p = new byte[9];
            Put(p, 1, (float)v);
            Put(p, 5, (float)Math.Max(-20, Math.Min(20, i)));
            return p;
        }

        static byte[] Floats(params double[] values)
        {
            var b = new byte[values.Length * 4];
            for (int i = 0; i < values.Length; i++) Put(b, i * 4, (float)values[i]);
            return b;
        }

        static byte[] Words(params int[] values)
        {
            var b = new byte[values.Length * 4];
            for (int i = 0; i < values.Length; i++) Put(b, i * 4, values[i]);
            return b;
        }

        static byte[] Int(int value) { var b = new byte[4]; Put(b, 0, value); return b; }

        static void Put(byte[] b, int at, float value)
        {
            byte[] v = BitConverter.GetBytes(value);
            for (int i = 0; i < 4; i++) b[at + i] = v[3 - i];
        }

        static void Put(byte[] b, int at, int value)
        {
            b[at] = (byte)(value >> 24); b[at + 1] = (byte)(value >> 16); b[at + 2] = (byte)(value >> 8); b[at + 3] = (byte)value;
        }

        static float ToFloat(byte[] b, int at) { return BitConverter.ToSingle(new[] { b[at + 3], b[at + 2], b[at + 1], b[at] }, 0); }
        static int ToInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
        static ushort ToUShort(byte[] b, int at) { return (ushort)((b[at] << 8) | b[at + 1]); }
    }
}
