using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolreNix.SystemB.Communication.Data;
using System.Net;

namespace SolreNix.SystemB
{
    /// <summary>
    /// This class handles the interpretation of the data received from the System B hardware 
    /// and the construction of the commands produced by the software.
    /// </summary>
    internal class CommandInterpreter
    {
        /// <summary>
        /// Represents the handler for the event raised when the inbound buffer is changed.
        /// </summary>
        /// <param name="sender">Caller of the event handler.</param>
        /// <param name="e">Arguments for the event handler.</param>
        public delegate void InboundBufferChangedHandler(Object sender, EventArgs e);

        /// <summary>
        /// This field defines the default Udp port on which the System B Equipment listens.
        /// </summary>
        public static int defaultSystemPort = 15457;

        #region private variables

        /// <summary>
        /// A <see cref="Communication.UdpComm">UdpComm</see> object handling the communication with the System B.
        /// </summary>
        private SolreNix.SystemB.Communication.UdpComm myUdpComm;

        /// <summary>
        /// Buffer object that contains the latest data received form the equipment, without interpretation.
        /// </summary>
        private byte[] IV_CurveData = new byte[1];
        private uint IV_DataLength;

        #endregion private variables

        #region public variables

        /// <summary>
        /// A <see cref="CommandDatagram">CommandDatagram</see> object representing the latest command sent to the equipment.
        /// </summary>
        public CommandDatagram Outbound;

        /// <summary>
        /// A <see cref="CommandDatagram">CommandDatagram</see> object representing the latest data received from the equipment.
        /// </summary>
        public CommandDatagram Inbound;

        /// <summary>
        /// Vector of <see cref="MeasurementPoint">MeasurementPoint</see> objects representing the IV curve read from the equipment.
        /// </summary>
        public List<MeasurementPoint> IV_CurvePoints = new List<MeasurementPoint>();

        #endregion public variables

        #region protected variables

        /// <summary>
        /// A <see cref="DiscoveryDatagram">DiscoveryDatagram</see> representing the discovery protocol data.
        /// </summary>
        protected DiscoveryDatagram DiscoveryDG;

        /// <summary>
        /// Buffer object that contains the latest data received form the equipment.
        /// </summary>
        protected CommandDatagram InboundBuffer;

        /// <summary>
        /// Buffer object that contains the latest data to send to the equipment.
        /// </summary>
        protected CommandDatagram OutboundBuffer;

        #endregion protected variables

        #region protected methods

