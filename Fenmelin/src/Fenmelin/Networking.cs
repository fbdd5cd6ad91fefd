/*
 * Holds the port numbers used for RDE discovery and Modbus, and lists this host's addresses by
 * resolving its own host name through DNS.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Fenmelin
{
    class Networking
    {
        public static readonly int RDE_DISCOVERY_INBOUND_PORT = 502;
        public static readonly int RDE_DISCOVERY_OUTBOUND_PORT = 503;
        public static readonly int RDE_DISCOVERY_LISTEN_PORT = 502;
        public static readonly int RDE_MODBUS_PORT = 502;

        /// <summary>
        /// Only InterNetwork entries are kept, so IPv6 addresses are dropped.
        /// </summary>
        public static List<IPAddress> GetLocalIpAddresses()
        {
            return Dns.GetHostEntry(Dns.GetHostName())
                .AddressList
                .Where(s => s.AddressFamily == AddressFamily.InterNetwork).ToList<IPAddress>();
        }
    }
}
