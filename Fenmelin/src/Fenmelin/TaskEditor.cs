/*
 * A user control that edits one Task for a chamber. The constructor removes tabs and options the
 * chamber lacks, then loads the task's timing, lighting, temperature and per-channel IV settings
 * into the controls. saveTaskFromUi later reads those controls into a new Task. While the user
 * edits, timing controls report the summed duration through taskUpdateCallback as a TIME change,
 * and the cool-down box reports as a COOLDOWN change. Pruning in populateTimingTab runs after the
 * task's values are selected, so the remaining combo items keep a valid selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Database;
using Fenmelin.UI;

namespace Fenmelin
{
  /// <summary>
  /// Receives the RecipeChange notices raised by updateTaskTime and coolDownStart_CheckedChanged.
  /// </summary>
  public delegate void UpdateTaskTimeDispay(RecipeChange message);

  public partial class TaskEditor : UserControl
  {
    private Chamber chamber;
    private Task task;
    private BaseDb ds;
    private bool editsMade = false;
    /// <summary>
    /// Each channel's IvRecipeControl gets this Name so it can be found again through
    /// Controls[name]; populateIvControls uses the same text as a literal, so the two must match.
    /// </summary>
    private string ivRecipeControlName = "ChannelControl";
    public UpdateTaskTimeDispay taskUpdateCallback;

    public delegate void copyToAllChannels(IVProfile ivProfile);

    public bool EditsMade
    {
      get { return editsMade; }
    }

    /// <summary>
    /// Returns the task given to the constructor, not the one built by saveTaskFromUi;
    /// SetUpTaskEndConditions may have changed its run mode and end threshold.
    /// </summary>
    public Task Task
    {
      get { return task; }
    }

    /// <summary>
    /// Passed to every IvRecipeControl in setupChannelTabs; it pushes one profile into all channel
    /// tabs, including the tab that raised it.
    /// </summary>
    public void copyToAllChannelsCallback(IVProfile ivProfile)
    {
      foreach (TabPage ivRecipeTabPage in tabControlIvRecipeControls.TabPages)
      {
        ((IvRecipeControl) ivRecipeTabPage.Controls[ivRecipeControlName]).populateControls(ivProfile);
      }
    }

    public TaskEditor(Chamber chamber, Task task, BaseDb ds, UpdateTaskTimeDispay taskUpdateCallback, double defaultModuleArea)
    {
      this.chamber = chamber;
      this.task = task;
      this.ds = ds;
      // Must be set before the populate calls below, because setting numeric and checkbox values
      // fires updateTaskTime, which invokes this callback during construction.
      this.taskUpdateCallback = taskUpdateCallback;

      // Creates the controls; every later step reads or changes them.
      InitializeComponent();

      // Default lighting state; populateTimingTab overwrites it from task.AreLightsOn.
      radioButtonDark.Checked = false;
      radioButtonLight.Checked = true;
      setupVisibleOptions();
      // Channel tabs are built even when the IV tab was removed, so saving and loading IV profiles
      // still find their controls.
      setupChannelTabs(defaultModuleArea);
      initializeLightingProfileTab();
      populateTimingTab();
      // Selecting a profile fires the index-changed handler, which on a chamber with lamp control
      // resets the Light/Dark radios that populateTimingTab just loaded from the task.
      populateLightingControl(task.LightProfile);
      populateTemperatureProfile(task.TempProfile);
      populateIvControls(task);
    }

    private void initializeLightingProfileTab()
    {
      // Items are plain name strings in the enumeration order of the returned values;
      // populateLightingControl and saveTaskFromUi match against them by text.
      foreach (string name in LightingProfile.allProfilesInDatabase(ds).Values)
      {
        lightingProfileNameComboBox.Items.Add(name);
      }
    }

    private void setupChannelTabs(double defaultModuleArea)
    {
      int i = 0;
      // Flattens the nested layout and sorts it without duplicates, so a layout {{3,1},{2,3}}
      // yields tabs "Channel 1", "Channel 2", "Channel 3"; i tracks the page just added.
      foreach (var channel in new SortedSet<int>(chamber.ChannelLayout.SelectMany(x => x)))
      {
        var x = new IvRecipeControl(channel, chamber, copyToAllChannelsCallback, defaultModuleArea)
                                  {Name = ivRecipeControlName};
        tabControlIvRecipeControls.TabPages.Add("Channel " + channel);
        tabControlIvRecipeControls.TabPages[i++].Controls.Add(x);
      }
    }

    private void setupVisibleOptions()
    {
      // With lamp control, lighting comes from the profile tab and the radios are hidden, because
      // the profile combo drives them. Without it, the tab is hidden but its combo keeps its
      // items, and saveTaskFromUi still reads them.
      if (!chamber.HasLampControl)
      {
        tabControlTaskDetails.TabPages.Remove(lightingProfile);
      }
      else
      {
        groupBoxLightingCondition.Visible = false;
      }

      if (!chamber.HasIvSystem)
      {
        tabControlTaskDetails.TabPages.Remove(addOn);
      }

      if (!chamber.HasTemperatureControl)
      {
        tabControlTaskDetails.TabPages.Remove(temperatureProfile);
      }

      // Light-only IV forces Light on and hides the choice, whatever the lamp setting.
      if (chamber.ApplicationCofiguration.LightIvOnly)
      {
        radioButtonLight.Checked = true;
        groupBoxLightingCondition.Visible = false;
      }
    }

    private void populateTimingTab()
    {
      radioButtonLight.Checked = task.AreLightsOn;
      radioButtonDark.Checked = !task.AreLightsOn;
      coolDownStart.Checked = task.StartCoolDown;

      // A mode outside these three leaves the combo unselected, so the designer's visibility of
      // the start detail groups stays as it is.
      switch (task.TaskStartMode)
      {
        case Mode.IMMEDIATE:
          comboBoxTaskStartCondition.SelectedIndex = 0;
          break;
        case Mode.TIMED:
          comboBoxTaskStartCondition.SelectedIndex = 1;
          break;
        case Mode.CONDITIONAL:
          comboBoxTaskStartCondition.SelectedIndex = 2;
          break;
      }

      // Only the Days, Hours, Minutes and Seconds components are shown; milliseconds are dropped.
      // For example, 1.02:03:04 fills the fields with 1, 2, 3 and 4. The spinners keep the default
      // maximum of 100, so a value above that makes the assignment throw.
      TimeSpan startTime = task.TaskStartupTime;
      startDays.Value = startTime.Days;
      startHours.Value = startTime.Hours;
      startMins.Value = startTime.Minutes;
      startSecs.Value = startTime.Seconds;

      switch (task.TaskRunMode)
      {
        case Mode.TIMED:
          comboBoxTaskEndCondition.SelectedIndex = 0;
          break;
        case Mode.TIMED_OR_CODITIONAL:
          comboBoxTaskEndCondition.SelectedIndex = 1;
          // EndThreshold is nullable; in this mode it must hold a value, or .Value throws.
          numericUpDownUvAccumulation.Value = (decimal) task.EndThreshold.Value;
          break;
      }

      TimeSpan runTime = task.TaskRunTime;
      endDays.Value = runTime.Days;
      endHours.Value = runTime.Hours;
      endMins.Value = runTime.Minutes;
      endSecs.Value = runTime.Seconds;

      // Runs after the task's start mode was selected, so that RemoveNonImmediateStart can force
      // index 0 before trimming the other items.
      if (!chamber.IsStandaloneIv)
      {
        RemoveNonImmediateStart();
      }

      // Without UV data only "Time Duration" remains. With UV data only the combined option
      // remains, and it is selected.
      if (!chamber.HasUvInformation)
      {
        RemoveTimedAndCondintionalStop();
      }
      else
      {
        RemoveTimedStop();
      }
    }

    private void RemoveTimedAndCondintionalStop()
    {
      comboBoxTaskEndCondition.Items.RemoveAt(1);
      SetUpTaskEndConditions(false);
    }

    private void RemoveTimedStop()
    {
      comboBoxTaskEndCondition.Items.RemoveAt(0);
      comboBoxTaskEndCondition.SelectedIndex = 0;
      SetUpTaskEndConditions(true);
    }

    private void RemoveNonImmediateStart()
    {
      comboBoxTaskStartCondition.SelectedIndex = 0;
      // Removes items from the end down to index 1, so the selected item 0 and the lower indices
      // stay valid while the list shrinks.
      for (int i = comboBoxTaskStartCondition.Items.Count - 1; i > 0; i--)
      {
        comboBoxTaskStartCondition.Items.RemoveAt(i);
      }
    }

    /// <summary>
    /// Two controls are read as minutes and seconds, and four as days, hours, minutes and seconds;
    /// any other count gives zero. TimeSpan carries overflow over, so 2 minutes and 75 seconds
    /// become 00:03:15.
    /// </summary>
    private TimeSpan getTime(params NumericUpDown[] controls)
    {
      var num = controls.Length;
      if (num == 2)
      {
        return new TimeSpan(0, Convert.ToInt32(controls[0].Value), Convert.ToInt32(controls[1].Value));
      }
      else if (num == 4)
      {
        return new TimeSpan(Convert.ToInt32(controls[0].Value), Convert.ToInt32(controls[1].Value),
                            Convert.ToInt32(controls[2].Value), Convert.ToInt32(controls[3].Value));
      }

      return new TimeSpan(0, 0, 0);
    }

    private TimeSpan getStartTime()
    {
      return getTime(startDays, startHours, startMins, startSecs);
    }

    private TimeSpan GetRunTime()
    {
      return getTime(endDays, endHours, endMins, endSecs);
    }

    private double GetUvThreshold()
    {
      return (double) numericUpDownUvAccumulation.Value;
    }

    private TimeSpan getRampTime()
    {
      return getTime(tempRampMinutes, tempRampSeconds);
    }

    /// <summary>
    /// Builds a new Task from the controls. The start delay is stored only for the Delayed option,
    /// and the temperature threshold only for the temperature option. On a lamp chamber with no
    /// profile selected, this throws FenmelinException.
    /// </summary>
    public Task saveTaskFromUi()
    {
      var initializedTask = new Task();

      initializedTask.AreLightsOn = radioButtonLight.Checked;
      initializedTask.StartCoolDown = coolDownStart.Checked;
      switch (comboBoxTaskStartCondition.SelectedIndex)
      {
        case 0:
          initializedTask.TaskStartMode = Mode.IMMEDIATE;
          break;
        case 1:
          initializedTask.TaskStartMode = Mode.TIMED;
          initializedTask.TaskStartupTime = getStartTime();
          break;
        case 2:
          initializedTask.TaskStartMode = Mode.CONDITIONAL;
          initializedTask.StartThreshold = (double) numericStartTemperature.Value;
          initializedTask.StartThresholdTolerance = (double) numericStartTemperatureTolerance.Value;
          break;
      }

      // Matched by text rather than index, because pruning can remove the first item and shift the
      // indices; after RemoveTimedStop, index 0 is the combined option.
      switch (comboBoxTaskEndCondition.Text)
      {
        case "Time Duration":
          initializedTask.TaskRunMode = Mode.TIMED;
          initializedTask.TaskRunTime = GetRunTime();
          break;
        case "Time Duration or UV Accumulation":
          initializedTask.TaskRunMode = Mode.TIMED_OR_CODITIONAL;
          initializedTask.TaskRunTime = GetRunTime();
          initializedTask.EndThreshold = GetUvThreshold();
          break;
      }

      // A fresh GUID names the new temperature profile; the same variable is then reused for the
      // lighting profile name.
      string name = Guid.NewGuid().ToString();

      //creating a new TemperatureProfile when saving the task
      if (initializedTask.TempProfile == null)
      {
        initializedTask.TempProfile = new TemperatureProfile(name);
      }

      if (chamber.HasTemperatureControl)
      {
        //getting input from UI for the temperature controls, if they even exist...  
        UiUtils.ValidateUserInput(delegate(string input) { initializedTask.TempProfile.Setpoint = Double.Parse(input); },
                                   setPointTemp.Text, "You must select a setpoint temperature.",
                                   "Invalid task setpoint temperature");

        UiUtils.ValidateUserInput(
          delegate(string input) { initializedTask.TempProfile.SetpointTolerance = Double.Parse(input); },
          textBoxTemperatureTolerance.Text, "You must select a setpoint temperature tolerance",
          "Invalid task setpoint tolerance.");
      }

      // The ramp flag is stored even on chambers without temperature control, but the ramp values
      // are read only when that control exists.
      initializedTask.TempProfile.IsRamp = rampTemperatureCheckBox.Checked;
      if (initializedTask.TempProfile.IsRamp && chamber.HasTemperatureControl)
      {
        UiUtils.ValidateUserInput(delegate(string input) { initializedTask.TempProfile.Startpoint = Double.Parse(input); },
                                   startTempSetpoint.Text,
                                   "You must specify a ramp starting temperature, if temperature ramping is enabled.",
                                   "Invalid ramp starting temperature.");

        UiUtils.ValidateUserInput(delegate { initializedTask.TempProfile.RampTime = getRampTime(); },
                                   "Invalid temperature profile ramp time.");
      }

      if (lightingProfileNameComboBox.Items.Count > 0)
      {
        if (chamber.HasLampControl && lightingProfileNameComboBox.SelectedIndex < 0)
        {
          throw new FenmelinException("You must select a lighting profile");
        }

        // Falls back to the first profile when nothing is selected, which the check above allows
        // only on chambers without lamp control.
        name = lightingProfileNameComboBox.Items[
          lightingProfileNameComboBox.SelectedIndex < 0 ? 0 : lightingProfileNameComboBox.SelectedIndex].ToString();
        name = name.Trim(); //Get rid of any whitespace.
        // Any name containing "off", in any case, forces lights off; for example, "Lights Off"
        // sets AreLightsOn to false even if Light was checked.
        if (chamber.HasLampControl && name.ToLower().Contains("off"))
        {
          initializedTask.AreLightsOn = false;
        }
        // A name made only of whitespace trims to empty, and no profile is loaded.
        if (name != null && name != string.Empty)
        {
          if (initializedTask.LightProfile == null)
          {
            //creating a new LightingProfile when saving the task
            initializedTask.LightProfile = new LightingProfile(name);
          }
          initializedTask.LightProfile.loadProfile(ds, name);
        }
      }


      // When IV is unchecked, no IV profiles are saved, even though the channel tabs keep their
      // values.
      if (useIV.Checked)
      {
        createOrSaveIVProfiles(initializedTask);
      }

      return initializedTask;
    }

    private void createOrSaveIVProfiles(Task initializedTask)
    {
      // Each channel control writes its profile into the same task, in tab order.
      foreach (TabPage ivRecipeTabPage in tabControlIvRecipeControls.TabPages)
      {
        ((IvRecipeControl) ivRecipeTabPage.Controls[ivRecipeControlName]).saveIVProfile(initializedTask);
      }
    }

    /// <summary>
    /// Compares each item with the profile name exactly; with no match nothing is selected, and
    /// with several matches the last one wins.
    /// </summary>
    private void populateLightingControl(LightingProfile lightingProfile)
    {
      if (lightingProfile == null)
      {
        return;
      }
      for (int k = 0; k < this.lightingProfileNameComboBox.Items.Count; k++)
      {
        if (lightingProfileNameComboBox.Items[k].ToString() == lightingProfile.Name)
        {
          this.lightingProfileNameComboBox.SelectedIndex = k;
        }
      }
    }


    private void useIV_CheckedChanged(object sender, EventArgs e)
    {
      tabControlIvRecipeControls.Visible = useIV.Checked;
    }

    /// <summary>
    /// Profiles go to tabs by position, not by channel number; profiles beyond the tab count are
    /// ignored. An empty list unchecks Use IV, which hides the recipe tabs through
    /// useIV_CheckedChanged.
    /// </summary>
    private void populateIvControls(Task task)
    {
      List<IVProfile> ivProfiles = task.GetAllIV();
      if (ivProfiles.Count < 1)
      {
        useIV.Checked = false;
        return;
      }
      for (int i = 0; i < ivProfiles.Count; i++)
      {
        if (i >= tabControlIvRecipeControls.TabPages.Count)
        {
          break;
        }
        var ivRecipeControl = (IvRecipeControl) tabControlIvRecipeControls.TabPages[i].Controls["ChannelControl"];
        ivRecipeControl.populateControls(ivProfiles[i]);
      }
    }

    /// <summary>
    /// An index of -1 matches no case and leaves the visibility unchanged.
    /// </summary>
    private void taskStart_SelectedIndexChanged(object sender, EventArgs e)
    {
      switch (comboBoxTaskStartCondition.SelectedIndex)
      {
        case 0:
          groupBoxTaskStartTimeDetails.Visible = false;
          groupBoxTaskStartTemperatureDetails.Visible = false;
          break;
        case 1:
          groupBoxTaskStartTimeDetails.Visible = true;
          groupBoxTaskStartTemperatureDetails.Visible = false;
          break;
        case 2:
          groupBoxTaskStartTimeDetails.Visible = false;
          groupBoxTaskStartTemperatureDetails.Visible = true;
          break;
      }
    }

    private void rampTemperatureComboBox_CheckedChanged(object sender, EventArgs e)
    {
      rampGroupBox.Visible = rampTemperatureCheckBox.Checked;
      // The ramp time counts toward the total only while ramping is checked, so toggling the box
      // resends the total.
      updateTaskTime(sender, e);
    }

    /// <summary>
    /// A null profile clears the setpoint fields and turns ramping off; the ramp fields keep their
    /// current values.
    /// </summary>
    private void populateTemperatureProfile(TemperatureProfile temperatureProfile)
    {
      if (temperatureProfile == null)
      {
        setPointTemp.Text = string.Empty;
        textBoxTemperatureTolerance.Text = string.Empty;
        rampTemperatureCheckBox.Checked = false;
        return;
      }

      setPointTemp.Text = temperatureProfile.Setpoint.ToString();
      textBoxTemperatureTolerance.Text = temperatureProfile.SetpointTolerance.ToString();

      if (temperatureProfile.IsRamp)
      {
        startTempSetpoint.Text = temperatureProfile.Startpoint.ToString();
        tempRampSeconds.Value = Convert.ToDecimal(temperatureProfile.RampTime.Seconds);
        // Whole hours fold into minutes, so a ramp of 1:05:30 shows 65 minutes and 30 seconds;
        // above the 500-minute maximum, the assignment throws.
        tempRampMinutes.Value = Convert.ToDecimal(Math.Floor(temperatureProfile.RampTime.TotalMinutes));
        rampTemperatureCheckBox.Checked = true;
      }
      else
      {
        rampTemperatureCheckBox.Checked = false;
      }
    }

    /**
     * Send the change in time to the main TaskDisplay
     */

    private void updateTaskTime(object sender, EventArgs e)
    {
      // The start delay is added whatever start option is chosen. For example, a 10-minute delay,
      // a run of 1 day and a 5:30 ramp send "1.00:15:30".
      TimeSpan total = getStartTime() + GetRunTime() + (rampTemperatureCheckBox.Checked ? getRampTime() : new TimeSpan(0,0,0));

      taskUpdateCallback(new RecipeChange(RecipeChange.ChangeType.TIME, total.ToString()));
    }

    private void lightingProfileNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!chamber.HasLampControl)
      {
        return;
      }
      // Needs an exact "Lights Off" match, unlike the substring test in saveTaskFromUi.
      if (this.lightingProfileNameComboBox.SelectedItem.ToString() == "Lights Off")
      {
        radioButtonDark.Checked = true;
        radioButtonLight.Checked = false;
      }
      else
      {
        radioButtonLight.Checked = true;
        radioButtonDark.Checked = false;
      }
    }

    /// <summary>
    /// Changes the constructor's task. With UV shown, it sets the combined run mode and defaults
    /// the threshold to 15.0 only when none is set, so a threshold loaded earlier stays on screen.
    /// </summary>
    private void SetUpTaskEndConditions(bool showUvAccumulation)
    {
      if (showUvAccumulation)
      {
        this.groupBoxUvAccumulation.Visible = true;
        task.TaskRunMode = Mode.TIMED_OR_CODITIONAL;
        //If it's not already set in the task (loaded from file, or being updated), then set it.
        if (task.EndThreshold == null)
        {
          task.EndThreshold = 15.0;
          numericUpDownUvAccumulation.Value = (decimal) task.EndThreshold.Value;
        }
      }
      else
      {
        this.groupBoxUvAccumulation.Visible = false;
      }
    }

    /// <summary>
    /// Cleared only during setCooldownStart, so that a change made from code can skip the COOLDOWN
    /// notice.
    /// </summary>
    private bool sendUpdates = true;
    public void setCooldownStart(bool cooldown, bool update)
    {
      sendUpdates = update;
      // CheckedChanged fires inside this setter, while sendUpdates still holds the caller's
      // choice. If the box already has this value, no event fires.
      this.coolDownStart.Checked = cooldown;
      sendUpdates = true;
    }

    private void coolDownStart_CheckedChanged(object sender, EventArgs e)
    {
      if (sendUpdates)
      {
        // The payload is bool.ToString, so it is either "True" or "False".
        taskUpdateCallback(new RecipeChange(RecipeChange.ChangeType.COOLDOWN, this.coolDownStart.Checked.ToString()));
      }
    }
  }
}
