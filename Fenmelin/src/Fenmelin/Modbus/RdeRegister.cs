/*
 * Describes one device register by its address, channel, Length and the .NET type taken from its
 * default value, and converts values between that type and the device's big-endian byte layout.
 * GetValues walks a read response one register at a time and decodes, with GetValue, each register
 * that starts at the current address. GetBytes turns a value into bytes. ValueToString,
 * ExportValue and ImportValue render values as text and move them to and from XML "register"
 * elements, and ImportValue finds its register through a Rde300Registers map keyed by channel and
 * address. Registers sort by start address through CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Fenmelin.Modbus
{
    public class RdeRegister : IComparable
    {
        /// <summary>
        /// Full type names the constructor accepts for a default value. Int32, Double and enums are
        /// handled by GetBytes but are missing here, so no register can use them as its default.
        /// </summary>
        public static readonly HashSet<string> KnownTypes = new HashSet<string>()
        {
            "System.Byte[]", "System.Single", "System.UInt16", "System.UInt32", "System.String", "System.Boolean", "System.Int16", "Fenmelin.Modbus.Uncal", "Fenmelin.Modbus.RdeEvent", "Fenmelin.Modbus.RdeIvPoint"
        };

        public readonly int Channel;
        public readonly string Name;
        /// <summary>
        /// Equals the numeric value of Address unless the constructor is given an override.
        /// Ordering, the GetValues lookup and the request range all use it.
        /// </summary>
        public readonly int StartRegister;
        /// <summary>
        /// getLength adds it to StartRegister to find where the span ends. GetValue reads Length*2
        /// bytes for byte arrays but only Length bytes for strings.
        /// </summary>
        public readonly int Length;
        public readonly object DefaultValue;
        /// <summary>
        /// Taken from the runtime type of DefaultValue. It picks the case used in GetValue,
        /// ExportValue and ImportValue.
        /// </summary>
        public readonly Type Type;
        public readonly Rde300Registers.RegisterAddress Address;
        public readonly HashSet<RdeRegisterExportType> ExportTypes;
        public readonly HashSet<RdeRegisterDatalogType> DatalogTypes;

        /// <summary>
        /// Compares StartRegister only, so two registers with the same start compare equal whatever
        /// their channel or name. Passing anything other than an RdeRegister throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var o = (RdeRegister)obj;
            if (StartRegister != o.StartRegister)
                return StartRegister < o.StartRegister ? -1 : 1;
            else
                return 0;
        }

        /// <summary>
        /// Every shorter constructor ends in the last one. This one and the next use channel 1 and
        /// no override, and they store the given export types.
        /// </summary>
        public RdeRegister(string name, Rde300Registers.RegisterAddress startRegister, int length, object defaultValue, RdeRegisterDatalogType[] datalogType, params RdeRegisterExportType[] exportTypes)
            : this(name, startRegister, length, defaultValue, 1, null, new HashSet<RdeRegisterExportType>(exportTypes), new HashSet<RdeRegisterDatalogType>(datalogType)) { }
        public RdeRegister(string name, Rde300Registers.RegisterAddress startRegister, int length, object defaultValue, RdeRegisterDatalogType datalogType, RdeRegisterExportType exportType)
            : this(name, startRegister, length, defaultValue, new[] { datalogType }, exportType) { }
        /// <summary>
        /// Uses channel 1 and an empty export set.
        /// </summary>
        public RdeRegister(string name, Rde300Registers.RegisterAddress startRegister, int length, object defaultValue, params RdeRegisterDatalogType[] datalogType)
            : this(name, startRegister, length, defaultValue, 1, datalogType) { }
        public RdeRegister(string name, Rde300Registers.RegisterAddress startRegister, int length, object defaultValue, int channel, params RdeRegisterDatalogType[] datalogType)
            : this(name, startRegister, length, defaultValue, channel, null, new HashSet<RdeRegisterExportType>(), new HashSet<RdeRegisterDatalogType>(datalogType)) { }
        /// <summary>
        /// If the datalog set is null or empty, it becomes {NA}, so DatalogTypes is never empty.
        /// </summary>
        public RdeRegister(string name, Rde300Registers.RegisterAddress startRegister, int length, object defaultValue, int channel, int? startRegisterOveride, HashSet<RdeRegisterExportType> exportTypes, HashSet<RdeRegisterDatalogType> datalogTypes)
        {
            this.Channel = channel;
            this.Name = name;
            this.Address = startRegister;
            // An override replaces only StartRegister. For example, an override of 40 gives
            // StartRegister 40, while Address keeps its enum value for ValueToString and export.
            this.StartRegister = startRegisterOveride ?? (int)startRegister;
            this.Length = length;
            this.DefaultValue = defaultValue;
            // A null defaultValue throws NullReferenceException here.
            this.Type = defaultValue.GetType();
            this.ExportTypes = exportTypes;
            this.DatalogTypes = datalogTypes ?? new HashSet<RdeRegisterDatalogType>();
            if (this.DatalogTypes.Count <= 0)
                this.DatalogTypes.Add(RdeRegisterDatalogType.NA);
            // The type is checked last, after every field has been set.
            if (!KnownTypes.Contains(this.Type.ToString()))
                throw new Exception(string.Format("Type '{0}' is not implemented!", this.Type.ToString()));
        }

        /// <summary>
        /// The data holds consecutive two-byte registers from the lowest StartRegister on, with
        /// offset at the first one. For example, with registers at 10 (Length 2) and 12 (Length 1),
        /// min is 10 and max is 13. The register at 10 is decoded at offset and the one at 12 at
        /// offset+4.
        /// </summary>
        public static Dictionary<RdeRegister, object> GetValues(List<RdeRegister> registers, byte[] data, int offset)
        {
            var items = new Dictionary<RdeRegister, object>();
            // Two registers with the same StartRegister make ToDictionary throw ArgumentException,
            // and an empty list makes Min throw InvalidOperationException.
            var map = registers.ToDictionary(s => s.StartRegister);
            int min = registers.Select(s => s.StartRegister).Min();
            int max = min + ReadHoldingRegisters.getLength(registers);
            for (int i = min; i < max; i++)
            {
                if (map.ContainsKey(i))
                {
                    var r = map[i];
                    items[r] = r.GetValue(data, offset);
                }
                // The offset advances for every address in the span, including gaps and the later
                // registers of multi-register values, so it stays in step with i.
                offset += 2;
            }
            return items;
        }

        public static byte[] GetBytes(object value)
        {
            // Multi-byte numbers are reversed into the device's big-endian order. A mode enum is
            // written as one register, an int as the two of a UInt32 and a double as a float.
            // Types not listed here, such as Uncal, give an empty array.
            switch (value.GetType().ToString())
            {
                // Copies the array and adds one trailing zero byte, so 3 bytes become 4.
                case "System.Byte[]":
                    byte[] src = (byte[])value;
                    byte[] output = new byte[src.Length + 1];
                    Array.Copy(src, output, src.Length);
                    return output;
                case "System.Single":
                    byte[] bSingle = System.BitConverter.GetBytes((float)value);
                    Array.Reverse(bSingle);
                    return bSingle;
                case "System.Int16":
                    var b = System.BitConverter.GetBytes((short)value);
                    Array.Reverse(b);
                    return b;
                case "System.UInt16":
                    var b2 = System.BitConverter.GetBytes((ushort)value);
                    Array.Reverse(b2);
                    return b2;
                case "System.UInt32":
                    var b4 = System.BitConverter.GetBytes((uint)value);
                    Array.Reverse(b4);
                    return b4;
                case "System.Int32":
                    // The int is reinterpreted as a uint, so -1 becomes FF FF FF FF.
                    return GetBytes((uint)(int)value);
                case "System.Double":
                    return GetBytes((float)(double)value);
                // Encodes with Encoding.Default and adds a trailing zero byte, which the String
                // case of GetValue stops at.
                case "System.String":
                    byte[] data = System.Text.Encoding.Default.GetBytes((string)value);
                    byte[] output2 = new byte[data.Length + 1];
                    Array.Copy(data, output2, data.Length);
                    return output2;
                case "System.Boolean":
                    return new byte[] { 0x00, (bool)value ? (byte)0x01 : (byte)0x00 };
                default:
                    // Enum values below zero or above 65535 make Convert.ToUInt16 throw
                    // OverflowException.
                    if (value is Enum)
                        return GetBytes(Convert.ToUInt16(value));
                    return (new byte[] { });
            }
        }
        /// <summary>
        /// Decodes the value at offset according to Type. The fixed-size cases return null when the
        /// buffer is too short, and a type with no case also gives null.
        /// </summary>
        public object GetValue(byte[] data, int offset)
        {
            object value = null;
            byte[] q = null;
            switch (this.Type.ToString())
            {
                case "System.Byte[]":
                    {
                        // If the buffer ends early, this returns fewer bytes rather than null.
                        value = data.Skip(offset).Take(this.Length * 2).ToArray();
                        break;
                    }
                case "System.Single":
                    {
                        if (data.Length < offset + 4)
                            return null;
                        q = new byte[4];
                        Array.Copy(data, offset, q, 0, 4);
                        Array.Reverse(q);
                        value = System.BitConverter.ToSingle(q, 0);
                        break;
                    }
                case "System.Int16":
                    {
                        if (data.Length < offset + 2)
                            return null;
                        q = new byte[2];
                        Array.Copy(data, offset, q, 0, 2);
                        Array.Reverse(q);
                        value = System.BitConverter.ToInt16(q, 0);
                        break;
                    }
                case "System.UInt16":
                    {
                        if (data.Length < offset + 2)
                            return null;
                        q = new byte[2];
                        Array.Copy(data, offset, q, 0, 2);
                        Array.Reverse(q);
                        value = System.BitConverter.ToUInt16(q, 0);
                        break;
                    }
                case "System.UInt32":
                    {
                        if (data.Length < offset + 4)
                            return null;
                        q = new byte[4];
                        Array.Copy(data, offset, q, 0, 4);
                        Array.Reverse(q);
                        value = System.BitConverter.ToUInt32(q, 0);
                        break;
                    }
                case "System.String":
                    {
                        // Copies Length bytes and keeps only those before the first 0 or 255 byte.
                        // For example, 41 42 00 43 decodes just the first two bytes. If fewer than
                        // Length bytes remain, Array.Copy throws ArgumentException.
                        var tmp = new byte[this.Length];
                        Array.Copy(data, offset, tmp, 0, this.Length);
                        byte[] data2 = tmp.TakeWhile(value1 => value1 > 0 && value1 < 255).ToArray();
                        value = System.Text.Encoding.Default.GetString(data2);
                        break;
                    }
                case "System.Boolean":
                    {
                        // The flag is the low byte of the register, as GetBytes writes it.
                        value = System.BitConverter.ToBoolean(data, offset + 1);
                        break;
                    }
                case "Fenmelin.Modbus.Uncal":
                    {
                        // Eight bytes: the raw voltage then the physical value, each a big-endian
                        // float.
                        if (data.Length < offset + 8)
                            return null;

                        byte[] rawVoltage = new byte[4], physicalValue = new byte[4];
                        Array.Copy(data, offset, rawVoltage, 0, 4);
                        Array.Copy(data, offset + 4, physicalValue, 0, 4);
                        Array.Reverse(rawVoltage);
                        Array.Reverse(physicalValue);
                        value = new Uncal(System.BitConverter.ToSingle(rawVoltage, 0), System.BitConverter.ToSingle(physicalValue, 0));
                        break;
                    }
                case "Fenmelin.Modbus.RdeEvent":
                    // Needs six bytes: a two-byte code followed by a four-byte timestamp.
                    if (data.Length < offset + 6)
                        return null;
                    value = new RdeEvent(System.BitConverter.ToUInt16(data, offset), System.BitConverter.ToUInt32(data, offset + 2));
                    break;
                case "Fenmelin.Modbus.RdeIvPoint":
                    // The length check sits here because RdeIvPoint.parseBytes has none of its
                    // own.
                    if (data.Length < offset + 8)
                        return null;
                    value = RdeIvPoint.parseBytes(data, offset);
                    break;
            }
            return value;
        }

        public string ValueToString(object value)
        {
            switch (this.Address)
            {
                case Rde300Registers.RegisterAddress.MacAddress:
                    return string.Join(":", (byte[])value);
                case Rde300Registers.RegisterAddress.IpAddress:
                case Rde300Registers.RegisterAddress.SubnetMask:
                case Rde300Registers.RegisterAddress.Gateway:
                    return string.Join(".", (byte[])value);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Adds a "register" element with the name, the numeric address, the channel passed in (not
        /// this.Channel) and the value. It returns the parent node, not the new element.
        /// </summary>
        public XmlNode ExportValue(XmlNode xml, int pvChannel, object value)
        {
            XmlAttribute att;
            XmlElement root = xml.OwnerDocument.CreateElement("register");

            att = xml.OwnerDocument.CreateAttribute("name");
            att.Value = this.Name;
            root.SetAttributeNode(att);

            att = xml.OwnerDocument.CreateAttribute("address");
            att.Value = ((int)this.Address).ToString();
            root.SetAttributeNode(att);

            att = xml.OwnerDocument.CreateAttribute("channel");
            att.Value = pvChannel.ToString();
            root.SetAttributeNode(att);

            att = xml.OwnerDocument.CreateAttribute("value");
            if (this.Type.ToString() == "System.Byte[]")
            {
                byte[] src = (byte[])value;
                // Byte arrays are written as comma-separated decimals, which ImportValue splits
                // apart again.
                att.Value = string.Join(",", src);
            }
            else
            {
                att.Value = value.ToString();
            }
            root.SetAttributeNode(att);

            xml.AppendChild(root);
            return xml;
        }

        public static Tuple<RdeRegister, int, object> ImportValue(XmlNode node, Rde300Registers registerList)
        {
            // Looks up the channel first and then the address in RegisterMap. A missing attribute
            // or key, or a number that does not parse, throws here.
            var r = registerList.RegisterMap[int.Parse(node.Attributes["channel"].Value)][(Rde300Registers.RegisterAddress)int.Parse(node.Attributes["address"].Value)];
            object value = null;
            string xml = node.Attributes["value"].Value;
            int channel = int.Parse(node.Attributes["channel"].Value);
            // Only string, byte array and the four numeric types are parsed. Boolean, Uncal,
            // RdeEvent and RdeIvPoint registers come back with a null value.
            switch (r.Type.ToString())
            {
                case "System.String":
                    value = xml;
                    break;
                case "System.Byte[]":
                    {
                        value = xml.Split(',').ToList().Select(s => byte.Parse(s)).ToArray();
                        break;
                    }
                case "System.Single":
                    {
                        value = float.Parse(xml);
                        break;
                    }
                case "System.Int16":
                    {
                        value = short.Parse(xml);
                        break;
                    }
                case "System.UInt16":
                    {
                        value = ushort.Parse(xml);
                        break;
                    }
                case "System.UInt32":
                    {
                        value = uint.Parse(xml);
                        break;
                    }
            }
            return new Tuple<RdeRegister, int, object>(r, channel, value);
        }
    }
}
