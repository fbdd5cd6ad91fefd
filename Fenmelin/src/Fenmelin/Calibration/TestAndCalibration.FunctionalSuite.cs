/*
 * Runs the functional test on a calibration ramp. A straight line is fitted to the measured
 * current-against-voltage curve, tolerance bands are built around it, and each point is checked
 * against the measurement limits and the bands. The constructor does all the work in one pass. It
 * then writes the slope, intercept, correlation and the three pass flags to the ramp's result row,
 * so the object is only read afterwards. ResidualBounds holds per-point plot series, with the
 * bands left as offsets from the fitted line.
 */
using Fenmelin.Database;

using SolreNix.SystemB.Communication;
using SolreNix.SystemB.Communication.Data;
using Fenmelin.Properties;
using Fenmelin.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows.Forms;
using ZedGraph;

namespace Fenmelin.Calibration
{
    public partial class TestAndCalibration : Form, Iv300Form
    {
        private delegate void SetCursorDelegate(Cursor cursor);

        class FunctionalSuite
        {
            public bool MinimumValuePassed;
            public bool MaximumValuePassed;
            public bool ResidualTestPassed = true;
            public ResidualBounds Bounds;

            /// <summary>
            /// The scale tolerance is the full-scale percentage times Range over 100, so 1% of a
            /// range of 100 gives 1. A null minimum or maximum counts as 0 for the fit and the
            /// bounds. Lifted comparisons with null are false, though, so no point then counts as
            /// in range.
            /// </summary>
            public FunctionalSuite(BaseDb dl, int rampId, OutputChannelScale scale, List<MeasurementPoint> curve) {
                var slopeAndIntercept = CalibrationAnalysis.GetSlopeAndIntercept(curve, scale.MinimumMeasurement.GetValueOrDefault(), scale.MaximumMeasurement.GetValueOrDefault());
                Bounds = GetToleranceBounds(curve, slopeAndIntercept.Slope, slopeAndIntercept.Intercept, scale.PercentageFullScaleFunctionalTest.GetValueOrDefault() * scale.Range/100D, scale.PercentageReadingFunctionalTest.GetValueOrDefault(), scale.MinimumMeasurement.GetValueOrDefault(), scale.MaximumMeasurement.GetValueOrDefault());
                var index = 0;
                var numPassing = 0;
                var failures = 0;
                foreach (var point in curve) {
                    // Each limit flag passes once any point goes below the lowest or above the
                    // highest measurement limit.
                    if (point.Current < scale.MinimumMeasurement) MinimumValuePassed = true;
                    if (point.Current > scale.MaximumMeasurement) MaximumValuePassed = true;
                    if (point.Current >= scale.MinimumMeasurement && point.Current <= scale.MaximumMeasurement) {
                        numPassing++;
                        // The index stays aligned with Bounds because GetToleranceBounds adds
                        // exactly one entry per curve point, in curve order.
                        if (point.Current < this.Bounds.LowerBounds[index].Y ||
                            point.Current > this.Bounds.UpperBounds[index].Y)
                            failures++;
                    }
                    // This is recomputed on every point, so only the final totals count: at least
                    // three in-range points and at most one outside the band. An empty curve
                    // leaves it at its initial true.
                    ResidualTestPassed = numPassing > 2 && failures < 2;
                  // This runs after the band check above, which needs absolute bounds. From here
                  // on, the bands are offsets from the fitted line.
                  this.Bounds.LowerBounds[index].Y -= this.Bounds.FittedCurrent[index].Y;
                    this.Bounds.UpperBounds[index].Y -= this.Bounds.FittedCurrent[index].Y;
                    index++;
                }
                dl.Execute(@"update TEST_RAMP_RESULT set SLOPE = @0, INTERCEPT = @1, CORRELATION_COEFFICIENT = @2, MINIMUM_TEST_PASSED = @3, MAXIMUM_TEST_PASSED = @4, RESIDUAL_TEST_PASSED = @5
                             
                             where TEST_RAMP_RESULT_ID = @6",slopeAndIntercept.Slope, slopeAndIntercept.Intercept, slopeAndIntercept.CorrelationCoefficient, MinimumValuePassed, MaximumValuePassed, ResidualTestPassed, rampId);
            }

            /// <summary>
            /// With slope 2, offset 1 and voltage 3 the fit is 7. A scale tolerance of 1 plus 10%
            /// of reading (0.7) gives a band from 5.3 to 8.7. Abs keeps the band widening for
            /// negative fitted values.
            /// </summary>
            static ResidualBounds GetToleranceBounds(List<MeasurementPoint> curve, double slope, double offset, double ScaleTolerance, double percentageOfReading, double minimumMeasurement, double maximumMeasurement) {
                var bounds = new ResidualBounds();
                foreach (var measurement in curve) {
                    var fittedCurrent = (slope * measurement.Voltage + offset);

                    double absoluteToleranceLow = fittedCurrent - ScaleTolerance - Math.Abs(fittedCurrent * percentageOfReading / 100D);
                    double absoluteToleranceHigh = fittedCurrent + ScaleTolerance + Math.Abs(fittedCurrent * percentageOfReading / 100D);
                    bounds.LowerBounds.Add(new PointPair(measurement.Voltage, absoluteToleranceLow));
                    bounds.UpperBounds.Add(new PointPair(measurement.Voltage, absoluteToleranceHigh));
                    bounds.MinimumLevel.Add(new PointPair(measurement.Voltage, minimumMeasurement));
                    bounds.MaximumLevel.Add(new PointPair(measurement.Voltage, maximumMeasurement));
                    bounds.FittedCurrent.Add(new PointPair(measurement.Voltage, fittedCurrent));
                }
                return bounds;
            }

            public bool TestSuitePassed() {
                return this.MinimumValuePassed && this.MaximumValuePassed && this.ResidualTestPassed;
            }
        }


        /// <summary>
        /// These are parallel series with one entry per curve point, each using the voltage as X.
        /// </summary>
        class ResidualBounds
        {
            public PointPairList LowerBounds = new PointPairList();
            public PointPairList UpperBounds = new PointPairList();
            public PointPairList FittedCurrent = new PointPairList();
            public PointPairList MinimumLevel = new PointPairList();
            public PointPairList MaximumLevel = new PointPairList();
        }
    }
}
