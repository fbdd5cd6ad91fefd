/*
 * Exercises the System B command classes against an IV tester listening on UDP port 15457 of the
 * loopback address. Most tests follow one pattern: open a BlockingCommandInterpreter, execute
 * commands, close it, then parse and check the responses. The temperature and power-supply tests
 * need no connection and only check the conversions. The last test subscribes to the shared
 * IvSystemListener, waits for a heartbeat, starts max-power tracking through a separate
 * interpreter, and checks what the listener delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Fenmelin.SolreNix_System;
using Fenmelin.UDP_Messaging.UDP_Commands;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The System B protocol classes against the IV tester stand-in that tests/run starts on
    /// 127.0.0.1:15457.
    /// </summary>
    public class IvSystemTests
    {
        static BlockingCommandInterpreter Connect()
        {
            // Every test gets its own interpreter, and each test closes it itself.
            return new BlockingCommandInterpreter(IPAddress.Loopback, 15457);
        }

        [Fact]
        public void VoltageRampReturnsAModuleCurve()
        {
            BlockingCommandInterpreter bci = Connect();
            // 381 points: 3429 bytes, more than one datagram
            CommandResponse response = bci.Execute(new VoltageRampCommand(1, 0f, 38f, 0.1f, 10f, IntegrationOption.SixPointFiveMillisec));
            bci.Close();

            Assert.Equal(CommandResponseStatus.Normal, response.Status);
            List<MeasurementPoint> points = VoltageRampCommand.ParseResponse(response);
            // The count follows from the ramp arguments: (38 − 0) / 0.1 + 1 = 381 points.
            Assert.Equal(381, points.Count);
            // At 0 V the current comes back negative, so it is negated before the range check.
            Assert.InRange(-points[0].Current, 8.5, 9.5);
            Assert.Equal(38f, points.Last().Voltage, 3);
            // At the 38 V end the current has turned positive.
            Assert.True(points.Last().Current > 0);
            // Power is taken as −V·I, so a point above 25 V must deliver more than 200 to pass.
            Assert.Contains(points, p => p.Voltage > 25 && -p.Voltage * p.Current > 200);
        }

        [Fact]
        public void NvmWrittenReadsBack()
        {
            BlockingCommandInterpreter bci = Connect();
            byte[] serial = { 0x53, 0x4E, 0x31, 0x32, 0x33 };
            Assert.Equal(CommandResponseStatus.Normal, bci.Execute(new WriteNvmCommand(3, 0x0400, serial)).Status);
            CommandResponse response = bci.Execute(new ReadNvmCommand(3, 0x0400, serial.Length));
            bci.Close();

            Assert.Equal(CommandResponseStatus.Normal, response.Status);
            // The read response carries three bytes before the data read, so they are skipped
            // before comparing with what was written.
            Assert.Equal(serial, response.GetResponseData().Skip(3).ToArray());
            // ParseReponse yields the first byte that was read, which here equals serial[0].
            Assert.Equal(0x53, ReadNvmCommand.ParseReponse(response));
        }

        [Fact]
        public void CalibrationWrittenReadsBackAsTheSameCalibration()
        {
            BlockingCommandInterpreter bci = Connect();
            CalibrationLocation location = CalibrationLocation.GetLocation("I2");
            var written = new TwoPointCalibration(-1.9, -0.95, 1.95, 0.97) { MemoryLocation = location };
            var set = new CalibrationSet();
            // The set holds one calibration, keyed by the location it is stored at.
            set.calibrations[location] = written;
            // The same 4 is passed to the write here and to the read below, so both address the
            // same place.
            foreach (WriteIvCalibrationCommand write in WriteIvCalibrationCommand.GetCommands(set, 4))
                Assert.Equal(CommandResponseStatus.Normal, bci.Execute(write).Status);

            // ParseResponses expects each location mapped to the full list of responses to its
            // read commands.
            var responses = new Dictionary<CalibrationLocation, List<CommandResponse>>
            {
                { location, ReadIvCalibrationCommand.GetCalibration(4, location).Select(c => bci.Execute(c)).ToList() }
            };
            bci.Close();

            TwoPointCalibration read = ReadIvCalibrationCommand.ParseResponses(responses).calibrations[location];
            Assert.True(read.Equals(written));
            // The checksum is filled in only on the read-back calibration, not on the written one.
            Assert.NotNull(read.HardwareChecksum);
        }

        [Fact]
        public void ControllerSoftwareVersionAnswers()
        {
            BlockingCommandInterpreter bci = Connect();
            CommandResponse response = bci.Execute(new ReadControllerSoftwareVersion());
            bci.Close();
            // ParseSoftwareRev returns the whole text, including the "Version: " prefix.
            Assert.Equal("Version: 1.4.2.17", ReadControllerSoftwareVersion.ParseSoftwareRev(response));
        }

        [Fact]
        public void ListeningLeavesEachSynchronousReplyToItsCaller()
        {
            BlockingCommandInterpreter bci = Connect();
            var heard = new List<CommandResponse>();
            // The callback is set before listening starts, so any reply routed to it would be
            // recorded. The final assertion requires that none of the five synchronous replies
            // reach it.
            bci.AsynchronousResponseReceivedCallback = heard.Add;
            bci.StartListening();
            for (int i = 0; i < 5; i++)
                Assert.Equal(CommandResponseStatus.Normal, bci.Execute(new ReadControllerSoftwareVersion()).Status);
            bci.StopListening();
            bci.Close();
            Assert.Empty(heard);
        }

        [Fact]
        public void TemperatureBetweenTableRowsCountsUpFromTheLowerDegree()
        {
            // K table: 0.397 mV is 10 degrees, 0.437 mV is 11.
            Assert.Equal(10.325, ReadTemperatureCommand.GetTemperature(0.00041f), 3);
            // A heartbeat's thermocouple at 0.41 mV plus its cold junction's thermistor at 0.0505 V,
            // between the thermistor table's 15 and 16 degrees: 10.33 + 15.46.
            var heartbeat = new byte[16];
            // The six bytes land at offsets 10 to 15 of the 16-byte heartbeat, where
            // ParseHeartbeatTemperature reads them.
            Array.Copy(new byte[] { 0x80, 0x05, 0x60, 0x82, 0x95, 0xEA }, 0, heartbeat, 10, 6);
            Assert.Equal(25.79, ReadTemperatureCommand.ParseHeartbeatTemperature(heartbeat), 2);
        }

        [Fact]
        public void HighVoltageOnBelow100VoltsEnablesTheAdjustableAndNegativeSupplies()
        {
            // As SolreNix.TurnHighVoltageOn sends a 50 V ramp: bit 1 adjustable, bit 0 negative.
            ushort code;
            byte enables;
            new PowerSupply().ConfigureSupplies(-20, 50, true, IvSystemModelEnum.Iv101, out code, out enables);
            // ConfigureSupplies hands back the supply code and enable bits through its out
            // parameters. The legacy command puts the enable byte first in its arguments.
            Assert.Equal((byte)0x03, SetPowerSuppliesCommand.LegacySetPowerSuppliesCommand(code, enables).GetCommandArguments()[0]);
        }

        [Fact]
        public void ListenerReceivesHeartbeatsAndTrackingData()
        {
            var beats = new List<Heartbeat>();
            var tracking = new List<CommandResponse>();
            var beat = new ManualResetEvent(false);
            var tracked = new ManualResetEvent(false);
            // GetInstance hands out the listener for the address, and the callback here sees every
            // response from that address. The lock on beats guards both lists and is taken again
            // before the final checks.
            IvSystemListener.GetInstance(IPAddress.Loopback).Subscribe(IPAddress.Loopback, response =>
            {
                CommandDatagram first = response.ReponseData[0];
                lock (beats)
                {
                    if (first.SysCmd == (byte)SystemCommand.HEARTBEAT) { beats.Add(Heartbeat.ParseHeartBeat(response)); beat.Set(); }
                    // Only tracking data from channel 5, the channel tracked below, counts.
                    if (first.SysCmd == (byte)SystemCommand.MPP_TRACK && first.Channel == 5) { tracking.Add(response); tracked.Set(); }
                }
            });
            // Tracking starts only after the listener has proven it receives, with a 5 s limit.
            Assert.True(beat.WaitOne(5000));

            BlockingCommandInterpreter bci = Connect();
            var parameters = new TrackingCommandParameterSet { Channel = 5, UpdateInterval = 1, SampleInterval = 1, IvStart = 0, IvStop = 38, IvStep = 0.5f };
            Assert.Equal(CommandResponseStatus.Normal, bci.Execute(new MaxPowerTrackingModeCommand(parameters) { TaskId = 42 }).Status);
            Assert.True(tracked.WaitOne(5000));
            // Tracking is stopped before closing, so the tester stops sending tracking data. The
            // status of this call is not checked.
            bci.Execute(new ExitTrackingModeCommand(parameters));
            bci.Close();

            lock (beats)
            {
                Assert.IsType<Iv101HeartBeat>(beats[0]);
                Assert.Equal(IvSystemMode.Automatic, beats[0].Mode);
                Assert.Equal(42, tracking[0].GetTaskId());
                // Each tracking update holds exactly one point, the maximum power point. Single
                // fails on any other count.
                MeasurementPoint mpp = VoltageRampCommand.ParseResponse(tracking[0]).Single();
                Assert.InRange(mpp.Voltage, 25, 35);
            }
        }
    }
}
