/*
 * Gathers UDP datagrams from IV systems into complete command responses and delivers them to
 * subscribers. There is one listener per local host address, created through GetInstance. Each
 * received datagram goes from ReceiveCallback to PostDataGram, which files it by source address,
 * channel, RTC and data start index. ScanDataGramsForResponse then checks whether that RTC group
 * is complete and, if so, calls the per-address and listen-all callbacks and drops the group. A
 * background thread purges stale groups every five seconds, and network address changes rebind the
 * client of every instance.
 */
using System.Collections.Concurrent;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using SolreNix.SystemB.Communication.Data;
using SolreNix.SystemB.Communication;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows.Forms;
using SolreNix;
using Fenmelin;

namespace SolreNix.SystemB
{
    /// <summary>
    /// Receives on RemotePort through the UdpListener base, which supplies _client and
    /// InitializeClient.
    /// </summary>
    public class IvSystemListener : UdpListener
    {
        public const int RemotePort = 15477;
        private Thread _listenerThread;
        public bool DebugModeEnabled = false;

        /// <summary>
        /// Runs on network address or availability changes: closes every instance's client, waits
        /// 250 ms, then reinitializes all of them. Exceptions are passed to a new FenmelinException
        /// and are not rethrown.
        /// </summary>
        private void AddressChangedCallback(object sender, EventArgs e)
        {
            try
            {
                foreach (var instance in instances.Values)
                {
                    if (instance._client != null)
                    {
                        instance._client.Close();
                    }
                }

                // Give system a chance to stabalize before binding.
                Thread.Sleep(250);

                foreach (var instance in instances.Values)
                {
                    instance.InitializeClient();
                }
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
        }

        /// <summary>
        /// Closes the socket first and then aborts the cleanup thread; any exception goes into a
        /// FenmelinException.
        /// </summary>
        private void Close()
        {
            try
            {
                _client.Close();
                _listenerThread.Abort();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
        }
        private bool _running = true;

        /// <summary>
        /// Per IV-system address, the callbacks that receive completed responses from that address.
        /// </summary>
        private ConcurrentDictionary<IPAddress, List<IvCommandResponseReceived>> _callbacks = new ConcurrentDictionary<IPAddress, List<IvCommandResponseReceived>>();

        /// <summary>
        /// Callbacks that receive every completed response together with its source address;
        /// Subscribe(callback) replaces the contents, so it holds at most one entry.
        /// </summary>
        private List<IvCommandResponseReceivedWithSource> _listenAllCallbacks = new List<IvCommandResponseReceivedWithSource>();

        /// This is a (Source IP, ((Channel,((RTC, (DataStartIndex, CommandDatagram)))))) datatype.
        private ConcurrentDictionary<IPAddress, ConcurrentDictionary<uint, ConcurrentDictionary<uint, ConcurrentDictionary<ushort, CommandDatagram>>>> receivedDataGrams =
            new ConcurrentDictionary<IPAddress, ConcurrentDictionary<uint, ConcurrentDictionary<uint, ConcurrentDictionary<ushort, CommandDatagram>>>>();

        /// <summary>
        /// Shared registry keyed by the PC's host address, not by the IV system address.
        /// </summary>
        private static Dictionary<IPAddress, IvSystemListener> instances = new Dictionary<IPAddress, IvSystemListener>();

        public delegate void IvCommandResponseReceived(CommandResponse response);

        public delegate void IvCommandResponseReceivedWithSource(IPAddress source, CommandResponse response);

        /// <summary>
        /// Twenty-second age limit used by CleanUpOldDataGrams.
        /// </summary>
        private TimeSpan Expiration = new TimeSpan(0, 0, 0, 20);

        /// <summary>
        /// Private so that instances are only made through GetInstance.
        /// </summary>
        private IvSystemListener(IPAddress target)
            : base(RemotePort, target)
        {
            try
            {
                _receiveCallback = ReceiveCallback;
                _targetIPAddress = target;

                // Both network events go to the same handler, so either one causes every instance
                // in the registry to rebind.
                NetworkChange.NetworkAddressChanged += AddressChangedCallback;
                NetworkChange.NetworkAvailabilityChanged += AddressChangedCallback;

                InitializeClient();

                // Background thread, so it does not keep the process alive; it only runs the
                // periodic cleanup.
                _listenerThread = new Thread(ListenUp);
                _listenerThread.IsBackground = true;
                _listenerThread.Start();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show("Error listening for IV Data on network card: " + ex.ToString());
            }
        }

        /// <summary>
        /// Uses the PC address that UdpComm gives for this IV address as the registry key.
        /// </summary>
        public static IvSystemListener GetInstance(IPAddress ivIpAddress)
        {
            return GetInstance(ivIpAddress, UdpComm.GetPcIpAddress(ivIpAddress));
        }

        /// <summary>
        /// If a listener already exists for hostAddress, it is returned and ivIpAddress is ignored,
        /// so several IV systems reached through one host share a listener.
        /// </summary>
        public static IvSystemListener GetInstance(IPAddress ivIpAddress, IPAddress hostAddress)
        {
            if (!instances.ContainsKey(hostAddress))
            {
                instances[hostAddress] = new IvSystemListener(ivIpAddress);
            }
            return instances[hostAddress];
        }

        /// <summary>
        /// The same callback may be added more than once, and each copy is called.
        /// </summary>
        public void Subscribe(IPAddress subscriberIvSystemIpAddress, IvCommandResponseReceived callback)
        {
            if (!_callbacks.ContainsKey(subscriberIvSystemIpAddress))
                _callbacks[subscriberIvSystemIpAddress] = new List<IvCommandResponseReceived>();
            _callbacks[subscriberIvSystemIpAddress].Add(callback);
        }

        /// <summary>
        /// Removes only the first matching entry; it does nothing if the address or callback is not
        /// registered.
        /// </summary>
        public void Unsubscribe(IPAddress subscriberIpAddress, IvCommandResponseReceived callbackToRemove)
        {
            if (_callbacks.ContainsKey(subscriberIpAddress))
            {
                for (int i = 0; i < _callbacks[subscriberIpAddress].Count; i++)
                {
                    if (_callbacks[subscriberIpAddress][i] == callbackToRemove)
                    {
                        _callbacks[subscriberIpAddress].RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Clears any earlier listen-all callback before adding this one.
        /// </summary>
        public void Subscribe(IvCommandResponseReceivedWithSource callback)
        {
            _listenAllCallbacks.Clear();
            _listenAllCallbacks.Add(callback);
        }

        /// <summary>
        /// Completes one asynchronous receive, builds a CommandDatagram from the bytes and files
        /// it. endPoint is filled in by EndReceive.
        /// </summary>
        public void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                IPEndPoint endPoint = null;
                byte[] bytes = _client.EndReceive(ar, ref endPoint);

                CommandDatagram datagram = new CommandDatagram(bytes);

                PostDataGram(datagram, endPoint);
            }
            catch (ObjectDisposedException)
            {
                // Do nothing, socket closed normally, this is our exit condition.
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
            finally
            {
                try
                {
                    // Runs in finally so that one bad datagram does not stop reception. An
                    // ObjectDisposedException here means the client was closed, and nothing is
                    // re-armed.
                    _client.BeginReceive(new AsyncCallback(ReceiveCallback), null);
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

        /// <summary>
        /// Purges expired groups every 5 seconds while _running is true; cleanup exceptions are
        /// ignored.
        /// </summary>
        private void ListenUp()
        {
            while (_running)
            {
                Thread.Sleep(5000);
                try
                {
                    CleanUpOldDataGrams();
                }
                catch
                {
                    // Don't care.
                }
            }
        }

        /// <summary>
        /// Builds the nested dictionaries level by level, creating any that are missing, before
        /// storing the datagram.
        /// </summary>
        private void PostDataGram(CommandDatagram datagram, IPEndPoint endPoint)
        {
            // Note that none of these are locked and therefore are not thread safe.
            if (!receivedDataGrams.ContainsKey(endPoint.Address))
            {
                receivedDataGrams[endPoint.Address] = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, ConcurrentDictionary<ushort, CommandDatagram>>>();
            }
            if (!receivedDataGrams[endPoint.Address].ContainsKey(datagram.Channel))
            {
                receivedDataGrams[endPoint.Address][datagram.Channel] = new ConcurrentDictionary<uint, ConcurrentDictionary<ushort, CommandDatagram>>();
            }
            if (!receivedDataGrams[endPoint.Address][datagram.Channel].ContainsKey(datagram.RTC))
            {
                receivedDataGrams[endPoint.Address][datagram.Channel][datagram.RTC] = new ConcurrentDictionary<ushort, CommandDatagram>();
            }
            // Keyed by DataStartIndex, so a repeated datagram for the same start index replaces
            // the earlier one instead of being counted twice.
            receivedDataGrams[endPoint.Address][datagram.Channel][datagram.RTC][datagram.DataStartIndex] = datagram;
            ScanDataGramsForResponse(endPoint.Address, datagram.Channel, datagram.RTC);
        }

        /// <summary>
        /// Only a complete response reaches the callbacks. The per-address callbacks run before the
        /// listen-all ones, and an exception in one callback does not stop the others.
        /// </summary>
        private void ScanDataGramsForResponse(IPAddress address, uint channel, uint rtc)
        {
            bool messageReceived;
            bool anyDataGramFound;
            CommandResponse response = GetResponse(address, channel, rtc, out messageReceived, out anyDataGramFound);
            if(messageReceived)
            {
                if (_callbacks.ContainsKey(address))
                {
                    foreach (var callback in _callbacks[address])
                    {
                        if (callback != null)
                        {
                            try
                            {
                                callback(response);
                            }
                            catch (Exception ex)
                            {
                                new FenmelinException(ex);
                            }
                        }
                    }
                }
            }
            if (messageReceived)
            {
                foreach (var callback in _listenAllCallbacks)
                {
                    if (callback != null)
                    {
                        try
                        {
                            callback(address, response);
                        }
                        catch (Exception ex)
                        {
                            new FenmelinException(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cutoff example: a group whose first datagram was stamped 25 seconds ago is older than
        /// now minus 20 seconds and is removed.
        /// </summary>
        private void CleanUpOldDataGrams()
        {
            var timeToClean = DateTime.Now - Expiration;
            var addresses = receivedDataGrams.Keys;
            foreach (var address in addresses)
            {
                var channels = receivedDataGrams[address].Keys;
                foreach (var channel in channels)
                {
                    var rtcs = receivedDataGrams[address][channel].Keys;
                    foreach (var rtc in rtcs)
                    {
                        try
                        {
                            // Only the first enumerated datagram of each RTC group is checked: it
                            // either removes the group or the loop breaks. A group removed
                            // concurrently raises an exception, which is ignored.
                            foreach (var datagram in receivedDataGrams[address][channel][rtc].Values)
                            {
                                if (datagram.LocalTimestamp < timeToClean)
                                {
                                    RemoveDatagrams(address, channel, rtc);
                                    break;
                                }
                                break;
                            }
                        }
                        catch
                        {
                            // Don'y care, it was removed so it doesn't exist
                            // and is cleaned.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty response with both flags false when the address, channel or RTC has no
        /// stored data.
        /// </summary>
        private CommandResponse GetResponse(IPAddress ipAddress, uint channel, uint rtc, out bool messageReceived, out bool anyDataGramFound)
        {
            CommandResponse commandResponse = new CommandResponse();
            messageReceived = false;
            anyDataGramFound = false;

            if (!receivedDataGrams.ContainsKey(ipAddress))
                return commandResponse;

            if (!receivedDataGrams[ipAddress].ContainsKey(channel))
                return commandResponse;

            if (receivedDataGrams[ipAddress][channel].ContainsKey(rtc))
            {
                int dataLength = 0;
                int receivedDataLength = 0;
                commandResponse.ReponseData.Clear();
                foreach (var datagram in receivedDataGrams[ipAddress][channel][rtc].Values)
                {
                    anyDataGramFound = true;
                    // DataLength is the total expected payload; the value kept is the one from the
                    // last datagram enumerated.
                    dataLength = datagram.DataLength;
                    receivedDataLength += datagram.GetData().Length;
                    commandResponse.ReponseData.Add(datagram);
                }
                // Example: DataLength 900 with two 450-byte datagrams gives 900 ≤ 900, so the
                // response is complete; with only one, 450 < 900 and the group is kept. A
                // DataLength of 0 counts as complete at once.
                if (dataLength == 0 || dataLength <= receivedDataLength)
                {
                    messageReceived = true;
                    commandResponse.Status = CommandResponseStatus.Normal;
                    RemoveDatagrams(ipAddress, channel, rtc);
                }
            }

            return commandResponse;
        }

        /// <summary>
        /// Drops the whole RTC group for that address and channel; TryRemove does nothing if it is
        /// already gone.
        /// </summary>
        private void RemoveDatagrams(IPAddress address, uint channel, uint rtc)
        {
            ConcurrentDictionary<ushort, CommandDatagram> dummy;
            receivedDataGrams[address][channel].TryRemove(rtc, out dummy);
        }
    }
}
