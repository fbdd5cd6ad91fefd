using System;
using System.Windows.Forms;

namespace Fenmelin.RDE_Client
{
    public static class Utils
    {
        /// <summary>The day of one picker at the time of day of the other, to the second.</summary>
        public static DateTime GetTime(DateTimePicker date, DateTimePicker time)
        {
            DateTime t = time.Value;
            return date.Value.Date.Add(new TimeSpan(t.Hour, t.Minute, t.Second));
        }

        /// <summary>Lets a box take the values of a register of the type.</summary>
        public static void SetRange(NumericUpDown numeric, Type type)
        {
            if (type == typeof(float))
            {
                numeric.DecimalPlaces = 3;
                numeric.Minimum = -10000000;
                numeric.Maximum = 10000000;
            }
            else if (type == typeof(short))
            {
                numeric.Minimum = short.MinValue;
                numeric.Maximum = short.MaxValue;
            }
            else if (type == typeof(uint))
            {
                numeric.Minimum = uint.MinValue;
                numeric.Maximum = uint.MaxValue;
            }
            else
            {
                numeric.Minimum = ushort.MinValue;
                numeric.Maximum = ushort.MaxValue;
            }
        }

        /// <summary>Converts an edited value to the type the register is declared with.</summary>
        public static object ToRegisterValue(Type type, decimal value)
        {
            if (type == typeof(float)) return (float)value;
            if (type == typeof(ushort)) return Convert.ToUInt16(value);
            if (type == typeof(short)) return Convert.ToInt16(value);
            if (type == typeof(uint)) return Convert.ToUInt32(value);
            throw new NotSupportedException("Registers of type " + type.Name + " cannot be edited here");
        }
    }
}
