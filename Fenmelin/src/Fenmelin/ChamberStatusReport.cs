/*
 * Holds a chamber's sensor value series keyed by name, with display options, a show flag for each
 * of two light intensities, a graph title and times.
 */
using System.Collections.Generic;
using SolreNix.SystemB.Communication.Data;
using SolreNix.SystemB;
using Fenmelin.UI;

namespace Fenmelin
{
    public class ChamberStatusReport
    {
        public Dictionary<string,List<double>> SensorValues;
        public SystemsTabDisplayOptions DisplayOptions;
        public bool showLsLightIntensity;
        public bool showRsLightIntensity;

        public string GraphTitle;
        public double[] Times;
    }
}
