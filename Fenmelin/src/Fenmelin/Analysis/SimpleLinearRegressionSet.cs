/*
 * Fits a least-squares line from measured values (x) to truth values (y) and updates it after
 * every point. Each Add appends the point, adds it into running sums of x, y, x² and xy, and
 * recomputes Slope and YIntercept from those sums and the point count. The fit therefore covers
 * every point added so far. WriteTestResults writes the fit and then every point as XML into the
 * writer the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace Fenmelin.Analysis
{
    class SimpleLinearRegressionSet
    {
        /// <summary>
        /// ComputeSlopeAndYIntercept reads these sums and the list count. The stored points
        /// themselves are read back only for the XML output.
        /// </summary>
        public double XSum { get; set; }
        public double YSum { get; set; }
        public double XSquaredSum { get; set; }
        public double XYProductSum { get; set; }

        public double Slope { get; protected set; }
        public double YIntercept { get; protected set; }

        List<CalibrationPoint> _dataList = new List<CalibrationPoint>();

        public int Count { get { return _dataList.Count; } }

        public SimpleLinearRegressionSet()
        {
        }

        public SimpleLinearRegressionSet(CalibrationPoint point)
        {
            Add(point);
        }

        public SimpleLinearRegressionSet(IEnumerable<CalibrationPoint> points)
        {
            foreach (var p in points)
            {
                Add(p);
            }
        }

        /// <summary>
        /// x and y are narrowed to float before fitting, so any precision beyond float is lost.
        /// </summary>
        public void Add(double x, double y)
        {
            Add(new CalibrationPoint
            {
                MeasuredValue = (float)x,
                TruthValue = (float)y
            });
        }

        public void Add(CalibrationPoint p)
        {
            _dataList.Add(p);
            ComputeSums(p);
            ComputeSlopeAndYIntercept();
        }

        public void ComputeSlopeAndYIntercept()
        {
            // denom = n·Σx² − (Σx)². It is zero with a single point or when all x are equal, and
            // double division then gives infinity or NaN instead of an exception. Example: (1,2)
            // and (2,4) give n=2, Σx=3, Σy=6, Σx²=5, Σxy=10, so denom = 1, intercept = (30−30)/1 =
            // 0 and slope = (20−18)/1 = 2.
            var denom = _dataList.Count * XSquaredSum - Math.Pow(XSum, 2.0);
            YIntercept = (1.0 / denom) * (XSquaredSum * YSum - XSum * XYProductSum);
            Slope = (1.0 / denom) * (_dataList.Count * XYProductSum - XSum * YSum);
        }

        void ComputeSums(CalibrationPoint p)
        {
            XSum += p.MeasuredValue;
            YSum += p.TruthValue;

            XSquaredSum += p.MeasuredValue * p.MeasuredValue;

            XYProductSum += p.MeasuredValue * p.TruthValue;
        }

        /// <summary>
        /// Numbers are formatted with ToString under the current culture. The same writer is
        /// returned so calls can be chained.
        /// </summary>
        public XmlWriter WriteTestResults(XmlWriter writer)
        {
            writer.WriteStartElement("SLOPE");
            writer.WriteString(Slope.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Y_INTERCEPT");
            writer.WriteString(YIntercept.ToString());
            writer.WriteEndElement();

            // Points are written in insertion order, each as a TEST_CASE element with two
            // attributes.
            foreach (var p in _dataList)
            {
                writer.WriteStartElement("TEST_CASE");

                writer.WriteStartAttribute("MEASURED_VALUE");
                writer.WriteString(p.MeasuredValue.ToString());
                writer.WriteEndAttribute();

                writer.WriteStartAttribute("TRUTH_VALUE");
                writer.WriteString(p.TruthValue.ToString());
                writer.WriteEndAttribute();

                writer.WriteEndElement();
            }

            return writer;
        }

    }
}
