/*
 * AbFile pairs a PLC connection with a file number. Each register class holds an AbFile and an
 * element offset, and forwards reads and writes to the AllenBradley method for that file number
 * and offset. The base AbRegister write does nothing, and its read hands back the default.
 * Subclasses override the object overloads to convert the value and call their typed overloads.
 * Integer, float and PID integer reads turn a failed (null) result into the caller's default
 * through nvl.
 */
namespace Fenmelin
{
    public class AbFile
    {
        /// <summary>
        /// Every register built on this file reaches the PLC through file.plc.
        /// </summary>
        public AllenBradley plc;
        /// <summary>
        /// Placed into each address built for registers of this file.
        /// </summary>
        public int fileNumber;
        public string description;
        public string type;

        public AbFile(AllenBradley plc, int fileNumber, string type, string description)
        {
            this.plc = plc;
            this.fileNumber = fileNumber;
            this.description = description;
            this.type = type;
        }
    }

    public class AbRegister
    {
        public AbFile file;
        public string description;
        /// <summary>
        /// Element index within the file, combined with the file number when the PLC builds the
        /// address.
        /// </summary>
        public int offset;
        public string name;

        public AbRegister(AbFile file, int offset, string description, string name)
        {
            this.file = file;
            this.offset = offset;
            this.description = description;
            this.name = name;
        }

        /// <summary>
        /// AbPid and the typed read overloads do not override these, so a call through an
        /// AbRegister reference reaches this no-op write or default-returning read without
        /// contacting the PLC.
        /// </summary>
        public virtual void write(object value)
        {
        }

        public virtual object read(object defaultValue)
        {
            return defaultValue;
        }
    }

    public class AbInteger : AbRegister
    {
        public AbInteger(AbFile file, int offset, string description, string name)
            : base(file, offset, description, name)
        {
        }

        /// <summary>
        /// A call through an AbRegister reference reaches this through the write(object) override.
        /// </summary>
        public void write(int value)
        {
            file.plc.writeInteger(file.fileNumber, offset, value);
        }

        public override void write(object value)
        {
            // Convert.ToInt32 accepts boxed numbers and numeric strings, and rounds doubles to
            // even, so 2.5 becomes 2. A conversion failure throws to the caller.
            write(System.Convert.ToInt32(value));
        }

        /// <summary>
        /// This overload hides read(object) and does not override it.
        /// </summary>
        public int read(int defaultValue)
        {
            // readInteger gives null when the read or its parse fails, so a failed read with
            // default -1 returns -1.
            return file.plc.nvl(file.plc.readInteger(file.fileNumber, offset), defaultValue);
        }
    }

    public class AbString : AbRegister
    {
        public AbString(AbFile file, int offset, string description, string name)
            : base(file, offset, description, name)
        {
        }

        public override void write(object value)
        {
            // The cast makes any non-string value throw InvalidCastException before the PLC is
            // called.
            file.plc.writeString(file.fileNumber, offset, (string)value);
        }

        public override object read(object defaultValue)
        {
            try
            {
                return read();
            }
            catch (System.Exception ex)
            {
                // The wrapper is only constructed and not thrown, so the failure falls through to
                // the default below.
                new FenmelinException(ex);
            }
            // On failure the default is returned as its text, so a null default throws here.
            return defaultValue.ToString();
        }

        public string read()
        {
            return file.plc.readString(file.fileNumber, offset);
        }
    }

    public class AbFloat : AbRegister
    {
        public AbFloat(AbFile file, int offset, string description, string name)
            : base(file, offset, description, name)
        {
        }

        public float read(float defaultValue)
        {
            // readFloat yields null when the read or the cast to float? fails, and nvl then
            // substitutes defaultValue.
            return file.plc.nvl(file.plc.readFloat(file.fileNumber, offset), defaultValue);
        }

        public void write(float value)
        {   
            file.plc.writeFloat(file.fileNumber, offset, value);
        }

        public override void write(object value)
        {
            // Convert.ToSingle may lose precision on large or fine doubles, for example 0.1
            // becomes the nearest float.
            write(System.Convert.ToSingle(value));
        }
    }

    public class AbBit : AbRegister
    {
        /// <summary>
        /// Bit number within the word at offset, sent with it to readBit and writeBit.
        /// </summary>
        public int bit;

        public AbBit(AbFile file, int offset, int bit, string description, string name)
            : base(file, offset, description, name)
        {
            this.bit = bit;
        }

        public bool? read()
        {
            return file.plc.readBit(file.fileNumber, offset, bit);
        }

        public override object read(object defaultValue)
        {
            try
            {
                return read();
            }
            catch (System.Exception ex)
            {
                new FenmelinException(ex);
            }
            // On success this returns a bool? and on failure the default as a string, so callers
            // get different types. A null default throws here.
            return defaultValue.ToString();
        }

        public void write(bool value)
        {
            file.plc.writeBit(file.fileNumber, offset, bit, value);
        }

        public override void write(object value)
        {
            // Convert.ToBoolean treats any non-zero number as true and parses only "True" or
            // "False" text, so the string "1" throws a FormatException.
            write(System.Convert.ToBoolean(value));
        }
    }

    public class AbOutput : AbRegister
    {
        private int bit;

        public AbOutput(AbFile file, int offset, int bit, string description, string name)
            : base(file, offset, description, name)
        {
            this.bit = bit;
        }

        /// <summary>
        /// This reads through the B-file bit address, while write goes to the O-file output
        /// address. The two can therefore address different places.
        /// </summary>
        public bool? read()
        {
            return file.plc.readBit(file.fileNumber, offset, bit);
        }

        public void write(bool value)
        {
            // writeOutput splits bit into a 16-bit slot and bit, so bit 20 at offset 2 writes
            // O:2.1/4. The file number is left out of that address.
            file.plc.writeOutput(file.fileNumber, offset, bit, value);
        }

        public override void write(object value)
        {
            write(System.Convert.ToBoolean(value));
        }
    }

    public class AbPid : AbRegister
    {
        public AbPid(AbFile file, int offset, string description, string name)
            : base(file, offset, description, name)
        {
        }

        public int readInt(string parameter, int defaultValue)
        {
            // readPidParameterInt returns null unless the server hands back a short, and nvl then
            // substitutes defaultValue.
            return file.plc.nvl(file.plc.readPidParameterInt(file.fileNumber, offset, parameter), defaultValue);
        }

        public void writeInt(string parameter, int value)
        {
            file.plc.writePidParameterInt(file.fileNumber, offset, parameter, value);
        }

        /// <summary>
        /// The double is truncated toward zero before the write, so 72.9 is sent as 72 to the SPS
        /// parameter.
        /// </summary>
        public void writeSetpoint(double value)
        {
            //cast to an int for the PID, not sure why sometimes when they get passed in as a double they return zero fast
            writeInt("SPS", (int)value);
        }

        public bool? readBool(string parameter)
        {
            // Bool parameters are joined to the element with "/" rather than ".".
            return file.plc.readPidParameterBool(file.fileNumber, offset, parameter);
        }

        public void writeBool(string parameter, bool value)
        {
            file.plc.writePidParameterBool(file.fileNumber, offset, parameter, value);
        }
    }
}
