/*
 * Replaces the GPIB meter where no hardware is used: writes send nothing, and ReadValue hands back
 * the values queued by AddOutputReading in order.
 */
using System.Collections.Generic;

namespace Fenmelin.Calibration
{
    class FlukeSimulated : FlukeMultimeter
    {
        protected List<double> _returnValues;
        private int _listIndex = -1;

        public FlukeSimulated() : this(0, 0)
        {
        }

        /// <summary>
        /// Runs none of the base connection code, so no GPIB device is opened and _isConnected
        /// stays false.
        /// </summary>
        public FlukeSimulated(int gpibBoard, byte gpibAddress)
        {
            this._returnValues = new List<double>();
        }

        public override void Connect()
        {
            // Rewinds so the queued readings replay from the first.
            _listIndex = -1;
        }

        public override void Disconnect()
        {
            _isConnected = false;
        }

        public override void WriteCommand(string command)
        {
        }

        public override void WriteCommand(string command, double expectedMaxValue, bool currentMeas)
        {
        }

        public override double? ReadValue()
        {
            // Advances before reading. With queued readings 1.5 and 2.0, the calls return 1.5,
            // then 2.0, then null, which QueryCurrent turns into NaN.
            _listIndex++;
            
            if(_returnValues.Count > _listIndex) {
                return _returnValues[_listIndex];
                }

            return null;
        }

        public void AddOutputReading(double value)
        {
            _returnValues.Add(value);
        }
    }
}
