/*
 * Holds one calibration register as a raw byte array, along with its name, units, address and
 * kinds, and converts that array to and from text. The constructor picks the byte size and a zero
 * default from the value type. The setValue overloads replace the bytes, and getStringValue
 * decodes them for display by the same value type. BitConverter stores numbers in the machine's
 * byte order, so reading and writing agree with each other and any wire order is left to the
 * caller.
 */
using System;
using System.Globalization;

namespace Fenmelin.Modbus
{
    public class ModbusCalibrationItem
    {
        public enum RegisterValueType
        {
            FLOAT,
            UINT16,
            UINT32,
            ASCII,
            DATE,
        };

        public enum RegisterType
        {
            MeasurementCalibration,
            PartInfo,
            Calibration,
            Engineering
        };

        public string DataName;
        public string Units;
        public ushort Register;
        /// <summary>
        /// Private byte store; getValue hands out this same array, so a caller that changes it
        /// changes the item.
        /// </summary>
        byte[] Value;
        /// <summary>
        /// MaxSize equals Size for the fixed numeric types; for ASCII it is the caller's maxSize,
        /// which bounds both setValue(byte[]) and setValue(string).
        /// </summary>
        public int Size, MaxSize;
        public RegisterType Type;
        public RegisterValueType ValueType;

        public ModbusCalibrationItem(string dataName, ushort address, RegisterValueType sizeType) :
            this(dataName, address, sizeType, RegisterType.Calibration, "")
        { }

        /// <summary>
        /// maxSize defaults to 4, and only the ASCII type uses it.
        /// </summary>
        public ModbusCalibrationItem(string dataName, ushort address, RegisterValueType sizeType, RegisterType type, string units) :
            this(dataName, address, sizeType, type, units, 4)
        { }

        public ModbusCalibrationItem(string dataName, ushort address, RegisterValueType sizeType, RegisterType type, string units, int maxSize)
        {
            this.DataName = dataName;
            Value = new byte[0];
            Register = address;
            ValueType = sizeType;
            switch (ValueType)
            {
                case RegisterValueType.FLOAT:
                    Size = 4;
					MaxSize=4;
                    Value = BitConverter.GetBytes(0f);
                    break;
                case RegisterValueType.UINT16:
                    Size = 2;
					MaxSize=2;
                    Value = BitConverter.GetBytes(ushort.MinValue);
                    break;
                case RegisterValueType.DATE:
                    Size = 4;
					MaxSize=4;
                    Value = BitConverter.GetBytes(0);
                    break;
                case RegisterValueType.UINT32:
                    Size = 4;
					MaxSize=4;
                    Value = BitConverter.GetBytes(0);
                    break;
                case RegisterValueType.ASCII:
                    Size = 1;
					MaxSize=maxSize;
                    // ASCII starts as one zero byte, so getStringValue yields a single NUL
                    // character until a value is set.
                    Value = new byte[1];
                    break;
            }
            Units = units;
            Type = type;
        }

        /// <summary>
        /// Any exception is turned into the text Error, for example a FLOAT or UINT32 read from
        /// fewer than four bytes stored through setValue(byte[]).
        /// </summary>
        public string getStringValue()
        {
            try
            {
                switch (ValueType)
                {
                    case RegisterValueType.FLOAT:
                        float res = BitConverter.ToSingle(Value, 0);
                        // The invariant culture keeps the decimal point a dot, so 1.5 is returned
                        // as "1.5" and not "1,5".
                        return res.ToString("G", CultureInfo.InvariantCulture);
                    case RegisterValueType.UINT16:
                        return string.Format("{0}", BitConverter.ToUInt16(Value, 0));
                    case RegisterValueType.UINT32:
                        return string.Format("{0}", BitConverter.ToUInt32(Value, 0));
                    case RegisterValueType.ASCII:
                        return System.Text.Encoding.UTF8.GetString(Value);
                    case RegisterValueType.DATE:
						// The value counts seconds since 1970-01-01 UTC, so 86400 gives 2 January
						// 1970; the short date format follows the current culture.
						DateTime theTime = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
						theTime = theTime.AddSeconds((double)BitConverter.ToUInt32(Value, 0));
						// Years past 2100 are shown as a single space instead of a date.
						return string.Format("{0}", theTime.Year > 2100 ? " " : theTime.ToShortDateString());
                    default:
                        return "";
                }
            }
            catch (Exception)
            {
                return "Error";
            }
        }

        public byte[] getValue()
        { return Value; }

        /// <summary>
        /// This overload checks neither ValueType nor MaxSize and always stores four bytes.
        /// </summary>
        public void setValue(float f)
        {
            Size = 4;
            Value = BitConverter.GetBytes(f);
        }

        public void setValue(uint b)
        {
            Size = 4;
            Value = BitConverter.GetBytes(b);
        }

        public void setValue(byte[] b)
        {
            // we can't have a value longer than our specified MaxSize
            if (b.Length > MaxSize)
                return;
            // Keeps the caller's array itself, so later changes to b show through.
            Size = b.Length;
            Value = b;
        }

        public void setValue(string s)
        {
            // Size starts as the text length, and only the ASCII branch recomputes it.
            Size = s.Length;
            switch (ValueType)
            {
                case RegisterValueType.FLOAT:
                    // Parsing uses the invariant culture, matching getStringValue, and throws on
                    // bad text; nothing here catches that.
                    Value = BitConverter.GetBytes(float.Parse(s, CultureInfo.InvariantCulture));
                    break;
                case RegisterValueType.UINT16:
                    // ushort.Parse uses the current culture and throws on text outside 0 to 65535.
                    Value = BitConverter.GetBytes(ushort.Parse(s));
                    break;
                case RegisterValueType.UINT32:
                    Value = BitConverter.GetBytes(UInt32.Parse(s));
                    break;
                case RegisterValueType.ASCII:
                    Size = 0;
                    // Keeps the leading printable characters (codes 32 to 126), up to MaxSize;
                    // with MaxSize 4, "AB\tC" keeps "AB" with Size 2, and "HELLO" keeps "HELL".
                    while (Size < s.Length && Size < MaxSize)
                    {
                        if (s[Size] < 32 || s[Size] > 126)
                            break;
                        ++Size;
                    }
                    Value = System.Text.Encoding.ASCII.GetBytes(s.ToCharArray(0, Size));
                    break;
                case RegisterValueType.DATE:
                    DateTime dt;
                    // DateTime.Parse uses the current culture, and ToUniversalTime treats text
                    // without a zone as local time before it is converted to epoch seconds.
                    dt = DateTime.Parse(s);
                    TimeSpan ts = dt.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    uint timeValue = (uint)ts.TotalSeconds;
                    // Stored in machine order, as getStringValue reads it; the caller sends it
                    // big-endian.
                    Value = BitConverter.GetBytes(timeValue);
                    break;
                default:
                    break;
            }
        }
    }
}
