/*
 * Loads every output channel scale once into a static dictionary keyed by scale name; later calls
 * return that same dictionary without querying again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

namespace Fenmelin.Database
{
    class MeasurementScale
    {
        public int ScaleId;
        public String ScaleName;
        public int ScaleTypeId;
        public String OutputChannelScaleDescription;

        /// <summary>
        /// Null until the first GetMeasurementScales call, then holds the cached result; nothing
        /// here resets it, so rows added to the table later are not seen.
        /// </summary>
        static private Dictionary<String, MeasurementScale> MeasurementScales;
        public static Dictionary<String, MeasurementScale> GetMeasurementScales(BaseDb dl)
        {
            if (MeasurementScales != null)
            {
                return MeasurementScales;
            }

            SqlDataReader rs = dl.GetDataReader(@"select OUTPUT_CHANNEL_SCALE_ID,
                                                    OUTPUT_CHANNEL_SCALE_NAME,
                                                    OUTPUT_CHANNEL_SCALE_TYPE_ID,
                                                    OUTPUT_CHANNEL_SCALE_DESCRIPTION
                                              from
                                                    OUTPUT_CHANNEL_SCALE");

            MeasurementScales = new Dictionary<String, MeasurementScale>();

            while (rs.Read())
            {
                MeasurementScale scale = new MeasurementScale
                                             {
                                                 ScaleId = rs.GetInt32(0),
                                                 ScaleName = rs.GetString(1),
                                                 ScaleTypeId = rs.GetInt32(2),
                                                 OutputChannelScaleDescription = rs.GetString(3)
                                             };
                    // Keyed by name, so a duplicate scale name keeps the row read last.
                    MeasurementScales[scale.ScaleName] = scale;
            }

            rs.Close();

            return MeasurementScales;
            
        }
    }
}
