using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin.Algorithms.FirmwareFitting;
using Fenmelin.Database;
using SolreNix.SystemB.Communication.Data;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The analysis tools: the firmware fit of the curve-fitting sandbox, ModCalReporter,
    /// RecipeExplorer, the regression run and the dark IV plug-in.
    /// </summary>
    public class AnalysisToolsTests
    {
        /// <summary>A 60-cell one-diode module: Isc 9 A, Voc 37.5 V, shunt 300 ohm.</summary>
        internal static List<MeasurementPoint> DiodeCurve(int count, double maxVoltage)
        {
            double vt = 0.0257 * 1.2 * 60, i0 = 9 / (Math.Exp(37.5 / vt) - 1);
            return Enumerable.Range(0, count).Select(k => k * maxVoltage / (count - 1))
                .Select(v => new MeasurementPoint((float)v, (float)(9 - i0 * (Math.Exp(v / vt) - 1) - v / 300))).ToList();
        }

        internal static DataLayer Connect()
        {
            var dl = new DataLayer();
            Assert.True(dl.IntializeDatabaseConnection(SystemInitializer.GetUnifiedDatabaseConnectionString()));
            return dl;
        }

        [Fact]
        public void FirmwareFitFindsTheCurvesIscVocAndMaximumPower()
        {
            var exceptions = new List<Exception>();
            IvParameters p = IvCurveFit.Fit(DiodeCurve(41, 38), new IvFitRules(), exceptions);

            Assert.Equal(9.0, p.Isc, 2);
            Assert.InRange(p.Voc, 37.3, 37.6);
            Assert.InRange(p.Pmpp, 267, 272);
            Assert.InRange(p.Vmpp, 31.5, 32.6);
        }

        [Fact]
        public void FirmwareFitFlagsACurveWithTooFewPoints()
        {
            var exceptions = new List<Exception>();
            IvParameters p = IvCurveFit.Fit(DiodeCurve(5, 38), new IvFitRules(), exceptions);

            Assert.NotEqual(0, p.Result & (int)FitResult.NotEnoughMppPoints);
            Assert.NotEqual(0, p.Result & (int)FitResult.NotEnoughIscPoints);
            Assert.Equal(0, p.Result & (int)FitResult.PowerSpanNotLargeEnough);
            Assert.NotEmpty(exceptions);
        }

        [Fact]
        public void MppExplorerTracksToTheModelsMaximumPowerPoint()
        {
            var generator = new Fenmelin.Algorithms.IvCurveGenerator { isc = 2, voc = 70, rshunt = 4000 };
            ZedGraph.PointPairList v, i, p;
            generator.Mppt(0.1f, out v, out i, out p);

            double best = Enumerable.Range(0, 7000).Select(k => k / 100.0)
                .Max(x => x * (2 - Fenmelin.Algorithms.IvCurveGenerator.iSat * Math.Exp(x * Fenmelin.Algorithms.IvCurveGenerator.sf / 70) - x / 4000));
            Assert.InRange(p[p.Count - 1].Y, best * 0.97, best * 1.03);
        }

        [Fact]
        public void FakeDataGeneratorChartsNoisyValuesOnThreeChannels()
        {
            using (var form = new Fenmelin.UI.FakeDataGenerator())
            {
                form.Show();
                var values = new Dictionary<string, string> { { "numPoints", "20" }, { "secondsBetween", "5" }, { "vA", "0" }, { "vB", "0" }, { "vC", "30" },
                    { "IA", "0" }, { "IB", "0" }, { "IC", "8" }, { "temp1", "25" }, { "temp2", "26" }, { "temp3", "27" }, { "stdV", "0.1" }, { "stdI", "0.01" } };
                foreach (var value in values)
                    WindowDriver.Find<System.Windows.Forms.TextBox>(form, value.Key).Text = value.Value;
                WindowDriver.Click(form, "Generate");

                var channels = WindowDriver.All<Fenmelin.UI.IvChannelControl>(form).ToList();
                Assert.Equal(3, channels.Count);
                foreach (var channel in channels)
                {
                    ZedGraph.IPointList power = channel.Graph.GraphPane.CurveList["P"].Points;
                    Assert.Equal(20, power.Count);
                    Assert.InRange(power[19].Y, 220, 260);
                }
            }
        }

        [Fact]
        public void SandboxGetsTheStoredCurvesFromTheDatabase()
        {
            DataLayer dl = Connect();
            int result = dl.InsertRecord("insert into IV_RESULT (IV_RESULT_TIMESTAMP) values (@0)", DateTime.Now);
            foreach (MeasurementPoint point in DiodeCurve(3, 30))
                dl.Execute("insert into IV_DATA (IV_RESULT_ID, I, V, IV_DATA_TIMESTAMP) values (@0, @1, @2, @3)", result, point.Current, point.Voltage, DateTime.Now);

            List<MeasurementPoint> curve = TorvizoGrabber.GetCurves()[result];

            Assert.Equal(new[] { 0f, 15f, 30f }, curve.Select(s => s.Voltage).OrderBy(v => v));
        }
    }
}
