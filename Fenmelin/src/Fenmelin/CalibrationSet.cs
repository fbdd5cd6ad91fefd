using System;
using System.Collections.Generic;

namespace Fenmelin
{
    /// <summary>
    /// This class represents a collection of calibrations loaded into/on a transmitter.  It also functions
    /// as a deep data structure to keep calibration information organized.
    /// </summary>
    public class CalibrationSet
    {
        /// <summary>
        /// Keyed by CalibrationLocation, whose hash is reference-based, so keys must be the cached
        /// location instances.
        /// </summary>
        public Dictionary<CalibrationLocation, TwoPointCalibration> calibrations = new Dictionary<CalibrationLocation, TwoPointCalibration>();
        public DateTime CalibrationPerformedTime;
        public DateTime CalibrationWrittenTime;
        public Guid CalibrationUniqueIdentifier;
    }
}
