using System;
using System.Collections.Generic;
using System.Linq;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The light-IV analysis a running recipe performs, on a diode-model curve with known values.
    /// </summary>
    public class AlgorithmTests
    {
        [Fact]
        public void LightIvAnalysisFindsIscVocAndPmax()
        {
            // I = Isc - I0 (exp(V/Vt) - 1) of a 60-cell module, I0 chosen so that Voc is 37 V.
            double isc = 8.5, voc = 37, vt = 1.85, i0 = isc / (Math.Exp(voc / vt) - 1);
            Func<double, double> current = v => isc - i0 * (Math.Exp(v / vt) - 1);
            var points = new List<MeasurementPoint>();
            for (int k = 0; k <= 200; k++)
            {
                double v = -0.5 + k * 0.2;
                points.Add(new MeasurementPoint((float)v, (float)current(v)));
            }
            double pmax = Enumerable.Range(0, 37000).Max(k => k * 0.001 * current(k * 0.001));

            List<AnalysisParameter> result = DataAnalyzer.PerformAnalysis(points, SystemCommand.INTERVAL_IV, 1000, 1.6);
            Func<string, double> fitted = name => result.Single(p => p.Parameter == name).FittedValue;

            Assert.InRange(fitted("Isc"), isc * 0.99, isc * 1.01);
            Assert.InRange(fitted("Voc"), voc * 0.99, voc * 1.01);
            Assert.InRange(fitted("PMax"), pmax * 0.99, pmax * 1.01);
        }
    }
}
