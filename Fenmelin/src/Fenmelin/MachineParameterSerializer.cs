/*
 * Saves a Chamber's machine parameters to an XML file and loads them back into a Chamber.
 * serialize reads each group through the chamber's getters and writes it under a ChamberParameters
 * root; LoadIntensityProfile and BallastGridForm write the profile and ballast sections.
 * deserialize loads the file and passes each group back through the chamber's setters, several of
 * which send the values to the PLC. Sections are found by XPath under the root, so their order in
 * the file does not matter. The element and attribute names each writer uses must match the ones
 * its loader selects.
 */
using System.Windows.Forms;
using System.Xml;
using System;
using Fenmelin.PLC;

namespace Fenmelin
{
    class MachineParameterSerializer
    {
        private Chamber chamber;

        public MachineParameterSerializer(Chamber chamber)
        {
            this.chamber = chamber;
        }

        /// <summary>
        /// Sections are written in the order profiles, ballasts, sensors, thermocouples, setpoints,
        /// IV system. Nothing here catches exceptions, so a failing getter or the thermocouple
        /// length check leaves the method with the writer still open.
        /// </summary>
        public static void serialize(string fileName, Chamber chamber)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Creates the file, or overwrites it if it already exists.
            XmlWriter xw = XmlWriter.Create(fileName, settings);
            xw.WriteStartDocument();
            xw.WriteStartElement("ChamberParameters");

            getProfilesXml(xw, chamber);
            getBallastsXml(xw, chamber);
            getSensorsXml(xw, chamber);
            getThermocoupleOffsetsXml(xw, chamber);
            getSetpointsXml(xw, chamber);
            getIvIpAddress(xw, chamber);


            xw.WriteEndElement();
            xw.WriteEndDocument();
            // Close flushes the buffered output; without it the end of the document may never
            // reach the file.
            xw.Close();
        }

        public static void deserialize(string fileName, Chamber chamber)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities named in the
            // file while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);

            // Profiles go first, through LoadIntensityProfile. The remaining groups are
            // independent of each other, and each loader skips or tolerates its own missing
            // section as described on it.
            LoadIntensityProfile.loadProfilesFromFile(xmlDoc, chamber, null, ".");

