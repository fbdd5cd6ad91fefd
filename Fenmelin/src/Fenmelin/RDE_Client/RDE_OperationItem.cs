using System.Collections.Generic;
using static Fenmelin.Modbus.Rde300Registers;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// One operation setting of an RDE: its name and units, where it lives (the legacy register
    /// and the RDE300 address), its value and, for a choice, the names of the choices by value.
    /// </summary>
    public class RDE_OperationItem
    {
        public string Name, Units;
        public ushort? Register;
        public RegisterAddress Address;
        public double Value;
        public List<string> Options;
        public bool ChannelSpecific;

        public RDE_OperationItem(string name, string units, ushort? register, RegisterAddress address)
            : this(name, units, register, address, 0d, null)
        {
        }

        public RDE_OperationItem(string name, string units, ushort? register, RegisterAddress address, double value, List<string> options)
        {
            Name = name;
            Units = units;
            Register = register;
            Address = address;
            Value = value;
            Options = options;
        }
    }
}
