/*
 * Builds one IV channel panel in code. The header holds an enable check box or a plain name label,
 * an id box and three temperature labels; a status line sits under it, then tabs for the tracking
 * graph, the IV curve graph, the analysis grid and, only in engineering mode, a manual sweep
 * panel. The panel reports to its owner through three events and a callback, each carrying the
 * channel number given at construction. Sweep settings live in one parameter set that is mirrored
 * into the sweep controls: the property setter writes them and the getter reads them back. Both
 * skip the controls when the sweep panel was never built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Fenmelin.UI
{
    /// <summary>
    ///   One IV channel on a chamber tab: its DUT id, thermocouple readings, IV status line, tracking
    ///   and IV curve graphs, analysis results and, in engineering mode, a manual IV sweep.
    /// </summary>
    public class IvChannelControl : UserControl
    {
        /// <summary>
        /// Fixes the size of the temperature label array, so any index passed to the thermocouple
        /// methods must be 0 to 2, or an IndexOutOfRangeException follows.
        /// </summary>
        private const int MaxTemperatures = 3;

        public event EventHandler<IvChannelEnabledChangedEventArgs> IvChannelEnabledChanged;
        public event EventHandler<IvChannelExecuteSweepEventArgs> IvChannelExecuteSweep;
        public event EventHandler<IvChannelParametersChangedEventArgs> IvChannelParametersChanged;

        /// <summary>
        ///   Called with the one-based IV channel when the user commits a DUT id or SetDutId is called.
        /// </summary>
        public Action<int, string> DutIdChangedCallback;

        /// <summary>
        /// These three are created in InitializeComponent and stay reachable so the owner can fill
        /// the graphs and the grid.
        /// </summary>
        public DataGridView dataGridViewChannelData;
        public ZedGraphControl graphIvCurve;
        public ZedGraphControl graphTracking;

        /// <summary>
        /// Shown in the header and passed unchanged to every event and to the callback.
        /// </summary>
        private readonly int _channel;
        private readonly Chamber _chamber;
        private CheckBox _checkBoxEnabled;
        private TextBox _textBoxDutId;
        private Label _labelStatus;
        private readonly Label[] _labelTemperatures = new Label[MaxTemperatures];

        private TextBox _textBoxStartVoltage;
        private TextBox _textBoxStopVoltage;
        private TextBox _textBoxStepSize;
        private NumericUpDown _numericUpDownSweepCount;
        private TextBox _textBoxSinkingLimit;
        private TextBox _textBoxSourcingLimit;
        private ComboBox _comboBoxIntegrationTime;
        private CheckBox _checkBoxAutoscale;
        private NumericUpDown _numericUpDownVoltageScale;
        private NumericUpDown _numericUpDownCurrentScale;
        private CheckBox _checkBoxLightsOn;
        /// <summary>
        /// Maps an integration-time label to its position in the combo box; it stays null when
        /// there is no sweep panel.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> _integrationTimeIndices;

        private IvSweepParameterSet _parameterSet = new IvSweepParameterSet();

        public IvChannelControl(int channel, int? dutId, bool allowDisable, bool engineering, bool useSubId,
            Chamber chamber)
        {
            _channel = channel;
            _chamber = chamber;
            // The controls must exist before the property setter runs, because the setter only
            // fills the sweep boxes when they are not null.
            InitializeComponent(dutId, allowDisable, engineering, useSubId);
            IvSweepParameterSet = _parameterSet;
        }

        /// <summary>
        ///   The manual sweep settings. Until first set, they come from the application defaults.
        /// </summary>
        public IvSweepParameterSet IvSweepParameterSet
        {
            get
            {
                // Without a sweep panel the stored set comes back unchanged. Otherwise the boxes
                // are parsed into that same object, so a caller holding it sees the edits, and a
                // bad number throws FormatException.
                if (_textBoxStartVoltage != null)
                    ReadParameterSet();
                return _parameterSet;
            }
            set
            {
                // The control keeps the caller's object itself, not a copy.
                _parameterSet = value;
                // Only a set not yet initialized receives defaults, so a set the user has already
                // configured is never overwritten.
                if (!_parameterSet.HasBeenInitialized)
                    SetDefaultParameters(_parameterSet);
                if (_textBoxStartVoltage != null)
                    WriteParameterSet();
            }
        }

        public void SetDutId(string dutId)
        {
            // Commits straight away, so the callback runs even when the text is unchanged.
            _textBoxDutId.Text = dutId;
            CommitDutId();
        }

        /// <summary>
        ///   Shows one temperature per thermocouple mapped to the DUT, at most three; null shows one.
        /// </summary>
        public void SetNumberOfTemperaturesToDisplay(int[] tcNumbers)
        {
            // For example, two thermocouple numbers show labels 0 and 1 and hide label 2, while
            // five numbers show all three. An empty array gives a count of zero and hides every
            // label.
            int count = tcNumbers == null ? 1 : Math.Min(tcNumbers.Length, MaxTemperatures);
            for (int i = 0; i < MaxTemperatures; i++)
                _labelTemperatures[i].Visible = i < count;
        }

        /// <summary>
        ///   The IV system's status for this channel; may be called from any thread.
        /// </summary>
        public void SetStatusText(string text)
        {
            // BeginInvoke queues the update on the UI thread and returns at once. The other
            // setters touch controls directly, so they must be called on the UI thread.
            if (InvokeRequired)
                BeginInvoke(new Action<string>(SetStatusText), text);
            else
                _labelStatus.Text = text;
        }

        public void SetTCVisible(int index, bool visible)
        {
            _labelTemperatures[index].Visible = visible;
        }

        public void SetTemperature(int index, double temperature, string name)
        {
            // For example, the name TC1 and a reading of 23.456 give "TC1: 23.5 °C". The decimal
            // separator follows the current culture.
            string text = string.Format("{0}: {1:0.0} °C", name, temperature);
            // Repeated equal readings leave the label text untouched.
            if (_labelTemperatures[index].Text != text)
                _labelTemperatures[index].Text = text;
        }

        /// <summary>
        ///   Shows one temperature, in the first thermocouple place.
        /// </summary>
        public void SetTemperature(double temperature, string name)
        {
            SetTemperature(0, temperature, name);
        }

        /// <summary>
        ///   The tracking graph, on which the channel's values are charted over time.
        /// </summary>
        public ZedGraphControl Graph
        {
            get { return graphTracking; }
        }

        public void SetThermocoupleEnabled(int index, bool enabled)
        {
            // Grey marks a disabled thermocouple while its label stays visible.
            _labelTemperatures[index].ForeColor = enabled ? Color.Black : Color.LightGray;
        }

        private void CommitDutId()
        {
            // Does nothing when no callback is set.
            if (DutIdChangedCallback != null)
                DutIdChangedCallback(_channel, _textBoxDutId.Text);
        }

        private void SetDefaultParameters(IvSweepParameterSet set)
        {
            // Without a chamber or its configuration, a new ApplicationConfiguration supplies the
            // values.
            ApplicationConfiguration defaults = _chamber != null && _chamber.ApplicationCofiguration != null
                ? _chamber.ApplicationCofiguration
                : new ApplicationConfiguration();
            set.StartVoltage = defaults.DefaultSweepStartVoltage;
            set.StopVoltage = defaults.DefaultSweepStopVoltage;
            // The step spreads the points across the range: for example, 0 V to 1 V over 100
            // points gives 0.01 V.
            set.StepSize = (defaults.DefaultSweepStopVoltage - defaults.DefaultSweepStartVoltage) / defaults.DefaultSweepPoints;
            set.SinkingLimit = defaults.DefaultSinkingLimit;
            set.SourcingLimit = defaults.DefaultSourcingLimit;
            set.MeasurementTime = defaults.DefaultMeasurementTime;
            set.SweepCount = 1;
            set.Autoscale = true;
            // Setting this flag stops the property setter from applying the defaults again.
            set.HasBeenInitialized = true;
        }

        private void WriteParameterSet()
        {
            _textBoxStartVoltage.Text = _parameterSet.StartVoltage.ToString();
            _textBoxStopVoltage.Text = _parameterSet.StopVoltage.ToString();
            _textBoxStepSize.Text = _parameterSet.StepSize.ToString();
            // The box's minimum is 1, so a zero count is raised to 1. A count above the box's
            // maximum of 1000 would make NumericUpDown throw ArgumentOutOfRangeException, and
            // scales above 255 on the lines below would do the same.
            _numericUpDownSweepCount.Value = Math.Max(1, _parameterSet.SweepCount);
            _textBoxSinkingLimit.Text = _parameterSet.SinkingLimit.ToString();
            _textBoxSourcingLimit.Text = _parameterSet.SourcingLimit.ToString();
            // The stored time is turned back into its label and then into a combo position. A
            // label missing from the map throws KeyNotFoundException.
            _comboBoxIntegrationTime.SelectedIndex =
                _integrationTimeIndices[IvSweepParameterSet.DecodeItegrationTime(_parameterSet.MeasurementTime)];
            _checkBoxAutoscale.Checked = _parameterSet.Autoscale;
            _numericUpDownVoltageScale.Value = _parameterSet.VoltageScale;
            _numericUpDownCurrentScale.Value = _parameterSet.CurrentScale;
            _checkBoxLightsOn.Checked = _parameterSet.AreLightsOn;
        }

        /// <summary>
        ///   Throws FormatException when a number box does not hold a number.
        /// </summary>
        private void ReadParameterSet()
        {
            // Fields are assigned one by one, so if a later box fails to parse, the earlier fields
            // of the set are already overwritten. float.Parse uses the current culture.
            _parameterSet.StartVoltage = float.Parse(_textBoxStartVoltage.Text);
            _parameterSet.StopVoltage = float.Parse(_textBoxStopVoltage.Text);
            _parameterSet.StepSize = float.Parse(_textBoxStepSize.Text);
            _parameterSet.SweepCount = (int) _numericUpDownSweepCount.Value;
            _parameterSet.SinkingLimit = float.Parse(_textBoxSinkingLimit.Text);
            _parameterSet.SourcingLimit = float.Parse(_textBoxSourcingLimit.Text);
            _parameterSet.MeasurementTime =
                IvSweepParameterSet.EncodeIntegrationTime((string) _comboBoxIntegrationTime.SelectedItem);
            _parameterSet.Autoscale = _checkBoxAutoscale.Checked;
            _parameterSet.VoltageScale = (int) _numericUpDownVoltageScale.Value;
            _parameterSet.CurrentScale = (int) _numericUpDownCurrentScale.Value;
            _parameterSet.AreLightsOn = _checkBoxLightsOn.Checked;
        }

        /// <summary>
        /// The property getter runs only when someone subscribes. Its FormatException is caught
        /// here, and in that case the event is never raised.
        /// </summary>
        private void ButtonSweepClick(object sender, EventArgs e)
        {
            try
            {
                if (IvChannelExecuteSweep != null)
                    IvChannelExecuteSweep(this, new IvChannelExecuteSweepEventArgs(_channel, IvSweepParameterSet));
            }
            catch (FormatException ex)
            {
                MessageBox.Show(ex.Message, "Invalid sweep setting");
            }
        }

        /// <summary>
        /// Sends the set read from the boxes together with true to the owner; a bad number is
        /// reported as it is for a sweep.
        /// </summary>
        private void ButtonCopyToAllClick(object sender, EventArgs e)
        {
            try
            {
                if (IvChannelParametersChanged != null)
                    IvChannelParametersChanged(this, new IvChannelParametersChangedEventArgs(true, IvSweepParameterSet));
            }
            catch (FormatException ex)
            {
                MessageBox.Show(ex.Message, "Invalid sweep setting");
            }
        }

        /// <summary>
        /// Runs for any change of the box's state, whether made by the user or by code.
        /// </summary>
        private void CheckBoxEnabledCheckedChanged(object sender, EventArgs e)
        {
            if (IvChannelEnabledChanged != null)
                IvChannelEnabledChanged(this, new IvChannelEnabledChangedEventArgs(_channel, _checkBoxEnabled.Checked));
        }

        #region Designer Code

        /// <summary>
        /// The header names the channel; for example, dutId 5 on channel 2 reads "DUT 5 (IV 2)",
        /// and with no dutId it reads "Channel 2". The enable box starts unticked only for channels
        /// the chamber lists as disabled. Its handler is attached after that initial value is set,
        /// so building the control raises no event. The id box starts with the chamber's id for
        /// this channel, if it has one. The controls are added fill-first and header-last, so
        /// docking puts the header on top and the status line under it, with the tabs taking the
        /// remaining space.
        /// </summary>
        private void InitializeComponent(int? dutId, bool allowDisable, bool engineering, bool useSubId)
        {
            var header = new FlowLayoutPanel {Dock = DockStyle.Top, AutoSize = true, WrapContents = true};
            string channelName = dutId.HasValue
                ? string.Format("DUT {0} (IV {1})", dutId, _channel)
                : "Channel " + _channel;
            if (allowDisable)
            {
                _checkBoxEnabled = new CheckBox
                {
                    Text = channelName,
                    AutoSize = true,
                    Checked = _chamber == null || !_chamber.DisabledChannels.Contains(_channel)
                };
                _checkBoxEnabled.CheckedChanged += CheckBoxEnabledCheckedChanged;
                header.Controls.Add(_checkBoxEnabled);
            }
            else
            {
                header.Controls.Add(new Label {Text = channelName, AutoSize = true, Padding = new Padding(0, 4, 0, 0)});
            }

            header.Controls.Add(new Label {Text = useSubId ? "Sub ID:" : "DUT ID:", AutoSize = true, Padding = new Padding(0, 4, 0, 0)});
            _textBoxDutId = new TextBox {Width = 120};
            if (_chamber != null && _chamber.dutIds.ContainsKey(_channel))
                _textBoxDutId.Text = _chamber.dutIds[_channel];
            // The id is passed on when the user leaves the box or presses Enter, not on every key.
            _textBoxDutId.Leave += (s, e) => CommitDutId();
            _textBoxDutId.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    CommitDutId();
            };
            header.Controls.Add(_textBoxDutId);

            for (int i = 0; i < MaxTemperatures; i++)
            {
                _labelTemperatures[i] = new Label {Text = "? °C", AutoSize = true, Padding = new Padding(0, 4, 0, 0)};
                header.Controls.Add(_labelTemperatures[i]);
            }

            _labelStatus = new Label {Dock = DockStyle.Top, Height = 28, Text = ""};

            graphTracking = new ZedGraphControl {Dock = DockStyle.Fill};
            ReportGenerator.SetupTrackingGraph(graphTracking);
            graphIvCurve = new ZedGraphControl {Dock = DockStyle.Fill};
            dataGridViewChannelData = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                BackgroundColor = Color.White,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };

            var tabs = new TabControl {Dock = DockStyle.Fill};
            tabs.TabPages.Add(Page("Tracking", graphTracking));
            tabs.TabPages.Add(Page("IV Curve", graphIvCurve));
            tabs.TabPages.Add(Page("Analysis", dataGridViewChannelData));
            if (engineering)
                tabs.TabPages.Add(Page("Manual Sweep", BuildSweepPanel()));

            Controls.Add(tabs);
            Controls.Add(_labelStatus);
            Controls.Add(header);
            BackColor = Color.White;
            Size = new Size(400, 300);
        }

        /// <summary>
        /// Wraps one control in a named tab page.
        /// </summary>
        internal static TabPage Page(string text, Control content)
        {
            var page = new TabPage(text);
            page.Controls.Add(content);
            return page;
        }

        /// <summary>
        /// Called only in engineering mode, so outside it every sweep field remains null; the
        /// property checks this through the start voltage box.
        /// </summary>
        private Control BuildSweepPanel()
        {
            var panel = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 4, AutoScroll = true};
            _textBoxStartVoltage = new TextBox();
            _textBoxStopVoltage = new TextBox();
            _textBoxStepSize = new TextBox();
            _numericUpDownSweepCount = new NumericUpDown {Minimum = 1, Maximum = 1000};
            _textBoxSinkingLimit = new TextBox();
            _textBoxSourcingLimit = new TextBox();
            _comboBoxIntegrationTime = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList};
            // Fills the combo box and keeps the label-to-position map that WriteParameterSet
            // needs.
            _integrationTimeIndices = IvSweepParameterSet.InitializeIntegrationTimeComboBox(_comboBoxIntegrationTime);
            _checkBoxAutoscale = new CheckBox {Text = "Autoscale", AutoSize = true};
            _numericUpDownVoltageScale = new NumericUpDown {Maximum = 255};
            _numericUpDownCurrentScale = new NumericUpDown {Maximum = 255};
            _checkBoxLightsOn = new CheckBox {Text = "Lights On", AutoSize = true};
            // The scales are sent only by the engineering ramp, which runs when autoscale is off.
            _checkBoxAutoscale.CheckedChanged += (s, e) =>
                _numericUpDownVoltageScale.Enabled = _numericUpDownCurrentScale.Enabled = !_checkBoxAutoscale.Checked;

            // Each row puts a label and a control into the panel's four columns; the empty label
            // keeps Autoscale in the fourth column.
            AddRow(panel, "Start (V)", _textBoxStartVoltage, "Stop (V)", _textBoxStopVoltage);
            AddRow(panel, "Step (V)", _textBoxStepSize, "Sweeps", _numericUpDownSweepCount);
            AddRow(panel, "Sink Limit (A)", _textBoxSinkingLimit, "Source Limit (A)", _textBoxSourcingLimit);
            AddRow(panel, "Integration", _comboBoxIntegrationTime, "", _checkBoxAutoscale);
            AddRow(panel, "Voltage Scale", _numericUpDownVoltageScale, "Current Scale", _numericUpDownCurrentScale);

            var buttonSweep = new Button {Text = "Sweep", AutoSize = true};
            buttonSweep.Click += ButtonSweepClick;
            var buttonCopy = new Button {Text = "Copy to All Channels", AutoSize = true};
            buttonCopy.Click += ButtonCopyToAllClick;
            // The last row holds the lights box, an empty placeholder label, and the two buttons.
            panel.Controls.Add(_checkBoxLightsOn);
            panel.Controls.Add(new Label());
            panel.Controls.Add(buttonSweep);
            panel.Controls.Add(buttonCopy);
            return panel;
        }

        /// <summary>
        /// Relies on the panel placing controls left to right in order, so four controls make one
        /// row.
        /// </summary>
        private static void AddRow(TableLayoutPanel panel, string label1, Control control1, string label2, Control control2)
        {
            panel.Controls.Add(new Label {Text = label1, AutoSize = true, Anchor = AnchorStyles.Left});
            panel.Controls.Add(control1);
            panel.Controls.Add(new Label {Text = label2, AutoSize = true, Anchor = AnchorStyles.Left});
            panel.Controls.Add(control2);
        }

        #endregion
    }
}
