using System;

namespace Fenmelin
{
    /// <summary>
    /// A linear map from measured to true values, defined by two points, and where it is stored on
    /// a board.
    /// </summary>
    public class TwoPointCalibration
    {
        public const byte CALIBRATION_TYPE_CODE = 0x01;
        public int OneBasedChannel;
        public CalibrationLocation MemoryLocation;
        public CalibrationPoint LowPoint;
        public CalibrationPoint HighPoint;

        //these constants are unpublished in the firmware document, but used in other
        //applications as part of the spec for the transmitters
        //762 - 254 is the address of the 2-byte checksum for this type of calibration data
        private const int CalibrationOffset = 508;

        //The checksum read from the machine
        public UInt16? HardwareChecksum = null;

        public int GetMemoryAddress()
        {
            return MemoryLocation.Location;
        }

        public int GetChecksumAddress()
        {
            // For example a block at 0x1100 has its checksum at 0x1100 + 508 = 0x12FC.
            return MemoryLocation.Location + CalibrationOffset;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            TwoPointCalibration twoPointCal = obj as TwoPointCalibration;
            if (twoPointCal == null)
            {
                return false;
            }
            // Compares only the two points, ignoring channel and location, while GetHashCode stays
            // reference-based.
            return HighPoint.Equals(twoPointCal.HighPoint) && LowPoint.Equals(twoPointCal.LowPoint);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public TwoPointCalibration(double measuredLow, double truthLow, double measuredHigh, double truthHigh)
        {
            LowPoint = new CalibrationPoint() { MeasuredValue = measuredLow, TruthValue = truthLow };
            HighPoint = new CalibrationPoint() { MeasuredValue = measuredHigh, TruthValue = truthHigh };
        }

        /// <summary>
        /// Constructs an array of bytes that can be passed down to the instrument.
        /// </summary>
        /// <returns>The byte[18] array.  This array is made up of:
        /// - 1 byte for data format identification (1 for two points, different for different data formats)
        /// - 1 byte for the count (4, the number of floats that follow)
        /// - 4 floats for the measured values and their trues values (each 4 bytes)
        /// </returns>
        public byte[] GetCalibrationDataArray()
        {
            // Layout: 1 type byte, 1 count byte, then 4 floats of 4 bytes each, 18 bytes in all.
            byte[] byteArray = new byte[18];

            byteArray[0] = CALIBRATION_TYPE_CODE;
            byteArray[1] = 4;

            float[] floatOut = { (float)LowPoint.MeasuredValue, (float)LowPoint.TruthValue, (float)HighPoint.MeasuredValue, (float)HighPoint.TruthValue };
            
            // Floats are copied in machine byte order.
            Buffer.BlockCopy(floatOut, 0, byteArray, 2, 4*sizeof(float));

            return byteArray;
        }

        /// <summary>
        /// Transforms the values from truth vs. measured of the full scale of the instrument (in truth units!!)
        /// into proper truth by linearly interpolating between the calibration points, given.  This uses the 
        /// hardcoded calibration points supplied by the hardware at the time of calibration.
        /// </summary>
        /// <param name="fullScaleLow">The minimum full scale of the full scale current range (in truth units)</param>
        /// <param name="fullScaleHigh">The maximum full scale of the full scale current range (in truth units)</param>
        public void Transform(double fullScaleLow, double fullScaleHigh)
        {
            //Find the slope and intercept b from the two points in the calibration
            double slope = (this.HighPoint.TruthValue - this.LowPoint.TruthValue) / (this.HighPoint.MeasuredValue - this.LowPoint.MeasuredValue);
            // Worked example: points (-2,-20) and (2,20) give slope 10 and intercept 0.
            double intcpt = this.HighPoint.TruthValue - (slope * this.HighPoint.MeasuredValue);
            
            //find the (the x value, the measured value) on the linear line given by the slope and intercpet
            double fullSLow =  ((fullScaleLow-intcpt)/slope);
            double fullSHigh = ((fullScaleHigh - intcpt) / slope);

            this.LowPoint = new CalibrationPoint() { MeasuredValue = fullSLow, TruthValue = fullScaleLow };
            this.HighPoint = new CalibrationPoint() { MeasuredValue = fullSHigh, TruthValue = fullScaleHigh };
        }

        public TwoPointCalibration() : this(0, 0, 0, 0) { }

        /// <summary>
        /// Nominal starting calibrations by channel name; names without a case give null.
        /// </summary>
        public static TwoPointCalibration GetDefaultCalibration(CalibrationLocation location)
        {
            switch (location.Name)
            {
                case "V0":
                    return new TwoPointCalibration(-0.153600007295608520, -25, 1.536000013351440000, 250);
                case "V1":
                    return new TwoPointCalibration(-1.5, -20, 1.5, 20);
                case "V2":
                    return new TwoPointCalibration(-2, -2, 2, 2);

                case "I0":
                    return new TwoPointCalibration(-2, -20, 2, 20);
                case "I1":
                    return new TwoPointCalibration(-2, -5, 2, 5);
                case "I2":
                    return new TwoPointCalibration(-2, -1, 2, 1);
                case "I3":
                    return new TwoPointCalibration(-2, -.1, 2, .1);
                case "I4":
                    return new TwoPointCalibration(-2, -.01, 2, .01);
                case "I5":
                    return new TwoPointCalibration(-2, -.001, 2, .001);
                case "I6":
                    return new TwoPointCalibration(-2, -.0001, 2, .0001);

                case "T0":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "T1":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "T2":
                    return new TwoPointCalibration(0, 0, 25, 25);

                case "VDAC":
                    return new TwoPointCalibration(-2, -2, 2, 2);

                //controller board computations are unknown/naive still
                case "V":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "I":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "RTD3":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "RTD4":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "TC":
                    return new TwoPointCalibration(-1, -1, 1, 1);
                case "HVPS_DAC":
                    return new TwoPointCalibration(-1, -1, 1, 1);

                default:
                    return null;
            }
        }
    }
}
