using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Fenmelin
{
    /// <summary>
    /// Holds received ethernet messages by message id and discards old ones.
    /// </summary>
    public class MessageDictionary
    {
        /// <summary>
        /// Expiration time in seconds.
        /// </summary>
        int messageExpirationTime = 1200;  //in seconds

        /// <summary>
        /// Holds the current list of messages.
        /// </summary>
        public ConcurrentDictionary<UInt32, EthernetMessage> messages = new ConcurrentDictionary<UInt32, EthernetMessage>();
        
        /// <summary>
        /// Flag indicating whether the MessageDictionary is running.
        /// </summary>
        public bool dictionaryRunning = true;

        /// <summary>
        /// Adds a message to the dictionary after removing expired messages.
        /// </summary>
        /// <param name="message"></param>
        public void addMessage(EthernetMessage message)
        {
            // A null message is dropped silently; nothing is stored and no cleanup runs.
            if (message == null)
                return;

            // Expired entries are purged before every add, so the dictionary only shrinks when new
            // messages arrive.
            cleanupMessages();  //This is an inefficient.  Would be better off having a list that was sorted by when a message was added to it
                                //That way the oldest ones would always be next in line.
            
            Trace.TraceInformation("adding response:" + message.MessageId.ToString());

            //This method presently loops, forever until the response is added.  Could be a problem for 
            //the ethernet thread that adds the message.  Just make sure that the thread doesn't go away
            //before the function returns
            DateTime currentTime = new DateTime();
            // The deadline is built from the default DateTime, not the current time, so both it
            // and the check inside the loop compare against fixed values.
            currentTime = currentTime + new TimeSpan(0, 0, 10);
            // The loop repeats until the key is present, so a message whose id is already stored
            // leaves the earlier message in place and returns at once.
            while (!messages.ContainsKey(message.MessageId))
            {
                messages.TryAdd(message.MessageId, message);
                //this is a bit of hack to make sure the message gets added.  I think that it's possible for the keys to be
                //being removed by the cleanupMessages() in another thread at the same time.  Not sure this actually works
                //but I haven't seen the TryAdd return false yet
                System.Threading.Thread.Sleep(1);

                //if the timeout has been exceeded
                if (new DateTime() > currentTime)
                {
                    // The exception object is constructed but not thrown, so the caller is never
                    // told the add gave up.
                    new FenmelinException("Timed out while trying to add ethernet message to dictionary");
                    break;
                }
            }
        }

        /// <summary>
        /// Removes and returns the message with the supplied id, or null if it is not present.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EthernetMessage getMessage(uint id)
        {
            // Removal and lookup happen in one call, so a message can be fetched only once; a
            // second call with the same id returns null.
            EthernetMessage garbage;
            messages.TryRemove(id, out garbage);
            return garbage;
        }

        //remove old commands from the table
        private void cleanupMessages()
        {
            // Messages older than messageExpirationTime seconds (1200, that is 20 minutes) are
            // removed.
            DateTime threshold = DateTime.Now - new TimeSpan(0, 0, messageExpirationTime);

            // Enumerating Keys on a ConcurrentDictionary works on a snapshot, so removing entries
            // inside the loop does not throw.
            foreach (uint index in messages.Keys)
            {
                // A key that another thread removed after the snapshot was taken is skipped.
                EthernetMessage candidate;
                if (messages.TryGetValue(index, out candidate) && candidate.TimeStamp < threshold)
                {
                    EthernetMessage garbage;
                    messages.TryRemove(index, out garbage);
                }
            }
        }
    }

}
