/*
 * Holds one set of result values, with -1.0 as the default for each field except Pmax, which
 * starts as null.
 */
namespace Fenmelin.RDE_Client
{
    public class RdeResult
    {
        public double? Pmax = null;
        public double Irradiance = -1.0;
        public double Temperature = -1.0;
        public double PowerIndex = -1.0;
        public double Isc = -1.0;
        public double Isc_TC = -1.0;
        public double Pmax_TC = -1.0;
        public double Voc = -1.0;
        public double Voc_TC = -1.0;
        public double Vmpp = -1.0;
        public double Vmpp_TC = -1.0;
        public double Impp = -1.0;
        public double Impp_TC = -1.0;
        public double? IrradianceRatio = -1.0;
        public double? PowerIndexRatio = -1.0;
    }
}
