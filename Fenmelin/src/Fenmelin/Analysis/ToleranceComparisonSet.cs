/*
 * Checks measured values against truth values within a per-point tolerance. Passed and failed
 * points are kept in two lists keyed by the pass result. Add copies the point into a
 * ToleranceVerificationPoint, decides pass or fail with an inclusive band test, files it under
 * true or false and returns the result. The counts and AllPassed are read from those two lists.
 * WriteTestResults writes all passed points first, then all failed ones, as XML.
 */
using System.Collections.Generic;
using System.Xml;


namespace Fenmelin.Analysis
{
    /// <summary>
    /// A calibration point together with the tolerance it was judged against.
    /// </summary>
    class ToleranceVerificationPoint : CalibrationPoint
    {
        public double Tolerance;
    }

    class ToleranceComparisonSet
    {
        /// <summary>
        /// The constructor adds both keys, so the indexers in the count properties and in
        /// WriteTestResults always find a list.
        /// </summary>
        Dictionary<bool, List<ToleranceVerificationPoint>> _dataDictionary = new Dictionary<bool, List<ToleranceVerificationPoint>>();

        public int Count { get { return PassedCount + FailedCount; } }

        /// <summary>
        /// AllPassed needs at least two passes and no failures, so a set holding exactly one
        /// passing point reports false.
        /// </summary>
        public bool AllPassed { get { return PassedCount > 1 && _dataDictionary[false].Count == 0; } }
        public int PassedCount { get { return _dataDictionary[true].Count; } }
        public int FailedCount { get { return _dataDictionary[false].Count; } }

        public ToleranceComparisonSet()
        {
            _dataDictionary.Add(true, new List<ToleranceVerificationPoint>());
            _dataDictionary.Add(false, new List<ToleranceVerificationPoint>());
        }

        /// <summary>
        /// x and y are narrowed to float; the tolerance stays double.
        /// </summary>
        public bool Add(double x, double y, double tolerance)
        {
            return Add(new CalibrationPoint
            {
                MeasuredValue = (float)x,
                TruthValue = (float)y
            }, tolerance);
        }

        /// <summary>
        /// A new ToleranceVerificationPoint is stored, built from p's two values. Changing p
        /// afterwards does not alter the stored result.
        /// </summary>
        public bool Add(CalibrationPoint p, double tolerance)
        {
            var result = false;
            var toleranceVerificationPoint = new ToleranceVerificationPoint
            {
                MeasuredValue = p.MeasuredValue,
                TruthValue = p.TruthValue,
                Tolerance = tolerance
            };

            result = CalculatePassFail(toleranceVerificationPoint);

            _dataDictionary[result].Add(toleranceVerificationPoint);
            return result;
        }

        bool CalculatePassFail(ToleranceVerificationPoint p)
        {
            // A point passes when truth − tolerance ≤ measured ≤ truth + tolerance, with both ends
            // inclusive. Example: truth 10 and tolerance 0.5 pass a measured 10.5 but fail 10.6. A
            // negative tolerance leaves an empty band, so every point fails. A NaN value also
            // fails, because its comparisons are false.
            return ((p.TruthValue + p.Tolerance) >= p.MeasuredValue &&
                (p.TruthValue - p.Tolerance) <= p.MeasuredValue);

        }
        /// <summary>
        /// Output is grouped as all passes, then all failures, so it keeps insertion order only
        /// within each group.
        /// </summary>
        public XmlWriter WriteTestResults(XmlWriter writer)
        {
            foreach (var p in _dataDictionary[true])
            {
                writer.WriteStartElement("PASSED_TEST_CASE");

                writer.WriteStartAttribute("MEASURED_VALUE");
                writer.WriteString(p.MeasuredValue.ToString());
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("TRUTH_VALUE");
                writer.WriteString(p.TruthValue.ToString());
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("TOLERANCE");
                writer.WriteString(p.Tolerance.ToString());
                writer.WriteEndAttribute();

                writer.WriteEndElement();
            }

            foreach (var p in _dataDictionary[false])
            {
                writer.WriteStartElement("FAILED_TEST_CASE");

                writer.WriteStartAttribute("MEASURED_VALUE");
                writer.WriteString(p.MeasuredValue.ToString());
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("TRUTH_VALUE");
                writer.WriteString(p.TruthValue.ToString());
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("TOLERANCE");
                writer.WriteString(p.Tolerance.ToString());
                writer.WriteEndAttribute();

                writer.WriteEndElement();
            }

            return writer;
        }
    }
}
