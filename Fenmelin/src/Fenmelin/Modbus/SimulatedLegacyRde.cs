using System;
using System.Collections.Generic;
using System.Text;
using Fenmelin.RDE_Client;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// The register map of an RDE100/RDE200 (RDE.Register) as the legacy RDE class reads it with
    /// FC4 and writes it with FC6: one value per register, kept as the bytes written, so what is
    /// written reads back. The unit's identity and its measurements are set at start.
    /// </summary>
    public class SimulatedLegacyRde
    {
        private readonly Dictionary<ushort, byte[]> _registers = new Dictionary<ushort, byte[]>();

        public SimulatedLegacyRde()
        {
            _registers[(ushort)RDE.Register.RDE_SN] = Encoding.ASCII.GetBytes("SN0201");
            _registers[(ushort)RDE.Register.PCBA_PN] = Encoding.ASCII.GetBytes("710304-01");
            _registers[(ushort)RDE.Register.PCBA_SN] = Encoding.ASCII.GetBytes("SN0202");
            // readFirmwareVersion joins the little-endian ints with dots: 2.1.5.
            byte[] version = new byte[12];
            int[] parts = { 2, 1, 5 };
            for (int i = 0; i < parts.Length; i++)
                Buffer.BlockCopy(BitConverter.GetBytes(parts[i]), 0, version, 4 * i, 4);
            _registers[(ushort)RDE.Register.FIRMWARE_VERSION] = version;
            // The measurements read as the RDE300 simulator's channel-1 values.
            var measured = new Rde300Registers().RegisterMap[1];
            _registers[(ushort)RDE.Register.IRRADIANCE] = BitConverter.GetBytes((float)measured[Rde300Registers.RegisterAddress.Irradiance].DefaultValue);
            _registers[(ushort)RDE.Register.CURRENT] = BitConverter.GetBytes((float)measured[Rde300Registers.RegisterAddress.ShortCircuitCurrent].DefaultValue);
            _registers[(ushort)RDE.Register.TEMPERATURE] = BitConverter.GetBytes((float)measured[Rde300Registers.RegisterAddress.PvTemperature].DefaultValue);
        }

        /// <summary>
        /// The register's value; a register never written reads as zeros of the size the RDE class
        /// reads from it. The byte registers answer their first byte only, since ModbusClient takes
        /// a byte from a one-byte reply alone.
        /// </summary>
        public byte[] ReadRegister(ushort register)
        {
            byte[] value;
            if (!_registers.TryGetValue(register, out value))
                value = new byte[SizeOf(register)];
            return SizeOf(register) == 1 ? new byte[] { value[0] } : value;
        }

        /// <summary>
        /// Stores a write-single-register request as ModbusClient.WriteRegister frames it: register,
        /// count, then a float or UInt16 in 4 bytes (8 bytes in all), or a string or byte array
        /// followed by a terminating zero.
        /// </summary>
        public void WriteRegister(ushort register, byte[] requestData)
        {
            int length = requestData.Length == 8 && requestData[3] == 1 ? 4 : requestData.Length - 5;
            if (length <= 0)
                return;
            byte[] value = new byte[length];
            Array.Copy(requestData, 4, value, 0, length);
            _registers[register] = value;
        }

        private static int SizeOf(ushort register)
        {
            switch ((RDE.Register)register)
            {
                case RDE.Register.PV_CONNECT:
                case RDE.Register.CALIBRATION_LOCK:
                case RDE.Register.RTD_CONFIG:
                    return 1;
                case RDE.Register.I0:
                case RDE.Register.I1:
                case RDE.Register.V0:
                case RDE.Register.V1:
                case RDE.Register.RTD:
                    return 8; // the raw and the scaled reading
                case RDE.Register.MACADDRESS:
                    return 6;
                default:
                    return 4; // a float, an int, or a UInt16 and its padding
            }
        }
    }
}
