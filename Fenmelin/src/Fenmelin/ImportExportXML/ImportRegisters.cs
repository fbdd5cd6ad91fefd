/*
 * Builds the lookups that import needs. ImportRegisters maps each register's StartRegister to the
 * register, and a later register with the same StartRegister replaces an earlier one.
 * ImportRegistersIgnore wraps a map from register addresses to names. Import skips those addresses
 * and lists their names in its final message.
 */
using Fenmelin.Modbus;
using System.Collections.Generic;

namespace Fenmelin.ImportExportXML {
    public class ImportRegisters {
        public Dictionary<int, ModbusRegister> registerMap;

        public ImportRegisters(List<ModbusRegister> registerList) {
            registerMap = new Dictionary<int, ModbusRegister>();
            for (int i = 0; i < registerList.Count; i++) {
                registerMap[registerList[i].StartRegister] = registerList[i];
            }
        }
    }

    public class ImportRegistersIgnore {

        public Dictionary<int, string> ignoredRegisterMap;

        public ImportRegistersIgnore(Dictionary<int, string> ignoredRegisterMap) {
            this.ignoredRegisterMap = ignoredRegisterMap;
        }
    }
}
