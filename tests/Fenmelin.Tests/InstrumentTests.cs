using System.Net;
using Fenmelin.Agilent;
using Fenmelin.Calibration;
using SolreNix.SystemB;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The calibration bench's instrument classes on the GPIB and USB stand-ins, with the IV tester
    /// stand-in that tests/run starts.
    /// </summary>
    public class InstrumentTests
    {
        [Fact]
        public void MeterReadsWhatTheTesterOrTheSupplySources()
        {
            var meter = new Fluke8845A_DMM();
            meter.setupFluke();
            var bci = new BlockingCommandInterpreter(IPAddress.Loopback, 15457);
            bci.Execute(new SetOutputVoltageCommand(0, 12.5f));
            bci.Execute(new TurnOutputChannelOn(0));
            meter.WriteCommand("", 20, false);
            double? testerVolts = meter.ReadValue();
            // The tester output is turned off and the connection closed before any assertion, so a
            // failed check does not leave it sourcing.
            bci.Execute(new TurnOutputChannelOff(0));
            bci.Close();

            var supply = new Agilent_E3633A_PowerSupply();
            supply.Connect();
            supply.SetSupply(20, 3.3, 0.25);
            supply.SetOutputPower(true);
            // The meter is triggered for a DC current reading before the query that returns the
            // value.
            meter.TriggerCurentRead("MEAS:CURR:DC?");
            double supplyAmps = meter.QueryCurrent("MEAS:CURR:DC?");
            supply.SetOutputPower(false);

            var fixture = new CTFUSB();
            fixture.Open();
            fixture.SetState(3, true, false, false);

            Assert.Equal(12.5, testerVolts.Value, 3);
            Assert.Equal(0.25, supplyAmps, 6);
            Assert.Equal(0x1004, fixture.GetState());
        }
    }
}
