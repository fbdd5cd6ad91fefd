/*
 * Runs the RDE logging station, its tab page and the SmsDemo window against two simulated RDE
 * Modbus servers and a simulated remote I/O device on loopback addresses. Each test checks what
 * reaches the screen, the database, a CSV file or a results callback. Devices starts those servers
 * once for the whole class, and ShippedGroup loads the shipped group and sets its name and timing.
 * Start builds a station that begins polling, WaitFor polls a condition while pumping window
 * messages, and Stop pauses every RDE. WriteSoiled changes a register on the second RDE so a test
 * can follow the change through.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Fenmelin.Database;
using Fenmelin.Modbus;
using Fenmelin.SMS;
using MoxaE1210StandIn;
using Xunit;
using ZedGraph;
using Label = System.Windows.Forms.Label;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The RDE logger's station and SmsDemo on the shipped group: its RDEs on the RDE300 simulator
    /// at 127.0.0.2 and 127.0.0.3, its washer I/O on the Moxa E1210 stand-in at 127.0.0.4.
    /// </summary>
    public class RdeLoggerTests
    {
        /// <summary>
        /// Lazy builds the two servers and the remote I/O once, on first use, and every test shares
        /// them, so a value one test writes stays for the next.
        /// </summary>
        static readonly Lazy<RemoteIo> Devices = new Lazy<RemoteIo>(() =>
        {
            new ModbusServer(ModbusServer.ModbusPort, "127.0.0.2");
            new ModbusServer(ModbusServer.ModbusPort, "127.0.0.3");
            return new RemoteIo(IPAddress.Parse("127.0.0.4"), ModbusServer.ModbusPort);
        });

        /// <summary>The shipped group under its own name, read every second with no averaging.</summary>
        static SmsConfiguration ShippedGroup(string name, string databaseConnection)
        {
            // Reading Devices.Value is what brings the devices up; the assert only forces that
            // read.
            Assert.NotNull(Devices.Value);
            // The static connection string is set before the group is loaded; the CSV and callback
            // tests pass null.
            SmsConfiguration.AcquisitionDatabaseConnectionString = databaseConnection;
            // Single throws unless the file holds exactly one group.
            SmsConfiguration config = SmsConfiguration.LoadSystemsFromXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rde_logger_groups.xml")).Single();
            config.SmsName = name;
            config.AcquisitionInterval = TimeSpan.FromSeconds(1);
            config.NumberOfAveragesPerSample = 1;
            return config;
        }

        static SoilingMonitoringStation Start(SmsConfiguration config, RdeResultRecievedDelegate results = null)
        {
            // The station starts when it is constructed; the result callback is optional and the
            // other callback does nothing.
            return new SoilingMonitoringStation(config, null, results, (dl, id, cache) => { }, null, null);
        }

        static void Stop(SoilingMonitoringStation station, SmsConfiguration config)
        {
            // Pausing each RDE's connection ends the polling; the station is not otherwise torn
            // down.
            foreach (RdeUserConfig rde in config.AllRdes)
                station.SetRdePauseStateConnection(rde.IpAddress, true);
        }

        static void WaitFor(Func<bool> condition)
        {
            // Up to 300 checks 100 ms apart, about 30 s; DoEvents lets form timers and invoked
            // updates run on the test thread.
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
            // The condition is checked once more so a timeout fails the test instead of passing
            // silently.
            Assert.True(condition());
        }

        static void WriteSoiled(Rde300Registers.RegisterAddress address, float value)
        {
            // A separate client, opened and closed for each write, sets a register of the second
            // RDE at unit 1.
            var client = new Rde300Client();
            client.Connect("127.0.0.3");
            client.WriteRegister(1, address, value);
            client.Disconnect();
        }

        [Fact]
        public void LoggerPageShowsTheGroupWithLiveValues()
        {
            SmsConfiguration config = ShippedGroup("Page station", ConfigurationManager.AppSettings["DB_CONNECTION"]);
            // The first RDE is moved to an address where nothing answers, so its control gets no
            // readings and its colour can be compared with the live one's.
            config.AllRdes[0].IpAddress = "127.0.0.9";
            var form = new Form();
            form.Controls.Add(new SmsTabPage(config) { Dock = DockStyle.Fill });
            form.Show();
            Assert.Single(All<MoxaInfoControl>(form));
            RdeInfoControl soiled = All<RdeInfoControl>(form).Single(c => c.GetRdeUserConfig().Name == "Soiled");
            WriteSoiled(Rde300Registers.RegisterAddress.PvTemperature, 31.5f);
            // The label shows whole degrees without rounding up: 31.5 is displayed as 31.
            WaitFor(() => Find<Label>(soiled, "labelTemperature").Text == "31 °C");
            RdeInfoControl silent = All<RdeInfoControl>(form).Single(c => c.GetRdeUserConfig().Name == "Clean");
            // Only the soiled RDE gets readings, and that is what makes the two controls' colours
            // differ.
            WaitFor(() => soiled.BackColor != silent.BackColor);
            form.Hide();
        }

        [Fact]
        public void StationStoresReadingsRatiosAndWasherEvents()
        {
            string connection = ConfigurationManager.AppSettings["DB_CONNECTION"];
            SmsConfiguration config = ShippedGroup("Database station", connection);
            SoilingMonitoringStation station = Start(config);
            var dl = new DataLayer();
            dl.IntializeDatabaseConnection(connection);
            // Ordered newest first, so row 0 is the latest result for the RDE given as @0.
            var soiled = new DataStore(dl, "select irradiance, irradiance_ratio, power_index_ratio from rde_result where rde_id = @0 order by rde_result_id desc");
            int soiledId = station.RdeIds["127.0.0.3"];
            // With both RDEs reading 1000, the irradiance ratio is 1000 / 1000 = 1.0.
            WaitFor(() => soiled.Retrieve(soiledId) > 0 && soiled.GetDouble("irradiance", 0, 0) == 1000);
            Assert.Equal(1.0, soiled.GetDouble("irradiance_ratio", 0, 0));

            // The ratios are soiled over clean: 500 / 1000 gives 0.5, and a power index a quarter
            // of the clean RDE's 0.9512346 gives 0.25; dividing by 4 only shifts the exponent, so
            // the ratio can come out exactly 0.25.
            WriteSoiled(Rde300Registers.RegisterAddress.Irradiance, 500f);
            WriteSoiled(Rde300Registers.RegisterAddress.PowerIndex, 0.9512346f / 4);
            WaitFor(() => soiled.Retrieve(soiledId) > 0 && soiled.GetDouble("power_index_ratio", 0, 0) == 0.25);
            Assert.Equal(0.5, soiled.GetDouble("irradiance_ratio", 0, 0));

            var events = new DataStore(dl, "select e.occurred_at_software_startup from wash_station_event e, wash_station_event_type t where e.wash_station_event_type_id = t.wash_station_event_type_id and e.rde_id = @0 and t.wash_station_event_type_software_key = @1");
            // The washer's first pass reports the open input at start-up; the change comes after it.
            WaitFor(() => events.Retrieve(station.RdeIds["127.0.0.2"], "WATER_FLOW_0") > 0);
            // Setting input 0 on the shared remote I/O is the change the station must record as
            // WATER_FLOW_1, not flagged as a start-up event.
            Devices.Value.Inputs[0] = true;
            WaitFor(() => events.Retrieve(station.RdeIds["127.0.0.2"], "WATER_FLOW_1") > 0);
            Assert.False(events.GetBoolean("occurred_at_software_startup", 0, true));
            // Input 0 is reset because the device is shared with the other tests.
            Devices.Value.Inputs[0] = false;

            // The subquery counts history rows, and exactly one is expected for each RDE.
            var identity = new DataStore(dl, "select serial_number, pcba_serial_number, firmware_version, (select count(*) from rde_history h where h.rde_id = rde.rde_id) as histories from rde where rde_id = @0");
            foreach (int id in station.RdeIds.Values)
            {
                // Both simulated RDEs report the same identity, so one set of expected values
                // serves every id.
                WaitFor(() => identity.Retrieve(id) == 1 && identity.GetString("firmware_version", 0, "") == "3.0.0.3006");
                Assert.Equal(new[] { "SN1001", "SN1002" }, new[] { identity.GetString("serial_number", 0, ""), identity.GetString("pcba_serial_number", 0, "") });
                Assert.Equal(1, identity.GetInt("histories", 0, 0));
            }
            Stop(station, config);
        }

        [Fact]
        public void StationWritesTheCsvFileWithoutADatabase()
        {
            SmsConfiguration config = ShippedGroup("File station", null);
            // The dump path is static, so it is cleared again at the end for the other tests.
            SmsConfiguration.DataDumpFilePath = Path.GetTempFileName();
            SoilingMonitoringStation station = Start(config);
            Func<string[]> lines = () => File.ReadAllLines(SmsConfiguration.DataDumpFilePath);
            // Each CSV line starts with the RDE's address and its irradiance; the first RDE's line
            // must also carry the expected next field, while the second RDE's line only has to
            // appear.
            WaitFor(() => lines().Any(l => l.StartsWith("127.0.0.2, 1000, 2.512")) && lines().Any(l => l.StartsWith("127.0.0.3, ")));
            Stop(station, config);
            File.Delete(SmsConfiguration.DataDumpFilePath);
            SmsConfiguration.DataDumpFilePath = null;
        }

        [Fact]
        public void AnRdeWhereNothingAnswersLeavesTheOtherRunning()
        {
            SmsConfiguration config = ShippedGroup("Half station", null);
            // The second RDE points where nothing answers; the callback records the address of
            // each result.
            config.AllRdes[1].IpAddress = "127.0.0.9";
            var results = new ConcurrentBag<string>();
            SoilingMonitoringStation station = Start(config, (ip, result, time) => results.Add(ip));
            // Three results from the reachable RDE show that it kept polling while the other never
            // answered.
            WaitFor(() => results.Count(ip => ip == "127.0.0.2") >= 3);
            Assert.DoesNotContain("127.0.0.9", results);
            Stop(station, config);
        }

        [Fact]
        public void ASimulatedRdeReportsWithNoDeviceToRead()
        {
            SmsConfiguration config = ShippedGroup("Simulated station", null);
            config.AllRdes[1].IpAddress = "127.0.0.9";
            // Marked fake, the RDE reports results although nothing answers at its address.
            config.AllRdes[1].IsFake = true;
            var results = new ConcurrentBag<double>();
            SoilingMonitoringStation station = Start(config, (ip, result, time) => { if (ip == "127.0.0.9") results.Add(result.Irradiance); });
            // An irradiance of 1000 from the unreachable address can only come from the simulated
            // reading.
            WaitFor(() => results.Contains(1000));
            Stop(station, config);
        }

        [Fact]
        public void SmsDemoShowsBothRdesAndTheirRatio()
        {
            Assert.NotNull(Devices.Value);
            var dl = new DataLayer();
            // SmsDemo uses a database named RDE, reached by swapping the database name in the
            // shared connection string.
            dl.IntializeDatabaseConnection(ConfigurationManager.AppSettings["DB_CONNECTION"].Replace("Database=Fenmelin", "Database=RDE"));
            using (var demo = new SmsDemo(dl))
            {
                demo.Show();
                Find<Control>(Find<RdeControl>(demo, "rdeControlDirty"), "rdeIpAddress").Text = "127.0.0.2";
                Find<Control>(Find<RdeControl>(demo, "rdeControlClean"), "rdeIpAddress").Text = "127.0.0.3";
                foreach (RdeControl control in All<RdeControl>(demo))
                    Click(control, "buttonConnect");
                CurveList ratio = Find<ZedGraphControl>(demo, "zedGraphControlDirtyCleanRatio").GraphPane.CurveList;
                // Waits for a ratio curve with at least two points, then checks the second point.
                WaitFor(() => ratio.Count > 0 && ratio[0].Points.Count > 1);
                Assert.Equal(1.0, ratio[0].Points[1].Y);
                foreach (RdeControl control in All<RdeControl>(demo))
                    Click(control, "buttonDisconnect");
            }
        }
    }
}
