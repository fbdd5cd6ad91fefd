/*
 * Wraps one UdpClient that sends command datagrams to a target endpoint and keeps re-arming an
 * asynchronous receive. Each incoming packet is parsed into RecDG and then DatagramReceived is
 * raised. The constructors pick the local address that routes to the target, or any address when
 * there is no target. They bind the client with broadcast enabled and default the target to a
 * fixed broadcast address. Start must be called to set Connected and post the first receive. Each
 * callback posts the next receive before raising the event, and Close clears Connected so the next
 * callback ends the loop.
 */
using System;
using System.ComponentModel.Design;
using System.Net;
using System.Net.Sockets;
using SolreNix.SystemB.Communication.Data;


namespace SolreNix.SystemB.Communication
{
    public class UdpComm
    {
        /// <summary>
        /// addr is the target address used when the constructors get a null remote address.
        /// </summary>
        private byte[] addr = new byte[] { 192, 168, 2, 255 };
        private byte[] myIP = new byte[] { 192, 168, 2, 118 };

        public readonly NetworkSettingsCompatibleResult HasValidNetworkSettings;
        public IPEndPoint targetIP;

        public IPEndPoint broadcastIP = new IPEndPoint(IPAddress.Any, 15478);
        public IPAddress myIpAddress;

        public bool Connected { get; private set; }
        public bool IsBroadcast { get; private set; }

        private UdpClient mySender = null;

        #region Datagrams

        /// <summary>
        /// RecDG is overwritten by every received packet. SendDG is reused by SendDatagram as a
        /// staging buffer.
        /// </summary>
        public GenericDatagram RecDG;
        public GenericDatagram SendDG;
        public DiscoveryDatagram BroadcastDG;
        #endregion

        #region Timing
        public DateTime LoopStartTime;
        public uint counter = 0;
        /// <summary>
        /// Start resets these before the first receive.
        /// </summary>
        public uint maxTicksWaitingForReply = 0;
        #endregion

        /// <summary>
        /// The constructor's NoNetworkAdapter state remains when no interface address matches the
        /// local address.
        /// </summary>
        public class NetworkSettingsCompatibleResult
        {
            public enum NetworkSettingsState
            {
                NoNetworkAdapter,
                IncompatibleNetworkSettings,
                CannotPing,
                PingSuccessful
            }
            public NetworkSettingsState State;
            public string Message;
            public NetworkSettingsCompatibleResult()
            {
                State = NetworkSettingsState.NoNetworkAdapter;
                Message = "No Network Found";
            }
        }


        /// <summary>
        /// Carries the client, endpoint, target datagram and owner through BeginReceive's state
        /// object into the static callback.
        /// </summary>
        public class UdpState
        {
            public IPEndPoint e;
            public UdpClient u;
            public GenericDatagram d;
            public UdpComm caller;
        }

        /// <summary>
        /// A null remote address selects broadcast mode.
        /// </summary>
        public UdpComm(int localPort, int remotePort) :
            this(localPort, (IPAddress)null, remotePort)
        {

        }
        /// <summary>
        /// Local port 0 lets the operating system choose a free port.
        /// </summary>
        public UdpComm(IPAddress remoteAddress, int remotePort) :
            this(0, remoteAddress, remotePort)
        {
        }
        public UdpComm(int localPort, IPAddress remoteIpAddress, int remotePort)
        {

            // With a target, a connected socket reveals which local address routes to it. Without
            // one, the client binds to any address.
            myIpAddress = GetPcIpAddress(remoteIpAddress);
            RecDG = new DiscoveryDatagram();
            if (mySender == null)
            {
                // The client is bound to the chosen local address and port. EnableBroadcast allows
                // sends to a broadcast address.
                mySender = new UdpClient(new IPEndPoint(myIpAddress, localPort));
                mySender.EnableBroadcast = true;
            }

            // Without a remote address, the target falls back to addr on remotePort.
            targetIP = new IPEndPoint(remoteIpAddress ?? new IPAddress(addr), remotePort);

            SendDG = new CommandDatagram();
            // Received packets are parsed into this CommandDatagram.
            RecDG = new CommandDatagram();
            IsBroadcast = (remoteIpAddress == null);
        }

