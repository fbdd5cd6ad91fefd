using System.Collections.Generic;

namespace Fenmelin
{
    /// <summary>
    /// This class is used to represent the location of a calibration constant within the EEPROM memory of the transmitter.
    /// This is used as a key, so this class exposes the Equals and GetHashCode methods for fast evaluations of equality
    /// and easy storage in maps and hashsets.
    /// </summary>
    public class CalibrationLocation
    {
        public readonly string Name;
        public readonly int Location;

        private static Dictionary<string, CalibrationLocation> _outputChannelLocations = null;
        private static Dictionary<string, CalibrationLocation> _controllerLocations = null;

        /// <summary>
        /// A named EEPROM address on one of the boards.
        /// </summary>
        public CalibrationLocation(string name, int location)
        {
            Name = name;
            Location = location;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            CalibrationLocation loc = obj as CalibrationLocation;
            if (loc == null)
            {
                return false;
            }
            return loc.Name == Name && loc.Location == Location;
        }

        /// <summary>
        /// Combines the name and address, so instances that are equal under Equals
        /// give the same hash code and match as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return ((Name == null ? 0 : Name.GetHashCode()) * 397) ^ Location;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This method gets the CalibrationLocation instance corosponding to the given name.  If the name isn't
        /// found (though it should be) the method will return null.
        /// </summary>
        /// <param name="name">The name of the measurment channel you want the location for.</param>
        /// <returns>The CalibrationLocation reference location, or null if it can't found.</returns>
        public static CalibrationLocation GetLocation(string name)
        {
            return GetLocation(name, false);
        }

        /// <summary>
        /// This method gets the CalibrationLocation instance corosponding to the given name.  If the name isn't
        /// found (though it should be) the method will return null.
        /// </summary>
        /// <param name="name">The name of the measurment channel you want the location for.</param>
        /// <param name="isControllerBoard">If true, this method will search in the array for the controller board calibration locations</param>
        /// <returns>The CalibrationLocation reference location, or null if it can't found.</returns>
        public static CalibrationLocation GetLocation(string name, bool isControllerBoard)
        {
            CalibrationLocation retVal = null;
            Dictionary<string, CalibrationLocation> locations = GetIv300OutputChannelCalibrationLocations();
            if (locations.ContainsKey(name) && !isControllerBoard)
            {
                retVal = locations[name];
            }
            else
            {
                locations = GetIv300ControllerBoardCalibrationLocations();
                if (locations.ContainsKey(name))
                {
                    retVal = locations[name];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Retrieves the access only reference to a collection of all the calibration loctions for the Output Board.
        /// </summary>
        /// <returns>The dictionary used as a map of all the calibration locations and their corosponding address in EEPROM.</returns>
        public static Dictionary<string, CalibrationLocation> GetIv300OutputChannelCalibrationLocations()
        {
            // Built once and cached; later calls return the same dictionary and the same
            // instances.
            if (_outputChannelLocations == null)
            {
                List<CalibrationLocation> outputChannelLocations = new List<CalibrationLocation>();
                _outputChannelLocations = new Dictionary<string, CalibrationLocation>();

                outputChannelLocations.Add(new CalibrationLocation("CalibrationGuid", 0x1000));
                outputChannelLocations.Add(new CalibrationLocation("CreatedDate", 0x1000 + 0x10));
                outputChannelLocations.Add(new CalibrationLocation("WrittenDate", 0x1000 + 0x18));

                // Channel blocks are spaced 0x200 apart.
                outputChannelLocations.Add(new CalibrationLocation("I0", 0x1100));
                outputChannelLocations.Add(new CalibrationLocation("I1", 0x1300));
                outputChannelLocations.Add(new CalibrationLocation("I2", 0x1500));
                outputChannelLocations.Add(new CalibrationLocation("I3", 0x1700));
                outputChannelLocations.Add(new CalibrationLocation("I4", 0x1900));
                outputChannelLocations.Add(new CalibrationLocation("I5", 0x1B00));
                outputChannelLocations.Add(new CalibrationLocation("I6", 0x1D00));

                outputChannelLocations.Add(new CalibrationLocation("V0", 0x1F00));
                outputChannelLocations.Add(new CalibrationLocation("V1", 0x2100));
                outputChannelLocations.Add(new CalibrationLocation("V2", 0x2300));

                outputChannelLocations.Add(new CalibrationLocation("RTD3", 0x2500));
                outputChannelLocations.Add(new CalibrationLocation("RTD4", 0x2700));
                outputChannelLocations.Add(new CalibrationLocation("TC", 0x2900));

                outputChannelLocations.Add(new CalibrationLocation("VDAC", 0x3100));

                foreach (CalibrationLocation location in outputChannelLocations)
                {
                    _outputChannelLocations[location.Name] = location;
                }
            }
            return _outputChannelLocations;
        }

        /// <summary>
        /// Retrieves the access only reference to a collection of all the calibration loctions for the Controller Board.
        /// </summary>
        /// <returns>The dictionary used as a map of all the calibration locations and their corosponding address in EEPROM.</returns>
        public static Dictionary<string, CalibrationLocation> GetIv300ControllerBoardCalibrationLocations()
        {
            // Same single construction as the output-board table, at lower addresses.
            if (_controllerLocations == null)
            {
                _controllerLocations = new Dictionary<string, CalibrationLocation>();
                List<CalibrationLocation> controllerBoardLocations = new List<CalibrationLocation>();

                controllerBoardLocations.Add(new CalibrationLocation("CalibrationGuid", 0x300));
                controllerBoardLocations.Add(new CalibrationLocation("CreatedDate", 0x300 + 0x10));
                controllerBoardLocations.Add(new CalibrationLocation("WrittenDate", 0x300 + 0x18));

                controllerBoardLocations.Add(new CalibrationLocation("V", 0x500));
                controllerBoardLocations.Add(new CalibrationLocation("I", 0x700));

                controllerBoardLocations.Add(new CalibrationLocation("RTD3", 0x900));
                controllerBoardLocations.Add(new CalibrationLocation("RTD4", 0xB00));
                controllerBoardLocations.Add(new CalibrationLocation("TC", 0xD00));

                controllerBoardLocations.Add(new CalibrationLocation("HVPS_DAC", 0xF00));

                foreach (CalibrationLocation location in controllerBoardLocations)
                {
                    _controllerLocations[location.Name] = location;
                }
            }
            return _controllerLocations;
        }
    }
}
