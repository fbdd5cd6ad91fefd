/*
 * Listens for UDP datagrams on a given port and turns device announcement packets into
 * NETDISPLAY_ENTRY records kept in IVsystems, keyed by the formatted MAC string. The constructor
 * binds a broadcast-enabled socket and starts a background thread running ListenForMessages. Each
 * accepted packet updates the shared entry and strIP fields and raises MessageReceived with the
 * MAC and IP text. SendMessage and SendAssignment broadcast command bytes to port 3040 over the
 * same socket, and Stop closes it, which ends the listener.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Net;

namespace Fenmelin
{
	internal class ClientSocket
	{
		public delegate void MessageReceivedEventHandler(object sender, string mac, string ip);
		/// <summary>
		/// One device's announcement as display text. Every field except ipstr carries labels or
		/// line breaks added by ListenForMessages.
		/// </summary>
		public struct NETDISPLAY_ENTRY
		{
			public string descStr;
			public string macstr;
			public string ipstr;
			public string substr;
			public string gatstr;
			public string time1str;
			public string time2str;
		}

		private System.Net.Sockets.Socket socket;
		private const int MSG_LENGTH = 1024;
		private byte[] incoming_msg;
		private IPEndPoint remoteEP;
		private System.Threading.Thread thrListenForMessages;
		private int iPort;
		public string strIP;
		private NETDISPLAY_ENTRY entry;
		private string netStr;
		private System.Random rnd = new System.Random(32767);

		/// <summary>
		/// Keyed by entry.macstr, which ends with two line breaks, so lookups must use that exact
		/// string. All access goes through lock(IVsystems).
		/// </summary>
		public Dictionary<String, NETDISPLAY_ENTRY> IVsystems = new Dictionary<string, NETDISPLAY_ENTRY>();

		// close & stop thread
		public bool bListen = true;
		public int netLen = 4;
		public event MessageReceivedEventHandler MessageReceived;

		public ClientSocket(string ListenPort)
		{
			//Message object
		    this.incoming_msg = new byte[MSG_LENGTH];
            this.remoteEP = new IPEndPoint(System.Net.IPAddress.Any, 0);
			// Int32.Parse throws FormatException for a non-numeric port, before any socket is
			// created.
			iPort = Int32.Parse(ListenPort);
		    // Always true for a new instance, so one socket and one listener thread are created
		    // per object. The background flag lets the process exit while the thread is blocked in
		    // ReceiveFrom.
		    if (this.socket == null)
			{
				this.socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
		        this.socket.Bind(
		            new IPEndPoint(System.Net.IPAddress.Any, iPort));
                this.socket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.Broadcast, 1);
                this.thrListenForMessages = new System.Threading.Thread(new System.Threading.ThreadStart(this.ListenForMessages));
                this.thrListenForMessages.IsBackground = true;
				this.thrListenForMessages.Start();
			}
		}

		public String IPstr
		{
			get
			{
				return this.strIP;
			}
		}

		public int Port
		{
			get
			{
				return this.iPort;
			}
		}

		/// <summary>
		/// Broadcasts a four-byte command chosen by the length of sendMessage. With more than one
		/// character, the text is parsed as an integer and sent as 0x04, 0x05 and the first two
		/// pairs of its "X4" hex text: "300" → "012C" → 04 05 01 2C. With one character, it sends
		/// 0x04 and that digit's value. When empty, byte 0 is 0x00 and bytes 2-3 come from a random
		/// number whose fixed seed repeats the sequence per instance. Non-numeric text throws
		/// FormatException.
		/// </summary>
		public void SendMessage(string sendMessage)
		{
			int length;
			IPEndPoint inEndPoint = new IPEndPoint(IPAddress.Broadcast, 3040);
			Byte[] byteMessage = new byte[4];
			byteMessage[0] = 0x04;
			length = sendMessage.Length;
			if (length > 1)
			{
			    int ID = Int32.Parse(sendMessage);
			    String strm = ID.ToString("X4");
				byteMessage[1] = 0x05;
				byteMessage[2] = (byte)Int32.Parse(strm.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
				byteMessage[3] = (byte)Int32.Parse(strm.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			}
			else if (length == 1)
			{
				byteMessage[1] = (byte)Int32.Parse(sendMessage);
			}
			else
			{
				byteMessage[0] = 0x00;
				int randomNum = rnd.Next();
				String strRand = randomNum.ToString("X4");
				byteMessage[2] = (byte)Int32.Parse(strRand.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
				byteMessage[3] = (byte)Int32.Parse(strRand.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			}
			this.socket.SendTo(byteMessage, inEndPoint);
		}

		public void SendAssignment(Byte[] assignmentMessage)
		{
			IPEndPoint inEndPoint = new IPEndPoint(IPAddress.Broadcast, 3040);
			this.socket.SendTo(assignmentMessage, inEndPoint);
			// The caller is blocked for 800 ms after every assignment broadcast.
			System.Threading.Thread.Sleep(800);
		}

		public void Stop()
		{
			this.bListen = false;
			// Closing the socket makes the pending ReceiveFrom fail, and the listener's catch then
			// leaves the loop. A second Stop does nothing because socket is already null.
			if (this.socket != null)
			{
				this.socket.Close();
				this.socket = null;
			}
			return;
		}

		/// <summary>
		/// Returns a snapshot mapping each MAC key to its IP text. It is copied under the IVsystems
		/// lock, so later updates do not change it.
		/// </summary>
		public void getDevices(out Dictionary<String, String> getIPs)
		{
			System.Collections.Generic.Dictionary<String, String> listIPs = new Dictionary<string, string>();
			lock (this.IVsystems)
			foreach (String keys in this.IVsystems.Keys)
			{
				listIPs.Add(keys, this.IVsystems[keys].ipstr);
			}
			getIPs = listIPs;
		}

		public List<string> getIPAddresses()
		{
			List<string> listIPs = new List<string>();
			lock (this.IVsystems)
			foreach (String keys in this.IVsystems.Keys)
			{
				listIPs.Add(this.IVsystems[keys].ipstr);
			}
			return listIPs;
		}

		/// <summary>
		/// Runs on the listener thread. Each pass uses a fresh zeroed 256-byte buffer, so bytes
		/// beyond bytesRead read as zero. Any exception, including the one caused by Stop closing
		/// the socket, ends the loop.
		/// </summary>
		private void ListenForMessages()
		{
			this.entry = new NETDISPLAY_ENTRY();
			while (this.bListen)
			{
				int bytesRead;
				Byte[] bIn = new byte[256];
                EndPoint responseEP = this.remoteEP;

				try
				{
					bytesRead = socket.ReceiveFrom(bIn, ref responseEP);
					this.netStr = string.Empty;
					// On port 8 the datagram is taken as plain text into netStr and no entry is
					// parsed. MessageReceived then reports whatever MAC and IP the last parsed
					// entry held.
					if (Port == 8)
					{
						for (int i = 0; i < bytesRead; i++)
						{
							this.netStr += ((char)bIn[i]).ToString();
						}
					}
					else
					{
						// Packets whose MAC bytes 14-19 are all zero are ignored, including any
						// datagram shorter than 20 bytes. In that case netStr stays empty and no
						// event fires.
						if ((((bIn[14] | bIn[15]) | (bIn[16] | bIn[17])) | (bIn[18] | bIn[19])) != 0x00)
						{
							// Fixed layout: bytes 6, 7, 12 and bytes 10, 11, 13 form two
							// colon-separated two-digit time strings. Bytes 14-19 are the MAC,
							// 20-23 the IP, 24-27 the subnet and 28-31 the gateway, each turned
							// into display text.
							this.entry.time1str = bIn[6].ToString("D2") + ":" + bIn[7].ToString("D2") + ":" + bIn[12].ToString("D2") + "\r\n";
							this.entry.time2str = bIn[10].ToString("D2") + ":" + bIn[11].ToString("D2") + ":" + bIn[13].ToString("D2") + "\r\n";

							this.entry.macstr = bIn[14].ToString("X2") + "-" + bIn[15].ToString("X2") + "-" + bIn[16].ToString("X2") + "-";
							this.entry.macstr += bIn[17].ToString("X2") + "-" + bIn[18].ToString("X2") + "-" + bIn[19].ToString("X2") + "\r\n" + "\r\n";					
							
							this.strIP = bIn[20].ToString() + "." + bIn[21].ToString() + "." + bIn[22].ToString() + "." + bIn[23].ToString();
							this.entry.ipstr = this.strIP;
							this.entry.substr = "sub:\t" + bIn[24].ToString() + "." + bIn[25].ToString() + "." + bIn[26].ToString() + "." + bIn[27].ToString() + "\r\n";
							this.entry.gatstr = "gate:\t" + bIn[28].ToString() + "." + bIn[29].ToString() + "." + bIn[30].ToString() + "." + bIn[31].ToString() + "\r\n";

							int cnt = 0;
							// From byte 32, zero bytes split text fields. The first zero only adds
							// a line break and tab, so the first two strings together become
							// descStr. The third and fourth strings are prefixed to time1str and
							// time2str. Later zeros change nothing, and fields not reached keep
							// the previous packet's values because entry is reused.
							for (int i = 32; i < bytesRead; i++)
							{
							    if (bIn[i] == 0)
								{
									switch (cnt)
									{
										case 0:
											this.netStr += "\r\n" + "\t";
											break;
										case 1:
											this.entry.descStr = this.netStr + "\r\n";
											this.netStr = "";
											break;
										case 2:
											this.entry.time1str = this.netStr + "\t" + this.entry.time1str;
											this.netStr = "";
											break;
										case 3:
											this.entry.time2str = this.netStr + "\t" + this.entry.time2str;
											this.netStr = "";
											break;
									}
									cnt++;
								}
								else
								{
									this.netStr += ((char)bIn[i]).ToString();
								}
							}
							// netStr is rebuilt as the full multi-line summary, and its length is
							// what lets the event below fire.
							this.netStr = "\t" + entry.descStr + entry.time1str + entry.time2str + "mac:\t" + entry.macstr + "ip:\t" + this.strIP + "\r\n" + this.entry.substr + this.entry.gatstr;
							try
							{
								// entry is a struct, so the dictionary stores a copy. A repeated
								// MAC makes Add throw, and the catch then replaces the stored
								// entry, so the newest announcement wins.
								lock (IVsystems) IVsystems.Add(entry.macstr, entry);
							}
							catch (Exception ex)
							{
							    new FenmelinException(ex);
								lock (IVsystems) IVsystems[entry.macstr] = entry;
							}
						}
					}
					if (MessageReceived != null && netStr.Length > 2)
					{
						MessageReceived(this, entry.macstr, entry.ipstr);
					}
				}
				catch (Exception ex)
				{
				    new FenmelinException(ex);
					this.bListen = false;
					Console.Write("Ex: " + ex.ToString());
				}
			}
		}
	}
}