        /// <summary>
        /// Connected is cleared before the client closes. A pending callback then either returns
        /// early or, if EndReceive throws, is not re-armed by the catch block.
        /// </summary>
        public void Close()
        {
            Connected = false;
            if(mySender != null)
            {
                mySender.Close(); 
            }
            mySender = null;
        }

        /// <summary>
        /// Until Start runs, no receive is posted and no packet is read.
        /// </summary>
        public void Start()
        {
            Connected = true;
            maxTicksWaitingForReply = 0;
            counter = 0;
            LoopStartTime = DateTime.Now;
            BeginUdpReceive();
        }

        /// <summary>
        /// Switches to unicast by changing the address on the existing targetIP endpoint; the port
        /// is kept.
        /// </summary>
        public void SetSystemAddress(IPAddress remoteAddr)
        {
            targetIP.Address = remoteAddr;
            IsBroadcast = false;
        }

        public IPAddress GetSystemAddress()
        {
            return targetIP.Address;
        }


        /// <summary>
        /// Each call posts one receive with a fresh state. The client is not connected, so packets
        /// from any sender complete it. EndReceive replaces the callback's local endpoint copy with
        /// the sender's address.
        /// </summary>
        protected void BeginUdpReceive()
        {
            UdpState udpState = new UdpState();
            udpState.e = targetIP; //sets the end point to the same as base underlying UDP point
            udpState.u = mySender;
            udpState.d = RecDG;
            udpState.caller = this;
            mySender.BeginReceive(new AsyncCallback(ReceiveCallback), udpState);
        }


        protected void BeginBroadcastReceive()
        {
            UdpState udpState = new UdpState();
            udpState.e = broadcastIP; //sets the end point to the same as base underlying UDP point
            udpState.d = BroadcastDG;
            udpState.caller = this;
        }


        /// <summary>
        /// Loading and parsing happen under a lock on RecDG, so a reader taking the same lock sees
        /// a complete packet. An oversize or badly sized packet is caught and handed to a new
        /// FenmelinException rather than rethrown.
        /// </summary>
        public void UpdateUdpData(byte[] bytes, bool broadcast)
        {
            try
            {
                lock (RecDG)
                {
                    RecDG.SetByteArray(bytes);
                    RecDG.ParseByteArray();
                }
            }
            catch (Exception e)
            {
                new Fenmelin.FenmelinException(e);
            }
        }

        /// <summary>
        /// Returns silently when anything is null, for example after Close. g's bytes are re-parsed
        /// through SendDG so the sent length comes from bytes 6–7. A g that was never packed has
        /// DatagramLength 0, so the parse sees length 0 and throws FormatException.
        /// </summary>
        public void SendDatagram(ref CommandDatagram g)
        {
            if (SendDG == null || mySender == null || g == null || targetIP == null) return;

            SendDG.SetByteArray(g.GetBytes());
            SendDG.ParseByteArray();
            mySender.Send(SendDG.GetBytes(), SendDG.DatagramLength, targetIP);

        }

