/*
 * Holds one named fit parameter: its initial guess, fitted value, unit label, database parameter
 * ID, data index and whether it takes part in fitting. Most members are plain get/set wrappers
 * over private fields, with -1 marking an unset ID or index. InsertAnalysisParameter writes the
 * parameter as one IV_ANALYSIS_PARAMETER row linked to an analysis record, so ID must be resolved
 * before it is called. checkDecimalPlaces decides whether the stored text forms use fixed or
 * exponential notation.
 */
using System;
using SolreNix.SystemB.Communication.Data;
using Fenmelin;
using Fenmelin.Database;
using System.ComponentModel.Composition;

namespace Fenmelin {
    /// <summary>
    /// Stores a parameter from a data fit, the data index where this parameter can be found, a flag 
    /// to decide to fit this parameter or not and a variable to store the name of the unit used.
    /// </summary>
    public class AnalysisParameter
    {
        /// <summary>
        /// This flag indicates whether the parameter will be used in the fit. Depending on the fitting 
        /// algorithm, this might not be used and all available parameters might be fitted. 
        /// </summary>
        private bool fitThis = true;
        private double initialValue;
        private double fitValue;
        private string parameterName = string.Empty;
        /// <summary>
        /// -1 until an ID is assigned. It is written as PARAMETER_ID, so a caller such as
        /// SaveAnalysisParameters sets it first.
        /// </summary>
        private int parameterId = -1;
        /// <summary>
        /// -1 means the parameter has no data-point index yet; the initializeParameter overloads
        /// set it.
        /// </summary>
        private int dataPointIndex = -1;
        /// <summary>
        /// The units of this parameter. Does not effect any calculations. 
        /// </summary>
        private string _units = string.Empty;

        public double InitalGuess {
            get { return initialValue; }
            set { initialValue = value; }
        }

        public double FittedValue {
            get { return fitValue; }
            set { fitValue = value; }
        }

        public AnalysisParameter() {
        }

        public AnalysisParameter(string name) {
            this.parameterName = name;
        }

        public AnalysisParameter(string name, int id, string units) {
            this.parameterName = name;
            this.parameterId = id;
            this._units = units;
        }

        /// <summary>
        /// Create an analysis parameter from name (required), units, and a fitted value. 
        /// 
        /// This technique will insert the fitted value into both the initial value and the fitted value thus
        /// ensuring that the fitted value is not null.
        /// </summary>
        /// <param name="name">A required, descriptive name of this value.</param>
        /// <param name="units">The units of this value (not used in calculations, but important for proper usage and analysis).</param>
        /// <param name="value">The calculated/fit value.</param>
        public AnalysisParameter(string name, string units, double value) {
            this.parameterName = name;
            this.initialValue = value;
            this.fitValue = value;
            this._units = units;
        }
        public string Parameter {
            get { return this.parameterName; }
            set { this.parameterName = value; }
        }

        public int ID {
            get { return this.parameterId; }
            set { this.parameterId = value; }
        }

        public bool useFitting {
            get { return this.fitThis; }
            set { this.fitThis = value; }
        }

        public int Index {
            get { return this.dataPointIndex; }
            set { this.dataPointIndex = value; }
        }

        public string Units {
            get { return this._units; }
            set { this._units = value; }
        }

        public void InsertAnalysisParameter(BaseDb dl, int analysisId)
        {
            // The fit flag is stored as an integer column, 1 for fitted and 0 for not.
            int fit = (this.useFitting) ? 1 : 0;
            
            //ensure that the fit value is never null/bad. 
            double fitValue = (double.IsInfinity(this.FittedValue) || double.IsNaN(this.FittedValue)) ? -99999.0 : this.FittedValue;

            //make sure that the exponential representation is being used when necessary. 
            String fitValueFormat = (checkDecimalPlaces(this.InitalGuess, 3) && checkDecimalPlaces(this.FittedValue, 3)) ? "{0:0.###}" : "{0:0.###E+0}";

            string sql = @"insert into IV_ANALYSIS_PARAMETER(IV_ANALYSIS_PARAMETER_TIMESTAMP, IV_ANALYSIS_PARAMETER_INITIAL_VALUE, IV_ANALYSIS_PARAMETER_FIT, IV_ANALYSIS_PARAMETER_FIT_VALUE, IV_ANALYSIS_PARAMETER_FIT_VALUE_STRING, PARAMETER_ID, IV_ANALYSIS_ID)
                                                       values(@0,@1,@2,@3,@4,@5,@6)";

            // The format is chosen from the raw InitalGuess and FittedValue. If both survive a
            // three-decimal round trip, "0.###" is used; otherwise scientific notation is used.
            // Example: 2.5 and 0.125 give "2.5" and "0.125", but a fitted 0.00012 fails the check,
            // so both strings use "0.###E+0" and the fit is written as "1.2E-4". A NaN fit also
            // fails the check, and its string column then holds the -99999 substitute in that
            // format. The initial value is stored only as text.
            dl.Execute(sql, DateTime.Now, String.Format(fitValueFormat, InitalGuess), fit, fitValue, String.Format(fitValueFormat, fitValue), parameterId, analysisId);
        }

        /// <summary>
        /// Returns true when d has no more than decimalPlaces decimals. It scales up, rounds to a
        /// whole number, scales back and compares exactly with the original.
        /// </summary>
        public static bool checkDecimalPlaces(double d, int decimalPlaces) {
            // Zero is accepted directly and always counts as fitting the fixed format.
            if (d == 0.0) {
                return true;
            }
            double multipl = Math.Pow(10, decimalPlaces);
            double valToCheck = d * multipl;
            valToCheck = Math.Round(valToCheck);
            valToCheck = valToCheck / multipl;
            // Example with three places: 1.25 → 1250 → 1250 → 1.25, which is equal, so true;
            // 0.0004 → 0.4 → 0 → 0, which is not equal, so false. NaN never compares equal and
            // returns false, while an infinity survives the round trip and returns true.
            return (d == valToCheck);
        }
    }
}
