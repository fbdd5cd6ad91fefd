/*
 * Sends a local file to a TFTP server over UDP. Put sends a write request made by
 * CreateRequestPacket and switches to the port the server answers from. It first reads through the
 * file to count packets for the progress bar, then reopens it. Each ACK for the last sent block is
 * answered with the next 512-byte block from CreateDataPacket until a short block goes out. Server
 * error packets raise TftpException; any exception is shown in a message box and reported to the
 * callback as false.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Text;
using Fenmelin.UI;

namespace Fenmelin
{
    /// <summary>
    /// Этот класс используется для отправки файлов на TFTP сервер
    /// </summary>
    public class TftpClient
    {
        /// <summary>
        /// Режимы доступа к файлам TFTP
        /// </summary>
        public enum Modes
        {
            /// <summary>
            /// Unknown is 0, and its value serves as the zero byte that ends each string in a
            /// request packet.
            /// </summary>
            Unknown,
            NetAscii,
            Octet,
            Mail
        }

        /// <summary>
        /// Опкоды TFTP
        /// </summary>
        public enum Opcodes
        {
            /// <summary>
            /// Values follow declaration order, so Write is 2, Data is 3, Ack is 4 and Error is 5,
            /// matching the numbers tested in Put.
            /// </summary>
            Unknown,
            Read,
            Write,
            Data,
            Ack,
            Error
        }

        /// <summary>
        /// Исключение, являющееся ошибкой выполнения операции по передаче файла
        /// </summary>
        public class TftpException : FenmelinException
        {
            public TftpException(int errCode, string errMsg) :
                base(string.Format("TFTPException: ErrorCode: {0} " +
                    "Message: {1}", errCode, errMsg))
            {
            }
        }

        public int Port;
        public string Server;

        /// <summary>
        /// Uses port 69 when no port is given.
        /// </summary>
        public TftpClient(string server) : this(server, 69)
        {
        }

        public TftpClient(string server, int port)
        {
            Server = server;
            Port = port;
        }

        /// <summary>
        /// Отправить файл на TFTP сервер в режиме octet
        /// </summary>
        public void Put(string remoteFile, string localFile, ProgressBar progressBar, Action<bool> finishedCallback)
        {
            Put(remoteFile, localFile, Modes.Octet, progressBar, finishedCallback);
        }

        /// <summary>
        /// Отправить файл на TFTP сервер
        /// <summary/>
        /// <param name="remoteFile">
        /// имя файла
        /// </param>
        /// <param name="localFile">
        /// имя файла который будет отправлен
        /// </param>
        public void Put(string remoteFile, string localFile, Modes tftpMode, ProgressBar progressBar, Action<bool> finishedCallback)
        {
            var success = true;
            try
            {
                // Holds the number of the last data block sent. It starts at 0 so that the
                // server's ACK of the write request (block 0) triggers block 1.
                int lastReceived = 0;
                var request = CreateRequestPacket(Opcodes.Write, remoteFile, tftpMode);
                // 516 bytes is a 4-byte header plus 512 data bytes.
                var receiveBuffer = new byte[516];
                var reader = new BinaryReader(new FileStream(
                    localFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                // Server must be an IP address literal; a host name fails to parse and is reported
                // through the outer catch.
                var serverEp = new IPEndPoint(IPAddress.Parse(Server), Port);
                EndPoint responseEp = serverEp;
                var sender = new Socket(serverEp.Address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);

                sender.SendTo(request, request.Length, SocketFlags.None, serverEp);
                sender.ReceiveTimeout = 10000; // Timeout on socket operations
                sender.ReceiveFrom(receiveBuffer, ref responseEp); // ACK
                // Later packets go to the port the server replied from, not to the original port.
                serverEp.Port = ((IPEndPoint)responseEp).Port;
                // Counts one packet per 512-byte read, including the final short one. Example: a
                // 1024-byte file reads 512, 512 and then 0 bytes, so packetCount ends at 4.
                int packetCount = 1;
                try
                {
                    while (true)
                    {
                        request = CreateDataPacket(0,
                            reader.ReadBytes(512));
                        packetCount = packetCount + 1;
                        if (request.Length < 516)
                        {
                            break;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    reader.Close();
                }
                UiUtils.UpdateProgressBar(progressBar, 0, packetCount, 0);
                // Reopened because the counting pass has already read the first reader to the end.
                reader = new BinaryReader(new FileStream(
                    localFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                while (true)
                {
                    // Opcode 5 is an error packet. The error code is bytes 2-3, big-endian, and
                    // the message starts at byte 4 with trailing NULs trimmed. Both the socket and
                    // the reader are closed before throwing.
                    if (receiveBuffer[1] == 5)
                    {
                        reader.Close();
                        sender.Close();
                        throw new TftpException((receiveBuffer[2] << 8 & 0xFF00) | receiveBuffer[3],
                            Encoding.ASCII.GetString(
                                receiveBuffer, 4, receiveBuffer.Length - 5).Trim('\0'));
                    }
                    // Only an ACK whose block number equals the last sent block sends a new block.
                    // Any other ACK sends nothing, and the loop waits again.
                    if (receiveBuffer[1] == 4)
                    {
                        int ackNum = (receiveBuffer[2] << 8 & 0xFF00) | receiveBuffer[3];
                        if (ackNum == lastReceived)
                        {
                            request = CreateDataPacket(++lastReceived, reader.ReadBytes(512));
                            sender.SendTo(
                                request, request.Length, SocketFlags.None, serverEp);
                        }
                    }
                    // A packet under 516 bytes carries fewer than 512 data bytes and is the final
                    // block, so the loop ends right after it is sent.
                    if (request.Length < 516)
                    {
                        break;
                    }
                    // A receive that exceeds the 10-second timeout throws a SocketException, which
                    // ends the transfer with failure.
                    sender.ReceiveFrom(receiveBuffer, ref responseEp);
                    UiUtils.UpdateProgressBar(progressBar, 0, packetCount, lastReceived);
                }
                sender.Close();
                reader.Close();
            }
            catch (Exception ex)
            {
                success = false;
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // The callback runs once whether the transfer succeeded or failed, and a null
                // callback is skipped.
                finishedCallback?.Invoke(success);
            }
        }

        /// <summary>
        /// Layout is a 2-byte opcode, the file name, a zero byte, the lowercase mode name and a
        /// zero byte, giving name length plus mode length plus 4 bytes. Example: Write with "a.bin"
        /// in octet mode gives 00 02 "a.bin" 00 "octet" 00, which is 14 bytes.
        /// </summary>
        private byte[] CreateRequestPacket(Opcodes opCode, string remoteFile, Modes tftpMode)
        {
            int c = 0;
            string mode = tftpMode.ToString().ToLowerInvariant();
            var packet = new byte[mode.Length + remoteFile.Length + 4];
            packet[c++] = (byte)(((int)Opcodes.Unknown) >> 8);
            packet[c++] = (byte)(opCode);
            c = c + Encoding.ASCII.GetBytes(
                remoteFile, 0, remoteFile.Length, packet, c);
            packet[c++] = (byte)((int)Modes.Unknown);
            c = c + Encoding.ASCII.GetBytes(
                mode, 0, mode.Length, packet, c);
            packet[c] = (byte)((int)Modes.Unknown);

            return packet;
        }

        /// <summary>
        /// Writes opcode 3, then the block number big-endian, then the data. Example: block 258
        /// gives header bytes 00 03 01 02.
        /// </summary>
        private byte[] CreateDataPacket(int blockNr, byte[] data)
        {
            var packet = new byte[4 + data.Length];

            packet[0] = (byte)((int)Opcodes.Unknown);
            packet[1] = (byte)((int)Opcodes.Data);
            packet[2] = (byte)((blockNr >> 8) & 0xFF);
            packet[3] = (byte)(blockNr & 0xFF);

            Array.Copy(data, 0, packet, 4, data.Length);

            return packet;
        }

        /// <summary>
        /// Same header layout as a data packet, but with opcode 4 and no payload.
        /// </summary>
        private byte[] CreateAckPacket(int blockNr)
        {
            var packet = new byte[4];

            packet[0] = (byte)((int)Opcodes.Unknown);
            packet[1] = (byte)((int)Opcodes.Ack);
            packet[2] = (byte)((blockNr >> 8) & 0xFF);
            packet[3] = (byte)(blockNr & 0xFF);

            return packet;
        }
    }
}