        /// <summary>
        /// Runs when a posted receive completes, so DatagramReceived handlers run off the thread
        /// that called Start.
        /// </summary>
        public static void ReceiveCallback(IAsyncResult ar)
        {
            bool armed = false;
            try
            {
                UdpClient u = ((UdpState)(ar.AsyncState)).u;
                IPEndPoint e = ((UdpState)(ar.AsyncState)).e;
                GenericDatagram d = ((UdpState)(ar.AsyncState)).d;
                UdpComm caller = ((UdpState)(ar.AsyncState)).caller;

                // After Close, returns without EndReceive or a new receive, which ends the loop.
                if (!caller.Connected)
                {
                    return;
                }

                Byte[] receiveBytes = u.EndReceive(ar, ref e);
                caller.UpdateUdpData(receiveBytes, false);

                // The next receive is posted before the event, so a slow or throwing handler does
                // not stop reception. armed then stops the catch block from posting a second
                // receive.
                caller.BeginUdpReceive();
                armed = true;

                //raise an event!
                caller.OnDatagramReceived(new DatagramReceivedEventArgs());
            }
            catch (Exception e)
            {
                new Fenmelin.FenmelinException(e);
                UdpComm owner = ((UdpState)(ar.AsyncState)).caller;
                // Re-arms once only when the failure came before the next receive was posted and
                // the connection is still open. Errors from that attempt are swallowed as well.
                if (!armed && owner != null && owner.Connected)
                {
                    try
                    {
                        owner.BeginUdpReceive();
                    }
                    catch (Exception ex)
                    {
                        new Fenmelin.FenmelinException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Constructing UdpClient with a host and port connects the socket, so the operating system
        /// picks the local address on the route to the target. Nothing is sent to port 1.
        /// </summary>
        public static IPAddress GetPcIpAddress(IPAddress target)
        {
            if (target == null)
            {
                return IPAddress.Any;
            }
            var socket = new UdpClient(target.ToString(), 1);
            var localEndpoint = (IPEndPoint)socket.Client.LocalEndPoint;
            return localEndpoint.Address;
        }
        /// <summary>
        /// Checks every interface. Each interface address equal to localAddress overwrites the
        /// result, so the last match decides it. The result stays NoNetworkAdapter when none
        /// matches.
        /// </summary>
        public static NetworkSettingsCompatibleResult AreNetworkSettingsCompatible(IPAddress localAddress, IPAddress target)
        {
            NetworkSettingsCompatibleResult result = new NetworkSettingsCompatibleResult();
            var interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (var i in interfaces)
            {
                try
                {//wrapped to catch any errors with 127/loopback
                    foreach (var address in i.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.Equals(localAddress))
                        {

                            Int32 myIp = BitConverter.ToInt32(localAddress.GetAddressBytes(), 0);
                            Int32 targetIp = BitConverter.ToInt32(target.GetAddressBytes(), 0);
                            Int32 subnetMask = BitConverter.ToInt32(address.IPv4Mask.GetAddressBytes(), 0);

                            Int32 id1 = myIp & subnetMask;
                            Int32 id2 = targetIp & subnetMask;

                            if (id1 != id2)
                            {
                                result.State = NetworkSettingsCompatibleResult.NetworkSettingsState.IncompatibleNetworkSettings;
                                result.Message = string.Format("IV System IP Address: {0} is not compabitible with best network adapter {1} with subnet {2}", target.ToString(), localAddress.ToString(), address.IPv4Mask.ToString());
                            }
                            else
                            {
                                // Pings for up to 2 seconds, each try timing out after 250 ms. An
                                // exception from Ping counts as a failure, and the loop tries
                                // again.
                                DateTime experimentalPingEndTime = DateTime.Now + new TimeSpan(0, 0, 2);
                                bool pingFailed = true;
                                while (pingFailed && (experimentalPingEndTime > DateTime.Now))
                                {
                                    try
                                    {
                                        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();

                                        var pingReply = pingSender.Send(target, 250);
                                        pingFailed = pingReply.Status != System.Net.NetworkInformation.IPStatus.Success;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                if (pingFailed)
                                {
                                    result.State = NetworkSettingsCompatibleResult.NetworkSettingsState.CannotPing;
                                    result.Message = "Could not ping IV System.";
                                }
                                else
                                {
                                    result.State = NetworkSettingsCompatibleResult.NetworkSettingsState.PingSuccessful;
                                    result.Message = "Compatible";

                                }

                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An error on one interface, such as loopback, is wrapped and that interface
                    // is skipped.
                    new Fenmelin.FenmelinException(e);
                }
            }
            return result;
        }

        /// <summary>
        /// Carries no data; handlers read the received packet from RecDG.
        /// </summary>
        public class DatagramReceivedEventArgs : EventArgs
        {
        }
        public delegate void DatagramReceivedHandler(object sender, DatagramReceivedEventArgs e);


        public event DatagramReceivedHandler DatagramReceived;
        protected virtual void OnDatagramReceived(DatagramReceivedEventArgs e)
        {
            if (DatagramReceived != null) DatagramReceived(this, e);
        }

    }
}
