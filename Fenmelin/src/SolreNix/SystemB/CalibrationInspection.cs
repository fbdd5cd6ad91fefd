/*
 * Shows and edits calibration records held in a channel's non-volatile memory over UDP. The user
 * sets the system address first, which closes the discovery interpreter and builds the blocking
 * interpreter that every read and write uses. Reading pulls the chosen block in pages of up to 64
 * bytes and splits each reply into 8-byte records kept in dataChunks. Each record is listed twice,
 * raw hex on the left and scaled values on the right, row for row. The write buttons send either a
 * stored record or one encoded from the typed measured and truth values, and the preview box shows
 * that encoding as the user types.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using System.Windows.Forms;

namespace SolreNix.SystemB
{
    public partial class CalibrationInspection : Form
    {
        /// <summary>
        /// Used only by the discovery button; bci stays null until an address is set, so reads and
        /// writes need that step first.
        /// </summary>
        CommandInterpreter ci = new CommandInterpreter(20909, 21000);
        IPAddress systemIP;

        BlockingCommandInterpreter bci;

        /// <summary>
        /// Records in read order; index n matches row n of both list boxes, which the write
        /// handlers rely on.
        /// </summary>
        List<byte[]> dataChunks = new List<byte[]>();

        public CalibrationInspection()
        {
            InitializeComponent();

            // Shows channels 1 to 6, while the handlers pass SelectedIndex (0 to 5) as the
            // channel.
            for (int i = 0; i < 6; i++)
                ChannelSelectComboBox.Items.Add(i + 1);

            ChannelSelectComboBox.SelectedIndex = 0;

            // Item order must follow NvmAddresses, since the selected index is used to look up the
            // address.
            CalibrationAddressBox.Items.Add("I0 (0x0100)");
            CalibrationAddressBox.Items.Add("I1 (0x0300)");
            CalibrationAddressBox.Items.Add("I2 (0x0500)");
            CalibrationAddressBox.Items.Add("I3 (0x0700)");
            CalibrationAddressBox.Items.Add("I4 (0x0900)");
            CalibrationAddressBox.Items.Add("I5 (0x0B00)");
            CalibrationAddressBox.Items.Add("I6 (0x0D00)");
            CalibrationAddressBox.Items.Add("I7 (0x0F00)");
            CalibrationAddressBox.Items.Add("V0 (0x1100)");
            CalibrationAddressBox.Items.Add("V1 (0x1300)");
            CalibrationAddressBox.Items.Add("T1 (0x1500)");
        }

        public static void Main()
        {
            CalibrationInspection Prog = new CalibrationInspection();
            Prog.ShowDialog();
        }

        /// <summary>
        /// Block start addresses, 0x200 apart, indexed by CalibrationAddressBox.SelectedIndex.
        /// </summary>
        private static UInt16[] NvmAddresses = { 0x0100, 0x0300, 0x0500, 0x0700, 0x0900, 0x0B00, 0x0D00, 0x0F00, 0x1100, 0x1300, 0x1500 };

        private void SetSystemAddressButton_Click(object sender, EventArgs e)
        {
            // IPAddress.Parse throws FormatException on text that is not an address, before ci is
            // closed or bci replaced.
            systemIP = IPAddress.Parse(SystemAddressBox.Text);
            ci.Close();
            bci = new BlockingCommandInterpreter(systemIP, CommandInterpreter.defaultSystemPort);
        }

        private void ReadCalibrationButton_Click(object sender, EventArgs e)
        {
            dataChunks.Clear();

            short bytesToRead = Convert.ToInt16(BytesToReadBox.Text);

            // One call per 64-byte page plus one; for 100 bytes that is 2 calls, reading 64 then
            // 36.
            UInt16 remainingCalls = (UInt16)(1 + (bytesToRead / 64));
            for (int j = 0; j < remainingCalls; j++)
            {
                Byte thisLength = (bytesToRead < 64) ? (Byte)bytesToRead : (Byte)64;

                // Page j starts 64 * j bytes past the block start, e.g. page 1 of I1 at 0x0340.
                UdpCommand readNvm = new ReadNvmCommand(ChannelSelectComboBox.SelectedIndex, NvmAddresses[CalibrationAddressBox.SelectedIndex] + (64 * j), thisLength);

                byte[] calibrationBytes = bci.Execute(readNvm).GetResponseData();

                // After the 3-byte header each reply is cut into 8-byte records; a shorter tail is
                // zero-padded because chunk starts zeroed, and adding byteCount - 1 plus the
                // loop's own increment moves i just past the copied bytes.
                for (int i = 3; i < calibrationBytes.Length; i++) // skip 3 bytes of return header
                {
                    byte[] chunk = new byte[8];
                    int byteCount = 0;
                    for (; byteCount < 8 && i + byteCount < calibrationBytes.Length; byteCount++)
                    {
                        chunk[byteCount] = calibrationBytes[i + byteCount];
                    }
                    i += (byteCount - 1);
                    dataChunks.Add(chunk);
                }

                bytesToRead -= thisLength;
                if (bytesToRead < 0) break;
            }

            RawBytesBox.Items.Clear();
            CalValuesBox.Items.Clear();
            for (int i = 0; i < dataChunks.Count; i++)
            {
                // display raw bytes
                byte[] chunk = dataChunks[i];
                byte LockByte = chunk[0];
                // Each record is a lock byte, two 24-bit big-endian values and a range byte.
                UInt32 M1Int = ((UInt32)chunk[1] << 16) | ((UInt32)chunk[2] << 8) | (chunk[3]);
                UInt32 M2Int = ((UInt32)chunk[4] << 16) | ((UInt32)chunk[5] << 8) | (chunk[6]);
                byte RangeByte = (chunk[7]);
                RawBytesBox.Items.Add(String.Format("{0:X2}\t{1:X6}\t{2:X6}\t{3:X2}", LockByte, M1Int, M2Int, RangeByte ));

                // display user values
                double M1 = 0.0;
                double M2 = 0.0;
                // Bit 23 marks a negative 24-bit value; filling the top byte sign-extends it, so
                // 0xC00000 becomes 0xFFC00000, which is -4194304 as Int32.
                if ((M1Int & 0x00800000) > 0)
                {
                    M1Int |= 0xFF000000;
                }
                if ((M2Int & 0x00800000) > 0)
                {
                    M2Int |= 0xFF000000;
                }
                // Dividing by 2^23 gives a fraction of full scale: 0x400000 gives 0.5, so M1 is
                // 5.0, and with range byte 2 M2 would be 50.0.
                M1 = ((Int32)M1Int / 8388608.0) * 10.0;
                M2 = ((Int32)M2Int / 8388608.0) * Math.Pow(10.0, RangeByte);
                CalValuesBox.Items.Add(String.Format("{0:0.000000}     {1:0.0000000}", M1, M2));
            }
        }

        private void SendDiscoveryButton_Click(object sender, EventArgs e)
        {
            ci.SendDiscovery();
        }

        /// <summary>
        /// Keeps the two lists on the same row; both hold one entry per record.
        /// </summary>
        private void CalValuesBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RawBytesBox.SelectedIndex = CalValuesBox.SelectedIndex;
        }

        private void RawBytesBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CalValuesBox.SelectedIndex = RawBytesBox.SelectedIndex;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Writes the selected row's bytes to the second record (offset 8), the button's "Cal
            // Position #2", of the chosen block.
            if (RawBytesBox.SelectedIndex < 0) return;
            UdpCommand writeNvm = new WriteNvmCommand(ChannelSelectComboBox.SelectedIndex, NvmAddresses[CalibrationAddressBox.SelectedIndex] + 8, dataChunks[RawBytesBox.SelectedIndex]);

            bci.Execute(writeNvm);
        }

        private void WriteNewValuesButton_Click(object sender, EventArgs e)
        {
            // parse inputs
            double M1d = Convert.ToDouble(NewMeasuredValueBox.Text);
            double M2d = Convert.ToDouble(NewTruthValueBox.Text);

            M1d = 2.5 - M1d;

            UInt32 M1 = (UInt32)(Convert.ToInt32((M1d / 10.0) * 8388608.0) & 0x00FFFFFF);

            byte range = 0;
            if (M2d > 100)
            {
                range = 2;
            }
            else if (M2d > 5)
            {
                range = 1;
            }
            else
            {
                range = 0;
            }

            UInt32 M2 = (UInt32)(Convert.ToInt32((M2d / Math.Pow(10.0, range)) * 8388608.0) & 0x00FFFFFF);

            if (RawBytesBox.SelectedIndex < 0) return;
            // Row n maps to 8 * n bytes into the block, e.g. row 3 of I1 goes to 0x0318. The bytes
            // come from GetNvmBytesFromValues, so they match the preview.
            UdpCommand writeNvm = new WriteNvmCommand(ChannelSelectComboBox.SelectedIndex, NvmAddresses[CalibrationAddressBox.SelectedIndex] + 8 * RawBytesBox.SelectedIndex, GetNvmBytesFromValues());

            bci.Execute(writeNvm);
        }

        private byte[] GetNvmBytesFromValues()
        {
            UInt32 M1, M2;
            byte range;

            // parse inputs
            double M1d = Convert.ToDouble(NewMeasuredValueBox.Text);
            double M2d = Convert.ToDouble(NewTruthValueBox.Text);

            // Example: measured 2.0 gives 0.5, and 0.5 / 10 * 2^23 rounds to 419430, 0x066666; the
            // mask keeps negatives as 24-bit two's complement, matching the sign extension used
            // when reading.
            M1d = 2.5 - M1d;

            M1 = (UInt32)(Convert.ToInt32((M1d / 10.0) * 8388608.0) & 0x00FFFFFF);

            // Picks the smallest power of ten that keeps the scaled truth value within full scale:
            // a size from 100 up uses 1000, from 10 up 100, from 1 up 10.
            if (Math.Abs(M2d) >= 100)
            {
                range = 3;
            }
            else if (Math.Abs(M2d) >= 10)
            {
                range = 2;
            }
            else if (Math.Abs(M2d) >= 1)
            {
                range = 1;
            }
            else
            {
                range = 0;
            }

            // Truth 12.5 takes range 2, so 0.125 * 2^23 is 0x100000; reading it back multiplies by
            // 10^2 to give 12.5 again.
            M2 = (UInt32)(Convert.ToInt32((M2d / Math.Pow(10.0, range)) * 8388608.0) & 0x00FFFFFF);

            // Same layout as the records read back: lock byte zero, M1 and M2 big-endian, then
            // range; the examples above give 00 06 66 66 10 00 00 02.
            return new byte[] { 0x00, (byte)((M1 & 0xFF0000) >> 16), (byte)((M1 & 0x00FF00) >> 8), (byte)(M1 & 0x0000FF),
                                              (byte)((M2 & 0xFF0000) >> 16), (byte)((M2 & 0x00FF00) >> 8), (byte)(M2 & 0x0000FF), range };
        }

        private void NewMeasuredValueBox_TextChanged(object sender, EventArgs e)
        {
            UpdateBytesPreviewBox();
        }

        private void NewTruthValueBox_TextChanged(object sender, EventArgs e)
        {
            UpdateBytesPreviewBox();
        }

        private void UpdateBytesPreviewBox()
        {
            double m1, m2;
            if (double.TryParse(NewMeasuredValueBox.Text, out m1) && double.TryParse(NewTruthValueBox.Text, out m2))
            {
                byte[] bytes = GetNvmBytesFromValues();

                byte LockByte = bytes[0];
                UInt32 M1Int = ((UInt32)bytes[1] << 16) | ((UInt32)bytes[2] << 8) | (bytes[3]);
                UInt32 M2Int = ((UInt32)bytes[4] << 16) | ((UInt32)bytes[5] << 8) | (bytes[6]);
                byte RangeByte = (bytes[7]);

                PreviewBytesBox.Text = String.Format("{0:X2}  {1:X6}    {2:X6}  {3:X2}", LockByte, M1Int, M2Int, RangeByte);
            }
        }
    }
}
