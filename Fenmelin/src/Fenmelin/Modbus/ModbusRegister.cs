/*
 * Describes named device registers and converts their values between big-endian register bytes,
 * .NET objects and XML. Each register's DefaultValue fixes its runtime Type, and that type's full
 * name selects the case taken in GetValue, GetBytes, ExportValue and ImportValue. GetValues maps a
 * response buffer onto a list of registers by walking register numbers upward from the lowest
 * StartRegister, two bytes per number. ExportValue writes one register element under a given node,
 * and ImportValue reads one back by looking up its address attribute in a schema's registerMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenmelin;
using Fenmelin.Modbus;
using System.Xml;
using System.Windows.Forms;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// Describes one named register by its start register, its length, and a default value whose
    /// runtime type selects the codec. Instances sort by StartRegister only.
    /// </summary>
    public class ModbusRegister : IComparable
    {
        /// <summary>
        /// Full type names accepted by the constructor, compared against Type.ToString(). GetValue
        /// and GetBytes have cases only for the System types listed here, so the three
        /// Fenmelin.Modbus types yield null from GetValue and an empty array from GetBytes.
        /// </summary>
        static public readonly HashSet<string> KnownTypes = new HashSet<string>
            {
                "System.Byte[]", "System.Single", "System.UInt16", "System.UInt32", "System.String", "System.Boolean", "System.Int16", "Fenmelin.Modbus.Uncal", "Fenmelin.Modbus.Event", "Fenmelin.Modbus.IvPoint"
            };


        public readonly int Channel;
        public readonly string Name;
        public readonly int StartRegister;
        public readonly int Length;
        public readonly object DefaultValue;
        public readonly Type Type;
        /// <summary>
        /// The start register as passed to the constructor, before any override; both ExportValue
        /// overloads write this number as the address attribute.
        /// </summary>
        public readonly int Address;
        public readonly HashSet<RegisterExportType> ExportTypes;
        public readonly HashSet<RegisterDatalogType> DatalogTypes;

        public int CompareTo(Object obj)
        {
            // The cast throws for an object of another type, and a null argument fails on the next
            // line. Registers with equal StartRegister compare as 0 whatever their names, so
            // sorting leaves them in no defined order among themselves.
            var a = (ModbusRegister)obj;
            if (StartRegister != a.StartRegister)
            {
                if (StartRegister < a.StartRegister)
                    return -1;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Uses channel 1 and no override. The datalog array is copied into a new set, so passing a
        /// null array throws here.
        /// </summary>
        public ModbusRegister(string name, int startRegister, int length, Object defaultValue, RegisterDatalogType[] datalogType, params RegisterExportType[] exportTypes)
            : this(name, startRegister, length, defaultValue, 1, null, new HashSet<RegisterExportType>(exportTypes), new HashSet<RegisterDatalogType>(datalogType))
        {

        }

        /// <summary>
        /// Chains to the channel overload with channel 1, so the register gets no export types.
        /// </summary>
        public ModbusRegister(string name, int startRegister, int length, Object defaultValue, params RegisterDatalogType[] datalogType)
            : this(name, startRegister, length, defaultValue, 1, datalogType)
        {

        }

        /// <summary>
        /// ExportTypes becomes an empty set rather than null.
        /// </summary>
        public ModbusRegister(string name, int startRegister, int length, Object defaultValue, int channel, params RegisterDatalogType[] datalogType)
            : this(name, startRegister, length, defaultValue, channel, null, new HashSet<RegisterExportType>(), new HashSet<RegisterDatalogType>(datalogType))
        {

        }

        /// <summary>
        /// Address keeps the original start register, and the override replaces only StartRegister.
        /// An empty set of datalog types becomes {NA}. The constructor throws for a null default
        /// value or for a type outside KnownTypes.
        /// </summary>
        public ModbusRegister(string name, int startRegister, int length, Object defaultValue, int channel, int? startRegisterOveride, HashSet<RegisterExportType> exportTypes, HashSet<RegisterDatalogType> datalogTypes)
        {
            Channel = channel;
            Name = name;
            Address = startRegister;
            StartRegister = startRegisterOveride ?? startRegister;
            Length = length;
            DefaultValue = defaultValue;
            Type = defaultValue.GetType();
            ExportTypes = exportTypes;

            // The passed set is kept by reference, so adding NA below also changes the caller's
            // set.
            DatalogTypes = datalogTypes != null ? datalogTypes : new HashSet<RegisterDatalogType>();
            if (DatalogTypes.Count <= 0)
                DatalogTypes.Add(RegisterDatalogType.NA);

            // Type.ToString() gives the full name, such as System.Single, which is the form stored
            // in KnownTypes.
            if (!KnownTypes.Contains(Type.ToString()))
                throw new Exception("Type '" + Type.ToString() + "' is not implemented!");
        }

        /// <summary>
        /// Every register advances the offset by 2 bytes, starting from the lowest StartRegister.
        /// This throws for an empty list or for two registers with the same StartRegister.
        /// </summary>
        public static Dictionary<ModbusRegister, Object> GetValues(List<ModbusRegister> registers, byte[] data, int offset)
        {
            Dictionary<ModbusRegister, Object> returnValue = new Dictionary<ModbusRegister, Object>();
            var tmp = registers.ToDictionary(s => s.StartRegister);
            var start = registers.Select(s => s.StartRegister).Min();
            // The loop ends at start plus the value ReadHoldingRegisters.getLength returns for the
            // list, and the buffer is read from the caller's offset onward.
            var dataRegisterSpan = ReadHoldingRegisters.getLength(registers) + start;
            for (int i = start; i < dataRegisterSpan; i++)
            {
                if (tmp.ContainsKey(i))
                {
                    var r = tmp[i];
                    returnValue[r] = r.GetValue(data, offset);
                }
                // The offset moves 2 bytes for every register number, including numbers with no
                // register, so the byte position tracks the register number. Example: registers at
                // 100 (UInt32) and 102 (UInt16) with offset 0 read bytes 0 to 3 for 100, skip 101,
                // and read bytes 4 and 5 for 102.
                offset += 2;
            }
            return returnValue;
        }

        /// <summary>
        /// Numeric types come from BitConverter and are reversed, giving big-endian bytes on a
        /// little-endian host, so UInt16 0x1234 becomes 12 34. Byte arrays and strings gain one
        /// trailing zero byte from the larger zero-filled array. A Boolean becomes 00 followed by
        /// 00 or 01. A null value throws at GetType, and any other type returns an empty array.
        /// </summary>
        public static byte[] GetBytes(Object value)
        {
            switch(value.GetType().ToString())
            {
                case "System.Byte[]":
                    { 
                        byte[] tmp1 = (byte[])value;
                        byte[] returnVal = new byte[tmp1.Length + 1];
                        Array.Copy(tmp1, returnVal, tmp1.Length);
                        return returnVal; 
                    }
                case "System.Single":
                    {
                        var ptr = BitConverter.GetBytes((Single)value);
                        Array.Reverse(ptr);
                        return ptr;
                    }
                case "System.Int16": { var ptr = BitConverter.GetBytes((Int16)value); Array.Reverse(ptr); return ptr; }
                case "System.UInt16": { var ptr = BitConverter.GetBytes((UInt16)value); Array.Reverse(ptr); return ptr; }
                case "System.UInt32": { var ptr = BitConverter.GetBytes((UInt32)value); Array.Reverse(ptr); return ptr; }
                // Encoding.Default depends on the runtime and host; GetValue decodes strings with
                // the same encoding.
                case "System.String": { byte[] tmp1 = Encoding.Default.GetBytes((String)value); byte[] returnVal = new byte[tmp1.Length + 1]; Array.Copy(tmp1, returnVal, tmp1.Length); return returnVal; }
                case "System.Boolean": { byte[] returnVal = new byte[2] { 0x00, ((Boolean)value == false ? (Byte)0x00 : (Byte)0x01) }; return returnVal; }
            }
            return new byte[] { };
        }


        #region Value

        /// <summary>
        /// Values are decoded big-endian. Length counts 16-bit registers for Byte[] but bytes for
        /// String. Strings stop at the first 0 or 255 byte. Out-of-range data returns null for the
        /// numeric types, while other types may throw.
        /// </summary>
        public Object GetValue(byte[] data, int offset)
        {
            Object value = null;
            Byte[] ptr = null;
            switch (Type.ToString())
            {
                case "System.Byte[]":
                    // Length counts registers here, so Length 3 takes 6 bytes; Skip and Take
                    // return fewer bytes instead of throwing when data is short.
                    value = data.Skip(offset).Take(Length*2).ToArray();
                    break;
                case "System.Single":
                    // Single and UInt32 need 4 bytes from offset, and Int16 and UInt16 need 2;
                    // shorter data returns null rather than throwing.
                    if (data.Length < offset + 4)
                        return null;
                    ptr = new Byte[4];
                    Array.Copy(data, offset, ptr, 0, 4);
                    Array.Reverse(ptr);
                    value = BitConverter.ToSingle(ptr, 0);
                    break;
                case "System.Int16":
                    if (data.Length < offset + 2)
                        return null;
                    ptr = new Byte[2];
                    Array.Copy(data, offset, ptr, 0, 2);
                    Array.Reverse(ptr);
                    value = BitConverter.ToInt16(ptr, 0);
                    break;
                case "System.UInt16":
                    if (data.Length < offset + 2)
                        return null;
                    ptr = new Byte[2];
                    Array.Copy(data, offset, ptr, 0, 2);
                    Array.Reverse(ptr);
                    value = BitConverter.ToUInt16(ptr, 0);
                    break;
                case "System.UInt32":
                    if (data.Length < offset + 4)
                        return null;
                    ptr = new Byte[4];
                    Array.Copy(data, offset, ptr, 0, 4);
                    Array.Reverse(ptr);
                    value = BitConverter.ToUInt32(ptr, 0);
                    break;
                case "System.String":
                    {
                        var bytes = new Byte[Length];
                        // Array.Copy throws if fewer than Length bytes remain after offset.
                        Array.Copy(data, offset, bytes, 0, Length);
                        // Example: bytes 41 42 00 43 keep only the first two, since reading stops
                        // at the zero byte.
                        var tmp = bytes.TakeWhile(b => b > 0 && b < 255).ToArray();
                        value = Encoding.Default.GetString(tmp);
                    }
                    break;
                case "System.Boolean":
                    // Reads only the second byte, matching the 00 0v layout that GetBytes writes,
                    // and any nonzero byte is true. There is no bounds check, so an offset + 1
                    // past the end throws.
                    value = BitConverter.ToBoolean(data, offset + 1);
                    break;
            }
            return value;
        }

        #endregion

        #region Xml

        /// <summary>
        /// Byte arrays are exported as comma-separated decimal values. Any other type uses
        /// ToString, which follows the current culture.
        /// </summary>
        public XmlNode ExportValue(XmlNode xml, int pvChannel, Object value)
        {
            //build & add root
            XmlElement root = xml.OwnerDocument.CreateElement("register");
            // Adds name, address, channel and value attributes to a new register element, appends
            // it to xml and returns the node passed in. The node must belong to a document; an
            // XmlDocument itself has a null OwnerDocument and would throw.
            XmlAttribute attrib = xml.OwnerDocument.CreateAttribute("name");

            attrib.Value = Name;
            root.SetAttributeNode(attrib);
            attrib = xml.OwnerDocument.CreateAttribute("address");
            attrib.Value = Address.ToString();
            root.SetAttributeNode(attrib);
            attrib = xml.OwnerDocument.CreateAttribute("channel");
            attrib.Value = pvChannel.ToString();
            root.SetAttributeNode(attrib);
            attrib = xml.OwnerDocument.CreateAttribute("value");

            switch (Type.ToString())
            {
                case "System.Byte[]": 
                    byte[] ptr = (Byte[])value;
                    // String.Join over a byte array writes decimal values, for example 10,255.
                    attrib.Value = String.Join(",", ptr);
                    break;

                default:
                    // A null value throws here.
                    attrib.Value = value.ToString();
                    break;
            }
            root.SetAttributeNode(attrib);

            xml.AppendChild(root);
            return xml;
        }

        /// <summary>
        /// Writes the value string unchanged and leaves out the channel attribute.
        /// </summary>
        public XmlNode ExportValue(XmlNode xml, string value)
        {
            //build & add root
            XmlElement root = xml.OwnerDocument.CreateElement("register");
            XmlAttribute attrib = xml.OwnerDocument.CreateAttribute("name");

            attrib.Value = Name;
            root.SetAttributeNode(attrib);
            attrib = xml.OwnerDocument.CreateAttribute("address");
            attrib.Value = Address.ToString();
            root.SetAttributeNode(attrib);
            attrib = xml.OwnerDocument.CreateAttribute("value");
            attrib.Value = value;
            root.SetAttributeNode(attrib);
            
            xml.AppendChild(root);
            return xml;
        }

        /// <summary>
        /// This throws if the address is not in the schema map. An unparsable number, or a type
        /// with no case here, yields a null value.
        /// </summary>
        static public Tuple<ModbusRegister, object> ImportValue(XmlNode node, ImportExportXML.ImportRegisters schema)
        {
            // Int32.Parse throws for a missing or non-numeric address attribute.
            ModbusRegister reg = schema.registerMap[Int32.Parse(node.Attributes["address"].Value)];
            Object val = null;

            // A missing value attribute makes this line throw.
            string temp = node.Attributes["value"].Value;
            switch (reg.Type.ToString())
            {
                case "System.String": 
                    // A string register gets an ASCII byte array as its value, not a string.
                    val = System.Text.Encoding.ASCII.GetBytes(temp); 
                    break;
                case "System.Byte[]": 
                    // Export writes the bytes in wire order as hex pairs, for example "0A-FF".
                    try { val = temp.Split('-').Select(s => Convert.ToByte(s, 16)).ToArray(); }
                    catch (Exception) { val = null; }
                    break;
                case "System.Int16":    
                    Int16 valInt16; 
                    if (Int16.TryParse(temp, out valInt16)) 
                        val = valInt16; 
                    else 
                        val = null;
                    break;
                case "System.UInt16":    
                    UInt16 valUInt16; 
                    if (UInt16.TryParse(temp, out valUInt16)) 
                        val = valUInt16; 
                    else 
                        val = null;
                    break;
                case "System.UInt32": 
                    UInt32 valUInt32; 
                    if (UInt32.TryParse(temp, out valUInt32)) 
                        val = valUInt32; 
                    else 
                        val = null;
                    break;
                case "System.Single": 
                    // TryParse uses the current culture, as the ToString in ExportValue does, so a
                    // value exported under one decimal separator may fail to parse under another
                    // and become null.
                    Single valSingle; 
                    if (Single.TryParse(temp, out valSingle)) 
                        val = valSingle; 
                    else 
                        val = null;
                    break;
                    // Boolean and the Fenmelin.Modbus types fall through here and come back with a
                    // null value.
                    default:
                    break;
            }
            
            return new Tuple<ModbusRegister, Object>(reg, val);
        }
        #endregion
    }
}
