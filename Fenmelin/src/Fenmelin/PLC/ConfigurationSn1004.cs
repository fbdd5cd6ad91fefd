/*
 * Describes a chamber of 4 lamp rows by 13 columns on the AbMl1400Chamber base, handing its layout
 * and ballast names to the base constructor and adding no behaviour of its own.
 */
using System;
using System.Windows.Forms;

namespace Fenmelin.PLC
{
    public class ConfigurationSn1004 : AbMl1400Chamber
    {
        public const int LampRows = 4;
        public const int LampColumns = 13;

        /// <summary>
        /// 52 names, 13 for each of the 4 rows, in row order.
        /// </summary>
        public static String[] BallastNames = new[] {
			"1A1", "1B1", "1C1", "1A2", "1B2", "1C2", "1A3", "1B3", "1C3", "1A4", "1B4", "1C4", "1A5",
			"2A1", "2B1", "2C1", "2A2", "2B2", "2C2", "2A3", "2B3", "2C3", "2A4", "2B4", "2C4", "2B5",
			"3A1", "3B1", "3C1", "3A2", "3B2", "3C2", "3A3", "3B3", "3C3", "3A4", "3B4", "3C4", "3C5",
			"4A1", "4B1", "4C1", "4A2", "4B2", "4C2", "4A3", "4B3", "4C3", "4A4", "4B4", "4C4", "4A5"
		};

        public ConfigurationSn1004(PlcRegisterDirectory plcDirectory, Chamber chamber, string plcIpAddress)
            : base(plcIpAddress, plcDirectory, chamber, ConfigurationSn1004.LampRows, ConfigurationSn1004.LampColumns, BallastNames)
        {
        }
    }
}
