/*
 * Builds one channel's calibration tab: it lays out an editor control for each whitelisted
 * calibration location in two columns, stacks the action buttons in a third column, and puts a
 * hidden progress bar underneath. Reading runs the per-location NVM read commands through the
 * blocking client, parses the grouped responses and loads them into the editors. Writing gathers
 * the editors' two-point calibrations into a fresh set, turns it into write commands for this
 * channel and sends them one at a time. The read and write handlers share the progress bar and the
 * zero-based channel index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SolreNix.SystemB;
using System.Threading;
using System.Drawing;
using Fenmelin.Calibration;

namespace Fenmelin {
	public class CalibrationTabPage : TabPage {

     /// <summary>
     /// Only locations whose ToString() result is in this set get an editor control; every other
     /// location from the channel map is skipped.
     /// </summary>
     HashSet<String> NumericCalibrations = new HashSet<string>() { "I0", "I1", "I2", "I3", "I4", "I5", "I6", "V0", "V1", "V2", "RTD3", "RTD4", "TC", "VDAC" };
     /// <summary>
     /// Field initializers run before the constructor body, so this sequence is ready when
     /// InitializeCalibrations enumerates it.
     /// </summary>
     IEnumerable<CalibrationLocation> calibrations = CalibrationLocation.GetIv300OutputChannelCalibrationLocations().Values;
     
     /// <summary>
     /// Filled only by InitializeCalibrations. PopulateControl indexes it with parsed keys, so each
     /// location in a parsed set must have an entry here or the indexer throws
     /// KeyNotFoundException.
     /// </summary>
     public Dictionary<CalibrationLocation, CalibrationControl> CalibrationControls;


     Button _buttonWriteCalibration = new Button() { Text = "Write to IV System"};
     Button _buttonReadCalibration = new Button() { Text = "Read from IV System"};
     Button _buttonReloadCalibration = new Button() { Text = "Reload Calibration"};
     Button _buttonClose = new Button() { Text = "Close" };
     Button _buttonLoadDefault = new Button() { Text = "Load Default" };
     Button _buttonClearFields = new Button() { Text = "Clear Fields" };
     Button _buttonExportCalibration = new Button() { Text = "Export Calibration" };
     Button _buttonImportCalibration = new Button() { Text = "Import Calibration" };
     ProgressBar _progressbarCompletion = new ProgressBar();


     BlockingCommandInterpreter _client;
     private int zeroBasedChannel;
     private System.ComponentModel.IContainer components;

     /// <summary>
     /// The tab title shows the one-based number, while the commands use the zero-based index:
     /// channel 1 becomes index 0.
     /// </summary>
     public CalibrationTabPage(int OneBasedChannel, BlockingCommandInterpreter client) {
        _client = client;
        InitializeComponent();
        this.Text = "Channel " + OneBasedChannel.ToString();
        this.zeroBasedChannel = OneBasedChannel - 1;
        InitializeCalibrations();
     }

     protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
           components.Dispose();
        }
        base.Dispose(disposing);
     }

     /// <summary>
     /// Current-type locations go in the first column at x = 4, and V, T and R locations (TC, RTD3,
     /// RTD4, VDAC) go in the second. With controls 300 wide, the second column sits at x = 304 and
     /// the buttons at x = 608. With margin_y at 0, the controls stack with no gap.
     /// </summary>
     private void InitializeCalibrations() {
        int margin_y = 0;
        int margin_x = 4;

        int current_y = margin_y;
        int col_1_x = margin_x;
        int second_column_width = margin_x;
        int column_width = margin_x;
        int max_y = 0;
        int max_width = 0;
        CalibrationControls = new Dictionary<CalibrationLocation, CalibrationControl>();
        foreach (CalibrationLocation loc in calibrations) {
           // Any other first letter falls to the default branch and stays in the first column.
           if (NumericCalibrations.Contains(loc.ToString())) {
              CalibrationControl control = new CalibrationControl(loc);
              second_column_width = (control.Width + margin_x);
              column_width = second_column_width + (control.Width + margin_x);
              CalibrationControls[loc] = control;

              int col_x = col_1_x;
              switch (loc.ToString().Substring(0, 1)) {
                 case "I":
                    col_x = col_1_x;
                    break;
                 case "V":
                 case "T":
                 case "R":
                    col_x = second_column_width;
                    break;
                 default:
                    break;
              }
              // Resetting to the top at V0 starts the second column level with the first, so the
              // columns line up only if V0 is enumerated before the other second-column entries.
              if (loc.ToString() == "V0") {
                current_y = margin_y;
              }
              control.Location = new Point(col_x, current_y);
              Controls.Add(control);
              current_y += margin_y + control.Size.Height;

              // TC and VDAC reuse the generic editor but relabel its value columns.
              if (loc.ToString() == "TC") {
                 CalibrationControls[loc].LabelAdcValue.Text = "ASIC Val";
                 CalibrationControls[loc].LabelAdcValue.Invalidate();
              }
              if (loc.ToString() == "VDAC") {
                 CalibrationControls[loc].LabelPhysicalValue.Text = "Setpoint";
                 CalibrationControls[loc].LabelPhysicalValue.Invalidate();
                 CalibrationControls[loc].LabelAdcValue.Text = "Phys.Val";
                 CalibrationControls[loc].LabelAdcValue.Invalidate();
              }
              // max_width ends as the last control's width and max_y as the bottom of the taller
              // column; both size and place the progress bar.
              max_width = control.Width;
              if (current_y > max_y) {
                 max_y = current_y;
              }
           }
        }
        // margin_y is reused here as the button spacing. Buttons 50 high with an 8 gap land at y =
        // 8, 66, 124 and so on.
        margin_y = 8;
        Size size = new Size(100, 50);
        _buttonReadCalibration.Size = 
          _buttonWriteCalibration.Size =
          _buttonClose.Size =
          _buttonLoadDefault.Size = 
          _buttonClearFields.Size = 
          _buttonReloadCalibration.Size=
          _buttonImportCalibration.Size =
          _buttonExportCalibration.Size = size;

        _buttonClose.Click += ButtonCloseClicked;
        _buttonReadCalibration.Click += ButtonReadCalibrationClicked;
        _buttonWriteCalibration.Click += ButtonWriteCalibrationClicked;
        _buttonLoadDefault.Click += ButtonLoadDefaultClicked;
        _buttonClearFields.Click += ButtonClearFieldsClicked;
        _buttonReloadCalibration.Click += ButtonReloadCalibationClicked;
        _buttonExportCalibration.Click += ButtonExportCalibrationClicked;
        _buttonImportCalibration.Click += ButtonImportCalibrationClicked;

        this.AddControls(column_width, margin_y, margin_y,
            _buttonReadCalibration, 
            _buttonWriteCalibration, 
            _buttonReloadCalibration, 
            _buttonLoadDefault,
            _buttonClearFields,
            _buttonExportCalibration,
            _buttonImportCalibration,
            _buttonClose
        );

        // The bar sits under the lowest editor, one control wide, and stays hidden until
        // ShowProgress; the initial 50 is overwritten before it is shown.
        _progressbarCompletion.Location = new Point (margin_x, max_y);
        _progressbarCompletion.Size = new Size (max_width, 30);
        _progressbarCompletion.Visible = false;
        _progressbarCompletion.Value = 50;
        
        // This is what we want to do, but the style doesn't turn green
        _progressbarCompletion.Style = ProgressBarStyle.Continuous;
        _progressbarCompletion.ForeColor = Color.DarkGreen;
        _progressbarCompletion.BackColor = Color.DarkGray;

        Controls.Add(_progressbarCompletion);
     }

     /// <summary>
     /// Export and import hand the whole location-to-control map to CalibrationSerializer.
     /// </summary>
     private void ButtonExportCalibrationClicked(object sender, EventArgs e) {
        CalibrationSerializer.Serialize(CalibrationControls);
     }

     private void ButtonImportCalibrationClicked(object sender, EventArgs e) {
        CalibrationSerializer.Deserialize(CalibrationControls);
     }

     /// <summary>
     /// Does nothing without a client. Any status other than Normal is reported as a timeout.
     /// </summary>
     private void ButtonReloadCalibationClicked(object sender, EventArgs e) {
        if (null != _client) {
           CommandResponse response = _client.Execute(new ReloadCalibrationCommand());
           if (CommandResponseStatus.Normal != response.Status) {
              MessageBox.Show("Command timed out");
           }
        }
     }


     private void ButtonClearFieldsClicked(object sender, EventArgs e) {
        foreach (CalibrationControl control in CalibrationControls.Values) {
           control.ClearFields();
        }
     }

     private void ButtonLoadDefaultClicked(object sender, EventArgs e) {
        foreach (CalibrationControl control in CalibrationControls.Values) {
           control.SetDefaultCalibration();
        }
     }

     private void ButtonCloseClicked(object sender, EventArgs e) {
        this.FindForm().Close();
     }

     /// <summary>
     /// Responses are kept grouped per location in command order for ParseResponses. Progress moves
     /// once per location: with 4 locations it shows 25, 50, 75 and 100.
     /// </summary>
     private void ButtonReadCalibrationClicked(object sender, EventArgs e) {
        this.Cursor = Cursors.WaitCursor;

         Dictionary<CalibrationLocation, List<ReadNvmCommand>> commands = ReadIvCalibrationCommand.GetReadCommands(zeroBasedChannel);
         Dictionary<CalibrationLocation, List<CommandResponse>> responses = new Dictionary<CalibrationLocation, List<CommandResponse>>();
         
         int count = 0;
         ShowProgress(0);

         foreach (CalibrationLocation loc in commands.Keys) {
            responses.Add(loc, new List<CommandResponse>());
            foreach (ReadNvmCommand cmd in commands[loc]) {
               CommandResponse response = _client.Execute(cmd);
               responses[loc].Add(response);
            }
            count++;
            ShowProgress ((int)(100.0f * ((float)count/(float)commands.Keys.Count)));
         }

         CalibrationSet set = ReadIvCalibrationCommand.ParseResponses(responses);
         PopulateControl(set);
         // Stamps each parsed calibration with the key it was stored under, after the editors have
         // been populated.
         foreach (CalibrationLocation loc in set.calibrations.Keys) {
            set.calibrations[loc].MemoryLocation = loc;
         }

         HideProgress();
         this.Cursor = Cursors.Default;
      }

      /// <summary>
      /// Each location in the set is cleared before SetCalibration; editors whose location is
      /// absent from the set keep their contents. Update() repaints at once, since the handler
      /// blocks the UI thread.
      /// </summary>
      private void PopulateControl(CalibrationSet set) {
         foreach (CalibrationLocation loc in set.calibrations.Keys) {
            CalibrationControls[loc].ClearFields();
            CalibrationControls[loc].SetCalibration(set.calibrations[loc]);
         }
         Update();
      }

      private void ButtonWriteCalibrationClicked(object sender, EventArgs e) {
         // Get in input from the fields
         foreach (CalibrationControl control in CalibrationControls.Values) {
           control.Update();
         }
         // Nothing is sent unless the user confirms with Yes.
         if (DialogResult.Yes == MessageBox.Show("Are you sure you want to overwrite the system calibration?", "Overwrite Calibration?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)) {
           ShowProgress(0);
           List<WriteIvCalibrationCommand> cmd_list = WriteIvCalibrationCommand.GetCommands(ParseInput(), zeroBasedChannel);
           int count = 0;
           
           foreach (var cmd in cmd_list) {
              CommandResponse response = _client.Execute(cmd);
              // Stops at the first abnormal response; commands already executed stay applied on
              // the device.
              if (CommandResponseStatus.Normal != response.Status) {
                 HideProgress();
                 MessageBox.Show("Calibration write did not complete; the system calibration may be only partly written.");
                 return;
              }
              // count is post-incremented, so the bar shows the share finished before this
              // command: with 4 commands it shows 0, 25, 50 and 75, then hides.
              ShowProgress((int)(100.0f * count++ / cmd_list.Count));
              // Blocks the UI thread 200 ms per command, so 10 commands take at least 2 seconds.
              System.Threading.Thread.Sleep(200);
           }
           
           HideProgress();
         }
      }

      /// <summary>
      /// Each call makes a new identifier and reads DateTime.Now twice, so the two times may differ
      /// slightly. Controls whose GetCalibration returns null are left out of the set.
      /// </summary>
      private CalibrationSet ParseInput() {
        CalibrationSet set = new CalibrationSet();
        set.CalibrationUniqueIdentifier = Guid.NewGuid();
        set.CalibrationPerformedTime = System.DateTime.Now;
        set.CalibrationWrittenTime = System.DateTime.Now;
        foreach (CalibrationControl control in CalibrationControls.Values) {
          TwoPointCalibration cal = control.GetCalibration();
          if (cal != null) {
            set.calibrations[control.CalibrationLocation] = cal;
          }
        }
        return set;
      }
      /// <summary>
      /// Places the controls top to bottom at one x, advancing y by each control's height plus
      /// margin_y.
      /// </summary>
      private void AddControls(int start_x, int start_y, int margin_y, params Control[] controls) {
         foreach (Control c in controls) {
            c.Location = new Point(start_x, start_y);
            Controls.Add(c);
            start_y += c.Height + margin_y;
         }
      }
      /// <summary>
      /// Sets only the page's name and default size; the calibration layout is built in
      /// InitializeCalibrations.
      /// </summary>
      private void InitializeComponent() {
         this.SuspendLayout();
         // 
         // CalibrationTab
         // 
         this.Name = "CalibrationTab";
         this.Size = new System.Drawing.Size(268, 239);
         this.ResumeLayout(false);

      }

      /// <summary>
      /// Value must stay within the bar's Minimum..Maximum (0..100 by default) or the setter
      /// throws. Update() forces a repaint because the calling handlers keep the message loop busy.
      /// </summary>
      void ShowProgress(int percent) {
         _progressbarCompletion.Visible = true;
         _progressbarCompletion.Value = percent;
         _progressbarCompletion.Update();
      }

      /// <summary>
      /// Resets to 0 so the next ShowProgress starts from an empty bar.
      /// </summary>
      void HideProgress() {
         _progressbarCompletion.Value = 0;
         _progressbarCompletion.Visible = false;
         _progressbarCompletion.Update();
      }
   }
}
