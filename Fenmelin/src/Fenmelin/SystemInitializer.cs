/*
 * Reads application settings through ConfigurationIO and turns the systems XML file into the list
 * of Chamber objects the program starts with. Each setting getter applies its own default when the
 * value is missing or cannot be parsed, so callers always get a usable value and need no null
 * handling beyond GetDatabaseVersion. LoadSystemConfigurationFromFile walks each system node in
 * the file, parses its channel layout, thermocouple locations, instrument settings and
 * calibrations, and builds one Chamber from them. Parse errors are caught at several levels, so
 * one bad section or node drops only that part and loading carries on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Fenmelin.Analysis;
using Fenmelin.SolreNix_System;
using static SolreNix.SystemB.Communication.UdpComm;
using System.Windows.Forms;
using System.Management;
using log4net;
using Fenmelin;

namespace Fenmelin
{
    /// <summary>
    /// Static helpers that read application settings and build the chamber list from the systems
    /// XML file.
    /// </summary>
    public class SystemInitializer
    {
        /// <summary>
        /// Used by the one-argument overload of LoadSystemConfigurationFromFile when no file name
        /// is given.
        /// </summary>
        public const string DefaultSystemsFilePath = "c:\\Fenmelin\\systems.xml";


        /// <summary>
        /// Returns null when the setting is missing or not an integer.
        /// </summary>
        public static int? GetDatabaseVersion()
        {
            // Stays null unless the DATABASE_REVISION setting parses as an integer.
            int? value = null;
            try
            {
                int val;
                // TryParse returns false for a null or empty setting, so a missing key leaves the
                // result null and does not throw.
                if (Int32.TryParse(GetConfigurationString("DATABASE_REVISION"), out val))
                {
                    value = val;
                }

            }
            catch (Exception e)
            {
                // An exception from reading the setting is caught here; value is still null at
                // that point, so null is returned.
                new FenmelinException(e);
            }

            return value;
        }

        /// <summary>
        /// Every getter in this class reads its setting through this method.
        /// </summary>
        public static string GetConfigurationString(string config)
        {
         return ConfigurationIO.getConfigurationSetting(config);
        }

        /// <summary>
        /// Writes through ConfigurationIO, so a later GetConfigurationString with the same key
        /// reads the new value.
        /// </summary>
        public static void SetConfigurationString(string config, string value)
        {
            ConfigurationIO.setConfigurationSetting(config, value);
        }

        /// <summary>
        /// Writes the INTERNAL key, the same key GetInternalMode compares against.
        /// </summary>
        public static void SetInternalMode(string mode)
        {
            SetConfigurationString("INTERNAL", mode);
        }

        /// <summary>
        /// Returns the raw DB_CONNECTION setting with no default.
        /// </summary>
        public static string GetUnifiedDatabaseConnectionString()
        {
            return GetConfigurationString("DB_CONNECTION");
        }

        public static string GetRDECalibrationConnectionString()
        {
            return GetConfigurationString("RDE_CALIBRATION_DB_CONNECTION");
        }

        /// <summary>
        /// Seconds; falls back to 600 when the setting is missing or not an integer.
        /// </summary>
        public static int GetLoginTimeout()
        {
            // Any integer is returned as is, including zero or a negative number; only text that
            // is not an integer falls back to 600.
            int timeout = 600;
            int val;
            if(Int32.TryParse(GetConfigurationString("LOGIN_TIMEOUT_SECONDS"), out val))
            {
                return val;
            }

            return timeout;
        }

        public static bool GetLogHeartbeatDebug()
        {
            // "true".Equals(null) is false, so a missing setting turns heartbeat debug off; "TRUE"
            // or "True" turn it on.
            return "true".Equals(GetConfigurationString("DEBUG_HEARTBEAT"), StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool GetLightIvOnlyConfiguration()
        {
            return "true".Equals(GetConfigurationString("LIGHT_IV_ONLY"), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Enabled unless the setting is explicitly "false", so a missing setting turns it on.
        /// </summary>
        public static bool GetLampPidEnabled()
        {
            return !"false".Equals(GetConfigurationString("LAMP_PID_ENABLED"), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Seconds; 60 is used when the setting is missing or not an integer.
        /// </summary>
        public static int GetChamberStateUpdatePeriod()
        {
            // Example: "120" gives 120 seconds, while "" or "2 min" fail TryParse and give 60.
            int period = 60; //1 minute
            int val;
            if (Int32.TryParse(GetConfigurationString("CHAMBER_STATE_UPDATE_PERIOD"), out val))
            {
                return val;
            }

            return period;
        }

        public static bool GetTurnOnAllLightsDuringRecipe()
        {
            return "true".Equals(GetConfigurationString("TURN_ON_ALL_LIGHTS_DURING_RECIPE"), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Falls back to 1 when the setting is missing or not a number.
        /// </summary>
        public static double GetDefaultModuleArea()
        {
            // The fallback of 1 is also what comes back when reading the setting throws.
            double area = 1;
            try
            {
                var setting = GetConfigurationString("DEFAULT_MODULE_AREA");
                double parsedArea;
                // Double.TryParse reads the text with the thread's current culture.
                if (!String.IsNullOrEmpty(setting) && Double.TryParse(setting, out parsedArea))
                {
                    return parsedArea;
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
            return area;
        }

        /// <summary>
        /// Milliseconds, default 20000. A value that is not an integer shows the operator a warning
        /// and keeps the default.
        /// </summary>
        public static int GetRsLinxSleepTime()
        {
            // When Int32.Parse throws, the assignment never runs, so sleepTime still holds 20000
            // in the catch and the message shows that value.
            int sleepTime = 20000;
            try
            {
                var setting = GetConfigurationString("RSLINX_SLEEP_TIME");
                if (!String.IsNullOrEmpty(setting))
                {
                     // Unlike the TryParse getters, Parse throws on text such as "20s" or a number
                     // too large for an int, and that sends control to the catch and its warning.
                     sleepTime =Int32.Parse(setting);
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
                // The box blocks the calling thread until the operator closes it.
                MessageBox.Show(String.Format("Invalid RS Linx Sleep Time. Using default value of {0} ms", sleepTime));
            }
            return sleepTime;
        }

        public static bool GetDarkIvIsTesterSourceConvention()
        { 
            // Goes through CheckConfigSetting, so a missing setting gives false rather than a
            // default of true.
            return CheckConfigSetting("DARK_IV_TESTER_IS_SOURCE_CONVENTION", "true", "Invalid Dark Iv Is Tester Source Convention");
        }

        public static bool GetIvSweepDebugEnabled()
        {
            return CheckConfigSetting("ENABLE_IV_SWEEP_DEBUG", "true", "Invalid IV Sweep Debug setting");
        }

        /// <summary>
        /// Reads the same key as GetIvSweepDebugEnabled and passes an empty error message.
        /// </summary>
        public static bool GetDebugIv101Mpp()
        {
            return CheckConfigSetting("ENABLE_IV_SWEEP_DEBUG", "true", "");
        }

        public static bool GetRecipeLoopingEnabled()
        {
            // A missing or empty setting turns looping off.
            return CheckConfigSetting("ENABLE_RECIPE_LOOPING", "true", "Invalid enable recipe looping setting");
        }

        /// <summary>
        /// True only when the setting equals "false", so a missing setting returns false.
        /// </summary>
        public static bool GetLightIvCurrentLimitingDisabled()
        {
            return CheckConfigSetting("ENABLE_LIGHT_IV_CURRENT_LIMITING", "false", "Invalid enable light iv current limit setting");
        }

        public static bool GetLightIvIsTesterSourceConvention()
        {
            return CheckConfigSetting("LIGHT_IV_TESTER_IS_SOURCE_CONVENTION", "true", "Invalid Light Iv Is Tester Source Convention");
        }

        public static bool GetInternalMode()
        {
            return CheckConfigSetting("INTERNAL", "INTERNAL_MODE_KEY_PLACEHOLDER", "Invalid Internal Mode Configuration.");
        }

        public static int GetPingTimeout(int defaultPingTimeoutSecods)
        {
            int pingTo;

            // The caller supplies the fallback, so each caller can choose its own default timeout.
            if (!Int32.TryParse(GetConfigurationString("PING_TIMEOUT_SECONDS"), out pingTo))
            {
                return defaultPingTimeoutSecods;
            }

            return pingTo;
        }

        public static bool GetIv300Prototype()
        {
            return CheckConfigSetting("IV300_PROTOTYPE", "true", "Invalid IV300 Prototype Configuration");
        }

        public static bool GetAllowChannelDisabling()
        {
            return CheckConfigSetting("ALLOW_CHANNEL_DISABLING", "true", "Invalid Allow Channel Disabling Configuration.");
        }

        public static bool GetUseSubId()
        {
            return CheckConfigSetting("USE_SUB_ID", "true", "Invalid use sub id configuration.");
        }

        /// <summary>
        /// True only when the setting matches trueValue, ignoring case. Missing or empty settings
        /// give false, and a read error also gives false after the message is shown.
        /// </summary>
        private static bool CheckConfigSetting(string setting, string trueValue, string errorMessage)
        {
            try
            {
                // A null or empty value skips the comparison and falls through to the final return
                // false.
                var settingValue = GetConfigurationString(setting);
                if (!String.IsNullOrEmpty(settingValue))
                {
                    // Ordinal comparison ignoring case, so "TRUE" and "True" both match "true",
                    // but surrounding spaces do not match.
                    return settingValue.Equals(trueValue, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
                // The text is passed through String.Format before display.
                MessageBox.Show(String.Format(errorMessage));
            }
            return false;
        }

        public static bool GetEnableAutomaticDutIdPopulation()
        { 
            return CheckConfigSetting("ENABLE_DUT_ID_POPULATION_FROM_DATABASE", "true", "Invalid enable dut id population from database configuration.");
        }

        public static bool GetAllowRecipeStartFromPlc()
        {
            // Reads the ENABLE_RECIPE_START_FROM_PC key.
            return CheckConfigSetting("ENABLE_RECIPE_START_FROM_PC", "true", "Invalid enable recipe start from PC configuration.");
        }

        public static bool GetEnableFraunhoferDataLogging()
        {
            return CheckConfigSetting("ENABLE_FRAUNHOFER_DATALOGGING", "true", "Invalid Fraunhofer Data Logging configuration.");
        }

        public static bool GetHideLightIntensity()
        {
            return CheckConfigSetting("HIDE_LIGHT_INTENSITY", "true", "Invalid hide light intensity configuration.");
        }

        public static bool GetAllowProgrammableStartTime()
        {
            return CheckConfigSetting("ALLOW_PROGRAMMABLE_START_TIME", "true", "Invalid allow programmable start time");
        }

        /// <summary>
        /// Builds one Chamber for each enabled system node. A bad file, a missing root or missing
        /// system nodes return an empty list. An error inside one system node is shown to the
        /// operator and only that chamber is skipped.
        /// </summary>
        public static List<Chamber> LoadSystemConfigurationFromFile(string fileName, OpcControl opcControl)
        {
            // One message is shared by the root and node-list checks below.
            var error = "Error loading system configuration from " + fileName;
            var systems = new List<Chamber>();
            var doc = new XmlDocument();
            // With no resolver the loader fetches no external DTDs or entities.
            doc.XmlResolver = null;
            try
            {
                // Both file errors and malformed XML end up in the catch and make the method
                // return an empty list.
                doc.Load(fileName);
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show("Cannnot Start. Invalid XML in systems.xml: \n" + ex.ToString(), "Command Center Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A fresh empty list is returned, so the caller gets no chambers at all rather
                // than a partial set.
                return new List<Chamber>();
            }

            // Retrieve the document's root element and obtain any conditions that the user has specified.
            XmlElement docElement = doc.DocumentElement;
            // Guards against a document with no root element.
            if (docElement == null)
            {
                new FenmelinException(error);
                MessageBox.Show(error);
                return systems;
            }
            // Get a list of nodes that match the XPath expression.
            XmlNodeList systemNodes = docElement.SelectNodes("/systems/system");
            // SelectNodes above uses an absolute path, so it matches only system elements directly
            // under a root element named systems.
            if (systemNodes == null)
            {
                new FenmelinException(error);
                MessageBox.Show(error);
                return systems;
            }
            // Each system node is handled inside its own try, so an exception in one node skips
            // only that chamber and the loop moves on to the next.
            foreach (XmlNode node in systemNodes)
            {
                try
                {
                    //Process one chamber
                    Irradiance refCellConfig = null;
                    // Stays empty when the file has no channel calibrations, and the chamber still
                    // receives this empty dictionary.
                    var irradianceCalibrations = new Dictionary<int, CustomerTemperatureCalibration>();
                    // GetAttribute returns an empty string for a missing attribute, which is what
                    // the archetype check below compares against.
                    var chamberArchetypeString = GetAttribute(node, "chamberArchetype");
                        
                    // A missing archetype attribute is cast from -1.
                    var chamberArchetype = (ChamberArchetypeEnum)(chamberArchetypeString != "" ? (int)Chamber.ParseChamberType(chamberArchetypeString) : -1);

                    // Missing name, topic or PLC address attributes come through as empty strings,
                    // not null.
                    var opcTopicName = GetAttribute(node, "opcTopicName");
                    var name = GetAttribute(node, "name");
                    var plcIp = GetAttribute(node, "plcIpAddress");
                    int analogInputChannelCount = 0;
                    // A missing or non-numeric count leaves analogInputChannelCount at 0, because
                    // TryParse writes 0 on failure.
                    Int32.TryParse(GetAttribute(node, "analogInputChannelCount"), out analogInputChannelCount);

                    // A node whose Attributes is null stays disabled.
                    var isEnabled = false;
                    // Throws when the "enabled" attribute is missing, and the outer catch then
                    // skips this chamber.
                    if (node.Attributes != null) isEnabled = Boolean.Parse(node.Attributes["enabled"].Value);

                    // A disabled chamber is skipped silently: nothing is built and no message is
                    // shown.
                    if (isEnabled)
                    {
                        var ivIp = "";
                        // The default port only survives when there are no ivSystem nodes; each
                        // ivSystem node overwrites it.
                        int ivPort = 12345;
                        // Default channel count; a channel layout replaces it with the highest
                        // channel number found.
                        int max = 6;
                        // Iv100 is kept only when the system node has no ivSystem child.
                        IvSystemModelEnum ivModel = IvSystemModelEnum.Iv100;

                        // Only direct ivSystem children of this system node are selected.
                        var ivSystemNodes = node.SelectNodes("./ivSystem");

                        // One inner list per row element in layout order; each entry is the
                        // chamber location or, without one, the channel number.
                        var channelLayout = new List<List<int>>();
                        var ivChannelMap = new Dictionary<int, int>();
                        var tcLocations = new Dictionary<int, int[]>();
                        // Layout errors are caught on their own, so a bad layout leaves max at its
                        // default of 6 and keeps the rows added so far, but still builds the
                        // chamber.
                        try
                        {
                            var channelLayoutNode = node.SelectSingleNode("./channelLayout");
                            // Without a channelLayout element the layout, channel map and
                            // thermocouple map all stay empty and max stays 6.
                            if (channelLayoutNode != null)
                            {
                                // Both counters start at -1; if the layout holds no channel
                                // elements, max ends up -1.
                                var iChanCount = -1;
                                var layoutChanCount = -1;
                                // A first pass finds the highest channel number before any row is
                                // read, because thermocouple locations below are checked against
                                // that bound.
                                foreach (XmlNode ch in channelLayoutNode.SelectNodes("./row/channel"))
                                {
                                    // This pass tolerates a missing or non-numeric number and just
                                    // ignores it, while the second pass throws on the same
                                    // channel.
                                    var n = ch.Attributes["number"] != null ? ParseInt(ch.Attributes["number"].Value) : null;
                                    if (n.HasValue && n.Value > layoutChanCount) layoutChanCount = n.Value;
                                }
                                // Second pass: rows are read in document order and each becomes
                                // one row of the layout.
                                foreach (XmlNode row in channelLayoutNode.SelectNodes("./row"))
                                {
                                    var channelRow = new List<int>();
                                    channelLayout.Add(channelRow);
                                    foreach (XmlNode channel in row.SelectNodes("./channel"))
                                    {
                                        int? chamberDutLocation = null;
                                        // Throws when the number attribute is missing or not an
                                        // integer, which ends the layout parse through the catch
                                        // below.
                                        var channelIndex = Int32.Parse(channel.Attributes["number"].Value.ToString());
                                        // Without this attribute the channel has no map entry, so
                                        // SolrizoIv records the channel index itself as its
                                        // chamber location.
                                        if (channel.Attributes["chamberDutLocation"] != null)
                                        {
                                            // A location that does not parse leaves
                                            // chamberDutLocation null, so no map entry is made and
                                            // the row shows the channel number.
                                            chamberDutLocation = ParseInt(channel.Attributes["chamberDutLocation"].Value.ToString());
                                            if( chamberDutLocation.HasValue){
                                                // Only locations that parse are mapped; channel
                                                // numbers that fail to parse throw and stop the rest
                                                // of the layout.
                                                ivChannelMap[channelIndex] = chamberDutLocation ?? -1;                                            
                                            }
                                        }
                                        // The layout shows the chamber location when one is given
                                        // and the channel number otherwise.
                                        channelRow.Add(chamberDutLocation ?? channelIndex);
                                        // Thermocouple locations are optional per channel; a
                                        // channel without them gets no entry in tcLocations.
                                        if (channel.Attributes["tcLocation"] != null)
                                        {
                                            string tcLocation = channel.Attributes["tcLocation"].Value.ToString().Trim();
                                            // A trailing comma is removed so that it does not
                                            // yield an empty last item.
                                            if (tcLocation.EndsWith(","))
                                            {
                                                tcLocation = tcLocation.Remove(tcLocation.Length - 1);
                                            }
                                            // Example: " 2, 3 ," is trimmed and loses its trailing
                                            // comma, giving the items "2" and " 3", both of which
                                            // parse.
                                            string[] items = tcLocation.Split(',');
                                            var tcLocs = new List<int>();
                                            foreach (string item in items)
                                            {
                                                // chamberDutLocation is reused here as scratch; the
                                                // row entry and channel map were already written, so
                                                // this does not change them.
                                                chamberDutLocation = ParseInt(item);
                                                if (chamberDutLocation.HasValue)
                                                {
                                                    // Numeric thermocouple locations outside 1..the
                                                    // layout's highest channel number are dropped.
                                                    if (chamberDutLocation > 0 && chamberDutLocation <= layoutChanCount)
                                                    {
                                                        tcLocs.Add(chamberDutLocation.Value);
                                                    }
                                                }
                                                else
                                                {
                                                    // An item that is not a number keeps its slot as -1.
                                                    tcLocs.Add(-1);
                                                }
                                                // At most three entries are kept, and only after an
                                                // item is added or dropped, so out-of-range items do
                                                // not count towards the three.
                                                if(tcLocs.Count == 3)
                                                {
                                                    break;
                                                }
                                            }
                                            // Example: "1,x,4,5" is cut to the first three kept
                                            // entries [1,-1,4] and then stored as [4,-1,1].
                                            tcLocs.Reverse();
                                            // A repeated channel number replaces the earlier
                                            // thermocouple list.
                                            tcLocations[channelIndex]= tcLocs.ToArray();
                                        }
                                        // Tracks the highest channel number read in this pass; it
                                        // becomes the instrument channel count.
                                        iChanCount = channelIndex > iChanCount ? channelIndex : iChanCount;
                                    }
                                }
                                // Only reached when both passes finish; the count is the highest
                                // channel number, not the number of channel elements.
                                max = iChanCount;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message is shown before loading of this chamber continues with
                            // the ivSystem nodes.
                            MessageBox.Show("Error parsing channel layout: " + ex.ToString());
                            new FenmelinException(ex);
                        }
                        
                        // Everything read inside this block replaces, rather than merges with,
                        // values from earlier ivSystem nodes.
                        if (ivSystemNodes != null)
                        {
                            // With several ivSystem nodes the last one supplies the model,
                            // address, port and reference cell.
                            foreach (XmlNode ivs in ivSystemNodes)
                            {
                                // An empty string is passed when the model attribute is missing;
                                // ParseIvSystemModel decides what that maps to.
                                ivModel = SolreNix_System.SolreNix.ParseIvSystemModel(GetAttribute(ivs, "model"));
                                // A missing address gives an empty string, which later stops the
                                // Iv101 address call.
                                ivIp = GetAttribute(ivs, "ipAddress");
                                // A port that is missing or not an integer sets ivPort to 0, not
                                // the 12345 default.
                                Int32.TryParse(GetAttribute(ivs, "port"), out ivPort);
                                // Each calibration node is parsed in its own try, so a failure
                                // keeps the configuration from an earlier node.
                                var refCellNodes = ivs.SelectNodes("./referenceCellCalibration");
                                foreach (XmlNode refCellNode in refCellNodes)
                                {
                                    try
                                    {
                                        // Double.Parse throws on a missing attribute because
                                        // GetAttribute returns an empty string, and that skips
                                        // this calibration node.
                                        var refCellIscTemperatureCoefficient = Double.Parse(GetAttribute(refCellNode, "iscTemperatureCoefficient"));
                                        var refCellIscAtCalibration = Double.Parse(GetAttribute(refCellNode, "iscAtCalibration"));
                                        var refCellVoltageAtCalibration = Double.Parse(GetAttribute(refCellNode, "voltageAtCalibration"));
                                        var refCellTemperatureAtCalibration = Double.Parse(GetAttribute(refCellNode, "temperatureAtCalibration"));
                                        var refCellIrradianceAtCalibration = Double.Parse(GetAttribute(refCellNode, "irradianceAtCalibration"));
                                        // A later calibration node that parses replaces this
                                        // object, so the last good node wins.
                                        refCellConfig = new Irradiance(
                                            refCellIscTemperatureCoefficient,
                                            refCellIscAtCalibration,
                                            refCellVoltageAtCalibration,
                                            refCellTemperatureAtCalibration,
                                            refCellIrradianceAtCalibration);
                                    }
                                    catch (Exception ex)
                                    {
                                        new FenmelinException(ex);
                                        MessageBox.Show("Error parsing Reference Cell Calibration:\n\n" + ex.ToString());
                                    }
                                }

                                // The temperature calibration block runs even when no reference
                                // cell calibration parsed; its result is then discarded.
                                try
                                {
                                    
                                    // A new calibration is built for each ivSystem node, so values
                                    // never carry over from a previous one.
                                    var customerCal = new CustomerTemperatureCalibration();
                                    //Read Rtd3WireCalibration
                                    var fourWireCalibrationNodes = ivs.SelectNodes("./rtd3WireCalibration");
                                    // With several rtd3WireCalibration nodes the last one's slope
                                    // and offset are kept.
                                    foreach (XmlNode rtdCalibrationNode in fourWireCalibrationNodes)
                                    {
                                        // A bad slope or offset throws and skips the rest of this
                                        // block, including attaching the calibration to the
                                        // reference cell.
                                        customerCal.Rtd3WireCalibration.Slope = Double.Parse(GetAttribute(rtdCalibrationNode, "slope"));
                                        customerCal.Rtd3WireCalibration.Offset = Double.Parse(GetAttribute(rtdCalibrationNode, "offset"));
                                    }

                                    //Read Rtd4WireCalibration
                                    fourWireCalibrationNodes = ivs.SelectNodes("./rtd4WireCalibration");
                                    // The same list variable is reused for the three calibration
                                    // queries.
                                    foreach (XmlNode rtdCalibrationNode in fourWireCalibrationNodes)
                                    {
                                        customerCal.Rtd4WireCalibration.Slope = Double.Parse(GetAttribute(rtdCalibrationNode, "slope"));
                                        customerCal.Rtd4WireCalibration.Offset = Double.Parse(GetAttribute(rtdCalibrationNode, "offset"));
                                    }

                                    //Read TCCalibration
                                    fourWireCalibrationNodes = ivs.SelectNodes("./tcCalibration");
                                    // Thermocouple calibration fills a separate slot from the two
                                    // RTD calibrations.
                                    foreach (XmlNode rtdCalibrationNode in fourWireCalibrationNodes)
                                    {
                                        customerCal.ThermocoupleCalibration.Slope = Double.Parse(GetAttribute(rtdCalibrationNode, "slope"));
                                        customerCal.ThermocoupleCalibration.Offset = Double.Parse(GetAttribute(rtdCalibrationNode, "offset"));
                                    }


                                    // With several device nodes the last recognised type wins.
                                    var refCellTemperatureConfigurationNodes = ivs.SelectNodes("./referenceCellTemperatureDevice");
                                    foreach (XmlNode refCellTempNode in refCellTemperatureConfigurationNodes)
                                    {
                                        // Matching is case-insensitive; an unrecognised type
                                        // leaves Configuration unchanged.
                                        switch (GetAttribute(refCellTempNode, "type").ToLower())
                                        {
                                            case "three_wire_rtd":
                                            case "rtd_3_wire":
                                                customerCal.Configuration = CustomerTemperatureConfiguration.ThreeWireRtd;
                                                break;
                                            case "four_wire_rtd":
                                            case "rtd_4_wire":
                                                customerCal.Configuration = CustomerTemperatureConfiguration.FourWireRtd;
                                                break;
                                            case "tc":
                                            case "thermocouple":
                                                customerCal.Configuration = CustomerTemperatureConfiguration.Thermocouple;
                                                break;
                                        }
                                    }
                                    // The temperature calibration is only attached when a
                                    // reference cell calibration was parsed earlier.
                                    if (refCellConfig != null)
                                    {
                                        refCellConfig.CustomerRefCellCal = customerCal;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    new FenmelinException(ex);
                                    MessageBox.Show("Error parsing Reference Cell Temperature configuration:\n\n" + ex.ToString());
                                }
                                try
                                {
                                    //Read Irradiance Calibrations
                                    var ivChannelCalibrationNode = ivs.SelectNodes("./channelCalibrations/channel");
                                    // One bad channel entry ends the loop, but calibrations
                                    // already stored before it are kept.
                                    foreach (XmlNode channelCalNode in ivChannelCalibrationNode)
                                    {
                                        // Throws on a missing or non-numeric number, which is what
                                        // stops the loop and shows the message.
                                        var ivChannel = Int32.Parse(GetAttribute(channelCalNode, "number"));
                                        var calType = GetAttribute(channelCalNode, "type");
                                        var slope = Double.Parse(GetAttribute(channelCalNode, "slope"));
                                        var offset = Double.Parse(GetAttribute(channelCalNode, "offset"));
                                        // A repeated channel number overwrites the earlier
                                        // calibration.
                                        irradianceCalibrations[ivChannel] = new CustomerTemperatureCalibration(slope, offset, calType);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    new FenmelinException(ex);
                                    MessageBox.Show("Error reading channel calibrations:\n\n" + ex.ToString());
                                }
                            }
                        }
                        // The chamber is built even when some sections failed, using whatever was
                        // parsed and the defaults for the rest.
                        var c = new Chamber(chamberArchetype, ivModel, opcControl, opcTopicName, name, ivIp, ivPort, plcIp)
                                    {
                                        IvSystemChannelCount = max,
                                        ChannelLayout = channelLayout,
                                        IvChannelToDutMapping = ivChannelMap,
                                        TcChannelToDutMapping = tcLocations
                                    };
                        // May be null when no reference cell calibration parsed.
                        c.RefCellIrradianceCalibration = refCellConfig;
                        c.CustomerIvChannelTemperatureCalibrations = irradianceCalibrations;
                        // Zero when the attribute was missing or not an integer.
                        c.NumberOfAnalogChannels = analogInputChannelCount;
                        // Light intensity is reported only when a reference cell calibration
                        // exists.
                        if (c.RefCellIrradianceCalibration != null)
                        {
                            c.HasLightIntensityInformation = true;
                        }
                        // Only an Iv101 chamber with IsStandaloneIv set and a non-empty instrument
                        // address gets the address pushed to it.
                        if (ivModel == IvSystemModelEnum.Iv101 && c.IsStandaloneIv && ivIp != "")
                        {
                            c.SetIvSysIpAddress(ivIp);
                        }
                        // Chambers are added in the order their system nodes appear in the file.
                        systems.Add(c);
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is shown here, unlike the inner handlers, which
                    // show the full exception text.
                    new FenmelinException(ex);
                    MessageBox.Show("Error loading systems from file: " + ex.Message);
                }
            }
            // Can be empty when no node is enabled or every enabled node failed.
            return systems;
        }

        /// <summary>
        /// Uses the default systems file path.
        /// </summary>
        public static List<Chamber> LoadSystemConfigurationFromFile(OpcControl opcControl)
        {
            return LoadSystemConfigurationFromFile(DefaultSystemsFilePath, opcControl);
        }

        //Parsers
        public static string GetAttribute(XmlNode node, string attribute)
        {
            // Checks every link, so a null node, a node without attributes or a missing attribute
            // all give an empty string.
            if (node != null && node.Attributes != null && node.Attributes[attribute] != null)
            {
                return node.Attributes[attribute].Value;
            }
            // Callers compare against "" or pass it to a parser, never against null.
            return "";
        }

        /// <summary>
        /// Returns null instead of throwing when the text is not an integer.
        /// </summary>
        public static int? ParseInt(string val)
        {
            int res;
            // A null string also gives null, because TryParse returns false for it.
            return Int32.TryParse(val, out res) ? res : (int?)null;
        }

    }
}
