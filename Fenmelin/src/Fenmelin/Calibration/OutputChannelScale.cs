/*
 * Holds one output channel scale's name, type, description, range, test percentages and
 * measurement limits, and loads scales from OUTPUT_CHANNEL_SCALE through DataStore queries on a
 * BaseDb. The static lookups turn a scale id into its name, its type name or a filled instance,
 * and GetOutputChannelIndex maps a scale name to a channel index. The two GetOutputChannelScales
 * overloads return one of two things. The first is a name-keyed dictionary of one channel type's
 * scales that holds only id and name. The second is an ordered list of the scales a test plan uses
 * for the channel with a given serial number. Null integer ids read from the database become -1.
 */
using System;
using System.Collections.Generic;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// Data holder filled by the static loaders below. Fields that a loader does not read keep
    /// their defaults; for example, Range stays 0 in the list built by the serial number overload.
    /// </summary>
    class OutputChannelScale 
    {
        /// <summary>
        /// Primary key of the scale row, or -1 when the loader read it as null.
        /// </summary>
        public int ScaleId;
        public string OutputChannelScaleName;
        public int OutputChannelScaleTypeId;
        public string OutputChannelScaleDescription;
        /// <summary>
        /// Not nullable, so GetOutputChannelScale passes -1 as the fallback when reading the range
        /// column.
        /// </summary>
        public double Range;
        public double? PercentageFullScaleFunctionalTest;
        public double? PercentageFullScaleCalibrationVerification;
        public double? PercentageReadingFunctionalTest;
        public double? PercentageReadingCalibrationVerification;
        public double? MinimumMeasurement;
        public double? MaximumMeasurement;

        /// <summary>
        /// Returns the bare scale name, so string formatting and list display show the name; a null
        /// name yields null.
        /// </summary>
        public override string ToString()
        {
            return OutputChannelScaleName;
        }

        /// <summary>
        /// Maps a scale name to a zero-based channel index. Names I0 to I6 give 0 to 6 and V0 to V2
        /// give 0 to 2, so I1 and V1 both give 1. Any other name gives -1, including "None"
        /// returned for id -1, and the match is case-sensitive, so "i1" also gives -1. An id with
        /// no scale row throws from GetOutputChannelScaleName before the switch is reached.
        /// </summary>
        public static int GetOutputChannelIndex(Database.BaseDb dl, int databaseId)
        {
            switch (GetOutputChannelScaleName(dl, databaseId))
            {
                case "I0":
                case "V0":
                    return 0;
                case "I1":
                case "V1":
                    return 1;
                case "I2":
                case "V2":
                    return 2;
                case "I3":
                    return 3;
                case "I4":
                    return 4;
                case "I5":
                    return 5;
                case "I6":
                    return 6;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Id -1 returns the text "None" without a query. Any other id runs a parameterised lookup
        /// and throws FenmelinException when no row matches; otherwise the name from the first row
        /// is returned.
        /// </summary>
        public  static string GetOutputChannelScaleName(Database.BaseDb dl, int databaseId)
        {
            if(databaseId == -1)
            {
                return "None";
            }
            Database.DataStore ds = new Database.DataStore(dl, "select output_channel_scale_name from output_channel_scale where output_channel_scale_id = @0");
            if(ds.Retrieve(databaseId) == 0)
            {
                throw new FenmelinException(string.Format("No scale with database id {0} found.", databaseId));
            }

            return ds.GetString("output_channel_scale_name", 0);
        }

        /// <summary>
        /// Joins the scale to SETUP_OUTPUT_CHANNEL_SCALE_TYPE to get the name of its type. There is
        /// no -1 shortcut here, unlike GetOutputChannelScaleName, so -1 is queried like any id. It
        /// throws when nothing matches, which also happens when the scale's type id has no row in
        /// the type table.
        /// </summary>
        public static string GetOutputChannelScaleType(Database.BaseDb dl, int databaseId)
        {
            Database.DataStore ds = new Database.DataStore(dl, @"select output_channel_scale_type_name from output_channel_scale a, setup_output_channel_scale_type b
                                                where a.output_channel_scale_type_id = b.output_channel_scale_type_id and output_channel_scale_id = @0");
            if (ds.Retrieve(databaseId) == 0)
            {
                throw new FenmelinException(string.Format("No scale type for scale with database id {0} found.", databaseId));
            }

            return ds.GetString("output_channel_scale_type_name", 0);
        }

        /// <summary>
        /// Returns null when no scale has the id, rather than throwing like the name and type
        /// lookups. The loop builds a new instance for each row and keeps only the last, so with
        /// one matching row the result is that row. Null integer columns become -1, Range falls
        /// back to -1, and the percentage and limit fields take the nullable values GetDouble
        /// returns.
        /// </summary>
        public static OutputChannelScale GetOutputChannelScale(Database.BaseDb dl, int id)
        {
            Database.DataStore ds = new Database.DataStore(dl, 
@"select 
	                                            a.OUTPUT_CHANNEL_SCALE_ID,
                                                a.OUTPUT_CHANNEL_SCALE_NAME,
                                                a.OUTPUT_CHANNEL_SCALE_TYPE_ID,
                                                a.OUTPUT_CHANNEL_SCALE_DESCRIPTION,
	                                            a.PERCENTAGE_OF_FULL_SCALE_FUNCTIONAL_TEST,
	                                            a.PERCENTAGE_OF_READING_FUNCTIONAL_TEST,
	                                            a.PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION,
	                                            a.PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION,
	                                            a.MINIMUM_MEASUREMENT,
	                                            a.MAXIMUM_MEASUREMENT,
                                                a.OUTPUT_CHANNEL_SCALE_RANGE
                                              from 
                                                OUTPUT_CHANNEL_SCALE a
                                              where
                                                OUTPUT_CHANNEL_SCALE_ID = @0");
            int rows = ds.Retrieve(id);
            OutputChannelScale outputChannelScale = null;
            for (int row = 0; row < rows; row++)
            {
                outputChannelScale = new OutputChannelScale
                                                           {
                                                               ScaleId = ds.GetInt("OUTPUT_CHANNEL_SCALE_ID", row) ?? -1,
                                                               OutputChannelScaleName = ds.GetString("OUTPUT_CHANNEL_SCALE_NAME", row),
                                                               OutputChannelScaleTypeId = ds.GetInt("OUTPUT_CHANNEL_SCALE_TYPE_ID", row) ?? -1,
                                                               OutputChannelScaleDescription = ds.GetString("OUTPUT_CHANNEL_SCALE_DESCRIPTION", row),
                                                               PercentageFullScaleFunctionalTest = ds.GetDouble("PERCENTAGE_OF_FULL_SCALE_FUNCTIONAL_TEST", row),
                                                               PercentageReadingFunctionalTest = ds.GetDouble("PERCENTAGE_OF_READING_FUNCTIONAL_TEST", row),
                                                               PercentageFullScaleCalibrationVerification = ds.GetDouble("PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION", row),
                                                               PercentageReadingCalibrationVerification = ds.GetDouble("PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION", row),
                                                               MinimumMeasurement = ds.GetDouble("MINIMUM_MEASUREMENT", row),
                                                               MaximumMeasurement = ds.GetDouble("MAXIMUM_MEASUREMENT", row),
                                                               Range = ds.GetDouble("OUTPUT_CHANNEL_SCALE_RANGE", row, -1)
                                                           };

            }
            return outputChannelScale;
        }

        /// <summary>
        /// Builds a name-keyed lookup of every scale of one channel type, filling only the name and
        /// ScaleId; other fields keep their defaults of 0 or null. A later row with the same name
        /// replaces the earlier one, because the indexer overwrites instead of throwing. A null
        /// name makes the indexer throw ArgumentNullException. A type with no scales yields an
        /// empty dictionary.
        /// </summary>
        public static Dictionary<string, OutputChannelScale> GetOutputChannelScales(Database.BaseDb dl, int outputChannelTypeId)
        {
            Database.DataStore ds = new Database.DataStore(dl, "select * from OUTPUT_CHANNEL_SCALE where OUTPUT_CHANNEL_TYPE_ID = @0");
            int rows = ds.Retrieve(outputChannelTypeId);
            Dictionary<string, OutputChannelScale> scales = new Dictionary<string, OutputChannelScale>();
            for(int row = 0; row < rows; row++)
            {
                OutputChannelScale outputChannelScale = new OutputChannelScale();
                outputChannelScale.OutputChannelScaleName = ds.GetString("OUTPUT_CHANNEL_SCALE_NAME", row);
                outputChannelScale.ScaleId= ds.GetInt("OUTPUT_CHANNEL_SCALE_ID",row)??-1;
                scales[outputChannelScale.OutputChannelScaleName] = outputChannelScale;
            }
            return scales;
        }

        public static List<OutputChannelScale> GetOutputChannelScales(Database.BaseDb dl, string serialNumber, int testPlanId)
        {
            Database.DataStore ds = new Database.DataStore(dl, 
                                                            @"select 
	                                            a.OUTPUT_CHANNEL_SCALE_ID,
                                                a.OUTPUT_CHANNEL_SCALE_NAME,
                                                a.OUTPUT_CHANNEL_SCALE_TYPE_ID,
                                                a.OUTPUT_CHANNEL_SCALE_DESCRIPTION,
	                                            a.PERCENTAGE_OF_FULL_SCALE_FUNCTIONAL_TEST,
	                                            a.PERCENTAGE_OF_READING_FUNCTIONAL_TEST,
	                                            a.PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION,
	                                            a.PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION,
	                                            a.MINIMUM_MEASUREMENT,
	                                            a.MAXIMUM_MEASUREMENT
                                              from 
                                                OUTPUT_CHANNEL_SCALE a,
                                                OUTPUT_CHANNEL b
                                             where
	                                            a.OUTPUT_CHANNEL_TYPE_ID = b.OUTPUT_CHANNEL_TYPE_ID
	                                            and b.OUTPUT_CHANNEL_SERIAL_NUMBER = @0
	                                            and (
                                                        exists(select 1 from SCALE_TEST_POINT c where c.TEST_PLAN_ID = @1 and c.OUTPUT_CHANNEL_SCALE_ID = a.OUTPUT_CHANNEL_SCALE_ID)
                                                        or
                                                        exists(select 1 from TEST_RAMP d where d.TEST_PLAN_ID = @1 and d.SCALE_UNDER_TEST = a.OUTPUT_CHANNEL_SCALE_ID)
                                                    )
                                          order by
                                                a.ORDER_ID");
            int rows = ds.Retrieve(serialNumber, testPlanId);
            List<OutputChannelScale> scales = new List<OutputChannelScale>();
            for(int row = 0; row < rows; row++)
            {
                OutputChannelScale outputChannelScale = new OutputChannelScale
                                                            {
                                                                ScaleId = ds.GetInt("OUTPUT_CHANNEL_SCALE_ID", row) ?? -1,
                                                                OutputChannelScaleName = ds.GetString("OUTPUT_CHANNEL_SCALE_NAME", row),
                                                                OutputChannelScaleTypeId = ds.GetInt("OUTPUT_CHANNEL_SCALE_TYPE_ID", row) ?? -1,
                                                                OutputChannelScaleDescription = ds.GetString("OUTPUT_CHANNEL_SCALE_DESCRIPTION", row),
                                                                PercentageFullScaleFunctionalTest = ds.GetDouble("PERCENTAGE_OF_FULL_SCALE_FUNCTIONAL_TEST", row),
                                                                PercentageReadingFunctionalTest = ds.GetDouble("PERCENTAGE_OF_READING_FUNCTIONAL_TEST", row),
                                                                PercentageFullScaleCalibrationVerification = ds.GetDouble("PERCENTAGE_OF_FULL_SCALE_CALIBRATION_VERIFICATION", row),
                                                                PercentageReadingCalibrationVerification = ds.GetDouble("PERCENTAGE_OF_READING_CALIBRATION_VERIFICATION", row),
                                                                MinimumMeasurement = ds.GetDouble("MINIMUM_MEASUREMENT", row),
                                                                MaximumMeasurement = ds.GetDouble("MAXIMUM_MEASUREMENT", row)
                                                            };
                scales.Add(outputChannelScale);
            }
            return scales;
        }
    }
}
