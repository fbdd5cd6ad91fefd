/*
 * Uses the 4 by 13 lamp layout of ConfigurationSn1004 unchanged and only overrides
 * getIvSystemIpAddress to return null.
 */
using System.Windows.Forms;
using SolreNix;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.PLC
{
    class ConfigurationSn1050 : ConfigurationSn1004
    {
        public ConfigurationSn1050(PlcRegisterDirectory plcDirectory, Chamber chamber, string plcIpAddress) :
            base(plcDirectory, chamber, plcIpAddress) { }

        public override string getIvSystemIpAddress()
        {
            return null;
        }
    }
}
