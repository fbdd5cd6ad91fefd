/*
 * Groups one received CommandResponse with its DutId, module temperature, light intensity,
 * current-inversion flag, reception time and reference-cell readings.
 */
using System;
using SolreNix.SystemB;

namespace Fenmelin
{
    public class DataPoint
    {
        public CommandResponse Response;
        public string DutId;
        public double ModuleTemperature;
        public double LightIntensity;
        public bool InvertCurrent;
        public DateTime ReceptionTime;
        public RefCellData RefCellData;
        public double refCellTemp;
    }

}
