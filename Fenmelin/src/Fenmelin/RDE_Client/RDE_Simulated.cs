/*
 * Simulated RDE that needs no connection: Connect and Disconnect only set the connected flag. Each
 * read replays the next queued test reading through the inherited I/V debug properties while
 * returning a reading object built from zeros.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenmelin.Modbus;


namespace Fenmelin.RDE_Client
{
    public class RDE_Simulated : RDE
    {
        private string _ipaddress = "Simulated";
        private int _currentIndex = 0;

        /// <summary>
        /// Readings queued by AddOutputReading and replayed in order by ReadInternalReadingsData.
        /// </summary>
        public List<internalReadings> testData = new List<internalReadings>();


        public struct internalReadings
        {
            public double I0_Raw;
            public double I0_Scaled;
            public double I1_Raw;
            public double I1_Scaled;
            public double V0_Raw;
            public double V0_Scaled;
            public double V1_Raw;
            public double V1_Scaled;
        }


        public override void Connect(string ipAddress)
        {
            //for now, just say it worked
            _isConnected = true;
        }


        public override void Disconnect()
        {
            _isConnected = false;
        }

        public override string GetIpAddress()
        {
            return _ipaddress;
        }


        public override RdeInternalReadings ReadInternalReadingsData()
        {
            // With nothing queued, the index and the debug properties are left untouched.
            if (testData.Count() == 0)
                return new RdeInternalReadings(new float[10]);

            // Wraps the replay; with three entries, successive calls use indexes 0, 1, 2, then 0
            // again.
            if (_currentIndex >= testData.Count())
                _currentIndex = 0;

            internalReadings readings = testData[_currentIndex];

            //store the 8 different current/voltage readings as public properties for debugging
            I0_Raw = readings.I0_Raw;
            I0_Scaled = readings.I0_Scaled;
            I1_Raw = readings.I1_Raw;
            I1_Scaled = readings.I1_Scaled;
            V0_Raw = readings.V0_Raw;
            V0_Scaled = readings.V0_Scaled;
            V1_Raw = readings.V1_Raw;
            V1_Scaled = readings.V1_Scaled;

            _currentIndex++;

            // The returned object is always built from ten zeros, so the queued values can only be
            // seen through the properties set above.
            return new RdeInternalReadings(new float[10]);
        }

        public void AddOutputReading(internalReadings reading)
        {
            testData.Add(reading);
        }
    }
}
