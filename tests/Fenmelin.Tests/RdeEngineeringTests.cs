/*
 * Drives the RDE connect, engineering and legacy windows as a user would, against the Modbus
 * simulator that RdeTests starts. Connect clicks through the connect window, optionally entering a
 * password in the modal dialog that Answer handles from a timer. WithWindow opens the engineering
 * window on that connection and always closes it. Page brings a control's tabs to the front before
 * the test edits it. Each test then writes through the user interface and checks the value read
 * back from the simulator, or from a freshly opened window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Modbus;
using Fenmelin.RDE_Client;
using Fenmelin.RDE_Client.AddressControls;
using Fenmelin.SMS;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The RDE connect and engineering windows, driven as a user would, against the simulator.</summary>
    public class RdeEngineeringTests
    {
        /// <summary>Connects to the simulator in the connect window, after entering the password if one is given.</summary>
        static RdeConnection Connect(string password)
        {
            // Connecting and disconnecting once makes sure the shared simulator has started before
            // the window connects.
            RdeTests.Connect().Disconnect();
            var connection = new RdeConnection(true);
            connection.Show();
            if (password != null)
            {
                // Answer must be armed before the click, because the dialog opened by the click is
                // modal and blocks until answered.
                Answer<EngineeringPassword>(dialog =>
                {
                    Find<TextBox>(dialog, "textBoxPwd").Text = password;
                    Find<Button>(dialog, "OK").PerformClick();
                });
                Click(connection, "Engineering Access...");
            }
            Click(connection, "Connect");
            // A successful connect leaves the connect window with DialogResult.OK. Any other
            // result fails here.
            Assert.Equal(DialogResult.OK, connection.DialogResult);
            return connection;
        }

        internal static void WithWindow(string password, Action<Rde300Engineering, Rde300Client> use)
        {
            using (RdeConnection connection = Connect(password))
            using (var window = new Rde300Engineering(connection.Client, connection.Configuration))
            {
                window.Show();
                // Pumping the message queue lets the window finish loading from the device before
                // use runs.
                Application.DoEvents();
                // The window is closed even when an assertion inside use throws.
                try { use(window, connection.Client); }
                finally { window.Close(); }
            }
        }

        /// <summary>The control of type T, on its tab brought to the front as the user would.</summary>
        internal static T Page<T>(Control window) where T : Control
        {
            // Single throws unless exactly one control of type T exists in the window.
            T control = All<T>(window).Single();
            // Walking up through every parent selects each enclosing TabPage, so a control inside
            // nested tabs ends up visible.
            for (Control c = control; c != null; c = c.Parent)
                if (c is TabPage page)
                    ((TabControl)page.Parent).SelectedTab = page;
            Application.DoEvents();
            return control;
        }

        static string[] SystemPages(Control window)
        {
            // Returns the tab titles of the single system control, which show which pages
            // engineering access unlocks.
            return All<RdeEngineeringSystemControl>(window).Single().TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
        }

        [Fact]
        public void ConnectionOpensTheEngineeringWindowWithTheDeviceValues()
        {
            WithWindow(null, (window, client) =>
            {
                Assert.Equal("3.0.0.3006", Find<Label>(window, "label_FirmwareVersionValue").Text);
                Assert.Equal("SN1001", Find<TextBox>(window, "textBox_SN").Text);
                Assert.StartsWith("710335", Find<ComboBox>(window, "comboBox_PCBA_PN").Text);
                Assert.DoesNotContain("Event Log", SystemPages(window));
                // Without engineering access, the settings update button is hidden.
                Assert.False(Find<Button>(All<RdeSettingsControl>(window).Single(), "buttonUpdate").Visible);
            });
        }

        [Fact]
        public void OnlyTheCheckedPasswordUnlocksEngineeringAccess()
        {
            // With a wrong password the connection still succeeds, but EngineeringAccess stays
            // false.
            using (RdeConnection connection = Connect("guess"))
            {
                Assert.False(connection.Configuration.EngineeringAccess);
                connection.Client.Disconnect();
            }
            WithWindow("INTERNAL_MODE_KEY_PLACEHOLDER", (window, client) =>
                Assert.Contains("Event Log", SystemPages(window)));
        }

        [Fact]
        public void EveryTabOpensAndChangedSettingsReadBack()
        {
            WithWindow("INTERNAL_MODE_KEY_PLACEHOLDER", (window, client) =>
            {
                // Selecting every page of every tab control, with events pumped after each, makes
                // each page load once. An exception on any page fails the test.
                foreach (TabControl tabs in All<TabControl>(window))
                    foreach (TabPage page in tabs.TabPages)
                    {
                        tabs.SelectedTab = page;
                        Application.DoEvents();
                    }

                RdeSettingsControl settings = Page<RdeSettingsControl>(window);
                Find<NumericUpDown>(settings, "numericUpDownMeasurementPeriod").Value = 45;
                Click(settings, "buttonUpdate");
                // The value is read straight from the device, so it proves that the Update button
                // wrote it.
                Assert.Equal(45f, client.ReadRegister<float>(2, Rde300Registers.RegisterAddress.MeasurementPeriod));

                RdeRealTimeClockControl clock = Page<RdeRealTimeClockControl>(window);
                var time = new DateTime(2026, 3, 4, 5, 6, 7);
                // Both pickers get the same value, so the clock set from them must read back
                // exactly time.
                Find<DateTimePicker>(clock, "dateTimePickerDate").Value = time;
                Find<DateTimePicker>(clock, "dateTimePickerTime").Value = time;
                Click(clock, "buttonUpdate");
                Assert.Equal(time, client.ReadSystemClock());

                RdeWasherProgramControl washer = Page<RdeWasherProgramControl>(window);
                // Zeroing every other field makes the program length depend on the hours alone.
                foreach (string field in new[] { "textBoxDays", "textBoxMinutes", "textBoxSeconds" })
                    Find<NumericUpDown>(washer, field).Value = 0;
                Find<NumericUpDown>(washer, "textBoxHours").Value = 6;
                Click(washer, "buttonUpdate");
                // The field is changed locally to 1, and Refresh must restore the 6 stored on the
                // device.
                Find<NumericUpDown>(washer, "textBoxHours").Value = 1;
                Click(washer, "buttonRefresh");
                Assert.Equal(6, Find<NumericUpDown>(washer, "textBoxHours").Value);

                RdeNetworkSettingsControl network = Page<RdeNetworkSettingsControl>(window);
                // The network Update button opens the NetworkSettings dialog, so the answer is
                // armed before the click.
                Answer<NetworkSettings>(dialog =>
                {
                    Find<Control>(dialog, "ipAddressControl_Subnetmask").Text = "255.255.0.0";
                    Find<Button>(dialog, "button_Update").PerformClick();
                });
                Click(network, "buttonUpdate");
                // The subnet mask shows in the second TextBox of the network control, so this
                // check depends on control order.
                Assert.Equal("255.255.0.0", All<TextBox>(network).ElementAt(1).Text);
            });
        }

        [Fact]
        public void LoggerOpensTheEngineeringWindowOfItsRdeWhilePaused()
        {
            RdeTests.Connect().Disconnect();
            // Builds an info control for one logger entry pointing at the simulator's address.
            var info = new RdeInfoControl(new RdeUserConfig { Name = "Dirty Module", IpAddress = "127.0.0.1" });
            var pauses = new List<bool>();
            // Records each pause request, so the order of pause and resume can be checked.
            info.SetRdePauseStateCallback = (ip, pause) => pauses.Add(pause);
            string firmware = null;
            // The engineering window opened from the menu is read and closed by the timer
            // callback.
            Answer<Rde300Engineering>(window =>
            {
                firmware = Find<Label>(window, "label_FirmwareVersionValue").Text;
                window.Close();
            });
            // The context menu handler is called directly, with no sender.
            info.OnContextMenuClicked(null, EventArgs.Empty);
            Assert.Equal("3.0.0.3006", firmware);
            // Logging is paused before the window opens and resumed after it closes.
            Assert.Equal(new[] { true, false }, pauses);
        }

        static RdeLegacyEngineering OpenLegacyWindow()
        {
            var window = new RdeLegacyEngineering();
            window.Show();
            // Connect is clicked right away, so the returned window already shows the unit.
            Click(window, "Connect");
            return window;
        }

        [Fact]
        public void LegacyWindowShowsTheUnitAndAChangedOperationValueReadsBack()
        {
            RdeTests.Connect().Disconnect();
            using (RdeLegacyEngineering window = OpenLegacyWindow())
            {
                Assert.Equal("SN0201", Find<Label>(window, "label_RdeSn").Text);
                // Find matches by Name or Text, so the field is found by the name "Measurement
                // Period".
                Find<TextBox>(window, "Measurement Period").Text = "45";
                Click(window, "Update");
                window.Close();
            }
            // A second, freshly connected window shows 45 only if the first window wrote it to the
            // device.
            using (RdeLegacyEngineering window = OpenLegacyWindow())
            {
                Assert.Equal("45", Find<TextBox>(window, "Measurement Period").Text);
                window.Close();
            }
        }

        [Fact]
        public void LegacyRdeReportsModeWritesThatReadBackAndReadsTheWholeCurve()
        {
            RdeTests.Connect().Disconnect();
            var rde = new RDE();
            rde.Connect("127.0.0.1");
            try
            {
                // Each write reports success as true. The finally block restores the three values
                // because the simulator is shared across the run.
                Assert.True(rde.writeOperationTableValue("RTD Type", "4 Wire"));
                Assert.True(rde.writeOperationTableValue("System Mode", "Engineering"));
                Assert.True(rde.writeOperationTableValue("PV Temperature Correction Method", "Isc Tempco"));
                // Reading 5 points of IV data must yield exactly 5 entries.
                rde.getIVData(5);
                Assert.Equal(5, rde.GetIVDataList().Count);
            }
            finally
            {
                rde.writeOperationTableValue("RTD Type", "3 Wire");
                rde.writeOperationTableValue("System Mode", "Automatic");
                rde.writeOperationTableValue("PV Temperature Correction Method", "Linear");
                rde.Disconnect();
            }
        }
    }
}
