using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Database;
using SolreNix.SystemB.Communication;
using Fenmelin.PLC;
using Fenmelin.Properties;
using SolreNix.SystemB;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Fenmelin.UI
{
    /// <summary>
    ///   The controls, messages, and logic for all the tabs on the UI.
    ///   Each tab is one IV tracer.
    /// </summary>
    public class SystemsTabPage : TabPage
    {
        #region Variables and constants

        /// <summary>
        ///   The splitter that splits the page into the status page and the view page.
        /// </summary>
        private SplitContainer _mainSplitter;

        /// <summary>
        ///   The bottom splitter that splits the view page between light soaking status and analog input status.
        /// </summary>
        private TableLayoutPanel _chamberStatusPanel;

        private TableLayoutPanel _tablePanel;

        private ChamberStatusPanel _chamberGraph;

        private PictureBox _pictureBoxFenmelinLogo;
        private Label _labelVersion;
        private Label _labelChamberTemperatureHeader;
        private Label _labelLightIntensityHeader;
        private Label _labelUvIntensityHeader;
        private Label _labelUvAccumulationHeader;
        private Label[] _labelAnalogPlcInputsHeader;

        private Label _labelChamberTemperature;
        private Label _labelLightIntensity;
        private Label _labelUvIntensity;
        private Label _labelUvAccumulation;
        private Label[] _labelAnalogPlcInput;
        private System.Windows.Forms.Label _labelIvSystemStatus;

        private System.Windows.Forms.Label _labelSelectedRecipeHeader;
        private System.Windows.Forms.Label _labelCurrentRecipeLoopNumber;

        private System.Windows.Forms.Button _buttonPopulateDutIds;
        private System.Windows.Forms.Label _labelSelectedRecipe;
        private System.Windows.Forms.ComboBox _comboBoxSelectedRecipe;
        private RecipeHolder _recipeHolder;
        private System.Windows.Forms.Button _buttonPlay;
        private System.Windows.Forms.Button _buttonPause;
        private System.Windows.Forms.Button _buttonStop;

        private System.Windows.Forms.Label _labelStatus;

        private System.Windows.Forms.CheckBox ShowCurrentCheckBox;
        private System.Windows.Forms.CheckBox ShowVoltageCheckBox;
        private System.Windows.Forms.CheckBox ShowPowerCheckBox;
        private System.Windows.Forms.CheckBox ShowTemperatureCheckBox;
        private System.Windows.Forms.CheckBox ShowIntensityCheckBox;

        /// <summary>
        ///   The chamber (and all its dependents) that the tab is displaying.
        /// </summary>
        private readonly Chamber _chamber;

        /// <summary>
        ///   The main Images for recipe list
        /// </summary>
        private ImageList _userMainImages;

        /// <summary>
        ///   The MainForm the tab is running under.
        /// </summary>
        private readonly MainForm _mainForm;

        /// <summary>
        ///   The database.
        /// </summary>
        private readonly BaseDb _dl = new DataLayer();

        /// <summary>
        ///   A bit that indicates some chambers have no analog inputs.
        /// </summary>
        private readonly bool _hasAnalogInputs;


        /// <summary>
        ///   A bit that indicates if the current chamber has this value in its database.
        /// </summary>
        private readonly bool _hasLightIntensityInformation = true;

        /// <summary>
        ///   A bit that indicates if the current chamber has this value in its database.
        /// </summary>
        private readonly bool _hasUvIntensityInformation = true;

        /// <summary>
        ///   A bit that indicates if we are in DUT mode or IGNORE_DUT.
        /// </summary>
        public bool IsSystemInDutView = true;

        /// <summary>
        ///   A bit that indicates if the current chamber is essentially hard coded. This means the recipe is selected at the
        ///   HMI.
        /// </summary>
        private readonly bool _isRecipeHmiControlled;

        /// <summary>
        ///   A bit that indicates if the current chamber has the ability to pause.
        /// </summary>
        private readonly bool _canPauseRecipe;

        /// <summary>
        ///   A bit that indicates if the subid is to be used as the dut Id.
        /// </summary>
        private readonly bool _useSubId;

        private bool _isSystemEnabled = true;

        public bool IsSystemEnabled
        {
            get { return _isSystemEnabled; }
        }

        public void SetIsSystemEnabled(bool isEnabled)
        {
            _isSystemEnabled = isEnabled;
            if (isEnabled)
                ForeColor = Color.Black;
            else
                ForeColor = Color.LightGray;
            Invalidate();
            _chamber.IsChamberEnabled = isEnabled;
        }

        /// <summary>
        ///   A bit that indicates if the current chamber has the ability to select a recipe. This is not the case for
        ///   essentially hard coded chambers, where the recipe is selected at the HMI.
        /// </summary>
        private readonly bool _isRecipeSelectedAtHmi;

        /// <summary>
        ///   A bit that indicates if the chamber has one or more analog inputs and what should be displayed.
        /// </summary>
        private readonly int _numberOfAnalogInputs;

        /// <summary>
        ///   The time the currently executing recipe step is running.
        /// </summary>
        private TimeSpan? _currentTaskRunTime;

        /// <summary>
        ///   Thescreen refresh timer.
        /// </summary>
        private Timer _statusTimer;

        /// <summary>
        ///   The number of IV channels the chamber has.
        /// </summary>
        private int _ivChannelCount;

        /// <summary>
        ///   A bit that indicates whether channels can be disabled.
        /// </summary>
        private readonly bool _allowChannelDisabling;

        private readonly bool _enableAutomaticDutIdPopulation;

        /// <summary>
        ///   A mapping of IV channel to IvChannelControl object for layout and updates.
        /// </summary>
        private Dictionary<int, IvChannelControl> _ivChannelControls;

        /// <summary>
        ///   A bit that indicates if the current chamber has this value in its database.
        /// </summary>
        public bool IsSystemInManualMode = false;

        /// <summary>
        ///   A few structures to store information about IV sweep graphs and tracking graphs so we don't have to keep searching
        ///   for them.
        /// </summary>
        private Dictionary<int, ZedGraphControl> _trackingGraphs;

        private Dictionary<int, ZedGraphControl> _ivSweepGraphs;

        /// <summary>
        ///   The IV channel controls as they are laid out on the tab.
        /// </summary>
        private IvChannelControl[,] _channelLayout;

        /// <summary>
        ///   The time at which a delayed recipe start is due.
        /// </summary>
        private DateTime? RecipeStartTime;

        /// <summary>
        ///   A bit that indicates if recipes can be run in a loop.
        /// </summary>
        public bool RecipeLoopingEnabled;

        /// <summary>
        ///   The tasks of the recipe currently shown in the recipe holder.
        /// </summary>
        private List<Task> _currentTaskList;

        private int _currentLoopIndex;

        public Chamber TabChamber
        {
            get { return _chamber; }
        }

        public bool InitializationFinished { get; private set; }

        /// <summary>
        ///   Graph caching
        /// </summary>
        /// <param name="dl"></param>
        /// <param name="ivTestExecutionIds"></param>
        /// <param name="ivResultId"></param>
        /// <param name="command"></param>
        private class IvGraphUpdateData
        {
            public BaseDb Dl;
            public List<int?> IvTestExecutionIds;
            public int IvResultId;
            public SystemCommand Command;
        }

        private ConcurrentDictionary<int, IvGraphUpdateData> _graphCache = new ConcurrentDictionary<int, IvGraphUpdateData>();

        /// <summary>
        ///   Chamber graph caching
        /// </summary>
        /// <param name="dl"></param>
        /// <param name="taskExecutionId"></param>
        private class ChamberGraphUpdateData
        {
            public BaseDb Dl;
            public int? TaskExecutionId;
        }

        private ChamberGraphUpdateData _chamberGraphCache = null;

        /// <summary>
        ///   delegates
        /// </summary>
        private delegate void AlertIv(UdpComm.NetworkSettingsCompatibleResult result);

        public delegate void ClearDataGrid(DataGridView control);

        private delegate void RefreshRecipeStatusCallback(Chamber chamber, int taskNumber, Status currentStatus,
            TimeSpan? runningTime);

        private delegate void SetControlValueCallback(Control oControl, string propName, object propValue);

        public delegate void ResGraph(Control control, ZedGraphControl graph);

        private const string SelectRecipeDropdownString = "<No Recipe Loaded>";

        // The available recipes
        public Image[] RecipeImages;

        #endregion

        #region TAB PAGE CONSTRUCTOR

        public SystemsTabPage(Chamber chamber, MainForm mainForm, bool allowChannelDisabling,
            bool enableAutomaticDutIdPopulation, String databaseConnectionString, bool recipeLoopingEnabled)
        {
            RecipeLoopingEnabled = recipeLoopingEnabled;

            _chamber = chamber;
            _mainForm = mainForm;

            _allowChannelDisabling = allowChannelDisabling;
            _enableAutomaticDutIdPopulation = enableAutomaticDutIdPopulation;

            _hasLightIntensityInformation = chamber.HasLightIntensityInformation;
            _hasUvIntensityInformation = chamber.HasUvInformation;
            _hasAnalogInputs = chamber.HasAnalogInputs;
            _useSubId = chamber.UseSubId;
            _numberOfAnalogInputs = chamber.NumberOfAnalogChannels;

            // If the chamber is a BT Chamber, we can't select recipes or pause, because the
            // actions are controlled by the HMI touch screen we can't reach remotely.
            switch (chamber.PlcType)
            {
                case PlcType.AllenBradley:
                case PlcType.SimulatedAllenBradley:
                    _isRecipeHmiControlled = chamber.IsRecipeHmiControlled;
                    _isRecipeSelectedAtHmi = true;
                    _canPauseRecipe = false;
                    break;
            }

            Text = chamber.ToString();

            // The database and chamber are set up before the controls exist; the recipe combo box
            // is still null here, so the first recipe load only reads the names.
            InitializeProgram(databaseConnectionString);
            // Setup the tab as if you had the hardware for it connected.
            InitializeChamber(chamber.PlcType);


            // Initialize the UI.
            InitializeComponents();

            // The timer starts only after every control it writes to has been built.
            _statusTimer.Start();

            InitializationFinished = true;
        }

        public void debugChannel6()
        {
            // Stops through the same path as the Stop button, which also resets the loop count so
            // the stop is not followed by another loop.
            if (_chamber.isRecipeRunning())
            {
                ButtonStopClicked(null, null);
                MessageBox.Show("Channel 6 Current over limit, recipe was stopped!", "Channel 6 Error");
            }
        }

        #endregion

        /// <summary>
        ///   Sets properties on the control in a thread safe mechanism.
        /// </summary>
        /// <param name="oControl">The control whose properties will be set.</param>
        /// <param name="propName">The name of the property to set.</param>
        /// <param name="propValue">The value to set in to the property.</param>
        private static void SetControlPropertyValue(Control oControl, string propName, object propValue)
        {
            if (oControl.InvokeRequired)
            {
                // Off the UI thread the call is queued with BeginInvoke and the method returns
                // before the value is set.
                SetControlValueCallback d = SetControlPropertyValue;
                oControl.BeginInvoke(d, new[] {oControl, propName, propValue});
            }
            else
            {
                foreach (var propertyInfo in oControl.GetType().GetProperties())
                {
                    if (propertyInfo.Name.ToUpper() == propName.ToUpper())
                    {
                        propertyInfo.SetValue(oControl, propValue, null);
                        oControl.Refresh();
                    }
                }
            }
        }


        /// <summary>
        ///   Gets a start time from the user and start the recipe.
        /// </summary>
        public void HandleProgrmRecipeStartTimeMenuItem()
        {
            var delayedRecipeStart = new DelayedRecipeStart(RecipeStartTime);
            if (delayedRecipeStart.ShowDialog() == DialogResult.OK)
            {
                RecipeStartTime = delayedRecipeStart.StartTime;
            }
        }

        /// <summary>
        ///   Returns the DUT # that an IV Channel is mapped to.
        ///   If an IV Channel is not mapped to a DUT, it will always return the IV Channel (One-Based)
        ///   If an IV Channel is mapped to a DUT, it will return the DUT number the IV Channel is mapped to.
        ///   If -1 is returned, an error occurred.  The IV Channel does not have a mapping but one of the
        ///   other IV channels is mapped to the IV channel in question.
        /// </summary>
        private int IvChannelToDutName(int oneBasedChannel)
        {
            int dut = oneBasedChannel;
            // An explicit mapping wins. With no mapping for this channel, -1 is returned when
            // another channel is already mapped to this number, since using it would show this
            // channel's data under the other channel's control.
            if (TabChamber.IvChannelToDutMapping != null && TabChamber.IvChannelToDutMapping.ContainsKey(oneBasedChannel))
                dut = TabChamber.IvChannelToDutMapping[oneBasedChannel];
            else if (TabChamber.IvChannelToDutMapping.Values.Contains(dut)) //New mappings will be added to src
                return -1;

            return dut;
        }

        /// <summary>
        ///   Display a message - called from the UDPComms to send a message to the loggin tab of a specific IV Channel
        /// </summary>
        /// <param name="oneBasedChannel">A 1 based IV Channel Index</param>
        /// <param name="message">The message to put in the log box</param>
        public void DisplayMessage(int oneBasedChannel, string message)
        {
            // A -1 or an unknown DUT number has no control, so the message is dropped.
            int dut = IvChannelToDutName(oneBasedChannel);
            if (_ivChannelControls.ContainsKey(dut))
                _ivChannelControls[dut].SetStatusText(message);
        }

        public void UpdateRecipeList()
        {
            LoadRecipesFromDatabase();
        }

        /// <summary>
        ///   Alert the user to an IV System communication problem.
        /// </summary>
        public void AlertIvCommsProblem(UdpComm.NetworkSettingsCompatibleResult result)
        {
            // This is called on the receive thread from the IV.
            // CreateGraphics() runs on the UI thread.
            if (InvokeRequired)
                BeginInvoke(new AlertIv(AlertIvCommsProblem), new object[] {result});
            else
                MessageBox.Show(result.Message, "IV Communication Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        /// <summary>
        ///   Track ballast errors breaking channels up into chambers.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> ballastErrors =
            new Dictionary<int, Dictionary<int, string>>();

        public void AlertBallastFailure(int row, int col, string text)
        {
            // Errors are kept per row and per column, and a later report for the same cell
            // replaces the earlier text. The whole table is sent each time, so the main form
            // always sees every error reported so far.
            if (!ballastErrors.ContainsKey(row))
                ballastErrors[row] = new Dictionary<int, string>();

            ballastErrors[row][col] = text;
            _mainForm.AlertBallasts(_chamber, ballastErrors);
        }

        #region Initialization Functions

        /// <summary>
        ///   Connects to the database and attaches the IV UI to the chamber.
        /// </summary>
        private void InitializeProgram(string lightSoakerDatabaseConnectionString)
        {
            // The database must be connected before recipe names are read from it, and both before
            // the chamber is given this tab.
            LoadDatabase(lightSoakerDatabaseConnectionString);
            LoadRecipesFromDatabase();

            _chamber.AttachIvUserInterface(this);
        }

        /// <summary>
        ///   Connects to the database.
        /// </summary>
        private void LoadDatabase(String databaseConnectionString)
        {
            _dl.IntializeDatabaseConnection(databaseConnectionString);
        }

        /// <summary>
        ///   Update Analysis value after the control was dragged in the IV Curve Chart
        /// </summary>
        /// <param name="dl"></param>
        /// <param name="command"></param>
        /// <param name="oneBasedChannel"></param>
        /// <param name="analysisId"></param>
        public void UpdateAnalysis(BaseDb dl, SystemCommand command, int oneBasedChannel, int analysisId)
        {
            if (command == SystemCommand.SET_V_RAMP || command == SystemCommand.INTERVAL_IV)
                ReportGenerator.GenerateAnalysisParameterReport(dl,
                    _ivChannelControls[IvChannelToDutName(oneBasedChannel)].dataGridViewChannelData, analysisId);
        }


        /// <summary>
        ///   Clears the tab graphs.
        /// </summary>
        public void ClearGraphs()
        {
            // The cache is emptied first so a refresh during or after clearing does not redraw old
            // data.
            _graphCache.Clear();
            foreach (IvChannelControl channel in _ivChannelControls.Values)
            {
                channel.graphIvCurve.GraphPane.CurveList.Clear();
                channel.graphTracking.GraphPane.CurveList.Clear();
                channel.graphIvCurve.GraphPane.GraphObjList.Clear();
                channel.graphTracking.GraphPane.GraphObjList.Clear();
                channel.dataGridViewChannelData.Rows.Clear();
                // The grid rows are cleared again through ClearGrid, which is safe to call from
                // other threads.
                ClearGrid(channel.dataGridViewChannelData); //Clears rows and the column headers
                RefreshGraph(this, channel.graphIvCurve);
                RefreshGraph(this, channel.graphTracking);
            }
        }

        /// <summary>
        ///   Causes the graphs to cycle through the refresh process. This is different than the other
        ///   ForceGraphRefresh function which manually specifies the file name to query.
        /// </summary>
        public void ForceGraphRefresh()
        {
            RefreshGraphs(null, null);
        }

        /// <summary>
        ///   Refresh all the graphs on the tab.
        /// </summary>
        /// <param name="sender">The sender of the event. (this tab)</param>
        /// <param name="args">The event args.</param>
        private void RefreshGraphs(object sender, EventArgs args)
        {
            // Chamber Graph
            if (_chamberGraphCache != null)
            {
                UpdateChamberData(_chamberGraphCache.Dl, _chamberGraphCache.TaskExecutionId);
            }

            // IV Graphs
            if (_chamber.HasIvSystem)
            {
                // Each cached channel is redrawn with newData false semantics lost: the public
                // UpdateIvData path stores the entry again with the same values.
                foreach (var channel in _graphCache.Keys)
                {
                    IvGraphUpdateData graphData;
                    if (!_graphCache.TryGetValue(channel, out graphData)) continue;
                    UpdateIvData(graphData.Dl, channel, graphData.IvTestExecutionIds, graphData.IvResultId,
                        graphData.Command);
                }
            }
        }


        private void UpdateChamberData(BaseDb dl, int? taskExecutionId)
        {
            UpdateChamberData(dl, taskExecutionId, true);
        }

        /// <summary>
        ///   Update the chamber charts with the provided ID
        /// </summary>
        private void UpdateChamberData(BaseDb dl, int? taskExecutionId, Boolean newData)
        {
            // A null task id means no run, so all graphs are cleared and the report is drawn for
            // task id 0.
            if (!taskExecutionId.HasValue) ClearGraphs();

            if (newData)
            {
                // Only calls with new data replace the cache; refreshes from RefreshGraphs reuse
                // it unchanged.
                _chamberGraphCache = new ChamberGraphUpdateData() {Dl = dl, TaskExecutionId = taskExecutionId};
            }

            var options = GetDisplayOptions();
            var dictionaryGraph = ReportGenerator.GenerateChamberReport(dl, _chamber, _trackingGraphs,
                options, _chamber.HasAnalogInputs, _chamber.HasUvInformation, options.showTemperature,
                options.showIrradiance, _chamber.HasBallastStatusDatabaseTables, taskExecutionId.GetValueOrDefault());

            foreach (var chamberGraphKey in dictionaryGraph.Keys)
            {
                RefreshGraph(this, dictionaryGraph[chamberGraphKey]);
            }
        }

        /// <summary>
        ///   Update the iv charts under the tab with the data for channel id provided.
        /// </summary>
        /// <param name="ivTestExecutionIds">The id of the test ran for the given chamber.</param>
        /// <param name="ivScanDataId">The scan that was ran during the test.</param>
        /// <param name="oneBasedChannel"></param>
        /// <param name="dl"></param>
        public void UpdateIvData(BaseDb dl, int oneBasedChannel, List<int?> ivTestExecutionIds,
            int ivResultId, SystemCommand command)
        {
            // The IV data comes on the listener's thread. The graphs are built on the UI thread,
            // since ZedGraph measures text as it builds them, and under Mono text measured on two
            // threads at once corrupts the drawing library and freezes the window.
            if (InvokeRequired)
                Invoke(new Action(() => UpdateIvData(dl, oneBasedChannel, ivTestExecutionIds, ivResultId, command, true)));
            else
                UpdateIvData(dl, oneBasedChannel, ivTestExecutionIds, ivResultId, command, true);
        }


        private void UpdateIvData(BaseDb dl, int oneBasedChannel, List<int?> ivTestExecutionIds,
            int ivResultId, SystemCommand command, Boolean newData)
        {
            // A null id list clears every graph on the tab, not only this channel's.
            if (ivTestExecutionIds == null) ClearGraphs();

            if (newData)
            {
                // Only channels 1 through 6 are cached for timed refresh; other channel numbers
                // still draw once below but are never redrawn by RefreshGraphs.
                if (oneBasedChannel > 0 && oneBasedChannel < 7) //bad test file causing graph no to be right
                    _graphCache[oneBasedChannel] = new IvGraphUpdateData()
                    {
                        Dl = dl,
                        IvTestExecutionIds = ivTestExecutionIds,
                        IvResultId = ivResultId,
                        Command = command
                    };
            }

            var options = GetDisplayOptions();
            bool isTrackingGraph = false;
            var title = "";
            // Commands not listed leave isTrackingGraph false, so they are drawn as an IV trace
            // from ivResultId.
            switch (command)
            {
                case SystemCommand.SAMPLE_TRACK:
                    isTrackingGraph = true;
                    title = "SAMPLE";
                    break;

                case SystemCommand.MPP_TRACK:
                    isTrackingGraph = true;
                    title = "MPPT";
                    break;
                case SystemCommand.ISC_TRACK:
                    isTrackingGraph = true;
                    title = "ISC";
                    break;
                case SystemCommand.VOC_TRACK:
                    isTrackingGraph = true;
                    title = "VOC";
                    break;
                case SystemCommand.VOLTAGE_TRACK:
                    isTrackingGraph = true;
                    title = "Fixed Voltage";
                    break;
                case SystemCommand.CURRENT_TRACK:
                    isTrackingGraph = true;
                    title = "Fixed Current";
                    break;
                case SystemCommand.INTERVAL_IV:
                    isTrackingGraph = false;
                    title = "IV Curve";
                    break;
                default:
                    // Unknown IV command.
                    break;
            }

            ZedGraphControl graph = null;
            if (isTrackingGraph)
                graph = ReportGenerator.GenerateTrackingReport(_trackingGraphs, dl, ivTestExecutionIds,
                    options.showVoltage, options.showCurrent, options.showPower,
                    options.showTemperature, options.showIrradiance, title);
            else
                graph = ReportGenerator.GenerateIvTrace(_ivSweepGraphs, dl, ivResultId, true, true);

            if (graph != null)
                RefreshGraph(this, graph);
        }

        /// <summary>
        ///   Creates a small struct filled with all the settings that specify how to update the chamber and iv graphs.
        /// </summary>
        /// <returns>A SystemDisplayOptions struct containing all the settings.</returns>
        public SystemsTabDisplayOptions GetDisplayOptions()
        {
            var displayOptions = new SystemsTabDisplayOptions();
            // Without an IV system the current, voltage and power boxes were never created, so
            // those options keep their default values.
            if (_chamber.HasIvSystem)
            {
                displayOptions.showCurrent = ShowCurrentCheckBox.Checked;
                displayOptions.showVoltage = ShowVoltageCheckBox.Checked;
                displayOptions.showPower = ShowPowerCheckBox.Checked;
            }
            displayOptions.showTemperature = ShowTemperatureCheckBox.Checked;
            displayOptions.showIrradiance = ShowIntensityCheckBox.Checked;
            displayOptions.ChamberViewOptions = _chamberGraph.GetEnabledChamberViewOptions();
            return displayOptions;
        }

        /// <summary>
        ///   Clears the given grid and headers of rows and columns, thread safely.
        /// </summary>
        public void ClearGrid(DataGridView control)
        {
            // Invoke waits until the grid is cleared on the UI thread before returning.
            if (control.InvokeRequired)
            {
                Invoke(new ClearDataGrid(ClearGrid), new object[] {control});
            }
            else
            {
                try
                {
                    control.Rows.Clear();
                }
                catch (Exception ex)
                {
                    // Errors are logged by building the exception object; the grid may be left
                    // partly cleared.
                    new FenmelinException(ex);
                }
            }
        }

        /// <summary>
        ///   This method calls the refresh methode from a graph in an inmediate and thread safe way.
        /// </summary>
        public static void RefreshGraph(Control control, ZedGraphControl graph)
        {
            // A null graph is skipped, so callers need not check the report result.
            if (graph == null) return;

            if (graph.InvokeRequired)
            {
                // Invoke blocks the calling thread until the redraw is done on the UI thread.
                control.Invoke(new ResGraph(RefreshGraph), new object[] {control, graph});
            }
            else
            {
                try
                {
                    // Only graphs with points in the first curve are rescaled; empty graphs are
                    // left as they are so no axis change runs on no data.
                    if (graph.GraphPane.CurveList.Count > 0 && graph.GraphPane.CurveList[0].Points.Count > 0)
                    {
                        graph.AxisChange();
                        graph.Invalidate();
                        graph.RestoreScale(graph.GraphPane);
                    }
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex);
                }
            }
        }

        /// <summary>
        ///   Loads the recipe names into the UI.
        /// </summary>
        private void LoadRecipesFromDatabase()
        {
            try
            {
                // The combo box is null when recipes are chosen at the HMI, and while the
                // constructor runs; then the names are read and ignored.
                List<String> recipeNames = Recipe.GetRecipeNames(_dl, true, true);

                if (_comboBoxSelectedRecipe != null)
                {
                    _comboBoxSelectedRecipe.Items.Clear();

                    // Index 0 is always the placeholder, so selecting it never loads a recipe and
                    // RunRecipe skips it.
                    _comboBoxSelectedRecipe.Items.Add(SelectRecipeDropdownString);
                    foreach (string recipeName in recipeNames)
                        _comboBoxSelectedRecipe.Items.Add(recipeName);
                    // Setting index 0 raises SelectedIndexChanged, which ignores index 0, so a
                    // reload never loads a recipe.
                    _comboBoxSelectedRecipe.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show(ex.Message, @"Error loading Recipes from Database");
            }
        }

        /// <summary>
        ///   A timer callback that does the screen updates.
        /// </summary>
        private void StatusTimerTick(object sender, EventArgs e)
        {
            // The timer runs every 250 ms on the UI thread, so every step here must be quick.
            if (_chamber == null) return;

            _labelChamberTemperature.Text = string.Format("{0:0.0} °C", _chamber.GetAverageTemperature());

            // Taking average or showing sub-id temps for each DUT slot.
            bool[] enabledTcs = _chamber.GetEnabledTcArray();
            // DUT slots 1 to 6 only; a mapping of more than three TCs shows just the first three.
            for (int i = 1; i <= 6; i++)
            {
                if (_ivChannelControls.ContainsKey(i))
                {
                    int[] tcNumbers = new int[1];
                    // With no mapping table, tcNumbers stays a one-element array holding 0, and
                    // TC0 is read for the slot.
                    if (TabChamber.TcChannelToDutMapping != null)
                        if (!_chamber.TcChannelToDutMapping.TryGetValue(i, out tcNumbers))
                            tcNumbers = new int[] {i};

                    for (int j = 0, count = tcNumbers.Length < 3 ? tcNumbers.Length : 3; j < count; j++)
                    {
                        int tcNumber = tcNumbers[j];
                        // A TC number of -1 marks an empty position and hides that temperature.
                        if (tcNumber != -1)
                        {
                            var temperature = _chamber.GetTemperature(string.Format("TC{0}", tcNumber));
                            _ivChannelControls[i].SetTemperature(j, temperature, string.Format("TC{0}", tcNumber));
                            // Set the enabled status.
                            if (enabledTcs.Length > tcNumber - 1 && tcNumber - 1 >= 0)
                                _ivChannelControls[i].SetThermocoupleEnabled(j, enabledTcs[tcNumber - 1]);
                        }
                        else
                        {
                            _ivChannelControls[i].SetTCVisible(j, false);
                        }
                    }
                }
            }

            if (_hasLightIntensityInformation)
            {
                _labelLightIntensity.Text =
                    string.Format("{0:0.0} W/m²", _chamber.GetIntensity());
            }

            if (_hasUvIntensityInformation)
            {
                _labelUvIntensity.Text =
                    string.Format("{0:0.0} W/m²", _chamber.GetIntensity());

                var x = _chamber.GetUvAccumulation();
                _labelUvAccumulation.Text = string.Format("{0:0.000} kWh/m²", x);
            }

            if (_hasAnalogInputs)
            {
                // Expecting one piece of data per AI on the chamber
                var analogInputs = _chamber.GetAnalogPlcInputs(); // returns -1f for null values
                // Labels exist only up to the configured count, so extra inputs from the PLC are
                // not shown, and missing ones keep their last text.
                for (var i = 0; i < analogInputs.Length && i < _numberOfAnalogInputs; i++)
                    _labelAnalogPlcInput[i].Text = string.Format("{0:0.000 V}", _chamber.GetAnalogPlcInputs()[i]);
            }

            if (_chamber.HasIvSystem)
                _labelIvSystemStatus.Text = _chamber.IvStatus;

            _labelStatus.Text = _chamber.GetStatus();
            // Any status other than "Normal" shows the icon at index 0 and puts the status in the
            // tab title; ballast errors are checked only when the status is Normal.
            if (_labelStatus.Text != "Normal")
            {
                String newText = _chamber.Name + " - " + _labelStatus.Text;
                // The title is changed only with the icon; when the icon is already 0, a change in
                // the status text does not reach the title.
                if (ImageIndex != 0 && newText != Text)
                {
                    ImageIndex = 0;
                    Text = newText;
                }
            }
            else
            {
                String badBallasts = _chamber.GetListOfBallastErrors();
                if (badBallasts != null)
                {
                    _labelStatus.Text = badBallasts;
                    Text = _chamber.Name + " - BALLAST ERROR";
                    ImageIndex = 0;
                }
                else
                {
                    if (ImageIndex > -1)
                    {
                        Text = _chamber.Name;
                        ImageIndex = -1;
                    }
                }
            }


            // Check to see if we need to start the recipe.
            if (RecipeStartTime.HasValue)
            {
                // The delayed start fires on the first tick at or after the time, and the time is
                // cleared first so it fires only once.
                if (DateTime.Now >= RecipeStartTime)
                {
                    RecipeStartTime = null;
                    ButtonPlayClicked(null, null);
                }
            }

            _currentTaskRunTime = _chamber.GetTaskRunTime();

            int? taskExecutionId = _chamber.GetCurrentTaskExecutionId();
            // If a recipe hasn't been run, the lastCompletedTaskExecutionId will be null.
            if ((taskExecutionId != null) && (_chamber.HasNewDataForUi()))

                UpdateChamberData(_chamber.Dl, taskExecutionId);
        }

        /// <summary>
        ///   Builds each IV controls and maps out the positions and groupings of all IVs under
        ///   the tab.
        ///   This is was setup for the 3.0 chamber, but extensibility was left so other chambers
        ///   could be hooked into the UI.
        /// </summary>
        private void InitializeIvChannels()
        {
            _ivChannelControls = new Dictionary<int, IvChannelControl>();
            _trackingGraphs = new Dictionary<int, ZedGraphControl>();
            _ivSweepGraphs = new Dictionary<int, ZedGraphControl>();

            // Six channels are always built, whatever the channel count, and each is keyed by its
            // DUT number when mapped, else by its channel number.
            for (var i = 0; i < 6; i++)
            {
                var channel = i + 1;

                int? dutId = null;
                // The mapping tables are read without a null check, so both must exist on the
                // chamber before the tab is built.
                if (TabChamber.IvChannelToDutMapping.ContainsKey(channel))
                    dutId = TabChamber.IvChannelToDutMapping[channel];

                // Two channels mapped to the same DUT number share one key, and the later control
                // replaces the earlier one.
                var keyDut = dutId ?? channel;
                _ivChannelControls[keyDut] = new IvChannelControl(
                    channel,
                    dutId,
                    _allowChannelDisabling,
                    _chamber.HasIvSystem && _chamber.IsInEngineeringMode,
                    _useSubId,
                    _chamber); //Even if IV isn't enabled show the controls - Engineering sets this to True/False outside UI
                _ivChannelControls[keyDut].DutIdChangedCallback = DutIdChanged;
                _ivChannelControls[keyDut].Visible = false;

                _ivChannelControls[keyDut].IvChannelEnabledChanged +=
                    _chamber.IvChannelEnabledChanged;
                _ivChannelControls[keyDut].IvChannelExecuteSweep +=
                    _chamber.ExecuteManualIvSweep;
                _ivChannelControls[keyDut].IvChannelParametersChanged += IvChannelParametersChanged;

                _trackingGraphs[keyDut] = _ivChannelControls[keyDut].graphTracking;
                _ivSweepGraphs[keyDut] = _ivChannelControls[keyDut].graphIvCurve;

                if (TabChamber.TcChannelToDutMapping.ContainsKey(channel))
                {
                    var tempNums = TabChamber.TcChannelToDutMapping[channel];
                    _ivChannelControls[keyDut].SetNumberOfTemperaturesToDisplay(tempNums);
                }
                else
                {
                    _ivChannelControls[keyDut].SetNumberOfTemperaturesToDisplay(null);
                }
            }
            // Key 0 holds the chamber graph so tracking reports can reach it with the channel
            // graphs; DUT keys therefore must not be 0.
            _trackingGraphs[0] =  _chamberGraph.GraphControl;

            // Laying out needs _tablePanel and _chamberGraph, so this runs after
            // InitializeComponents has made them.
            PositionIvChannels();
        }

        public void IvChannelParametersChanged(object sender, IvChannelParametersChangedEventArgs e)
        {
            // Each control gets its own clone, so editing one channel later does not change the
            // others.
            if (e.CopyToAllChannels)
            {
                foreach (var ivChannelControl in _ivChannelControls.Values)
                {
                    ivChannelControl.IvSweepParameterSet = e.ParameterSet.Clone();
                }
            }
        }

        /// <summary>
        ///   Callback for the event which fires when a DutId textbox for one of the IV Channels changes.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="dutId"></param>
        private void DutIdChanged(int channel, String dutId)
        {
            _chamber.DutIdChanged(channel, dutId);
        }

        /// <summary>
        ///   Organizes all the IV controls on the tab, based on the IvChannelControl.
        ///   WARNING: Must be run on the GUI thread.
        /// </summary>
        private void PositionIvChannels()
        {
            // A chamber without IV channels keeps an empty table panel.
            if (_ivChannelCount <= 0) return;

            if (_chamber.ChannelLayout != null)
            {
                var layout = _chamber.ChannelLayout;

                int rowcount = layout.Count();
                int colcount = 0;
                if (rowcount > 0)
                {
                    // Column count is taken from the first row, so a shorter later row fails on
                    // its index and a longer one has cells left out.
                    colcount = layout[0].Count();
                }
                _channelLayout = new IvChannelControl[rowcount, colcount];
                _tablePanel.RowCount = (rowcount);
                _tablePanel.ColumnCount = (colcount);

                
                // All controls are made visible and docked here, even ones that the layout does
                // not place.
                foreach (var channel in _ivChannelControls.Values)
                {   //init so that we can get overlap		
                    channel.Visible = true;
                    channel.Location = new System.Drawing.Point(0, 0);
                    channel.Dock = DockStyle.Fill;
                }
                for (int i = 0; i < rowcount; i++)
                {
                    // Every row and column gets 50 percent, which sizes evenly only as relative
                    // weights across the table.
                    _tablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
                    for (int j = 0; j < colcount; j++)
                    {
                        if (i == 0)
                            _tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
                        // Each layout entry must be a key of the control dictionary, which is the
                        // DUT number for mapped channels.
                        _channelLayout[i, j] = _ivChannelControls[layout[i][j]];
                        _tablePanel.Controls.Add(_ivChannelControls[layout[i][j]], j, i);
                    }
                }
            }
        }

        #endregion

        #region UI COMPONENT DESIGNER

        public void ViewChanged(bool chamberView)
        {
            // Only one view is shown in the lower panel at a time; the other stays built and keeps
            // its data.
            _mainSplitter.Panel2.Controls.Clear();
            if (chamberView)
            {
                _mainSplitter.Panel2.Controls.Add(_chamberGraph);
            }
            else
            {
                _mainSplitter.Panel2.Controls.Add(_tablePanel);
            }
        }

        /// <summary>
        ///   Builds the UI under the tab.
        ///   WARNING: This must be on the GUI thread.
        /// </summary>
        private void InitializeComponents()
        {
            _mainSplitter = new SplitContainer();

            _chamberStatusPanel = new TableLayoutPanel();
            _tablePanel = new TableLayoutPanel();
            // The chamber graph must exist before InitializeIvChannels, which puts its graph under
            // key 0.
            _chamberGraph = new ChamberStatusPanel(_chamber, ForceGraphRefresh);
            _chamberGraph.Dock = DockStyle.Fill;

            _mainSplitter.Panel1.Controls.Add(_chamberStatusPanel);
            _mainSplitter.Panel2.Controls.Add(_tablePanel);

            _mainSplitter.Dock = DockStyle.Fill;
            _chamberStatusPanel.Dock = DockStyle.Fill;
            _tablePanel.Dock = DockStyle.Fill;

            var labelFont = new Font("Rockwell", 10, FontStyle.Regular, GraphicsUnit.Point, ((Byte) (0)));

            AutoScroll = true;
            AutoScrollMinSize = new Size(800, 400);
            BackColor = Color.White;

            // Built here but started only at the end of the constructor, after everything below is
            // made.
            _statusTimer = new Timer {Interval = 250};
            _statusTimer.Tick += StatusTimerTick;
            Controls.Add(_mainSplitter);
            // The status column keeps 245 pixels while the window resizes, since Panel1 is fixed.
            _mainSplitter.SplitterDistance = 245;
            _mainSplitter.FixedPanel = FixedPanel.Panel1;
            // Status controls stack in the order they are added, so this order is the order on
            // screen.
            AddLogo();
            AddVersion(labelFont);
            AddTemperatureInformation(labelFont);
            AddLightIntensityInformation(labelFont);
            AddUvIntensityInformation(labelFont);
            AddAnalogInputs(labelFont);
            AddIvSystemStatusLabel(labelFont);
            AddRalmeRelDutIdPopulation(labelFont);
            AddRecipeHolder(labelFont);
            AddRecipeControlButtons(8);
            AddStatusLabel();
            AddGraphingOptions(8);

            // The channel count must be set before InitializeIvChannels, which skips layout when
            // it is zero or less.
            _ivChannelCount = _chamber.IvSystemChannelCount;
            InitializeIvChannels();

            // The status images are built last; a recipe change before this point would find no
            // image list.
            BuildRecipeImages();
        }

        private void AddStatusControl(Control control)
        {
            AddStatusControl(control, false);
        }

        private void AddStatusControl(Control control, bool isFill)
        {
            _chamberStatusPanel.Controls.Add(control);
            // Each control adds one row style; the one filling row takes the remaining height.
            _chamberStatusPanel.RowStyles.Add(isFill
                ? new RowStyle(SizeType.Percent, 100)
                : new RowStyle());
        }

        private void AddLogo()
        {
            _pictureBoxFenmelinLogo =
                new PictureBox
                {
                    BackgroundImage = Resources.FENMELIN_Gradient_1_Color_RGB,
                    BackgroundImageLayout = ImageLayout.Zoom,
                    Dock = DockStyle.Top,
                    TabStop = false
                };
            AddStatusControl(_pictureBoxFenmelinLogo);
        }

        private void AddVersion(Font font)
        {
            _labelVersion = new Label();
            _labelVersion.Font = font;
            _labelVersion.Text = FenmelinVersion.GetVersion();
            _labelVersion.Dock = DockStyle.Top;
            AddStatusControl(_labelVersion);
        }

        private void AddTemperatureInformation(Font font)
        {
            var chamberStatus = new ChamberStatus(font, DockStyle.Top);
            _labelChamberTemperatureHeader = chamberStatus.HeaderLabel;
            _labelChamberTemperatureHeader.Text = "Temp (avg)";

            _labelChamberTemperature = chamberStatus.ValueLabel;
            _labelChamberTemperature.Text = "? °C";

            AddStatusControl(chamberStatus);
        }

        private void AddLightIntensityInformation(Font font)
        {
            if (_hasLightIntensityInformation)
            {
                var chamberStatus = new ChamberStatus(font, DockStyle.Top);
                _labelLightIntensityHeader = chamberStatus.HeaderLabel;
                _labelLightIntensityHeader.Text = "Light Int.";

                _labelLightIntensity = chamberStatus.ValueLabel;
                _labelLightIntensity.Text = "0 W/m²";

                AddStatusControl(chamberStatus);
            }
        }

        private void AddUvIntensityInformation(Font font)
        {
            if (_hasUvIntensityInformation)
            {
                var chamberStatus = new ChamberStatus(font, DockStyle.Top);
                _labelUvIntensityHeader = chamberStatus.HeaderLabel;
                _labelUvIntensityHeader.Text = "UV Intensity";

                _labelUvIntensity = chamberStatus.ValueLabel;
                _labelUvIntensity.Text = "0 W/m²";

                AddStatusControl(chamberStatus);

                var chamberStatus2 = new ChamberStatus(font, DockStyle.Top);
                _labelUvAccumulationHeader = chamberStatus2.HeaderLabel;
                _labelUvAccumulationHeader.Text = "UV Accumulation";

                _labelUvAccumulation = chamberStatus2.ValueLabel;
                _labelUvAccumulation.Text = "0 kWh/m²";

                AddStatusControl(chamberStatus2);
            }
        }

        private void AddAnalogInputs(Font font)
        {
            // A count of zero makes empty arrays, so no labels are added.
            _labelAnalogPlcInput = new Label[_numberOfAnalogInputs];
            _labelAnalogPlcInputsHeader = new Label[_numberOfAnalogInputs];
            for (var i = 0; i < _numberOfAnalogInputs; i++)
            {
                var chamberStatus = new ChamberStatus(font, DockStyle.Top);
                _labelAnalogPlcInputsHeader[i] = chamberStatus.HeaderLabel;
                _labelAnalogPlcInputsHeader[i].Text = "Analog Input " + (i + 1);

                _labelAnalogPlcInput[i] = chamberStatus.ValueLabel;
                _labelAnalogPlcInput[i].Text = "0.0 V";

                AddStatusControl(chamberStatus);
            }
        }

        private void AddIvSystemStatusLabel(Font font)
        {
            if (_chamber.HasIvSystem)
            {
                _labelIvSystemStatus = new Label
                {
                    Font = font,
                    AutoSize = true,
                    TabIndex = 29,
                    Text = "IV Not Connected",
                    Dock = DockStyle.Top,
                    TextAlign = ContentAlignment.TopCenter
                };

                AddStatusControl(_labelIvSystemStatus);
            }
        }

        private void AddRalmeRelDutIdPopulation(Font font)
        {
            if (_enableAutomaticDutIdPopulation)
            {
                _buttonPopulateDutIds = new Button
                {
                    Text = "Populate SubIDs",
                    Font = font,
                    Margin = new Padding(10),
                    Dock = DockStyle.Top
                };

                AddStatusControl(_buttonPopulateDutIds);

                _buttonPopulateDutIds.Click += ButtonPopulateDutIdsClicked;
            }
        }

        private void AddRecipeHolder(Font font)
        {
            _labelSelectedRecipeHeader = new Label
            {
                AutoSize = true,
                Size = new Size(89, 13),
                Text = "Selected Recipe:",
                Dock = DockStyle.Top,
                Visible = true,
                Font = font
            };
            AddStatusControl(_labelSelectedRecipeHeader);

            // Chambers choosing recipes at the HMI show the recipe name read only; all others get
            // a combo box.
            if (_isRecipeSelectedAtHmi)
            {
                _labelSelectedRecipe = new Label
                {
                    AutoSize = true,
                    Size = new Size(213, 13),
                    Visible = true,
                    Text = "None",
                    Dock = DockStyle.Top,
                    Font = font,
                    TextAlign = ContentAlignment.TopLeft
                };
                AddStatusControl(_labelSelectedRecipe);
            }
            else
            {
                _comboBoxSelectedRecipe = new ComboBox
                {
                    FormattingEnabled = true,
                    Size = new Size(213, 21),
                    Dock = DockStyle.Top,
                    Visible = true,
                };
                _comboBoxSelectedRecipe.SelectedIndexChanged += ComboBoxCurrentRecipeSelectedIndexChanged;
                AddStatusControl(_comboBoxSelectedRecipe);
            }

            // The loop label exists only when looping is on, and the loop code only touches it
            // then.
            if (RecipeLoopingEnabled)
            {
                _labelCurrentRecipeLoopNumber = new Label
                {
                    AutoSize = true,
                    Size = new Size(213, 13),
                    Visible = true,
                    Text = "",
                    Dock = DockStyle.Top,
                    Font = font,
                    TextAlign = ContentAlignment.TopRight
                };
                AddStatusControl(_labelCurrentRecipeLoopNumber);
            }

            _recipeHolder = new RecipeHolder(_chamber)
            {
                Size = new Size(213, 266),
                Dock = DockStyle.Fill
            };
            AddStatusControl(_recipeHolder, true);
        }

        private void AddRecipeControlButtons(int yMargin)
        {
            // player buttons
            var buttonContainer = new TableLayoutPanel();
            buttonContainer.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

            // HMI-controlled chambers get no play, pause or stop buttons.
            if (!_isRecipeHmiControlled)
            {
                _buttonStop = new Button
                {
                    BackgroundImage = Resources.stop,
                    BackgroundImageLayout = ImageLayout.Zoom,
                    Size = new Size(43, 32),
                    UseVisualStyleBackColor = true,
                    Visible = true,
                    Anchor = AnchorStyles.None
                };
                // Stop goes in column 2 when pause takes column 1, and in column 1 otherwise, so
                // play stays in column 0.
                buttonContainer.Controls.Add(_buttonStop, _canPauseRecipe ? 2 : 1, 0);
                _buttonStop.Click += ButtonStopClicked;

                if (_canPauseRecipe)
                {
                    _buttonPause = new Button
                    {
                        BackgroundImage = Resources.pause,
                        BackgroundImageLayout = ImageLayout.Zoom,
                        Size = new Size(42, 31),
                        UseVisualStyleBackColor = true,
                        Visible = true,
                        Anchor = AnchorStyles.None
                    };

                    _buttonPause.Click += ButtonPauseClicked;

                    buttonContainer.Controls.Add(_buttonPause, 1, 0);
                }

                _buttonPlay = new Button
                {
                    BackgroundImage = Resources.forward,
                    BackgroundImageLayout = ImageLayout.Zoom,
                    Size = new Size(45, 31),
                    UseVisualStyleBackColor = true,
                    Visible = true,
                    Anchor = AnchorStyles.None
                };
                buttonContainer.Controls.Add(_buttonPlay, 0, 0);
                buttonContainer.Height = _buttonPlay.Height + 2*yMargin;

                _buttonPlay.Click += ButtonPlayClicked;

                // Columns split evenly: three of 33.3 percent with pause, two of 50 without.
                for (var i = 0; i < (_canPauseRecipe ? 3 : 2); i++)
                    buttonContainer.ColumnStyles.Add(
                        new ColumnStyle(SizeType.Percent, _canPauseRecipe ? 33.3f : 50));

                buttonContainer.Dock = DockStyle.Top;

                AddStatusControl(buttonContainer);
            }
        }

        private void AddStatusLabel()
        {
            _labelStatus = new Label
            {
                AutoSize = true,
                Location = new Point(7, 0),
                Size = new Size(40, 13),
                Dock = DockStyle.Top,
                Text = "Status:"
            };
            AddStatusControl(_labelStatus);
        }

        private void AddGraphingOptions(int yMargin)
        {
            if (_chamber.HasIvSystem)
            {
                // These three boxes exist only with an IV system, and every later use checks the
                // same flag.
                ShowCurrentCheckBox = new CheckBox();
                ShowVoltageCheckBox = new CheckBox();
                ShowPowerCheckBox = new CheckBox();
            }
            ShowTemperatureCheckBox = new CheckBox();
            ShowIntensityCheckBox = new CheckBox();

            var panel = new Panel {Dock = DockStyle.Top};

            var y = yMargin;
            var modeLabel = new Label();
            modeLabel.Location = new Point(20, y);
            modeLabel.Text = "Tracking Mode Display Options:";
            modeLabel.Size = new Size(200, modeLabel.Size.Height);
            panel.Controls.Add(modeLabel);
            y += modeLabel.Size.Height;
            if (_chamber.HasIvSystem)
            {
                ShowCurrentCheckBox.Location = new Point(20, y);
                ShowCurrentCheckBox.Text = "Current";
                ShowCurrentCheckBox.CheckedChanged += RefreshGraphs;
                panel.Controls.Add(ShowCurrentCheckBox);

                ShowVoltageCheckBox.Location = new Point(20 + ShowCurrentCheckBox.Width, y);
                ShowVoltageCheckBox.Text = "Voltage";
                ShowVoltageCheckBox.CheckedChanged += RefreshGraphs;
                panel.Controls.Add(ShowVoltageCheckBox);

                y += ShowVoltageCheckBox.Size.Height;
                ShowPowerCheckBox.Location = new Point(20, y);
                ShowPowerCheckBox.Text = "Power";
                ShowPowerCheckBox.CheckedChanged += RefreshGraphs;
                panel.Controls.Add(ShowPowerCheckBox);
                y += ShowPowerCheckBox.Size.Height;

                // Setting Checked after the handlers are attached calls RefreshGraphs; the cache
                // is empty then, so nothing is drawn.
                ShowCurrentCheckBox.Checked = true;
                ShowVoltageCheckBox.Checked = true;
                ShowPowerCheckBox.Checked = true;
            }
            else
            {
                // Without an IV system temperature and intensity are on by default; with one they
                // start off.
                ShowTemperatureCheckBox.Checked = true;
                ShowIntensityCheckBox.Checked = true;
            }

            ShowTemperatureCheckBox.Location = new Point(20, y);
            ShowTemperatureCheckBox.Text = "Temperature";
            ShowTemperatureCheckBox.CheckedChanged += RefreshGraphs;
            panel.Controls.Add(ShowTemperatureCheckBox);

            ShowIntensityCheckBox.Location = new Point(20 + ShowTemperatureCheckBox.Size.Width, y);
            ShowIntensityCheckBox.Text = "Intensity";
            ShowIntensityCheckBox.CheckedChanged += RefreshGraphs;
            panel.Controls.Add(ShowIntensityCheckBox);

            AddStatusControl(panel);
        }

        #endregion COMPONENT DESIGNER

        #region Communication functions

        public void SetChannelDutId(int oneBasedChannel, string dutId)
        {
            // The channel number is used as a key directly, so for a mapped channel it must be the
            // DUT number.
            _ivChannelControls[oneBasedChannel].SetDutId(dutId);
        }

        #endregion

        #region SYSTEM INTERFACE

        /// <summary>
        ///   This will attach everything to the screen and prepare for run time, including
        ///   connecting to the PLC.
        ///   Data available at run time is not guaranteed until this function is called.
        /// </summary>
        private void InitializeChamber(PlcType plcType)
        {
            _chamber.SetDataStore(_dl);
            // The chamber gets the data store before it connects, and the recipe event is hooked
            // before any controls exist.
            _chamber.Connect();
            _chamber.RecipeChange += RecipeChange;

            // Only a real Allen-Bradley PLC gets the main form's update callback; the simulated
            // one does not.
            if (plcType == PlcType.AllenBradley)
            {
                AbMl1400Chamber abPlc = _chamber.GetAbPlc();
                abPlc.updateLoopCallback = _mainForm.CycleRsLinx;
            }
        }

        private void ComboBoxCurrentRecipeSelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedComboBoxIndex = _comboBoxSelectedRecipe.SelectedIndex;
            // Index 0 is the placeholder and never loads a recipe.
            if (selectedComboBoxIndex > 0)
                //Still not optimal solution, to wait some time for the talk with plc to complete.
                _chamber.LoadRecipe(_comboBoxSelectedRecipe.Items[selectedComboBoxIndex].ToString());
        }

        /// <summary>
        ///   This function updates the recipe status thread safely. 
        /// </summary>
        /// <param name="chamber"></param>
        /// <param name="taskNumber"></param>
        /// <param name="currentStatus"></param>
        /// <param name="runningTime"></param>
        private void RefreshRecipeStatus(Chamber chamber, int taskNumber, Status currentStatus, TimeSpan? runningTime)
        {
            // A negative task number means there is no current step, and nothing in the grid is
            // touched.
            if (taskNumber < 0) return;

            // The chamber raises RecipeChange from its own thread; BeginInvoke queues the update
            // on the UI thread and returns at once, so the caller never waits on the grid.
            if (_recipeHolder.InvokeRequired)
            {
                RefreshRecipeStatusCallback d = RefreshRecipeStatus;
                BeginInvoke(d, new object[] {chamber, taskNumber, currentStatus, runningTime});
            }
            else
            {
                try
                {

                    if (chamber != null)
                    {
                        // The running-time column is shown only while a run time is known.
                        _recipeHolder.Columns[2].Visible = runningTime.HasValue;

                        List<Task> newStepsList = chamber.GetCurrentRecipeTasks();

                        // Load the recipe name into the TextBox.
                        if (_labelSelectedRecipe != null)
                            _labelSelectedRecipe.Text = chamber.GetCurrentRecipeName();

                        // First check to see if the recipe changed, and if it did, clear the table and add new steps.
                        if (newStepsList != _currentTaskList)
                        {
                            // Rows are rebuilt only when the task list object differs from the
                            // last one seen, which keeps the status icons and timers in place
                            // between refreshes of the same recipe.
                            _recipeHolder.Rows.Clear();
                            foreach (Task t in newStepsList)
                            {
                                int addedRow = _recipeHolder.Rows.Add();
                                _recipeHolder[0, addedRow] =
                                    new DataGridViewImageCell(); // Status icon, etc *
                                _recipeHolder[1, addedRow] =
                                    new DataGridViewTextBoxCell {Value = t.Description};
                                _recipeHolder[2, addedRow] = 
                                    new DataGridViewTextBoxCell {Value = ""};
                                _recipeHolder[3, addedRow] =
                                    new DataGridViewTextBoxCell
                                    {
                                        Value = t.TaskRunTime.ToString()
                                    };
                                if (t.EndThreshold.HasValue)
                                {
                                    _recipeHolder[4, addedRow] =
                                        new DataGridViewTextBoxCell
                                        {
                                            Value = t.EndThreshold.ToString() + " kWh/m²"
                                        };
                                }
                            }
                        }
                        // The list reference is stored even when unchanged so the next call
                        // compares by reference; a chamber that returns a new list object each
                        // time rebuilds every row on every call.
                        _currentTaskList = newStepsList;
                        int updatedRow = -1;
                        string updatedRowImage = "-1";
                        switch (currentStatus)
                        {
                            case Status.Loaded:
                            case Status.Ready:
                                updatedRow = 5;
                                updatedRowImage = "UncheckedBox";
                                break;
                            case Status.WaitOnStartConditions:
                                updatedRow = 10;
                                updatedRowImage = "Sunrise";
                                break;
                            case Status.Running:
                                updatedRow = 6;
                                updatedRowImage = "BlueArrow";
                                break;
                            case Status.Completed:
                            case Status.Aborted:
                                updatedRow = 7;
                                updatedRowImage = "CheckedBox";
                                break;
                            case Status.Pause:
                                updatedRow = 8;
                                updatedRowImage = "Pause";
                                break;
                            default:
                                // Bad state, recover to loaded.
                                updatedRow = 5;
                                updatedRowImage = "UncheckedBox";
                                break;
                        }

                        // Mark rows prior to the current step as completed.
                        for (var i = 0; i < taskNumber; i++)
                        {
                            UpdateLightSoakerImages(i, _userMainImages, "CheckedBox", chamber.isRecipeRunning());
                            _recipeHolder[2, i].Value = "";
                        }

                        for (var i = taskNumber; i < newStepsList.Count(); i++)
                            if (i != -1)
                            {
                                if ((i == taskNumber) && (currentStatus == Status.Running))
                                {
                                    TimeSpan time = runningTime ?? new TimeSpan(0, 0, 0);
                                    var fmt = @"hh\:mm\:ss";
                                    // The day part is shown only from one day on, so 1 day 2 h 3
                                    // min 4 s shows as "1.02:03:04" and 2 h 3 min 4 s as
                                    // "02:03:04".
                                    if (time.Days >= 1)
                                        fmt = @"d\.hh\:mm\:ss"; // only show the period if I have at least one day
                                    _recipeHolder[2, i].Value = time.ToString(fmt);
                                }
                                else
                                {
                                    _recipeHolder[2, i].Value = "";
                                }

                                // The current row is reset to unchecked only when its own status
                                // is unchecked; otherwise the status image set below would be
                                // overwritten and then set again.
                                if ((i != taskNumber) || (updatedRowImage.Equals("UncheckedBox")))
                                    UpdateLightSoakerImages(i, _userMainImages, "UncheckedBox", chamber.isRecipeRunning());
                            }

                        // Every status sets updatedRow to zero or more, so the current step's
                        // image is always written after the loop above.
                        if (updatedRow > -1) // All other rows are 'UncheckedBox'
                            UpdateLightSoakerImages(taskNumber, _userMainImages, updatedRowImage,
                                chamber.isRecipeRunning());
                    }
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex, FenmelinException.ErrorLevel.ERROR);
                }
            }
        }

        /// <summary>
        ///   Simple delegate from Chamber to Controller to log events with.
        /// </summary>
        /// <param name="chamber"></param>
        /// <param name="taskNumber"></param>
        /// <param name="currentStatus"></param>
        /// <param name="runningTime"></param>
        private void RecipeChange(Chamber chamber, int taskNumber, Status currentStatus, TimeSpan? runningTime)
        {
            // The run time passed by the chamber is replaced with the one the status timer read
            // last, so the shown time is at most one timer tick old.
            RefreshRecipeStatus(chamber, taskNumber, currentStatus, _currentTaskRunTime);
        }

        /// <summary>
        ///   Updates the memory image lists that are pointed to in the Fenmelin Action Form. This function helps toggle images
        ///   in that panel and keep it synchronized with the Chamber/IV Chart data. The following list are what they do. Options for
        ///   'string image' are, 'StopSign' 'CheckedBox' 'BlueArrow' and 'Sunrise'.
        /// </summary>
        /// <param name="taskNumber">The DataGridView row to update the image in. 0 through list count.</param>
        /// <param name="list">A valid member of imageLists.Images.</param>
        /// <param name="image">A valid string from _userMainImages.Images.</param>
        /// <param name="log">Whether to log this event to the event log.</param>
        private void UpdateLightSoakerImages(int taskNumber, ImageList list, string image, bool log)
        {
            // Task numbers past the last row are ignored, so a status for a step not yet shown in
            // the grid does nothing.
            if (_recipeHolder.RowCount > taskNumber)
            {
                // The Tag holds the name of the image last shown, so the image is only reassigned
                // when it changes; reassigning on every tick would make the grid redraw
                // needlessly.
                object cell = _recipeHolder[0, taskNumber].Tag;
                if (!image.Equals(cell))
                {
                    _recipeHolder[0, taskNumber].Value = list.Images[image];
                    _recipeHolder[0, taskNumber].Tag = image;
                }
            }
        }

        /// <summary>
        ///   This function builds the main images that our Status view uses to provide quick feedback as to how a recipe is
        ///   progressing. Loads from hard-coded images.
        /// </summary>
        private void BuildRecipeImages()
        {
            _userMainImages = new ImageList();
            _userMainImages.Images.Add("StopSign", Resources.StopSign);
            _userMainImages.Images.Add("CheckedBox", Resources.CheckedBox);
            _userMainImages.Images.Add("BlueArrow", Resources.BlueArrow);
            _userMainImages.Images.Add("Sunrise", Resources.Sunrise);
            _userMainImages.Images.Add("UncheckedBox", Resources.UncheckedBox);
            _userMainImages.Images.Add("Pause", Resources.pause);
            _userMainImages.ImageSize = new Size(40, 40);
        }

        /// <summary>
        ///   Fills the DUT ids of the channels from the pre-test conditioning dialog.
        /// </summary>
        private void ButtonPopulateDutIdsClicked(Object sender, EventArgs e)
        {
            var dutIdDialog = new PreTestConditioning(_chamber);
            if (DialogResult.OK == dutIdDialog.ShowDialog())
            {
                // Rows fill channels 1, 2, 3 and so on in the dialog's order, using the first
                // value of each row; keys in the dialog data are ignored.
                int ch = 1;
                foreach (List<String> dut in dutIdDialog.DATA.Values)
                    SetChannelDutId(ch++, Convert.ToString(dut[0]));
            }
        }

        /// <summary>
        ///   Implements the 'Play' button, instructing the PLC to start running the selected recipe.
        /// </summary>
        private void ButtonPlayClicked(object sender, EventArgs e)
        {
            // With looping on, a cancelled or unreadable count starts nothing.
            if (RecipeLoopingEnabled)
            {
                var dlg = new UserPrompt("Recipe Loop Count", "Enter number of recipe loops", "1", null);
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    try
                    {
                        // A count of 0 or less still runs once; the finish callback then ends the
                        // loop at once.
                        _loopCount = int.Parse(dlg.Response);
                        _currentLoopIndex = 0;
                        _labelCurrentRecipeLoopNumber.Text = string.Format("Loop {0} of {1}", _currentLoopIndex + 1, _loopCount);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error reading loop count: " + ex.ToString());
                        new FenmelinException(ex);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            RunRecipe();
        }

        private void RunRecipe()
        {
            String recipeName = null;
            if (_comboBoxSelectedRecipe != null)
            {
                // The combo box is null when recipes come from the HMI, and a null name tells the
                // chamber to run the HMI recipe.
                recipeName = _comboBoxSelectedRecipe.Items[_comboBoxSelectedRecipe.SelectedIndex].ToString();
            }
            // If we are set up to select recipes at this tab, we need to make sure
            // that we don't know the "Select Recipe" option, because we don't want
            // to try and load that, and having recipe name == null lets us know
            // that we're running in the HMI, and don't need to do anything.
            if (recipeName == null || recipeName != SelectRecipeDropdownString)
                _chamber.RunRecipe(recipeName);
        }

        public void RecipeFinishedCallback()
        {
            // Check and see if we need to do another loop
            if (RecipeLoopingEnabled)
            {
                // Example: with a count of 3, the recipe runs after finishing with index 1 and 2,
                // then stops when the index reaches 3.
                _currentLoopIndex++;
                if (_currentLoopIndex < _loopCount)
                {
                    // Run the recipe
                    RunRecipe();
                    _labelCurrentRecipeLoopNumber.Text = string.Format("Loop {0} of {1}", _currentLoopIndex + 1, _loopCount);
                }
                else
                {
                    // We're done with the loop
                    _loopCount = 1;
                    _currentLoopIndex = 0;
                    _labelCurrentRecipeLoopNumber.Text = "";
                }
            }
        }

        /// <summary>
        ///   Implements the 'Stop' button, instructing the PLC to stop the recipe.
        /// </summary>
        private void ButtonStopClicked(object sender, EventArgs e)
        {
            // Resetting the loop makes the finish callback after a stop end the loop instead of
            // starting again.
            _loopCount = 1;
            _currentLoopIndex = 0;
            _chamber.StopRecipe();
        }

        /// <summary>
        /// Implements the 'Pause' button, instructing the PLC to pause the recipe
        /// </summary>
        private void ButtonPauseClicked(object sender, EventArgs e)
        {
            _chamber.PauseRecipe();
        }

        private static void UpdateStatus(Control statusLabel, string statusMessage)
        {
            statusLabel.Text = statusMessage;
            statusLabel.Refresh();
        }


        public void ReloadLastDutIds()
        {
            // For this chamber, the newest DUT id on each channel index, skipping task 1 and the
            // default ids of the form "Channel" and one character. The location column wins over
            // the channel index when set.
            string sql = @"select 
                            coalesce(a.CHAMBER_DUT_LOCATION, b.CHANNEL_INDEX) as CHANNEL_INDEX,
	                        DUT_ID
                          from
	                        IV_TEST_EXECUTION a,
	                        IV_SYSTEM_CHANNEL b,
	                        TASK_EXECUTION c,
	                        RECIPE_EXECUTION d,
	                        CHAMBER e
                         where a.IV_SYSTEM_CHANNEL_ID = b.IV_SYSTEM_CHANNEL_ID
                               and a.TASK_EXECUTION_ID = c.TASK_EXECUTION_ID
                               and c.RECIPE_EXECUTION_ID = d.RECIPE_EXECUTION_ID
                               and d.CHAMBER_ID = e.CHAMBER_ID
                               and e.CHAMBER_CUSTOMER_NAME = @0
                               and c.TASK_ID <> 1
                               and DUT_ID not like 'Channel _'     
                               and not exists(
							                          select
								                           1
							                        from 
   								                        IV_TEST_EXECUTION aa,
								                        IV_SYSTEM_CHANNEL bb,
								                        TASK_EXECUTION cc,
								                        RECIPE_EXECUTION dd,
								                        CHAMBER ee
							                        where
								                        aa.IV_SYSTEM_CHANNEL_ID = bb.IV_SYSTEM_CHANNEL_ID
								                        and aa.TASK_EXECUTION_ID = cc.TASK_EXECUTION_ID
								                        and cc.RECIPE_EXECUTION_ID = dd.RECIPE_EXECUTION_ID
								                        and dd.CHAMBER_ID = ee.CHAMBER_ID
								                        and ee.CHAMBER_CUSTOMER_NAME = @0
								                        and cc.TASK_ID <> 1
								                        and DUT_ID not like 'Channel _'
								                        and b.CHANNEL_INDEX = bb.CHANNEL_INDEX
								                        and aa.IV_TEST_EXECUTION_ID > a.IV_TEST_EXECUTION_ID
						  )";
            var ds = new DataStore(_dl, sql);
            // Rows are keyed by channel number, so a location or index with no control on this tab
            // throws.
            int count = ds.Retrieve(_chamber.Name);
            for (int i = 0; i < count; i++)
            {
                int oneBasedChannel = (int) ds.GetInt("CHANNEL_INDEX", i);
                string dutId = ds.GetString("DUT_ID", i);
                SetChannelDutId(oneBasedChannel, dutId);
            }
        }

        private int _loopCount = 1;

        #endregion REGION
    }
}
