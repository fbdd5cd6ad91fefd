/*
 * Stores one I-V measurement and writes it as an IV_DATA row; the current setters apply the sign
 * chosen by CurrentOut at the moment they run.
 */
using Fenmelin.Database;
using System;

namespace Fenmelin.SolreNix_System {
    public class IvDataPoint {
        private float _number = -1;
        private int _posCurrent = 1;
        private ushort _channel = 255;

        private float _v = 1000;
        private float _i = 1000;

        private float _rawI = 1000;
        public IvDataPoint() {
            RawVoltageReading = 1000;
        }
        /// <summary>
        /// Setting CurrentOut true makes later current assignments negate their value, so 0.5 is
        /// stored as -0.5, while values set earlier keep their sign.
        /// </summary>
        public bool CurrentOut {
            get { return (_posCurrent == 1); } 
            set { _posCurrent = value?-1:1; }  
        }
        public float RawVoltageReading { get; set; }

        public float RawCurrentReading {
            get { return _rawI; } 
            set { _rawI = value*_posCurrent; }
        }

        public float VoltageReading { get { return _v; } set { _v = value; } }
        public float CurrentReading { get { return _i; } set { _i = value*_posCurrent; } }
        public float MeasurementNumber {
            get { return _number; }
            set { _number = value;}
        }

        
        public ushort MeasurementChannel {
            get { return _channel; }
            set { _channel = value; }
        }


        /// <summary>
        /// Passes the timestamp, result id, current and voltage in that order after the column
        /// list, with null for both measurement scales.
        /// </summary>
        public void CreateRecord(BaseDb dl, int resultId, DateTime time) {
            var getI = "insert into IV_DATA (IV_DATA_TIMESTAMP, IV_RESULT_ID, I, V, I_MEASUREMENT_SCALE, V_MEASUREMENT_SCALE)";
            dl.Execute(getI, time, resultId, _i, _v, null, null);

        }
    }
}
