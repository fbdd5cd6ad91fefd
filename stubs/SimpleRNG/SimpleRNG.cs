// Stand-in for the outside SimpleRNG class that the curve simulators use (namespace TestSimpleRNG):
// normally distributed random numbers from one shared generator, written from its callers.
using System;

namespace TestSimpleRNG
{
    public static class SimpleRNG
    {
        private static Random _random = new Random(1);

        public static void SetSeedFromSystemTime()
        {
            lock (typeof(SimpleRNG)) _random = new Random((int)DateTime.Now.Ticks);
        }

        /// <summary>A normally distributed number (Box-Muller).</summary>
        public static double GetNormal(double mean, double standardDeviation)
        {
            double u1, u2;
            lock (typeof(SimpleRNG))
            {
                u1 = 1.0 - _random.NextDouble();
                u2 = _random.NextDouble();
            }
            return mean + standardDeviation * Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
        }
    }
}
