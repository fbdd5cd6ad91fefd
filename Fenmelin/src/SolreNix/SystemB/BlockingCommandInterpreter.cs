/*
 * Sends command datagrams to a device over UDP and collects the reply datagrams, grouped by their
 * RTC value and keyed by the byte offset each one carries. The UdpComm event handler parses every
 * incoming datagram and files it in a shared dictionary. Execute and SendCommandDatagram poll that
 * dictionary from the calling thread until a reply set is complete or the command's timeout
 * passes, and Execute retries sends that timed out. An optional background listener thread scans
 * the same dictionary for complete sets that no synchronous call has claimed through _awaitedRtcs
 * and passes them to a callback. _lastMessageTime is shared by the receive path and Execute, and
 * it enforces a gap of at least 100 ms before each send.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using log4net;
using Fenmelin;

namespace SolreNix.SystemB
{
    /// <summary>
    /// This is just a basic rewrite of the previous non-blocking CommandInterpreter
    /// limited timeout logic and some of the additional features that would be required
    /// higher up in  a Notify this or that chain
    /// </summary>
    public class BlockingCommandInterpreter
    {
        /// <summary>
        /// Age limit for stored reply sets. CleanUpOldDataGrams compares it with the difference
        /// between the incoming RTC and a stored RTC (2 * 60 * 1000 = 120000).
        /// </summary>
        public const uint DatagramExpirationTime = 2 * 60 * 1000;
        /// <summary>
        /// Once more than this many RTC groups are stored, CleanUpOldDataGrams drops every group
        /// except the one that just received a datagram.
        /// </summary>
        public const uint DatagramPurgeSize = 20;

        /// <summary>
        /// Minimum milliseconds between the last datagram sent or received and the next send,
        /// enforced by BlockUntilMinWaitTimeElapsed.
        /// </summary>
        private const int MinUdpMessageLatency = 100;
        /// <summary>
        /// Updated on every received datagram and after every send attempt in Execute. It starts at
        /// construction time, so the first send can wait up to 100 ms.
        /// </summary>
        private DateTime _lastMessageTime = DateTime.Now;

        private readonly SolreNix.SystemB.Communication.UdpComm _myUdpComm;

        /// <summary>
        /// Set once in the constructor from the UdpComm's network settings check; TestIvConnection
        /// runs a fresh check instead of reading this field.
        /// </summary>
        public SolreNix.SystemB.Communication.UdpComm.NetworkSettingsCompatibleResult AreNetworkSettingsCompatible;
        /// <summary>
        /// Reply datagrams keyed first by RTC and then by DataStartIndex, so each reply set holds
        /// one datagram per offset. The receive handler writes it; SendCommandDatagram, GetResponse
        /// and the cleanup methods drain it.
        /// </summary>
        readonly ConcurrentDictionary<uint, 
			ConcurrentDictionary<uint, SolreNix.SystemB.Communication.Data.CommandDatagram>> _receieveDataGrams = 
			new ConcurrentDictionary<uint, ConcurrentDictionary<uint, SolreNix.SystemB.Communication.Data.CommandDatagram>>();

        /// <summary>
        /// RTCs that a synchronous call is waiting on; the listener leaves their replies to it.
        /// </summary>
        readonly ConcurrentDictionary<uint, bool> _awaitedRtcs = new ConcurrentDictionary<uint, bool>();

        public delegate void AsynchronousResponseReceived(CommandResponse reponse);
        /// <summary>
        /// Called on the listener thread for each complete reply set that no synchronous call
        /// awaits. If it is left null, Listen still removes complete sets, but they are not
        /// reported.
        /// </summary>
        public AsynchronousResponseReceived AsynchronousResponseReceivedCallback = null;


        public IPAddress GetTargetIPAddress()
        {
            return _myUdpComm.targetIP.Address;
        }

        public IPAddress GetLocalAddress()
        {
            return _myUdpComm.myIpAddress;
        }

        /// <summary>
        /// Checks the PC address that GetPcIpAddress picks for the target against the target
        /// address itself, afresh on every call.
        /// </summary>
        public SolreNix.SystemB.Communication.UdpComm.
            NetworkSettingsCompatibleResult TestIvConnection()
        {
            return SolreNix.SystemB.Communication.UdpComm.AreNetworkSettingsCompatible(
                SolreNix.SystemB.Communication.UdpComm.GetPcIpAddress(_myUdpComm.targetIP.Address),
                _myUdpComm.targetIP.Address);
        }

        /// <summary>
        /// Closes only the UdpComm; a running listener thread is not stopped by this.
        /// </summary>
        public void Close()
        {
            if (_myUdpComm != null)
            {
                _myUdpComm.Close();
            }
        }

        public BlockingCommandInterpreter(IPAddress remoteAddress, int remotePort):
            this(remoteAddress, remotePort, -1)
        {

        }

        /// <summary>
        /// A localPort of -1, as passed by the two-argument constructor, selects the UdpComm
        /// constructor that takes no local port.
        /// </summary>
        public BlockingCommandInterpreter( IPAddress remoteAddress, int remotePort, int localPort)
        {
            if (localPort == -1)
            {
                _myUdpComm = new SolreNix.SystemB.Communication.UdpComm(remoteAddress, remotePort);
            }
            else
            {
                _myUdpComm = new  SolreNix.SystemB.Communication.UdpComm(localPort, remoteAddress, remotePort);
            }
            
		    AreNetworkSettingsCompatible = _myUdpComm.HasValidNetworkSettings;
		
		    //adding this to avoid sending a message
		    _myUdpComm.SetSystemAddress(remoteAddress);
		

		    // The handler is attached before Start, so datagrams that arrive as soon as the
		    // UdpComm runs are stored.
		    _myUdpComm.DatagramReceived +=ReceiveInboundDatagram;
		    _myUdpComm.Start();
        }


        /// <summary>
        /// Runs on whatever thread UdpComm raises DatagramReceived on. It reads the bytes from
        /// _myUdpComm.RecDG rather than from the event arguments and parses them into a new
        /// CommandDatagram.
        /// </summary>
        protected void ReceiveInboundDatagram(object sender, SolreNix.SystemB.Communication.UdpComm.DatagramReceivedEventArgs e)
        {
            _lastMessageTime=DateTime.Now;
            

            SolreNix.SystemB.Communication.Data.CommandDatagram newDataGram = new SolreNix.SystemB.Communication.Data.CommandDatagram();
            newDataGram.SetByteArray(_myUdpComm.RecDG.GetBytes());
            newDataGram.ParseByteArray();

            // Cleanup is keyed on the new datagram's RTC, and that RTC's own group is never
            // removed by it: the size rule skips it, and its difference from itself is 0.
            CleanUpOldDataGrams(newDataGram.RTC);
            if (!_receieveDataGrams.ContainsKey(newDataGram.RTC))
            {
                _receieveDataGrams[newDataGram.RTC] = new ConcurrentDictionary<uint, SolreNix.SystemB.Communication.Data.CommandDatagram>();
            }
            // A second datagram with the same RTC and DataStartIndex replaces the first one.
            _receieveDataGrams[newDataGram.RTC][(uint)newDataGram.DataStartIndex] = newDataGram;
            
        }

        /// <summary>
        /// Applies two rules. When more than DatagramPurgeSize (20) groups are stored, every group
        /// except currentRtc's is removed. Otherwise a group is removed when currentRtc minus its
        /// key exceeds 120000. The subtraction is unsigned, so a key larger than currentRtc wraps
        /// to a large difference: with currentRtc 5 and key 10 the difference is 4294967291, and
        /// that group is removed.
        /// </summary>
        private void CleanUpOldDataGrams(uint currentRtc)
        {
            foreach (var key in _receieveDataGrams.Keys)
            {
                bool cleanUp = false;
                // The count is re-read for each key, so once size purging brings it down to 20,
                // the remaining keys fall to the age rule.
                if (_receieveDataGrams.Count > DatagramPurgeSize)
                {
                    if (key != currentRtc)
                    {
                        cleanUp = true;
                    }
                }
                else if (currentRtc - key > DatagramExpirationTime)
                {
                    cleanUp = true;
                }

                if (cleanUp)
                {
                    RemoveDatagrams(key);
                }
            }
        }

        private void RemoveDatagrams(uint rtc)
        {
            ConcurrentDictionary<uint,
                SolreNix.SystemB.Communication.Data.CommandDatagram> dummy;
            _receieveDataGrams.TryRemove(rtc, out dummy);
        }

		/// <summary>
		/// Polls in 20 ms sleeps until MinUdpMessageLatency (100 ms) has passed since
		/// _lastMessageTime. For example, if the last message was 30 ms ago, it sleeps four times,
		/// about 80 ms, before returning.
		/// </summary>
		private void BlockUntilMinWaitTimeElapsed()
		{
		    var minWaitTime = _lastMessageTime + new TimeSpan(0, 0, 0, 0, MinUdpMessageLatency);
			while (DateTime.Now < minWaitTime)
			{
				Thread.Sleep(20);
			}
			

		}
        /// <summary>
		/// Execute() is a function that performs the
		/// *actual* communcation with the IV device
        /// Will repeat sending the command up to number of attempts
        /// returns response for last executed attempt
		/// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public CommandResponse Execute(UdpCommand command)
        {
            // If NumberOfAttmempts is 0 or less, the loop never runs and this Unitialized response
            // is returned.
            var response = new CommandResponse();
            for (int attempt = 0; attempt < command.NumberOfAttmempts; attempt++)
            {
                // Waits out the minimum gap before every attempt, including the first one.
                BlockUntilMinWaitTimeElapsed();
                response = SendCommandDatagram(command);
				// Marks the end of this attempt, so the next attempt or the next Execute call
				// waits another 100 ms.
				_lastMessageTime=DateTime.Now;
                // Only the two timeout statuses lead to another attempt; any other status, Normal
                // included, is returned at once.
                switch (response.Status)
                {
                    case CommandResponseStatus.TimedOutWithPartialResponse:
                        {
                            new FenmelinException(
                                string.Format(
                                    "Sending command datagram to {0} timed with partial response out on execution {1} of {2}",
                                    _myUdpComm.GetSystemAddress(), attempt + 1, command.NumberOfAttmempts));
                            break;
                        }
                    case CommandResponseStatus.TimedOutWithNoResponse:
                        {
                            new FenmelinException(
                                string.Format(
                                    "Sending command datagram to {0} timed out on execution {1} of {2}",
                                    _myUdpComm.GetSystemAddress(), attempt + 1, command.NumberOfAttmempts));
                            break;
                        }
                    default:
                        return response;
                }
            }
            // Reached only when every attempt timed out; the last attempt's timed-out response is
            // returned.
            return response;
        }


        /// <summary>
        /// Sends one datagram, then blocks and polls the shared dictionary every 10 ms until the
        /// reply set for its RTC is complete or TimeoutInMilliseconds passes. The result is Normal
        /// with the reply datagrams, TimedOutWithPartialResponse if any datagram for the RTC
        /// arrived, or TimedOutWithNoResponse otherwise.
        /// </summary>
        public CommandResponse SendCommandDatagram(UdpCommand command)
        {
            var response = new CommandResponse();
            var datagram = new SolreNix.SystemB.Communication.Data.CommandDatagram(command);
            uint rtc = datagram.RTC;
            // The RTC is registered as awaited before sending, so Listen cannot take a quick reply
            // away from this call.
            _awaitedRtcs[rtc] = true;
            _myUdpComm.SendDatagram(ref datagram);

            //start by listening for a timeout
            DateTime cutOffTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, command.TimeoutInMilliseconds);

            bool complete = false;
            bool dataReceived = false;
            int desiredResponseLength=0;
            int accumulatedResponseLength=0;

            // The loop ends when the set is complete or when the timeout branch sets a status
            // other than Unitialized.
            while (!complete && response.Status == CommandResponseStatus.Unitialized)
            {
                ConcurrentDictionary<uint, SolreNix.SystemB.Communication.Data.CommandDatagram> datagrams;
                if (_receieveDataGrams.TryGetValue(rtc, out datagrams))
                {
                    // The set is rebuilt from scratch on each pass, because more datagrams may
                    // have arrived since the last pass.
                    desiredResponseLength = 0;
                    accumulatedResponseLength = 0;

                    response.ReponseData.Clear();

                    foreach (
                        SolreNix.SystemB.Communication.Data.CommandDatagram dg in datagrams.Values)
                    {
                        dataReceived = true;
                        desiredResponseLength = dg.DataLength;
                        accumulatedResponseLength += dg.GetData().Length;
                        response.ReponseData.Add(dg);
                    }
                    // The set is complete when the DataLength of the last datagram enumerated is 0
                    // or no more than the bytes collected. For example, DataLength 900 with
                    // datagrams of 512 and 388 bytes totals 900 and completes, while 512 bytes
                    // alone keeps polling. A completed set is removed from the dictionary.
                    if (desiredResponseLength ==0 || desiredResponseLength<= accumulatedResponseLength )
                    {
                        complete = true;
                        response.Status = CommandResponseStatus.Normal;
                        RemoveDatagrams(rtc);
                    }
                }

                //check to see if we have triggered our timeout
                if (DateTime.Now > cutOffTime)
                {
                    // Checked after the completion test. dataReceived stays true once any datagram
                    // for this RTC was seen, even if the set was later purged.
                    response.Status = dataReceived ? CommandResponseStatus.TimedOutWithPartialResponse
                        : CommandResponseStatus.TimedOutWithNoResponse;
                }
                
                // Sleeps between polls; the 10 ms step bounds how late a completed reply or a
                // timeout is noticed.
                Thread.Sleep(10);
            }
            // Releases the RTC whatever the outcome. A late reply for it can then be picked up by
            // Listen.
            _awaitedRtcs.TryRemove(rtc, out _);
            return response;
        }

        /// <summary>
        /// Gate read by the listener loop; the thread keeps running while it is false.
        /// </summary>
        private Boolean isListening = false;
        /// <summary>
        /// Created by the first StartListening call and never replaced afterwards.
        /// </summary>
        private Thread listenerThread;
        /// <summary>
        /// When Listen is called, we will asynchronously watch for commands received
        /// from the IV300 and pass them to the AsyncronousResponseReceived callback 
        /// if it has been supplied
        /// </summary>
	    public void StartListening()
	    {
	        isListening = true;
		    // A later call only sets the flag again and starts no new thread.
		    if (listenerThread ==null)
		    {
			    listenerThread = new Thread(Listen);
                // Marked as background, so the endless Listen loop does not keep the process
                // alive.
                listenerThread.IsBackground = true;
			    listenerThread.Start();
		    }
            
	    }

        public void StopListening()
        {
            // Only pauses scanning; the listener thread keeps sleeping in 10 ms steps.
            isListening = false;
        }

        /// <summary>
        /// Hands each complete set that no synchronous call awaits to the callback on the listener
        /// thread. GetResponse removes it, so each set is reported once.
        /// </summary>
        public void Listen()
        {
            // Runs forever; while isListening is false, each pass only sleeps.
            while (true)
            {
                Thread.Sleep(10);

                if (isListening)
                {
                    bool complete;
                    bool dataReceived;
                    foreach (uint rtc in _receieveDataGrams.Keys)
                    {
                        if (_awaitedRtcs.ContainsKey(rtc))
                            continue;
                        // Incomplete sets are left in place and checked again on the next pass.
                        var response = GetResponse(rtc, out complete, out dataReceived);
                        if (response.Status == CommandResponseStatus.Normal)
                        {
                            if (AsynchronousResponseReceivedCallback != null)
                            {
                                AsynchronousResponseReceivedCallback.Invoke(response);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds a response from the stored datagrams for one RTC without waiting, and removes the
        /// set once it is complete. messageReceived reports completion, and anyDataGramFound
        /// reports whether any datagram was stored.
        /// </summary>
        private CommandResponse GetResponse(uint rtc, out bool messageReceived, out bool anyDataGramFound)
        {
            var response = new CommandResponse();
            messageReceived = false;
            anyDataGramFound = false;

            ConcurrentDictionary<uint, SolreNix.SystemB.Communication.Data.CommandDatagram> datagrams;
            if (_receieveDataGrams.TryGetValue(rtc, out datagrams))
            {
                int desiredResponseLength = 0;
                int accumulatedResponseLength = 0;

                response.ReponseData.Clear();

                foreach (
                    SolreNix.SystemB.Communication.Data.CommandDatagram dg in datagrams.Values)
                {
                    anyDataGramFound = true;
                    desiredResponseLength = dg.DataLength;
                    accumulatedResponseLength += dg.GetData().Length;
                    response.ReponseData.Add(dg);
                }
                // Stricter than SendCommandDatagram: the collected byte count must equal the last
                // datagram's DataLength. So a set with DataLength 900 and 1024 collected bytes is
                // not reported and stays until cleanup removes it.
                if (desiredResponseLength == 0 || desiredResponseLength == accumulatedResponseLength)
                {
                    messageReceived = true;
                    response.Status = CommandResponseStatus.Normal;
                    RemoveDatagrams(rtc);
                }
            }
      
            return response;
        }

    }
    
}
