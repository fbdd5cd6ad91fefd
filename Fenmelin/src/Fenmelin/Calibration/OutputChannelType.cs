/*
 * Loads every row of SETUP_OUTPUT_CHANNEL_TYPE into a list of types, each with id, name, part
 * number and default calibration id. For display, a type is formatted as its name followed by the
 * part number in parentheses.
 */
using System.Collections.Generic;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    class OutputChannelType
    {
        public int? DatabaseId;
        public string Name;
        public string PartNumber;
        public int DefaulOutputChannelCalibrationDatabaseId;

        public static List<OutputChannelType> GetOutputChannelTypes(BaseDb dl)
        {
            List<OutputChannelType> outputChannelTypes = new List<OutputChannelType>();
            DataStore boardTypes = new DataStore(dl, @"select OUTPUT_CHANNEL_TYPE_ID, OUTPUT_CHANNEL_TYPE_NAME, OUTPUT_CHANNEL_PART_NUMBER, DEFAULT_OUTPUT_CHANNEL_CALIBRATION_ID from SETUP_OUTPUT_CHANNEL_TYPE");
            int rows = boardTypes.Retrieve();
            for (int row = 0; row < rows; row++)
            {
                OutputChannelType outputChannelType = new OutputChannelType();
                // Null ids become -1, so DatabaseId is never null for types loaded here.
                outputChannelType.DatabaseId = boardTypes.GetInt("OUTPUT_CHANNEL_TYPE_ID", row) ?? -1;
                outputChannelType.Name = boardTypes.GetString("OUTPUT_CHANNEL_TYPE_NAME", row);
                outputChannelType.PartNumber = boardTypes.GetString("OUTPUT_CHANNEL_PART_NUMBER", row);
                outputChannelType.DefaulOutputChannelCalibrationDatabaseId = boardTypes.GetInt("DEFAULT_OUTPUT_CHANNEL_CALIBRATION_ID",row)??-1;
                outputChannelTypes.Add(outputChannelType);
            }
            return outputChannelTypes;
        }

        public override string ToString()
        {
            // With Name "A" and PartNumber "7" this gives "A (7)"; a null part number gives "A "
            // with a trailing space.
            return string.Format("{0} {1}", Name, PartNumber == null ? "" : string.Format("({0})", PartNumber));
        }
    }
}