        /// <summary>
        /// This method defines a default behavior on event changes.
        /// </summary>
        protected void OnInboundBufferChanged()
        {
            if (InboundBufferChanged != null)
            {
                InboundBufferChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// This method handles the communication with the System B and constructs the
        /// <see cref="Communication.Data.CommandDatagram">CommandDatagram</see> object.
        /// </summary>
        protected virtual void SendOutboundDatagram()
        {
            // RTC is incremented before packing so every command goes out with a new counter
            // value; the listener groups reply packets by this value.
            Outbound.RTC++;
            Outbound.Pack();
            // OutboundBuffer is rebuilt from the packed bytes and parsed again, so what is handed
            // to the socket matches exactly what Pack produced.
            OutboundBuffer.SetByteArray(Outbound.GetBytes());
            OutboundBuffer.ParseByteArray();
            myUdpComm.SendDatagram(ref OutboundBuffer);
        }

        /// <summary>
        /// A default constructor that cannot be reached.
        /// </summary>
        protected CommandInterpreter()
        {
            // not valid to construct without a local port.
        }

        #endregion protected methods

        /// <summary>
        /// This method defines the behavior occurring just before the server closes.
        /// </summary>
        public void Close()
        {
            myUdpComm.Close();
        }

        /// <summary>
        /// A custom constructor for automatically starting a connection as server with the specified port.
        /// </summary>
        /// <param name="localPort">The local port to use for communicating with the System B</param>
        public CommandInterpreter(int localPort, int remotePort) : this(localPort, (IPAddress)null, remotePort)
        {
        }

        /// <summary>
        /// A custom constructor for automatically starting a connection with the specified remote endpoint.
        /// </summary>
        /// <param name="localPort">The local port to use for communicating with the System B</param>
        /// <param name="remoteAddress">The remote IP address representing the System B.</param>
        /// <param name="remotePort">The remote port to use for communicating with the System B</param>
        public CommandInterpreter(int localPort, IPAddress remoteAddress, int remotePort)
        {
            myUdpComm = new Communication.UdpComm(localPort, remoteAddress, remotePort);
            myUdpComm.DatagramReceived += new SolreNix.SystemB.Communication.UdpComm.DatagramReceivedHandler(ReceiveInboundDatagram);
            Outbound = new CommandDatagram();
            Inbound = new CommandDatagram();
            InboundBuffer = new CommandDatagram();
            OutboundBuffer = new CommandDatagram();
            myUdpComm.Start();
            // 0xffff is put in Task before any command is sent; no method here changes it
            // afterwards.
            Outbound.Task = 0xffff;
            DiscoveryDG = new DiscoveryDatagram();
        }

        /// <summary>
        /// This method sets the target IP address in our communications.
        /// </summary>
        /// <param name="ip">A <see cref="IPAddress">IPAddress</see> object representing the target IP address.</param>
        public virtual void SetTargetIPAddress(IPAddress ip)
        {
            myUdpComm.SetSystemAddress(ip);
        }

        /// <summary>
        /// This method gets and returns the target IP address in our communications.
        /// </summary>
        /// <returns>A <see cref="IPAddress">IPAddress</see> object representing the target IP address.</returns>
        public virtual IPAddress GetTargetIPAddress()
        {
            return myUdpComm.GetSystemAddress();
        }

        /// <summary>
        /// This method gets and returns the IP address of the PC used for communicating with the System B equipment.
        /// </summary>
        /// <returns>A <see cref="IPAddress">IPAddress</see> object representing the PC IP address.</returns>
        public virtual IPAddress GetPcIPAddress()
        {
            return myUdpComm.myIpAddress;
        }

        /// <summary>
        /// This method defines the behavior of the program for when the inbound buffer
        /// of data receives new data.
        /// </summary>
        public event InboundBufferChangedHandler InboundBufferChanged;

        /// <summary>
        /// This method handles any new data received from the remote endpoint.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void ReceiveInboundDatagram(Object sender, Communication.UdpComm.DatagramReceivedEventArgs e)
        {
            // The raw packet is parsed twice, first into InboundBuffer and then into Inbound, so
            // subscribers always read a fully parsed Inbound when the event fires.
            InboundBuffer.SetByteArray(myUdpComm.RecDG.GetBytes());
            InboundBuffer.ParseByteArray();
            Inbound.SetByteArray(InboundBuffer.GetBytes());
            Inbound.ParseByteArray();

            if (Inbound.SysCmd == (byte)SystemCommand.SWEEP_IV)
            {
                // The total length is taken from whichever sweep packet came last;
                // ConvertBytesToMeasurementPoints uses it to decide how many 9-byte points to
                // read.
                IV_DataLength = Inbound.DataLength;
                // Each reply packet carries a slice of the sweep; it is copied to IV_CurveData at
                // its DataStartIndex, so packets can arrive in any order. Bytes that would land
                // outside the buffer stop the copy, so a late or oversized packet cannot throw.
                byte[] sweepData = Inbound.GetData();
                int startIndex = (int)Inbound.DataStartIndex;
                for (int i = 0; i < sweepData.Length; ++i)
                {
                    int index = i + startIndex;
                    if (index < 0 || index >= IV_CurveData.Length)
                    {
                        break;
                    }
                    IV_CurveData[index] = sweepData[i];
                }
            }

            if (Inbound.SysCmd == (byte)SystemCommand.DEVICE_REPLY_READY)
            {
                // The first four data bytes of a reply-ready packet are taken as the device's IPv4
                // address, and later commands are sent there. A reply with fewer than 4 bytes
                // leaves the target unchanged.
                byte[] replyData = Inbound.GetData();
                if (replyData != null && replyData.Length >= 4)
                {
                    byte[] temp = new byte[4];
                    for (int i = 0; i < 4; i++)
                    {
                        temp[i] = replyData[i];
                    }
                    myUdpComm.SetSystemAddress(new IPAddress(temp));
                }
            }

            // Echoing the device's RTC here means the next send, which increments RTC, continues
            // from the device's counter instead of a local one.
            Outbound.RTC = Inbound.RTC;
            OnInboundBufferChanged();
        }

        /// <summary>
        /// Reads from the non-volatile memory of the System B.
        /// </summary>
        /// <param name="OutputChannel">The desired output channel between 1 and 8.</param>
        /// <param name="address">The memory address of the data.</param>
        /// <param name="data">An array of <seealso cref="Byte">Bytes</seealso> whose length is the number of bytes to read.</param>
        public void NvmRead(byte OutputChannel, UInt16 address, byte[] data)
        {
            byte[] temp = new byte[3];
            // The byte count is cast to one byte, so a read of more than 255 bytes wraps around.
            // The address is sent high byte first.
            temp[0] = (byte)data.Length;
            temp[1] = (byte)((address >> 8) & 0xff);
            temp[2] = (byte)(address & 0xff);
            Outbound.SetData(temp);
            Outbound.Channel = OutputChannel;
            Outbound.SysCmd = 0xa1;
            SendOutboundDatagram();
        }

        /// <summary>
        /// Writes to the non-volatile memory of the System B.
        /// </summary>
        /// <param name="OutputChannel">The desired output channel between 1 and 8.</param>
        /// <param name="address">The memory address of the data.</param>
        /// <param name="data">An array of <seealso cref="Byte">Bytes</seealso> to write.</param>
        public void NvmWrite(byte OutputChannel, UInt16 address, byte[] data)
        {
            byte[] temp = new byte[3 + data.Length];
            // Layout is length, address high, address low, then the data bytes. As with NvmRead,
            // the length field only holds counts up to 255.
            temp[0] = (byte)data.Length;
            temp[1] = (byte)((address >> 8) & 0xff);
            temp[2] = (byte)(address & 0xff);
            for (int i = 0; i < data.Length; ++i)
            {
                temp[3 + i] = data[i];
            }
            Outbound.SetData(temp);
            Outbound.Channel = OutputChannel;
            Outbound.SysCmd = 0xa9;
            SendOutboundDatagram();
        }

        /// <summary>
        /// This method sends a signal to the System B to assert a voltage on the specified output channel.
        /// </summary>
        /// <param name="OutputChannel">The desired output channel between 1 and 8.</param>
        /// <param name="DacValue">The value of the DAC as a <seealso cref="UInt16" />.</param>
        public void SetOutputVolts(byte OutputChannel, UInt16 DacValue)
        {
            // BitConverter.GetBytes puts the DAC value low byte first here, unlike
            // UpdatePowerSupplies, which sends its DAC high byte first.
            SendCommand(OutputChannel, SystemCommand.SET_V_OUT, BitConverter.GetBytes(DacValue));
        }

        public void GetVoltageAdcReading(byte OutputChannel, byte scale)
        {
            SendCommand(OutputChannel, SystemCommand.READ, new byte[] { 0x5, scale } );
        }

        public static double ConvertAdcReadingToVolts(long adcReading)
        {
            // This maps a 24-bit reading, 0 to 16777215, onto -2.5 to +2.5 V. For example, 8388608
            // gives about 0.0 V and 16777215 gives 2.5 V.
            return ((double)adcReading) / 16777215.0 * 5.0 - 2.5;
        }

        public void GetAmpsAdcReading(byte OutputChannel, byte scale)
        {
            SendCommand(OutputChannel, SystemCommand.READ, new byte[] { 0x4, scale });
        }

        private void SendCommand(byte outputChannel, SystemCommand systemCommand, params byte[] message)
        {
            Outbound.SetData(message);
            Outbound.Channel = outputChannel;
            Outbound.SysCmd = (byte)systemCommand;
            SendOutboundDatagram();
        }

        /// <summary>
        /// This method prepares the discovery data with the addresses of the System B and the PC.
        /// </summary>
        public void SendDiscovery()
        {
            // Both addresses are assumed to be IPv4, 4 bytes each; an IPv6 address would put other
            // bytes in these slots. This method only packs the datagram and sends nothing.
            for (int i = 0; i < 4; ++i)
            {
                DiscoveryDG.IVaddress[i] = GetTargetIPAddress().GetAddressBytes()[i];
                DiscoveryDG.PCaddress[i] = GetPcIPAddress().GetAddressBytes()[i];
            }
            DiscoveryDG.Pack();
        }

        /// <summary>
        /// This method sends a signal to the System B to assert any output voltages.
        /// </summary>
        /// <param name="OutputChannel">The desired output channel between 1 and 8.</param>
        /// <param name="AdjEnable">A <see cref="Boolean">Boolean</see> that represents when the Adj power supply should be enabled.</param>
        /// <param name="FixedEnable">A <see cref="Boolean">Boolean</see> that represents when the Fixed power supply should be enabled.</param>
        /// <param name="NegEnable">A <see cref="Boolean">Boolean</see> that represents when the Negative power supply should be enabled.</param>
        /// <param name="DAC">Specifies the 16-bit value to assert on the Adj output when enabled as a <seealso cref="UInt16" />.</param>
        public void UpdatePowerSupplies(byte OutputChannel, Boolean AdjEnable, Boolean FixedEnable, Boolean NegEnable, UInt16 DAC)
        {
            byte[] cmd = new byte[3];
            cmd[0] = 0;
            // The enable flags go in bits 2, 1 and 0 (Fixed, Adj, Neg). For example, Fixed plus
            // Neg gives 0x05.
            cmd[0] = (byte)(FixedEnable ? 0x4 : 0);
            cmd[0] |= (byte)(AdjEnable ? 0x2 : 0);
            cmd[0] |= (byte)(NegEnable ? 0x1 : 0);
            cmd[1] = (byte)((DAC >> 8) & 0xff);
            cmd[2] = (byte)(DAC & 0xff);
            Outbound.SysCmd = 0x49;
            Outbound.SetData(cmd);
            Outbound.Channel = OutputChannel;
            SendOutboundDatagram();
        }

        /// <summary>
        /// This method asks for the temperature of the specified thermocouple input via the System B.
        /// </summary>
        public void GetTemperature(byte inputTC)
        {
            byte[] data = new byte[1];
            data[0] = inputTC;
            Outbound.SysCmd = 0x64;
            Outbound.SetData(data);
            // Channel 0xff is used for commands that apply to the whole unit rather than to one
            // output; EnterBootload does the same.
            Outbound.Channel = 0xff;
            SendOutboundDatagram();
        }

        /// <summary>
        /// This method asks for the current IV curve via the System B.
        /// </summary>
        /// <param name="channel">The output channel to generate the IV curve from as a <seealso cref="Byte" />.</param>
        /// <param name="start">The start voltage as a <seealso cref="Single" />.</param>
        /// <param name="stop">The stop voltage as a <seealso cref="Single" />.</param>
        /// <param name="step">The voltage steps as a <seealso cref="Single" />.</param>
        /// <param name="integrationOptions">The time of each measurement as a <seealso cref="Byte" />.</param>
        /// <param name="currentCompliance">The maximum current in A that the user wishes as a <seealso cref="Single" />.</param>
        public void SweepIv(byte channel, Single start, Single stop, Single step, Byte integrationOptions, Single currentCompliance)
        {
            // A fresh 900-byte buffer is made for every sweep, so data from an earlier sweep
            // cannot mix into this one. 900 bytes holds at most 100 points of 9 bytes; replies
            // beyond that are dropped by the bounds check in ReceiveInboundDatagram.
            IV_CurveData = new byte[900];
            byte[] data = new byte[17];
            for (int i = 0; i < 4; ++i)
            {
                // BitConverter gives little-endian bytes on Windows, and indexing [3 - i] reverses
                // them, so each float is sent big-endian. The layout is start at 0-3, stop at 4-7,
                // step at 8-11, integration options at 12 and compliance at 13-16, 17 bytes in
                // all.
                data[i] = System.BitConverter.GetBytes(start)[3 - i];
                data[4 + i] = System.BitConverter.GetBytes(stop)[3 - i];
                data[8 + i] = System.BitConverter.GetBytes(step)[3 - i];
                data[13 + i] = System.BitConverter.GetBytes(currentCompliance)[3 - i];
            }
            data[12] = integrationOptions;
            Outbound.SysCmd = 0x54;
            Outbound.SetData(data);
            Outbound.Channel = channel;
            SendOutboundDatagram();
        }

        /// <summary>
        /// This method converts the raw buffer of IV data returned by the System B into a vector of
        /// <see cref="MeasurementPoint">MeasurementPoint</see> objects.
        /// </summary>
        public void ConvertBytesToMeasurementPoints()
        {
            IV_CurvePoints.Clear();
            // Stops at whichever is smaller: the points reported by the device, or the whole
            // points that fit in the buffer. For example, a DataLength of 95 gives 10 points, and
            // the 5 leftover bytes are ignored.
            for (int i = 0; i < IV_DataLength / 9 && 9 * i + 9 <= IV_CurveData.Length; ++i)
            {
                byte[] temp = new byte[9];
                for (int j = 0; j < 9; ++j)
                {
                    temp[j] = IV_CurveData[j + 9 * i];
                }
                MeasurementPoint tPt = new MeasurementPoint(temp);
                IV_CurvePoints.Add(tPt);
            }
        }

        /// <summary>
        /// This method sends a signal to the System B to ask for the current IV data.
        /// </summary>
        public void PhysicalRead(byte channel)
        {
            Outbound.SysCmd = 0x61;
            Outbound.SetData(new byte[0]);
            Outbound.Channel = channel;
            SendOutboundDatagram();
        }

        /// <summary>
        /// Sends a command to the System B defining the beginning of a bootload.
        /// </summary>
        public void EnterBootload()
        {
            // A bootload is refused while the target is still the broadcast address, so it cannot
            // reach every device on the network at once.
            if(myUdpComm.IsBroadcast)
            {
                MessageBox.Show("Set IP address before attempting bootload.");
                return;
            }
            Outbound.SysCmd = 0xfa;
            byte[] data = new byte[1];
            data[0] = 0xa0;
            Outbound.SetData(data);
            Outbound.Channel = 0xff;
            SendOutboundDatagram();
        }
    }
}
