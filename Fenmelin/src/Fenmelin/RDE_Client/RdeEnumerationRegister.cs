/*
 * Maps enumeration labels to register values and back, numbering the labels from zero in argument
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Fenmelin.RDE_Client
{
    internal class RdeEnumerationRegister
    {
        public Dictionary<ushort, string> Values;
        public Dictionary<string, ushort> Indices;
        public readonly bool ReadOnly;

        public RdeEnumerationRegister(params string[] values)
            : this(false, values)
        {

        }

        public RdeEnumerationRegister(bool readOnly, params string[] values)
        {
            ReadOnly = readOnly;
            Values = new Dictionary<ushort, string>();
            ushort i = 0;
            // For example, ("Off","On") gives Values {0:"Off",1:"On"} and Indices
            // {"Off":0,"On":1}. Duplicate labels make ToDictionary throw.
            values.ToList().ForEach(s => Values[i++] = s);
            Indices = Values.ToDictionary(s => s.Value, s => s.Key);
        }
    }
}
