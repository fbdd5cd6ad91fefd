using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin.Algorithms.Bevington;
using SolreNix;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.Algorithms.FirmwareFitting
{
    /// <summary>
    /// Contains fitting results
    /// </summary>
    public class IvParameters
    {
        public double Isc;
        public double Rsc;
        public double Voc;
        public double Roc;
        public double Pmpp;
        public double Vmpp;
        public double Impp;
        public int MessageId;
        public int Result;
        public double FallbackVocRange;
        public double FallbackIscRange;
        public double FallbackPowerRange;
        public List<MeasurementPoint> VocFitPoints;
        public List<MeasurementPoint> IscFitPoints;
        public List<MeasurementPoint> PmaxFitPoints;
        public double[] VocFitCoefficients;
        public double[] IscFitCoefficients;
        public double[] PmaxFitCoefficients;
        public double[] ImppFitCoefficients;
    }

    /// <summary>
    /// Settings on how to fit IV curves.
    /// Ranges are softcoded as floats of percent.
    /// .5 = 50%.  Points that are outside of the voltage, curent, or power area are NOT used in the final fit.
    /// It's literally as if the points were not found at all.
    /// </summary>
    public class IvFitRules
    {
        public float VocRange = .45f;
        public float IscRange = .15f;
        public float PowerRange = .05f;
        public int VocMinPoints = 3;
        public int IscMinPoints = 3;
        public int MppMinPoints = 4;
        public float VocSmallestValueMin = .1f;
        public float VocSmallestValueMax = .1f;
        public float IscSmallestValueMax = .01f;
        public float VocMinimumSpan = .01f;
        public float IscMinimumSpan = .01f;
        public float MppMinimumSpan = .01f;
    }

    /// <summary>
    /// Common exception for the IvCurveFit class
    /// </summary>
    public class IvFitException : Exception
    {
        private string display;

        public IvFitException(string Exception)
            : base(Exception)
        {
            display = Exception;
        }

        public override string ToString()
        {
            return display ?? base.ToString();
        }
    }

    /// <summary>
    /// The one who does all of the magic.
    /// Fits an IV Curve to a polynomial and find the characteristic parameters based on the rules that are in IvFitRules.
    /// </summary>
    public class IvCurveFit
    {
        /// <summary>
        /// Masterfunction
        /// Does all of the polynomial fitting
        /// </summary>
        /// <param name="points">Points to fit</param>
        /// <param name="rules">Rules on how to fit them</param>
        /// <param name="exceptions">List of exceptions that were caught in the fitting process.
        /// This parameter MUST be given a list or else this method will throw an exception.
        /// If the exceptions list has any exceptions in it, then the fitting did not meet the rules
        /// and the characteristic parameters like Voc, Isc, and Vmpp may not be reliable.
        /// </param>
        /// <returns>Fitted parameters</returns>
        public static IvParameters Fit(List<MeasurementPoint> points, IvFitRules rules, List<Exception> exceptions)
        {
            if(exceptions == null)
                throw new Exception("Give me an exceptions list");

            var par = new IvParameters();
            // Sorting changes the caller's list in place, and every filter below relies on the
            // points being in sorted order, so Last() is used as a fallback voltage when the Voc
            // fit yields NaN.
            points.Sort();
            var lastVoltage = points.Last().Voltage;

            var currentMax = MaxCurrent(points);

            //Voc
            List<MeasurementPoint> vocFiltPoints = VocFilter(points, currentMax, rules.VocRange);
            // If too few points pass the filter, this can swap in a widened set, and any problem
            // is recorded in par.Result and exceptions rather than thrown.
            vocFiltPoints = VerifyVocFilter(points, vocFiltPoints, rules, currentMax, par, exceptions);
            var vocFit = PolynomialFit.Fit(GetV(vocFiltPoints), GetI(vocFiltPoints), null, 2, PolynomialFit.WeightingMode.NoWeighting);
            // Fitting I(V) with a quadratic and solving I = 0 gives two candidate voltages, and
            // the one nearest the mean of the fitted voltages is taken as Voc.
            var zeros = quadratic(vocFit.Coefficients);
            //voc and roc found
            par.Voc = pickRootInRange(zeros, GetV(vocFiltPoints));
            // Roc is the negative reciprocal of the fit's slope at Voc, so with an I(V) slope of
            // -0.5 A/V at Voc, Roc = 2.
            par.Roc = GetZeroLocationResistance(par.Voc, vocFit, true);
            par.VocFitPoints = vocFiltPoints;
            par.VocFitCoefficients = vocFit.Coefficients; ;

            //if the Voc fit gave no number, we fall back to the last measured voltage
            var voc = double.IsNaN(par.Voc) ? lastVoltage : par.Voc;

            //Isc
            var iscFiltPoints = IscFilter(points, voc, rules.IscRange);
            iscFiltPoints = VerifyIscFilter(points, iscFiltPoints, rules, voc, par, exceptions);
            var iscFit = PolynomialFit.Fit(GetV(iscFiltPoints), GetI(iscFiltPoints), 
                null, 1, PolynomialFit.WeightingMode.NoWeighting);
            // For the linear fit I = c0 + c1*V, Isc is the intercept at V = 0, and a slope of
            // -0.02 A/V gives Rsc = 50.
            par.Isc = iscFit.Coefficients[0];
            // A zero slope makes this Infinity instead of throwing, because the division is done
            // in floating point.
            par.Rsc = Math.Abs(1 / iscFit.Coefficients[1]);//convert slope to Resistance
            par.IscFitPoints = iscFiltPoints;
            par.IscFitCoefficients = iscFit.Coefficients;

            // Only points below Voc count, using |I|*V, so this is the largest measured power used
            // as the reference for the power window.
            var largestPower = GetLargestP(points, voc);
            var pFiltPoints = PowerFilter(points, largestPower, rules.PowerRange);
            pFiltPoints = VerifyMppFilter(points, pFiltPoints, rules, largestPower, par, exceptions);
            var PFit = PolynomialFit.Fit(GetV(pFiltPoints), GetP(pFiltPoints), null, 3, PolynomialFit.WeightingMode.NoWeighting);
            //vmp and Pmpp
            var pmaxComponents = GetPmax(GetV(pFiltPoints), PFit);
            par.Vmpp = pmaxComponents[0];
            par.Pmpp = pmaxComponents[1];
            par.PmaxFitPoints = pFiltPoints;
            par.PmaxFitCoefficients = PFit.Coefficients;

            // A separate cubic I(V) over the same power-window points is evaluated at Vmpp, so
            // Impp is not simply Pmpp / Vmpp.
            var iFit = PolynomialFit.Fit(GetV(pFiltPoints), GetI(pFiltPoints), null, 3, PolynomialFit.WeightingMode.NoWeighting);
            //Impp
            double[] comps = iFit.Coefficients;
            double voltage = par.Vmpp;
            par.Impp = comps[0] + voltage * comps[1] + voltage * voltage * comps[2] + voltage * voltage * voltage * comps[3];
            return par;
        }

        private static double[] GetPmax(float[] points, PolynomialFit.FitResult result)
        {
            // These are the coefficients of dP/dV = c1 + 2*c2*V + 3*c3*V^2, ordered x^0, x^1, x^2
            // for quadratic(), and the root nearest the mean fitted voltage is taken as Vmpp.
            var c = 3 * result.Coefficients[3];
            var b = 2 * result.Coefficients[2];
            var a = result.Coefficients[1];
            var vmax = pickRootInRange(quadratic(new [] { a, b, c }), points);
            var comp = result.Coefficients;
            var pmax = comp[0] + comp[1] * vmax + comp[2] * vmax * vmax + comp[3] * vmax * vmax * vmax;
            return new[] { vmax, pmax };
        }

        private static double GetLargestP(List<MeasurementPoint> points, double voc)
        {
            // Points at or above voc add 0, so if none lie below voc the result is 0.
            return points.Select(s => s.Voltage < voc ? Math.Abs(s.Current)*s.Voltage : 0).Max();
        }

        private static double GetZeroLocationResistance(double zeroConditionLocation, PolynomialFit.FitResult result, bool isRoc)
        {
            // This is the negated slope of the quadratic fit, c1 + 2*c2*x. With isRoc it is
            // inverted into a resistance, otherwise the negated slope is returned as it is.
            var val = zeroConditionLocation*2*result.Coefficients[2] + result.Coefficients[1];
            val *= -1;
            if (!isRoc)
                return val;
            return 1 / val;
        }

        private static double MaxCurrent(List<MeasurementPoint> points)
        {
            return points.Max(s => Math.Abs(s.Current));
        }

        /// <summary>
        /// Gets points with a power that is greater than Pmax - Pmax * range
        /// </summary>
        /// <param name="allPoints">All of the measurement points</param>
        /// <param name="Pmax">The maximum power for the given series</param>
        /// <param name="range">The percent to get the points in the range of</param>
        /// <returns>Points in the range</returns>
        private static List<MeasurementPoint> PowerFilter(List<MeasurementPoint> allPoints, double Pmax, float range)
        {
            return ExtremeFilter(allPoints, Pmax, range, false, true);
        }

        /// <summary>
        /// Gets points with a voltage that is in the range of [-Voc * range, Voc * range]
        /// </summary>
        /// <param name="allPoints">All of the measurement points</param>
        /// <param name="Voc">The open circuit voltage for the given series</param>
        /// <param name="range">The percent to get the points in the range of</param>
        /// <returns>Points in the range</returns>
        private static List<MeasurementPoint> IscFilter(List<MeasurementPoint> allPoints, double Voc, float range)
        {
            return ExtremeFilter(allPoints, Voc, range, false, false);
        }

        /// <summary>
        /// Gets points with a current that is in the range of [-Isc * range, Isc * range]
        /// </summary>
        /// <param name="allPoints">All of the measurement points</param>
        /// <param name="Isc">The maximum current for the given series</param>
        /// <param name="range">The percent to get the points in the range of</param>
        /// <returns>Points in the range</returns>
        private static List<MeasurementPoint> VocFilter(List<MeasurementPoint> allPoints, double Isc, float range)
        {
            return ExtremeFilter(allPoints, Isc, range, true, false);
        }

        /// <summary>
        /// Filtering function.  Used by Isc, Voc, and Pmax filter
        /// </summary>
        /// <param name="allPoints">All of the measurement points</param>
        /// <param name="biggestValue">The known voltage, current or power to find the range of</param>
        /// <param name="range">The percent range around the biggest value to select</param>
        /// <param name="filterOnCurrent">Make this TRUE if working with current</param>
        /// <param name="isPower">Make this TRUE IF working with power</param>
        /// <returns>All of the points of a IV series that are within the range.</returns>
        private static List<MeasurementPoint> ExtremeFilter(List<MeasurementPoint> allPoints, double biggestValue, float range, bool filterOnCurrent, bool isPower)
        {
            // For voltage or current the window is |biggestValue|*range around zero. For power it
            // is reassigned below to |biggestValue|*(1-range), and with range .05 and Pmax 200
            // only points above 190 are kept.
            double deltaValue = Math.Abs(biggestValue) * range;
            var pointsWithinRange = new List<MeasurementPoint>();//these are all of the points within the 'range' of the biggest value
            //grab all of the points that are in the range
            foreach (var point in allPoints)
            {
                // The power branch uses the signed V*I, while the reference power came from |I|*V.
                var value = isPower ? point.Voltage * point.Current : filterOnCurrent ? point.Current : point.Voltage;
                if (isPower)
                {
                    //keep only the points above (1 - range) of the biggest power
                    deltaValue = Math.Abs(biggestValue)*(1 - range);
                    if (value > deltaValue)
                        pointsWithinRange.Add(point);
                }
                else if (Math.Abs(value) <= deltaValue)
                {
                    //only working with voltage or current, we don't care about negative values here
                    pointsWithinRange.Add(point);
                }
            }
            return pointsWithinRange;
        }

        private static List<MeasurementPoint> VerifyIscFilter(List<MeasurementPoint> allPoints, List<MeasurementPoint> points, IvFitRules rules, double fullRange, IvParameters parameters, List<Exception> exceptions)
        {
            if (points.Count < rules.IscMinPoints)
            {
                SetError(parameters, FitResult.NotEnoughIscPoints);
                exceptions.Add(new IvFitException(string.Format("Isc Fitting Error: Found {0} points. Need {1} points", points.Count, rules.IscMinPoints)));
                points = TolerantIscFilter(allPoints, rules.IscMinPoints);//increaase range
                // The widened fallback range is recorded as a fraction of Voc, so the farthest
                // kept point at 2 V with Voc 40 gives 0.05.
                parameters.FallbackIscRange = points.Max(s => Math.Abs(s.Voltage)) / fullRange;
            }
            // This check is on voltage: at least one Isc point must lie within
            // IscSmallestValueMax*Voc of 0 V.
            var maxVoltage = Math.Abs(fullRange * rules.IscSmallestValueMax);
            var hasSmallEnough = false;
            var smallestAbsVoltage = double.MaxValue;
            foreach (var point in points) 
	        {
                var absVoltage = Math.Abs(point.Voltage);
                smallestAbsVoltage = absVoltage < smallestAbsVoltage ? absVoltage : smallestAbsVoltage;
                // The loop breaks at the first qualifying point, so smallestAbsVoltage is the true
                // minimum only when no point qualifies, which is the only case where it is
                // reported.
                if(absVoltage < maxVoltage)
                {
                    hasSmallEnough = true;
                    break;
                }
            }
            if(!hasSmallEnough)
            {
                SetError(parameters, FitResult.SmallestVoltagePointNotSmallEnough);
                exceptions.Add(new IvFitException(string.Format("Isc Fitting Error: Smallest value found is {0:0.0} V. Need < {1:0.0} V", smallestAbsVoltage, maxVoltage)));
            }
            var minSpan = points.Max(s=>s.Voltage) - points.Min(s=>s.Voltage);
            var smallestMinSpan = Math.Abs(rules.IscMinimumSpan * fullRange);
            // The negated >= also counts a NaN span as too small.
            if (!(minSpan >= smallestMinSpan))
            {
                SetError(parameters, FitResult.VoltageSpanNotLargeEnough);
                exceptions.Add(new IvFitException(string.Format("Isc Fitting Error: Voltage span is {0:0.0} V. Need > {1:0.0} V", minSpan, (smallestMinSpan))));
            }
            return points;
        }

        private static List<MeasurementPoint> VerifyMppFilter(List<MeasurementPoint> allPoints, List<MeasurementPoint> points, IvFitRules rules, double fullRange, IvParameters parameters, List<Exception> exceptions)
        {
            if (points.Count < rules.MppMinPoints)
            {
                SetError(parameters, FitResult.NotEnoughMppPoints);
                exceptions.Add(new IvFitException(string.Format("Mpp Fitting Error: Found {0} points. Need {1} points", points.Count, rules.MppMinPoints)));
                points = TolerantMppFilter(allPoints, rules.MppMinPoints);//increaase range
                // This is recorded as 1 minus the smallest kept |P| over the reference power, so a
                // smallest power of 180 against 200 gives 0.1.
                parameters.FallbackPowerRange = 1 - points.Min(s=>Math.Abs(s.Voltage*s.Current)) / fullRange;
            }
            var minSpan = points.Max(s => s.Voltage*s.Current) - points.Min(s => s.Voltage*s.Current);
            var smallestMinSpan = Math.Abs(rules.MppMinimumSpan * fullRange);
            if (!(minSpan >= smallestMinSpan))
            {
                SetError(parameters, FitResult.PowerSpanNotLargeEnough);
                exceptions.Add(new IvFitException(string.Format("Mpp Fitting Error: Power span is {0:0.0} W. Need > {1:0.0} W", minSpan, (smallestMinSpan))));
            }
            return points;
        }

        private static List<MeasurementPoint> TolerantVocFilter(List<MeasurementPoint> points, int minimumPoints)
        {
            // Keeps the points with the smallest |I|, then restores voltage order for the fit.
            return points.OrderBy(s => Math.Abs(s.Current)).Take(minimumPoints).OrderBy(s => s.Voltage).ToList();
        }

        private static List<MeasurementPoint> TolerantIscFilter(List<MeasurementPoint> points, int minimumPoints)
        {
            return points.OrderBy(s => Math.Abs(s.Voltage)).Take(minimumPoints).OrderBy(s => s.Voltage).ToList();
        }

        private static List<MeasurementPoint> TolerantMppFilter(List<MeasurementPoint> points, int minimumPoints)
        {
            // Keeps the points with the largest |P|, then restores voltage order.
            return points.OrderByDescending(s => Math.Abs(s.Voltage * s.Current)).Take(minimumPoints).OrderBy(s => s.Voltage).ToList();
        }

        private static void SetError(IvParameters parameters, FitResult result)
        {
            // The result codes are OR-ed as bit flags, so several failures can be reported
            // together.
            parameters.Result |= (int) result;
        }

        private static bool checkSpans(float[] points, float minSpan, int minCount)
        {
            // This needs more than minCount values, and returns true once minCount pairs lie at
            // least minSpan apart. Inner loops that find a pair before the count is reached break
            // to the next i, so each i contributes at most one pair.
            if (points.Length < minCount + 1)
                return false;
            var count = 0;
            for (int i = 0; i < points.Length-1; i++) 
	        {
                for (int j = i + 1; j < points.Length; j++) 
		        {
                    if (Math.Abs(points[i] - points[j]) >= minSpan)
                    {
                        count++;
                        if (count < minCount)
                            break;
                        return true;
                    }
                }
            }
            return false;
        }

        private static List<MeasurementPoint> VerifyVocFilter(List<MeasurementPoint> allPoints, List<MeasurementPoint> points, IvFitRules rules, double fullRange, IvParameters parameters, List<Exception> exceptions)
        {
            // The Voc window must have enough points and also enough spread in current, otherwise
            // the fit falls back.
            if (points.Count < rules.VocMinPoints || !checkSpans(GetI(points), (float)Math.Abs(rules.VocMinimumSpan * fullRange), 2))
            {
                SetError(parameters, FitResult.NotEnoughVocPoints);
                exceptions.Add(new IvFitException(string.Format("Voc Fitting Error: Found {0} points. Need {1} points", points.Count, rules.VocMinPoints)));
                var count = 0;
                do
                    points = TolerantVocFilter(allPoints, rules.VocMinPoints + count++);
                while (!checkSpans(GetI(points), (float)Math.Abs(rules.VocMinimumSpan * fullRange), 2) && count <= allPoints.Count);
                // The fallback range is a fraction of the maximum |I|, so a farthest kept 0.3 A
                // against 6 A gives 0.05.
                parameters.FallbackVocRange = points.Max(s => Math.Abs(s.Current)) / fullRange;
            }
            var maxCurrent = Math.Abs(fullRange*rules.VocSmallestValueMax);
            var hasSmallEnough = false;
            var minCurrentTooHigh = double.MaxValue;
            foreach (var point in points) 
	        {
                var current = Math.Abs(point.Current);
                minCurrentTooHigh = current < minCurrentTooHigh ? current : minCurrentTooHigh;
                if(current < maxCurrent)
                {
                    hasSmallEnough = true;
                    break;
                }
            }
            if(!hasSmallEnough)
            {
                SetError(parameters, FitResult.SmallestCurrentPointNotSmallEnough);
                exceptions.Add(new IvFitException(string.Format("Voc Fitting Error: Smallest value found is {0:0.000} A. Need < {1:0.000} A", minCurrentTooHigh, maxCurrent)));
            }
            var minSpan = points.Max(s=>s.Current) - points.Min(s=>s.Current);
            var smallestMinSpan = Math.Abs(rules.VocMinimumSpan * fullRange);
            // The span check is done by pairs with checkSpans, while minSpan is only used for the
            // message.
            if (!checkSpans(GetI(points), (float)Math.Abs(rules.VocMinimumSpan * fullRange), 2))
            {
                SetError(parameters, FitResult.CurrentSpanNotLargeEnough);
                exceptions.Add(new IvFitException(string.Format("Voc Fitting Error: Current span is {0:0.000} A. Need > {1:0.000} A", minSpan, (smallestMinSpan))));
            }
            return points;
        }

        private static float[] GetV(List<MeasurementPoint> points)
        {
            return points.Select(s=>s.Voltage).ToArray();
        }

        private static float[] GetI(List<MeasurementPoint> points)
        {
            return points.Select(s=>s.Current).ToArray();
        }

        private static float[] GetP(List<MeasurementPoint> points)
        {
            return points.Select(s => s.Current*s.Voltage).ToArray();
        }

        /// <summary>
        /// Quadratic formula
        /// </summary>
        /// <param name="terms">The coefficents of a quadratic ordered x^0, x^1, x^2</param>
        /// <returns>Zeros/roots</returns>
        private static double[] quadratic(double[] terms)
        {
            //x^2, x^1, x^0
            var a = terms[2];
            var b = terms[1];
            var c = terms[0];
            // This is not guarded against a = 0 or a negative discriminant, so the roots can come
            // out as NaN or Infinity and spread into Voc or Vmpp.
            var sol1 = ((-1*b) + (Math.Sqrt((b*b) - (4*a*c))))/(2*a);
            var sol2 = ((-1*b) - (Math.Sqrt((b*b) - (4*a*c))))/(2*a);
            return new[] {sol1, sol2};
        }

        /// <summary>
        /// Picks the root that is closest to the average of the measured values.
        /// </summary>
        /// <param name="roots">The two roots</param>
        /// <param name="range">Measured values</param>
        /// <returns>Root closest to the average of the measured values</returns>
        private static double pickRootInRange(double[] roots, float[] range)
        {
            // Average() throws on an empty array.
            var avg = range.Average();
            var root1diff = Math.Abs(roots[0] - avg);
            var root2diff = Math.Abs(roots[1] - avg);
            return (root1diff < root2diff) ? roots[0] : roots[1];
        }

        /// <summary>
        /// Determines current for the applied voltage v by solving or finding the roots of the quadratic function 
        /// </summary>
        /// <param name="coeffiecients">Coefficients of the quadratic function</param>
        /// <param name="v">Voltage on the x axis</param>
        /// <returns>Current on the y axis</returns>
        public static float FindCurrentForVoltage(double[] coeffiecients, float v, float[] range)
        {
            var quad = new double[3];
            quad[2] = coeffiecients[2];
            quad[1] = coeffiecients[1];
            // This solves c0 + c1*x + c2*x^2 = v for x. With a fit of I(V), that returns the
            // voltage at current v, not a current.
            quad[0] = coeffiecients[0] - v;
            return (float) pickRootInRange(quadratic(quad), range);
        }
    }
}
