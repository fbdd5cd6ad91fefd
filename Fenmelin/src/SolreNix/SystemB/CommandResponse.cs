/*
 * Holds the status and reply datagrams of one command, and reassembles the datagrams' payloads
 * into a single byte array by their start offsets.
 */
using System;
using System.Collections.Generic;
using Fenmelin;

namespace SolreNix.SystemB
{
	public class CommandResponse
	{
        public CommandResponseStatus Status;
        public List<SolreNix.SystemB.Communication.Data.CommandDatagram> ReponseData=new List<SolreNix.SystemB.Communication.Data.CommandDatagram>();

        public CommandResponse()
        {
            Status = CommandResponseStatus.Unitialized;
        }

        /// <summary>
        /// Returns an empty array unless Status is Normal and there is at least one datagram. The
        /// buffer length comes from the first datagram's DataLength, and each payload is copied at
        /// its DataStartIndex. Bytes past the end are dropped: DataLength 10 with 6-byte payloads
        /// at offsets 0 and 6 keeps bytes 0 to 9 and loses the last two.
        /// </summary>
        public byte[] GetResponseData()
        {
            byte[] returnedData = new byte[0];

            if (Status != CommandResponseStatus.Normal)
            {
                new FenmelinException(
                    "Attempt to get data from incomplete IV system command response.");
                return returnedData;
            }
            if (ReponseData == null || ReponseData.Count < 1)
            {
                return returnedData;
            }

            ushort dataLength = ReponseData[0].DataLength;
            returnedData = new byte[dataLength];
            foreach (SolreNix.SystemB.Communication.Data.CommandDatagram datagram in ReponseData)
            {
                for (int i = 0; i < datagram.GetData().Length; i++)
                {
                    if ((i + datagram.DataStartIndex) < dataLength)
                    {
                        returnedData[i + datagram.DataStartIndex] = datagram.GetData()[i];
                    }
                }
            }
            return returnedData;
        }

        /// <summary>
        /// Returns -1 when there are no datagrams; otherwise returns the Task of the first
        /// datagram.
        /// </summary>
        public int GetTaskId()
        {
            if (ReponseData.Count < 1)
            {
                return -1;
            }

            return ReponseData[0].Task;
        }

        

	}
}
