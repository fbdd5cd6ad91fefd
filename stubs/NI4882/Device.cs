// Stand-in for NI-488.2's NationalInstruments.NI4882.Device (a GPIB instrument on a board),
// which needs NI's driver and a GPIB adapter, neither to be had here. The bench's instruments
// sit on board 0 in this process: a Fluke 8845A multimeter at address 1, an Agilent E3633A at 5,
// an Agilent E3631A at 6 and an Agilent B2900 at 23; any other address has no listener and a
// write to it throws. Each answers the SCPI the project writes: a supply keeps what is set, and
// while its output is on it publishes its volts and amps in this process's "PV source" data slot
// (what the RDE simulator's input reads) and sends them to the IV tester stand-in, whose channel
// they force; the multimeter measures that source, or, with none on, the IV tester stand-in's
// channel whose output is on, asked over its UDP protocol.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace NationalInstruments.NI4882
{
    public class Device : IDisposable
    {
        static readonly Dictionary<int, Instrument> Bus = new Dictionary<int, Instrument>
        {
            { 1, new Multimeter() }, { 5, new Supply("E3633A") }, { 6, new Supply("E3631A") }, { 23, new Supply("B2901A") },
        };

        readonly Instrument _instrument;
        readonly Queue<string> _replies = new Queue<string>();

        public Device(int boardNumber, byte primaryAddress)
        {
            if (boardNumber == 0) Bus.TryGetValue(primaryAddress, out _instrument);
        }

        public bool ReaddressingEnabled { get; set; }

        public void Write(string data)
        {
            if (_instrument == null) throw new InvalidOperationException("GPIB error: no listener at this address");
            lock (Bus)
                foreach (string command in data.Split(';'))
                {
                    string reply = _instrument.Execute(command.Trim().TrimStart(':').ToUpperInvariant());
                    if (reply != null) _replies.Enqueue(reply);
                }
        }

        public string ReadString()
        {
            if (_instrument == null || _replies.Count == 0) throw new InvalidOperationException("GPIB error: read timed out");
            return _replies.Dequeue() + "\n";
        }

        public void Dispose() { }

        internal static string Number(double value) { return value.ToString("E8", CultureInfo.InvariantCulture); }
    }

    abstract class Instrument
    {
        /// <summary>The answer to a query, or null for a command.</summary>
        public abstract string Execute(string command);

        protected static double Argument(string command, int index)
        {
            string[] parts = command.Substring(command.IndexOf(' ') + 1).Split(',');
            string text = parts[Math.Min(index, parts.Length - 1)].Trim();
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }

    /// <summary>A bench supply: E3633A/E3631A (APPLy, OUTPut) or B2900 (SOURce function and levels).</summary>
    class Supply : Instrument
    {
        readonly string _model;
        bool _output, _currentMode;
        double _volts, _amps;

        public Supply(string model) { _model = model; }

        public override string Execute(string command)
        {
            if (command == "*IDN?") return "Agilent Technologies," + _model + ",0,1.0";
            if (command.StartsWith("APPL"))
            {
                // E3631A: APPL P25V,volts,amps; E3633A: APPL volts,amps
                int first = command.Contains("P6V") || command.Contains("P25V") || command.Contains("N25V") ? 1 : 0;
                _volts = Argument(command, first);
                _amps = Argument(command, first + 1);
                _currentMode = false;
            }
            else if (command.StartsWith("SOUR:FUNC")) _currentMode = command.Contains("CURR");
            else if (command.StartsWith("SOUR:VOLT ")) _volts = Argument(command, 0);
            else if (command.StartsWith("SOUR:CURR ")) _amps = Argument(command, 0);
            else if (command.StartsWith("SENS:CURR:PROT ") && !_currentMode) _amps = Argument(command, 0);
            else if (command.StartsWith("SENS:VOLT:PROT ") && _currentMode) _volts = Argument(command, 0);
            else if (command.StartsWith("OUTP ")) _output = command.EndsWith("ON") || command.EndsWith(" 1");
            else if (command.StartsWith("MEAS") && command.Contains("VOLT")) return Device.Number(_output ? _volts : 0);
            else if (command.StartsWith("MEAS") && command.Contains("CURR")) return Device.Number(_output ? _amps : 0);
            if (_output) Publish(_published = new[] { _volts, _amps });
            else if (_published != null && AppDomain.CurrentDomain.GetData("PV source") == _published) Publish(null);
            return null;
        }

        double[] _published;

        /// <summary>
        /// Sets the PV source, and hands it to the IV tester stand-in's bench port (UDP 15458) as
        /// the volts and amps its channel's terminals are wired to (two doubles; none when off).
        /// </summary>
        static void Publish(double[] source)
        {
            AppDomain.CurrentDomain.SetData("PV source", source);
            byte[] message = source == null ? new byte[0] : BitConverter.GetBytes(source[0]).Concat(BitConverter.GetBytes(source[1])).ToArray();
            using (var udp = new UdpClient()) udp.Send(message, message.Length, new IPEndPoint(IPAddress.Loopback, 15458));
        }
    }

    /// <summary>A Fluke 8845A: MEASure, CONFigure/FUNCtion, READ?, FETCh?; ranges and integration are accepted.</summary>
    class Multimeter : Instrument
    {
        bool _current;

        public override string Execute(string command)
        {
            if (command == "*IDN?") return "FLUKE,8845A,0,1.0";
            if (command.StartsWith("MEAS") || command.StartsWith("CONF") || command.Contains("FUNC")) _current = command.Contains("CURR");
            if (command.StartsWith("MEAS") || command.StartsWith("READ?") || command.StartsWith("FETC")) return Device.Number(Measure());
            return null;
        }

        double Measure()
        {
            var source = AppDomain.CurrentDomain.GetData("PV source") as double[];
            if (source != null) return _current ? source[1] : source[0];
            double[] point = IvChannelOutput();
            return _current ? point[1] : point[0];
        }

        const byte ReadVf = 0x2C, Read = 0x61;

        /// <summary>The volts and amps of the IV tester's first channel whose output is on (else channel 1); zero without a tester.</summary>
        static double[] IvChannelOutput()
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.ReceiveTimeout = 500;
                try
                {
                    int channel = -1;
                    for (int i = 0; i < 6 && channel < 0; i++)
                        if (Float(Ask(udp, (byte)i, ReadVf), 0) != 0) channel = i;
                    byte[] point = Ask(udp, (byte)Math.Max(channel, 0), Read);
                    return new double[] { Float(point, 1), Float(point, 5) };
                }
                catch (SocketException)
                {
                    return new double[2];
                }
            }
        }

        static ushort _task;

        /// <summary>Sends one System B command frame with no data and returns the reply's data.</summary>
        static byte[] Ask(UdpClient udp, byte channel, byte command)
        {
            var frame = new byte[16];
            frame[4] = (byte)(++_task >> 8); frame[5] = (byte)_task;
            frame[7] = 16;
            frame[8] = channel; frame[9] = command;
            var tester = new IPEndPoint(IPAddress.Loopback, 15457);
            udp.Send(frame, frame.Length, tester);
            byte[] reply = udp.Receive(ref tester);
            var data = new byte[Math.Max(0, reply.Length - 16)];
            Buffer.BlockCopy(reply, 14, data, 0, data.Length);
            return data;
        }

        static double Float(byte[] b, int at)
        {
            return b.Length < at + 4 ? 0 : BitConverter.ToSingle(new[] { b[at + 3], b[at + 2], b[at + 1], b[at] }, 0);
        }
    }
}
