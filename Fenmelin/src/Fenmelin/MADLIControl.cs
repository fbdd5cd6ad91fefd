/*
 * Drives ballasts over a 4800-baud, 8N1 serial line by sending four-byte frames built by
 * getMALDICommand. Outgoing frames keep the checksum's high bit clear, and replies are recognised
 * by a set high bit. Every public method except GetBallastStatus returns early unless the
 * constructor opened the port. Writes are paced with 60 ms sleeps, and on/off commands are sent
 * twice. Replies are read either by polling the buffer (GetBallastStatus) or through a
 * DataReceived handler that fills the shared currentData and dataReady fields (getRam). Most
 * exceptions are passed to a new FenmelinException and not rethrown.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;

namespace Fenmelin
{
    public class MADLIControl
    {
        /// <summary>
        /// Stays null after a failed constructor, and _connnected then stays false, which is what
        /// keeps the other methods from touching it.
        /// </summary>
        private SerialPort port;
        private bool _connnected;
        public bool CONNECTED
        {
            get { return _connnected; }
        }

        /// <summary>
        /// Written by madliResponse on the serial event thread and read by getRam on the caller's
        /// thread; dataReady marks that currentData holds a reply frame.
        /// </summary>
        byte[] currentData = new byte[4];
        private bool dataReady;

        /// <summary>
        /// Never throws: on any failure it nulls the port, leaves CONNECTED false and shows an
        /// error box, whose own failure is also caught.
        /// </summary>
        public MADLIControl(string portString)
        {
            try
            {
                port = new SerialPort(portString, 4800, Parity.None, 8, StopBits.One);
                // Makes DataReceived fire only once a whole four-byte frame can be buffered, which
                // madliResponse relies on.
                port.ReceivedBytesThreshold = 4;
                port.Open();
                _connnected = true;
            }
            catch (Exception err)
            {
                new FenmelinException(err);
                port = null;
                try
                {
                    MessageBox.Show("Failed to connect to MADLI Ballast Controller", "Failed Ballast Controller", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception exc)
                {
                    new FenmelinException(exc);
                    port = null;
                }
            }
        }

        /// <summary>
        /// Does nothing when the port is null or already closed.
        /// </summary>
        public void Close()
        {
            if (port != null && port.IsOpen)
            {
                port.Close();
                _connnected = false;
            }
        }

        /// <summary>
        /// The 0.0 dim value is ignored because a non-null direct byte takes precedence in the
        /// three-argument overload.
        /// </summary>
        public void BallastOn(UInt16 address, byte directPower)
        {
            BallastOn(address, 0.0, directPower);
        }

        public void BallastOn(UInt16 address, double dimPercent)
        {
            BallastOn(address, dimPercent, null);
        }

        public void BallastOn(UInt16 address, double dimPercent, byte? direct)
        {
            if (_connnected)
            {
                try
                {
                    // Maps a percentage to a 0–1 fraction, e.g. 60 gives 1.35*60-36 = 45, then
                    // 0.45, then 255*0.45 = 114.75, which Convert.ToByte rounds to 115. Inputs at
                    // or below about 26.7 clamp to 0, and inputs above about 100.7 clamp to 1
                    // (255).
                    dimPercent = 1.35 * dimPercent - 36.0;
                    dimPercent = dimPercent /100;
                    if (dimPercent < 0.0)
                    {
                        dimPercent = 0.0;
                    }
                    if (dimPercent > 1)
                    {
                        dimPercent = 1;
                    }
                    byte dim = direct ?? Convert.ToByte(255 * dimPercent);
                    // The ON frame is written twice with a 60 ms pause after each, so a call
                    // blocks for at least 120 ms.
                    port.Write(getMALDICommand(MADLICOMMAND.ON, address, dim), 0, 4);
                    Thread.Sleep(60);
                    port.Write(getMALDICommand(MADLICOMMAND.ON, address, dim), 0, 4);
                    Thread.Sleep(60);
                }
                catch (Exception err)
                {
                    new FenmelinException(err);
                }
            }
        }

        /// <summary>
        /// Uses the same mapping as BallastOn but with no upper clamp, so a dimPercent above about
        /// 100.7 makes Convert.ToByte throw OverflowException. The catch then sends OFF twice with
        /// data 0.
        /// </summary>
        public void BallastOff(UInt16 address, double dimPercent)
        {
            if (_connnected)
            {
                try
                {
                    dimPercent = 1.35 * dimPercent - 36.0;
                    dimPercent = dimPercent /100;
                    if (dimPercent < 0.0)
                    {
                        dimPercent = 0.0;
                    }
                    port.Write(getMALDICommand(MADLICOMMAND.OFF, address, Convert.ToByte(255.0 * dimPercent)), 0, 4);
                    Thread.Sleep(60);
                    port.Write(getMALDICommand(MADLICOMMAND.OFF, address, Convert.ToByte(255.0 * dimPercent)), 0, 4);
                    Thread.Sleep(60);
                }
                catch (Exception err)
                {
                    new FenmelinException(err);
                    try
                    {
                        port.Write(getMALDICommand(MADLICOMMAND.OFF, address, 0), 0, 4);
                        Thread.Sleep(60);
                        port.Write(getMALDICommand(MADLICOMMAND.OFF, address, 0), 0, 4);
                        Thread.Sleep(60);
                    }
                    catch (Exception exc)
                    {
                        new FenmelinException(exc);
                    }
                }
            }
        }

        public void SetDimDelaySmart(UInt16 address, byte delay)
        {
            // Writes the delay byte to EE location 34 through the locked sequence in SetEEData.
            SetEEData(address, 34, delay);
        }

        public void SetPowerReference(UInt16 address, double power)
        {
            // The cast truncates, e.g. power 100 gives 100/2.45 = 40.8, stored as 40.
            byte storedValue = (byte)((power)/2.45);
            SetEEData(address, 1, storedValue);
        }

        /// <summary>
        /// Sends four single frames in a fixed order: LOCK with 0xAA, the EE location, the data
        /// byte, then LOCK with 0x55. The delay parameter is just the data byte. Write exceptions
        /// are not caught here and reach the caller.
        /// </summary>
        public void SetEEData(UInt16 ballastAddress, byte eeAddress, byte delay)
        {
            if (_connnected)
            {
                port.Write(getMALDICommand(MADLICOMMAND.LOCK, ballastAddress, 0xAA), 0, 4);
                Thread.Sleep(60);
                port.Write(getMALDICommand(MADLICOMMAND.SET_EE_ADDR, ballastAddress, eeAddress), 0, 4);
                Thread.Sleep(60);
                port.Write(getMALDICommand(MADLICOMMAND.SET_EE_DATA, ballastAddress, delay), 0, 4);
                Thread.Sleep(60);
                port.Write(getMALDICommand(MADLICOMMAND.LOCK, ballastAddress, 0x55), 0, 4);
                Thread.Sleep(60);
            }
        }
        /// <summary>
        /// The WRITE_ADDR frame carries newAddress in its address fields, while the final LOCK
        /// still targets the old address. There is no pause after the last write.
        /// </summary>
        public void SetAddressSmart(UInt16 address, UInt16 newAddress)
        {
            if (_connnected)
            {
                port.Write(getMALDICommand(MADLICOMMAND.LOCK, address, 0xAA), 0, 4);
                Thread.Sleep(60);
                port.Write(getMALDICommand(MADLICOMMAND.SET_ADDR, address, 0x55), 0, 4);
                Thread.Sleep(60);
                port.Write(getMALDICommand(MADLICOMMAND.WRITE_ADDR, newAddress, 0x55), 0, 4);
                Thread.Sleep(60);
                port.Write(getMALDICommand(MADLICOMMAND.LOCK, address, 0x55), 0, 4);
            }
        }
        public byte[] GetBallastStatus(UInt16 address, byte location)
        {
            // The command is built before the connection check, so a disconnected call returns
            // four zero bytes.
            byte[] command = getMALDICommand(MADLICOMMAND.GET_RAM, address, location);
            byte[] result = new byte[4];
            if (_connnected)
            {
                // Discards bytes left from earlier traffic so the echo search below starts on
                // fresh data.
                if (port.BytesToRead > 0)
                {
                    try
                    {
                        int count = port.BytesToRead;
                        byte[] junk = new byte[count];
                        port.Read(junk, 0, count);
                    }
                    catch (Exception err)
                    {
                        new FenmelinException(err);
                    }
                }
                port.Write(command, 0, 4);
                try
                {
                    // counter runs 5 down to 0, giving at most six rounds, each starting with a
                    // 100 ms sleep.
                    int counter = 5;
                    while (counter >= 0)
                    {
                        Thread.Sleep(100);
                        counter--;
                        int count = 0;
                        // Spins until the four buffered bytes equal the echoed command frame,
                        // giving up after 300 tries. The loop only sleeps when a read throws.
                        while ((result[0] != command[0]) ||
                            (result[1] != command[1]) ||
                            (result[2] != command[2]) ||
                            (result[3] != command[3]))
                        {
                            try
                            {
                                if (port.BytesToRead >= 4)
                                {
                                    port.Read(result, 0, 4);
                                }
                            }
                            catch (Exception err)
                            {
                                new FenmelinException(err);
                                Thread.Sleep(200);
                            }
                            count++;
                            if (count > 300)
                            {
                                break;
                            }
                        }
                        // Reads four more bytes only once they are buffered, so a missing reply
                        // leaves the checksum unmatched instead of blocking.
                        if (port.BytesToRead >= 4)
                        {
                            port.Read(result, 0, 4);
                        }
                        Thread.Sleep(20);
                        // A reply's checksum is the byte sum of the first three bytes with the
                        // high bit forced on, e.g. 0x10+0x20+0x30 = 0x60 gives 0xE0. Command
                        // frames mask it to 7 bits instead, so an echo never passes this test. The
                        // last read bytes are returned even if no round matched.
                        byte checksum = (byte)((result[0] + result[1] + result[2]) | 0x80);
                        if (checksum == result[3])
                        {
                            break;
                        }
                    }
                }
                catch (Exception err)
                {
                    new FenmelinException(err);
                }
            }
            return result;
        }

        private byte[] getMALDICommand(MADLICOMMAND command, UInt16 address, byte data)
        {
            byte[] result = new byte[4];
            // With a command code of 2, address 0x0123 and data 0x40: byte 0 = 0x10|0x01 = 0x11,
            // byte 1 = 0x23, byte 2 = 0x40, byte 3 = (0x11+0x23+0x40)&0x7F = 0x74. The address's
            // high byte is ORed into the low three bits beside the command code.
            result[0] = (byte)(((byte)command) << 3);
            result[0] |= (byte)(address >> 8);
            result[1] = (byte)(address);
            result[2] = data;
            result[3] = (byte)((result[0] + result[1] + result[2]) & 0x7F);
            return result;
        }

        public MadliResponse getRam(UInt16 ballastAddress, byte ramAddress)
        {
            byte[] command = getMALDICommand(MADLICOMMAND.GET_RAM, ballastAddress, ramAddress);
            if (!_connnected)
            {
                // A null frame yields a response with all fields zero and ChecksumCorrect false.
                return new MadliResponse(null);
            }
            // Removing before adding keeps exactly one subscription even if an earlier call left
            // the handler attached.
            port.DataReceived -= new SerialDataReceivedEventHandler(madliResponse);
            port.DataReceived += new SerialDataReceivedEventHandler(madliResponse);
            // Cleared before the write so a flag left from an earlier reply cannot end the wait
            // early.
            dataReady = false;

            port.Write(command, 0, 4);

            // Waits up to 600 ms, like GetBallastStatus, for the handler to fill currentData; with
            // no reply the response has ChecksumCorrect false.
            DateTime deadline = DateTime.Now.AddMilliseconds(600);
            while (!dataReady && DateTime.Now < deadline)
                Thread.Sleep(1);

            // Detaching stops the handler from consuming bytes that GetBallastStatus later polls
            // for.
            port.DataReceived -= new SerialDataReceivedEventHandler(madliResponse);
            return new MadliResponse(dataReady ? currentData : null);
        }

        public void madliResponse(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial thread. ReceivedBytesThreshold of 4 makes the event fire once
            // four bytes are buffered. The echoed command frame (high bit clear) is skipped.
            while (!dataReady && port.BytesToRead >= 4)
            {
                // Each frame overwrites currentData, so a rejected echo is replaced by the next
                // four bytes. The loop stops at the first frame whose last byte has the high bit
                // set.
                port.Read(currentData, 0, 4);
                if ((currentData[3] & 0x80) != 0)
                {
                    dataReady = true;
                }
            }
        }
    }

    /// <summary>
    /// Splits a four-byte reply into named fields. Null or wrong-length input leaves every field at
    /// its default, so ChecksumCorrect is false.
    /// </summary>
    public class MadliResponse
    {
        public readonly byte state;
        public readonly byte data0;
        public readonly byte data1;
        public readonly byte checksum;
        public readonly bool ChecksumCorrect;

        public MadliResponse(byte[] data)
        {
            if (data != null && data.Length == 4)
            {
                // Bytes are read in frame order: state comes from byte 0 and the
                // checksum from the last byte.
                state = data[0];
                checksum = data[3];
                data1 = data[2];
                data0 = data[1];
                // Byte addition promotes to int, so the & 0xFF reduces the sum to the one-byte
                // checksum that GetBallastStatus also uses.
                ChecksumCorrect = (((state + data0 + data1) | 0x80) & 0xFF) == checksum;
            }
        }
    }
}
