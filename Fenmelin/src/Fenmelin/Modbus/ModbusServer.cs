using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// A simulated Modbus server.
    /// </summary>
    public class ModbusServer
    {
        public static int ModbusPort = 502;

        #region Command Line Execution

        /// <summary>
        /// Main entry point for the command line application. This method
        /// blocks indefinitely. Each argument is an address to serve, with a simulated RDE of its
        /// own; with none, 127.0.0.1.
        /// </summary>
       public static void Main(string[] args)
        {
            ModbusServer server = null;
            foreach (string address in args.DefaultIfEmpty("127.0.0.1"))
                server = new ModbusServer(ModbusPort, address);
            while (server.IsRunning()) { Thread.Sleep(100); }
        }

        #endregion

        IModbusDevice simulatedRde300;
        SimulatedLegacyRde simulatedLegacyRde = new SimulatedLegacyRde(); // RDE100/RDE200 units, FC4 and FC6

        #region Fields

         UdpClient _client;
        static UdpClient _sender = new UdpClient(50505);

        #endregion

        /// <summary>
        /// Server constructor.
        /// </summary>
        public ModbusServer(int port, string address = "127.0.0.1")
        {
            simulatedRde300 = new SimulatedRde300(); // in this implementation, the RDE300 emulation class simulates all the devices of the RDE300 map

            // get the local host name
            IPAddress addr = Dns.GetHostEntry("localhost").AddressList[0];
            addr = IPAddress.Parse(address);

            // create a background thread for incoming requests
            Thread t = new Thread(() => CreateListener(addr, port));
            t.IsBackground = true;
            t.Start();

            // sleeping for 500ms to let the thread start. used because there's no simple way to block unless
            // you use a loop...
            Thread.Sleep(500);
        }

        /// <summary>
        /// Returns whether the server is currently running.
        /// </summary>
        public bool IsRunning()
        {
            return true;
        }

        void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                IPEndPoint source = null;
                _client.EndReceive(ar, ref source);
                // Any datagram is answered with a fixed 3-byte reply, sent to port 502 on the
                // sender's address and not to its source port.
                _client.Send(new byte[] { 1, 2, 3}, 3, new IPEndPoint(source.Address, 502));
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
            finally
            {
                // Receiving is re-armed in finally, so one bad datagram does not stop later pings
                // from being handled.
                _client.BeginReceive(ReceiveCallback, null);
            }

        }

        /// <summary>
        /// Processes incoming requests.
        /// </summary>
        private void CreateListener(IPAddress address, int port)
        {
            // The UDP ping socket uses fixed port 505 no matter which port was passed in. The port
            // argument is used only for TCP.
            IPEndPoint endpoint = new IPEndPoint(address, 505);

            _client = new UdpClient(endpoint);
            _client.EnableBroadcast = true;
            _client.BeginReceive(ReceiveCallback, null);

            TcpListener listener = new TcpListener(address, port);
             listener.Start();
             Socket connection = null;
             byte[] buf = new byte[1024];
             while (true)
             {
                 Thread.Sleep(10); // spin
                 try
                 {
                     if (connection == null)
                         connection = listener.AcceptSocket();

                     if (connection.Connected)
                     {
                         int read = connection.Receive(buf);
                         if (read > 0)
                         {
                             HandleRequest(connection, ModbusFrame.ParseByteArray(buf, read));
                         }
                         else if (read == 0)
                         {
                             connection.Close();
                             connection = null; // wait for a subsequent connection, rather than busy-waiting forever on this old closed connection
                         }
                     }
                     else
                     {
                         // A connection reset by its client leaves it disconnected: close it and
                         // wait for a new one.
                         connection.Close();
                         connection = null;
                     }
                 }
                 catch {  ;}// probably means the connection is gone; the next pass closes it and waits for a new one
             }
        }

        private void HandleRequest(System.Net.Sockets.Socket connection, ModbusFrame request)
        {
            ushort numRegs = request.RegisterCount;
            ushort start = request.StartRegister;
            // One count byte plus 2 bytes for each register. Reading 10 registers gives 21 bytes.
            int numBytes = 1 + numRegs * 2;

            // simulate a timeout 
            double timeoutPercent = 0;

            Thread.Sleep(100); // simulate time to process request.
            // With timeoutPercent at 0, NextDouble is never below it, so timeouts are never
            // simulated. Raise the value to make requests randomly go unanswered.
            if (new System.Random().NextDouble() < timeoutPercent)
                return; // simulate timeout

            switch (request.FunctionCode)
            {
                case FunctionCode.ReadHoldingRegisters: // read
                     request.Data = new byte[numBytes];
                     request.Data[0] = (byte)(numBytes - 1);
                     Buffer.BlockCopy(simulatedRde300.ReadRegisters(start, numRegs), 0, request.Data, 1, numBytes - 1);
                     connection.Send(request.GetBytes());
                     break;
                case FunctionCode.WriteMultipleRegisters: // write value
                     // Bytes 2 and 3 hold the big-endian register count, and value bytes start
                     // after the byte-count field at index 4. For example, 2 registers gives 4
                     // value bytes copied from index 5.
                     int byteCount = ((request.Data[2] << 8) + request.Data[3]) * 2;
                     byte[] value = new byte[byteCount];
                     Array.Copy(request.Data, 5, value, 0, byteCount);
                     if (simulatedRde300.SetValue(start, value))
                     { // a new version is being uploaded
                         simulatedRde300 = new SimulatedRde300();
                     }

                     byte[] responseData = new byte[4];
                     // The write reply echoes the start register and register count from the
                     // request, as the protocol requires.
                     Array.Copy(request.Data, responseData, 4);
                     request.Data = responseData;
                     connection.Send(request.GetBytes());
                     break;
                case FunctionCode.ReadInputRegister: // legacy read: one value, however many registers
                     byte[] legacyValue = simulatedLegacyRde.ReadRegister(start);
                     request.Data = new byte[legacyValue.Length + 1];
                     request.Data[0] = (byte)legacyValue.Length;
                     Array.Copy(legacyValue, 0, request.Data, 1, legacyValue.Length);
                     connection.Send(request.GetBytes());
                     break;
                case FunctionCode.WriteSingleRegister: // legacy write, answered with the register and count
                     simulatedLegacyRde.WriteRegister(start, request.Data);
                     byte[] echo = new byte[4];
                     Array.Copy(request.Data, echo, Math.Min(4, request.Data.Length));
                     request.Data = echo;
                     connection.Send(request.GetBytes());
                     break;
            }
        }
    }
}
