/*
 * Runs a Windows Forms window that talks to a measuring device over Modbus RTU on a serial port.
 * Connecting creates a ModbusRTUClient stored in _client and checks an identity register. It then
 * reads the firmware version and serial number, and every other handler reads or writes registers
 * through that same client. Selecting a tab drives loading: the calibration tab rebuilds
 * CalibrationTable and fills a grid from device registers, and the settings tab loads address,
 * baud, format and analog-output values. Writes to stored settings go through writeRefCellFlash,
 * which runs off the UI thread, may first send unlock sequences chosen from the firmware version
 * read at connect, and then pauses. Changing the communication settings either reconnects with the
 * new values or asks for a power cycle on older firmware.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Fenmelin;
using Fenmelin.Modbus;
using Fenmelin.ImportExportXML;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Ref_Cell_Client
{
    public partial class RefCellMain : Form
    {
        /// <summary>
        /// The one Modbus connection shared by every handler. It is null until the first connect
        /// and is replaced on each later connect.
        /// </summary>
        private ModbusRTUClient _client;
        static private ushort MAX_BAUD_RATE_INDEX = 3;
        static private ushort MAX_DATA_FORMAT_INDEX = 3;
        /// <summary>
        /// Set in buttonConnect_Click from the firmware build number. When true, writeRefCellFlash
        /// sends an unlock sequence before writes to the settings and calibration register ranges.
        /// </summary>
        static private bool RefCellFlashUnlockRequired = false;

        /// <summary>
        /// Maps each calibration name to its item (register, value type, units, size). The keys
        /// must match the strings loadCalibrationFromHardware looks up, so renaming one means
        /// renaming both. createCalibrationTable rebuilds it each time the Advanced tab is
        /// selected.
        /// </summary>
        public Dictionary<string, ModbusCalibrationItem> CalibrationTable = new Dictionary<string, ModbusCalibrationItem> { };

        private bool _dirtyCal = false;
        private bool _deviceConnected = false;
        public RefCellMain()
        {
            // InitializeComponent must run first because initUI fills and removes controls that
            // the designer code creates.
            InitializeComponent();
            initUI();
        }

        private void initUI()
        {
            // getConfiguration only prints the app settings to the console; nothing it reads is
            // kept.
            getConfiguration();
            getComPorts();
            
            setFormats();

            // set version info
            labelVersion.Text = Regex.Replace(FenmelinVersion.GetVersion(), @"(\d*\.\d*\.\d*\.)\d*", "$1") + getSubversionRevision();
            // hide some development UI
            string key = System.Configuration.ConfigurationManager.AppSettings["INTERNAL"];
            // The development tabs stay only when the INTERNAL app setting matches the key,
            // ignoring case. A missing setting also removes them.
            if (key == null || key.ToLower() != "letmein") // for release versions, don't show this tab
            {
                UIControlTab.TabPages.Remove(Advanced);
                UIControlTab.TabPages.Remove(Debug);
            }
            _deviceConnected = false;
        }

        private string getSubversionRevision()
        {
            return Regex.Replace(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion, @"\d*\.\d*\.\d*\.(\d*)", "$1");
        }

        private void setFormats()
        {
            // Clears all four analog-output combos to no selection. It is used as a reset before a
            // settings read and after a failed one.
            comboBoxA1_Format.SelectedIndex = -1;
            comboBoxA1_Param.SelectedIndex = -1;
            comboBoxA2_Format.SelectedIndex = -1;
            comboBoxA2_Param.SelectedIndex = -1;
        }

        public void getComPorts()
        {
            // Rebuilds the port list from the ports the system reports and counts them for the
            // status text.
            int nportNames = 0;
            comboBoxPort.Items.Clear();

            foreach (string portName in SerialPort.GetPortNames())
            {
                comboBoxPort.Items.Add(portName);
                nportNames++;
            }
            // Selects the first port when any exist and otherwise none, so
            // comboBoxPort.SelectedItem is null when no ports are found.
            comboBoxPort.SelectedIndex = nportNames > 0 ? 0 : -1;
            // The status text is pluralized by count: 1 gives "Found 1 COM port" and 3 gives
            // "Found 3 COM ports".
            labelStatus.Text = nportNames == 0 ? string.Format("No COM ports found") :
                string.Format("Found {0} COM port" + (nportNames != 1 ? "s" : ""), nportNames);
        }

        public bool connectToCell(int address, string comPort)
        {
            // Takes baud and format from the settings-tab combos. The baud list's item count is
            // passed so that a three-item list makes getBaudRate fall back to 57600.
            return connectToCell(address, comPort, getBaudRate(comboBoxBaudRate.SelectedIndex, comboBoxBaudRate.Items.Count), getDataFormat(comboBoxDataFormat.SelectedIndex));
        }

        public bool connectToCell(int address, string comPort, int baudRate, ModbusRTUClient.RtuDataFormat dataFormat)
        {
            // Disconnects any live client first, so only one client holds the port at a time.
            if (_client != null && _client.IsConnected())
            {
                _client.Disconnect();
                _client = null;
            }

            _client = new ModbusRTUClient(address, comPort, baudRate, dataFormat);
            // Connect returns an error text, which is shown only if the client still reports not
            // connected afterwards.
            string error = _client.Connect(address);

            if (!_client.IsConnected())
            {
                MessageBox.Show(error, "Error Connecting to RC18", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Reads one register at 1008 as raw bytes and accepts the device only if its first two
            // bytes, read with BitConverter, equal 0x4154. A null reply, a different count or any
            // other value returns false and leaves the new client connected.
            List<byte[]> b = _client.ReadRegister<byte[]>(1008, 1);
            if(b != null && b.Count == 1 && BitConverter.ToUInt16(b[0], 0) == 0x4154 )
            {
                return true;
            }

            return false;
        }

        static public int getBaudRate(int index, int rates)
        {
            // Maps an index to a rate only when the list has more than three entries. With three
            // items, which is the reduced list loadSettings builds for older firmware, or with an
            // index outside 0–3, it returns 57600. For example (1, 4) gives 19200, while (1, 3)
            // gives 57600.
            if (rates > 3)
            {
                switch (index)
                {
                    case 0:
                        return 9600;

                    case 1:
                        return 19200;

                    case 2:
                        return 38400;

                    case 3:
                        return 57600;
                }
            }
            return 57600;
        }

        static public string getDataFormatStr(int index)
        {
            // Gives the text form of a data-format index in the same order as getDataFormat.
            // Unknown indexes give "8-N-1".
            switch (index)
            {
                case 0:
                    return "8-N-1";

                case 1:
                    return "8-N-2";

                case 2:
                    return "8-E-1";

                case 3:
                    return "8-O-1";

                default:
                    return "8-N-1";
            }
        }

        static public ModbusRTUClient.RtuDataFormat getDataFormat(int index)
        {
            // The combo index is the value written to and read back from the device. This order
            // therefore ties the data-format combo, the stored device value and the client's
            // format together.
            switch (index)
            {
                case 0:
                    return ModbusRTUClient.RtuDataFormat.EightN1;

                case 1:
                    return ModbusRTUClient.RtuDataFormat.EightN2;

                case 2:
                    return ModbusRTUClient.RtuDataFormat.EightE1;

                case 3:
                    return ModbusRTUClient.RtuDataFormat.EightO1;

                default:
                    return ModbusRTUClient.RtuDataFormat.EightN1;
            }
        }

        private void deviceNotConnected()
        {
            // Resets the status and firmware labels and disconnects, but keeps _client. Later
            // IsConnected checks then see false rather than a null client.
            labelStatus.Text = string.Format("ERROR:  Failed to connect, please check the device is properly powered and verify Modbus Address is correct");
            labelFirmwareVersion.Text = "Firmware Version: --";
            _deviceConnected = false;
            if (_client != null)
            {
                _client.Disconnect();
            }
        }

        public void getConfiguration()
        {
            // Get the AppSettings section.

            foreach (string key in System.Configuration.ConfigurationManager.AppSettings)
            {
                // Reads each key's value and only writes it to the console.
                string value = System.Configuration.ConfigurationManager.AppSettings[key];
                Console.WriteLine("Key: {0}, Value: {1}", key, value);
            }
        }

        public void setConfiguration()
        {

            // Open App.Config of executable
            System.Configuration.Configuration config =
                System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

            // Add an Application Setting.
            config.AppSettings.Settings.Add("ModificationDate",
                DateTime.Now.ToLongTimeString() + " ");

            // Save the changes in App.config file.
            config.Save(System.Configuration.ConfigurationSaveMode.Modified);

            // Force a reload of a changed section.
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");

            // test to see that it works
            getConfiguration();
        }

        // Reads the device serial number and appends it to the status text
        private void getDeviceSerialNumber()
        {
            // Does nothing when there is no connection, so findbutton_Click can call it even after
            // a failed search.
            if ((_client != null) && _client.IsConnected())
            {
                // Four registers at 104 come back as one byte array. The array is reversed before
                // ASCII decoding, the same way the firmware text and part number are decoded.
                List<byte[]> b = _client.ReadRegister<byte[]>(104, 4);
                if (b != null && b.Count > 0)
                {
                    string serialNumber = Encoding.ASCII.GetString(b[0].Reverse().ToArray());
                    labelStatus.Text += "\n\nSerial Number: " + serialNumber;
                }
            }

        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // Any exception ends in deviceNotConnected. This includes a null SelectedItem when no
            // port is listed, and a failed register read.
            try
            {
                if (connectToCell((int)ModbusAddressConnection.Value, comboBoxPort.SelectedItem.ToString()))
                {
                    labelStatus.Text = string.Format("Connected to RC18");

                    // update the modbus tab to match the RC18
                    numericUpDownModbusAddress.Value = (int)ModbusAddressConnection.Value;
                    textBoxCurrentAddress.Text = ModbusAddressConnection.Value.ToString();

                    // lets get the firmware version...

                    List<byte[]> b = _client.ReadRegister<byte[]>(130, 6);
                    // A null reply throws here, and the catch then reports it as a failed
                    // connection.
                    if (b.Count > 0)
                    {
                        string fwVersionStr = Encoding.ASCII.GetString(b[0].Reverse().ToArray());
                        // Takes the fourth dot-separated field of the firmware text, strips
                        // non-digits and compares the result with 5231. For example "1.0.0.5300"
                        // gives 5300, which is above 5231, so unlocking is required. Text with
                        // fewer than four fields throws and is reported as a failed connection.
                        RefCellFlashUnlockRequired = Int32.Parse(new Regex(@"[^\d]").Replace(fwVersionStr.Split('.')[3], "")) > 5231;
                        // Caches the version text so loadSettings and buttonUpdateModbus can check
                        // the build later without reading the device again.
                        _client.SetFWVersion(fwVersionStr);
                    }
                    labelFirmwareVersion.Text = "Firmware Version: " + _client.GetFWVersion();

                    // lets get the serial number
                    getDeviceSerialNumber();

                }
                else
                {
                    deviceNotConnected();
                }
            }
            catch (Exception) // could not access RC18
            {
                deviceNotConnected();
            }
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            try
            {
                // Reads three floats of two registers each, at 1, 3 and 5. b is shown as
                // irradiance and irr as Isc. Any failure, including a null _client, clears the
                // fields and calls deviceNotConnected.
                List<float> b = _client.ReadRegister<float>(1, 2);   // get Irradiance
                List<float> irr = _client.ReadRegister<float>(3, 2);   // get Isc
                List<float> temp = _client.ReadRegister<float>(5, 2);   // get Temperature

                textBoxIrr.Text = string.Format("{0:0.0}", b[0]);
                textBoxIsc.Text = string.Format("{0:0.00000}", irr[0]);
                textBoxTemp.Text = string.Format("{0:0.0}", temp[0]);

            }
            catch (Exception)
            {
                textBoxIrr.Text = "";
                textBoxIsc.Text = "";
                textBoxTemp.Text = "";
                deviceNotConnected();
            }
        }

        private async void buttonCalibrationUpdate_Click(object sender, EventArgs e)
        {
            // Compares each grid row's text with its tagged item and writes only the rows that
            // changed. An invalid entry shows a message and skips that row while the loop
            // continues. Each write is awaited, so one row's write and 200 ms pause finish before
            // the next row starts.
            int nrows = RefCell_Cal_Table_DataGridView.Rows.Count;
            for (int i = 0; i < nrows; i++)
            {
                // The Tag is the item stored by loadCalibrationTable when the row was added.
                ModbusCalibrationItem calItem = (ModbusCalibrationItem)RefCell_Cal_Table_DataGridView.Rows[i].Tag;
                // A cleared cell holds null, which is taken as empty text.
                string cal_cell = Convert.ToString(RefCell_Cal_Table_DataGridView[1, i].Value);
                if (!cal_cell.Equals(calItem.getStringValue()))    // see if value has been changed
                {
                    if (calItem.ValueType == ModbusCalibrationItem.RegisterValueType.ASCII)
                    {
                        // MaxSize counts one byte beyond the text. Part Number has MaxSize 10, so
                        // 9 characters pass and 10 are rejected, which matches its "9 char max"
                        // units text.
                        if (cal_cell.ToString().Length > (calItem.MaxSize - 1))
                        {
                            MessageBox.Show(string.Format("Invalid Data Length for {0}:  MaxSize allowed {1} characters", calItem.DataName, (calItem.MaxSize - 1)));
                            continue;
                        }
                    }

                    if(calItem.ValueType == ModbusCalibrationItem.RegisterValueType.DATE)
                    {
                        try
                        {
                            // This is only a parse check with the current culture; the parsed
                            // value is discarded.
                            DateTime dateTest = DateTime.Parse(cal_cell.ToString());
                        }
                        catch (Exception) //not a valid date
                        {
                            MessageBox.Show("Invalid Date Format");
                            continue;
                        }
                    }

                    // The item is updated before the write, so getValue returns the bytes to send
                    // for its type. Text that does not parse for its type is skipped, like a bad
                    // date.
                    try
                    {
                        calItem.setValue(cal_cell.ToString());
                    }
                    catch (Exception) //not a valid number
                    {
                        MessageBox.Show(string.Format("Invalid Value for {0}", calItem.DataName));
                        continue;
                    }

                    // Numeric types are rebuilt from the item's bytes so they are written with
                    // their own width. A date goes big-endian, and ASCII and unknown types are
                    // written as raw bytes.
                    switch (calItem.ValueType)
                    {
                        case ModbusCalibrationItem.RegisterValueType.FLOAT:
                            // Register is the start address given in createCalibrationTable, for
                            // example 522 for Isc Cal Slope.
                            await writeRefCellFlash<float>(calItem.Register, BitConverter.ToSingle(calItem.getValue(), 0));
                            break;

                        case ModbusCalibrationItem.RegisterValueType.UINT16:
                            await writeRefCellFlash<ushort>(calItem.Register, BitConverter.ToUInt16(calItem.getValue(), 0));
                            break;

                        case ModbusCalibrationItem.RegisterValueType.UINT32:
                            await writeRefCellFlash<UInt32>(calItem.Register, BitConverter.ToUInt32(calItem.getValue(), 0));
                            break;

                        case ModbusCalibrationItem.RegisterValueType.ASCII:
                            await writeRefCellFlash<byte[]>(calItem.Register, calItem.getValue());
                            break;

                        case ModbusCalibrationItem.RegisterValueType.DATE:
                            await writeRefCellFlash<byte[]>(calItem.Register, calItem.getValue().Reverse().ToArray());
                            break;

                        default:
                            await writeRefCellFlash<byte[]>(calItem.Register, calItem.getValue());
                            break;
                    }
                }
            }
        }

        private void loadCalibrationTable()
        {
            // When no device is connected this returns early, and the loop below still adds rows
            // with the items' unset values.
            loadCalibrationFromHardware();

            foreach (ModbusCalibrationItem calItem in CalibrationTable.Values)
            {
                // Columns are name, value and units, and the update handler reads column 1 back as
                // the value.
                int rowId = RefCell_Cal_Table_DataGridView.Rows.Add(calItem.DataName, calItem.getStringValue(), calItem.Units);
                RefCell_Cal_Table_DataGridView.Rows[rowId].Tag = calItem;
            }
            RefCell_Cal_Table_DataGridView.Refresh();
        }

        private void loadCalibrationFromHardware()
        {
            // Without a connection it shows a message and moves to the first tab instead of
            // reading.
            if (_client == null || !_client.IsConnected())
            {
                MessageBox.Show("Please connect to an RC18 before reading calibration values");
                UIControlTab.SelectedIndex = 0;
                return;
            }

            ModbusCalibrationItem calItem;

            // Asks for 12 registers from 540 and expects six floats of two registers each. They
            // are in address order (540 offset, 542 slope and so on), matching
            // createCalibrationTable. Any other count leaves those six items unchanged.
            List<float> a1Cal = _client.ReadRegister<float>(540, 12);
            if (a1Cal != null && a1Cal.Count == 6)
            {
                // The TryGetValue result is not checked, so the key must already exist.
                // UIControlTab_Selected ensures this by calling createCalibrationTable first.
                CalibrationTable.TryGetValue("Analog1 0-10V Offset", out calItem);
                calItem.setValue(a1Cal[0]);
                CalibrationTable.TryGetValue("Analog1 0-10V Slope", out calItem);
                calItem.setValue(a1Cal[1]);
                CalibrationTable.TryGetValue("Analog1 0-1.5V Offset", out calItem);
                calItem.setValue(a1Cal[2]);
                CalibrationTable.TryGetValue("Analog1 0-1.5V Slope", out calItem);
                calItem.setValue(a1Cal[3]);
                CalibrationTable.TryGetValue("Analog1 4-20mA Offset", out calItem);
                calItem.setValue(a1Cal[4]);
                CalibrationTable.TryGetValue("Analog1 4-20mA Slope", out calItem);
                calItem.setValue(a1Cal[5]);
            }

            // Same layout as Analog1, starting at 570.
            List<float> a2Cal = _client.ReadRegister<float>(570, 12);
            if (a2Cal != null && a2Cal.Count == 6)
            {
                CalibrationTable.TryGetValue("Analog2 0-10V Offset", out calItem);
                calItem.setValue(a2Cal[0]);
                CalibrationTable.TryGetValue("Analog2 0-10V Slope", out calItem);
                calItem.setValue(a2Cal[1]);
                CalibrationTable.TryGetValue("Analog2 0-1.5V Offset", out calItem);
                calItem.setValue(a2Cal[2]);
                CalibrationTable.TryGetValue("Analog2 0-1.5V Slope", out calItem);
                calItem.setValue(a2Cal[3]);
                CalibrationTable.TryGetValue("Analog2 4-20mA Offset", out calItem);
                calItem.setValue(a2Cal[4]);
                CalibrationTable.TryGetValue("Analog2 4-20mA Slope", out calItem);
                calItem.setValue(a2Cal[5]);
            }

            // Covers the block from 520 to 531: Isc offset and slope, temperature offset and
            // slope, Isc temperature coefficient and Isc reference.
            List<float> cal = _client.ReadRegister<float>(520, 12);
            if (cal != null && cal.Count == 6)
            {
                CalibrationTable.TryGetValue("Isc Cal Offset", out calItem);
                calItem.setValue(cal[0]);
                CalibrationTable.TryGetValue("Isc Cal Slope", out calItem);
                calItem.setValue(cal[1]);
                CalibrationTable.TryGetValue("Temperature Offset", out calItem);
                calItem.setValue(cal[2]);
                CalibrationTable.TryGetValue("Temperature Slope", out calItem);
                calItem.setValue(cal[3]);
                CalibrationTable.TryGetValue("Isc Temp Coeff", out calItem);
                calItem.setValue(cal[4]);
                CalibrationTable.TryGetValue("Isc Ref", out calItem);
                calItem.setValue(cal[5]);
            }

            // Three floats at 582, 584 and 586.
            List<float> tempco = _client.ReadRegister<float>(582, 6);
            if (tempco != null && tempco.Count == 3)
            {
                CalibrationTable.TryGetValue("Vref Tempco", out calItem);
                calItem.setValue(tempco[0]);
                CalibrationTable.TryGetValue("Adc0 Tempco", out calItem);
                calItem.setValue(tempco[1]);
                CalibrationTable.TryGetValue("Adc1 Tempco", out calItem);
                calItem.setValue(tempco[2]);
            }

            // Five registers at 120 give the 10 bytes of Part Number's MaxSize as one array, which
            // is reversed and decoded as UTF-8.
            List<byte[]> pn = _client.ReadRegister<byte[]>(120, 5);
            if (pn != null && pn.Count == 1)
            {
                CalibrationTable.TryGetValue("Part Number", out calItem);
                calItem.setValue(Encoding.UTF8.GetString(pn[0].Reverse().ToArray()));
            }

            List<byte[]> sn = _client.ReadRegister<byte[]>(104, 4);
            if (sn != null && sn.Count == 1)
            {
                CalibrationTable.TryGetValue("Serial Number", out calItem);
                calItem.setValue(Encoding.UTF8.GetString(sn[0].Reverse().ToArray()));
            }

            // Two registers at 500 are read back as one int.
            List<int> cal_date = _client.ReadRegister<int>(500, 2);
            if (cal_date != null && cal_date.Count == 1)
            {
                CalibrationTable.TryGetValue("Calibration Date", out calItem);
                int calYear;
                try 
                {
                    calYear = int.Parse(new Regex(@"[^\d]").Replace(Encoding.UTF8.GetString(sn[0].Reverse().ToArray()), ""));
                }
                catch
                {
                    calYear = -1;
                }
 
                // The 15460 threshold picks the byte order. At or above it the int's bytes are
                // stored unchanged; below it, including the -1 from a failed parse, they are
                // reversed first.
                if (calYear >= 15460) // dates stored in new format
                {
                    calItem.setValue(BitConverter.GetBytes(cal_date[0]).ToArray());
                }
                else // dates stored in old format
                {
                    calItem.setValue(BitConverter.GetBytes(cal_date[0]).Reverse().ToArray()); 
                }
            }
        }

        private void createCalibrationTable()
        {
            // Both the grid and the dictionary are cleared first, because Dictionary.Add throws on
            // a duplicate key and this runs on every Advanced tab selection.
            RefCell_Cal_Table_DataGridView.Rows.Clear();
            CalibrationTable.Clear();

            // The last two arguments are the units text and MaxSize in bytes, which the update
            // handler uses for the ASCII length check.
            CalibrationTable.Add("Part Number", new ModbusCalibrationItem("Part Number", 120, ModbusCalibrationItem.RegisterValueType.ASCII, ModbusCalibrationItem.RegisterType.PartInfo, "9 char max", 10));
            CalibrationTable.Add("Serial Number", new ModbusCalibrationItem("Serial Number", 104, ModbusCalibrationItem.RegisterValueType.ASCII, ModbusCalibrationItem.RegisterType.PartInfo, "7 char max", 8));
            CalibrationTable.Add("Calibration Date", new ModbusCalibrationItem("Calibration Date", 500, ModbusCalibrationItem.RegisterValueType.DATE, ModbusCalibrationItem.RegisterType.PartInfo, "MM/DD/YYYY", 4));

            // Float items take no units or size. Each float spans two registers, so addresses step
            // by 2.
            CalibrationTable.Add("Isc Cal Offset", new ModbusCalibrationItem("Isc Cal Offset", 520, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Isc Cal Slope", new ModbusCalibrationItem("Isc Cal Slope", 522, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Temperature Offset", new ModbusCalibrationItem("Temperature Offset", 524, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Temperature Slope", new ModbusCalibrationItem("Temperature Slope", 526, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Isc Temp Coeff", new ModbusCalibrationItem("Isc Temp Coeff", 528, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Isc Ref", new ModbusCalibrationItem("Isc Ref", 530, ModbusCalibrationItem.RegisterValueType.FLOAT));

            CalibrationTable.Add("Analog1 0-10V Offset", new ModbusCalibrationItem("Analog1 0-10V Offset", 540, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog1 0-10V Slope", new ModbusCalibrationItem("Analog1 0-10V Slope", 542, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog1 0-1.5V Offset", new ModbusCalibrationItem("Analog1 0-1.5V Offset", 544, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog1 0-1.5V Slope", new ModbusCalibrationItem("Analog1 0-1.5V Slope", 546, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog1 4-20mA Offset", new ModbusCalibrationItem("Analog1 4-20mA Offset", 548, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog1 4-20mA Slope", new ModbusCalibrationItem("Analog1 4-20mA Slope", 550, ModbusCalibrationItem.RegisterValueType.FLOAT));

            CalibrationTable.Add("Analog2 0-10V Offset", new ModbusCalibrationItem("Analog2 0-10V Offset", 570, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog2 0-10V Slope", new ModbusCalibrationItem("Analog2 0-10V Slope", 572, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog2 0-1.5V Offset", new ModbusCalibrationItem("Analog2 0-1.5V Offset", 574, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog2 0-1.5V Slope", new ModbusCalibrationItem("Analog2 0-1.5V Slope", 576, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog2 4-20mA Offset", new ModbusCalibrationItem("Analog2 4-20mA Offset", 578, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Analog2 4-20mA Slope", new ModbusCalibrationItem("Analog2 4-20mA Slope", 580, ModbusCalibrationItem.RegisterValueType.FLOAT));

            CalibrationTable.Add("Vref Tempco", new ModbusCalibrationItem("Vref Tempco", 582, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Adc0 Tempco", new ModbusCalibrationItem("Adc0 Tempco", 584, ModbusCalibrationItem.RegisterValueType.FLOAT));
            CalibrationTable.Add("Adc1 Tempco", new ModbusCalibrationItem("Adc1 Tempco", 586, ModbusCalibrationItem.RegisterValueType.FLOAT));
        }

        private void UIControlTab_Selected(object sender, TabControlEventArgs e)
        {
            // Tabs are matched by their Name. setUIforDevice runs on every tab change so the
            // controls follow the connection state.
            TabPage tab = (sender as TabControl).SelectedTab;

            setUIforDevice();

            if (tab.Name == "Advanced")
            {
                // update calibration tabs
                createCalibrationTable();
                loadCalibrationTable();
            }

            if (tab.Name == "Settings")
            {
                loadSettings();
            }
        }

        private void loadSettings()
        {
            // Shows "--" until the address read below succeeds.
            textBoxCurrentAddress.Text = "--";
            setFormats();
            // Default selections are the last baud item and the first data format.
            if (comboBoxBaudRate.SelectedIndex == -1)
            {
                comboBoxBaudRate.SelectedIndex = comboBoxBaudRate.Items.Count - 1;
            }

            if (comboBoxDataFormat.SelectedIndex == -1)
            {
                comboBoxDataFormat.SelectedIndex = 0;
            }

            if (_client != null && _client.IsConnected())
            {
                List<ushort> b;

                // get modbus address
                b = _client.ReadRegister<ushort>(200, 1);
                if (b != null && b.Count == 1)
                {
                    textBoxCurrentAddress.Text = string.Format("{0}", b[0]);
                }

                // Registers 201 and 202 hold the baud index and format index, in the same order
                // buttonUpdateModbus writes them after the address at 200.
                b = _client.ReadRegister<ushort>(201, 2);
                if (b != null && b.Count == 2)
                {
                    try
                    {
                        // An index beyond the list throws ArgumentOutOfRangeException, which is
                        // handled by falling back to a default.
                        comboBoxBaudRate.SelectedIndex = b[0];
                    }
                    catch (Exception) // thrown if the data received is outside the range for the control
                    {
                        comboBoxBaudRate.SelectedIndex = comboBoxBaudRate.Items.Count - 1;
                    }

                    try
                    {
                        comboBoxDataFormat.SelectedIndex = b[1];
                    }
                    catch (Exception) // thrown if the data received is outside the range for the control
                    {
                        comboBoxDataFormat.SelectedIndex = 0;
                    }
                }

                String[] components = _client.GetFWVersion().Split(new Char[] { '.' });
                Regex nonDigits = new Regex(@"[^\d]");
                // For firmware builds below 4274, item 2 is removed so 57600 moves to index 2, and
                // both combos are fixed and disabled. A version with fewer than four fields skips
                // this and keeps the full list.
                if (components.Length > 3 && Int32.Parse(nonDigits.Replace(components[3], "")) < 4274)
                {
                    if (comboBoxBaudRate.Items.Count == 4)
                    {
                        comboBoxBaudRate.Items.RemoveAt(2);
                    }

                    comboBoxBaudRate.SelectedIndex = 2; // 57600
                    comboBoxDataFormat.SelectedIndex = 0; // 8N1
                    
                    comboBoxBaudRate.Enabled = false;
                    comboBoxDataFormat.Enabled = false;
                }
                else
                {
                    if (comboBoxBaudRate.Items.Count == 3)
                    {
                        // Puts 38400 back at index 2, so the indexes again run 9600, 19200, 38400,
                        // 57600 as getBaudRate expects.
                        comboBoxBaudRate.Items.Insert(2, "38400");
                    }

                    comboBoxBaudRate.Enabled = true;
                    comboBoxDataFormat.Enabled = true;
                }

                // Only reached while the client is connected.
                readAOSettings();
            }
        }

        private void setUIforDevice()
        {
            // Enables or disables every device-dependent group and button together, according to
            // the connection state.
            if (_client == null || !_client.IsConnected())
            {
                groupBoxAO.Enabled = false;
                groupBoxModbus.Enabled = false;
                groupBoxCalibration.Enabled = false;
                buttonCalibrationUpdate.Enabled = false;
                buttonUpdateModbus.Enabled = false;
                buttonExport.Enabled = false;
            }
            else
            {
                groupBoxAO.Enabled = true;
                groupBoxModbus.Enabled = true;
                groupBoxCalibration.Enabled = true;
                buttonCalibrationUpdate.Enabled = true;
                buttonUpdateModbus.Enabled = true;
                buttonExport.Enabled = true;
            }
        }

    /*******************************************         GUI EVENTS       *******/

        private async void buttonUpdateModbus_Click(object sender, EventArgs e)
        {
            // Writes the address, baud index and format index to registers 200–202 in one write.
            // It then reconnects with them, or asks for a power cycle on older firmware.
            Application.UseWaitCursor = true;
            string userMessage = "Settings successfully updated!";
            bool success = true;
            // All values are read from the controls on the UI thread before any await.
            ushort newAddr = (ushort)numericUpDownModbusAddress.Value;
            ushort newBaud = (ushort)comboBoxBaudRate.SelectedIndex;
            ushort newDataFmt = (ushort)comboBoxDataFormat.SelectedIndex;
            // Six bytes hold three 16-bit registers.
            byte[] writeBuffer = new byte[6];
            
            await Task.Run(() => {
                // Each value's bytes are reversed from BitConverter's order. On a little-endian
                // machine, address 5 becomes 00 05 at positions 0–1.
                Array.Copy(BitConverter.GetBytes(newAddr).Reverse().ToArray(), 0, writeBuffer, 0, 2);
                Array.Copy(BitConverter.GetBytes(newBaud).Reverse().ToArray(), 0, writeBuffer, 2, 2);
                Array.Copy(BitConverter.GetBytes(newDataFmt).Reverse().ToArray(), 0, writeBuffer, 4, 2);
            });


            // Register 200 lies in the 200–399 range, so this write gets the settings unlock when
            // unlocking is required.
            await writeRefCellFlash(200, writeBuffer);

            String[] components = _client.GetFWVersion().Split(new Char[] { '.' });
            // For builds below 4274 the new settings are not tried. The device is marked
            // disconnected and the user is told which address to use after a power cycle.
            if (components.Length > 3 && Int32.Parse(new Regex(@"[^\d]").Replace(components[3], "")) < 4274)
            {
                deviceNotConnected();
                userMessage = "Please cycle power of the RC18 and reconnect to the device at modbus address: " + newAddr.ToString();
                success = true;  // Actually saved to flash successfully, but device inaccessible
            }
            else
            {
                // Otherwise it disconnects, waits 100 ms on the UI thread and reconnects with the
                // new values. A count of 4 is passed so the full four-rate table is used whatever
                // the combo currently holds.
                _client.Disconnect();
                Thread.Sleep(100);
                // The arguments, including the old client's port, are evaluated before
                // connectToCell replaces _client.
                success = connectToCell((int)newAddr, _client.getComPort(), getBaudRate(newBaud, 4), getDataFormat(newDataFmt));
                if (!success)
                {
                    deviceNotConnected();
                    userMessage = "Failed to set communication settings. \n\nPlease cycle power the RC18 and use the Find feature of this client.";
                }
            }


            // On success the connection tab's address follows the new one, so the next Connect
            // uses it.
            if (success)
            {
                // update UI to show reflect new settings
                textBoxCurrentAddress.Text = numericUpDownModbusAddress.Value.ToString();
                ModbusAddressConnection.Value = (int)numericUpDownModbusAddress.Value;
                MessageBox.Show(userMessage, "Device Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(userMessage, "Device Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Application.UseWaitCursor = false; // turns busy cursor off
        }

        private async Task writeRefCellFlash<T>(ushort register, T value)
        {
            // Runs the register writes on a thread-pool thread. Client exceptions reach the
            // awaiting caller.
            await Task.Run(() =>
            {
                // When unlocking is required, registers 200–399 get two writes to 3270, and
                // 100–199 or 500–599 get two writes to 3170, before the value is written. For
                // example 300 uses 3270 and 520 uses 3170. Other registers are written directly.
                if(RefCellFlashUnlockRequired)
                {
                    if (register >= 200 && register < 400)
                    {
                        _client.WriteRegister<byte[]>(3270, new byte[] { 0x53, 0x65, 0x74, 0x54 }); // "SetT"
                        _client.WriteRegister<byte[]>(3270, new byte[] { 0x69, 0x4E, 0x47, 0x73 }); // "iNGs"
                    }
                    else if ((register >= 100 && register < 200) || (register >= 500 && register < 600))
                    {
                        _client.WriteRegister<byte[]>(3170, new byte[] { 0x61, 0x43, 0x63, 0x55 }); // "aCcU"
                        _client.WriteRegister<byte[]>(3170, new byte[] { 0x72, 0x41, 0x54, 0x65 }); // "rATe"
                    } 
                }
                _client.WriteRegister<T>(register, value);
            });
            // Pauses 200 ms after each write, so callers that await in sequence space their writes
            // by at least that much.
            await Task.Delay(200);
        }

        private void readAOSettings()
        {
            // Reads one register each at 300, 302, 304 and 306. Any failure, such as a null list,
            // an index the combo rejects or no client, clears all four combos and shows a message.
            try
            {
                List<ushort> a;
                a = _client.ReadRegister<ushort>(300, 1);
                comboBoxA1_Param.SelectedIndex = a[0];
                a = _client.ReadRegister<ushort>(302, 1);
                comboBoxA1_Format.SelectedIndex = a[0];
                a = _client.ReadRegister<ushort>(304, 1);
                comboBoxA2_Param.SelectedIndex = a[0];
                a = _client.ReadRegister<ushort>(306, 1);
                comboBoxA2_Format.SelectedIndex = a[0];
            }
            catch (Exception)
            {
                setFormats();
                MessageBox.Show("Failed to read the Analog Output Settings");
            }
        }

        private async void buttonAOSettings_Click(object sender, EventArgs e)
        {
            Application.UseWaitCursor = true; // turns busy cursor on
        
            // An unselected combo gives -1, which the cast turns into 65535, and that value is
            // written as is.
            ushort requestedA1Param = (ushort)comboBoxA1_Param.SelectedIndex;
            ushort requestedA1Format = (ushort)comboBoxA1_Format.SelectedIndex;
            ushort requestedA2Param = (ushort)comboBoxA2_Param.SelectedIndex;
            ushort requestedA2Format = (ushort)comboBoxA2_Format.SelectedIndex;

            bool allgood = true;

            try {
                await writeRefCellFlash(300, requestedA1Param);
                await writeRefCellFlash(302, requestedA1Format);
                await writeRefCellFlash(304, requestedA2Param);
                await writeRefCellFlash(306, requestedA2Format);
            }
            catch(Exception)
            {
                 MessageBox.Show("Failed to write the Analog Output Settings");
            }
            // Reads the four values back, and success is reported only if every one matches the
            // requested index. A value the device did not store therefore shows as a failure.
            readAOSettings();

            if (comboBoxA1_Param.SelectedIndex != requestedA1Param || comboBoxA1_Format.SelectedIndex != requestedA1Format
               || comboBoxA2_Param.SelectedIndex != requestedA2Param || comboBoxA2_Format.SelectedIndex != requestedA2Format)
            {
                allgood = false;
            }

            Application.UseWaitCursor = false; // turns busy cursor off
            MessageBox.Show((allgood) ? "Analog output settings successfully applied" : "Failed to write the Analog Output Settings", "Analog Output Settings", MessageBoxButtons.OK, (allgood) ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }

        private void buttonReadAdc0_Click(object sender, EventArgs e)
        {
            // Reads the two ADC values at 1000 and 1002 as floats, with no exception handling.
            List<float> b = _client.ReadRegister<float>(1000, 2);
            List<float> irr = _client.ReadRegister<float>(1002, 2);

            textBoxReadAdc0.Text = string.Format("{0:0.00000}", b[0]);
            textBoxReadAdc1.Text = string.Format("{0:0.00000}", irr[0]);
        }

        private void buttonWriteDac0_Click(object sender, EventArgs e)
        {
            try
            {
                // Accepts 0 to 3 V. Text that is not a number throws FormatException, whose
                // message is shown.
                if (Convert.ToDouble(textBoxWriteDac0.Text) > 3 || Convert.ToDouble(textBoxWriteDac0.Text) < 0)
                {
                    MessageBox.Show("Value must be between 0 and 3.0V");
                    return;
                }

                // Scales volts to 0–4095 and truncates, so 1.5 V gives 1.5 / 3 × 4095 = 2047.5,
                // stored as 2047.
                ushort value = (ushort)((Convert.ToDouble(textBoxWriteDac0.Text) / 3.0) * 4095);
                _client.WriteRegister<ushort>(1004, value);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void checkBoxDebugDac_CheckedChanged(object sender, EventArgs e)
        {
            // Writes 1 to register 1010 when checked and 0 otherwise.
            _client.WriteRegister<ushort>(1010, Convert.ToUInt16(checkBoxDebugDac.Checked));
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The filter index is 1-based, so 2 preselects the efm8 filter.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "All files (*.*)|*.*|efm8 files (*.efm8)|*.efm8";
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The device is switched to bootload mode only once a file is chosen, so
                // cancelling the dialog leaves it running.
                _client.WriteRegister<string>(2000, "BT"); //set device in bootload mode to prepare for reprograming
                try
                {
                    textBoxBootload.Text = dialog.FileName;
                    // run_cmd blocks the UI thread until the loader's output ends.
                    run_cmd(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: Could not load EFM8 file. " + ex.Message);
                }
            }
        }

        private void run_cmd(string filename)
        {
            // The loader always gets COM3 at 115200, whatever port is chosen on the connection
            // tab.
            string port = "-p COM3";
            string baudrate = "-b 115200";

            ProcessStartInfo start = new ProcessStartInfo();
            Process p = null;
            string dirpath = System.IO.Directory.GetCurrentDirectory();
            // The loader path is built from the current working directory, not the executable's
            // folder.
            start.FileName = string.Format("{0}{1}", dirpath, @"\efm8load.exe");
            start.Arguments = string.Format("{0} {1} \"{2}\"", port, baudrate, filename);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;

            try
            {
                // Standard output is read to the end and then written to the console. If the start
                // fails, the catch closes any process handle.
                using (p = Process.Start(start)) //start application
                using (StreamReader reader = p.StandardOutput)
                {
                    Console.Write(reader.ReadToEnd());
                }
            }
            catch (Exception)
            {
                // stop application
                if (p != null)
                {
                    p.Close();
                }
            }
        }

        private void buttonWriteDac1_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same 0–3 V to 0–4095 scaling as DAC0 but with no range check, and any
                // exception is swallowed.
                ushort dac1 = (ushort)((Convert.ToDouble(textBoxWriteDac1.Text) / 3.0) * 4095);
                _client.WriteRegister<ushort>(1006, dac1);
            }
            catch (System.Exception)
            {
            }
        }

        private void checkBoxHeaterEnable_CheckedChanged(object sender, EventArgs e)
        {
            // Written directly rather than through writeRefCellFlash, so there is no unlock and no
            // pause.
            _client.WriteRegister<ushort>(400, Convert.ToUInt16(checkBoxHeaterEnable.Checked));
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Reads 30 registers from 1200 and discards them.
            _client.ReadRegister<ushort>(1200, 30);

        }

        private void buttonLoopAdc_Click(object sender, EventArgs e)
        {
            // Builds a tab-separated table with one row per iteration. It sleeps delayMs on the UI
            // thread between reads, so the window does not respond until the loop ends.
            StringBuilder s = new StringBuilder();

            s.Append("reading\t adc0\t adc1\n");

            for (int i = 0; i < (int)loopcnt.Value; i++)
            {
                List<float> adc0 = _client.ReadRegister<float>(1000, 2);
                List<float> adc1 = _client.ReadRegister<float>(1002, 2);

              s.Append(string.Format("{0}\t{1}\t{2}\n", i, adc0[0], adc1[0]));

                Thread.Sleep((int)delayMs.Value);
            }

            MessageBox.Show(s.ToString());
        }

        private void ReadInternalTemp_Click(object sender, EventArgs e)
        {
            // Register 50 is read as one float from two registers. Only the formatting step is
            // inside the try.
            List<float> temp = _client.ReadRegister<float>(50, 2);   // get Temperature

            try
            {

                textBoxIntTemp.Text = string.Format("{0:0.0}", temp[0]);
            
            }
            catch (Exception)
            {
                
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Rescans ports, which resets the selection to the first one found.
            getComPorts();
        }

        private void findbutton_Click(object sender, EventArgs e)
        {
            labelStatus.Text = string.Format("Scanning for devices...");
            // DoEvents lets the status label repaint before the modal dialog opens.
            Application.DoEvents();
            
            // With no port to pick, the search reports why the empty port name cannot be opened.
            FindDialog frm = new FindDialog(_client, true, Convert.ToString(comboBoxPort.SelectedItem));
            frm.ShowDialog();
            if (frm.foundDevice)
            {
                ModbusAddressConnection.Value = frm.foundAddress;
                labelStatus.Text = frm.statusString;
                // Clamps the found indexes into the combos' ranges. A found baud index of 3 with a
                // three-item list becomes 2, and -1 wraps to 65535 and is clamped to the last
                // item.
                comboBoxBaudRate.SelectedIndex = Math.Min(Math.Max((ushort)frm.foundBaudRateIndex, (ushort)0), (ushort)(comboBoxBaudRate.Items.Count-1));
                comboBoxDataFormat.SelectedIndex = Math.Min(Math.Max((ushort)frm.foundDataFormatIndex, (ushort)0), (ushort)(comboBoxDataFormat.Items.Count-1));
                // The combos are set before this call so connectToCell picks up the found baud and
                // format.
                buttonConnect_Click(sender, e);
            }
            // The find result replaces any status set by the connect, and the serial number is
            // appended if a device is connected.
            labelStatus.Text = frm.statusString;
            getDeviceSerialNumber();

        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Builds the export list from the device register definitions and passes the current
            // client. setUIforDevice disables the Export button while disconnected.
            ExportRegisters exportReg = new ExportRegisters(new RefCellRegisters().Registers);
            ImportExport ie = new ImportExport(_client);

            ie.export(exportReg);
        }

        private void groupBox3_Enter(object sender, EventArgs e)
        {

        }

        private void RefCellMain_Load(object sender, EventArgs e)
        {

        }

        private void groupBoxImpExp_Enter(object sender, EventArgs e)
        {

        }
    }
}
