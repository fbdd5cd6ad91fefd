/*
 * Frames binary messages as a start marker, a four-byte message ID and a payload, followed by an
 * eight-byte footer. The footer holds two copies of a checksum, a two-byte total length and an end
 * marker. findMessage scans a received buffer backwards for the end marker, reads the length in
 * front of it and checks for the start marker at the computed start. The private constructor then
 * copies that span, extracts ID and payload and validates the checksum. buildMessageBytes produces
 * the same layout for sending, and computeChecksum serves both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;

namespace Fenmelin
{
    /// <summary>
    /// Represents an binary message around safe_ethernet_transmission programs. It may be created to 
    /// represent a program preparing to send a message or from the byte buffer of received communications.
    /// 
    /// Every message consists of a header (8 bytes), data (as integral number of bytes) and a 
    /// footer (8 bytes for a total of 16 bytes that do not count as data).
    /// 
    /// In C# we use this class to find and identify messages in the incoming stream of data from the 
    /// ethernet communications board. Each received message has the following properties: HasValidChecksum, MessageId, TimeStamp
    /// and the data itself is accessible through GetListOfByteArrays.
    /// 
    /// If you are preparing to send a new message you should use EthernetMessage.buildMessageBytes to create a valid
    /// byte buffer of a valid message to send.
    /// 
    /// </summary>
    public class EthernetMessage
    {
        // Constant values used in implementing the binary message format on top of Ethernet. 
        public const uint START_BYTE = 0xdeadbeef;
        public const uint END_BYTE = 0xbad0beef;
        public const int MESSAGE_ID_POSITION = 4;
        public const int MESSAGE_ID_BYTE_COUNT = 4;
        public const int MESSAGE_LENGTH_POSTION = 8;
        public const int MESSAGE_LENGTH_BYTE_COUNT = 2;
        public const int MESSAGE_CHECKSUM_BYTE_COUNT = 1;

        // Private properties that represent the underlying byte representation of the message. 
        private byte[] rawMessage;
        private byte[] data;

        // Derived values extracted from the data. 
        private uint messageId;
        private DateTime timeStamp;
        private int messageLength;
        private bool checksumValidates;
        /// <summary>
        /// The payload begins right after the four marker bytes and the four ID bytes.
        /// </summary>
        private static int dataStartByte = 8;

        /// <summary>
        /// Number of header and footer bytes, that is the bytes received and not used for 
        /// data. 
        /// </summary>
        private const int messageOverheadBytes = 16;

        /// <summary>
        /// When was this message receieved from the ethernet.
        /// </summary>
        public DateTime TimeStamp{get{ return this.timeStamp; }}
        /// <summary>
        /// The message id of the received message. 
        /// </summary>
        public uint MessageId{get{ return this.messageId; }}
        /// <summary>
        /// Did the computed checksum of the received data match the recieved checksums. 
        /// </summary>
        public bool HasValidChecksum{get{ return this.checksumValidates; }}

        public static EthernetMessage findMessage(byte[] dataBuffer)
        {
            // Treats the whole buffer as read by passing its last index as lastByte.
            return findMessage(dataBuffer, dataBuffer.Length - 1);
        }

        /// <summary>
        /// Hex dump of the first lastByte bytes. Each byte is preceded by a space, except that a
        /// line break takes its place before index 7, 14, 21 and so on, so the output starts with a
        /// space.
        /// </summary>
        public static string printBytes(byte[] data, int lastByte)
        {
            StringBuilder send = new StringBuilder();
            String space = "";
            for (int i = 0; i < lastByte; i++)
            {
                space = i % 7 == 0 && i > 0 ? "\n" : " ";
                send.Append(space).Append(EthernetMessage.hex(data[i]));
            }
            return send.ToString();            
        }

        public Byte[] getRawBytes()
        {
            // Returns the internal array itself, so changes made by the caller alter this message.
            return rawMessage;
        }

        /// <summary>
        /// Finds a message inside of a raw byte array, these should be the bytes read straight off a stream, in that case lastByte will be
        /// the number of bytes actually read. 
        /// 
        /// This technique is needed because we need to do different things depending on whether or not this message has a valid checksum.
        /// 
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="lastByte"></param>
        /// <returns></returns>
        public static EthernetMessage findMessage(byte[] dataBuffer, int lastByte)
        {
            // A lastByte below 16 cannot cover header and footer, so null is returned at once.
            if(lastByte - messageOverheadBytes < 0)
            {
                return null;
            }

            // We have to leave enough room to read the last message endpoint so we don't use the lastByte here. 
            int start = lastByte - 3;

            // This loop searches backwards through the message looking for the message end marker.
            int messageIdPosition = -1;
            // i+3 reaches lastByte, so the four end-marker bytes must end there or earlier, and
            // the last match in the buffer is taken. The search stops at index 10 so the length
            // field at i-2 never falls inside the header.
            for (int i = start; i > 9; --i)
            {
                if (dataBuffer[i] == 0xba && dataBuffer[i+1] == 0xd0 &&
                    dataBuffer[i+2] == 0xbe && dataBuffer[i+3] == 0xef)
                {
                    messageIdPosition = i;
                    break;
                }
            }

            // No end marker means no message.
            if (messageIdPosition < 0)
            {
                return null;
            }

            // The message length is stored in the two bytes in front of the end marker.
            int messageLengthPosition = messageIdPosition - 2;
            int messageLength = 0;

            // This changes dataBuffer in place. If bit 0x40 of the high length byte is set, that
            // bit is cleared and the low byte zeroed. Bit 0x80 is then cleared in every case
            // before the length is read as a big-endian 16-bit value.
            if ((dataBuffer[messageLengthPosition] & 0x40) > 0)
            {
                dataBuffer[messageLengthPosition] = (byte)(0xbf & dataBuffer[messageLengthPosition]);
                dataBuffer[messageLengthPosition + 1] = (byte)0;
            }

            dataBuffer[messageLengthPosition] = (byte)((0x7f) & dataBuffer[messageLengthPosition]);

            // Example: a four-byte payload gives a 20-byte message with length bytes 00 14 and its
            // end marker at index 16, so messageStart is 16 - 20 + 4 = 0.
            messageLength = (dataBuffer[messageLengthPosition] << 8) + dataBuffer[messageLengthPosition + 1];

            // The rest of the string needs to match othewise we arn't viewing a complete message. 
            int messageStart = messageIdPosition - messageLength + 4;

            // Was the starting point inside the byte array and is the length large enough for header and footer.
            if (messageLength >= messageOverheadBytes && messageStart > -1 &&
                dataBuffer[messageStart] == 0xde && dataBuffer[messageStart + 1] == 0xad &&
                dataBuffer[messageStart + 2] == 0xbe && dataBuffer[messageStart + 3] == 0xef)
            {
                // Only a length of at least 16 that points back inside the buffer to the start
                // marker yields a message. The checksum is not checked here, so a returned message
                // can still report HasValidChecksum false.
                return new EthernetMessage(dataBuffer, messageStart, messageLength);
            }
            return null;
        }

        /// <summary>
        /// Creates an instance of an EthernetMessage from the dataBuffer. 
        /// 
        /// This allows there to be information from outside of the message before and after the message start and end positions that may be ignored. 
        /// </summary>
        /// <param name="dataBuffer">The data buffer of messages and whatever else is in the carrier.</param>
        /// <param name="startingPoint">Where in the dataBuffer does the message start i.e., equivalent to messageStart</param>
        /// <param name="messageLength">Literally how many bytes long is then entire message should have been read.</param>
        private EthernetMessage(byte[] dataBuffer, int startingPoint, int messageLength)
        {
            // rawMessage keeps the whole framed message from startingPoint, and data receives the
            // payload between the eight-byte header and the eight-byte footer.
            this.rawMessage = new byte[messageLength];
            this.data = new byte[messageLength - EthernetMessage.messageOverheadBytes];

            int endPoint = startingPoint + messageLength;

            int distinationIndex = 0;

            for (int sourceIndex = startingPoint; sourceIndex < endPoint; ++sourceIndex)
            {
                this.rawMessage[distinationIndex++] = dataBuffer[sourceIndex];
            }

            // Offset to the start of the programmers data
            distinationIndex = 0;

            // Copy the data between the header and the footer.
            for (int sourceIndex = EthernetMessage.dataStartByte; sourceIndex < (messageLength - 8); ++sourceIndex)
            {
                this.data[distinationIndex++] = this.rawMessage[sourceIndex];
            }
            // The timestamp is the time of parsing, not a value carried in the message.
            timeStamp = DateTime.Now;

            // The ID is read big-endian from bytes 4 to 7, matching how buildMessageBytes writes
            // it.
            this.messageId = (((uint)this.rawMessage[MESSAGE_ID_POSITION]) << 24) + (((uint)this.rawMessage[MESSAGE_ID_POSITION + 1]) << 16) +
                (((uint)this.rawMessage[MESSAGE_ID_POSITION + 2]) << 8) + (uint)this.rawMessage[MESSAGE_ID_POSITION + 3];

            this.messageLength = messageLength;

            // Both received checksum bytes must agree with each other and with the recomputed sum.
            // computeChecksum writes its result into rawMessage, so afterwards rawMessage holds
            // the computed checksum rather than the received one.
            byte checksum = rawMessage[messageLength - 8];
            byte computedChecksum = rawMessage[messageLength - 7];

            if (checksum == computedChecksum && checksum == EthernetMessage.computeChecksum(rawMessage))
            {
                this.checksumValidates = true;
            }
        }

        /// <summary>
        /// Computes the checksum for a messages buffer.
        /// </summary>
        /// <param name="data">The raw contents of the message - the two checksum bytes of the footer are set to the computed checksum</param>
        /// <returns></returns>
        public static byte computeChecksum(byte[] data)
        {
            data[data.Length - 8] = (byte)0;
            data[data.Length - 7] = (byte)0;

            byte sum = 0;

            // Compute the checksum. 
            for (int i = 0; i < data.Length; ++i)
            {
                sum = (byte)((sum + data[i]) & 0xff);
            }

            sum = (byte)((~sum + 1) & 0xff);

            // Special condition: Zero is not a wlowed checksum value, it means no checksum using one as a placeholder. 
            if (sum == (byte)0)
            {
                sum = (byte)1;
            }

            data[data.Length - 8] = sum;
            data[data.Length - 7] = sum;

            return sum;
        }
        public static byte[] buildMessageBytes(int length)
        {
            // Fills a payload of the given length with random bytes and frames it, discarding the
            // generated ID.
            System.Random r = new Random();
            byte[] send = new byte[length];            
            r.NextBytes(send);
            uint id;
            return EthernetMessage.buildMessageBytes(send, out id);
        }

        public static byte[] buildMessageBytes()
        {
            // The payload length is a random 0 to 511 bytes.
            return EthernetMessage.buildMessageBytes(new Random().Next() % 512);
        }

        public static byte[] buildMessageBytes(byte[] data, out uint id)
        {
            return EthernetMessage.buildMessageBytes(data, out id, false);
        }

        public static EthernetMessage buildMessage(byte[] data, out uint id)
        {
            // Builds a valid frame and parses it straight back through findMessage.
            return EthernetMessage.findMessage(EthernetMessage.buildMessageBytes(data, out id));
        }

        public static byte[] buildMessageBytes(byte[] data, out uint id, bool invalidateChecksum)
        {
            // Get the timestamp offsetting to at least MessageId byte does not equal zero. 
            uint timestamp = (uint)(System.DateTime.Now.Ticks / 10000);

            // Header and footer plus the data.
            int size = EthernetMessage.messageOverheadBytes + data.Length;
            // Layout: bytes 0-3 hold the start marker and 4-7 the ID, then come the payload, two
            // checksum bytes, the length high and low bytes, and four end-marker bytes.
            byte[] buffer = new byte[size];

            // Unique message beginning tagging.
            buffer[0] = (byte)0xde;
            buffer[1] = (byte)0xad;
            buffer[2] = (byte)0xbe;
            buffer[3] = (byte)0xef;

            // Message id taken from the timestamp
            buffer[4] = (byte)(timestamp >> 24);
            buffer[5] = (byte)(timestamp >> 16);
            buffer[6] = (byte)(timestamp >> 8);
            buffer[7] = (byte)(timestamp);

            // Since zero is not acceptable we have to make sure the message ID is valid. 
            id = 0;

            // Any zero ID byte becomes 1. id is assembled from the adjusted bytes with shifts of
            // 24, 16, 8 and 0, so the returned id matches what the constructor reads.
            for (int i = MESSAGE_ID_POSITION; i < MESSAGE_ID_POSITION + MESSAGE_ID_BYTE_COUNT; ++i)
            {
                buffer[i] = buffer[i] == 0 ? (byte)1 : buffer[i];
                id += (((uint)buffer[i]) << (7 - i) * 8);
            }
            Trace.TraceInformation("building message" + id.ToString());
            // For simplicity we mark the data block right away. 
            for (int i = 0; i < data.Length; ++i)
            {
                buffer[dataStartByte + i] = data[i];
            }

            // Next it is time to build out the footer.
            buffer[data.Length + 8] = (byte)0; // Checksum
            buffer[data.Length + 9] = (byte)0; // Checksum
            
            // Simple cast here discards all but the bottom 2 bytes, the precious 2 bytes will always be zeros though. 
            buffer[data.Length + 10] = (byte)(size >> 8); // Message length
            // The length counts the whole frame, header and footer included; a 4-byte payload
            // stores 00 14.
            buffer[data.Length + 11] = (byte)(size);
            
            buffer[data.Length + 12] = (byte)0xba; //Message end 1 
            buffer[data.Length + 13] = (byte)0xd0; //Message end 2
            buffer[data.Length + 14] = (byte)0xbe; //Message end 3
            buffer[data.Length + 15] = (byte)0xef; //Message end 4

            // Clearing bit 0x80 of the high length byte matches the mask findMessage applies when
            // reading it back.
            buffer[data.Length + 10] = (byte)(buffer[data.Length + 10] & 0x7f);
            // The checksum is filled in last, after every other byte is final, because the sum
            // covers the whole frame.
            EthernetMessage.computeChecksum(buffer);

            if (invalidateChecksum)
            {
                // Incrementing only the second copy makes the two checksum bytes differ, so a
                // parsed message reports HasValidChecksum false.
                buffer[data.Length + 9]++;
            }

            return buffer;
        }

        /// <summary>
        /// Returns the raw contents of this message. 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints the ID and checksum result, then the eight header bytes on one line. The
            // payload follows with a line break before every tenth byte, starting with the first,
            // and the eight footer bytes end on a final line.
            StringBuilder send = new StringBuilder();

            send.Append("Message: ").Append(this.MessageId).Append(" Checksum validated: ").Append(this.checksumValidates).Append("\n");

            String space = "";

            for (int i = 0; i < 8; ++i)
            {
                send.Append(space).Append(EthernetMessage.hex(this.rawMessage[i]));
                space = " ";
            }

            for (int i = 0; i < data.Length; ++i)
            {
                space = i % 10 == 0 ? "\n" : " ";
                send.Append(space).Append(EthernetMessage.hex(this.data[i]));
            }

            send.Append("\n");

            space = "";

            // Checksum and footer are both 
            for (int i = data.Length + 8; i < data.Length + EthernetMessage.messageOverheadBytes; ++i)
            {
                send.Append(space).Append(EthernetMessage.hex(this.rawMessage[i]));
                space = " ";
            }

            return send.ToString();
        }
        public static string hex(byte toFormat)
        {
            // Two lowercase hex digits; 10 gives "0a".
            return String.Format("{0:x2}", toFormat);
        }

        /// <summary>
        /// Splits the payload in order into arrays of arraySize bytes. It returns null when the
        /// payload length is not a multiple of arraySize and an empty list for an empty payload. An
        /// arraySize of 0 throws DivideByZeroException at the modulo.
        /// </summary>
        public List<byte[]> getListOfByteArrays(int arraySize)
        {
            if (data.Length % arraySize != 0)
            {
                return null;
            }
            List<byte[]> send = new List<byte[]>();
            int arrayIndex = 0;
            byte[] nextArray = null;
            for (int i = 0; i < data.Length; ++i)
            {
                if (i % arraySize == 0)
                {
                    if (nextArray != null)
                    {
                        send.Add(nextArray);
                    }

                    nextArray = new byte[arraySize];
                    arrayIndex = 0;
                }
                nextArray[arrayIndex++] = data[i];
            }
            if (nextArray != null)
            {
                send.Add(nextArray);
            }
            return send;
        }

        public List<byte[]> getListOfByteArrays()
        {
            // The default chunk size is 10 bytes, so a payload whose length is not a multiple of
            // 10 gives null.
            return this.getListOfByteArrays(10);
        }
    }
}
