using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Fenmelin
{
    /// <summary>
    /// Read and write from RSLogix PLC5 processors
    /// Error message: "Address is not defined" -> Address is wrong.  Verify PLC5 that file exists.
    /// Error message: "File not found" -> Communication issues.  Try Restart RSWho
    /// </summary>
    public class AllenBradley
    {
        private string topicName;
        //This is the OPC client that makes the connection to the plc
        private OpcControl control;

        public AllenBradley(string topicName)
        {
            this.topicName = topicName;
        }

        /// <summary>
        /// Uses the control passed in and connects it before using the chosen topicName
        /// </summary>
        /// <param name="control"></param>
        /// <param name="topicName"></param>
        public AllenBradley(OpcControl control, string topicName)
        {
            this.control = control;
            // The control is connected with an empty argument before any address is used. The
            // single-argument constructor leaves control unset, so every read and write through
            // that instance needs a control assigned first.
            control.ConnectDisconnect("");
            this.topicName = topicName;
        }

        public string getPlcName()
        {
            return topicName;
        }

        /// <summary>
        /// Helper methods to build the address to send to the PLC5, these methods return OPC string formated
        /// addresses that the OPC server will use to query or write information to the PLC5
        /// 
        /// E=External Files
        /// F=Float Files
        /// I=Input Files
        /// O=Output Files
        /// MG=Message Files
        /// PD=PID Files
        /// SC=Status Files
        /// N=Integer Files
        /// </summary>
        /// <param name="file">File Number</param>
        /// <param name="offset">Element from the beginning of the file</param>
        /// <param name="value">Int to write</param>
        public void writeInteger(int file, int offset, int value)
        {
            control.write(getIntegerAddress(file, offset), value);
        }

        public void writeLong(int file, int offset, long value)
        {
            control.write(getLongAddress(file, offset,1), value);
        }

        public void writeShortArray(int file, short[] value)
        {
            writeShortArray(file, 0, value);
        }

        public void writeShortArray(int file, short[] value, bool asArray)
        {
            if (asArray)
            {
                writeShortArray(file, value);
            }
            else
            {
                for (var i = 0; i < value.Length; i++)
                {
                    // With asArray false, each short is written as its own integer element at
                    // offsets 0 to n-1.
                    writeInteger(file, i, value[i]);
                }
            }
        }

        public void writeIntArray(int file, int[] value, bool asArray)
        {
            if (asArray)
            {
                writeIntArray(file, 0, value.Length, value);
            }
            else
            {
                for (var i = 0; i < value.Length; i++)
                {
                    // With asArray false, each int is written as its own long element at offsets 0
                    // to n-1.
                    writeLong(file, i, value[i]);
                }
            }
        }

        public void writeShortArray(int file, int offset, short[] value)
        {
            writeShortArray(file, offset, value.Length, value);
        }

        public void writeShortArray(int file, int offset, int length, short[] value)
        {
            control.write(getIntegerAddress(file, offset, length), value);
        }

        /// <summary>
        /// Writes an array of ints
        /// </summary>
        /// <param name="file">PLC File to access</param>
        /// <param name="offset">Position in file to start writing</param>
        /// <param name="length">Number of ints to write</param>
        /// <param name="value">Int array</param>
        public void writeIntArray(int file, int offset, int length, int[] value)
        {
            control.write(getLongAddress(file, offset, length), value);//length is number of ints
        }

        public void writeBoolArray(int file, int offset, int length, bool[] value)
        {
            // Not sure why but in large arrays portions of the bit file does not sync all values when fenmelin sends a value to the plc.
            // I added a very small delay which has seemed to address the update issue.
            for (var i = 0; i < value.Length; i++)
            {
                System.Threading.Thread.Sleep(10);
                // The loop index is passed as the bit number at the given offset. The length
                // parameter is not used, and value.Length decides how many bits are written.
                control.write(getBitAddress(file, offset, i), value[i]);
            }
        }

        public void writeFloatArray(int file, int offset, float[] value)
        {
            int length = value.Length;
            int arrayLimit = 10;
            // Values are written in blocks of 10. For example 23 floats are sent as blocks at 0
            // and 10, and then the last 3 from 20.
            int timesToWrite = length/arrayLimit;
            int remainder = length%arrayLimit;
            int next = offset;
            float[] newValue;

            for (int i = 0; i < timesToWrite; i++)//write multiple arrays
            {
                // Block i starts at offset + i*arrayLimit.
                next = i*arrayLimit;
                newValue = value.Skip(next).Take(arrayLimit).ToArray();

                control.write(getFloatAddress(file, offset + next, arrayLimit), newValue);
            }
            // A remainder of 1 is sent as a single float write instead of an array of length 1. A
            // remainder of 0 writes no final block.
            if (remainder == 1)
            {
                writeFloat(file, offset + length - 1, value[length - 1]);
            }
            else if (remainder > 1)
            {
                next = timesToWrite*arrayLimit;
                float[] remainingArray = value.Skip(next).Take(remainder).ToArray();
                control.write(getFloatAddress(file,offset + timesToWrite*arrayLimit,remainder), remainingArray);//write final array
            }
        }

        public int? readLong(int file, int offset)
        {
            try
            {
                var item = read(getLongAddress(file, offset,1));
                // The value is parsed from its text form, so any returned numeric type is
                // accepted. A parse failure goes to the catch and returns null.
                return item == null ? (int?)null : int.Parse(item.ToString());
            }
            catch (Exception ex)
            {
                // The exception object is created but not thrown, so callers only see the null
                // result.
                new FenmelinException(ex);
            }
            return null;
        }

        public int? readInteger(int file, int offset)
        {
            try
            {
                var item = read(getIntegerAddress(file, offset));
                return item == null ? (int?)null : int.Parse(item.ToString());
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }

        public short[] readShortArray(int file, int length)
        {
            // Lengths of 2 or more are read as one array. Anything else reads only element 0 and
            // returns a one-element array, with 0 when the read fails.
            if (length > 1)
            {
                return readShortArray(file, 0, length);
            }
            //a single value should return as an single element array
            int? value = readInteger(file, 0);
            return new[] { value == null ? (short)0 : (short)value };
        }

        public short[] readShortArray(int file, int offset, int length)
        {
            return (short[])control.read(getIntegerAddress(file, offset, length));
        }

        public bool[] readBitArray(int file, int length)
        {
            bool[] outputArray = new bool[0];
            try
            {
                int bitsPerString = 16;
                // Each short holds 16 bits, so the count is rounded up. For example 40 bits gives
                // 2 full shorts and a remainder of 8, so 3 shorts are read.
                int stringsToRead = length / bitsPerString;
                if (length % bitsPerString > 0)//need an additional string IFF there is a remainder
                {
                    stringsToRead++;
                }
                object output = control.read(getBitArrayAddress(file, 0, stringsToRead));//an OPC Browser will need to see bits as B3:0/0.L,x,C1
                // A one-word read can come back as a single boxed short instead of a short[]. It
                // is wrapped here so the unpacking loop below always sees an array.
                short[] stringOfBits = output is short[] ? ((short[])output) : new[] { output == null ? (short)0 : (short)output };
                outputArray = new bool[length];
                if (stringOfBits != null)
                {
                    for (var i = 0; i < stringsToRead; i++)//L=64 chars=4 strings
                    {
                        for (int j = 0; j < bitsPerString; j++)
                        {
                            int bitLocation = (i * bitsPerString) + j;
                            // This guards the last word so bits past the requested length are
                            // never written into outputArray.
                            if (bitLocation < length)
                            {
                                // Bit j of word i becomes element i*16+j. The loop stops at bit 15
                                // because 1 << 15 is the short's sign bit, and masking a negative
                                // short still gives a non-zero, positive int.
                                outputArray[bitLocation] = (stringOfBits[i] & (1 << j)) > 0;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Added try catch block to cover errors from PLC interface for the B3 file.
            }
            return outputArray;
        }

        public int[] readIntArray(int file, int length)
        {
            return readIntArray(file, 0, length);
        }

        public int[] readIntArray(int file, int offset, int length)
        {
            string addressName = getLongAddress(file, offset, length);
            string item = getItem(addressName);
            return readIntArray(item);
        }

        public float[] readFloatArray(int file, int offset, int length)
        {
            int arrayLimit = 50;//this should be 100 but plc5 only allows 85 at a time...for some reason
            // Values are read in blocks of 50. For example 120 floats are read as blocks at 0 and
            // 50, and then the last 20 from 100.
            int timesToRead = length / arrayLimit;
            int remainder = length % arrayLimit;
            int next = offset;
            var floatList = new List<float>();
            for (int i = 0; i < timesToRead; i++)//read multiple arrays
            {
                next = i * arrayLimit;
                floatList.AddRange((float[])control.read(getFloatAddress(file, offset + next, arrayLimit)));
            }
            if (remainder == 1)
            {
                // A single trailing value is read on its own. If that read fails, 1 is stored in
                // its place.
                floatList.Add(nvl(readFloat(file, offset + length - 1),1));
            }
            else if (remainder > 1)
            {
                // Only a remainder above 1 needs a final block read; a remainder of 0 issues none.
                floatList.AddRange((float[])control.read(getFloatAddress(file, offset + timesToRead * arrayLimit, remainder)));//add final array
            }
            return floatList.ToArray();
        }

        public bool? readBit(int file, int offset, int bit)
        {
            try
            {
                object item = read(getItem(getBitAddress(file, offset, bit)));
                // Only a value whose text is exactly "1" counts as true. A null read returns
                // false, not null.
                return item != null && item.ToString() == "1";
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }

        public void writeBit(int file, int offset, int bit, bool turnOn)
        {
            control.write(getBitAddress(file, offset, bit), turnOn ? 1 : 0);
        }

        public bool? readInput(int file, int offset, int bit)
        {
            try
            {
                return (bool?)control.read(getInputAddress(file, offset, bit));
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }

        public void writeInput(int file, int offset, int bit, bool turnOn)
        {
            control.write(getInputAddress(file, offset, bit), turnOn ? 1 : 0);
        }

        public bool? readOutput(int file, int offset, int bit)
        {
            try
            {
                return (bool?)control.read(getOutputAddress(file, offset, bit));
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }

        public void writeOutput(int file, int offset, int bit, bool turnOn)
        {
            control.write(getOutputAddress(file, offset, bit), turnOn ? 1 : 0);
        }

        public void writeFloat(int file, int offset, float value)
        {
            control.write(getFloatAddress(file, offset), value);
        }

        public float? readFloat(int file, int offset)
        {
            try
            {
                return (float?)control.read(getFloatAddress(file, offset));
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }


        public void writeString(int fileNumber, int offset, string value)
        {
            control.write(getStringAddress(fileNumber, offset), value);
        }

        public string readString(int fileNumber, int offset)
        {
            return (string) control.read(getStringAddress(fileNumber, offset));
        }

        public int? readPidParameterInt(int fileNumber, int offset, string parameter)
        {
            try
            {
                // The read result is cast to short?, so the server has to return a 16-bit value or
                // null. Any other type raises an exception, which is caught and gives null.
                short? value = (short?)control.read(getPidParameterAddressName(fileNumber, offset, parameter, false));
                return value == null ? (int?)null : (int)value;
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }

        public void writePidParameterInt(int fileNumber, int offset, string parameter, int value)
        {
            control.write(getPidParameterAddressName(fileNumber, offset, parameter, false), value);
        }

        public bool? readPidParameterBool(int fileNumber, int offset, string parameter)
        {
            try
            {
                // When isBit is true the parameter is joined with "/" instead of ".".
                return (bool?)control.read(getPidParameterAddressName(fileNumber, offset, parameter, true));
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            return null;
        }

        public void writePidParameterBool(int fileNumber, int offset, string parameter, bool value)
        {
            control.write(getPidParameterAddressName(fileNumber, offset, parameter, true), value);
        }

        public int nvl(int? value, int defaultValue)
        {
            return value.HasValue ? value.Value : defaultValue;
        }

        public float nvl(float? value, float defaultValue)
        {
            return value.HasValue ? value.Value : defaultValue;
        }

        private string getStringArrayAddress(int fileNumber, int offset, int length)//ST9:0.LEN
        {
            return getMemoryAddressName("ST", fileNumber, offset, length);
        }

        private string getStringAddress(int fileNumber, int offset)//ST9:0.LEN
        {
            // A string is addressed as a length-1 ST element, for example "[topic]ST9:0,L1,C1".
            return getStringArrayAddress(fileNumber, offset, 1);
        }

        /// <summary>
        /// This is the faster "read" that does NOT return a new OPCValue to the client, all communication
        /// in/out of PLC goes over this method, "irregular" methods are saved for special cases, otherwise they
        /// are a waste of bandwidth.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private object read(string tag)
        {
            return control.read(tag);
        }

        /// <summary>
        /// Allows for a returning an array of only 1 index if it hits an int or an short
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private int[] readIntArray(string tag)
        {
            object value = control.read(tag);
            if (value is int)
            {
                return new[]{(int)value};
            }
            if (value is short)
            {
                return new int[] { (short)value };
            }
            return (int[]) value;
        }

        private string getIntegerAddress(int fileNumber, int offset)
        {
            return getIntegerAddress(fileNumber, offset, 1);
        }

        private string getIntegerAddress(int fileNumber, int offset, int length)
        {
            return getMemoryAddressName("N", fileNumber, offset, length);
        }

        private string getLongAddress(int fileNumber, int offset, int length)
        {
            return getMemoryAddressName("L", fileNumber, offset, length);
        }

        private string getFloatAddress(int fileNumber, int offset) => getFloatAddress(fileNumber, offset, 1);

        private string getFloatAddress(int fileNumber, int offset, int length) => getMemoryAddressName("F", fileNumber, offset, length);

        /// <summary>
        /// There are 2 ways to communicate with a channel for input
        /// For each rack I/O and each switch on the rack all the elements of the switch module will be found in a single file.
        /// Each rack has an address of 1-31.  Working with a Backup/Transfer chassis for a reference on the modules 
        /// attached to the chassis requires "even" then "odd" addressing and odd inputs are not readable on
        /// the PanView HMI, but can be read if you are in "RUN Mode".
        /// To read input bit "I:3.1/4" in "RUN Mode" PanView would read "I:3.1/4", but it wouldn't read unless
        /// you were in Program Mode where you could read the file as "I:03.1/4".
        /// </summary>
        /// <param name="fileNumber"></param>
        /// <param name="offset"></param>
        /// <param name="bit"></param>
        /// <returns></returns>
        private string getInputAddress(int fileNumber, int offset, int bit)
        {
            return getIOAddressName(fileNumber, offset, bit, false);
        }

        private string getOutputAddress(int fileNumber, int offset, int bit)
        {
            return getIOAddressName(fileNumber, offset, bit, true);
        }

        //"[Channel1]I:0/0" Reads basic I/O
        private string getIOAddressName(int fileNumber, int offset, int bit, bool isOutput)
        {
            // The bit index is split across 16-bit slots. For example bit 37 gives slot 2 and bit
            // 5, so the address is I:offset.2/5.
            var slot = bit / 16;
            bit = bit % 16;//subtract 16 for each slot filled

            return string.Format("[{0}]{1}:{2}.{3}/{4}", topicName, (isOutput ? "O" : "I"), offset, slot, bit);//offset is on the module
        }

        private string getBitAddress(int fileNumber, int offset, int bit)
        {
            return getMemoryAddressName("B", fileNumber, offset, bit.ToString(), true);
        }

        /// <summary>
        /// Creates a bit array "B3:0/0.L,xx,C1 limit 4096 per file
        /// </summary>
        /// <param name="fileNumber"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string getBitArrayAddress(int fileNumber, int offset, int length)
        {
            return getMemoryAddressName("B", fileNumber, offset, null, false, length);
        }

        private string getMemoryAddressName(string fileType, int fileNumber, int offset, int length)
        {
            return getMemoryAddressName(fileType, fileNumber, offset, null, false, length);
        }

        private string getPidParameterAddressName(int fileNumber, int offset, string parameter, bool isBit)
        {
            return getMemoryAddressName("PD", fileNumber, offset, parameter, isBit);
        }

        private string getMemoryAddressName(string fileType, int fileNumber, int offset, string element, bool elementIsBit)
        {
            return getMemoryAddressName(fileType, fileNumber, offset, element, elementIsBit, 1);
        }

        public class RsLinxReadException : Exception
        {
            public RsLinxReadException(Exception innerException)
                : base("RsLinx Read Error", innerException)
            {
            }
        }

        /// <summary>
        /// Deconstruction of a single read method (shared by most all methods) to allow for all communication
        /// to use the OPC "light" read/write method.  This method returns just the addresses, it does not connect,
        /// read or write anything against an OPCServer DLL.
        /// </summary>
        /// <param name="fileType">This is the type that is passed in on "N7xx" file is 'N' and 'B' and 'I' and 'O'</param>
        /// <param name="fileNumber"></param>
        /// <param name="offset"></param>
        /// <param name="element"></param>
        /// <param name="elementIsBit"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string getMemoryAddressName(string fileType, int fileNumber, int offset, string element, bool elementIsBit, int length)
        {
            if (element != null)
            {
                // A bit element is joined with "/" and any other element with ".". A null element
                // adds nothing, because string.Format writes null as empty.
                element = elementIsBit ? "/" + element : "." + element;
            }
            //[Topic]N7:0,L10,C1
            return string.Format("[{0}]{1}{2}:{3}{4},L{5},C1", topicName, fileType, fileNumber, offset, element, length);
        }

        /// <summary>
        /// This was a test method to attempt read the DC - SimpleRead("Channel1/N7:0");
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string getItem(string name)
        {
            return name;
        }
    }
}
