/*
 * Sets up and drives the main window: the constructor reads configuration, creates one tab per
 * configured chamber, and builds a permissions manager whose login changes decide which menu items
 * are visible. Visibility is set in passes: first per action key by permission, then by what the
 * chamber on the selected tab supports, then a recursive pass hides menus left with nothing
 * usable. Menu handlers open dialogs for the current chamber; dialogs that talk to the PLC are
 * wrapped so the update cycle is paused before and restarted after. SelectedTabChanged keeps
 * _currentChamber and _currentTabPage in step with the tabs, and CycleRsLinx pauses via the
 * _interruptUpdateLoop and _uiReadyForControl flags that the pause helper sets and polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using log4net;
using Fenmelin.Database;
using Fenmelin.UI;
using Fenmelin.Custom.Bravavex;

namespace Fenmelin.UI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Chamber on the selected tab, or null when no tab is selected; set only by
        /// SelectedTabChanged and read by the menu handlers.
        /// </summary>
        private Chamber _currentChamber;
        private SystemsTabPage _currentTabPage;
        /// <summary>
        /// Chambers whose PlcType is AllenBradley, in load order; CycleRsLinx rotates the mutex
        /// around this list, and its count decides whether the system-enabled item can appear.
        /// </summary>
        private readonly List<Chamber> _rsLinxChambers = new List<Chamber>();
        /// <summary>
        /// Milliseconds slept before each mutex hand-off and after each pause; the 2000 here holds
        /// only until LoadSystems reads the configured value.
        /// </summary>
        private int _rsLinxSleepTime = 2000;
        private OpcControl _opcControl;
        private string _newDatabaseConnectionString;
        /// <summary>
        /// Set while a communication-interrupting dialog is open; the next CycleRsLinx call then
        /// skips the hand-off and sets _uiReadyForControl instead.
        /// </summary>
        private bool _interruptUpdateLoop;
        /// <summary>
        /// Handshake flag: set by CycleRsLinx when it stops for an interruption, polled by
        /// PrepareForCommunicationInterruptingDialog.
        /// </summary>
        private bool _uiReadyForControl;
        /// <summary>
        /// Index into _rsLinxChambers of the chamber last given the mutex; it starts at 0, so with
        /// two or more chambers the first cycle gives the mutex to index 1, and with one chamber to
        /// index 0.
        /// </summary>
        private int _chamberWithMutex;
        private bool _internalMode;
        /// <summary>
        /// True shows the recipe-download item and marks every loaded chamber as not
        /// HMI-controlled.
        /// </summary>
        private bool _allowRecipeStartFromPlc;
        private bool _allowChannelDisabling;
        private bool _enableAutomaticDutIdPopulation;
        private bool _enableRecipeLooping;
        /// <summary>
        /// Module area handed to each new recipe editor; LoadSystems replaces this default with the
        /// configured value.
        /// </summary>
        private double _defaultModuleArea = 1.0;
        /// <summary>
        /// Database object taken from the last loaded chamber; used for the settings insert and to
        /// build the permissions manager.
        /// </summary>
        private BaseDb _ds;
        private ActionsPermissionsManager _permissionsHandler;
        /// <summary>
        /// LoadSystems replaces this default before the permissions manager is created with it.
        /// </summary>
        private int _loginTimeout = 60;
        private ApplicationConfiguration _applicationConfiguration;

        #region Events

        /// <summary>
        /// Maps permission action keys to the menu items they control; null until LoadActions runs,
        /// which ShowHideActions checks.
        /// </summary>
        private Dictionary<string, ToolStripMenuItem> _mainFormActions;

        /// <summary>
        /// Order matters: the OPC control must exist before LoadSystems passes it to the chamber
        /// loader, and LoadSystems sets _ds and _loginTimeout before the permissions manager is
        /// built from them.
        /// </summary>
        public MainForm()
        {
            // designer generated
            InitializeComponent();

            // attach all of the callbacks to this instance
            tabControl.AttachMainForm(this);
            InitializeOpc();

            // initialize systems
            LoadSystems();

            // login manager
            _permissionsHandler = new ActionsPermissionsManager(_ds, new ActionsPermissionsManager.PermissionsChangedHandler(LoginChanged), _loginTimeout);
            // The action map is built only now, so the SelectedTabChanged call inside LoadSystems
            // skipped both visibility passes; LoginChanged applies them for the first time.
            LoadActions();
            LoginChanged();
            // Applies the tab control layout for the starting window size.
            MainFormResize(this, null);
        }

        // this will assign all actions that permissions should take effect on
        private void LoadActions()
        {
            // Each key is an action name checked by the permissions manager; assignment through
            // the indexer means a repeated key overwrites the same entry.
            _mainFormActions = new Dictionary<string, ToolStripMenuItem>();
            _mainFormActions["MANAGE_RECIPES"] = manageRecipesToolStripMenuItem;
            _mainFormActions["CREATE_EDIT_RECIPES"] = createProfilesToolStripMenuItem;

            _mainFormActions["BALLAST_ADDRESSES"] = ballastAddressesToolStripMenuItem;
            _mainFormActions["PID_SETTINGS"] = pIDSettingsToolStripMenuItem;
            _mainFormActions["LIGHT_PROFILES"] = lightProfilesToolStripMenuItem;
            _mainFormActions["RECIPE_NAMES"] = recipesOnChamberToolStripMenuItem;
            _mainFormActions["DOWNLOAD_RECIPE"] = downloadRecipeToolStripMenuItem;
            _mainFormActions["IV_SYSTEM_IP_ADDRESS"] = iVSystemIPAddressToolStripMenuItem;
            _mainFormActions["IV_ENGINEERING_MODE"] = IVEngModetoolStripMenuItem;
            _mainFormActions["MANAGE_LOGINS"] = manageLoginsToolStripMenuItem;
            _mainFormActions["CREATE_EDIT_RECIPES"] = createProfilesToolStripMenuItem;
            _mainFormActions["PLC_THERMOCOUPLE_CALIBRATIONS"] = thermocoupleCalibrationToolStripMenuItem;
        }

        // this will show and hide actions based on permissions
        private void ShowHideActions()
        {
            // Calls made before the constructor reaches LoadActions skip both passes.
            if (_mainFormActions == null)
                return;

            // Each mapped item is shown exactly when its key is permitted, overwriting any
            // visibility set earlier, including the configuration-based values from LoadSystems.
            foreach (string s in _mainFormActions.Keys)
                _mainFormActions[s].Visible = _permissionsHandler.IsActionPermitted(s);

            // Runs after the permission pass so it can only narrow what permissions allowed for
            // the items it ANDs with Available.
            HideChamberSpecificActions();
        }

        /// <summary>
        /// LoadSystems also calls this directly with null arguments; sender and e are not read.
        /// </summary>
        private void SelectedTabChanged(object sender, EventArgs e)
        {
            int index = tabControl.SelectedIndex;

            if (tabControl.TabCount == 0)
            {
                Thread.CurrentThread.Abort();
            }

            // SelectedIndex is -1 when no tab is selected; both current references are then
            // cleared, so the dialog handlers that check the chamber refuse to open.
            if (index > -1)
            {
                // Each tab is cast to SystemsTabPage; any other page type would make the cast
                // throw.
                _currentTabPage = (SystemsTabPage) tabControl.TabPages[index];
                _currentChamber = _currentTabPage.TabChamber;
                // Each tab keeps its own enabled and view state, so the check marks are reloaded
                // from the newly selected tab.
                systemEnabledToolStripMenuItem.Checked = _currentTabPage.IsSystemEnabled;
                DutViewToolStripMenuItem.Checked = _currentTabPage.IsSystemInDutView;
                chamberViewToolStripMenuItem.Checked = !_currentTabPage.IsSystemInDutView;
                // Chamber-specific items depend on the chamber now selected, so visibility is
                // recomputed on every switch.
                ShowHideActions();
            }
            else
            {
                _currentChamber = null;
                _currentTabPage = null;
            }
        }

        /// <summary>
        /// Requires a current chamber, since it reads HasLampControl and HasIvSystem from
        /// _currentChamber.
        /// </summary>
        private void HideChamberSpecificActions()
        {
            bool isLightSoakChamber = _currentChamber.HasLampControl;

            // Available reflects the item's own Visible setting. ANDing with it means this method
            // can only hide items that the permission pass showed, never show hidden ones; the
            // items that only the configuration shows take it from its settings again.
            systemEnabledToolStripMenuItem.Visible = (_rsLinxChambers.Count > 1 && isLightSoakChamber);
            // Items with no permission key are set outright from the chamber type, so they are
            // shown for every chamber with lamp control.
            chamberSettingsToolStripMenuItem.Visible = isLightSoakChamber;
            downloadRecipeToolStripMenuItem.Visible = (downloadRecipeToolStripMenuItem.Available && _allowRecipeStartFromPlc && isLightSoakChamber);
            // Machine-parameter transfer needs both internal mode and lamp control.
            downloadMachineParametersToolStripMenuItem.Visible = (_internalMode && isLightSoakChamber);
            uploadMachineParametersToolStripMenuItem.Visible = (_internalMode && isLightSoakChamber);
            DutViewToolStripMenuItem.Visible = isLightSoakChamber;
            chamberViewToolStripMenuItem.Visible = isLightSoakChamber;
            monitorBallastsToolStripMenuItem.Visible = isLightSoakChamber;
            recipesOnChamberToolStripMenuItem.Visible = (recipesOnChamberToolStripMenuItem.Available && isLightSoakChamber);
            downloadRecipeToolStripMenuItem.Visible = (downloadRecipeToolStripMenuItem.Available && _allowRecipeStartFromPlc && isLightSoakChamber);
            // Recipe-name refresh is the only item here shown just for chambers without lamp
            // control.
            refreshRecipeNamesToolStripMenuItem.Visible = !isLightSoakChamber;
            // IV engineering mode depends on the IV system alone, while the IV address item also
            // needs lamp control.
            IVEngModetoolStripMenuItem.Visible = (IVEngModetoolStripMenuItem.Available && _currentChamber.HasIvSystem);
            iVSystemIPAddressToolStripMenuItem.Visible = (iVSystemIPAddressToolStripMenuItem.Available && isLightSoakChamber && _currentChamber.HasIvSystem);

            // After the individual items are set, each top menu is re-evaluated so one whose
            // children are all hidden disappears.
            foreach (ToolStripMenuItem menu in menuStripMainMenu.Items)
            {
                // Only this pass hides a top menu, so each is shown again before it is checked.
                menu.Visible = true;
                HideUselessItems(menu);
            }
        }

        /// <summary>
        /// Recursively hides a menu whose drop-down holds no available ToolStripMenuItem; an item
        /// with no drop-down entries returns unchanged, so leaf items keep their visibility.
        /// </summary>
        private void HideUselessItems(ToolStripMenuItem parent)
        {
            if (parent.DropDownItems == null || parent.DropDownItems.Count == 0)
            {
                return;
            }

            bool anyVisible = false;
            foreach (Object child in parent.DropDownItems)
            {
                // Exact type match, so separators and any other item types never count as visible
                // content.
                if (child.GetType() == typeof(ToolStripMenuItem))
                {
                    ToolStripMenuItem castedChild = (ToolStripMenuItem)child;

                    // Children are evaluated first so a submenu just hidden for being empty no
                    // longer counts as available for its parent.
                    HideUselessItems(castedChild);

                    if (castedChild.Available)
                    {
                        anyVisible = true;
                        // One available child is enough to keep the parent, so the scan stops
                        // there.
                        break;
                    }
                }
            }

            // ANDing with Available keeps a submenu hidden if the chamber type hid it, even when it
            // still has usable children.
            parent.Visible = (parent.Available && anyVisible);
        }

        #endregion

        #region Form Logic

        /// <summary>
        /// Passes configuration flags read in LoadSystems, so it must run after they are set.
        /// </summary>
        private void AddChamber(Chamber chamber)
        {
            tabControl.AddChamber(chamber, _allowChannelDisabling, _enableAutomaticDutIdPopulation, _enableRecipeLooping, _newDatabaseConnectionString);
        }

        private void LoadSystems()
        {
            // this loads the system from the system.xml and makes them
            _applicationConfiguration = new ApplicationConfiguration();
            // Every setting is read through SystemInitializer; fields are assigned here, before
            // any chamber is added, so AddChamber and the later menu passes see them.
            _applicationConfiguration.DatabaseRevision = SystemInitializer.GetDatabaseVersion();
            _applicationConfiguration.DisableLightIvCurrenLimiting = SystemInitializer.GetLightIvCurrentLimitingDisabled();
            _applicationConfiguration.DutIdPopulationConnectionString = SystemInitializer.GetConfigurationString("DUT_ID_POPULATION_CONNECTION_STRING");
            _applicationConfiguration.DutIdPopulationStoredProcedureName = SystemInitializer.GetConfigurationString("DUT_ID_POPULATION_SP_NAME");
            _applicationConfiguration.TurnOnAllLightsDuringRecipe = SystemInitializer.GetTurnOnAllLightsDuringRecipe();
            _applicationConfiguration.LightIvOnly = SystemInitializer.GetLightIvOnlyConfiguration();
            _applicationConfiguration.LampPidEnabled = SystemInitializer.GetLampPidEnabled();
            _rsLinxSleepTime = SystemInitializer.GetRsLinxSleepTime();
            _allowChannelDisabling = SystemInitializer.GetAllowChannelDisabling();
            _enableAutomaticDutIdPopulation = SystemInitializer.GetEnableAutomaticDutIdPopulation();
            _newDatabaseConnectionString = SystemInitializer.GetUnifiedDatabaseConnectionString();
            _internalMode = SystemInitializer.GetInternalMode();
            _enableRecipeLooping = SystemInitializer.GetRecipeLoopingEnabled();
            _allowRecipeStartFromPlc = SystemInitializer.GetAllowRecipeStartFromPlc();
            // The locals from here on are applied to each chamber in the loop below or to menu
            // items, and are not kept after this method.
            bool enableBravavexDataLogging = SystemInitializer.GetEnableFraunhoferDataLogging();
            bool hideLightIntensity = SystemInitializer.GetHideLightIntensity();
            bool useSubId = SystemInitializer.GetUseSubId();
            bool allowProgrammableStartTime = SystemInitializer.GetAllowProgrammableStartTime();
            bool darkIvIsTesterSourceConvention = SystemInitializer.GetDarkIvIsTesterSourceConvention();
            bool lightIvIsTesterSourceConvention = SystemInitializer.GetLightIvIsTesterSourceConvention();
            int chamberStateUpdatePeriod = SystemInitializer.GetChamberStateUpdatePeriod();
            bool ivSweepDebugEnabled = SystemInitializer.GetIvSweepDebugEnabled();
            bool logHeartbeatDebug = SystemInitializer.GetLogHeartbeatDebug();
            _defaultModuleArea = SystemInitializer.GetDefaultModuleArea();
            _loginTimeout = SystemInitializer.GetLoginTimeout();

            // Starting visibility from configuration; the permission pass later overwrites
            // downloadRecipe, and the chamber pass recomputes it and the two machine-parameter
            // items, so only the start-time and CSV report items keep these values.
            programRecipeStartTimeToolStripMenuItem.Visible = allowProgrammableStartTime;
            downloadRecipeToolStripMenuItem.Visible = _allowRecipeStartFromPlc;
            uploadMachineParametersToolStripMenuItem.Visible = _internalMode;
            downloadMachineParametersToolStripMenuItem.Visible = _internalMode;
            generateBravavexCsvReportToolStripMenuItem.Visible = enableBravavexDataLogging;

            List<Chamber> chambers = SystemInitializer.LoadSystemConfigurationFromFile(_opcControl);
            if (chambers.Count < 1)
            {
                FenmelinException ae = new FenmelinException(
                    "No systems enabled");
                MessageBox.Show("No systems enabled. Please enable one or more systems in systems.xml.");
                // The form is still being built, before Application.Run, so the process ends here.
                Environment.Exit(1);
            }
            // Settings are copied onto each chamber before AddChamber so its tab is created from a
            // configured chamber.
            foreach (Chamber c in chambers)
            {
                // Recipes are HMI-controlled exactly when starting them from the PLC is not
                // allowed.
                c.IsRecipeHmiControlled = !_allowRecipeStartFromPlc;
                c.BravavexDataLoggingEnabled = enableBravavexDataLogging;
                c.UseSubId = useSubId;
                c.DarkIvTesterIsSource = darkIvIsTesterSourceConvention;
                c.LightIvTesterIsSource = lightIvIsTesterSourceConvention;
                c.SetChamberStatusUpdatePeriod(chamberStateUpdatePeriod);
                c.IvDebugModeEnabled = ivSweepDebugEnabled;
                c.ApplicationCofiguration = _applicationConfiguration;
                c.IsInEngineeringMode = _internalMode;
                c.DebugHeartbeat = logHeartbeatDebug;

                // This option can only switch intensity information off; when it is false the
                // chamber keeps its own value.
                if (hideLightIntensity)
                {
                    c.HasLightIntensityInformation = false;
                }

                AddChamber(c);
                // Only chambers with PlcType.AllenBradley join the mutex rotation.
                if (c.PlcType == PlcType.AllenBradley)
                {
                    _rsLinxChambers.Add(c);
                }
                // With several chambers each pass overwrites _ds, so it ends as the Dl of the last
                // chamber in the list.
                _ds = c.Dl;
            }

            // assure configurations
            updateDatabase(_ds);

            // start rs linx cycle
            if (_rsLinxChambers.Count > 0)
            {
                // Starts the first hand-off; CycleRsLinx sleeps _rsLinxSleepTime on the calling
                // thread, so construction blocks for that long.
                CycleRsLinx();
            }

            if (_rsLinxChambers.Count < 2)
            {
                // With fewer than two rotated chambers the enable toggle is hidden here;
                // HideChamberSpecificActions applies the same rule on tab changes.
                systemEnabledToolStripMenuItem.Visible = false;
            }
            // set the DUT view to be default
            DutViewToolStripMenuItem.Checked = true;
            // Sets the current chamber and tab; ShowHideActions returns early at this point
            // because the action map does not exist yet.
            SelectedTabChanged(null, null);
        }

        #endregion

        #region Menu Events

        private void ExitToolStripMenuItemClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Creates a new recipe
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateNewRecipeClick(object sender, EventArgs e)
        {
            // The editor gets the current chamber and the configured module area; its close
            // callback refreshes the recipe lists through the tab control.
            RecipeEditor recipe = new RecipeEditor(_currentChamber, _defaultModuleArea);
            recipe.recipeEditorClosedCallback = new OnCloseCallback(UpdateRecipeLists);
            // Shown modeless, so the main form stays usable while the editor is open.
            recipe.Show();
        }
        private void UpdateRecipeLists()
        {
            tabControl.UpdateRecipeLists();
        }

        /// <summary>
        /// calls the ballast address assignment dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BallastAddressesToolStripMenuItemClick(object sender, EventArgs e)
        {
            HandleBallastAddressAssignment();
        }

        /// <summary>
        /// loads a dialog to allow the user to set the ip address for this chamber
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IvSystemIpAddressToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Checks the chamber first, then runs the dialog with the update cycle paused.
            if (CheckChamberValidityBeforeOpeningModalDialog(_currentChamber))
            {
                SetIpAddressForm form = new SetIpAddressForm(_currentChamber);
                HandleCommunicationInterruptingDialog(form);
            }
        }

        /// <summary>
        /// loads a dialog to allow the user to load a profile (List of Points) to an
        /// analog output card on the PLC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LightProfilesToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!CheckChamberValidityBeforeOpeningModalDialog(_currentChamber)) return;
            LoadIntensityProfile form = new LoadIntensityProfile(_currentChamber);
            HandleCommunicationInterruptingDialog(form);
        }

        /// <summary>
        /// loads a dialog that allows the user to download new tuning parameters for
        /// a PID value on the PLC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PIdSettingsToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!CheckChamberValidityBeforeOpeningModalDialog(_currentChamber)) return;
            // The tuner receives only the chamber's AbRegisters, not the chamber itself.
            PidTuner pid = new PidTuner(_currentChamber.AbRegisters);
            HandleCommunicationInterruptingDialog(pid);
        }

        /// <summary>
        /// loads a dialog that allows the user to download a recipe defined in the database
        /// to the PLC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadRecipeToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!CheckChamberValidityBeforeOpeningModalDialog(_currentChamber)) return;
            RecipeDownloadForm form = new RecipeDownloadForm(_currentChamber);
            HandleCommunicationInterruptingDialog(form);
        }

        /// <summary>
        /// 	loads a dialog for the recipe names stored on the current chamber
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecipeSettingsToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!CheckChamberValidityBeforeOpeningModalDialog(_currentChamber)) return;
            RecipeSettingsForm form = new RecipeSettingsForm(_currentChamber);

            HandleCommunicationInterruptingDialog(form);
        }

        /// <summary>
        /// helper method to pop a box for ballast addresses if one isnt already open
        /// </summary>
        private void HandleBallastAddressAssignment()
        {
            if (!CheckChamberValidityBeforeOpeningModalDialog(_currentChamber)) return;
            BallastAddressForm form = new BallastAddressForm(_currentChamber, _internalMode);
            HandleCommunicationInterruptingDialog(form);
        }

        /// <summary>
        /// helper method to make sure the selected chamber is considered valid
        /// </summary>
        /// <param name="chamber">the chamber to check</param>
        /// <returns>true if its ok, false otherwise</returns>
        private static bool CheckChamberValidityBeforeOpeningModalDialog(Chamber chamber)
        {
            // Null means no tab is selected; the user is told and the caller returns without
            // opening anything.
            if (chamber == null)
            {
                MessageBox.Show("You must select a light soak chamber.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// helper method to cleanly "disconnect" the user interface from the chamber
        /// to allow the form to communicate
        /// </summary>
        /// <param name="form">the form to set up communications for</param>
        private void HandleCommunicationInterruptingDialog(Form form)
        {
            // Pause, show modally, resume: ShowDialog blocks until the dialog closes, so the cycle
            // stays paused for the dialog's whole lifetime.
            PrepareForCommunicationInterruptingDialog();
            form.ShowDialog();
            CleanUpCommunicationInterruptingDialog();
        }

        /// <summary>
        /// helper method to prepare the systems to allow communications
        /// </summary>
        private void PrepareForCommunicationInterruptingDialog()
        {
            Cursor = Cursors.WaitCursor;
            // Cleared first so only a CycleRsLinx call made after this point can end the wait
            // below.
            _uiReadyForControl = false;
            _interruptUpdateLoop = true;
            // Polls up to 40 times at 250 ms, about 10 seconds, for CycleRsLinx to report it has
            // stopped; if nothing sets the flag the loop times out and the caller continues
            // anyway, then waits _rsLinxSleepTime more, about 12 seconds in total with the 2000 ms
            // default.
            for (int i = 0; i < 40; i++)
            {
                Thread.Sleep(250);
                if (_uiReadyForControl) break;
            }
            // sleep for interrupt
            Thread.Sleep(_rsLinxSleepTime);
        }

        /// <summary>
        /// helper method to clean up communications after a communications interrupting
        /// dialog is closed
        /// </summary>
        private void CleanUpCommunicationInterruptingDialog()
        {
            // Both flags are reset before CycleRsLinx is called, so that call performs a normal
            // hand-off instead of stopping again.
            _uiReadyForControl = false;
            _interruptUpdateLoop = false;
            Cursor = Cursors.Default;
            CycleRsLinx();
        }

        /// <summary>
        /// Each call sleeps _rsLinxSleepTime, then gives the mutex to the next chamber in
        /// _rsLinxChambers, wrapping round; with three chambers and the index at 2, the increment
        /// gives 3, which wraps to 0, so chamber 0 gets the mutex.
        /// </summary>
        public void CycleRsLinx()
        {
            // if we need to interrupt the RSLinx loop, exit here
            if (_interruptUpdateLoop)
            {
                _uiReadyForControl = true;
                return;
            }

            Thread.Sleep(_rsLinxSleepTime);

            _chamberWithMutex += 1;
            if (_chamberWithMutex >= _rsLinxChambers.Count)
            {
                _chamberWithMutex = 0;
            }
            // With an empty list the index wraps to 0 and this test fails, so nothing is handed
            // out.
            if (_chamberWithMutex < _rsLinxChambers.Count)
            {
                Chamber chamber = _rsLinxChambers[_chamberWithMutex];
                if (chamber != null)
                {
                    // RSLinx Only Logic
                    chamber.GetAbPlc().giveMutex();
                }
            }
        }
        private void InitializeOpc()
        {
            _opcControl = new OpcControl();
        }

        private void MainFormResize(object sender, EventArgs e)
        {
            // Fills the window below the menu strip: for an 800 by 600 window and a 24-pixel menu,
            // diffy becomes 572 and the tab control is placed at (2, 26) and sized 788 by 536.
            int diffy = Size.Height;
            int diffx = Size.Width;
            diffy = diffy - menuStripMainMenu.Height - 4;

            tabControl.Location = new Point(2, menuStripMainMenu.Height + 2);
            tabControl.Width = diffx - 12;
            tabControl.Height = diffy - 36;
        }

        #endregion

        /// <summary>
        /// Runs directly on the current chamber without pausing the update cycle.
        /// </summary>
        private void IvEngModetoolStripMenuItemClick(object sender, EventArgs e)
        {
            _currentChamber.ShowIvEngineering();
        }

        /// <summary>
        /// Same steps as DownloadRecipeToolStripMenuItemClick.
        /// </summary>
        private void DownloadRecipeToolStripMenuItemClick1(object sender, EventArgs e)
        {
            if (!CheckChamberValidityBeforeOpeningModalDialog(_currentChamber)) return;
            RecipeDownloadForm form = new RecipeDownloadForm(_currentChamber);
            HandleCommunicationInterruptingDialog(form);
        }

        /// <summary>
        /// Applies a machine-parameter file chosen by the user to the current chamber with the
        /// update cycle paused; cancelling the file dialog returns before the cursor or the cycle
        /// are touched.
        /// </summary>
        private void DownloadMachineParametersToolStripMenuItemClick(object sender, EventArgs e)
        {
            OpenFileDialog o = new OpenFileDialog();
            DialogResult result = o.ShowDialog();
            if (result != DialogResult.OK)
                return;

            Cursor = Cursors.WaitCursor;

            // The finally block restarts the cycle even when the transfer throws; errors are shown
            // to the user, not rethrown.
            try
            {
                PrepareForCommunicationInterruptingDialog();
                MachineParameterSerializer.deserialize(o.FileName, _currentChamber);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error downloading configs to PLC. Is RSLinx behaving? \n" + ex.ToString());
            }
            finally
            {
                CleanUpCommunicationInterruptingDialog();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Mirror of the download handler: serializes the current chamber's parameters into the
        /// chosen file.
        /// </summary>
        private void UploadMachineParametersToolStripMenuItemClick(object sender, EventArgs e)
        {
            SaveFileDialog s = new SaveFileDialog();
            DialogResult result = s.ShowDialog();
            if (result != DialogResult.OK)
                return;

            Cursor = Cursors.WaitCursor;

            try
            {
                PrepareForCommunicationInterruptingDialog();
                MachineParameterSerializer.serialize(s.FileName, _currentChamber);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error creating file. Is RS Linx behaving? " + ex.ToString());
            }
            finally
            {
                CleanUpCommunicationInterruptingDialog();
                Cursor = Cursors.Default;
            }
        }

        private void ManageRecipesToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Modal, but opened without pausing the update cycle.
            RecipeManager manager = new RecipeManager(_currentChamber);
            manager.ShowDialog();
        }

        private void RefreshRecipeNamesToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.UpdateRecipeLists();
        }

        private void GenerateBravavexCsvReportToolStripMenuItemClick(object sender, EventArgs e)
        {
            CsvReportResultIdSelectionForm csvReporter = new CsvReportResultIdSelectionForm(this._currentChamber);
            csvReporter.Show();
        }

        private void ManageLoginsToolStripMenuItemClick(object sender, EventArgs e)
        {
            ManagePermissions form = new ManagePermissions(_permissionsHandler);
            form.Show();
        }

        private void LoginToolStripMenuItemClick(object sender, EventArgs e)
        {
            LoginForm form = new LoginForm(_permissionsHandler);
            form.Show();
        }

        // when the login changes, show and hide proper items
        // this will also change the title name
        private void LoginChanged()
        {
            // The permissions manager gets this method as its change callback; if it fires while
            // the manager is being constructed, the field is still null and the call is ignored,
            // and the constructor calls it again afterwards.
            if (_permissionsHandler == null)
                return;

            // The title shows the current login name after a fixed prefix.
            Text = "Fenmelin Command Center - " + _permissionsHandler.GetCurrentLoginIdName();

            ShowHideActions();
        }

        private void ToolStripMenuItemLogoutClick(object sender, EventArgs e)
        {
            _permissionsHandler.Logout();
        }

        /// <summary>
        /// Latest errors keyed by chamber name, then ipcc index, then ballast index; each
        /// AlertBallasts call replaces one chamber's whole entry, so a chamber reported with an
        /// empty map drops its lines.
        /// </summary>
        private Dictionary<string, Dictionary<int, Dictionary<int, string>>> ballastErrors = new Dictionary<string, Dictionary<int, Dictionary<int, string>>>();
        private AlarmWindow BallastAllertForm;
        /// <summary>
        /// Builds one line per error across all chambers as "chamber - error"; for chamber A with
        /// errors x and y the text is "A - x", newline, "A - y".
        /// </summary>
        public void AlertBallasts(Chamber chamber, Dictionary<int, Dictionary<int, string>> errors)
        {
            ballastErrors[chamber.Name] = errors;

            StringBuilder sb = new StringBuilder();

            // Empty before the first line and a newline afterwards, so the text has no leading or
            // trailing newline.
            string delimit = "";

            foreach (string key in ballastErrors.Keys)
            {
                Dictionary<int, Dictionary<int, string>> chamberErrors = ballastErrors[key];
                foreach (int ipccIndex in chamberErrors.Keys)
                {
                    Dictionary<int, string> ipccErrors = chamberErrors[ipccIndex];
                    foreach (int ballastIndex in ipccErrors.Keys)
                    {
                        string error = ipccErrors[ballastIndex];
                        sb.Append(delimit).Append(key).Append(" - ").Append(error);
                        delimit = "\n";
                    }

                }
            }

            // The window is created, given text and shown only on the first call. Later calls rebuild the
            // text but do not pass it on.
            if (BallastAllertForm == null)
            {
                BallastAllertForm = new AlarmWindow(null, sb.ToString());
                // BeginInvoke queues Show on the thread that owns this form.
                BeginInvoke(new Action(BallastAllertForm.Show));
            }
        }

        private void programRecipeStartTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Handled by the selected tab.
            _currentTabPage.HandleProgrmRecipeStartTimeMenuItem();
        }

        private void thermocoupleCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same pause, dialog, resume sequence as HandleCommunicationInterruptingDialog, with
            // the calibration dialog created after the pause.
            Cursor = Cursors.WaitCursor;
            PrepareForCommunicationInterruptingDialog();
            AdjustThermocoupleCalibrations adjuster = new AdjustThermocoupleCalibrations(_currentChamber);
            adjuster.ShowDialog();
            CleanUpCommunicationInterruptingDialog();
            Cursor = Cursors.Default;
        }

        private void reloadLastDUTIDsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _currentTabPage.ReloadLastDutIds();
        }

        private void systemEnabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the check mark and stores it on the selected tab, from which
            // SelectedTabChanged reads it back.
            systemEnabledToolStripMenuItem.Checked = !systemEnabledToolStripMenuItem.Checked;
            _currentTabPage.SetIsSystemEnabled(systemEnabledToolStripMenuItem.Checked);
        }

        private void monitorBallastsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BallastMonitor monitor = new BallastMonitor(_currentChamber);
            monitor.Show();
        }

        private void chamberViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The two view items are kept as inverses of each other; ViewChanged gets true for
            // chamber view, and the tab keeps the DUT-view flag so the marks are restored on the
            // next tab switch.
            chamberViewToolStripMenuItem.Checked = !chamberViewToolStripMenuItem.Checked;
            DutViewToolStripMenuItem.Checked = !chamberViewToolStripMenuItem.Checked;
            _currentTabPage.ViewChanged(chamberViewToolStripMenuItem.Checked);
            _currentTabPage.IsSystemInDutView = DutViewToolStripMenuItem.Checked;
        }

        private void DutViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mirror of the chamber-view handler, starting from the DUT-view item.
            DutViewToolStripMenuItem.Checked = !DutViewToolStripMenuItem.Checked;
            chamberViewToolStripMenuItem.Checked = !DutViewToolStripMenuItem.Checked;
            _currentTabPage.ViewChanged(chamberViewToolStripMenuItem.Checked);
            _currentTabPage.IsSystemInDutView = DutViewToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Makes sure each listed name has a row in SETUP_PARAMETER, inserting it with null units
        /// and the server's current time when missing; names already present are left as they are.
        /// </summary>
        private void updateDatabase(BaseDb ds)
        {
            // list of settings to enter if not exists.
            ArrayList l = new ArrayList();
            l.Add("COOL_DOWN");

            // The name is passed as the argument after the SQL for the @0 placeholder, and IF NOT
            // EXISTS lets the statement run at every start without creating duplicates.
            string Setup_Param_Delta =
                @" IF NOT EXISTS 
                (   SELECT  1
                    FROM    SETUP_PARAMETER 
                    WHERE   [PARAMETER_NAME] = @0 
                )
                BEGIN
                    INSERT SETUP_PARAMETER(PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) 
                    VALUES (@0, NULL, GETDATE()) 
                END
                 ";
            // Each entry added to l above gets the same conditional insert.
            foreach (object o in l)
            {
                ds.ExecuteScalar(Setup_Param_Delta, o);
            }
        }
    }
}
