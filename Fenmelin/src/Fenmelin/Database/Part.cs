/*
 * Maps output channel serial numbers to database rows. GetOutputChannels reloads the whole
 * OUTPUT_CHANNEL table into a static dictionary keyed by serial number on every call, and
 * GetOutputChannelId uses it to find a channel's id, inserting a new row first when the serial is
 * unknown. GetOutputChannelTypeId queries one channel's type directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

namespace Fenmelin.Database
{
    class Part
    {
        /// <summary>
        /// Member variable to store the dictionary of output channels 
        /// already resolved
        /// </summary>
        static private Dictionary<String, Part> OutputChannels;
        public int Id;
        public String SerialNumber;
        public int ChannelTypeId;

        /// <summary>
        /// Looks the serial up in a fresh load; if absent, inserts the trimmed serial with the
        /// server's current time, then loads again so the new row's id can be returned. The final
        /// lookup uses the serial exactly as passed in.
        /// </summary>
        public static int GetOutputChannelId(BaseDb dl, String serialNumber)
        {
            if (!GetOutputChannels(dl).ContainsKey(serialNumber))
            {
                dl.Execute("insert into OUTPUT_CHANNEL(OUTPUT_CHANNEL_SERIAL_NUMBER, OUTPUT_CHANNEL_TIMESTAMP) values(@0, GetDate())", serialNumber.Trim());
                OutputChannels = null;
            }

            return GetOutputChannels(dl)[serialNumber].Id;
        }

        public static int? GetOutputChannelTypeId(BaseDb dl, String serialNumber)
        {
            DataStore ds = new DataStore(dl, "select OUTPUT_CHANNEL_TYPE_ID from OUTPUT_CHANNEL where OUTPUT_CHANNEL_SERIAL_NUMBER = @0");
            // Zero matches, or several rows with the same serial, both return null.
            if (ds.Retrieve(serialNumber) != 1)
            {
                return null;
            }

            return ds.GetInt("OUTPUT_CHANNEL_TYPE_ID", 0);
        }

        public static Dictionary<String, Part> GetOutputChannels(BaseDb dl)
        {
            DataReader rd = new DataReader(dl.GetDataReader(
                                      @"select OUTPUT_CHANNEL_ID,
                                                   OUTPUT_CHANNEL_SERIAL_NUMBER,
                                                   OUTPUT_CHANNEL_TYPE_ID
                                              from 
                                                   OUTPUT_CHANNEL"));
            OutputChannels = new Dictionary<string, Part>();
            while (rd.Read())
            {
                Part p = new Part
                {
                    Id = rd.GetInt(0, -1),
                    SerialNumber = rd.GetString(1),
                    ChannelTypeId = rd.GetInt(2, -1)
                };
                // A serial number that appears twice keeps the row read last.
                OutputChannels[p.SerialNumber] = p;
            }
            rd.Close();
            return OutputChannels;
        }
    }
}
