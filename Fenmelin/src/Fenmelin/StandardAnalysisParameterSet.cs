/*
 * Nullable holders for the headline results of one analysis; a field stays null unless a fitted
 * parameter with a matching name sets it.
 */
namespace Fenmelin
{
    public class StandardAnalysisParameterSet
    {
        public double? Isc;
        public double? Voc;
        public double? Pmax;
        public double? Vmax;
        public double? Imax;
        public double? ImaxP;
        public double? VmaxP;
        public double? Rsc;
        public double? Roc;
        public double? FillFactor;
        public double? Efficiency;
    }
}
