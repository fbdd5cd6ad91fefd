/*
 * Builds one window that sends single System B commands to a tester at a typed IP address and logs
 * one line for each answer. Action makes each command button from a function that sends through
 * Send and formats the parsed result. The buttons sit in _commands, which stays disabled until
 * Connect has created a BlockingCommandInterpreter on CommandPort, so Send always has an
 * interpreter. Connecting again closes the old interpreter first, and closing the window closes
 * the current one. Input boxes are read at click time, so an edit takes effect on the next press.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Fenmelin.UDP_Messaging.UDP_Test;
using SolreNix.SystemB.Communication.Data;

namespace SolreNix.SystemB.Engineering
{
    /// <summary>
    /// Stand-alone engineering window for one IV tester: the user enters the tester's address,
    /// then sends the System B commands that no other window sends and reads each parsed answer in
    /// the log.
    /// </summary>
    public class EngineeringCommandInterface : Form
    {
        public const int CommandPort = 15457;

        private BlockingCommandInterpreter _bci;
        private readonly TextBox _address = new TextBox { Text = "127.0.0.1", Width = 120 };
        /// <summary>
        /// The user sees channels 1 to 6, and the Channel property turns them into 0 to 5 for the
        /// commands.
        /// </summary>
        private readonly NumericUpDown _channel = new NumericUpDown { Minimum = 1, Maximum = 6, Value = 1, Width = 50 };
        private readonly TextBox _log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel _commands = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Enabled = false };

        public EngineeringCommandInterface()
        {
            Text = "System B Engineering Command Interface";
            ClientSize = new Size(900, 620);

            var connect = new Button { Text = "Connect", AutoSize = true };
            connect.Click += (s, e) => Connect();
            var top = Row(new Label { Text = "IV system address:", AutoSize = true, Anchor = AnchorStyles.Left }, _address, connect,
                new Label { Text = "Channel:", AutoSize = true, Anchor = AnchorStyles.Left }, _channel);
            top.Dock = DockStyle.Top;

            var outputVoltage = Field("0.0");
            var enables = new[] { new CheckBox { Text = "Adjustable", AutoSize = true }, new CheckBox { Text = "Fixed", AutoSize = true }, new CheckBox { Text = "Negative", AutoSize = true } };
            var railVoltage = Field("60");
            var adcChip = Field("1");
            var adcBytes = Field("0100");
            var rampStart = Field("0");
            var rampStop = Field("40");
            var rampStep = Field("0.2");
            var rampCompliance = Field("10");
            var integration = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            // The voltage ramp casts the selected index straight to IntegrationOption, so the name
            // at index n must be the one whose value is n.
            integration.Items.AddRange(Enum.GetNames(typeof(IntegrationOption)));
            integration.SelectedIndex = 0;

            // Each Row is one line of controls. The panel stacks the rows top-down without
            // wrapping and scrolls when they do not fit. Battery settings sends two commands in
            // turn.
            _commands.Controls.AddRange(new Control[]
            {
                Row(Action("Software version", () => ReadControllerSoftwareVersion.ParseSoftwareRev(Send(new ReadControllerSoftwareVersion()))),
                    Action("IP address", () =>
                    {
                        CommandResponse r = Send(new ReadIpAddressCommand());
                        // All three values are parsed from the one response.
                        return string.Format("IP {0}, mask {1}, gateway {2}", ReadIpAddressCommand.ParseIpAddress(r), ReadIpAddressCommand.ParseSubnetMask(r), ReadIpAddressCommand.ParseDefaultGateway(r));
                    }),
                    Action("MAC address", () => "MAC " + ReadMacAddressCommand.GetMacString(Send(new ReadMacAddressCommand()))),
                    Action("Controller temperature", () => "Controller board " + ReadContollerBoardTempCommand.ParseResponse(Send(new ReadContollerBoardTempCommand())) + " °C")),
                Row(Action("Thermistor trip points", () =>
                    {
                        CommandResponse r = Send(new GetThermistorTripPointCommand());
                        // Trip points 0 and 1 both come from the one response.
                        return string.Format("Thermistor trip points {0} °C, {1} °C", GetThermistorTripPointCommand.GetThermTripValue(r, 0), GetThermistorTripPointCommand.GetThermTripValue(r, 1));
                    }),
                    Action("Battery settings", () => string.Format("Battery trip point {0} V, recharge below {1} %",
                        GetBatteryTripPointCommand.ParseResponse(Send(new GetBatteryTripPointCommand())),
                        GetBatteryRechargeCapacityCommand.ParseResponse(Send(new GetBatteryRechargeCapacityCommand())))),
                    Action("Reset", () => Status("Reset", Send(new ResetSoftwareCommand())))),
                Row(new Label { Text = "Power supplies:", AutoSize = true, Anchor = AnchorStyles.Left }, enables[0], enables[1], enables[2], new Label { Text = "rail V", AutoSize = true, Anchor = AnchorStyles.Left }, railVoltage,
                    Action("Set supplies", () => Status("Power supplies", Send(new SetPowerSuppliesCommand(enables[0].Checked, enables[1].Checked, enables[2].Checked, Number(railVoltage)))))),
                Row(Action("Output on", () => Status("Output on", Send(new TurnOutputChannelOn(Channel)))),
                    Action("Output off", () => Status("Output off", Send(new TurnOutputChannelOff(Channel)))),
                    new Label { Text = "V", AutoSize = true, Anchor = AnchorStyles.Left }, outputVoltage,
                    Action("Set output voltage", () => Status("Output voltage", Send(new SetOutputVoltageCommand(Channel, Number(outputVoltage)))))),
                Row(Action("Read temperatures", () =>
                    {
                        var t = ReadTemperatureCommand.ParseResponse(Send(new ReadTemperatureCommand(Channel)));
                        // An empty result logs "No temperatures". Otherwise each entry is logged
                        // as its key and its value to two decimals, joined by commas.
                        return t.Count == 0 ? "No temperatures" : string.Join(", ", t.Select(x => x.Key + " " + x.Value.ToString("0.00") + " °C"));
                    }),
                    new Label { Text = "ADC chip", AutoSize = true, Anchor = AnchorStyles.Left }, adcChip, new Label { Text = "bytes (hex)", AutoSize = true, Anchor = AnchorStyles.Left }, adcBytes,
                    Action("ADC direct", () =>
                    {
                        // Splits the text into pairs of hex digits, so "0100" gives the bytes 01
                        // and 00. An odd last digit is dropped. A pair that is not hex throws, and
                        // Action logs that as a failure.
                        byte[] bytes = Enumerable.Range(0, adcBytes.Text.Length / 2).Select(i => Convert.ToByte(adcBytes.Text.Substring(i * 2, 2), 16)).ToArray();
                        // The chip number is parsed as a float and truncated, so "1.9" sends chip
                        // 1. The byte count sent is the length of the array.
                        return "ADC " + AdcDirectCommand.GetDataString(Send(new AdcDirectCommand(Channel, (int)Number(adcChip), bytes.Length, bytes)));
                    })),
                Row(new Label { Text = "Ramp from", AutoSize = true, Anchor = AnchorStyles.Left }, rampStart, new Label { Text = "to", AutoSize = true, Anchor = AnchorStyles.Left }, rampStop,
                    new Label { Text = "step", AutoSize = true, Anchor = AnchorStyles.Left }, rampStep, new Label { Text = "compliance A", AutoSize = true, Anchor = AnchorStyles.Left }, rampCompliance, integration,
                    Action("Voltage ramp", () =>
                    {
                        CommandResponse r = Send(new VoltageRampCommand(Channel, Number(rampStart), Number(rampStop), Number(rampStep), Number(rampCompliance), (IntegrationOption)integration.SelectedIndex));
                        // A non-normal answer is logged with its status and is not parsed.
                        if (r.Status != CommandResponseStatus.Normal) return "Voltage ramp: " + r.Status;
                        List<MeasurementPoint> points = VoltageRampCommand.ParseResponse(r);
                        // Opens the graph without blocking and with this window as its owner. The
                        // title adds 1 back to the channel, so it matches the number entered.
                        new IvGraph(new[] { points }) { Text = "Voltage ramp, channel " + (Channel + 1) }.Show(this);
                        return "Voltage ramp: " + points.Count + " points";
                    }))
            });

            // Panel1 holds the command rows and Panel2 holds the log.
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 330 };
            split.Panel1.Controls.Add(_commands);
            split.Panel2.Controls.Add(_log);
            // The Fill split is added before the Top row, so the row takes the top edge and the
            // split fills what is left.
            Controls.Add(split);
            Controls.Add(top);
        }

        private int Channel { get { return (int)_channel.Value - 1; } }

        private void Connect()
        {
            IPAddress address;
            // Only a literal IP address is accepted; host names are not looked up.
            if (!IPAddress.TryParse(_address.Text.Trim(), out address))
            {
                MessageBox.Show("Enter the IV system's IP address.");
                return;
            }
            if (_bci != null) _bci.Close();
            _bci = new BlockingCommandInterpreter(address, CommandPort);
            _commands.Enabled = true;
            Log("Connected to " + address);
        }

        private CommandResponse Send(UdpCommand command)
        {
            return _bci.Execute(command);
        }

        private static string Status(string what, CommandResponse response)
        {
            // A normal answer gives, for example, "Reset: done". Any other answer gives the label
            // followed by the status name.
            return what + ": " + (response.Status == CommandResponseStatus.Normal ? "done" : response.Status.ToString());
        }

        private void Log(string line)
        {
            _log.AppendText(line + Environment.NewLine);
        }

        private Button Action(string text, Func<string> run)
        {
            var button = new Button { Text = text, AutoSize = true };
            // The handler runs the command on the UI thread and keeps the wait cursor until run
            // returns or throws. Any exception, such as a box that does not parse or a failed
            // send, becomes one log line that starts with the button text, so the window stays
            // usable.
            button.Click += (s, e) =>
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    Log(run());
                }
                catch (Exception ex)
                {
                    Log(text + " failed: " + ex.Message);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            };
            return button;
        }

        private static TextBox Field(string text)
        {
            return new TextBox { Text = text, Width = 60 };
        }

        private static float Number(TextBox box)
        {
            // Uses the invariant culture, so decimals are written with a dot whatever the system
            // locale is.
            return float.Parse(box.Text, CultureInfo.InvariantCulture);
        }

        private static FlowLayoutPanel Row(params Control[] controls)
        {
            // AutoSize without wrapping keeps each row on one line, as wide as its controls.
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The interpreter exists only if Connect has succeeded at least once.
            if (_bci != null) _bci.Close();
            base.OnFormClosed(e);
        }
    }
}
