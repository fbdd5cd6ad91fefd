/*
 * Holds three float arrays of calibration terms: quadratic, scale and offset.
 */
namespace Fenmelin.PLC
{
    public class ThermocoupleCalibrations
    {
        public float[] quadraticTerms;
        public float[] scaleTerms;
        public float[] offsetTerms;
    }
}
