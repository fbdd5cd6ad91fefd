/*
 * Exercises the UV intensity sensor's serial protocol and its calibration window. In each test
 * socat joins a pseudo-terminal either to a simulated sensor run under Mono or to an empty
 * pseudo-terminal when no sensor should answer. Line starts socat and returns the linked path once
 * it exists; each test opens the interface on that path and kills socat in finally. Calibration
 * constants make a round trip through the sensor, readings go into a Sensor485 that derives
 * voltages and calibrated values, and Close compares doubles with a relative tolerance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The UV intensity sensor's serial interface on a pseudo-terminal whose other end is the
    /// sensor stand-in (or nothing), joined by socat; tests/run preloads stubs/RC18's
    /// libptyserial.so so that Mono opens a pseudo-terminal as a serial port.
    /// </summary>
    public class IntensitySensorTests
    {
        /// <summary>
        /// The simulated sensor's executable, found relative to the test output directory.
        /// </summary>
        static readonly string StandIn = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "../../../../../stubs/IntensitySensor/bin/Debug/net48/IntensitySensorStandIn.exe"));

        /// <summary>Starts socat with a pseudo-terminal linked at the returned path and the other end on the given address.</summary>
        static string Line(string otherEnd, out Process socat)
        {
            // A fresh GUID-named link keeps concurrent tests off each other's ports.
            string port = Path.Combine(Path.GetTempPath(), "uv-sensor-" + Guid.NewGuid().ToString("N"));
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + port + " " + otherEnd) { UseShellExecute = false });
            // Polls up to 50 times at 100 ms, about 5 s, for socat to create the link; the path is
            // returned even if it never appears, and opening it then fails.
            for (int i = 0; i < 50 && !File.Exists(port); i++) Thread.Sleep(100);
            return port;
        }

        [Fact]
        public void SensorCalibrationWritesReadsBackAndReads()
        {
            Process socat;
            // EXEC runs the simulated sensor on the far end of the pseudo-terminal; 160 is the
            // address the interface is created with and the one readAddress is expected to report.
            var sensor = new IntensitySensorSerialInterface(Line("\"EXEC:mono " + StandIn + "\"", out socat), 160);
            try
            {
                sensor.setCharacterWriteSleepTime(0);
                sensor.Open();
                Assert.Equal(160, sensor.readAddress());
                sensor.setAddress(160);

                var uv = new Sensor485("UV");
                Assert.True(sensor.writeCalibrationData(uv, 0, 70, 0.001, -20, 0.5));
                double[] constants = sensor.readCalibration(0);
                // Compared with Close rather than exactly: the tolerance is 7e-4 for 70 and 1e-5
                // for 0.001.
                Assert.Equal(new[] { 70, 0.001, -20, 0.5 }, constants, new Close());

                uv.setVoltages(sensor.readSensors(16, true));
                // The sensor computes its calibrated value from the constants it holds.
                double expected = 70 * uv.PhotodioideVoltageUVB * (1 + 0.001 * (uv.ThermistorVoltageUVB + 20)) + 0.5;
                Assert.InRange(uv.CalibratedSensorValue, expected - 0.2, expected + 0.2);

                // writeAddress returns the address the sensor now answers to, and readAddress then
                // reports it, so the interface follows the change.
                Assert.Equal(161, sensor.writeAddress(161));
                Assert.Equal(161, sensor.readAddress());
            }
            finally
            {
                sensor.Close();
                socat.Kill();
            }
        }

        [Fact]
        public void ReadingAfterSwitchingTheLedOnIsThePhotodiodesReading()
        {
            Process socat;
            var sensor = new IntensitySensorSerialInterface(Line("\"EXEC:mono " + StandIn + "\"", out socat), 160);
            try
            {
                sensor.setCharacterWriteSleepTime(0);
                sensor.Open();
                sensor.setAddress(160);
                // The LED is switched on before reading, and readSensors is called with false
                // here, unlike in the calibration test.
                sensor.setLed(true);

                var uv = new Sensor485("UV");
                uv.setVoltages(sensor.readSensors(16, false));
                // The stand-in's photodiodes read 0.95 V (UVB) and 1.40 V (UV(A+B)).
                Assert.InRange(uv.PhotodioideVoltageUVB, 0.94, 0.96);
                Assert.InRange(uv.PhotodioideVoltageUVAB, 1.39, 1.41);
            }
            finally
            {
                sensor.Close();
                socat.Kill();
            }
        }

        [Fact]
        public void CalibrationToolMonitorsOnlyWhileItsBoxIsCheckedAndStopsOnExit()
        {
            Process socat;
            string port = Line("\"EXEC:mono " + StandIn + "\"", out socat);
            try
            {
                var tool = new SensorCalibration(new Sensor485("UV"), true);
                WindowDriver.Find<ComboBox>(tool, "comPortName").Text = port;
                tool.Show();
                var led = WindowDriver.Find<CheckBox>(tool, "checkBoxLedOnOff");
                var monitor = WindowDriver.Find<CheckBox>(tool, "checkboxMonitorOnOff");
                // monitorThread is private, so the test reads it by reflection to see whether
                // monitoring started.
                FieldInfo monitorThread = typeof(SensorCalibration).GetField("monitorThread", BindingFlags.NonPublic | BindingFlags.Instance);

                // Checked with the LED off, then unchecked after the LED is on: no monitoring.
                led.Checked = false;
                monitor.Checked = true;
                led.Checked = true;
                monitor.Checked = false;
                Assert.Null(monitorThread.GetValue(tool));

                // Checked with the LED now on, the box starts the thread.
                monitor.Checked = true;
                var thread = (Thread)monitorThread.GetValue(tool);
                Assert.True(thread.IsAlive);
                WindowDriver.Click(tool, "Exit");
                // Exit returns only after the monitor thread has ended, so this check needs no
                // wait.
                Assert.False(thread.IsAlive);
            }
            finally
            {
                socat.Kill();
            }
        }

        [Fact]
        public void CalibrationToolChangesNothingWhenAnEntryIsBad()
        {
            var uv = new Sensor485("UV");
            string constants = uv.getCalibrationConstants(1);
            using (var tool = new SensorCalibration(uv, true))
            {
                tool.Show();
                WindowDriver.Find<TextBox>(tool, "sensorPD1A").Text = "99";
                WindowDriver.Find<TextBox>(tool, "modelNumber").Text = "UV-1";
                // Yes to the confirmation, then OK to the error it leads to.
                bool told = false;
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // MessageBoxForm is the type name of Mono's message box window.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                    if (box == null) return;
                    told = WindowDriver.Find<Button>(box, "OK") != null;
                    if (told) timer.Dispose();
                    WindowDriver.Click(box, told ? "OK" : "Yes");
                };
                timer.Start();
                // Click returns only after both boxes are closed, so told is final by the next
                // line.
                WindowDriver.Click(tool, "storeSensorButton");
                Assert.True(told);
                // The stored constants for set 1 are unchanged because the bad entry stopped the
                // store.
                Assert.Equal(constants, uv.getCalibrationConstants(1));
            }
        }

        [Fact]
        public void BusSensorReportsAConstantSetThatIsNotYetSetAsInvalid()
        {
            var sensor = new DigitalSensor(1);
            // Set 3 has never been given constants: its text reports it as invalid and the code of
            // constant A is 0.
            Assert.Equal("Invalid Sensor 3", sensor.getCalibrationConstants(3));
            Assert.Equal(0u, sensor.getCalibrationConstantCode(3, "A"));
            sensor.setCalibrationConstants(3, 1, 2, 3, 4, 5);
            Assert.Equal("1,2,3,4,5", sensor.getCalibrationConstants(3));
        }

        [Fact]
        public void PortWithNoSensorReadsNoAddress()
        {
            Process socat;
            // A pseudo-terminal joined to another pseudo-terminal with nothing behind it, so
            // nothing answers the address query.
            string port = Line("pty,raw,echo=0", out socat);
            var sensor = new IntensitySensorSerialInterface(port, 160);
            try
            {
                sensor.Open();
                // -1 is how readAddress reports no reply.
                Assert.Equal(-1, sensor.readAddress());
            }
            finally
            {
                sensor.Close();
                socat.Kill();
            }
        }

        class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            /// <summary>
            /// The tolerance is 1e-5 relative for |x| above 1 and 1e-5 absolute below it: 70 and
            /// 70.0005 match, while 0.001 and 0.0011 do not.
            /// </summary>
            public bool Equals(double x, double y) { return Math.Abs(x - y) <= 1e-5 * Math.Max(1, Math.Abs(x)); }
            /// <summary>
            /// A constant hash puts every value in one bucket, so Equals alone decides.
            /// </summary>
            public int GetHashCode(double x) { return 0; }
        }
    }
}
