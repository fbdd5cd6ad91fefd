/*
 * Abstract base that gives each derived register set a public Registers list, which its
 * constructor leaves null.
 */
using System.Collections.Generic;
using Fenmelin.Modbus;
using System.Windows.Forms;

namespace Fenmelin.Modbus
{
    public abstract class ModbusRegisters
    {
        public List<ModbusRegister> Registers;

        protected ModbusRegisters() {}
    }
}
