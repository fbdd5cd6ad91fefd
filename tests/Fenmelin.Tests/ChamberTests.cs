/*
 * Drives the chamber's settings dialogs and the main window against a simulated PLC reached over
 * OPC, checking that values typed into a dialog come back through the PLC and through a reopened
 * dialog. Chamber1049 builds and connects a chamber on its own topic so tests do not share PLC
 * files. UpdatePass hands that chamber one pass of its update loop, and WithDialog shows a dialog,
 * runs the test's actions on it and closes it. Tests that need values the update loop gathers run
 * UpdatePass before opening a dialog; tests that write press the dialog's download button and then
 * reopen the dialog or query the chamber.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Fenmelin.Database;
using Fenmelin.PLC;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The settings dialogs of a 1049 chamber against the OPC and MicroLogix stand-in.</summary>
    public class ChamberTests
    {
        /// <summary>
        /// A 1049 chamber on its own RSLinx topic, set up as its tab page does (database first, when
        /// given), its PLC update loop started.
        /// </summary>
        internal static Chamber Chamber1049(string topic, BaseDb dl = null)
        {
            // The two channel groups of three and a default application configuration are set in
            // the initializer, before the data store or the connection sees the chamber.
            var chamber = new Chamber(ChamberArchetypeEnum.Sn1049, SolreNix_System.IvSystemModelEnum.Iv101,
                new OpcControl(), topic, topic, "127.0.0.1", 0, "127.0.0.1")
            {
                ChannelLayout = new List<List<int>> { new List<int> { 1, 2, 3 }, new List<int> { 4, 5, 6 } },
                ApplicationCofiguration = new ApplicationConfiguration()
            };
            // The data store goes in before Connect, the order the summary gives; a null dl skips
            // this step.
            if (dl != null) chamber.SetDataStore(dl);
            // The update loop started here runs its passes when it is handed the mutex, as
            // UpdatePass does.
            chamber.Connect();
            return chamber;
        }

        /// <summary>Hands the chamber the RSLinx turn, as MainForm.CycleRsLinx does, and waits for its pass.</summary>
        internal static void UpdatePass(Chamber chamber)
        {
            using (var done = new ManualResetEventSlim())
            {
                // The callback is set before the mutex is given, so the pass cannot complete
                // before the test is listening for it.
                chamber.GetAbPlc().updateLoopCallback = done.Set;
                chamber.GetAbPlc().giveMutex();
                // Fails the test if no pass reports back within 10 seconds.
                Assert.True(done.Wait(10000));
            }
        }

        /// <summary>The PLC file of light profile slot n, N200 + n.</summary>
        static int Profile(int slot)
        {
            // Slot 1 is file 201 and slot 3 is file 203.
            return 200 + slot;
        }

        static void WithDialog<T>(T dialog, Action<T> use) where T : Form
        {
            // using disposes the dialog even when an assertion inside use throws, though Close is
            // then skipped.
            using (dialog)
            {
                dialog.Show();
                // Pumps pending messages so the dialog has finished showing before the test reads
                // or edits its controls.
                Application.DoEvents();
                use(dialog);
                dialog.Close();
            }
        }

        static DataGridView Grid(Form form)
        {
            return Find<DataGridView>(form, "grid");
        }

        [Fact]
        public void MainWindowOpensATabForEachChamberOfSystemsXmlWithTheSettingsMenu()
        {
            // The shipped chambers, with a second Allen-Bradley light soaker LS2 after LS1.
            string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "systems.xml"));
            // Singleline lets . cross line breaks, and the lazy .*? stops at the first closing
            // tag, so only the LS1 element is taken.
            string ls1 = Regex.Match(shipped, "<system name=\"LS1\".*?</system>", RegexOptions.Singleline).Value;
            // The copy, renamed LS2, is written right after LS1 into the default systems file,
            // which the finally block deletes so the file does not outlast the test.
            File.WriteAllText(SystemInitializer.DefaultSystemsFilePath, shipped.Replace(ls1, ls1 + ls1.Replace("\"LS1\"", "\"LS2\"")));
            try
            {
                using (var main = new UI.MainForm())
                {
                    main.Show();
                    Application.DoEvents();
                    var tabs = All<UI.SystemsTabControl>(main).Single();
                    // Tabs follow the file's order, so the inserted LS2 sits between LS1 and IV1.
                    Assert.Equal(new[] { "LS1", "LS2", "IV1" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                    var menus = Find<MenuStrip>(main, "menuStripMainMenu").Items.OfType<ToolStripMenuItem>().ToList();
                    var settings = menus.Single(i => i.Text == "Settings");
                    var chamberSettings = settings.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Chamber Settings");
                    Assert.True(chamberSettings.Available);

                    // The lamp items and the View menu, hidden on the standalone IV tester, come back
                    // on a light soaker.
                    tabs.SelectedIndex = 2;
                    // Visiting the IV tester's tab and coming back changes the menus twice; the
                    // asserts check that the light-soaker state is restored.
                    tabs.SelectedIndex = 0;
                    Assert.True(settings.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "System Enabled").Available);
                    Assert.True(menus.Single(i => i.Text == "View").Available);
                    // Recipe start from the PLC is off in this configuration, whatever the login permits.
                    Assert.False(menus.Single(i => i.Text == "Recipes").DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Download Recipe to Chamber").Available);
                    main.Close();
                }
            }
            finally { File.Delete(SystemInitializer.DefaultSystemsFilePath); }
        }

        [Fact]
        public void BallastAddressesReadBackAfterReopeningAndChangeOnlyInInternalMode()
        {
            Chamber chamber = Chamber1049("BallastAddressChamber");
            WithDialog(new BallastAddressForm(chamber, true), form =>
            {
                // DataGridView indexes as [column, row]: this is column 1 of the first row, which
                // the chamber reports at element 1 of its address array.
                Grid(form)[1, 0].Value = "17";
                // The dialog opened with true accepts edits and downloads them.
                Click(form, "Download to PLC");
            });
            WithDialog(new BallastAddressForm(chamber, false), form =>
            {
                Assert.Equal("17", Grid(form)[1, 0].Value);
                // Opened with false, the same dialog shows the stored address but allows no edit
                // and no download.
                Assert.True(Grid(form).ReadOnly);
                Assert.False(Find<Button>(form, "Download to PLC").Enabled);
            });
            Assert.Equal(17, chamber.GetBallastAddressesFromPlc()[1]);
        }

        [Fact]
        public void LightProfileWrittenInTheDialogReadsBackThroughThePlc()
        {
            Chamber chamber = Chamber1049("ProfileChamber");
            WithDialog(new LoadIntensityProfile(chamber), form =>
            {
                // Combo index 2 is slot 3, which is why the read-back below uses Profile(3).
                Find<ComboBox>(form, "comboBoxProfile").SelectedIndex = 2;
                Find<TextBox>(form, "textBoxName").Text = "Half";
                Find<TextBox>(form, "textBoxTarget").Text = "500";
                foreach (DataGridViewRow row in Grid(form).Rows)
                    foreach (DataGridViewCell cell in row.Cells) cell.Value = "50";
                // Every cell is 50 except the first, so both the switch-off case and a scaled
                // value are checked.
                Grid(form)[0, 0].Value = "0";
                Click(form, "Download to PLC");
            });
            // Reopening and reselecting the slot reloads the name, target and percentages from the
            // PLC, not from the first dialog.
            WithDialog(new LoadIntensityProfile(chamber), form =>
            {
                Find<ComboBox>(form, "comboBoxProfile").SelectedIndex = 2;
                Assert.Equal("Half", Find<TextBox>(form, "textBoxName").Text);
                Assert.Equal("500", Find<TextBox>(form, "textBoxTarget").Text);
                Assert.Equal("0", Grid(form)[0, 0].Value);
                Assert.Equal("50", Grid(form)[1, 0].Value);
            });
            // 0 % switches a ballast off; 50 % is 50 * 3.4425 - 91.035 on the ballast's scale
            float[] values = chamber.GetProfileValues(Profile(3));
            Assert.Equal(0f, values[0]);
            // The PLC keeps the ballast value 81 for 50 % (50 * 3.4425 - 91.035 = 81.09), so
            // reading back gives (81 + 91.035) / 3.4425 ≈ 49.97, compared to two decimals.
            Assert.Equal((81 + 91.035f) / 3.4425f, values[1], 2);
        }

        [Fact]
        public void IvSystemAddressReadsBackAfterTheNextUpdatePass()
        {
            Chamber chamber = Chamber1049("IvAddressChamber");
            // A first pass lets the chamber read the current address before the dialog shows it.
            UpdatePass(chamber);
            WithDialog(new SetIpAddressForm(chamber), form =>
            {
                Find<Control>(form, "ipAddressControl").Text = "127.0.0.2";
                Click(form, "Download to PLC");
                Assert.Equal(DialogResult.OK, form.DialogResult);
            });
            // The written address reaches what the dialog shows only after the next update pass
            // reads it back.
            UpdatePass(chamber);
            WithDialog(new SetIpAddressForm(chamber), form =>
                Assert.Equal("127.0.0.2", Find<Control>(form, "ipAddressControl").Text));
        }

        [Fact]
        public void ThermocoupleCalibrationsReadBackAfterReopening()
        {
            Chamber chamber = Chamber1049("CalibrationChamber");
            WithDialog(new AdjustThermocoupleCalibrations(chamber), form =>
            {
                // Row 1, columns 2 and 3; column 2 of row 1 is what the chamber returns as
                // scaleTerms[1].
                Grid(form)[2, 1].Value = "1.25";
                Grid(form)[3, 1].Value = "-2.5";
                Click(form, "Download to PLC");
            });
            WithDialog(new AdjustThermocoupleCalibrations(chamber), form =>
            {
                Assert.Equal("1.25", Grid(form)[2, 1].Value);
                Assert.Equal("-2.5", Grid(form)[3, 1].Value);
            });
            Assert.Equal(1.25f, chamber.GetThermocoupleCalibrations().scaleTerms[1]);
        }

        [Fact]
        public void BallastMonitorShowsTheStatesThePlcReports()
        {
            Chamber chamber = Chamber1049("MonitorChamber");
            // A second PLC client on the same topic writes the files directly; element 0 of each
            // file goes to the first ballast's row and element 1 to the second's.
            var plc = new AllenBradley(new OpcControl(), "MonitorChamber");
            plc.writeShortArray(86, 0, new short[] { 1, 1 });
            plc.writeShortArray(87, 0, new short[] { 0, 3 });
            plc.writeShortArray(89, 0, new short[] { 150, 90 });
            plc.writeBoolArray(31, 0, 2, new[] { true, false });
            plc.writeBoolArray(43, 0, 2, new[] { true, true });
            // The chamber picks up the new files only in an update pass, so this must run before
            // the monitor opens.
            UpdatePass(chamber);
            WithDialog(new BallastMonitor(chamber), form =>
            {
                string first = (string)Grid(form)[0, 0].Value, second = (string)Grid(form)[1, 0].Value;
                Assert.Contains("On", first);
                Assert.Contains("Error 0", first);
                Assert.Contains("Power 150", first);
                Assert.Contains("Off", second);
                Assert.Contains("Error 3", second);
                Assert.Contains("Power 90", second);
            });
        }

        [Fact]
        public void MachineParametersUploadToAFileAndDownloadAgain()
        {
            Chamber chamber = Chamber1049("ParameterChamber");
            UpdatePass(chamber);
            // Addresses 1 to N, one per ballast (for six ballasts: 1, 2, 3, 4, 5, 6), and target
            // 750 in slot 1 are the state the file must capture.
            chamber.SetBallastAddressesOnPlc(Enumerable.Range(1, chamber.GetNumberOfBallasts()).Select(i => (short)i).ToArray());
            chamber.SetProfileTargetIntensity(Profile(1), 750);
            string file = Path.GetTempFileName();
            try
            {
                MachineParameterSerializer.serialize(file, chamber);
                // Zeroing both after saving means the asserts below pass only if deserialize
                // writes the file's values back to the PLC.
                chamber.SetBallastAddressesOnPlc(new short[chamber.GetNumberOfBallasts()]);
                chamber.SetProfileTargetIntensity(Profile(1), 0);

                MachineParameterSerializer.deserialize(file, chamber);
                Assert.Equal(Enumerable.Range(1, chamber.GetNumberOfBallasts()).Select(i => (short)i),
                    chamber.GetBallastAddressesFromPlc());
                Assert.Equal(750, chamber.GetProfileTargetIntensity(Profile(1)));
            }
            finally { File.Delete(file); }
        }
    }
}
