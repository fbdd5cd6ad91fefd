using System;

namespace Fenmelin.Algorithms
{
    /// <summary>
    /// Plain current and voltage pair with no units or checks.
    /// </summary>
    public class DataPoint
    {
        public Double I;
        public Double V;

        public DataPoint()
        {
        }
    }
}
