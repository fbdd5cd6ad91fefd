/*
 * Probes one serial port for an RC18 on a background thread that starts when the dialog is shown,
 * and updates the label and progress bar through BeginInvoke. The search and the form share the
 * found* fields, statusString and two volatile flags. _canceled asks the search to stop. _done is
 * set only after the result is stored, and it lets the dialog close. Callers read the result after
 * the dialog has closed.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Ref_Cell_Client
{
    /// <summary>
    /// The Find button's dialog: looks for an RC18 on one port by asking each Modbus address for
    /// the identity register (1008 = 0x4154) at each baud rate and data format, fastest rate first.
    /// It closes itself when the search ends; the found* fields and statusString hold the result.
    /// </summary>
    public class FindDialog : Form
    {
        public bool foundDevice = false;
        public int foundAddress, foundBaudRateIndex, foundDataFormatIndex;
        public string statusString = "";

        static readonly TimeSpan ProbeTimeout = TimeSpan.FromMilliseconds(50);
        const int MinAddress = 1, MaxAddress = 247, Rates = 4, Formats = 4;

        private readonly string _comPort;
        private readonly int _firstRate, _lastRate, _firstFormat, _lastFormat;
        private volatile bool _canceled = false, _done = false;

        /// <summary>
        /// With allSettings false, only the client's own baud rate and data format are searched.
        /// The client's link is closed first, so the search can use the port.
        /// </summary>
        public FindDialog(ModbusRTUClient client, bool allSettings, string comPort)
        {
            InitializeComponent();
            _comPort = comPort;
            // By default every rate index and every format index is searched.
            _firstRate = 0; _lastRate = Rates - 1; _firstFormat = 0; _lastFormat = Formats - 1;
            if (client != null)
            {
                client.Disconnect();
                if (!allSettings)
                {
                    // If no rate index gives the client's baud rate, the full range of rates
                    // stays.
                    for (int i = 0; i < Rates; i++)
                        if (RefCellMain.getBaudRate(i, Rates) == client.getBaudRate())
                            _firstRate = _lastRate = i;
                    _firstFormat = _lastFormat = (int)client.getDataFormat();
                }
            }
            // The bar moves one step per address probed: all settings give 4 × 4 × 247 = 3952
            // steps, and one setting gives 247. The bar reaches Maximum only when nothing is
            // found.
            progressBar.Maximum = (_lastRate - _firstRate + 1) * (_lastFormat - _firstFormat + 1) * (MaxAddress - MinAddress + 1);
            // The thread starts on Shown, once the window handle exists, because the search's
            // BeginInvoke calls need that handle.
            Shown += (s, e) => new Thread(search) { IsBackground = true }.Start();
            // Closing (Cancel, or the window's close box) stops the search; the search closes the
            // dialog once it has released the port.
            FormClosing += (s, e) =>
            {
                if (!_done)
                {
                    _canceled = true;
                    e.Cancel = true;
                }
            };
        }

        private void search()
        {
            statusString = findDevice();
            _done = true;
            // Close is posted to the UI thread. _done is already true by then, so FormClosing lets
            // the close through.
            BeginInvoke(new Action(Close));
        }

        /// <summary>
        /// Returns the status to show: where the device was found, why the port could not be
        /// used, or that nothing answered.
        /// </summary>
        private string findDevice()
        {
            // Rate indexes run from highest to lowest and formats run in order. A fresh client is
            // opened for each pair, and every address is probed on it.
            for (int rate = _lastRate; rate >= _firstRate; rate--)
            {
                for (int format = _firstFormat; format <= _lastFormat; format++)
                {
                    string settings = string.Format("{0} baud, {1}", RefCellMain.getBaudRate(rate, Rates), RefCellMain.getDataFormatStr(format));
                    ModbusRTUClient client = new ModbusRTUClient(MinAddress, _comPort, RefCellMain.getBaudRate(rate, Rates), RefCellMain.getDataFormat(format));
                    string error;
                    try { error = client.Connect(MinAddress); }
                    catch (Exception e) { error = e.Message; }    // such as a port that is gone
                    // A port that cannot be opened ends the whole search with its error, because
                    // every other setting would use the same port.
                    if (!client.IsConnected())
                        return error;
                    try
                    {
                        for (int address = MinAddress; address <= MaxAddress; address++)
                        {
                            // The flag is checked once per address, so a cancel takes effect after
                            // at most one probe. The finally block still disconnects the client.
                            if (_canceled)
                                return "Search canceled";
                            string searching = "Address " + address + ", " + settings;
                            BeginInvoke(new Action(() => { labelSearch.Text = searching; progressBar.PerformStep(); }));
                            if (answersIdentity(client, address))
                            {
                                foundDevice = true;
                                foundAddress = address;
                                foundBaudRateIndex = rate;
                                foundDataFormatIndex = format;
                                return string.Format("Found RC18 at Modbus address {0}, {1}", address, settings);
                            }
                        }
                    }
                    finally
                    {
                        client.Disconnect();
                    }
                }
            }
            return string.Format("No RC18 found on {0}", _comPort);
        }

        private static bool answersIdentity(ModbusRTUClient client, int address)
        {
            ModbusFrame read = new ModbusFrame(9, FunctionCode.ReadHoldingRegisters);
            read.UnitIdentifier = (byte)address;
            // Reads one holding register starting at 1008, with the address sent high byte first
            // (03 F0) and then a count of 1.
            read.Data = new byte[] { 1008 >> 8, 1008 & 0xFF, 0, 1 };
            ModbusFrame reply = client.SendFrame(read, ProbeTimeout);
            // The reply must carry the probed address and be exactly three bytes long, with the
            // last two matching the identity value high byte first. A null reply counts as no
            // device.
            return reply != null && reply.FunctionCode == FunctionCode.ReadHoldingRegisters && reply.UnitIdentifier == address
                && reply.Data.Length == 3 && reply.Data[1] == 0x41 && reply.Data[2] == 0x54;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelSearch = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.labelSearch.Location = new System.Drawing.Point(12, 12);
            this.labelSearch.Size = new System.Drawing.Size(296, 20);
            this.labelSearch.Text = "Searching...";
            this.progressBar.Location = new System.Drawing.Point(12, 38);
            this.progressBar.Size = new System.Drawing.Size(296, 23);
            this.progressBar.Step = 1;
            this.buttonCancel.Location = new System.Drawing.Point(233, 70);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 105);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find RC18";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button buttonCancel;
    }
}
