/*
 * Talks Modbus TCP to one remote device over a TcpClient that Connect opens on
 * ModbusServer.ModbusPort. The read and write helpers build a ModbusFrame with transaction id 9
 * and encode the start register and either a count or the value bytes. They hand the frame to
 * SendFrame, which sends it and polls the socket until ModbusFrame.ParseByteArray yields a
 * complete reply or the ten-second default deadline passes. Reads turn the reply payload after its
 * first byte into typed lists, and writes report one byte of the reply. Connect must come first:
 * without a connected client, reads return an empty list, writes throw and SendFrame returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using Fenmelin.Modbus;
using Fenmelin;

namespace Fenmelin.Modbus
{
	public class ModbusClient
	{
		/// <summary>
		/// Connect overwrites this, but the socket is opened from the argument passed to Connect;
		/// GetIpAddress only reports the field.
		/// </summary>
		public string RdeIpAddress = "192.168.1.67";
		/// <summary>
		/// Width in bytes of each float, int or uint value unpacked from a read reply.
		/// </summary>
		private int DATA_PACKETSIZE = 4;

		/// <summary>
		/// Null until Connect runs; every read and write goes through SendFrame on this client's
		/// socket.
		/// </summary>
		private TcpClient _client = null;
		private TimeSpan _defaultTimeout = new TimeSpan(0, 0, 10);

		public ModbusClient()
		{

		}

		public void Connect(string rdeIpAddress)
		{
            RdeIpAddress = rdeIpAddress;
			// The TcpClient constructor connects synchronously and throws if the host cannot be
			// reached, in which case _client keeps its previous value.
			_client = new TcpClient(rdeIpAddress, ModbusServer.ModbusPort);
		}

		public void Disconnect()
		{
			if (IsConnected())
			{
				// Close errors are ignored and _client is not cleared, so IsConnected afterwards
				// depends on its Connected flag.
				try { _client.Close(); }
				catch { }
			}
		}

		public bool IsConnected()
		{
			try { return (_client != null && _client.Connected); }
			catch { return false; }
		}

		/// <summary>
		/// A socket that polls readable within 100 microseconds but has no bytes available has been
		/// shut down by the peer, so false is returned; otherwise true. _client must already exist,
		/// or the first line throws.
		/// </summary>
		public bool TestConnection()
		{
			Socket s = _client.Client;
			bool part1 = s.Poll(100, SelectMode.SelectRead);
			bool part2 = (s.Available == 0);
			if (part1 && part2)
				return false;
			else
			{
				return true;
			}
		}

		public string GetIpAddress()
		{
			return RdeIpAddress;
		}

		/// <summary>
		/// Uses the byte branch of ReadRegister with function code 2; null means not connected or
		/// nothing decoded.
		/// </summary>
		public UInt16? ReadDiscreteInput(UInt16 address)
		{
			List<byte> values = ReadRegister<byte>(address, 1, true);
			if (values == null)
				return null;
			else if (values.Count < 1)
				return null;
			else
				return (UInt16)values[0];
		}

		public List<T> ReadRegister<T>(UInt16 register)
		{
			return ReadRegister<T>(register, 1);
		}

		public List<T> ReadRegister<T>(UInt16 register, UInt16 count)
		{
			return ReadRegister<T>(register, count, false);
		}

		private List<T> ReadRegister<T>(UInt16 register, UInt16 count, bool isDiscreteInput)
		{
			List<T> returnValue = new List<T>();
			if (!IsConnected()) return returnValue;

            // Modbus function code 2 reads discrete inputs and 4 reads input registers; the
            // request data is start address then quantity, each high byte first, so register
            // 0x0102 with count 3 gives 01 02 00 03.
            ModbusFrame mf = new ModbusFrame(9, (FunctionCode)(isDiscreteInput ? 2 : 4));
            mf.Data = new byte[]{(byte)(register >> 8 & 0xFF),
                                 (byte)(register & 0xFF),
                                 (byte)(count >> 8 & 0xFF),
                                 (byte)(count & 0xFF)
            };
			ModbusFrame result = SendFrame(mf);
			if (result != null && result.Data != null)
			{
				byte[] convert = new byte[DATA_PACKETSIZE];
				if (typeof(T) == typeof(float))
				{
					List<float> returnValues = new List<float>();
					// Reply data begins with a byte-count byte, so decoding starts at offset 1 and
					// takes whole 4-byte groups in the host's BitConverter order. With 9 data
					// bytes, x takes 1 and 5 and two values come out; a trailing partial group is
					// dropped.
					for (var x = 1; x + DATA_PACKETSIZE <= result.Data.Length; x += DATA_PACKETSIZE)
					{
						convert = new byte[DATA_PACKETSIZE];
						Buffer.BlockCopy(result.Data, x, convert, 0, DATA_PACKETSIZE);
						returnValues.Add(BitConverter.ToSingle(convert, 0));
					}
					// The double cast through object returns the concrete list as List<T>, which
					// is valid because T was just matched.
					return (List<T>)(object)returnValues;
				}
				else if (typeof(T) == typeof(int))
				{
					List<int> returnValues = new List<int>();
					for (var x = 1; x + DATA_PACKETSIZE <= result.Data.Length; x += DATA_PACKETSIZE)
					{
						convert = new byte[DATA_PACKETSIZE];
						Buffer.BlockCopy(result.Data, x, convert, 0, DATA_PACKETSIZE);
						returnValues.Add(BitConverter.ToInt32(convert, 0));
					}
					return (List<T>)(object)returnValues;
				}
				else if (typeof(T) == typeof(uint))
				{
					List<uint> returnValues = new List<uint>();
					for (var x = 1; x + DATA_PACKETSIZE <= result.Data.Length; x += DATA_PACKETSIZE)
					{
						convert = new byte[DATA_PACKETSIZE];
						Buffer.BlockCopy(result.Data, x, convert, 0, DATA_PACKETSIZE);
						returnValues.Add(BitConverter.ToUInt32(convert, 0));
					}
					return (List<T>)(object)returnValues;
				}
				else if (typeof(T) == typeof(UInt16))
				{
					List<UInt16> returnValues = new List<UInt16>();
					// Same scheme in 2-byte steps: 5 data bytes yield two values, from offsets 1
					// and 3.
					for (var x = 1; x + 2 <= result.Data.Length; x += 2)
					{
						convert = new byte[2];
						Buffer.BlockCopy(result.Data, x, convert, 0, 2);
						returnValues.Add(BitConverter.ToUInt16(convert, 0));
					}
					return (List<T>)(object)returnValues;
				}
				else if(typeof(T) == typeof(byte[]))
				{
					List<byte[]> returnValues = new List<byte[]>();
					// Everything after the count byte becomes one array; a payload of one byte or
					// less gives an empty list.
					if (result.Data.Length > 1)
					{
						convert = new byte[result.Data.Length - 1];
						Buffer.BlockCopy(result.Data, 1, convert, 0, result.Data.Length-1);

						returnValues.Add(convert);
					}
					return (List<T>)(object)returnValues;
				}
				else if (typeof(T) == typeof(Byte))
				{
					List<byte> returnValues = new List<byte>();
					// A two-byte payload (count plus one status byte) yields its second byte; any
					// other length yields the first.
					returnValues.Add(result.Data.Length == 2 ? result.Data[1] : result.Data[0]);
					return (List<T>)(object)returnValues;
				}
			}
			// Reached when there is no reply or T matches no branch, so the caller gets an empty
			// list.
			return returnValue;
		}

		/// <summary>
		/// Returns the byte after the reply's first data byte, but only when the reply carries
		/// exactly 5 data bytes; otherwise null. An unsupported T, a byte array over 123 bytes or a
		/// string over 127 characters leaves Data empty, so SendFrame throws inside its try block
		/// and returns null.
		/// </summary>
		public int? WriteRegister<T>(UInt16 register, T value)
		{
			int? returnValue = null;
			if (!IsConnected()) throw new Exception("Client is not connected");

            // Every branch uses WriteSingleRegister and starts with the register address, high
            // byte first.
            ModbusFrame mf = new ModbusFrame(9, FunctionCode.WriteSingleRegister);
			if (typeof(T) == typeof(float))
			{
				// The float goes out as 4 bytes in the host's BitConverter order after 00 01;
				// UInt16 uses the same 8-byte layout with two zero padding bytes.
				byte[] bytes = BitConverter.GetBytes((float)(object)value);
				mf.Data = new byte[]{(byte)(register >> 8 & 0xFF),
                                     (byte)(register & 0xFF),
                                     0x00, 0x01, bytes[0],bytes[1],bytes[2],bytes[3]};
			}
			else if (typeof(T) == typeof(UInt16))
			{
				byte[] bytes = BitConverter.GetBytes((UInt16)(object)value);
				mf.Data = new byte[]{(byte)(register >> 8 & 0xFF),
                                     (byte)(register & 0xFF),
                                     0x00, 0x01, bytes[0],bytes[1],0x00,0x00 };
			}
            else if (typeof(T) == typeof(Byte[]))
            {
                byte[] tmp = (byte[])(object)value;
                if (tmp.Length <= 123)
                {
                    // Layout is 2 address bytes, 00 01, the payload from offset 4, then one zero
                    // byte, so a 3-byte array gives 8 bytes.
                    byte[] bytes = new byte[((byte[])(object)value).Length + 5];
                    Buffer.BlockCopy((byte[])(object)value, 0, bytes, 4, ((byte[])(object)value).Length);
                    bytes[0] = (byte)(register >> 8 & 0xFF);
                    bytes[1] = (byte)(register & 0xFF);
                    bytes[2] = 0x00;
                    bytes[3] = 0x01;
                    mf.Data = bytes;
                }
            }
			else if (typeof(T) == typeof(string))
			{
				string tmp = (string)(object)value;
				// Bytes 2 and 3 stay zero in this branch. ASCII gives one byte per character, so
				// tmp.Length equals the encoded length, and a zero terminator follows the text.
				if (tmp.Length <= 127)
				{
					byte[] value_bytes = Encoding.ASCII.GetBytes(tmp);
					byte[] bytes = new byte[tmp.Length + 5];
					Buffer.BlockCopy(value_bytes, 0, bytes, 4, tmp.Length);
					bytes[0] = (byte)(register >> 8 & 0xFF);
					bytes[1] = (byte)(register & 0xFF);
					bytes[tmp.Length + 4] = (byte)0x00;
					mf.Data = bytes;
				}
			}
			ModbusFrame result = SendFrame(mf);
			if (result != null)
			{
				byte[] response = new byte[4];
				// Copies up to 4 bytes starting after the reply's first data byte; only
				// response[0] is used below.
				Buffer.BlockCopy(result.Data, 1, response, 0, ((result.Data.Length > 4) ? 4 : result.Data.Length - 1));
				if (result.Data != null && result.Data.Length == 5)
					returnValue = (int)response[0];
			}
			return returnValue;
		}

		public ModbusFrame SendFrame(ModbusFrame command)
		{
			return SendFrame(command, _defaultTimeout);
		}

		public ModbusFrame SendFrame(ModbusFrame command, TimeSpan? timeout)
		{
			ModbusFrame frame = null;

			if (_client == null || !_client.Connected)
				return null;

            try
            {
                // Data must hold at least two bytes; with fewer, this line throws and the catch
                // turns that into a null result.
                byte[] tmp1 = new byte[2] { command.Data[0], command.Data[1] };
                UInt16 startRegister = BitConverter.ToUInt16(tmp1, 0);
                byte[] sendData = command.GetBytes();
                _client.Client.Send(sendData);

                // The deadline comes from _defaultTimeout, ten seconds after sending.
                DateTime start = DateTime.Now + _defaultTimeout;
                // A reply must fit in 1024 bytes; a longer one makes Receive throw, which the
                // catch also turns into null.
                byte[] data = new byte[1024];
                int receivedTotal = 0;

                // Busy-polls without sleeping, appending whatever bytes are available at the
                // current fill offset and reparsing the whole buffer each pass. The first complete
                // frame ends the loop; otherwise null comes back once the deadline passes.
                while (true && start > DateTime.Now)
                {
                    if (_client.Client.Available > 0)
                    {
                        receivedTotal += _client.Client.Receive(data, receivedTotal, _client.Client.Available, SocketFlags.None);
                    }

                    // isServer false skips the StartRegister and RegisterCount fields, and a null
                    // result means the header or declared length is not complete yet.
                    frame = ModbusFrame.ParseByteArray(data, receivedTotal, false);

                    if (frame != null)
                        break;
                }
            }
            catch
            {
            }

			return frame;
		}
	}

}
