/*
 * Holds readings taken from the device and decodes fixed-size big-endian records found in a byte
 * buffer. Uncal pairs a raw voltage with a physical value, and RdeInternalReadings groups five of
 * them. RdeEvent and RdeIvPoint each read one record at a given offset by copying each field out
 * and reversing its bytes before BitConverter reads them.
 */
using System;
using System.Linq;

namespace Fenmelin.Modbus
{
    public class Uncal
    {
        public readonly float RawVoltage;
        public readonly float PhysicalValue;

        public Uncal(float raw, float physical)
        {
            this.RawVoltage = raw;
            this.PhysicalValue = physical;
        }
    }

    public class RdeInternalReadings
    {
        public readonly Uncal I0;
        public readonly Uncal I1;
        public readonly Uncal V0;
        public readonly Uncal V1;
        public readonly Uncal RTD;

        /// <summary>
        /// Expects at least ten floats as raw/physical pairs in the order I0, I1, V0, V1, RTD, so
        /// values[4] and values[5] become V0. Fewer than ten throws IndexOutOfRangeException, and
        /// any extra values are ignored.
        /// </summary>
        public RdeInternalReadings(params float[] values)
        {
            this.I0 = new Uncal(values[0], values[1]);
            this.I1 = new Uncal(values[2], values[3]);
            this.V0 = new Uncal(values[4], values[5]);
            this.V1 = new Uncal(values[6], values[7]);
            this.RTD = new Uncal(values[8], values[9]);
        }

        /// <summary>
        /// Takes five Uncal objects in the same order and stores the references as given, without
        /// copying them.
        /// </summary>
        public RdeInternalReadings(params Uncal[] values)
        {
            this.I0 = values[0];
            this.I1 = values[1];
            this.V0 = values[2];
            this.V1 = values[3];
            this.RTD = values[4];
        }
    }

    public class RdeEvent
    {
        public readonly ushort EventCode;
        public readonly uint Timestamp;

        public RdeEvent(ushort eventCode, uint timestamp)
        {
            this.EventCode = eventCode;
            this.Timestamp = timestamp;
        }

        /// <summary>
        /// Reads six bytes: a two-byte code and then a four-byte timestamp, each sent most
        /// significant byte first. For example, the bytes 00 05 at offset give EventCode 5 on a
        /// little-endian host.
        /// </summary>
        public static RdeEvent parseBytes(byte[] data, int offset)
        {
            byte[] first = new byte[2], second = new byte[4];
            Array.Copy(data, offset, first, 0, 2);
            Array.Reverse(first);
            Array.Copy(data, offset + 2, second, 0, 4);
            Array.Reverse(second);
            return new RdeEvent(System.BitConverter.ToUInt16(first, 0), System.BitConverter.ToUInt32(second, 0));
        }
    }

    public class RdeIvPoint
    {
        public float Voltage;
        public float Current;

        public RdeIvPoint(float voltage, float current)
        {
            Voltage = voltage;
            Current = current;
        }

        /// <summary>
        /// Reads eight bytes, voltage then current, each a big-endian float. There is no length
        /// check here, so callers such as GetValue check the buffer first.
        /// </summary>
        public static RdeIvPoint parseBytes(byte[] data, int offset)
        {
            byte[] first = new byte[4], second = new byte[4];
            Array.Copy(data, offset, first, 0, 4);
            Array.Reverse(first);
            Array.Copy(data, offset + 4, second, 0, 4);
            Array.Reverse(second);
            return new RdeIvPoint(System.BitConverter.ToSingle(first, 0), System.BitConverter.ToSingle(second, 0));
        }
    }
}
