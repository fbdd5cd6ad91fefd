using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Fenmelin.Modbus;
using RegisterAddress = Fenmelin.Modbus.Rde300Registers.RegisterAddress;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Exports the device's settings registers to an XML file and imports such a file back into
    /// the device. The registers handled are those whose export types the user may handle:
    /// customer specific ones for everybody, plus part type and device specific ones when internal,
    /// on the system channel and each PV channel the part number has. Hidden import-only registers
    /// are written when a file holds them but are never exported. The file holds one
    /// &lt;register name address channel value/&gt; element per register, the layout of
    /// RdeRegister.ExportValue, with numbers in invariant culture and byte arrays in hex. Import
    /// writes with the device in Engineering mode, releases the write lock only for device
    /// specific registers, and writes the network addresses last. Refresh lists the current
    /// values.
    /// </summary>
    public class RdeSettingsImportExport : Rde300Control
    {
        private const string FileFilter = "Xml Files (*.xml)|*.xml|All Files (*.*)|*.*";

        private readonly Rde300Registers _registers = new Rde300Registers();
        private readonly HashSet<RdeRegisterExportType> _exportTypes;
        /// <summary>
        /// Starts true so the first showing loads the list; after that only the buttons reload it.
        /// </summary>
        private bool _dirty = true;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxSettings;
        private ListView listViewSettings;
        private Button buttonRefresh;
        private Button buttonExport;
        private Button buttonImport;

        public RdeSettingsImportExport(Rde300Client client, bool isInternal)
            : base(client)
        {
            _exportTypes = new HashSet<RdeRegisterExportType> { RdeRegisterExportType.CustomerSpecific };
            if (isInternal)
            {
                _exportTypes.Add(RdeRegisterExportType.PartTypeSpecific);
                _exportTypes.Add(RdeRegisterExportType.DeviceSpecific);
            }
            InitializeComponent();
            groupBoxSettings.Text = "Settings (" + string.Join(", ", _exportTypes) + ")";

            VisibleChanged += (s, e) =>
            {
                if (_dirty && Visible)
                {
                    buttonRefresh_Click(s, e);
                    _dirty = false;
                }
            };
        }

        #region Register selection

        private bool CanExport(RdeRegister register)
        {
            return register.ExportTypes != null
                && !register.ExportTypes.Contains(RdeRegisterExportType.HiddenImportOnly)
                && register.ExportTypes.Overlaps(_exportTypes);
        }

        private bool CanImport(RdeRegister register)
        {
            return register.ExportTypes != null
                && (register.ExportTypes.Contains(RdeRegisterExportType.HiddenImportOnly) || register.ExportTypes.Overlaps(_exportTypes));
        }

        /// <summary>
        /// PV channels of the connected device, from the first 9 characters of its PCBA part number.
        /// </summary>
        private int ReadChannelCount()
        {
            string pcbaPn = ft.ReadRegister<string>(0, RegisterAddress.PcbaPn);
            if (pcbaPn != null && pcbaPn.Length > 9)
                pcbaPn = pcbaPn.Substring(0, 9);
            return Rde300PartTypes.NumberOfChannels(pcbaPn);
        }

        /// <summary>
        /// Reads every exportable register of channel 0 and of the device's PV channels. Registers
        /// the device did not answer are left out.
        /// </summary>
        private List<Tuple<int, RdeRegister, object>> ReadSettings()
        {
            int channelCount = ReadChannelCount();
            var result = new List<Tuple<int, RdeRegister, object>>();
            for (int channel = 0; channel <= channelCount; channel++)
            {
                var toRead = _registers.RegisterMap[channel].Values.Where(CanExport).ToList();
                if (toRead.Count == 0)
                    continue;

                // One read per channel; ReadRegisters sorts the list it is given, so it gets a copy.
                var values = ft.ReadRegisters(toRead.ToList());
                foreach (var register in toRead)
                {
                    object value;
                    if (values.TryGetValue(register, out value) && value != null)
                    {
                        result.Add(Tuple.Create(channel, register, value));
                    }
                }
            }
            return result;
        }

        private void ShowSettings(IEnumerable<Tuple<int, RdeRegister, object>> settings)
        {
            listViewSettings.BeginUpdate();
            listViewSettings.Items.Clear();
            foreach (var setting in settings)
            {
                listViewSettings.Items.Add(new ListViewItem(new[]
                {
                    setting.Item1 == 0 ? "System" : setting.Item1.ToString(),
                    setting.Item2.Name,
                    FormatValue(setting.Item3)
                }));
            }
            listViewSettings.EndUpdate();
        }

        #endregion

        #region Value conversion

        private static string FormatValue(object value)
        {
            if (value is byte[])
                return BitConverter.ToString((byte[])value);
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses a file value back to the register's type. Byte arrays are hex, optionally
        /// separated by '-', ':' or spaces; comma-separated decimals, as RdeRegister.ExportValue
        /// writes them, are accepted too. Throws FormatException or OverflowException on a bad
        /// value.
        /// </summary>
        private static object ParseValue(RdeRegister register, string text)
        {
            var invariant = CultureInfo.InvariantCulture;
            Type type = register.Type;
            if (type == typeof(float))
                return float.Parse(text, NumberStyles.Float, invariant);
            if (type == typeof(UInt16))
                return UInt16.Parse(text, NumberStyles.Integer, invariant);
            if (type == typeof(Int16))
                return Int16.Parse(text, NumberStyles.Integer, invariant);
            if (type == typeof(UInt32))
                return UInt32.Parse(text, NumberStyles.Integer, invariant);
            if (type == typeof(bool))
                return bool.Parse(text.Trim());
            if (type == typeof(string))
            {
                // The text and its terminating zero must fit in the register's span.
                if (Encoding.Default.GetByteCount(text) + 1 > register.Length * 2)
                    throw new FormatException("text longer than " + (register.Length * 2 - 1) + " bytes");
                return text;
            }
            if (type == typeof(byte[]))
            {
                byte[] bytes;
                if (text.Contains(","))
                {
                    bytes = text.Split(',').Select(s => byte.Parse(s.Trim(), NumberStyles.Integer, invariant)).ToArray();
                }
                else
                {
                    string hex = new string(text.Where(c => c != '-' && c != ':' && !char.IsWhiteSpace(c)).ToArray());
                    if (hex.Length % 2 != 0)
                        throw new FormatException("odd number of hex digits");
                    bytes = Enumerable.Range(0, hex.Length / 2).Select(i => byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, invariant)).ToArray();
                }
                if (bytes.Length != register.Length * 2)
                    throw new FormatException("expected " + register.Length * 2 + " bytes");
                return bytes;
            }
            throw new FormatException("type " + type + " cannot be imported");
        }

        #endregion

        #region Import and export

        /// <summary>
        /// One &lt;register name address channel value/&gt; element per setting under a
        /// &lt;registers&gt; root.
        /// </summary>
        private static XmlDocument ToXml(List<Tuple<int, RdeRegister, object>> settings)
        {
            var xml = new XmlDocument();
            XmlElement root = xml.CreateElement("registers");
            xml.AppendChild(root);
            foreach (var setting in settings)
            {
                XmlElement node = xml.CreateElement("register");
                node.SetAttribute("name", setting.Item2.Name);
                node.SetAttribute("address", ((int)setting.Item2.Address).ToString(CultureInfo.InvariantCulture));
                node.SetAttribute("channel", setting.Item1.ToString(CultureInfo.InvariantCulture));
                node.SetAttribute("value", FormatValue(setting.Item3));
                root.AppendChild(node);
            }
            return xml;
        }

        /// <summary>
        /// The settings of a file that may be written to a device with channelCount PV channels.
        /// Each element is checked on its own; a bad one is added to skipped with the reason, and
        /// the rest are still returned.
        /// </summary>
        private List<Tuple<RdeRegister, object>> FromXml(XmlDocument xml, int channelCount, List<string> skipped)
        {
            var toWrite = new List<Tuple<RdeRegister, object>>();
            foreach (XmlElement node in xml.SelectNodes("//register"))
            {
                string label = string.Format("{0} (channel {1})", node.GetAttribute("name"), node.GetAttribute("channel"));
                int channel, address;
                SortedDictionary<RegisterAddress, RdeRegister> map;
                RdeRegister register;
                if (!int.TryParse(node.GetAttribute("channel"), NumberStyles.Integer, CultureInfo.InvariantCulture, out channel)
                    || !int.TryParse(node.GetAttribute("address"), NumberStyles.Integer, CultureInfo.InvariantCulture, out address)
                    || !_registers.RegisterMap.TryGetValue(channel, out map)
                    || !map.TryGetValue((RegisterAddress)address, out register))
                {
                    skipped.Add(label + ": unknown register");
                }
                else if (!CanImport(register))
                {
                    skipped.Add(label + ": not permitted");
                }
                else if (channel > channelCount)
                {
                    skipped.Add(label + ": channel not present on this device");
                }
                else
                {
                    try
                    {
                        toWrite.Add(Tuple.Create(register, ParseValue(register, node.GetAttribute("value"))));
                    }
                    catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                    {
                        skipped.Add(label + ": invalid value, " + ex.Message);
                    }
                }
            }

            return toWrite;
        }

        /// <summary>
        /// Writes the settings with the device in Engineering mode. The network addresses are
        /// written last, the IP address after all others, so a change of address cannot cut off
        /// the remaining writes. The write lock is released only when a device specific register
        /// is written.
        /// </summary>
        private void WriteSettings(List<Tuple<RdeRegister, object>> toWrite)
        {
            var ordered = toWrite.OrderBy(t => t.Item1.Address == RegisterAddress.IpAddress ? 2
                : t.Item1.Address == RegisterAddress.SubnetMask || t.Item1.Address == RegisterAddress.Gateway || t.Item1.Address == RegisterAddress.MacAddress ? 1 : 0).ToList();
            bool unlock = ordered.Any(t => t.Item1.ExportTypes.Contains(RdeRegisterExportType.DeviceSpecific));

            var mode = ft.ReadSystemMode();
            if (mode == RDE.RDEMode.Automatic)
            {
                ft.SetSystemMode(RDE.RDEMode.Engineering);
            }
            bool wasLocked = unlock && ft.IsCalibrationLocked();
            try
            {
                if (unlock)
                {
                    ft.SetWriteLock(false);
                }
                foreach (var item in ordered)
                {
                    ft.WriteRegister(item.Item1, item.Item2);
                }
            }
            finally
            {
                // The lock and mode are put back even when a write fails part way.
                if (unlock)
                {
                    ft.SetWriteLock(wasLocked);
                }
                if (mode == RDE.RDEMode.Automatic)
                {
                    ft.SetSystemMode(RDE.RDEMode.Automatic);
                }
            }
        }

        #endregion

        #region Event handlers

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            listViewSettings.Items.Clear();
            HandleRdeAction(() => ShowSettings(ReadSettings()));
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            string fileName;
            using (var dialog = new SaveFileDialog { Filter = FileFilter, DefaultExt = "xml", FileName = "RDE Settings.xml" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }

            List<Tuple<int, RdeRegister, object>> settings = null;
            if (!HandleRdeAction(() => settings = ReadSettings()))
                return;
            ShowSettings(settings);

            try
            {
                ToXml(settings).Save(fileName);
                MessageBox.Show(string.Format("{0} settings exported to {1}.", settings.Count, fileName), "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not save the settings file: " + ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            var xml = new XmlDocument();
            string fileName;
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            try
            {
                xml.Load(fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not read the settings file: " + ex.Message, "Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int channelCount = 0;
            if (!HandleRdeAction(() => channelCount = ReadChannelCount()))
                return;

            var skipped = new List<string>();
            var toWrite = FromXml(xml, channelCount, skipped);

            string skippedText = skipped.Count == 0 ? "" : string.Format("\n\n{0} entries are skipped:\n{1}{2}", skipped.Count,
                string.Join("\n", skipped.Take(15)), skipped.Count > 15 ? "\n..." : "");
            if (toWrite.Count == 0)
            {
                MessageBox.Show("The file holds no settings that can be imported." + skippedText, "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (DialogResult.Yes != MessageBox.Show(string.Format("Write {0} settings from {1} to the RDE?{2}", toWrite.Count, fileName, skippedText), "Verify Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            if (HandleRdeAction(() => WriteSettings(toWrite)))
            {
                MessageBox.Show(string.Format("{0} settings written to the RDE.", toWrite.Count), "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Reads back so the list shows what the device now holds.
            buttonRefresh_Click(sender, e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBoxSettings = new GroupBox();
            listViewSettings = new ListView();
            buttonRefresh = new Button();
            buttonExport = new Button();
            buttonImport = new Button();
            groupBoxSettings.SuspendLayout();
            SuspendLayout();
            // groupBoxSettings
            groupBoxSettings.Controls.Add(listViewSettings);
            groupBoxSettings.Location = new Point(13, 12);
            groupBoxSettings.Name = "groupBoxSettings";
            groupBoxSettings.Size = new Size(560, 390);
            groupBoxSettings.TabStop = false;
            // listViewSettings
            listViewSettings.Columns.Add("Channel", 60);
            listViewSettings.Columns.Add("Register", 250);
            listViewSettings.Columns.Add("Value", 200);
            listViewSettings.FullRowSelect = true;
            listViewSettings.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewSettings.Location = new Point(10, 20);
            listViewSettings.Name = "listViewSettings";
            listViewSettings.Size = new Size(540, 360);
            listViewSettings.View = View.Details;
            // buttonRefresh
            buttonRefresh.Location = new Point(30, 415);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(75, 37);
            buttonRefresh.TabIndex = 1;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // buttonExport
            buttonExport.Location = new Point(125, 415);
            buttonExport.Name = "buttonExport";
            buttonExport.Size = new Size(75, 37);
            buttonExport.TabIndex = 2;
            buttonExport.Text = "Export...";
            buttonExport.UseVisualStyleBackColor = true;
            buttonExport.Click += new EventHandler(buttonExport_Click);
            // buttonImport
            buttonImport.Location = new Point(220, 415);
            buttonImport.Name = "buttonImport";
            buttonImport.Size = new Size(75, 37);
            buttonImport.TabIndex = 3;
            buttonImport.Text = "Import...";
            buttonImport.UseVisualStyleBackColor = true;
            buttonImport.Click += new EventHandler(buttonImport_Click);
            // RdeSettingsImportExport
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(groupBoxSettings);
            Controls.Add(buttonRefresh);
            Controls.Add(buttonExport);
            Controls.Add(buttonImport);
            Name = "RdeSettingsImportExport";
            Size = new Size(590, 470);
            groupBoxSettings.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
