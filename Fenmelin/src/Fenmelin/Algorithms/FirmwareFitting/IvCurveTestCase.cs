/*
 * Holds one named IV curve test case: its measurement points and optional expected fit parameters.
 * Parameters are read and written by string name through GetParameter and SetParameter, and
 * GetParameters walks ParameterNames to collect only those that have values. Points can be filled
 * one coordinate at a time by index, with the list growing as needed.
 */
using System.Collections.Generic;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.Algorithms.FirmwareFitting
{
    /// <summary>
    /// Holds the points and the expected parameters of an IV curve test case
    /// </summary>
    internal class IvCurveTestCase
    {
        public List<MeasurementPoint> Points = new List<MeasurementPoint>();
        public string Name;
        public double? Voc;
        public double? Roc;
        public double? Isc;
        public double? Rsc;
        public double? Pmpp;
        public double? Vmpp;
        public double? Impp;
        /// <summary>
        /// GetParameters iterates this array, so a name added here also needs a matching case in
        /// GetParameter, or it returns null and is left out.
        /// </summary>
        public static string[] ParameterNames = { "Voc", "Roc", "Isc", "Rsc", "Pmpp", "Vmpp", "Impp" };

        public override string ToString()
        {
            return Name;
        }

        public Dictionary<string, double> GetParameters()
        {
            var result = new Dictionary<string, double>();
            foreach (var name in ParameterNames)
            {
                var val = GetParameter(name);
                // Unset parameters are skipped, so the dictionary holds only expected values that
                // were given.
                if (val.HasValue)
                    result[name] = val.GetValueOrDefault();
            }
            return result;
        }

        public double? GetParameter(string parameterName)
        {
            // ToLower makes the lookup case-insensitive, so "VOC" and "voc" both return Voc; an
            // unknown name returns null, and a null name throws.
            switch (parameterName.ToLower())
            {
                case "voc": 
                    return Voc;
                case "roc":
                    return Roc;
                case "isc":
                    return Isc;
                case "rsc":
                    return Rsc;
                case "pmpp":
                    return Pmpp;
                case "vmpp":
                    return Vmpp;
                case "impp":
                    return Impp;
                default:
                    return null;
                    
            }
            
        }

        public void SetParameter(string parameterName, double? value)
        {
            // Names match case-insensitively as in GetParameter; an unknown name is ignored
            // without error.
            switch (parameterName.ToLower())
            {
                case "voc":
                    Voc = value;
                    break;
                case "roc":
                    Roc = value;
                    break;
                case "isc":
                    Isc = value;
                    break;
                case "rsc":
                    Rsc = value;
                    break;
                case "pmpp":
                    Pmpp = value;
                    break;
                case "vmpp":
                    Vmpp = value;
                    break;
                case "impp":
                    Impp = value;
                    break;
            }
        }

        public List<MeasurementPoint> GetPoints()
        {
            // Returns the list itself, not a copy, so callers' changes affect this test case.
            return Points;
        }

        public void SetPoint(int index, double value, bool isVoltage)
        {
            // Setting index 5 on an empty list first adds six (0, 0) points, then writes only the
            // chosen coordinate, leaving the other at 0.
            while (Points.Count <= index)
            {
                Points.Add(new MeasurementPoint(0, 0));
            }
            var point = Points[index];
            if (isVoltage)
            {
                point.Voltage = (float) value;
            }
            else
            {
                point.Current = (float) value;
            }
        }

        public void RemovePoint(int index)
        {
            // An index past the end does nothing, but a negative index still reaches RemoveAt and
            // throws.
            if (Points.Count > index)
            {
                Points.RemoveAt(index);
            }
        }
    }
}
