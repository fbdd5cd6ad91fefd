using System;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// One day of an RDE's soiling history: the soiling ratios, the irradiance and how many
    /// measurements went into them.
    /// </summary>
    public class RdeSoilingDailyAvgRecord
    {
        public float SR, SRIsc, SRPmax, Irr;
        public ushort NumberOfPoints, Version;
        public DateTime Timestamp;
        public bool Valid;
    }
}
