using System.Linq;

namespace Fenmelin.Algorithms.Bevington
{
    /// <summary>
    /// Least-squares fit of a polynomial y = c0 + c1*x + ... + cn*x^n, as Bevington's POLFIT;
    /// the solving is done by MathNet.Numerics.
    /// </summary>
    public static class PolynomialFit
    {
        public enum WeightingMode
        {
            NoWeighting
        }

        public class FitResult
        {
            /// <summary>
            /// Ascending order: Coefficients[k] multiplies x^k.
            /// </summary>
            public double[] Coefficients;
        }

        /// <summary>
        /// Fits the points with a polynomial of the given degree. sigma holds the points'
        /// uncertainties for a weighted fit; with NoWeighting every point counts the same.
        /// </summary>
        public static FitResult Fit(float[] x, float[] y, float[] sigma, int degree, WeightingMode mode)
        {
            double[] xs = x.Select(v => (double)v).ToArray();
            double[] ys = y.Select(v => (double)v).ToArray();
            return new FitResult { Coefficients = MathNet.Numerics.Fit.Polynomial(xs, ys, degree) };
        }
    }
}
