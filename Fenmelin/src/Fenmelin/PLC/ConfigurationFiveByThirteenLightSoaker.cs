/*
 * Describes a chamber of 5 lamp rows by 13 columns on the AbMl1400Chamber base, handing its layout
 * and ballast names to the base constructor, and keeps four analog inputs that it copies from
 * stream packets of heartbeat type 1053.
 */
using System;
using System.Windows.Forms;

namespace Fenmelin.PLC
{
    class ConfigurationFiveByThirteenLightSoaker : AbMl1400Chamber
    {

        public const int LampRows = 5;
        public const int LampColumns = 13;

        /// <summary>
        /// 65 names, 13 for each of the 5 rows, in the order given to the base constructor.
        /// </summary>
        public static String[] BallastNames = new[] {
			"1A1", "1B1", "1C1", "1A2", "1B2", "1C2", "1A3", "1B3", "1C3", "1A4", "1B4", "1C4", "1A5",
			"2A1", "2B1", "2C1", "2A2", "2B2", "2C2", "2A3", "2B3", "2C3", "2A4", "2B4", "2C4", "2B5",
			"3A1", "3B1", "3C1", "3A2", "3B2", "3C2", "3A3", "3B3", "3C3", "3A4", "3B4", "3C4", "3C5",
			"4A1", "4B1", "4C1", "4A2", "4B2", "4C2", "4A3", "4B3", "4C3", "4A4", "4B4", "4C4", "4A5",
			"5A1", "5B1", "5C1", "5A2", "5B2", "5C2", "5A3", "5B3", "5C3", "5A4", "5B4", "5C4", "5A5"
		};

        private float[] _analogInputs = new float[4];


        public ConfigurationFiveByThirteenLightSoaker(PlcRegisterDirectory plcDirectory, Chamber chamber, string plcIpAddress)
            : base(plcIpAddress, plcDirectory, chamber, ConfigurationFiveByThirteenLightSoaker.LampRows, ConfigurationFiveByThirteenLightSoaker.LampColumns, BallastNames)
        {
        }


        public override float[] GetAnalogInputs()
        {
            return this._analogInputs ?? new float[4];
        }


        public override void ProcessChamberSpecificStream(PlcStream stream)
        {

            // Other heartbeat types leave the last copied values in place; the loop copies in
            // place and needs stream.AnalogInputs to hold at least four entries.
            if (stream.PlcHeartbeatType == 1053)
            {//addl fields: analog inputs
                for (int i = 0; i < 4; i++)
                {
                    _analogInputs[i] = stream.AnalogInputs[i];
                }
            }
        }
    }
}
