using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using SolreNix.SystemB;
using SolreNix.SystemB.Communication.Data;
using ZedGraph;

namespace Fenmelin.UI
{
    /// <summary>
    ///   IV sweep debugging (ENABLE_IV_SWEEP_DEBUG): lists what the IV tester at one address sends,
    ///   with the text of its debug messages, and plots the last sweep it returned.
    /// </summary>
    public class IvDebugWindow : Form
    {
        private readonly IPAddress _ivAddress;
        private readonly IvSystemListener.IvCommandResponseReceived _responseReceived;
        private TextBox _textBoxLog;
        private ZedGraphControl _graphSweep;
        private const int MaxLogLength = 2000;

        public IvDebugWindow(IPAddress ivAddress, ApplicationConfiguration configuration)
        {
            _ivAddress = ivAddress;
            _responseReceived = ResponseReceived;
            InitializeComponent();
            Load += (s, e) => IvSystemListener.GetInstance(_ivAddress).Subscribe(_ivAddress, _responseReceived);
            FormClosed += (s, e) => IvSystemListener.GetInstance(_ivAddress).Unsubscribe(_ivAddress, _responseReceived);
        }

        /// <summary>
        ///   Runs on the listener's thread.
        /// </summary>
        private void ResponseReceived(CommandResponse response)
        {
            if (response.ReponseData.Count == 0) return;
            CommandDatagram datagram = response.ReponseData[0];
            var command = (SystemCommand) datagram.SysCmd;
            // Heartbeats come every few seconds from every channel and would hide everything else.
            if (command == SystemCommand.HEARTBEAT) return;

            string line = string.Format("{0:HH:mm:ss.fff} ch {1} {2}", DateTime.Now, datagram.Channel + 1, command);
            PointPairList sweep = null;
            switch (command)
            {
                case SystemCommand.DEBUG_MESSAGE:
                    line += ": " + Encoding.ASCII.GetString(response.GetResponseData()).TrimEnd('\0');
                    break;
                case SystemCommand.SET_V_RAMP:
                case SystemCommand.SWEEP_ENG:
                case SystemCommand.INTERVAL_IV:
                    sweep = new PointPairList();
                    foreach (MeasurementPoint point in VoltageRampCommand.ParseResponse(response))
                        sweep.Add(point.Voltage, point.Current);
                    line += string.Format(": {0} points", sweep.Count);
                    break;
                default:
                    line += string.Format(": {0} bytes", response.GetResponseData().Length);
                    break;
            }
            BeginInvoke(new Action(() => ShowResponse(line, sweep, datagram.Channel + 1)));
        }

        private void ShowResponse(string line, PointPairList sweep, int oneBasedChannel)
        {
            // The newest line goes first, as the whole text: appending scrolls the box, and under
            // Mono a scroll waits on the X server for an event that another message loop may take.
            // The whole text is laid out again on each line, so only its newest part is kept: an
            // unbounded log took the main window's loop over by the second run.
            string text = line + Environment.NewLine + _textBoxLog.Text;
            _textBoxLog.Text = text.Length > MaxLogLength ? text.Substring(0, text.LastIndexOf(Environment.NewLine, MaxLogLength)) : text;
            if (sweep == null) return;

            GraphPane pane = _graphSweep.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = string.Format("Channel {0} - {1:HH:mm:ss}", oneBasedChannel, DateTime.Now);
            pane.AddCurve("I", sweep, Color.Blue, SymbolType.Circle);
            _graphSweep.AxisChange();
            _graphSweep.Invalidate();
        }

        #region Designer Code

        private void InitializeComponent()
        {
            _graphSweep = new ZedGraphControl {Dock = DockStyle.Fill};
            _graphSweep.GraphPane.XAxis.Title.Text = "V (V)";
            _graphSweep.GraphPane.YAxis.Title.Text = "I (A)";
            _textBoxLog = new TextBox
            {
                Dock = DockStyle.Bottom,
                Height = 200,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Font = new Font(FontFamily.GenericMonospace, 9)
            };

            Controls.Add(_graphSweep);
            Controls.Add(_textBoxLog);
            Text = "IV Sweep Debug - " + _ivAddress;
            ClientSize = new Size(700, 600);
        }

        #endregion
    }
}
