using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Saves a legacy RDE's calibration table to an XML file the user picks, and loads one back by
    /// the items' names.
    /// </summary>
    public static class RDECalibrationSerialization
    {
        public static void SaveCalibrationTable(RDE_Calibration calibration)
        {
            using (var dialog = new SaveFileDialog { DefaultExt = "xml", Filter = "XML file (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                var doc = new XmlDocument();
                XmlElement root = doc.CreateElement("rde_calibration");
                root.SetAttribute("channel", calibration.Channel.ToString(CultureInfo.InvariantCulture));
                foreach (RDE_CalibrationItem item in calibration.CalibrationTable.Values)
                {
                    XmlElement node = doc.CreateElement("item");
                    node.SetAttribute("name", item.DataName);
                    node.SetAttribute("value", item.Value.ToString("R", CultureInfo.InvariantCulture));
                    root.AppendChild(node);
                }
                doc.AppendChild(root);
                doc.Save(dialog.FileName);
            }
        }

        /// <summary>
        /// Replaces the table with a new one of the given kind that holds the file's values; items
        /// the file does not name keep their defaults.
        /// </summary>
        public static void loadCalibrationFile(ref RDE_Calibration calibration, bool isRDE100or200)
        {
            using (var dialog = new OpenFileDialog { DefaultExt = "xml", Filter = "XML file (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(dialog.FileName);
                var loaded = new RDE_Calibration(isRDE100or200) { Channel = calibration.Channel };
                foreach (XmlElement node in doc.DocumentElement.SelectNodes("./item"))
                {
                    RDE_CalibrationItem item;
                    if (loaded.CalibrationTable.TryGetValue(node.GetAttribute("name"), out item))
                        item.Value = double.Parse(node.GetAttribute("value"), CultureInfo.InvariantCulture);
                }
                calibration = loaded;
            }
        }
    }
}
