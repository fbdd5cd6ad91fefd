// RC18 reference cell stand-in (stubs/RC18). No RC18 or serial port exists here, so this small
// program plays the device: it opens a pseudo-terminal pair and answers Modbus RTU (FC3 reads,
// FC16 writes) on one end, while the program opens the other end by its name as a serial port.
// It answers only frames sent to its own address at its own baud rate and data format (read from
// the port settings the program set), holds the register map the RC18 Configuration Manager reads
// and writes, asks for the unlock keys before flash writes, and computes irradiance, Isc and
// temperature from simulated sensor voltages through the calibration held in its registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Rc18StandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string link = "/dev/ttyS_RC18";
            var device = new Rc18();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--link": link = args[i + 1]; break;
                    case "--firmware": device.Firmware = args[i + 1]; break;
                }
            }
            string port = device.Open();
            // SerialPort.GetPortNames lists /dev/ttyS* names only, so a link by such a name brings
            // the port into the program's list.
            if (link != "")
            {
                Native.unlink(link);
                if (Native.symlink(port, link) != 0) link = "";
            }
            Console.WriteLine("RC18 stand-in on " + port + (link != "" ? " (" + link + ")" : "") + ", Modbus address "
                + device.Register(Rc18.Address) + ", firmware " + device.Firmware);
            device.Serve();
            return 0;
        }
    }

    static class Native
    {
        [DllImport("libc", SetLastError = true)] public static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termp, IntPtr winp);
        [DllImport("libc")] public static extern IntPtr ptsname(int fd);
        [DllImport("libc")] public static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] public static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] public static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] public static extern int close(int fd);
        [DllImport("libc")] public static extern int poll(PollFd[] fds, UIntPtr count, int milliseconds);
        [DllImport("libc")] public static extern int symlink(string target, string link);
        [DllImport("libc")] public static extern int unlink(string path);
    }

    struct PollFd
    {
        public int Fd;
        public short Events, Returned;
    }

    public class Rc18
    {
        public const int Address = 200, BaudRate = 201, DataFormat = 202;
        public string Firmware = "2.1.0.5300";

        // Termios c_cflag bits (Linux): the baud rate field, two stop bits, parity, odd parity.
        const uint CBAUD = 0x100F, CSTOPB = 0x40, PARENB = 0x100, PARODD = 0x200;
        static readonly uint[] BaudCodes = { 0xD, 0xE, 0xF, 0x1001 };            // 9600, 19200, 38400, 57600
        static readonly uint[] FormatBits = { 0, CSTOPB, PARENB, PARENB | PARODD }; // 8N1, 8N2, 8E1, 8O1

        // Unlock keys: the two words written to the key register right before a flash write.
        static readonly Dictionary<int, string[]> Keys = new Dictionary<int, string[]> { { 3270, new[] { "SetT", "iNGs" } }, { 3170, new[] { "aCcU", "rATe" } } };

        readonly ushort[] _registers = new ushort[0x10000];
        readonly DateTime _start = DateTime.UtcNow;
        readonly object _lock = new object();
        int _master, _slave, _keyStarted, _unlockedBy;
        volatile bool _closed, _serving;

        public Rc18()
        {
            WriteFloats(520, 0f, 0.1f, -50f, 100f, 0.0005f, 0.152f);   // Isc offset, slope; temperature offset, slope; Isc tempco; Isc at 1000 W/m2
            WriteFloats(540, 0f, 1f, 0f, 1f, 0f, 1f);                 // analog output 1: 0-10 V, 0-1.5 V, 4-20 mA offset and slope
            WriteFloats(570, 0f, 1f, 0f, 1f, 0f, 1f);                 // analog output 2
            WriteFloats(582, 0f, 0f, 0f);                             // Vref, ADC0, ADC1 tempco
            WriteText(104, 4, "SN15500");
            WriteText(120, 5, "RC18-A");
            uint calibrated = (uint)(new DateTime(2024, 3, 15, 0, 0, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            _registers[500] = (ushort)(calibrated >> 16);
            _registers[501] = (ushort)calibrated;
            _registers[Address] = 18;
            _registers[BaudRate] = 3;
            _registers[DataFormat] = 0;
            _registers[300] = 3; _registers[302] = 0; _registers[304] = 2; _registers[306] = 1;
            _registers[1008] = 0x4154;
        }

        public ushort Register(int register) { lock (_lock) return _registers[register]; }

        /// <summary>Opens the pseudo-terminal pair and returns the name of the program's end.</summary>
        public string Open()
        {
            WriteText(130, 6, Firmware);
            if (Native.openpty(out _master, out _slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
                throw new InvalidOperationException("openpty failed: " + Marshal.GetLastWin32Error());
            return Marshal.PtrToStringAnsi(Native.ptsname(_master));
        }

        /// <summary>Answers frames until Close.</summary>
        public void Serve()
        {
            lock (_lock)
            {
                if (_closed) return;
                _serving = true;
            }
            var frame = new List<byte>();
            var chunk = new byte[512];
            DateTime last = DateTime.MinValue;
            while (!_closed)
            {
                if (Native.poll(new[] { new PollFd { Fd = _master, Events = 1 } }, (UIntPtr)1, 100) <= 0) continue;
                int n = (int)Native.read(_master, chunk, (IntPtr)chunk.Length);
                if (n <= 0) break;
                // A silence between bytes ends a frame, as on a Modbus RTU line.
                if ((DateTime.UtcNow - last).TotalMilliseconds > 20) frame.Clear();
                last = DateTime.UtcNow;
                frame.AddRange(chunk.Take(n));
                int length = FrameLength(frame);
                if (length == 0) frame.Clear();
                if (length <= 0 || frame.Count < length) continue;
                byte[] request = frame.Take(length).ToArray();
                frame.Clear();
                byte[] reply = Answer(request);
                if (reply != null) Native.write(_master, reply, (IntPtr)reply.Length);
            }
            CloseTerminal();
        }

        /// <summary>Stops answering and closes the pseudo-terminal, once Serve no longer reads it.</summary>
        public void Close()
        {
            lock (_lock)
            {
                _closed = true;
                if (!_serving) CloseTerminal();
            }
        }

        void CloseTerminal()
        {
            Native.close(_master);
            Native.close(_slave);
        }

        /// <summary>The frame's full length once enough is known, -1 while unknown, 0 for an unknown function.</summary>
        static int FrameLength(List<byte> frame)
        {
            if (frame.Count < 2) return -1;
            if (frame[1] == 3) return 8;
            if (frame[1] == 16) return frame.Count < 7 ? -1 : 9 + frame[6];
            return 0;
        }

        byte[] Answer(byte[] request)
        {
            lock (_lock)
            {
                if (!LineMatches() || Crc(request, request.Length - 2) != (request[request.Length - 2] | request[request.Length - 1] << 8)
                    || request[0] != _registers[Address])
                    return null;    // garbled at another rate or format, damaged, or for another device
                int start = request[2] << 8 | request[3], count = request[4] << 8 | request[5];
                if (request[1] == 3)
                {
                    if (count < 1 || count > 125 || start + count > _registers.Length) return Exception(request, 2);
                    Measure();
                    var reply = new List<byte> { request[0], 3, (byte)(count * 2) };
                    for (int r = start; r < start + count; r++) reply.AddRange(new[] { (byte)(_registers[r] >> 8), (byte)_registers[r] });
                    return WithCrc(reply);
                }
                if (count < 1 || start + count > _registers.Length) return Exception(request, 2);
                if (!Unlocked(start, request)) return Exception(request, 4);
                for (int i = 0; i < count && 8 + 2 * i < request.Length - 2; i++)
                    _registers[start + i] = (ushort)(request[7 + 2 * i] << 8 | request[8 + 2 * i]);
                return WithCrc(request.Take(6));
            }
        }

        /// <summary>
        /// Newer firmware takes a flash write (100-199 and 500-599 calibration, 200-399 settings)
        /// only right after both words of its unlock key; the key registers themselves hold nothing.
        /// </summary>
        bool Unlocked(int start, byte[] request)
        {
            if (Keys.ContainsKey(start))
            {
                string word = Encoding.ASCII.GetString(request, 7, Math.Min(4, request.Length - 9));
                if (word == Keys[start][0]) _keyStarted = start;
                else if (word == Keys[start][1] && _keyStarted == start) _unlockedBy = start;
                else _keyStarted = _unlockedBy = 0;
                return true;
            }
            int needs = start >= 200 && start < 400 ? 3270 : (start >= 100 && start < 200) || (start >= 500 && start < 600) ? 3170 : 0;
            bool unlocked = needs == 0 || _unlockedBy == needs || Revision() <= 5231;
            _keyStarted = _unlockedBy = 0;
            return unlocked;
        }

        int Revision()
        {
            string[] parts = Firmware.Split('.');
            return int.Parse(new string(parts[parts.Length - 1].Where(char.IsDigit).ToArray()));
        }

        /// <summary>Whether the program's end of the pair is set to this device's baud rate and data format.</summary>
        bool LineMatches()
        {
            var termios = new byte[60];
            if (Native.tcgetattr(_slave, termios) != 0) return false;
            uint cflag = BitConverter.ToUInt32(termios, 8);
            return _registers[BaudRate] < 4 && _registers[DataFormat] < 4 && (cflag & CBAUD) == BaudCodes[_registers[BaudRate]]
                && (cflag & (CSTOPB | PARENB | PARODD)) == FormatBits[_registers[DataFormat]];
        }

        /// <summary>
        /// Simulates the sensor voltages for a slowly changing sky, then computes the readings from
        /// them through the calibration registers, as the firmware does: Isc and temperature from
        /// offset and slope, irradiance from Isc corrected to 25 C over the Isc at 1000 W/m2.
        /// </summary>
        void Measure()
        {
            double seconds = (DateTime.UtcNow - _start).TotalSeconds;
            double sun = 850 + 100 * Math.Sin(2 * Math.PI * seconds / 600);
            double cell = 20 + 0.025 * sun, board = cell + 3;
            double isc = 0.152 * sun / 1000 * (1 + 0.0005 * (cell - 25));
            float adc0 = (float)(isc / 0.1), adc1 = (float)((cell + 50) / 100);

            float[] cal = ReadFloats(520, 6), tempco = ReadFloats(582, 3);
            double drift = board - 25;
            double v0 = adc0 * (1 - (tempco[0] + tempco[1]) * drift), v1 = adc1 * (1 - (tempco[0] + tempco[2]) * drift);
            double measuredIsc = cal[0] + cal[1] * v0, measuredTemperature = cal[2] + cal[3] * v1;
            double irradiance = 1000 * measuredIsc / (cal[5] * (1 + cal[4] * (measuredTemperature - 25)));
            WriteFloats(1, (float)irradiance, (float)measuredIsc, (float)measuredTemperature);
            WriteFloats(50, (float)board);
            WriteFloats(1000, adc0, adc1);
        }

        void WriteFloats(int register, params float[] values)
        {
            foreach (float value in values)
            {
                uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
                _registers[register++] = (ushort)(bits >> 16);
                _registers[register++] = (ushort)bits;
            }
        }

        float[] ReadFloats(int register, int count)
        {
            return Enumerable.Range(0, count).Select(i => BitConverter.ToSingle(BitConverter.GetBytes((uint)_registers[register + 2 * i] << 16 | _registers[register + 2 * i + 1]), 0)).ToArray();
        }

        void WriteText(int register, int registers, string text)
        {
            byte[] bytes = new byte[registers * 2];
            Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, bytes.Length), bytes, 0);
            for (int i = 0; i < registers; i++) _registers[register + i] = (ushort)(bytes[2 * i] << 8 | bytes[2 * i + 1]);
        }

        static byte[] Exception(byte[] request, byte code)
        {
            return WithCrc(new byte[] { request[0], (byte)(request[1] | 0x80), code });
        }

        static byte[] WithCrc(IEnumerable<byte> frame)
        {
            var bytes = frame.ToList();
            int crc = Crc(bytes.ToArray(), bytes.Count);
            bytes.Add((byte)crc);
            bytes.Add((byte)(crc >> 8));
            return bytes.ToArray();
        }

        /// <summary>Modbus CRC-16: reflected polynomial 0xA001 from 0xFFFF, sent low byte first.</summary>
        static int Crc(byte[] data, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }
}
