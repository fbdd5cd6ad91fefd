/*
 * Carries one IV channel's current, voltage and power arrays, a graph title, and flags choosing
 * which series to show.
 */
namespace Fenmelin
{
    public class Report
    {
        public double[] Currents;
        public double[] Voltages;
        public double[] Powers;
     
        public string GraphTitle;
        //IV channel
        public int Channel;
        public bool showCurrent;
        public bool showVoltage;
        public bool showPower;
    }
}
