// RS-485 UV intensity sensor stand-in (stubs/IntensitySensor). No sensor exists here, so this
// small program plays one on its standard input and output, which socat joins to one end of a
// pseudo-terminal pair (the README shows how); the program opens the other end as its serial
// port. It reads the 22-byte frames of IntensitySensorSerialInterface (command, address, data,
// checksum, terminator 255) and answers each as the sensor does: its address (default 0xA0,
// 160), revision, LED, thermostat, the four constants of each of six calibration sets and the
// calibration info block, which read back as written, and readings of its two photodiodes
// (UVB and UV(A+B)) and thermistors, the calibrated value computed from the set it holds.
using System;
using System.Collections.Generic;
using System.IO;

namespace IntensitySensorStandIn
{
    static class Program
    {
        const int FrameSize = 22;
        const byte Terminator = 255;

        static byte _address = 0xA0;
        const byte Revision = 3;
        static bool _led;
        static readonly double[][] _constants =
        {
            new[] { 64.8, 0.00101, -23.71, 0.0 }, new[] { 34.3, 6.49E-05, 38.61, 0.0 },
            new[] { 64.8, 0.00101, -23.71, 0.0 }, new[] { 34.3, 6.49E-05, 38.61, 0.0 },
            new[] { 64.8, 0.00101, -23.71, 0.0 }, new[] { 34.3, 6.49E-05, 38.61, 0.0 },
        };
        // Serial number and model (little-endian), then calibration and due dates (month, day, year - 2000).
        static readonly byte[] _info = { 0x39, 0x30, 0, 0, 0xC8, 0, 0, 0, 1, 15, 26, 1, 15, 27 };
        static readonly Random _noise = new Random();

        static void Main()
        {
            Stream line = Console.OpenStandardInput();
            Stream output = Console.OpenStandardOutput();
            Console.Error.WriteLine("intensity sensor stand-in at address " + _address);
            var received = new List<byte>();
            var buffer = new byte[256];
            int count;
            while ((count = line.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++) received.Add(buffer[i]);
                // A frame is the 22 bytes that end with the terminator; bytes before it are dropped.
                while (received.Count >= FrameSize)
                {
                    if (received[FrameSize - 1] != Terminator) { received.RemoveAt(0); continue; }
                    byte[] reply = Answer(received.GetRange(0, FrameSize).ToArray());
                    received.RemoveRange(0, FrameSize);
                    if (reply == null) continue;
                    int sum = 0;
                    for (int i = 0; i < FrameSize; i++) if (i != FrameSize - 2) sum += reply[i];
                    reply[FrameSize - 2] = (byte)(sum % 255);
                    output.Write(reply, 0, FrameSize);
                    output.Flush();
                }
            }
        }

        /// <summary>The reply to one frame, or null where the sensor stays silent.</summary>
        static byte[] Answer(byte[] frame)
        {
            byte command = frame[0];
            var reply = new byte[FrameSize];
            reply[0] = command;
            reply[1] = _address;
            reply[FrameSize - 1] = Terminator;
            if (command == 0x02) return reply; // Who is there: sent to address 0.
            if (command == 0x42)
            {
                // New address, with the safety key 0x55 0x44.
                if (frame[2] != 0x55 || frame[3] != 0x44) return null;
                _address = frame[1];
                reply[1] = _address;
                return reply;
            }
            if (frame[1] != _address) return null;
            int index = frame[2];
            switch (command)
            {
                case 0x05:
                    reply[2] = Revision;
                    return reply;
                case 0x07:
                    _led = frame[2] != 0;
                    reply[2] = frame[2];
                    return reply;
                case 0x0D:
                    Array.Copy(frame, 4, reply, 4, 3); // Thermostat on, lower and upper limit.
                    return reply;
                case 0x03:
                    if (index == 7) Array.Copy(frame, 4, _info, 0, _info.Length);
                    else if (index < _constants.Length)
                        for (int i = 0; i < 4; i++) _constants[index][i] = Decode(BitConverter.ToInt32(frame, 4 + 4 * i));
                    reply[2] = frame[2];
                    return reply;
                case 0x04:
                    reply[2] = frame[2];
                    if (index == 7) Array.Copy(_info, 0, reply, 4, _info.Length);
                    else if (index < _constants.Length)
                        for (int i = 0; i < 4; i++) Array.Copy(BitConverter.GetBytes(Encode(_constants[index][i])), 0, reply, 4 + 4 * i, 4);
                    return reply;
                case 0x06:
                case 0x0C:
                    if (index > 1) return null;
                    Read(index, command == 0x0C, reply);
                    return reply;
            }
            return null;
        }

        /// <summary>
        /// One photodiode's reading: photodiode and thermistor voltages as 12-bit counts of 2.2 V
        /// (the thermistor 0.5 V at 0 °C, 10 mV per degree), and for a calibrated read the UV
        /// intensity from the constants of the set of that photodiode, in tenths.
        /// </summary>
        static void Read(int photodiode, bool calibrated, byte[] reply)
        {
            const double voltsPerCount = 2.2 / 4095;
            double temperature = 25 + _noise.NextDouble() * 0.2;
            double photodiodeVolts = (photodiode == 0 ? 0.95 : 1.40) * (1 + (_noise.NextDouble() - 0.5) * 0.002);
            int photodiodeCounts = (int)Math.Round(photodiodeVolts / voltsPerCount);
            int thermistorCounts = (int)Math.Round((0.5 + temperature * 0.01) / voltsPerCount);
            reply[2] = (byte)photodiode;
            reply[4] = (byte)(photodiodeCounts >> 8);
            reply[5] = (byte)photodiodeCounts;
            reply[6] = (byte)(thermistorCounts >> 8);
            reply[7] = (byte)thermistorCounts;
            if (!calibrated) return;
            double[] k = _constants[photodiode];
            double volts = photodiodeCounts * voltsPerCount;
            double celsius = thermistorCounts * voltsPerCount / 0.01 - 50;
            double intensity = k[0] * volts * (1 + k[1] * (celsius - k[2])) + k[3];
            int tenths = (int)Math.Max(0, Math.Min(65535, Math.Round(intensity * 10)));
            reply[8] = (byte)(tenths >> 8);
            reply[9] = (byte)tenths;
        }

        /// <summary>
        /// A constant as the sensor stores it: a signed 24-bit mantissa over 2^23, times a power of
        /// ten in the top byte (a negative power p stored as 255 + p).
        /// </summary>
        static int Encode(double value)
        {
            int power = 0;
            if (value != 0)
            {
                while (Math.Abs(value) / Math.Pow(10, power) >= 1) power++;
                while (Math.Abs(value) / Math.Pow(10, power) < 0.1) power--;
            }
            int mantissa = (int)Math.Round(value / Math.Pow(10, power) * 8388608) & 0xFFFFFF;
            return (int)((uint)(power > 0 ? power : 255 + power) << 24 | (uint)mantissa);
        }

        static double Decode(int code)
        {
            int mantissa = code & 0xFFFFFF;
            if (mantissa >= 0x800000) mantissa -= 0x1000000;
            int power = (code >> 24) & 0xFF;
            return mantissa * Math.Pow(10, power > 127 ? power - 255 : power) / 8388608;
        }
    }
}
