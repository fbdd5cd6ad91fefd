/*
 * Loads every row of SETUP_OUTPUT_CHANNEL_SCALE_TYPE into a dictionary keyed by the type's name,
 * each entry holding the type's id and name.
 */
using System.Collections.Generic;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    class OutputChannelScaleType
    {
        public int DatabaseId;
        public string ScaleTypeDescription;

        /// <summary>
        /// A null id becomes -1. When two rows share a name the later replaces the earlier, and a
        /// null name makes the dictionary indexer throw. An empty table yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, OutputChannelScaleType> GetOutputChannelScaleTypes(BaseDb dl)
        {
            DataStore ds = new DataStore(dl, "select * from SETUP_OUTPUT_CHANNEL_SCALE_TYPE");
            int count = ds.Retrieve();
            Dictionary<string, OutputChannelScaleType> outputChannelScaleTypes = new Dictionary<string, OutputChannelScaleType>();
            for(int row = 0; row < count; row++)
            {
                OutputChannelScaleType outputChannelScaleType = new OutputChannelScaleType
                                                                    {
                                                                        DatabaseId = ds.GetInt("OUTPUT_CHANNEL_SCALE_TYPE_ID", row) ?? -1,
                                                                        ScaleTypeDescription = ds.GetString("OUTPUT_CHANNEL_SCALE_TYPE_NAME", row)
                                                                    };
                outputChannelScaleTypes[outputChannelScaleType.ScaleTypeDescription] = outputChannelScaleType;
            }
            return outputChannelScaleTypes;
        }
    }
}
