/*
 * Holds a named temperature reading whose Valid flag is recomputed each time Temperature is set,
 * along with its sensor type and, where given, a PLC element index.
 */
namespace SolreNix
{
    public class Thermocouple
    {
        string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        double _temperature;
        public double Temperature
        {
            get { return _temperature; }
            set
            {
                _temperature = value;
                // Valid only for readings strictly between 10 and 500: 10 or 500 give false, 10.5
                // gives true, and NaN gives false because both comparisons fail. Setting Valid
                // directly lasts only until the next Temperature assignment.
                if (_temperature < 500 && _temperature > 10)
                {
                    Valid = true;
                }
                else
                {
                    Valid = false;
                }
            }
        }

        /// <summary>
        /// A thermocouple is a thing that is attached to a sample.
        /// </summary>
        public Thermocouple(string name, TEMPERATURE_TYPE sensorType)
        {
            _name = name;
            temperatureSensorType = sensorType;
        }

        /// <summary>
        /// A chamber thermocouple, read from element plcIndex of the PLC's temperature file.
        /// </summary>
        public Thermocouple(string name, TEMPERATURE_TYPE sensorType, int plcIndex)
            : this(name, sensorType)
        {
            this.plcIndex = plcIndex;
        }

        /// <summary>
        /// Stays 0 when the two-argument constructor is used.
        /// </summary>
        public int plcIndex;
        bool _isValid;
        public bool Valid
        {
            get { return _isValid; }
            set { _isValid = value;}
        }

        public enum TEMPERATURE_TYPE
        {
            SYSTEM,
            INTERNAL
        }

        public TEMPERATURE_TYPE temperatureSensorType { get; set; }
    }
}
