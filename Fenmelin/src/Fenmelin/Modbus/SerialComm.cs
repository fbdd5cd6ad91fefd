using Fenmelin.Database;
using System;

namespace Fenmelin.Modbus
{
    /// <summary>
    /// Derives from SerialPort but opens a separate inner port, so of the settings made on this
    /// object itself only the baud rate reaches the port that is opened.
    /// </summary>
    class SerialComm : System.IO.Ports.SerialPort
    {
        public enum RtuDataFormat
        {
            EightN1,
            EightN2,
            EightE1,
            EightO1
        }

        RtuDataFormat Format;
        /// <summary>
        /// Modbus slave address; replaced on every Connect call.
        /// </summary>
        private int Address = 1;

        private String sComPort = "COM1";
        private System.IO.Ports.SerialPort sPort;
        /// <summary>
        /// Baud, parity, bits and stop bits are assigned on Connect from this object's baud rate
        /// and the data format given to the constructor.
        /// </summary>
        private int sBaud;
        private System.IO.Ports.Parity sParity;
        private int sBits;
        private System.IO.Ports.StopBits sStopBits;
        private int DATA_PACKETSIZE = 4;

        public SerialComm(string comPort, RtuDataFormat format)
        {
            sComPort = comPort;
            Format = format;
        }

        /// <summary>
        /// Connect to Modbus Device at address using serial settings established in constructor.
        /// </summary>
        public void Connect(string address)
        {
            // Throws FormatException if the text is not an integer.
            Connect(int.Parse(address));
        }
        public void Connect(int address)
        {
            Address = address;
            sBaud = BaudRate;
            sBits = 8;
            sParity = Format == RtuDataFormat.EightE1 ? System.IO.Ports.Parity.Even
                : Format == RtuDataFormat.EightO1 ? System.IO.Ports.Parity.Odd
                : System.IO.Ports.Parity.None;
            sStopBits = Format == RtuDataFormat.EightN2 ? System.IO.Ports.StopBits.Two : System.IO.Ports.StopBits.One;
            // A new port is created on each call, and the previous port is not closed first.
            sPort = new System.IO.Ports.SerialPort(sComPort, sBaud, sParity, sBits, sStopBits);
            sPort.Open();
        }

        public bool Connected()
        {
            if (sPort != null && sPort.IsOpen)
            {
                return true;
            }
            return false;
        }

        public void Disconnect()
        {
            if (sPort != null && sPort.IsOpen)
            {
                // Errors on close are swallowed so Disconnect never throws.
                try
                {
                    sPort.Close();                    
                }
                catch
                {
                }
            }
        }

    }
}
