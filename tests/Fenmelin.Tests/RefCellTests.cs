/*
 * Drives the reference cell configuration window through its buttons, tabs and tables against a
 * simulated device on a pseudo-terminal, checking what the window shows and what the device holds
 * afterwards. WithWindow creates the device and, if asked, serves it on a background thread. It
 * then opens the window with the device's port picked under a Windows Forms synchronization
 * context, runs the test, closes everything and restores the previous context. Connect, Tab and
 * Status are small steps the tests combine. Message catches the first message box a step leads to,
 * returns its text and closes it, whether the box opens during the click or after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Rc18StandIn;
using Ref_Cell_Client;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The RC18 Configuration Manager, driven as a user would, against the RC18 stand-in on a pseudo-terminal.</summary>
    public class RefCellTests
    {
        /// <summary>The device of the open window.</summary>
        static Rc18 Device;

        /// <summary>Opens the window with the port of a new device picked; the device answers when serve is set.</summary>
        static void WithWindow(bool serve, Action<RefCellMain> use, string firmware = "2.1.0.5300")
        {
            // The new device is also kept in Device so a test can inspect its registers after the
            // window has acted.
            var device = Device = new Rc18 { Firmware = firmware };
            // Open gives the path of the device's port, which the window is then pointed at.
            string port = device.Open();
            // A background thread does not keep the test process alive; with serve false nothing
            // reads the port, so every request goes unanswered.
            if (serve) new Thread(device.Serve) { IsBackground = true }.Start();
            // As under Application.Run, the window's async handlers go on on its own thread.
            SynchronizationContext context = SynchronizationContext.Current;
            // Installed before the window is created, this makes awaits in the window's handlers
            // resume on this thread, where DoEvents runs them; the saved context is restored in
            // finally.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (var window = new RefCellMain())
            {
                window.Show();
                ComboBox ports = Find<ComboBox>(window, "comboBoxPort");
                // The device's path is added to the port list by hand and selected, as a user
                // would pick a port.
                ports.Items.Add(port);
                ports.SelectedItem = port;
                // The window, the device and the context are released even when an assertion
                // inside use fails.
                try { use(window); }
                finally { window.Close(); device.Close(); SynchronizationContext.SetSynchronizationContext(context); }
            }
        }

        static void Connect(RefCellMain window)
        {
            Click(window, "buttonConnect");
            // Only the first status line is compared; later lines carry details such as the serial
            // number.
            Assert.Equal("Connected to RC18", Status(window).Split('\n')[0]);
        }

        static string Status(RefCellMain window) => Find<Label>(window, "labelStatus").Text;

        static void Tab(RefCellMain window, string name)
        {
            Find<TabControl>(window, "UIControlTab").SelectedTab = Find<TabPage>(window, name);
            // DoEvents lets the selection handlers load the tab, which is how switching away and
            // back rereads the device.
            Application.DoEvents();
        }

        /// <summary>
        /// Runs act and presses OK on the message box it leads to, which may open after act returns
        /// (from an awaiting handler or a worker thread); returns the box's text, or null when none opened.
        /// </summary>
        static string Message(Action act)
        {
            string text = null;
            // A 50 ms timer finds the message box even when act is blocked inside the box's modal
            // loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                // Only the first box is taken; later boxes are left alone.
                if (box == null || text != null) return;
                // The box text is read by reflection from a private field of Mono's message box
                // window.
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
            };
            timer.Start();
            act();
            // If act returns before the box opens, messages are pumped for up to 20 s until it
            // appears; the result stays null when no box opens.
            for (DateTime end = DateTime.Now.AddSeconds(20); text == null && DateTime.Now < end; Thread.Sleep(20))
                Application.DoEvents();
            timer.Dispose();
            return text;
        }

        [Fact]
        public void ConnectingShowsTheFirmwareAndReadShowsTheMeasurements()
        {
            WithWindow(true, window =>
            {
                Connect(window);
                // Trailing NUL characters are stripped from the firmware text before comparing.
                Assert.Equal("Firmware Version: 2.1.0.5300", Find<Label>(window, "labelFirmwareVersion").Text.TrimEnd((char)0));
                Assert.Contains("Serial Number: SN15500", Status(window));
                Click(window, "Read");
                Assert.InRange(double.Parse(Find<TextBox>(window, "textBoxIrr").Text), 700, 1000);
                Assert.InRange(double.Parse(Find<TextBox>(window, "textBoxIsc").Text), 0.1, 0.16);
                Assert.InRange(double.Parse(Find<TextBox>(window, "textBoxTemp").Text), 35, 47);
            });
        }

        [Fact]
        public void AdvancedTabShowsTheCalibrationOfTheDevice()
        {
            WithWindow(true, window =>
            {
                Connect(window);
                Tab(window, "Advanced");
                // Maps each row's name cell to its value cell; a duplicate name would make
                // ToDictionary throw.
                var values = Find<DataGridView>(window, "RefCell_Cal_Table_DataGridView").Rows.Cast<DataGridViewRow>()
                    .ToDictionary(r => (string)r.Cells[0].Value, r => (string)r.Cells[1].Value);
                Assert.Equal("0.152", values["Isc Ref"]);
                Assert.Equal("RC18-A", values["Part Number"]);
                Assert.Equal(new DateTime(2024, 3, 15).ToShortDateString(), values["Calibration Date"]);
            });
        }

        [Fact]
        public void ACalibrationWrittenOnTheAdvancedTabReadsBackAndChangesIsc()
        {
            WithWindow(true, window =>
            {
                Connect(window);
                Click(window, "Read");
                double isc = double.Parse(Find<TextBox>(window, "textBoxIsc").Text);
                Tab(window, "Advanced");
                DataGridView table = Find<DataGridView>(window, "RefCell_Cal_Table_DataGridView");
                // Looks a row up by its name; Single throws if the name is missing or repeated.
                Func<string, DataGridViewCell> value = name => table.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == name).Cells[1];
                value("Isc Cal Slope").Value = "0.115";
                value("Part Number").Value = "RC18-B";
                string date = new DateTime(2025, 6, 1).ToShortDateString();
                value("Calibration Date").Value = date;
                // A cleared number is skipped with a message, and the other rows are still written.
                value("Isc Ref").Value = null;
                Assert.Equal("Invalid Value for Isc Ref", Message(() => Click(window, "buttonCalibrationUpdate")));
                // The writes go on after the click returns; they take well under the two seconds.
                for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end; Thread.Sleep(20))
                    Application.DoEvents();
                // The row's Tag item holds the value as written, checked before the table is
                // reloaded.
                Assert.Equal(date, ((Fenmelin.Modbus.ModbusCalibrationItem)value("Calibration Date").OwningRow.Tag).getStringValue());
                Tab(window, "Sensor");
                // Leaving and reentering the tab reloads the table from the device, so the values
                // below are read-backs; Isc Ref keeps its old value because it was skipped.
                Tab(window, "Advanced");
                Assert.Equal("0.115", value("Isc Cal Slope").Value);
                Assert.Equal("RC18-B", value("Part Number").Value);
                Assert.Equal(date, value("Calibration Date").Value);
                Assert.Equal("0.152", value("Isc Ref").Value);
                Tab(window, "Sensor");
                Click(window, "Read");
                // The new slope raises Isc by about 15 %, so the reading must land between 1.13
                // and 1.17 times the earlier one.
                Assert.InRange(double.Parse(Find<TextBox>(window, "textBoxIsc").Text) / isc, 1.13, 1.17);
            });
        }

        [Fact]
        public void NewLinkSettingsReadBackAfterReconnecting()
        {
            WithWindow(true, window =>
            {
                Connect(window);
                Tab(window, "Settings");
                Find<NumericUpDown>(window, "numericUpDownModbusAddress").Value = 7;
                // Index 1 is 19200 baud, the second of the listed rates.
                Find<ComboBox>(window, "comboBoxBaudRate").SelectedIndex = 1;
                Assert.Equal("Settings successfully updated!", Message(() => Click(window, "buttonUpdateModbus")));
                Tab(window, "Sensor");
                // Connect must succeed again before the settings tab can show the device's new
                // address and rate.
                Connect(window);
                Tab(window, "Settings");
                Assert.Equal("7", Find<TextBox>(window, "textBoxCurrentAddress").Text);
                Assert.Equal("19200", Find<ComboBox>(window, "comboBoxBaudRate").Text);
            });
        }

        [Fact]
        public void OlderFirmwareIsHeldAt57600AndAskedToBeCycledAfterNewSettings()
        {
            WithWindow(true, window =>
            {
                Connect(window);
                Tab(window, "Settings");
                ComboBox rates = Find<ComboBox>(window, "comboBoxBaudRate");
                // With this firmware only the three listed rates are offered, 57600 is fixed and
                // the combo is disabled.
                Assert.Equal(new[] { "9600", "19200", "57600" }, rates.Items.Cast<string>());
                Assert.Equal("57600", rates.SelectedItem);
                Assert.False(rates.Enabled);
                Find<NumericUpDown>(window, "numericUpDownModbusAddress").Value = 7;
                // On this firmware, new settings bring a request to cycle power, and the status is
                // left showing a failed connection.
                Assert.Equal("Please cycle power of the RC18 and reconnect to the device at modbus address: 7",
                    Message(() => Click(window, "buttonUpdateModbus")));
                Assert.StartsWith("ERROR:  Failed to connect", Status(window));
            }, "1.0.0.4000");
        }

        [Fact]
        public void FindSearchesOutTheDeviceAndConnects()
        {
            WithWindow(true, window =>
            {
                // Starting the search at address 1, Find scans until the device answers at 18,
                // then connects and fills in the firmware label.
                Find<NumericUpDown>(window, "ModbusAddressConnection").Value = 1;
                Click(window, "Findbutton");
                Assert.Equal(18, Find<NumericUpDown>(window, "ModbusAddressConnection").Value);
                Assert.StartsWith("Found RC18 at Modbus address 18, 57600 baud, 8-N-1", Status(window));
                Assert.Equal("Firmware Version: 2.1.0.5300", Find<Label>(window, "labelFirmwareVersion").Text.TrimEnd((char)0));
            });
        }

        [Fact]
        public void FindOnAPortThatIsGoneSaysWhy()
        {
            WithWindow(true, window =>
            {
                ComboBox ports = Find<ComboBox>(window, "comboBoxPort");
                // A port that does not exist: the search must stop with an error instead of
                // reporting a device or staying on its scanning message.
                ports.Items.Add("/dev/ttyS_gone");
                ports.SelectedItem = "/dev/ttyS_gone";
                Click(window, "Findbutton");
                // The address box is unchanged at 18.
                Assert.Equal(18, Find<NumericUpDown>(window, "ModbusAddressConnection").Value);
                Assert.DoesNotContain("Found", Status(window));
                Assert.NotEqual("Scanning for devices...", Status(window));

                // With no port in the list there is nothing to search.
                ports.Items.Clear();
                Click(window, "Findbutton");
                Assert.DoesNotContain("Found", Status(window));
                Assert.NotEqual("Scanning for devices...", Status(window));
            });
        }

        [Fact]
        public void CancellingTheBootloadFileLeavesTheDeviceRunning()
        {
            WithWindow(true, window =>
            {
                Connect(window);
                Tab(window, "Debug");
                // The file dialog that button1 opens is answered with Cancel.
                AnswerForm("DialogForm", dialog => Find<Button>(dialog, "Cancel").PerformClick());
                Click(window, "button1");
                // Register 2000 of the device is still 0, so cancelling changed nothing on it.
                Assert.Equal(0, Device.Register(2000));
            });
        }

        [Fact]
        public void ExportWritesTheRegistersToAnXmlFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "rc18-" + Guid.NewGuid() + ".xml");
            WithWindow(true, window =>
            {
                Connect(window);
                Tab(window, "Settings");
                AnswerForm("DialogForm", dialog =>
                {
                    // The save dialog's editable combo box takes the file path before Save is
                    // pressed.
                    All<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    Find<Button>(dialog, "Save").PerformClick();
                });
                // The export runs from this click, which waits for its confirmation box.
                Assert.Equal("Export Successfully Completed", Message(() => Click(window, "buttonExport")));
            });
            var registers = new XmlDocument();
            registers.Load(file);
            File.Delete(file);
            // One register element per entry of RefCellRegisters; the serial number at 104 and 18
            // at 200 are the device's own values.
            Assert.Equal(new Fenmelin.Modbus.RefCellRegisters().Registers.Count, registers.SelectNodes("/registers/register").Count);
            Assert.Equal("SN15500", registers.SelectSingleNode("//register[@address='104']/@value").Value);
            Assert.Equal("18", registers.SelectSingleNode("//register[@address='200']/@value").Value);
        }

        [Fact]
        public void APortWhereNothingAnswersGivesTheFailedToConnectMessage()
        {
            WithWindow(false, window =>
            {
                // Serve was false, so connecting fails and the firmware label keeps --.
                Click(window, "buttonConnect");
                Assert.StartsWith("ERROR:  Failed to connect", Status(window));
                Assert.Equal("Firmware Version: --", Find<Label>(window, "labelFirmwareVersion").Text);
            });
        }
    }
}
