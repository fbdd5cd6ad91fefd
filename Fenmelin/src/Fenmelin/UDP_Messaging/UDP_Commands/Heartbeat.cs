using System;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using Fenmelin.SolreNix_System;

namespace Fenmelin.UDP_Messaging.UDP_Commands
{
    /// <summary>
    /// The state a channel of an IV tester reports unasked (SysCmd HEARTBEAT). Byte 0 of the data
    /// is the tester model (IvSystemModelEnum), which picks the layout; an IV101 sends the short
    /// layout that Iv101HeartBeat reads. The full layout, integers and floats big-endian:
    /// 1 mode, 2-5 sense voltage, 6-9 sense current, 10-15 thermocouple and thermistor ADC codes,
    /// 16 tracking mode of the next update, 17-20 seconds until it, 21 fault code, 22 faulty
    /// channel, 23 current tracking mode, 24-27 3-wire RTD, 28-31 4-wire RTD (degrees C), then the
    /// reference cell's V, I, 3-wire RTD, 4-wire RTD and TC as five floats from 32 (NaN when the
    /// cell is absent).
    /// </summary>
    public class Heartbeat
    {
        public IvSystemMode Mode;
        public TrackingMode CurrentMode;
        public IvFaultCode FaultCode = IvFaultCode.NO_FAULT;
        public int FaultyChannel;
        public float SenseVoltage, SenseCurrent;
        public float TcReading = float.NaN, Rtd3Reading = float.NaN, Rtd4Reading = float.NaN;
        public TrackingMode NextUpdateType;
        public int TimeUntilNextUpdateSeconds = -1;
        public RefCellData RefCellData;
        public DateTime Received = DateTime.Now;

        public static Heartbeat ParseHeartBeat(CommandResponse response)
        {
            CommandDatagram datagram = response.ReponseData[0];
            byte[] data = datagram.GetData();
            Heartbeat beat = data.Length > 0 && data[0] == (byte)IvSystemModelEnum.Iv101 ? new Iv101HeartBeat() : new Heartbeat();
            beat.ParseData(data, datagram.Channel);
            // The reference cell readings are read for every model, the IV101 too: a standalone
            // tester's light intensity comes from them (Chamber.GetIntensity).
            if (data.Length >= 52 && !float.IsNaN(GetFloat(data, 32)))
                beat.RefCellData = new RefCellData(GetFloat(data, 32), GetFloat(data, 36), GetFloat(data, 40), GetFloat(data, 44), GetFloat(data, 48));
            return beat;
        }

        protected virtual void ParseData(byte[] data, int channel)
        {
            Mode = (IvSystemMode)data[1];
            SenseVoltage = GetFloat(data, 2);
            SenseCurrent = GetFloat(data, 6);
            TcReading = ReadTemperatureCommand.ParseHeartbeatTemperature(data);
            NextUpdateType = (TrackingMode)data[16];
            TimeUntilNextUpdateSeconds = GetInt(data, 17);
            FaultCode = (IvFaultCode)data[21];
            FaultyChannel = data[22];
            CurrentMode = (TrackingMode)data[23];
            Rtd3Reading = GetFloat(data, 24);
            Rtd4Reading = GetFloat(data, 28);
        }

        public bool HasNextUpdate()
        {
            return TimeUntilNextUpdateSeconds >= 0;
        }

        /// <summary>The next update as the user reads it, e.g. "MPP Track" for MPP_TRACK.</summary>
        public string DisplayUserUpdateType()
        {
            string name = ((SystemCommand)NextUpdateType).ToString();
            return name.Replace("_", " ").Replace("TRACK", "Track").Replace("INTERVAL", "Interval");
        }

        public string PrintFault()
        {
            return FaultCode == IvFaultCode.NO_FAULT ? "IV Fault" : "IV Fault: " + FaultCode + " on channel " + (FaultyChannel == 255 ? "all" : (FaultyChannel + 1).ToString());
        }

        /// <summary>A big-endian 32-bit integer at the offset.</summary>
        public static int GetInt(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        /// <summary>A big-endian IEEE-754 float at the offset.</summary>
        public static float GetFloat(byte[] data, int offset)
        {
            byte[] value = { data[offset + 3], data[offset + 2], data[offset + 1], data[offset] };
            return BitConverter.ToSingle(value, 0);
        }
    }
}
