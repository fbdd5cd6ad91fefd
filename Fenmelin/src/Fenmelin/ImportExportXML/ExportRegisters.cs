using System.Collections.Generic;
using Fenmelin.Modbus;

namespace Fenmelin.ImportExportXML
{
    /// <summary>
    /// Holds a reference to the caller's list, so later changes to that list show up here.
    /// </summary>
    public class ExportRegisters
    {
        //This file provides an easy Indexing mechanism for import/export code.
        public List<ModbusRegister> registers;
        
        public ExportRegisters(List<ModbusRegister> registers)
        {
            this.registers = registers;           

        }        
    }
}
