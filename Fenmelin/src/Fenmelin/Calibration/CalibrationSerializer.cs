using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin.Calibration
{
    class CalibrationSerializer
    {
        /// <summary>
        /// Writes a calibration_set root with each control's XML appended. Any exception, including
        /// a failed write, is caught and reported to the user in a message box.
        /// </summary>
        public static void Serialize(Dictionary<CalibrationLocation, CalibrationControl> controls)
        {
            try
            {
                using (SaveFileDialog sfd = new SaveFileDialog() { DefaultExt = "xml", Filter = "XML file (*.xml)|*.xml" })
                {

                    if (DialogResult.OK == sfd.ShowDialog())
                    {
                        StringBuilder xml = new StringBuilder("<calibration_set>");
                        foreach (CalibrationControl control in controls.Values)
                        {
                            control.toXml(xml);
                        }
                        xml.Append("\r\n</calibration_set>");
                        File.WriteAllText(sfd.FileName, xml.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Calibrations could not be saved: " + ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        public static void Deserialize(Dictionary<CalibrationLocation, CalibrationControl> CalibrationControls)
        {
            try
            {
                using (OpenFileDialog sfd = new OpenFileDialog() { DefaultExt = "xml", Filter = "XML file (*.xml)|*.xml" })
                {

                    if (DialogResult.OK == sfd.ShowDialog())
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, external DTDs and entities are not fetched during
                        // Load.
                        doc.XmlResolver = null;

                        doc.Load(sfd.FileName);

                        XmlNodeList locationNodes = doc.DocumentElement.SelectNodes("./calibration");
                        // If all 10 are common then Voltage, otherwise Irradiance
                        bool allCommon = locationNodes.Count < 10;

                        // Locations not present in the dictionary are skipped. A node without a
                        // location attribute throws, and the load ends with the error shown.
                        foreach (XmlNode xmlNode in locationNodes)
                        {
                            CalibrationLocation location = CalibrationLocation.GetLocation(xmlNode.Attributes["location"].InnerText, allCommon);
                            if (CalibrationControls.ContainsKey(location))
                                CalibrationControls[location].loadFromXml(xmlNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Calibrations could not be loaded: " + ex.Message, "Load failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

    }
}
