using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenmelin
{
    /// <summary>
    /// Base functionality for all types of temperature sensors that
    /// provide temperature input to the I-V system.
    /// </summary>
    public abstract class TemperatureCard
    {

        /// <summary>
        /// Return a count of the supported devices that are present on this temperature card.
        /// </summary>
        /// <returns></returns>
        public int availableSensors()
        {
            // This counts the sensors in the dictionary, filled in by derived classes.
            return _tempSensors.Count();
        }


        /// <summary>
        /// Return a count of the supported reference sensors that are present on this temperature cards
        /// </summary>
        /// <returns></returns>
        public int availableReferenceSensors()
        {
            return _referenceSensors.Count();
        }


        /// <summary>
        /// Change a sensors identification label within the temperature card interface.
        /// </summary>
        /// <param name="channel">Channel number of the sensor to be manipulated</param>
        /// <param name="newName">Desired name of the sensor.  Must provide a unique name.  Not validated</param>
        public void changeChannelName(int channel, string newName)
        {
            // An unknown channel is ignored; names are not checked for uniqueness, so the
            // getSensor lookup by name returns the first match.
            if (_tempSensors.ContainsKey(channel)) _tempSensors[channel].Name = newName;
        }

       

        /// <summary>
        /// Returns a specific temperature sensor, based
        /// channel number.
        /// </summary>
        /// <param name="sensorDictionary">Dictionary of sensors</param>
        /// <param name="channel">Channel number of the sensor to be manipulated</param>
        /// <returns></returns>
        public TemperatureSensor getSensor(Dictionary<int, TemperatureSensor> sensorDictionary, int channel)
        {
            // Returns null for a missing channel rather than throwing.
            if (sensorDictionary.ContainsKey(channel)) return sensorDictionary[channel];
            return null;
        }

        /// <summary>
        /// Returns a specific temperature sensor, based
        /// channel name.
        /// </summary>
        /// <param name="sensorDictionary">Dictionary of sensors</param>
        /// <param name="channelName">Channel name of the sensor to be manipulated</param>
        /// <returns></returns>
        public TemperatureSensor getSensor(Dictionary<int, TemperatureSensor> sensorDictionary, String channelName)
        {
            // Match is case-sensitive and exact; dictionary order decides which sensor wins among
            // duplicate names.
            foreach (TemperatureSensor sensor in sensorDictionary.Values)
            {
                if (sensor.Name == channelName) return sensor;
            }
            // Returns null when no sensor has that name.
            return null;
        }

        /// <summary>
        /// Constructor for a temperature card
        /// </summary>
        /// <param name="ivsystem">Reference to abstract IV system</param>
        public TemperatureCard(SolreNix_System.SolreNix ivsystem)
        {
            // The reference is stored as given, with no null check.
            _ivsystem = ivsystem;
        }

        /// <summary>
        /// Derived cards use this to talk to the hardware.
        /// </summary>
        protected SolreNix_System.SolreNix _ivsystem;

        /// <summary>
        /// Holds a list of the available temperature sensors.  I.e. channels that are currently connected to a
        /// temperature sensor device.
        /// </summary>
        protected Dictionary<int, TemperatureSensor> _tempSensors = new Dictionary<int, TemperatureSensor>();

        /// <summary>
        /// Holds a list of the available temperature reference sensors.  I.e. channels that are currently connected to a
        /// temperature sensor device.
        /// </summary>
        protected Dictionary<int, TemperatureSensor> _referenceSensors = new Dictionary<int, TemperatureSensor>();

        /// <summary>
        /// Calibration scaling value to correct for raw input of the analog to digital converter.
        /// </summary>
        protected double[] CalibrationScaler;

        /// <summary>
        /// Calibration offset to correct for raw input of the analog to digital converter.
        /// </summary>
        protected double[] CalibrationOffset;

        /// <summary>
        /// Needs to be implemented as a general reference sensor access function for the temperature card
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public abstract double getReferenceTemperature(int channel);

        /// <summary>
        /// Needs to be implemented as a general temperature sensor access function for the temperature card
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public abstract double getTemperature(int channel);

        
        /// <summary>
        /// Re-implement this function for each type of temperature sensor card.
        /// Requures the ability to modify the calibration of any of the sensors on the board.
        /// </summary>
        /// <param name="channel">Channel to edit</param>
        /// <param name="offset">The new offset value of the channel</param>
        /// <param name="scaler">The new scaler value of the channel</param>
        /// <param name="updateScaler">update scaler or not when editing</param>
        public abstract void adjustCalibration(int channel, double offset, double scaler, bool updateScaler);

        /// <summary>
        /// Create a list of the valid temperature sensors.  A sensor is deemed available if it is 
        /// plugged into the channel of a temperature card that is capable of reading it's sensor.
        /// </summary>
        /// <returns></returns>
        public abstract TemperatureSensor[] getValidSensors();

        /// <summary>
        /// Create a list of the valid temperature reference sensors.  A sensor is deemed available if it is 
        /// plugged into the channel of a temperature card that is capable of reading it's sensor.
        /// </summary>
        /// <returns></returns>
        public abstract TemperatureSensor[] getValidReferenceSensors();

        /// <summary>
        /// Check the supplied channel number to see if it has already been claimed by a sensor.
        /// </summary>
        /// <remarks>Used in sensor identification process</remarks>
        /// <param name="sensorDictionary"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public abstract bool validChannel(Dictionary<int, TemperatureSensor> sensorDictionary, int channel);

        
    }
}
