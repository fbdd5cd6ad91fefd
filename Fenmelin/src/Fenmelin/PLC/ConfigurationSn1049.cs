/*
 * Describes a chamber of 5 lamp rows by 9 columns on the AbMl1400Chamber base that also tracks UV
 * accumulation and analog inputs. Those values reach the fields by two paths.
 * ReadChamberSpecificFields reads them from named PLC registers, or makes random values when
 * IsFake is set. ProcessChamberSpecificStream copies them from stream packets of heartbeat type
 * 1049. The getters return whichever path wrote last.
 */
using System;
using System.Windows.Forms;

namespace Fenmelin.PLC
{
    class ConfigurationSn1049 : AbMl1400Chamber
    {

        public const int LampRows = 5;
        public const int LampColumns = 9;

        /// <summary>
        /// 45 names, 9 per row; rows 2, 3 and 5 start each group of three with B, C and B rather
        /// than A.
        /// </summary>
        public static String[] BallastNames = new[] {
			"1A1", "1B1", "1C1", "1A2", "1B2", "1C2", "1A3", "1B3", "1C3", "2B1", "2C1", "2A1",
            "2B2", "2C2", "2A2", "2B3", "2C3", "2A3", "3C1", "3A1", "3B1", "3C2", "3A2", "3B2",
			"3C3", "3A3", "3B3", "4A1", "4B1", "4C1", "4A2", "4B2", "4C2", "4A3", "4B3", "4C3",
			"5B1", "5C1", "5A1", "5B2", "5C2", "5A2", "5B3", "5C3", "5A3"
		};

        private double _uvAccumulation;

        private float[] _analogInputs = new float[4];


        public ConfigurationSn1049(PlcRegisterDirectory plcDictionary, Chamber chamber, string plcIpAddress)
            : base(plcIpAddress, plcDictionary, chamber, ConfigurationSn1049.LampRows, ConfigurationSn1049.LampColumns, BallastNames)
        {

            // Readings come from the PLC; with IsFake set, the read methods return random values
            // instead.
            this.IsFake = false;
        }

        public override void WriteAccumulationLimit(float value)
        {
            // Writes the limit straight to the PLC object from plcDirectory by address numbers
            // rather than through a named register.
            this.plcDirectory.getPlc().writeFloat(193, 1, value);
        }


        public override double GetUvAccumulation()
        {
            return this._uvAccumulation;
        }


        public override float[] GetAnalogInputs()
        {
            return this._analogInputs ?? new float[4];
        }


        private float ReadUvAccumulation()
        {
            // Random value from 0 up to 50 when IsFake, else the UV_ACCUMULATION register.
            if (IsFake)
            {
                return (float)new Random().NextDouble() * 50;
            }
            else
            {
                return this.plcDirectory.getFloatRegister("UV_ACCUMULATION").read(0.0f);
            }
        }


        private float[] ReadAnalogInputs()
        {
            // Fake mode gives four random values from 0 up to 10; the register path gives a
            // one-element array holding the ANALOG_INPUTS reading.
            if (IsFake)
            {
                Random random = new Random();
                return new[] { (float)random.NextDouble() * 10, (float)random.NextDouble() * 10, (float)random.NextDouble() * 10, (float)random.NextDouble() * 10 };
            }
            else
            {
                return new[] { (float)this.plcDirectory.getFloatRegister("ANALOG_INPUTS").read(0f) };
            }
        }


        protected override void ReadChamberSpecificFields()
        {
                // Overwrites both fields on each call, replacing whatever the last stream packet
                // stored.
                this._analogInputs = ReadAnalogInputs();
                this._uvAccumulation = ReadUvAccumulation();
        }


        public override void ProcessChamberSpecificStream(PlcStream stream)
        {

            if (stream.PlcHeartbeatType == 1049)
            {
                //addl fields: analog inputs, UV accumulation
                if (_analogInputs == null || _analogInputs.Length < 4)
                {
                    _analogInputs = new float[4];
                }
                for (int i = 0; i < 4; i++)
                {
                    // Copies in place, so the stream's array must hold at least four entries;
                    // a shorter current array is replaced above.
                    _analogInputs[i] = stream.AnalogInputs[i];
                }
                this._uvAccumulation = stream.UvAccumulation;
            }
        }
    }
}
