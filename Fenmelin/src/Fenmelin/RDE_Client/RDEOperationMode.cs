/*
 * Builds a fixed table of named operation settings, each tied to a device register address and
 * optionally to a list of option labels. Every instance fills its own table in the constructor.
 * The static GetOperationsTable builds a fresh table, keeps only the channel-specific or only the
 * non-channel-specific items, and copies values read per register address into the matching items.
 * getOperationElementOptions looks up an item's option labels by its display name.
 */
using static Fenmelin.Modbus.Rde300Registers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenmelin.RDE_Client
{
    public class RDEOperationMode
    {
        /// <summary>
        /// Keyed by the same display string that is passed as the first argument to each item.
        /// </summary>
        public Dictionary<string, RDE_OperationItem> OperationsTable = new Dictionary<string, RDE_OperationItem>();

        public RDEOperationMode()
        {
            createOperationTable();
        }
        /// <summary>
        /// Without values, each returned item keeps whatever Value its constructor gave it.
        /// </summary>
        public static Dictionary<string, RDE_OperationItem> GetOperationsTable(bool channelSpecific)
        {
            return GetOperationsTable(new Dictionary<RegisterAddress,object>(), channelSpecific);
        }
        public static Dictionary<string, RDE_OperationItem> GetOperationsTable(Dictionary<RegisterAddress, object> values, bool channelSpecific)
        {
            // A new instance is built on each call, so the items returned are new objects and
            // setting their Value does not affect other tables.
            var items = new RDEOperationMode().OperationsTable;
            // ChannelSpecific must equal the flag exactly, so each call returns one of two
            // disjoint subsets.
            items = items.Where((KeyValuePair<string, RDE_OperationItem> s) => s.Value.ChannelSpecific == channelSpecific)
                .ToDictionary((KeyValuePair<string, RDE_OperationItem> s) => s.Key, (KeyValuePair<string, RDE_OperationItem> s) => s.Value);
            foreach (var item in items.Values)
            {
                // Values whose address matches no kept item are ignored, and so are kept items
                // with no value.
                if (values.ContainsKey(item.Address))
                {
                    object value = values[item.Address];
                    // The match is on the exact runtime type, so a boxed int 5 goes to the default
                    // case and throws even though it would fit in a UInt16.
                    switch (value.GetType().ToString())
                    {
                        case "System.UInt16":
                            item.Value = (UInt16)value;
                            break;
                        case "System.Single":
                            item.Value = (Single)value;
                            break;
                        default:
                            // A null value in the dictionary fails before this, at the GetType
                            // call above.
                            throw new NotImplementedException("Unimplemented operation type: " + value.GetType());
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so calling this again on an instance whose
        /// constructor already ran throws at the first entry.
        /// </summary>
        public void createOperationTable()
        {
            OperationsTable.Add("RTD Type", new RDE_OperationItem("RTD Type", "", (UInt16)81, RegisterAddress.TempSensorConfig, 0d, new List<string>() { "3 Wire", "4 Wire" }));
            OperationsTable.Add("System Mode", new RDE_OperationItem("System Mode", "", (UInt16)8, RegisterAddress.SystemMode, 0d, new List<string>() { "Automatic", "Engineering", "Fault" }));
            OperationsTable.Add("Measurement Initiation", new RDE_OperationItem("Measurement Initiation", "", (UInt16)130, RegisterAddress.MeasurementInitiation, 0d, new List<string>() { "Periodic", "Triggered" }));
            OperationsTable.Add("Output Communication", new RDE_OperationItem("Output Communication", "", (UInt16)131, RegisterAddress.OutputCommunication, 0d, new List<string>() { "Digital", "Analog" }));
            OperationsTable.Add("Output Broadcast", new RDE_OperationItem("Output Broadcast", "", (UInt16)132, RegisterAddress.OutputBroadcast, 0d, new List<string>() { "No", "Yes" }));
            OperationsTable.Add("PV Device Type", new RDE_OperationItem("PV Device Type", "", (UInt16)133, RegisterAddress.PvDeviceType, 0d, new List<string>() { "Module", "Cell" }));
            OperationsTable.Add("PV Irradiance Measurement Type", new RDE_OperationItem("PV Irradiance Measurement Type", "", (UInt16)134, RegisterAddress.PvIrradianceMeasurementType, 0d, new List<string>() { "Current", "Voltage" }));
            OperationsTable.Add("PV Temperature Measurement Type", new RDE_OperationItem("PV Temperature Measurement Type", "", (UInt16)135, RegisterAddress.PvTemperatureMeasurementType, 0d, new List<string>() { "RTD", "Voc" }));
            OperationsTable.Add("PV Temperature Correction Method", new RDE_OperationItem("PV Temperature Correction Method", "", (UInt16)136, RegisterAddress.PvTemperatureCorrectionMethod, 0d, new List<string>() { "Linear" }));
            OperationsTable.Add("PV Hold State", new RDE_OperationItem("PV Hold State", "", (UInt16)137, RegisterAddress.PvHoldState, 0d, new List<string>() { "Isc", "Voc" }));
            OperationsTable.Add("PV IV Sweep", new RDE_OperationItem("PV IV Sweep", "", (UInt16)138, RegisterAddress.PvIvSweep, 0d, new List<string>() { "No", "Yes" }));
            OperationsTable.Add("PV IV Direction", new RDE_OperationItem("PV IV Direction", "", (UInt16)139, RegisterAddress.PvIvDirection, 0d, new List<string>() { "Isc To Voc", "Voc To Isc" }));
            // This is the only entry built without the trailing number and options list.
            OperationsTable.Add("Measurement Period", new RDE_OperationItem("Measurement Period", "s", (UInt16)140, RegisterAddress.MeasurementPeriod));
            OperationsTable.Add("PV Averaging Time", new RDE_OperationItem("PV Averaging Time", "ms", (UInt16)141, RegisterAddress.PvAveragingTime, 0d, new List<string>() { "1", "2", "5", "10" }));
        }

        /// <summary>
        /// An unknown element name returns a new empty list instead of null.
        /// </summary>
        public List<string> getOperationElementOptions(string element)
        {
            try 
            {
                RDE_OperationItem item = null;
                if (OperationsTable.TryGetValue(element, out item))
                {
                    return item.Options;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return new List<string>();
        }
    }
}