            loadBallastAddresses(xmlDoc, chamber);
            loadSensors(xmlDoc, chamber);
            loadThermocouples(xmlDoc, chamber);
            loadSetpoints(xmlDoc, chamber);
            loadIvSystemSettings(xmlDoc, chamber);
        }

        /// <summary>
        /// Only the first IvSystem element is used. If its ipAddress attribute is missing,
        /// getAttribute yields an empty string and that empty value is still sent to the chamber.
        /// </summary>
        private static void loadIvSystemSettings(XmlDocument xmlDoc, Chamber chamber)
        {
            XmlNodeList ivIpAddress = xmlDoc.DocumentElement.SelectNodes("./IvSystem");
            if(ivIpAddress.Count > 0)
            {
                string ipAddress = getAttribute(ivIpAddress[0], "ipAddress");
                chamber.SetIvSysIpAddress(ipAddress);
            }
        }

        /// <summary>
        /// Each setpoint is applied only when its parsed value is above zero. A missing element
        /// gives -1, so it is skipped as well, and the chamber keeps its current value. For
        /// example, temp="0" on OvertempWarning changes nothing.
        /// </summary>
        private static void loadSetpoints(XmlDocument xmlDoc, Chamber chamber)
        {
            XmlElement root = xmlDoc.DocumentElement;
            XmlNode setpoints = root.SelectSingleNode("./Setpoints");
            if(setpoints == null)
            {
                return; //nothing to load from file
            }
            // These paths are evaluated from the root, not from the setpoints node found above, so
            // they also work when there are several Setpoints elements.
            XmlNodeList warningNodes = root.SelectNodes("./Setpoints/OvertempWarning");
            XmlNodeList faultNodes = root.SelectNodes("./Setpoints/OvertempFault");
            XmlNodeList defaultSetpointNodes = root.SelectNodes("./Setpoints/DefaultChamberSetpoint");
            XmlNodeList maxDutTemperaturenodes = root.SelectNodes("./Setpoints/IndividualDutOvertemp");
            XmlNodeList maxDutDeltaTempNodes = root.SelectNodes("./Setpoints/MaxDutDeltaTemperature");
            XmlNodeList exhaustFanSafetyTempNodes = root.SelectNodes("./Setpoints/ExhaustFanSafetyTemp");

            
            int warnSetpoint = getTempAttribute(warningNodes);
            int faultSetpoint = getTempAttribute(faultNodes);
            int chamberSetpoint = getTempAttribute(defaultSetpointNodes);
            int dutTemperature = getTempAttribute(maxDutTemperaturenodes);
            int maxDutDeltaTemp = getTempAttribute(maxDutDeltaTempNodes);
            int exhaustFanSafetyTemp = getTempAttribute(exhaustFanSafetyTempNodes);

            if (warnSetpoint  > 0)
                chamber.SetOvertempWarningSetpoint(warnSetpoint);

            if (faultSetpoint > 0)
                chamber.SetOvertempFaultSetpoint(faultSetpoint);

            if (chamberSetpoint > 0)
                chamber.SetDefaultChamberTempSetpoint(chamberSetpoint);

            if (dutTemperature > 0)
                chamber.SetIndividualDutOvertemp(dutTemperature);

            if (maxDutDeltaTemp > 0)
                chamber.SetMaxDutDeltaTemperature(maxDutDeltaTemp);

            if (exhaustFanSafetyTemp > 0)
                chamber.SetExhaustFanSafetyTemp(exhaustFanSafetyTemp);
            
        }

        /// <summary>
        /// Returns -1 for an empty list; with duplicates the last node wins. For example, two
        /// OvertempFault nodes with temp 80 and 90 give 90. A node without a temp attribute, or
        /// with text Int32.Parse rejects, throws instead of being skipped.
        /// </summary>
        private static int getTempAttribute(XmlNodeList nodeList)
        {

            int tempVal = -1;
            foreach (XmlNode node in nodeList)
            {
                tempVal = Int32.Parse(node.Attributes["temp"].Value.ToString());
            }

            return tempVal;
        }

        /// <summary>
        /// The array length is the number of Ballast nodes, and each node's offset attribute picks
        /// its slot. Offsets must lie in 0..count-1 or the store throws. A repeated offset
        /// overwrites, and the slot it leaves unfilled stays 0: offsets 0, 1, 1 leave index 2 at 0.
        /// Unlike the sensor and thermocouple loaders, an empty section still sends a zero-length
        /// array to the PLC.
        /// </summary>
        private static void loadBallastAddresses(XmlDocument xmlDoc, Chamber chamber)
        {
            XmlNodeList ballastNodes = xmlDoc.DocumentElement.SelectNodes("./Ballasts/Ballast");
                
                short[] ballastAddresses = new short[ballastNodes.Count];

            foreach (XmlNode ballastNode in ballastNodes)
            {
                int ballastOffset = Int32.Parse(ballastNode.Attributes["offset"].Value.ToString());
                short ballastAddress = Int16.Parse(ballastNode.Attributes["address"].Value.ToString());
                ballastAddresses[ballastOffset] = ballastAddress;
            }

            chamber.SetBallastAddressesOnPlc(ballastAddresses);
        }

        private static void loadSensors(XmlDocument xmlDoc, Chamber chamber)
        {
            XmlNodeList sensorNodes = xmlDoc.DocumentElement.SelectNodes("./Sensors/Sensor");
            // With no sensors in the file, the PLC's sensor addresses are left untouched.
            if(sensorNodes.Count == 0)
            {
                return;
            }
            short[] sensorAddresses = new short[sensorNodes.Count];

            foreach (XmlNode sensorNode in sensorNodes)
            {
                // The index attribute selects the slot, with the same range, overwrite and
                // zero-gap rules as the ballast offsets.
                int sensorOffset = Int32.Parse(sensorNode.Attributes["index"].Value.ToString());
                short sensorAddress = Int16.Parse(sensorNode.Attributes["address"].Value.ToString());
                sensorAddresses[sensorOffset] = sensorAddress;
            }

            chamber.SetSensorAddressesOnPlc(sensorAddresses);
        }

        private static void loadThermocouples(XmlDocument xmlDoc, Chamber chamber)
        {
            XmlNodeList thermocoupleNodes = xmlDoc.DocumentElement.SelectNodes("./Thermocouples/Thermocouple");
            if (thermocoupleNodes.Count == 0)
            {
                return;
            }
            // The three arrays are parallel, all indexed by each node's index attribute. Every
            // Thermocouple node must carry index, scale, offset and quadratic, or parsing throws
            // before anything reaches the PLC.
            ThermocoupleCalibrations thermocouples = new ThermocoupleCalibrations();
            thermocouples.scaleTerms = new float[thermocoupleNodes.Count];
            thermocouples.offsetTerms = new float[thermocoupleNodes.Count];
            thermocouples.quadraticTerms = new float[thermocoupleNodes.Count];

            foreach (XmlNode thermocoupleNode in thermocoupleNodes)
            {
                int index = Int32.Parse(thermocoupleNode.Attributes["index"].Value.ToString());
                // float.Parse uses the current culture, matching the culture-dependent ToString
                // used when the file is written.
                float scale = float.Parse(thermocoupleNode.Attributes["scale"].Value.ToString());
                float offset = float.Parse(thermocoupleNode.Attributes["offset"].Value.ToString());
                float quadratic = float.Parse(thermocoupleNode.Attributes["quadratic"].Value.ToString());
                thermocouples.scaleTerms[index] = scale;
                thermocouples.offsetTerms[index] = offset;
                thermocouples.quadraticTerms[index] = quadratic;
            }

            chamber.SetThermocoupleCalibrationsOnPlc(thermocouples);
        }

        /// <summary>
        /// Returns an empty string rather than null when the attribute is absent, so callers can
        /// pass the result on without a null check.
        /// </summary>
        private static string getAttribute(XmlNode node, string attribute)
        {
            string attr = "";
            if (node.Attributes[attribute] != null)
            {
                return node.Attributes[attribute].Value.ToString();
            }
            return attr;
        }

        private static void getProfilesXml(XmlWriter writer, Chamber chamber)
        {
            LoadIntensityProfile.writeProfiles(writer, chamber, null);
        }



        private static void getBallastsXml(XmlWriter writer, Chamber chamber)
        {
            BallastGridForm.writeBallastAddresses(writer, chamber);
        }

        private static void getThermocoupleOffsetsXml(XmlWriter writer, Chamber chamber)
        {
            ThermocoupleCalibrations cals = chamber.GetThermocoupleCalibrations();
            // A length mismatch throws here, before any Thermocouples element is written. The loop
            // bound is the scale array's length.
            if(cals.offsetTerms.Length != cals.scaleTerms.Length)
            {
                throw new Exception("Error reading thermocouples from plc.");
            }
            writer.WriteStartElement("Thermocouples");
            for(int i = 0; i < cals.scaleTerms.Length; i++)
            {
                writer.WriteStartElement("Thermocouple");
                // The index written is the loop position, so reloading fills the arrays densely in
                // the same order.
                writer.WriteStartAttribute("index");
                writer.WriteString(i.ToString());
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("offset");
                writer.WriteString(cals.offsetTerms[i].ToString());
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("scale");
                writer.WriteString(cals.scaleTerms[i].ToString());
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("quadratic");
                writer.WriteString(cals.quadraticTerms[i].ToString());
                writer.WriteEndAttribute();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private static void getIvIpAddress(XmlWriter writer, Chamber chamber)
        {
            // No WriteEndAttribute is called. WriteEndElement closes the open ipAddress attribute
            // before closing the element.
            writer.WriteStartElement("IvSystem");
            writer.WriteStartAttribute("ipAddress");
            writer.WriteString(chamber.GetIvSysIpAddress());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each value becomes its own element with a temp attribute, using the names loadSetpoints
        /// selects. Reloading parses them with Int32.Parse and applies only values above zero.
        /// </summary>
        private static void getSetpointsXml(XmlWriter writer, Chamber chamber)
        {
            writer.WriteStartElement("Setpoints");

            writer.WriteStartElement("OvertempWarning");
            writer.WriteStartAttribute("temp");
            writer.WriteString(chamber.GetOvertempWarningSetpoint().ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("OvertempFault");
            writer.WriteStartAttribute("temp");
            writer.WriteString(chamber.GetOvertempFaultSetpoint().ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("DefaultChamberSetpoint");
            writer.WriteStartAttribute("temp");
            writer.WriteString(chamber.GetDefaultTemperatureSetpoint().ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("IndividualDutOvertemp");
            writer.WriteStartAttribute("temp");
            writer.WriteString(chamber.GetIndividialDutOvertemp().ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("MaxDutDeltaTemperature");
            writer.WriteStartAttribute("temp");
            writer.WriteString(chamber.GetMaxDutDeltaTemperature().ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ExhaustFanSafetyTemp");
            writer.WriteStartAttribute("temp");
            writer.WriteString(chamber.GetExhaustFanSafetyTemp().ToString());
            writer.WriteEndElement();
                      
            writer.WriteEndElement();


        }

        private static void getSensorsXml(XmlWriter writer, Chamber chamber)
        {
            short[] sensorAddresses = chamber.GetSensorAddresses();
            writer.WriteStartElement("Sensors");
            // As with thermocouples, the index written is the array position, so loadSensors
            // rebuilds the same array.
            for(int i = 0; i < sensorAddresses.Length; i++)
            {
                writer.WriteStartElement("Sensor");
                writer.WriteStartAttribute("index");
                writer.WriteString(i.ToString());
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("address");
                writer.WriteString(sensorAddresses[i].ToString());
                writer.WriteEndAttribute();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }



    }
}
