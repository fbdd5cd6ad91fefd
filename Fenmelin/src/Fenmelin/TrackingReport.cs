/*
 * Extends Report with module temperature, light intensity and time arrays, plus show flags for
 * temperatures and intensities.
 */
namespace Fenmelin
{
    public class TrackingReport:Report
    {
        public double[] ModuleTemperatures;
        public double[] LightIntensities;
        public double[] Times;
        public bool showTemps;
        public bool showIntensities;
    
    }
}
