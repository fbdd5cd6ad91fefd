/*
 * Listens for bootloader heartbeats on a fixed UDP port and passes each parsed heartbeat to every
 * registered callback. GetBootloadListener creates one shared instance on its first call, and the
 * constructor starts a background thread that binds a UdpClient to all local addresses and begins
 * an asynchronous receive. Each completed receive is parsed into a BootloaderHeartbeat and handed
 * to the callbacks. The next receive is then started from a finally block, so a bad packet or a
 * throwing callback does not end the loop. The isRdeClient flag from the first creation is copied
 * into every heartbeat and only changes its ToString text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Fenmelin.UDP_Messaging
{
	public class BootloaderListener
	{
		public bool isRdeClient = false;

		/// <summary>
		/// Shared instance; only the first GetBootloadListener call constructs it, so only that
		/// call's isRdeClient value takes effect.
		/// </summary>
		static BootloaderListener listener;
		/// <summary>
		/// A set, so registering the same delegate twice still calls it only once per heartbeat.
		/// </summary>
		HashSet<BootloaderHeartReceievedDelegate> _callbacks = new HashSet<BootloaderHeartReceievedDelegate>();
		public static int BOOTLOADER_HEARTBEAT_PORT = 15478;

		private BootloaderListener(bool isRdeClient)
		{
			this.isRdeClient = isRdeClient;
			// Listen only binds and starts the first asynchronous receive, so this thread ends
			// almost at once; later receives complete on callback threads.
			Thread t = new Thread(new ThreadStart(Listen))
			{
				IsBackground = true
			};
			t.Start();
		}


		private void Listen()
		{
			UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Any, BOOTLOADER_HEARTBEAT_PORT));
			client.BeginReceive(new AsyncCallback(ReceiveCallback), client);
		}

		public void ReceiveCallback(IAsyncResult ar)
		{
			UdpClient client = null;
			try
			{
				client = (UdpClient)ar.AsyncState;
				IPEndPoint endpoint = null;
				// EndReceive fills endpoint with the sender, whose address becomes the heartbeat's
				// Source.
				byte[] data =   client.EndReceive(ar, ref endpoint);
				BootloaderHeartbeat h = new BootloaderHeartbeat(endpoint.Address, data, isRdeClient);
				foreach (var callback in _callbacks)
				{
					callback(h);
				}
			}
			catch
			{
				return;
			}
			finally
			{
				// Runs after both the normal path and the catch's return, so listening resumes
				// after every packet.
				client.BeginReceive(new AsyncCallback(ReceiveCallback), client);
			}

		}


		public void RegisterCallback(BootloaderHeartReceievedDelegate callback)
		{
			if (!_callbacks.Contains(callback))
			{
				_callbacks.Add(callback);
			}
		}

		public void UnregisterCallback(BootloaderHeartReceievedDelegate callback)
		{
			if (_callbacks.Contains(callback))
			{
				_callbacks.Remove(callback);
			}
		}

		public static BootloaderListener GetBootloadListener()
		{
			return GetBootloadListener(false);
		}

		/// <summary>
		/// Any isRdeClient passed after the instance exists is ignored.
		/// </summary>
		public static BootloaderListener GetBootloadListener(bool isRdeClient)
		{
			if (listener == null)
			{
				listener = new BootloaderListener(isRdeClient);
			}
			return listener;
		}


		/// <summary>
		/// Class representing the content of a single boot loader heartbeat
		/// </summary>
		public class BootloaderHeartbeat
		{
			public byte HeartbeatVersion;
			public ushort FirmwareRevision;
			public ushort UpTime; //seconds that board has been up since last reset
			public ushort Timeout; //in seconds, if non zero. 0 = wait forever
			public ushort? TimeRemaing;
			public IPAddress Source;
			public bool isRdeClient;

			/// <summary>
			/// Build bootloader heartbeat from incoming bytes
			/// </summary>
			/// <param name="source"></param>
			/// <param name="data"></param>
			public BootloaderHeartbeat(IPAddress source, Byte[] data) : this(source, data, false) { }

			/// <summary>
			/// Version 1 layout is big-endian: for bytes 01 00 05 00 0A 00 3C, FirmwareRevision is
			/// 5, UpTime is 10 and Timeout is 60. Null data, empty data or any other first byte
			/// leave these fields at zero and TimeRemaing null. A version-1 packet shorter than
			/// seven bytes throws IndexOutOfRangeException.
			/// </summary>
			public BootloaderHeartbeat(IPAddress source, Byte[] data, bool isRdeClient)
			{
				this.isRdeClient = isRdeClient;
				this.Source = source;
				if (data == null) return;
				if (data.Length == 0) return;
				if (data[0] == 0x1)
				{
					this.HeartbeatVersion = 0x1;
					this.FirmwareRevision = (ushort)((data[1]) << 8 | data[2]);
					this.UpTime = (ushort)((data[3] << 8) | data[4]);
					this.Timeout = (ushort)((data[5] << 8) | data[6]);
				}
				else
				{
					return;
				}
				// With Timeout 60 and UpTime 10 this gives 50. If UpTime exceeds Timeout, the
				// ushort cast wraps: 60 - 70 gives 65526.
				TimeRemaing = (this.Timeout > 0 ? ((ushort)(Timeout - UpTime)) : (ushort?)null);
			}

			public override string ToString()
			{
				// The RDE form is short ("50 s" or "no FW"). The other form adds a plural "s" only
				// above 1 ("50 seconds until reset") or reads "no firmware available".
				string timeRemainingText = (isRdeClient) ? (TimeRemaing != null ? string.Format("{0} s", TimeRemaing, (TimeRemaing > 1) ? "s" : "") : "no FW") :
				 (TimeRemaing != null ? (string.Format("{0} second{1} until reset", TimeRemaing, TimeRemaing > 1 ? "s" : "")) : "no firmware available");
				return string.Format("Bootloader r.{0} Running on {1} - {2}", FirmwareRevision, Source, timeRemainingText);
			}
		}

		public delegate void BootloaderHeartReceievedDelegate(BootloaderHeartbeat heartbeat);
	}
}
