using Fenmelin.Algorithms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// Acts as a Modbus Client, provides access to a prepopulated table of RDE300 Registers.
    /// This is used for debugging and simulation.
    /// </summary>
    public class SimulatedRde300 : IModbusDevice
    {
        Rde300Registers Registers = new Rde300Registers();
        private Stopwatch uptimer = new Stopwatch();
        /// <summary>
        /// Array length is UInt16.MaxValue, so the highest valid index is 65534 and writes must
        /// stay below it.
        /// </summary>
        private ushort[] allRegisters = new ushort[UInt16.MaxValue];

        public SimulatedRde300()
        {
            uptimer.Start();

            //Initialize all modbus registers to default VALUES.
            foreach (RdeRegister r in Registers.Registers)
            {
                // The startup flag lets the 8112 byte-array write run to completion during
                // initialisation.
                SetValue(r.StartRegister, r.DefaultValue, true);
            }

            // Fills four IV curves of 500 points each; curve i spans 0 to 63/i volts, so step is
            // about 0.126 V for i=1 and 0.0316 V for i=4.
            int n = 500;
            double start = 0;
            double stop = 63;
            double step = (stop - start) / (n - 1);

            for (int i = 1; i <= 4; i++)
            {
                step = (stop / i - start) / (n - 1);
                double isc = 0, voc = 0, vmpp = 0, impp = 0, lastV = 0, lastC = 0;
                for (int j = 0; j < n; j++)
                {
                    double v = start + j * step;                    
                    // Curve i uses 2*i as the first argument and 56/i as the second.
                    double c = IvCurveGenerator.GetCurrent(2 * i, 56.0 / i, 1e8, v);
                    // Curve i starts at register 10000*i, each point taking 4 registers; curve 1
                    // fills 10000-11999 and curve 4 fills 40000-41999.
                    SetValue((UInt16)(1e4 * i) + 4 * j, new RdeIvPoint((float)v, (float)c));
                    if (j == 0) isc = c;
                    if (v * c > vmpp * impp) { vmpp = v; impp = c; }
                    // Voc where the current crosses zero, between the points either side
                    if (j > 0 && voc == 0 && c <= 0) voc = lastV + (v - lastV) * lastC / (lastC - c);
                    lastV = v;
                    lastC = c;
                }
                // Channel i's point count and IV-fit registers describe the curve it holds, as a
                // device reports its last sweep.
                SortedDictionary<Rde300Registers.RegisterAddress, RdeRegister> channel = Registers.RegisterMap[i];
                SetValue(channel[Rde300Registers.RegisterAddress.NumberOfIvPointsAvailableToRead].StartRegister, (UInt32)n);
                SetValue(channel[Rde300Registers.RegisterAddress.Isc].StartRegister, (float)isc);
                SetValue(channel[Rde300Registers.RegisterAddress.Voc].StartRegister, (float)voc);
                SetValue(channel[Rde300Registers.RegisterAddress.Vmpp].StartRegister, (float)vmpp);
                SetValue(channel[Rde300Registers.RegisterAddress.Impp].StartRegister, (float)impp);
                SetValue(channel[Rde300Registers.RegisterAddress.Pmax].StartRegister, (float)(vmpp * impp));
            }
        }

        private void UpdateUptime()
        {           
            float uptime = uptimer.ElapsedMilliseconds / 1000.0f;
            // Uptime is refreshed on every read, so callers always see the current elapsed
            // seconds.
            SetValue((int)Registers.RegisterMap[0][Rde300Registers.RegisterAddress.Uptime].Address, uptime);
        }

        /// <summary>
        /// Read count 16 bit values from the simulated Modbus slave.
        /// </summary>
        /// <param name="startRegister">zero based address of the first register to read</param>
        /// <param name="count">number of registers to read</param>
        public ushort[] ReadRegisters(int startRegister, int count)
        {
            UpdateUptime();
            UpdateInternalReadings();
            ushort[] data = new ushort[count];
            // Throws if startRegister plus count passes the end of the register array; there is no
            // Modbus exception response.
            Array.Copy(allRegisters , startRegister, data, 0, count);
            return data;
        }

        /// <summary>
        /// While a bench source is on, both channels' inputs see it: the calibration bench's
        /// instruments publish its volts and amps in this process as "PV source". The front end's
        /// raw voltage is the input over a gain 2% above the nominal slope (current flows in
        /// reverse), and the physical value applies the channel's _Slope and _Offset registers.
        /// </summary>
        private void UpdateInternalReadings()
        {
            double[] source = AppDomain.CurrentDomain.GetData("PV source") as double[];
            if (source == null) return;
            for (int channel = 1; channel <= 2; channel++)
            {
                UpdateInternalReading(channel, Rde300Registers.RegisterAddress.I0Uncal, Rde300Registers.RegisterAddress.I0Slope, Rde300Registers.RegisterAddress.I0Offset, -source[1]);
                UpdateInternalReading(channel, Rde300Registers.RegisterAddress.I1Uncal, Rde300Registers.RegisterAddress.I1Slope, Rde300Registers.RegisterAddress.I1Offset, -source[1]);
                UpdateInternalReading(channel, Rde300Registers.RegisterAddress.V0Uncal, Rde300Registers.RegisterAddress.V0Slope, Rde300Registers.RegisterAddress.V0Offset, source[0]);
                UpdateInternalReading(channel, Rde300Registers.RegisterAddress.V1Uncal, Rde300Registers.RegisterAddress.V1Slope, Rde300Registers.RegisterAddress.V1Offset, source[0]);
            }
        }

        private void UpdateInternalReading(int channel, Rde300Registers.RegisterAddress reading, Rde300Registers.RegisterAddress slope, Rde300Registers.RegisterAddress offset, double input)
        {
            var map = Registers.RegisterMap[channel];
            float raw = (float)(input / ((float)map[slope].DefaultValue * 1.02));
            SetValue(map[reading].StartRegister, new Uncal(raw, raw * ReadFloat(map[slope].StartRegister) + ReadFloat(map[offset].StartRegister)));
        }

        /// <summary>
        /// A float stored MSB first, as SetValue writes it.
        /// </summary>
        private float ReadFloat(int startRegister)
        {
            byte[] data = BitConverter.GetBytes(allRegisters[startRegister]).Concat(BitConverter.GetBytes(allRegisters[startRegister + 1])).ToArray();
            Array.Reverse(data);
            return BitConverter.ToSingle(data, 0);
        }

        private ushort BytesToRegister(byte[] source,int offset)
        {
            // Big-endian: the first byte is the high byte.
            return (UInt16)((source[offset] << 8) + source[offset+1]);
        }

        /// <summary>
        /// Write defined values to the slave.
        /// </summary>
        /// <param name="startRegister">zero based address of the first register to update</param>
        /// <param name="value">value to store.  Multi register numeric values are stored MSB first.</param>
        public bool SetValue(Int32 startRegister, System.Object value)
        {
            return SetValue(startRegister, value, false);
        }

        /// <summary>
        /// Write defined values to the slave.
        /// </summary>
        /// <param name="startRegister">zero based address of the first register to update</param>
        /// <param name="value">value to store.  Multi register numeric values are stored MSB first.</param>
        public bool SetValue(Int32 startRegister, System.Object value, bool startup)
        {
            byte[] data;
            int shift;
            // Dispatch is on the full runtime type name, so a renamed or unlisted type reaches
            // default and nothing is written.
            string valueType = value.GetType().ToString();
            switch (valueType)
            {
                case "System.Byte[]":
                    data = (byte[])value;
                    // The padding byte makes an odd-length array fill its last register; string
                    // registers get two, which adds a zero register when the length is even.
                    shift = 1;
                    if (Registers.StringRegisters.Contains(startRegister))
                    {
                        shift = 2;
                    }
                    byte[] value_copy = new byte[data.Length + shift];
                    Array.Copy(data, value_copy, data.Length);

                    for (int i = 0; i < value_copy.Length / 2; i++)
                    {
                        // ToUInt16 on a little-endian host puts the first byte in the low half of
                        // the register, unlike the MSB-first numeric cases.
                        allRegisters[startRegister + i] = BitConverter.ToUInt16(value_copy, 2 * i);
                    }
                    // Outside startup, writes to 8112 return true; every other path returns false.
                    if (startRegister == 8112)
                    {
                        if (startup == false)
                        {
                            return true;
                        }
                    }
                    break;

                case "System.Single":
                    data = BitConverter.GetBytes((Single)value);
                    // Reversal gives MSB-first word order: the first register holds the high half
                    // of the float.
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister+1] = BitConverter.ToUInt16(data, 2);
                    break;

                case "System.Int16":
                    data = BitConverter.GetBytes((Int16)value);
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    break;

                case "System.UInt16":
                    data = BitConverter.GetBytes((UInt16)value);
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    break;

                case "System.UInt32":
                    data = BitConverter.GetBytes((UInt32)value);
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister + 1] = BitConverter.ToUInt16(data, 2);
                    break;

                case "System.String":
                    data = Encoding.Default.GetBytes((string)value);
                    byte[] value_copy2 = new byte[data.Length + 1];
                    Array.Copy(data, value_copy2, data.Length);

                    for (int i = 0; i < value_copy2.Length / 2; i++)
                    {
                        allRegisters[startRegister + i] = BitConverter.ToUInt16(value_copy2, 2 * i);
                    }
                    break;

                case "System.Boolean":
                    // On a little-endian host this puts 1 in the high byte, so true reads as
                    // 0x0100.
                    data = new byte[] { 0x00, (bool)value ? (byte)1 : (byte)0 };
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    break;

                // Three registers hold the event code and a timestamp split across two registers.
                case "Fenmelin.Modbus.RdeEvent":
                    //Construct bytes
                    data = BitConverter.GetBytes(((RdeEvent)value).EventCode);
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);

                    data = BitConverter.GetBytes(((RdeEvent)value).Timestamp);
                    Array.Reverse(data);
                    allRegisters[startRegister + 1] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister + 2] = BitConverter.ToUInt16(data, 2);
                    break;

                // Four registers per point: voltage in the first two, current in the last two,
                // each MSB first, which is the stride used by the constructor.
                case "Fenmelin.Modbus.RdeIvPoint":
                    //Construct bytes
                    data = BitConverter.GetBytes(((RdeIvPoint)value).Voltage);
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister + 1] = BitConverter.ToUInt16(data, 2);

                    data = BitConverter.GetBytes(((RdeIvPoint)value).Current);
                    Array.Reverse(data);
                    allRegisters[startRegister + 2] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister + 3] = BitConverter.ToUInt16(data, 2);
                    break;

                case "Fenmelin.Modbus.Uncal":
                    //Construct bytes
                    data = BitConverter.GetBytes(((Uncal)value).RawVoltage);
                    Array.Reverse(data);
                    allRegisters[startRegister] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister + 1] = BitConverter.ToUInt16(data, 2);

                    data = BitConverter.GetBytes(((Uncal)value).PhysicalValue);
                    Array.Reverse(data);
                    allRegisters[startRegister + 2] = BitConverter.ToUInt16(data, 0);
                    allRegisters[startRegister + 3] = BitConverter.ToUInt16(data, 2);
                    break;

                default:
                    break;
            }
            return false;
        }
    }
}
