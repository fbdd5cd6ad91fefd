// Stand-in for the DataFit curve-fitting COM library (interop namespace DataFitX2), written from
// its one caller, LightIVFit. Every model that caller defines is linear in its parameters, a sum
// of terms "parameter * x^n", so the fit is a direct linear least squares (MathNet.Numerics); the
// iteration settings and initial estimates of the nonlinear solver have nothing to act on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathNet.Numerics;

namespace DataFitX2
{
    public class DataSeries
    {
        internal string Name;
        public string RegressionKey;
        internal double[] Values;
    }

    public class DataCollection
    {
        readonly List<DataSeries> _series = new List<DataSeries>();

        /// <summary>Column j of the [rows, columns] array becomes the series named names[j].</summary>
        public void ImportSeriesFromArray(ref Array data, ref Array names)
        {
            for (int j = 0; j < names.Length; j++)
            {
                double[] values = new double[data.GetLength(0)];
                for (int i = 0; i < values.Length; i++)
                    values[i] = Convert.ToDouble(data.GetValue(i, j));
                _series.Add(new DataSeries { Name = (string)names.GetValue(j), Values = values });
            }
        }

        public DataSeries this[string name]
        {
            get { return _series.First(s => s.Name == name); }
        }

        internal double[] Key(string key)
        {
            return _series.First(s => s.RegressionKey == key).Values;
        }
    }

    public class ModelDefinition
    {
        public string Description;
        public string F1;
        public string Y;
    }

    public class RegressionParameter
    {
        public double InitialEstimate;
        public double Value;
        internal int Power;
    }

    public class NonlinearRegression
    {
        // Parameter names are not case-sensitive (LightIVFit defines "RSc" and reads "Rsc").
        public readonly Dictionary<string, RegressionParameter> RegressionParameters =
            new Dictionary<string, RegressionParameter>(StringComparer.OrdinalIgnoreCase);
        public int MaxIterations;
        public int MaxUnchangedIterations;
        public double RegressionTolerance;
        public bool IsSolved;
        public double R2;
        string _model, _log;

        public void DefineUserModelSub(ModelDefinition model)
        {
            if (model.Y != "F1")
                throw new NotSupportedException("Only Y = F1 is supported, not " + model.Y);
            Define(model.F1);
        }

        /// <summary>Internal model 3 is the cubic a*x^3 + b*x^2 + c*x + d.</summary>
        public void DefineInternalModel(int model)
        {
            if (model != 3)
                throw new NotSupportedException("Internal model " + model + " is not supported");
            Define("a*x^3 + b*x^2 + c*x + d");
        }

        /// <summary>
        /// Reads the expression as a sum of terms, each one parameter times x, x^n or nothing.
        /// Parentheses may group a factor, a term or the whole sum; anything else is refused.
        /// </summary>
        void Define(string f1)
        {
            _model = f1;
            RegressionParameters.Clear();
            string s = f1.Replace(" ", "");
            while (s.StartsWith("(") && Closing(s, 0) == s.Length - 1)
                s = s.Substring(1, s.Length - 2);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(' && s.Substring(i + 1, Closing(s, i) - i - 1).Contains("+"))
                    throw new NotSupportedException("Not a sum of parameter terms: " + f1);
            }
            foreach (string term in s.Replace("(", "").Replace(")", "").Split('+'))
            {
                string name = null;
                int power = 0;
                foreach (string factor in term.Split('*'))
                {
                    int n;
                    if (factor == "x")
                        power += 1;
                    else if (factor.StartsWith("x^") && int.TryParse(factor.Substring(2), out n))
                        power += n;
                    else if (name == null && factor.Length > 0 && char.IsLetter(factor[0]) && factor.All(char.IsLetterOrDigit))
                        name = factor;
                    else
                        throw new NotSupportedException("Not a sum of parameter terms: " + f1);
                }
                if (name == null || RegressionParameters.ContainsKey(name))
                    throw new NotSupportedException("Each term needs its own parameter: " + f1);
                RegressionParameters[name] = new RegressionParameter { Power = power };
            }
        }

        static int Closing(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
            }
            throw new FormatException("Unbalanced parentheses: " + s);
        }

        public void FitCollection(DataCollection data)
        {
            double[] x = data.Key("X"), y = data.Key("Y");
            List<RegressionParameter> parameters = RegressionParameters.Values.ToList();
            IsSolved = false;
            R2 = 0;
            if (x.Length < parameters.Count)
            {
                _log = string.Format("{0}: {1} points for {2} parameters", _model, x.Length, parameters.Count);
                return;
            }
            double[] values = Fit.LinearCombination(x, y,
                parameters.Select(p => (Func<double, double>)(v => Math.Pow(v, p.Power))).ToArray());
            for (int j = 0; j < parameters.Count; j++)
                parameters[j].Value = values[j];
            IsSolved = values.All(v => !double.IsNaN(v) && !double.IsInfinity(v));
            if (IsSolved)
                R2 = GoodnessOfFit.RSquared(x.Select(v => parameters.Sum(p => p.Value * Math.Pow(v, p.Power))), y);
            _log = string.Format("{0}: {1} points, {2}, R2 = {3}", _model, x.Length,
                string.Join(", ", RegressionParameters.Select(p => p.Key + " = " + p.Value.Value)), R2);
        }

        public void SaveLog(string path)
        {
            File.WriteAllText(path, _log);
        }
    }
}
