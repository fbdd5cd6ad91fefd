// Moxa ioLogik E1210 stand-in (stubs/MoxaE1210). No wash station exists here, so this small
// program plays its remote I/O module: 16 discrete inputs, all open at start, answered over Modbus
// TCP (function 2, read discrete inputs) at the address and port given. Typing "N 1" or "N 0" on
// its console closes or opens input N; "N" alone toggles it. The RDE logger reads inputs 0-3
// (water flow, water level, soap level, soap flow).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MoxaE1210StandIn
{
    public class RemoteIo
    {
        public readonly bool[] Inputs = new bool[16];
        readonly TcpListener _listener;

        public RemoteIo(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            while (true)
            {
                Socket connection = _listener.AcceptSocket();
                new Thread(() => Serve(connection)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Answers each request frame (7-byte header, function code, data) on one connection until
        /// it closes. Function 2 gets the inputs from the start address, one bit each; any other
        /// function gets the exception reply "illegal function".
        /// </summary>
        void Serve(Socket connection)
        {
            byte[] request = new byte[260];
            try
            {
                while (Receive(connection, request, 0, 7) && Receive(connection, request, 7, (request[4] << 8) + request[5] - 1))
                {
                    int start = (request[8] << 8) + request[9], count = (request[10] << 8) + request[11];
                    byte[] data;
                    if (request[7] == 2 && start + count <= Inputs.Length && count > 0)
                    {
                        data = new byte[1 + (count + 7) / 8];
                        data[0] = (byte)(data.Length - 1);
                        for (int i = 0; i < count; i++)
                            if (Inputs[start + i])
                                data[1 + i / 8] |= (byte)(1 << (i % 8));
                    }
                    else
                    {
                        request[7] |= 0x80;
                        data = new byte[] { (byte)(request[7] == 0x82 ? 2 : 1) };
                    }
                    byte[] reply = new byte[8 + data.Length];
                    Array.Copy(request, reply, 8);
                    reply[4] = (byte)((data.Length + 2) >> 8);
                    reply[5] = (byte)(data.Length + 2);
                    Array.Copy(data, 0, reply, 8, data.Length);
                    connection.Send(reply);
                }
            }
            catch (Exception)
            {
            }
            connection.Close();
        }

        static bool Receive(Socket connection, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = connection.Receive(buffer, offset, count, SocketFlags.None);
                if (read == 0)
                    return false;
                offset += read;
                count -= read;
            }
            return true;
        }

        static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            int port = args.Length > 1 ? int.Parse(args[1]) : 502;
            var io = new RemoteIo(address, port);
            Console.WriteLine("Moxa E1210 stand-in on {0}:{1}; type \"input [0|1]\" to set or toggle an input", address, port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int input;
                if (words.Length == 0 || !int.TryParse(words[0], out input) || input < 0 || input >= io.Inputs.Length)
                    continue;
                io.Inputs[input] = words.Length > 1 ? words[1] == "1" : !io.Inputs[input];
                Console.WriteLine("input {0} {1}", input, io.Inputs[input] ? "closed (1)" : "open (0)");
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
