/*
 * Decodes a 9-byte IV sample into Voltage and Current floats plus scale and error fields, orders
 * samples by voltage, and saves them as IV_DATA rows. The byte constructor splits the first byte
 * into bit fields and reads the next two 4-byte groups as floats. It reverses each group before
 * BitConverter, which on little-endian hosts reads them as big-endian. The float constructor sets
 * both scales and the error code to zero. Save can negate Current in place before inserting.
 * MeasurementPointsToLists splits a list into parallel voltage and current lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin.Database;
using Fenmelin;

namespace SolreNix.SystemB.Communication.Data
{
    public class MeasurementPoint : IComparable
    {
        public float Voltage;
        public float Current;
        public readonly int VoltageScale;
        public readonly int CurrentScale;
        public readonly int ErrorCode;

        #region Init

        /// <summary>
        /// A null list or one whose count is not 9 throws FenmelinException.
        /// </summary>
        public MeasurementPoint(IList<byte> data)
        {
            if (data == null) throw new FenmelinException("IV Data point cannot be instantiated with null data");
            if (data.Count() != 9) throw new FenmelinException(
              string.Format("IV Data points must be instantiated with 9 bytes, tried to create one with {0} bytes.", data.Count));

            var vArray = new byte[4];
            var iArray = new byte[4];
            // Bits 7–5 hold the error code (0–7), bits 4–3 the voltage scale (0–3) and bits 2–0
            // the current scale (0–7). Example: 0xA9 = 1010 1001 gives error 5, voltage scale 1
            // and current scale 1.
            ErrorCode = (data[0] >> 5) & 0x7;
            VoltageScale = (data[0] >> 3) & 0x3;
            CurrentScale = data[0] & 0x7;

            for (int i = 0; i < 4; i++)
            {
                // Bytes 1–4 feed the voltage and bytes 5–8 the current.
                vArray[i] = data[i + 1];
                iArray[i] = data[i + 5];
            }

            Array.Reverse(iArray);
            Array.Reverse(vArray);
            Voltage = BitConverter.ToSingle(vArray, 0);
            Current = BitConverter.ToSingle(iArray, 0);
        }

        /// <summary>
        /// Null compares lower than this point, and any other type throws ArgumentException. Equal
        /// voltages return 1, so the method never returns 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            MeasurementPoint otherMeasurementPoint = obj as MeasurementPoint;
            if (otherMeasurementPoint != null)
            {
                if (otherMeasurementPoint.Voltage > this.Voltage)
                {
                    return -1;
                }
                return 1;
            }
            else
            {
                throw new ArgumentException("Object is not a MeasurementPoint");
            }
        }

        public MeasurementPoint(float voltage, float current)
        {
            Voltage = voltage;
            Current = current;
            CurrentScale = 0;
            VoltageScale = 0;
            ErrorCode = 0;
        }

        #endregion


        public void Save(BaseDb dl, Int32 ivResultId, bool invertCurrent)
        {
            this.Save(dl, DateTime.Now, ivResultId,invertCurrent);
        }

        /// <summary>
        /// The negation is stored in Current, so it persists on the object: a second Save with
        /// invertCurrent true flips the sign back.
        /// </summary>
        public void Save(BaseDb dl, DateTime timestamp, Int32 ivResultId, bool invertCurrent)
        {
            double invertCurrentMultiplier = invertCurrent ? -1 : 1;
            Current *= (float)invertCurrentMultiplier;

            // A point is skipped without a row or an error when either magnitude reaches 10000.
            // The negation above has already happened by then.
            if (Math.Abs(Current) < 10000 && Math.Abs(Voltage) < 10000) //a single outlier can destry lines tice (making it hard to see)
            {
                // The arguments follow the placeholders @0 to @6 in order.
                dl.Execute(

                    "insert into IV_DATA(IV_DATA_TIMESTAMP, IV_RESULT_ID, I, V, I_MEASUREMENT_SCALE, V_MEASUREMENT_SCALE, ERROR_CODE) values(@0,@1,@2,@3,@4,@5,@6)",
                    timestamp,
                    ivResultId,
                    Current,
                    Voltage,
                    CurrentScale,
                    VoltageScale,
                    ErrorCode

                    );
            }
        }

        #region Other
        /// <summary>
        /// Both lists keep the input order. A null input list throws NullReferenceException in the
        /// loop.
        /// </summary>
        public static void MeasurementPointsToLists(List<MeasurementPoint> dataPoints, out List<float> voltages, out List<float> currents)
        {
            voltages = new List<float>();
            currents = new List<float>();

            foreach (var m in dataPoints)
            {
                voltages.Add(m.Voltage);
                currents.Add(m.Current);
            }
        }
        #endregion
    }
}
