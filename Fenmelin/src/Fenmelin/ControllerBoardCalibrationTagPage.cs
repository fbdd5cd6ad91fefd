/*
 * Lays out a tab page of calibration editors, one per controller-board location whose name appears
 * in a fixed set, with a column of action buttons to their right and a progress bar below them.
 * Reading runs every read command through the blocking client on the UI thread, parses the
 * responses into a calibration set and loads it into the editors. Writing does the reverse: it
 * builds a set from the editors and sends one write command at a time. Export, import, defaults
 * and clearing act on the editors only and send nothing to the device.
 */
using Fenmelin.Calibration;
using SolreNix.SystemB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Fenmelin
{
    public class ControllerBoardCalibrationTagPage : TabPage
    {
        /// <summary>
        /// Maps each shown location to its editor. It is filled by InitializeCalibrations, and
        /// PopulateControl indexes it directly, so any location in a read-back set must have an
        /// entry here.
        /// </summary>
        public Dictionary<CalibrationLocation, CalibrationControl> CalibrationControls;

        /// <summary>
        /// Only the reload handler checks this for null; the read and write handlers call Execute
        /// on it directly.
        /// </summary>
        private BlockingCommandInterpreter _client;
        
        /// <summary>
        /// Matched against CalibrationLocation.ToString(), so a location gets an editor only if its
        /// text form equals one of these names exactly.
        /// </summary>
        private HashSet<string> NumericCalibrations = new HashSet<string>() { "V", "I", "RTD3", "RTD4", "TC" , "HVPS_DAC"};
        /// <summary>
        /// The editors are stacked in the order this collection enumerates.
        /// </summary>
        private IEnumerable<CalibrationLocation> calibrations = CalibrationLocation.GetIv300ControllerBoardCalibrationLocations().Values;
        private Button _buttonWriteCalibration = new Button() { Text = "Write to IV System" };
        private Button _buttonReadCalibration = new Button() { Text = "Read from IV System"};
        private Button _buttonReloadCalibration = new Button() { Text = "Reload Calibration" };
        private Button _buttonClose = new Button() { Text = "Close" };
        private Button _buttonLoadDefault = new Button() { Text = "Load Default"};
        private Button _buttonClearFields = new Button() { Text = "Clear Fields"};
        private Button _buttonExportCalibration = new Button() { Text = "Export Calibration" };
        private Button _buttonImportCalibration = new Button() { Text = "Import Calibration" };
        private ProgressBar _progressbarCompletion = new ProgressBar();

        public ControllerBoardCalibrationTagPage(BlockingCommandInterpreter client)
        {
            _client = client;
            InitializeComponent();
            Text = "Controller Board";
            InitializeCalibrations();
        }

        private void InitializeCalibrations()
        {
            // initial_y is 0, so the `y +=` step below adds only the editor height and the editors
            // touch with no gap.
            const int initial_y = 0;
            const int calibration_margin_y = 4;
            const int button_margin_y = 8;
            const int start_x = 4;

            int y = initial_y;
            int x = start_x;
            int current_x = start_x;
            int completion_bar_y = 0;
            int completion_bar_width = 0;
            CalibrationControls = new Dictionary<CalibrationLocation, CalibrationControl>();
            foreach (var loc in calibrations)
            {
                if (NumericCalibrations.Contains(loc.ToString()))
                {
                    var c = new CalibrationControl(loc);
                    // Overwritten on every match, so the button column's x comes from the last
                    // editor: two widths plus two 4-pixel margins. A 300-wide editor puts the
                    // buttons at x = 608.
                    current_x = c.Width + calibration_margin_y + c.Width + calibration_margin_y;
                    CalibrationControls[loc] = c;

                    c.Location = new Point(x, y);
                    Controls.Add(c);
                    // With 60-high editors, successive editors land at y = 0, 60, 120 and so on.
                    y += initial_y + c.Size.Height;
                    completion_bar_width = c.Width;
                }

                // Keeps the bottom edge of the stacked editors so the progress bar sits just below
                // the last one.
                if (y > completion_bar_y)
                    completion_bar_y = y;

                // HVPS_DAC is in NumericCalibrations, so its editor was created above and the
                // dictionary lookup finds it. Only its two column captions are renamed.
                if (loc.ToString() == "HVPS_DAC")
                {
                    CalibrationControls[loc].LabelPhysicalValue.Text = "Setpoint";
                    CalibrationControls[loc].LabelPhysicalValue.Invalidate();
                    CalibrationControls[loc].LabelAdcValue.Text = "Phys.Val";
                    CalibrationControls[loc].LabelAdcValue.Invalidate();
                }
            }
            // The buttons start 8 pixels down, independent of the editor stack.
            y = 8;

            Size s = new Size(100, 50);
            _buttonReadCalibration.Size = s;
            _buttonWriteCalibration.Size = s;
            _buttonClose.Size = s;
            _buttonLoadDefault.Size = s;
            _buttonClearFields.Size = s;
            _buttonReloadCalibration.Size = s;

            _buttonImportCalibration.Size = s;
            _buttonExportCalibration.Size = s;

            _buttonClose.Click += ButtonCloseClicked;
            _buttonReadCalibration.Click += ButtonReadCalibrationClicked;
            _buttonWriteCalibration.Click += ButtonWriteCalibrationClicked;
            _buttonLoadDefault.Click += ButtonLoadDefaultClicked;
            _buttonClearFields.Click += ButtonClearFieldsClicked;
            _buttonReloadCalibration.Click += ButtonReloadCalibationClicked;
            _buttonExportCalibration.Click += ButtonExportCalibrationClicked;
            _buttonImportCalibration.Click += ButtonImportCalibrationClicked;

            AddControls(current_x, y, button_margin_y, 
                _buttonReadCalibration, 
                _buttonWriteCalibration, 
                _buttonReloadCalibration,
                _buttonLoadDefault,
                _buttonClearFields,
                _buttonExportCalibration,
                _buttonImportCalibration,
                _buttonClose
            );

            // The bar starts 4 pixels from the left edge, has the last editor's width and stays
            // hidden until ShowProgress runs.
            _progressbarCompletion.Location = new Point(calibration_margin_y, completion_bar_y);
            _progressbarCompletion.Size = new Size(completion_bar_width, 30);
            _progressbarCompletion.Visible = false;
            _progressbarCompletion.Value = 50;
            _progressbarCompletion.Style = ProgressBarStyle.Continuous;
            _progressbarCompletion.ForeColor = Color.DarkGreen;
            _progressbarCompletion.BackColor = Color.DarkGray;
            Controls.Add(_progressbarCompletion);
        }

        private void ButtonExportCalibrationClicked(object sender, EventArgs e)
        {
            CalibrationSerializer.Serialize(CalibrationControls);
        }

        private void ButtonImportCalibrationClicked(object sender, EventArgs e)
        {
            CalibrationSerializer.Deserialize(CalibrationControls);
        }

        private void ButtonReloadCalibationClicked(object sender, EventArgs e)
        {
            if (_client != null)
            {
                // Blocks the UI thread until the client returns. Any status other than Normal is
                // reported as a timeout.
                CommandResponse r = _client.Execute(new ReloadCalibrationCommand());
                if (CommandResponseStatus.Normal != r.Status)
                    MessageBox.Show("Command timed out");
            }
        }

        private void ButtonClearFieldsClicked(object sender, EventArgs e)
        {
            foreach (CalibrationControl control in CalibrationControls.Values)
                control.ClearFields();
        }

        private void ButtonLoadDefaultClicked(object sender, EventArgs e)
        {
            foreach (CalibrationControl control in CalibrationControls.Values)
                control.SetDefaultCalibration();
        }

        private void ButtonCloseClicked(object sender, EventArgs e)
        {
            // Closes the whole hosting form, not only this tab.
            FindForm().Close();
        }

        private void ButtonReadCalibrationClicked(object sender, EventArgs e)
        {
            // The cursor is reset only at the end of a normal run.
            Cursor = Cursors.WaitCursor;

            var commands = ReadIvCalibrationCommand.GetReadCommands();
            var responses = new Dictionary<CalibrationLocation, List<CommandResponse>>();
            int i = 0;

            ShowProgress(0);

            foreach (var location in commands.Keys)
            {
                responses.Add(location, new List<CommandResponse>());

                foreach (var command in commands[location])
                {
                    var response = _client.Execute(command);
                    responses[location].Add(response);
                }

                i++;
                // Progress advances once per location, not once per command. With 4 locations it
                // shows 25, 50, 75 and then 100.
                ShowProgress((int)(100.0f * ((float)i / (float)commands.Keys.Count)));
            }

            // Parsing starts only after every command has run, so the editors stay unchanged until
            // the whole read finishes.
            CalibrationSet set = ReadIvCalibrationCommand.ParseResponses(responses);
            PopulateControl(set);

            HideProgress();

            Cursor = Cursors.Default;
        }

        private void PopulateControl(CalibrationSet set)
        {
            foreach (var location in set.calibrations.Keys)
            {
                // Each editor is cleared before the new values are set, so fields missing from the
                // response are not left holding old values. Editors whose location is not in the
                // set are left untouched.
                CalibrationControls[location].ClearFields();
                CalibrationControls[location].SetCalibration(set.calibrations[location]);
            }
            // Forces a repaint now, because the click handler holds the message loop.
            Update();
        }
        
        private void ButtonWriteCalibrationClicked(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show(
                "Are you sure you want to overwrite the system calibration?",
                "Overwrite Calibration?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning
            );

            if (DialogResult.Yes == dr)
            {
                // Only editors that return a calibration are included, so the write covers just
                // those locations.
                CalibrationSet set = ParseInput();
                List<WriteIvCalibrationCommand> commands = WriteIvCalibrationCommand.GetCommands(set);

                ShowProgress(0);

                int count = commands.Count;
                // Starting at 1 makes the bar show the share already finished. With 5 commands it
                // reads 20, 40, 60, 80 and 100.
                int i = 1;

                foreach (var command in commands)
                {
                    CommandResponse response = _client.Execute(command);
                    // Writing stops at the first response whose status is not Normal. Commands
                    // already sent stay applied.
                    if (CommandResponseStatus.Normal != response.Status)
                    {
                        HideProgress();
                        MessageBox.Show("Calibration write did not complete; the system calibration may be only partly written.");
                        return;
                    }
                    ShowProgress((int)(i++ * 100f / count));
                    // Waits 200 ms after each accepted command, so 10 commands add at least 2 s of
                    // sleep on the UI thread.
                    Thread.Sleep(200);
                }

                HideProgress();
            }
        }

        private CalibrationSet ParseInput()
        {
            var set = new CalibrationSet();
            // Every parse gets a new identifier, and both timestamps are the local time of the
            // click.
            set.CalibrationUniqueIdentifier = Guid.NewGuid();
            set.CalibrationPerformedTime = DateTime.Now;
            set.CalibrationWrittenTime = DateTime.Now;

            foreach (var control in CalibrationControls.Values)
            {
                var calibration = control.GetCalibration();

                if (calibration != null)
                    set.calibrations[control.CalibrationLocation] = calibration;
            }

            return set;
        }

        /// <summary>
        /// Places each control at the same x and moves down by its height plus the margin. For
        /// 50-high buttons with an 8-pixel gap starting at y 8, the tops are 8, 66, 124 and so on.
        /// </summary>
        private void AddControls(int start_x, int start_y, int margin_y, params Control[] controls)
        {
            foreach (Control control in controls)
            {
                control.Location = new Point(start_x, start_y);
                Controls.Add(control);
                start_y += control.Height + margin_y;
            }
        }

        /// <summary>
        /// Runs before InitializeCalibrations; the constructor then replaces the tab's Text.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "CalibrationTab";
            this.Size = new System.Drawing.Size(268, 239);
            this.ResumeLayout(false);

        }

        private void ShowProgress(int percent)
        {
            _progressbarCompletion.Visible = true;
            // ProgressBar throws if Value falls outside Minimum..Maximum (0..100 by default), so
            // callers pass a percentage.
            _progressbarCompletion.Value = percent;
            // Repaints at once, since the calling loop does not let the message queue run.
            _progressbarCompletion.Update();
        }

        private void HideProgress()
        {
            // Resets to 0 so the next ShowProgress starts from an empty bar.
            _progressbarCompletion.Value = 0;
            _progressbarCompletion.Visible = false;
            _progressbarCompletion.Update();
        }
    }
}
