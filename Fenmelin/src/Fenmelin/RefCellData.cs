/*
 * Holds one set of reference cell readings as nullable doubles, so any reading may be absent; the
 * parameterless constructor leaves all five null.
 */
using System;

namespace Fenmelin
{
    public class RefCellData
    {
        public Nullable<double> V, I, Rtd3, Rtd4, TC;

        public RefCellData()
        {
        }

        public RefCellData(Nullable<double> v, Nullable<double> i, Nullable<double> rtd3, Nullable<double> rtd4, Nullable<double> tc)
        {
            V = v;
            I = i;
            Rtd3 = rtd3;
            Rtd4 = rtd4;
            TC = tc;
        }
    }
}
