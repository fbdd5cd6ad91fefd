/*
 * Tests the RDE300 Modbus client against ModbusServer. One simulator instance on the standard
 * Modbus port is created lazily and shared by every test in the run. Connect forces that instance
 * to start and returns a connected client, which RdeEngineeringTests also uses. A second test
 * starts its own server on another address and port to check that a reset connection does not stop
 * service to the next client.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Fenmelin.Modbus;
using Fenmelin.RDE_Client;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The RDE300 client against the code's own RDE300 simulator (ModbusServer on 127.0.0.1:502),
    /// started once for the test run.
    /// </summary>
    public class RdeTests
    {
        /// <summary>
        /// Lazy builds the server once, on first access, however many tests call Connect. It pauses
        /// 300 ms before the first client uses it.
        /// </summary>
        static readonly Lazy<ModbusServer> Server = new Lazy<ModbusServer>(() =>
        {
            var server = new ModbusServer(ModbusServer.ModbusPort);
            Thread.Sleep(300);
            return server;
        });

        public static Rde300Client Connect()
        {
            // Reading Value here is what starts the shared server.
            Assert.NotNull(Server.Value);
            var client = new Rde300Client();
            client.Connect("127.0.0.1");
            return client;
        }

        [Fact]
        public void ClientReadsTheSimulatorAndWritesReadBack()
        {
            Rde300Client client = Connect();
            Assert.Equal("3.0.0.3006", client.ReadFirmwareVersion());
            Assert.Equal("SN1001", client.ReadRegister<string>(Rde300Registers.RegisterAddress.RdeSn));

            // The mode is set back to Automatic after the check, because later tests share the
            // simulator.
            client.SetSystemMode(RDE.RDEMode.Engineering);
            Assert.Equal(RDE.RDEMode.Engineering, client.ReadSystemMode());
            client.SetSystemMode(RDE.RDEMode.Automatic);
            // Toggling the write lock both ways shows that IsCalibrationLocked follows it rather
            // than staying fixed.
            client.SetWriteLock(true);
            Assert.True(client.IsCalibrationLocked());
            client.SetWriteLock(false);
            Assert.False(client.IsCalibrationLocked());

            client.WriteRegister(1, Rde300Registers.RegisterAddress.MeasurementPeriod, 30f);
            Assert.Equal(30f, client.ReadRegister<float>(1, Rde300Registers.RegisterAddress.MeasurementPeriod));
            // UpdateResistor writes the value that is then read back from the IvPotentiometer
            // register.
            client.UpdateResistor(1, 1234);
            Assert.Equal(1234u, client.ReadRegister<uint>(1, Rde300Registers.RegisterAddress.IvPotentiometer));

            client.WriteRegister(0, Rde300Registers.RegisterAddress.RtClockYear, (ushort)2026);
            Assert.Equal((ushort)2026, client.ReadRegister<ushort>(Rde300Registers.RegisterAddress.RtClockYear));

            // Reading three events yields event codes 0, 1 and 2 in that order.
            Assert.Equal(new[] { 0, 1, 2 }, client.ReadRdeEvents(3).Select(e => (int)e.EventCode));
            client.Disconnect();
        }

        [Fact]
        public void SimulatorListensOnItsOwnPortAndServesANewClientAfterOneResetsItsConnection()
        {
            // This server runs separately from the shared one, on its own address and port, so
            // resetting it affects no other test.
            new ModbusServer(1502, "127.0.0.6");
            // Function code ReadInputRegister, with data bytes 0, 8, 0, 1.
            byte[] request = new ModbusFrame(1, FunctionCode.ReadInputRegister, new byte[] { 0, 8, 0, 1 }).GetBytes();
            using (var reset = new TcpClient("127.0.0.6", 1502))
            {
                // The pause gives the server time to accept the connection before it is reset.
                Thread.Sleep(200);
                // Closing with no linger resets the connection.
                reset.LingerState = new LingerOption(true, 0);
            }
            using (var next = new TcpClient("127.0.0.6", 1502))
            {
                // The 3 s timeout makes the read fail instead of hanging if the server stopped
                // serving.
                next.ReceiveTimeout = 3000;
                next.GetStream().Write(request, 0, request.Length);
                // Any reply bytes show that the server still answers after the earlier reset.
                Assert.True(next.GetStream().Read(new byte[64], 0, 64) > 0);
            }
        }
    }
}
