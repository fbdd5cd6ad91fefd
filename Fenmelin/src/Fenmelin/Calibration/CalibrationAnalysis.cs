using System;
using System.Collections.Generic;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// CorrelationCoefficient is the absolute correlation, from 0 to 1.
    /// </summary>
    public class LinearFitResult
    {
        public double Slope;
        public double Intercept;
        public double CorrelationCoefficient;
    }

    public class CalibrationAnalysis
    {
        /// <summary>
        /// x is the raw reading and y the reference; a missing reference counts as 0.
        /// </summary>
        public static LinearFitResult GetSlopeAndIntercept(IList<ScaleTestPoint> points)
        {
            List<double> x = new List<double>();
            List<double> y = new List<double>();
            foreach (ScaleTestPoint p in points)
            {
                x.Add(p.LastReading.RawValue);
                y.Add(p.LastReading.ReferenceReading.GetValueOrDefault());
            }

            return GetSlopeAndIntercept(x, y);
        }

        public static LinearFitResult GetSlopeAndIntercept(List<MeasurementPoint> points, double minimum, double maximum)
        {
            List<double> x = new List<double>();
            List<double> y = new List<double>();
 
            foreach (MeasurementPoint measurementPoint in points)
            {
                // Only points with current strictly between minimum and maximum are kept; voltage
                // is x and current is y.
                if (measurementPoint.Current > minimum && measurementPoint.Current < maximum)
                {
                    x.Add(measurementPoint.Voltage);    
                    y.Add(measurementPoint.Current);
                }
            }
            return GetSlopeAndIntercept(x, y);
        }

        
 
        /// <summary>
        /// Implements a least squares curve fitting (linear)
        /// </summary>
        /// <param name="x"> the independent values</param>
        /// <param name="y"> the dependent values</param>
        public static LinearFitResult GetSlopeAndIntercept(List<double> x, List<double> y)
        {
            LinearFitResult result = new LinearFitResult();
            int n = 0;
            double sX = 0; // variable to hold the sum  of the X values
            double sY = 0; // variable to hold the sum of the Y values
            double sXY = 0; // variable to hold the sum of the product of the X and Y values
            double sXX = 0; // variable to hold the sum of the square of the X values
            double sYY = 0; // variable to hold the squares of the Y values
            // y must have at least x.Count entries. With no points, or all x equal, the divisions
            // give NaN or Infinity rather than throwing.
            for (int i = 0; i < x.Count; i++)
            {
                n++;
                sX += x[i];
                sY += y[i];
                sXY += (x[i] * y[i]);
                sXX += (x[i] * x[i]);
                sYY += (y[i] * y[i]);
            }

            // Example: x {0,1,2}, y {1,3,5}: n=3, sX=3, sY=9, sXY=13, sXX=5 give slope
            // (39-27)/(15-9)=2 and intercept (9-6)/3=1; with sYY=35 the coefficient is 12/12=1.
            result.Slope = ((n * sXY) - (sX * sY)) / ((n * sXX) - (sX * sX));
            result.Intercept = (sY - (result.Slope * sX)) / n;
            result.CorrelationCoefficient = Math.Abs((n * sXY) - (sX * sY)) / Math.Sqrt(Math.Abs(((n * sXX) - (sX * sX)) * ((n * sYY) - (sY * sY))));

            return result;
        }
    }
}
