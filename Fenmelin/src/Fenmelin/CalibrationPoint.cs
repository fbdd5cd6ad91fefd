namespace Fenmelin
{
    /// <summary>
    /// Simple storage space for storage of one point in a calibration curve.
    /// </summary>
    public class CalibrationPoint
    {
        /// <summary>
        /// The value that the hardware reports
        /// </summary>
        public double MeasuredValue;

        /// <summary>
        /// The value that the hardware should report
        /// </summary>
        public double TruthValue;

        /// <summary>
        /// Checks equality of the calibration point using truth and measured values rounded to 7 decimal places
        /// 7 decimal places is the maximum amount of decimal places stored in the eeprom for each point.  See section 14.5.6.2
        /// in the firmware manual.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Values are compared after rounding to float, the precision written to the board.
            if (obj == null)
            {
                return false;
            }
            CalibrationPoint twoPointCal = obj as CalibrationPoint;
            if (twoPointCal == null)
            {
                return false;
            }
            return (float)this.MeasuredValue == (float)twoPointCal.MeasuredValue
                && (float)this.TruthValue == (float)twoPointCal.TruthValue;
        }

        /// <summary>
        /// Reference hash, so equal points are not equal as hash keys.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
