/*
 * Reads a module calibration file that the user picks in an open-file dialog, and turns the XML
 * root element's attributes into a map from register to raw text value. Attributes of an
 * "Extended" child element are first copied onto the root, so a single lookup covers both places.
 * The serial number comes from its own attribute. Every other attribute name comes from the
 * RDE_Calibration table keys and is mapped to a register by LookupRegister. Values stay as strings
 * and are converted only when written to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Fenmelin.Modbus.Rde300Registers;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin.RDE_Client
{
    public class PvDeviceCalibrationFile
    {
        /// <summary>
        /// Value stays as text; the serial number is written as-is and other values are parsed as
        /// floats when written.
        /// </summary>
        public class RdeCalFileInfo
        {
            public string Value;
            public RegisterAddress Address;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or when an error occurs before the dictionary
        /// exists. A later error shows a message and returns the entries gathered so far.
        /// </summary>
        public static Dictionary<RegisterAddress, RdeCalFileInfo> LoadMcfFile()
        {
            Dictionary<RegisterAddress, RdeCalFileInfo> dic = null;
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Module Calibration File (*.mcf)|*.mcf";
                if (DialogResult.OK != dlg.ShowDialog())
                    return null;

                XmlDocument doc = new XmlDocument();
                // Stops XmlDocument from resolving external resources while loading.
                doc.XmlResolver = null;
                doc.Load(dlg.FileName);

                XmlElement root = doc.DocumentElement;
                if (root.HasChildNodes)
                {
                    //Capture Extended Module Parameters, move to root element for easier capture later
                    if (root["Extended"] != null)
                    {
                        // ToList copies the attributes before the loop, so it does not walk a
                        // collection that Append can change. An Extended attribute replaces any
                        // root attribute with the same name.
                        foreach (XmlAttribute attribute in root["Extended"].Attributes.Cast<XmlAttribute>().ToList())
                            root.Attributes.Append(attribute);
                    }
                }


                dic = new Dictionary<RegisterAddress, RdeCalFileInfo>();

                const string snFileName = "moduleSerialNumber";
                if (root.HasAttribute(snFileName))
                {
                    var fileInfo = new RdeCalFileInfo
                    {
                        Value = root.Attributes[snFileName].Value.ToString()
                    };

                    fileInfo.Address = RegisterAddress.RefModuleSn;
                    dic[fileInfo.Address] = fileInfo;
                }

                var calTable = new RDE_Calibration();
                // Keys that LookupRegister cannot map throw, and the catch handles each item on
                // its own, so the remaining keys are still read.
                foreach (var item in calTable.CalibrationTable)
                {
                    try
                    {
                        if (root.HasAttribute(item.Key))
                        {
                            XmlAttribute attribute = root.Attributes[item.Key];
                            var fileInfo = new RdeCalFileInfo
                            {
                                Value = attribute.Value.ToString()
                            };
                            fileInfo.Address = LookupRegister(item.Key);
                            dic[fileInfo.Address] = fileInfo;
                        }
                    }
                    catch (Exception ex)
                    {
                        new FenmelinException(ex);
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error reading file: \n" + ex.ToString());
            }
            return dic;
        }

        private static RegisterAddress LookupRegister(string fileName)
        {
            // Matching ignores case, so "Isc_Cal" maps to IscRef.
            switch (fileName.ToLowerInvariant())
            {
                case "moduleserialnumber":
                    return RegisterAddress.RefModuleSn;
                case "isc_tempco":
                    return RegisterAddress.IscTemperatureCoefficient;
                case "isc_cal":
                    return RegisterAddress.IscRef;
                case "pmax_cal":
                    return RegisterAddress.PmaxRef;
                case "voc_ref":
                    return RegisterAddress.VocRef;
                case "irradiance_cal":
                    return RegisterAddress.IrradianceRef;
                case "temp_cal":
                    return RegisterAddress.TempRef;
                case "pmax_tempco":
                    return RegisterAddress.PmaxTemperatureCoefficient;
                case "voc_tempco":
                    return RegisterAddress.VocTemperatureCoefficient;
                case "noct":
                    return RegisterAddress.Noct;
                case "voc_noct":
                    return RegisterAddress.VocNoct;
                case "cable_resistance":
                    return RegisterAddress.CableResistance;
            }

            // Any name not listed above throws, which the caller catches item by item.
            throw new NullReferenceException("RDE Register not supported by client: " + fileName);
        }
    }
}
