using System;
using System.Net;
using System.Net.Sockets;
using SolreNix.SystemB.Communication;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Base of the PC-side listeners for datagrams that a device sends unasked: one socket on a
    /// fixed port of the local interface that reaches the target device.
    /// </summary>
    public abstract class UdpListener
    {
        protected UdpClient _client;
        protected AsyncCallback _receiveCallback;
        protected IPAddress _targetIPAddress;
        private readonly int _port;

        protected UdpListener(int port, IPAddress target)
        {
            _port = port;
            _targetIPAddress = target;
        }

        /// <summary>
        /// Binds the socket to the interface chosen for the target and starts receiving into
        /// _receiveCallback; called at start and again after a network change.
        /// </summary>
        public void InitializeClient()
        {
            _client = new UdpClient(new IPEndPoint(UdpComm.GetPcIpAddress(_targetIPAddress), _port));
            _client.BeginReceive(_receiveCallback, null);
        }
    }
}
