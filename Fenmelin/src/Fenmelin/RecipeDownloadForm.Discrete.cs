using System;

namespace Fenmelin
{
    public partial class RecipeDownloadForm
    {
        /// <summary>
        /// Scales value linearly into 2^bits steps over [minimum, maximum] and truncates toward
        /// zero; a value at or above maximum gives the top step, 2^bits - 1, so the count fits in
        /// its bits. Values below minimum give a negative double, and casting that to uint does
        /// not give a meaningful count.
        /// </summary>
        public static uint MakeDiscrete(double minimum, double maximum, int bits,
                                        double value)
        {
            double range = maximum - minimum;
            double bits64 = Math.Pow(2, bits);
            return (uint)Math.Min((value - minimum) / (range / bits64), bits64 - 1);
        }
    }
}
