/*
 * Drives the IV engineering windows as a user would, against an IV tester reached on the loopback
 * address. The command interface, the channel engineering window and the calibration dialog are
 * opened, clicked and read back. Calibration records are written first with direct commands, so
 * each window has known data to show. The XML export and import of one calibration control is
 * tested without any device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Fenmelin.UI;
using SolreNix.SystemB;
using SolreNix.SystemB.Engineering;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The IV engineering windows, driven as a user would, against the IV tester stand-in.</summary>
    public class IvEngineeringTests
    {
        [Fact]
        public void EngineeringCommandInterfaceConnectsAndShowsAnswers()
        {
            using (var window = new EngineeringCommandInterface())
            {
                window.Show();
                Click(window, "Connect");
                Click(window, "Software version");
                Click(window, "MAC address");
                // The answer log is the first control in the second panel of the window's only
                // split container.
                string log = window.Controls.OfType<SplitContainer>().Single().Panel2.Controls[0].Text;
                Assert.Contains("Version: 1.4.2.17", log);
                Assert.Contains("MAC 00:50:C2:F7:C0:01", log);
            }
        }

        [Fact]
        public void Iv300EngineeringChannelReadsRails()
        {
            var bci = new BlockingCommandInterpreter(IPAddress.Loopback, 15457);
            using (var window = new Iv300Engineering(bci))
            {
                window.Show();
                // The window must show exactly six tabs.
                Assert.Equal(6, window.Controls.OfType<TabControl>().Single().TabCount);
                Click(window, "ReadRails");
                Assert.Equal("-4", Find<TextBox>(window, "textBoxHvpsm").Text);
            }
            bci.Close();
        }

        [Fact]
        public void CalibrationDialogReadsTheCalibrationWritten()
        {
            var bci = new BlockingCommandInterpreter(IPAddress.Loopback, 15457);
            CalibrationLocation location = CalibrationLocation.GetLocation("V1");
            var written = new TwoPointCalibration(-1.4, -19, 1.45, 19.5) { MemoryLocation = location };
            // The calibration is written directly with channel argument 1. The dialog below must
            // then show it on its page at index 1.
            bci.Execute(new WriteIvCalibrationCommand(1, written));

            using (var dialog = new CalibrationDialog(new List<int> { 1, 2 }, bci))
            {
                dialog.Show();
                TabControl tabs = dialog.Controls.OfType<TabControl>().Single();
                // Two channels give three pages, so the dialog adds one page beyond the channels.
                Assert.Equal(3, tabs.TabCount);
                var channel2 = (CalibrationTabPage)tabs.TabPages[1];
                tabs.SelectedTab = channel2;
                Click(channel2, "Read from IV System");
                // Equality is tested with TwoPointCalibration.Equals on the calibration read back
                // for the V1 location.
                Assert.True(written.Equals(channel2.CalibrationControls[location].GetCalibration()));
            }
            bci.Close();
        }

        [Fact]
        public void CalibrationExportReadsBackOnImport()
        {
            CalibrationLocation location = CalibrationLocation.GetLocation("I3");
            var exported = new CalibrationControl(location);
            exported.SetDefaultCalibration();
            var xml = new StringBuilder("<calibration_set>");
            // toXml appends one calibration element inside the wrapping root. The import reads
            // that element back through the ./calibration path.
            exported.toXml(xml);
            xml.Append("</calibration_set>");

            var doc = new XmlDocument();
            doc.LoadXml(xml.ToString());
            var imported = new CalibrationControl(location);
            imported.loadFromXml(doc.DocumentElement.SelectSingleNode("./calibration"));
            Assert.True(TwoPointCalibration.GetDefaultCalibration(location).Equals(imported.GetCalibration()));

            imported.ClearFields();
            // After ClearFields, the control holds no calibration, and GetCalibration returns
            // null.
            Assert.Null(imported.GetCalibration());
        }

        [Fact]
        public void CalibrationInspectionReadsNvmRecords()
        {
            var bci = new BlockingCommandInterpreter(IPAddress.Loopback, 15457);
            // Eight bytes are written directly to channel 2 at 0x0700, and the connection is
            // closed before the window opens its own.
            bci.Execute(new WriteNvmCommand(2, 0x0700, new byte[] { 0, 0x40, 0, 0, 0x20, 0, 0, 1 }));
            bci.Close();

            using (var window = new CalibrationInspection())
            {
                window.Show();
                Find<TextBox>(window, "SystemAddressBox").Text = "127.0.0.1";
                Click(window, "SetSystemAddressButton");
                Find<ComboBox>(window, "ChannelSelectComboBox").SelectedIndex = 2;
                // The channel and address choices must pick the record just written. The expected
                // line is the formatted pair of values the window lists for those eight bytes.
                Find<ComboBox>(window, "CalibrationAddressBox").SelectedIndex = 3;
                Find<TextBox>(window, "BytesToReadBox").Text = "8";
                Click(window, "ReadCalibrationButton");
                ListBox values = Find<ListBox>(window, "CalValuesBox");
                Assert.Equal("5.000000     2.5000000", values.Items[0]);
            }
        }
    }
}
