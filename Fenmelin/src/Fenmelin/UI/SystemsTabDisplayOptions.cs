using System.Collections.Generic;

namespace Fenmelin.UI
{
    /// <summary>
    ///   What the graphs of a tab show: the tracking series and the chamber sensors by name.
    /// </summary>
    public struct SystemsTabDisplayOptions
    {
        public bool showCurrent;
        public bool showVoltage;
        public bool showPower;
        public bool showTemperature;
        public bool showIrradiance;
        public Dictionary<string, bool> ChamberViewOptions;
    }
}
