/*
 * Shares one UDP socket on port 15676 among the PLCs that stream to this PC and routes each
 * datagram to the callback registered for the sender's IP address. ConnectToPlcStream creates the
 * single instance on its first call, records the callback and opens the socket only while none
 * exists. ReceiveCallback handles one datagram and then re-arms the receive, so the loop runs
 * until the socket is closed. Network address or availability changes close the socket and
 * reinitialise it after 250 ms.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Fenmelin;
using System.Windows.Forms;
using SolreNix.SystemB.Communication;

namespace Fenmelin.PLC
{
    class PlcStreamListener : SolreNix.SystemB.UdpListener
    {
        public const int PlcStreamPort = 15676;

        /// <summary>
        /// Keyed by PLC address; a later registration for the same address replaces the earlier
        /// callback.
        /// </summary>
        private Dictionary<IPAddress, Action<byte[]>> _callbacks = new Dictionary<IPAddress, Action<byte[]>>();

        private static PlcStreamListener _instance = null;

        private PlcStreamListener(IPAddress plcIpAddress) :
            base(PlcStreamPort, plcIpAddress)
        {
            _receiveCallback = new AsyncCallback(ReceiveCallback);
            System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += new System.Net.NetworkInformation.NetworkAddressChangedEventHandler(this.AddressChangedCallback);
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(this.AddressChangedCallback);
        }

        public static void ConnectToPlcStream(IPAddress _plcIpAddress, Action<byte[]> receive)
        {
            if (_instance == null)
            {
                // The first caller's address, even a null one, goes to the base constructor; later
                // calls reuse this instance.
                _instance = new PlcStreamListener(_plcIpAddress);
            }
            if (_plcIpAddress == null) return;

            _instance._callbacks[_plcIpAddress] = receive;

            // The socket already exists, so this PLC only needed its callback registered.
            if (_instance._client != null)
            {
                return;
            }

            try
            {
                // Binds to the local address that UdpComm gives for reaching this PLC, so the
                // socket receives on that address only.
                IPEndPoint endPoint = new IPEndPoint(UdpComm.GetPcIpAddress(_plcIpAddress), PlcStreamPort);
                
                _instance._client = new UdpClient(endPoint);
                _instance._client.EnableBroadcast = true;
                _instance._client.BeginReceive(new AsyncCallback(_instance.ReceiveCallback), null);
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
        }

        private void AddressChangedCallback(object sender, EventArgs e)
        {
            try
            {
                _instance._client.Close();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            Thread.Sleep(250);
            try
            {
                _instance.InitializeClient();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                if (_client == null) return;

                IPEndPoint endPoint = null;
                byte[] bytes = _client.EndReceive(ar, ref endPoint);
                // Datagrams from addresses with no registered callback are dropped; the callback
                // runs on the thread that completes the receive.
                if (_callbacks.ContainsKey(endPoint.Address))
                {
                    _callbacks[endPoint.Address].Invoke(bytes);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            finally
            {
                // Re-arms the receive after every datagram, even a failed one; a socket disposed
                // by Close ends the loop quietly.
                try
                {
                    if (_client != null)
                    {
                        _client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex);
                }
            }
        }

    }
}
