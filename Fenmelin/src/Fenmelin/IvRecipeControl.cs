/*
 * Edits one channel's IV sweep recipe through a WinForms user control. The constructor builds the
 * controls, hides options the chamber's configuration rules out, fills the averaging combo and
 * loads default values. populateControls copies an IVProfile into the controls, turning its IvMode
 * string into two combo selections; getProfile reads the controls back into a new IVProfile, and
 * saveIVProfile stores it on a Task. The ivMode and trackingModes handlers keep the tracking and
 * timing controls' visibility in step with the chosen mode, and the copy button passes the current
 * profile to a callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Fenmelin.UI;

namespace Fenmelin {
	// The UI used to display and configure IV Scans.
	public partial class IvRecipeControl : UserControl {
		/// <summary>
		/// Channel number stamped onto every profile that getProfile builds; exposed read-only
		/// through Channel.
		/// </summary>
		private int channel;
		private Chamber chamber;
		/// <summary>
		/// Called with a freshly built profile when the copy button is clicked.
		/// </summary>
		private TaskEditor.copyToAllChannels copyToAllChannelsCallback;

		public int Channel {
			get { return channel; }
		}


		/// <summary>
		/// Indices follow the order of the trackingModes items in InitializeComponent; on UV
		/// chambers only MPP and VOC remain, at indices 0 and 1, which still match the first two
		/// constants.
		/// </summary>
		private const int TRACKING_MODE_MPP = 0; // Values associated with combo boxes values.
		private const int TRACKING_MODE_VOC = 1;
		private const int TRACKING_MODE_ISC = 2;
		private const int TRACKING_MODE_FIXED_VOLTAGE = 3;
		private const int TRACKING_MODE_FIXED_CURRENT = 4;

		/// <summary>
		/// Maps an integration-time label to its position in setupAveraging; populateControls uses
		/// it to select the decoded averaging time, and a label missing from it throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<string, int> IntegrationTimeIndices;

		public IvRecipeControl(
            int channel, Chamber chamber,
            TaskEditor.copyToAllChannels copyToAllChannelsCallback,
            double defaultModuleArea) {
			this.channel = channel;
			this.chamber = chamber;
			this.copyToAllChannelsCallback = copyToAllChannelsCallback;

			// InitializeComponent must come first because every later step touches the controls,
			// and the averaging combo must be filled before initalizeIVSettings selects index 2 in
			// it.
			InitializeComponent();
			setupVisibleOptions();
			this.IntegrationTimeIndices = IvSweepParameterSet.InitializeIntegrationTimeComboBox(
                this.setupAveraging);
			initalizeIVSettings(chamber, defaultModuleArea);
			
		}



		/// <summary>
		/// The temperature sensor selector and its label are always hidden; the source current
		/// limit box, label and unit are hidden when the configuration disables light IV current
		/// limiting.
		/// </summary>
		private void setupVisibleOptions() {
			PlcType plcType = chamber.PlcType;

			setupTemperatureSensor.Visible = false;
			label10.Visible = false;

            if (chamber.ApplicationCofiguration.DisableLightIvCurrenLimiting)
            {
                textBoxSourceCurrentLimit.Visible = false;
                labelIvSourceLimit.Visible = false;
                labelIvSourceLimitUnit.Visible = false;
            }
		}


		/// <summary>
		/// Sets the GUI controls of the recipe based on the supplied profile.
		/// </summary>
		/// <param name="ivProfile">The recipe to display.</param>
		public void populateControls(IVProfile ivProfile) {
			ivStartVoltage.Text = ivProfile.StartVoltage.ToString();
			ivEndVoltage.Text = ivProfile.EndVoltage.ToString();
			ivNumberOfDatapoints.Text = ivProfile.NumberOfPoints.ToString();
			ivCurrentLimit.Text = ivProfile.CurrentLimitSinking.ToString();
            textBoxSourceCurrentLimit.Text = ivProfile.CurrentLimitSourcing.ToString();
			setupAveraging.SelectedIndex =
                IntegrationTimeIndices[
                    IvSweepParameterSet.DecodeItegrationTime(ivProfile.AveragingTime)];
			setupTemperatureSensor.SelectedIndex = ivProfile.TemperatureSensor;

			// Changing ivMode here can fire ivMode_SelectedIndexChanged, which for index 0 zeroes
			// the sweep interval and samples per update and unchecks performIVSweeps, so the
			// timing values must be written after this call.
			getIVProfileModeAndAnalysis(ivProfile);

			performIVSweeps.Checked = ivProfile.DoIntervalIvSweeps;
			// Minutes come from Math.Floor of TotalMinutes, so hours fold into minutes: 1 h 5 min
			// 20 s gives 65 and 20.
			sweepFreqMins.Value = Convert.ToDecimal(Math.Floor(ivProfile.IvSweepInterval.TotalMinutes));
			sweepFreqSecs.Value = ivProfile.IvSweepInterval.Seconds;

			ivSecsBetween.Value = ivProfile.TimeBetween.Seconds;
			ivMinsBetween.Value = Convert.ToDecimal(Math.Floor(ivProfile.TimeBetween.TotalMinutes));
			samplePerUpdate.Value = Convert.ToDecimal(ivProfile.SamplesPerUpdate);

			setupTrackingValue.Text = ivProfile.TrackingModeValue.ToString();
			// Runs after the mode selection, so right after loading any nonzero value shows the
			// box, even in MPP tracking.
			setupTrackingValue.Visible = ivProfile.TrackingModeValue == 0 ? false : true;

			textBoxModuleArea.Text = ivProfile.ModuleArea.ToString();
		}


		/// <summary>
		/// Tracking modes select ivMode 1 plus the matching trackingModes entry, with "MPPT"
		/// meaning MPP tracking; LIGHTIV, DARKIV, VOLTAGERAMP and any unknown string select ivMode
		/// 0 with MPP parked in trackingModes.
		/// </summary>
		private void getIVProfileModeAndAnalysis(IVProfile ivProfile) {
			switch (ivProfile.IvMode) {
				case "ISC TRACKING":
					ivMode.SelectedIndex = 1;
					trackingModes.SelectedIndex = TRACKING_MODE_ISC;
					break;
				case "VOC TRACKING":
					ivMode.SelectedIndex = 1;
					trackingModes.SelectedIndex = TRACKING_MODE_VOC;
					break;
				case "FIXED VOLTAGE":
					ivMode.SelectedIndex = 1;
					trackingModes.SelectedIndex = TRACKING_MODE_FIXED_VOLTAGE;
					setupTrackingValue.Text = ivProfile.TrackingModeValue.ToString();
					break;
				case "FIXED CURRENT":
					ivMode.SelectedIndex = 1;
					trackingModes.SelectedIndex = TRACKING_MODE_FIXED_CURRENT;
					setupTrackingValue.Text = ivProfile.TrackingModeValue.ToString();
                    break;
                case "MPPT":
                    ivMode.SelectedIndex = 1;
                    trackingModes.SelectedIndex = TRACKING_MODE_MPP;
                    break;
				case "LIGHTIV":
					ivMode.SelectedIndex = 0;
					trackingModes.SelectedIndex = TRACKING_MODE_MPP;
                    break;
				case "DARKIV":
					ivMode.SelectedIndex = 0;
                    trackingModes.SelectedIndex = TRACKING_MODE_MPP;
                    break;
				case "VOLTAGERAMP":
					ivMode.SelectedIndex = 0;
                    trackingModes.SelectedIndex = TRACKING_MODE_MPP;
                    break;
				default:
					ivMode.SelectedIndex = 0;
                    trackingModes.SelectedIndex = TRACKING_MODE_MPP;
                    break;
			}
		}

		//Handles the display of tracking mode parameters if label different mode is chosen
		private void trackingModes_SelectedIndexChanged(object sender, EventArgs e) {
			int index = trackingModes.SelectedIndex;
            setupTrackingModeUI(index);
		}


		/// <summary>
		/// Index 0 is the voltage ramp: tracking and interval-sweep controls are hidden and their
		/// values zeroed, so a later getProfile records no interval sweeps and zero samples per
		/// update. Index 1 shows them and reapplies the tracking choice.
		/// </summary>
		private void ivMode_SelectedIndexChanged(object sender, EventArgs e) {
			if (ivMode.SelectedIndex == 0) {
				trackingModes.Visible = false;
				setupTrackingValue.Visible = false;
				sweepFreqMins.Visible = false;
				sweepFreqSecs.Visible = false;
				sweepFreqMins.Value = 0;
				sweepFreqSecs.Value = 0;
				performIVSweeps.Checked = false;
				performIVSweeps.Visible = false;
				sampleBetweenUpdatesLabel.Visible = false;
				samplePerUpdate.Visible = false;
				samplePerUpdate.Value = 0;
				labelTrackingModeUnits.Visible = false;
			}
			else {
				sampleBetweenUpdatesLabel.Visible = true;
				samplePerUpdate.Visible = true;
				trackingModes.Visible = true;
				sweepFreqMins.Visible = true;
				sweepFreqSecs.Visible = true;
				performIVSweeps.Visible = true;

                setupTrackingModeUI(trackingModes.SelectedIndex);
			}
		}

		/// <summary>
		/// Displays or hides UI elements depending on which tracking mode is selected.
		/// </summary>
		/// <param name="index">The index of the new tracking mode.</param>
		private void setupTrackingModeUI(int index) {
            // Hidden first so that only fixed voltage or fixed current shows it again; while
            // trackingModes is hidden it stays hidden and the unit label is left untouched.
            setupTrackingValue.Visible = false;

            if (trackingModes.Visible)
            {
				if (index == TRACKING_MODE_FIXED_VOLTAGE) {
					displayTrackingModeParameter("V");
				}
				else if (index == TRACKING_MODE_FIXED_CURRENT) {
					displayTrackingModeParameter("A");
				}
				else {
					setupTrackingValue.Visible = false;
                    labelTrackingModeUnits.Visible = false;
				}
			}
		}

		/// <summary>
		/// Shows the value box with its unit label, "V" for fixed voltage or "A" for fixed current.
		/// </summary>
		private void displayTrackingModeParameter(string unit) {
			setupTrackingValue.Visible = true;
			labelTrackingModeUnits.Text = unit;
			labelTrackingModeUnits.Visible = true;
		}

		private void initalizeIVSettings(Chamber chamber, double defaultModuleArea) {
			// On UV chambers the combo keeps only MPP and VOC tracking; walking from the end keeps
			// RemoveAt from shifting items not yet checked.
			HashSet<string> uvAllowedModes = new HashSet<string> { "MPP TRACKING", "VOC TRACKING" };

			if (chamber.HasUvInformation) {
				for (int i = trackingModes.Items.Count - 1; i > -1; i--) {
					if (!uvAllowedModes.Contains(trackingModes.Items[i].ToString())) {
						trackingModes.Items.RemoveAt(i);
					}
				}
			}

			// The start voltage box is empty right after InitializeComponent, so these defaults
			// apply on construction; populateControls later overwrites them.
			if (ivStartVoltage.Text == string.Empty || ivStartVoltage.Text == null) {
				ivStartVoltage.Text = "0.0";
				ivEndVoltage.Text = "100.0";
                ivCurrentLimit.Text = "10.0";
                textBoxSourceCurrentLimit.Text = "0.5";
				ivNumberOfDatapoints.Text = "100";
				ivMinsBetween.Value = 0;
				ivSecsBetween.Value = 30;
				ivMode.SelectedIndex = 0;
				setupAveraging.SelectedIndex = 2;
				setupTemperatureSensor.SelectedIndex = 0;
				trackingModes.SelectedIndex = 0;
				setupTrackingValue.Text = "50.0";

				textBoxModuleArea.Text = defaultModuleArea.ToString();
			}

			// Light-IV-only or UV chambers are locked into tracking: ivMode is set to 1, which
			// fires its handler and shows the tracking controls, then hidden and disabled, and the
			// source-limit controls are hidden.
			if (chamber.ApplicationCofiguration.LightIvOnly || chamber.HasUvInformation) {
                textBoxSourceCurrentLimit.Visible = false;
                labelIvSourceLimit.Visible = false;
                labelIvSourceLimitUnit.Visible = false;
				ivMode.SelectedIndex = 1;
				ivMode.Visible = false;
				ivMode.Enabled = false;

				Control parent = this.trackingModes.Parent;
				// Centres the tracking row in the Mode group: with the designer sizes, group
				// height 69 and combo height 21 give top 24; the unit label sits 4 lower to line
				// up with the combo text.
				int top = (ivMode.Parent.Height - trackingModes.Height) / 2;
				
				trackingModes.Visible = true;
				trackingModes.Enabled = true;
				trackingModes.Top = top;
				labelTrackingModeUnits.Top = top + 4;
				setupTrackingValue.Top = top;
				parent.Refresh();
			}
		}


		private void buttonCopyToAllChannels_Click(object sender, EventArgs e) {
			// The profile is built from the current control values and carries this control's
			// channel.
			copyToAllChannelsCallback(getProfile());
		}


		/// <summary>
		/// ivMode "TRACKING" contains "TRACK"; the tracking item then picks the IvMode and
		/// IvAnalysis pair, and MPP TRACKING falls to the final MPPT branch. The voltage ramp
		/// stores analysis LIGHTIV with mode VOLTAGERAMP, which populateControls maps back to
		/// ivMode 0.
		/// </summary>
		private void setIVProfileModeAndAnalysis(IVProfile ivProfile) {
			if (ivMode.SelectedItem.ToString().Contains("TRACK")) {
				if (trackingModes.SelectedItem.ToString().Contains("ISC")) {
					ivProfile.IvMode = "ISC TRACKING";
					ivProfile.IvAnalysis = "ISCTRACKING";
				}
				else if (trackingModes.SelectedItem.ToString().Contains("VOC")) {
					ivProfile.IvMode = "VOC TRACKING";
					ivProfile.IvAnalysis = "VOCTRACKING";
				}
				else if (trackingModes.SelectedItem.ToString().StartsWith("VOLT")) {
					ivProfile.IvMode = "VOLTAGERAMP";
					ivProfile.IvAnalysis = "VOLTAGERAMP";
				}
				else if (trackingModes.SelectedItem.ToString().Contains("FIXED VOLTAGE")) {
					ivProfile.IvMode = "FIXED VOLTAGE";
					ivProfile.IvAnalysis = "FIXEDVOLTAGE";
					try {
						// On a parse failure the exception is wrapped in a FenmelinException
						// without rethrowing and a message is shown, so saving continues with
						// TrackingModeValue left as the new profile holds it.
						ivProfile.TrackingModeValue = Convert.ToDouble(setupTrackingValue.Text);
					}
					catch (Exception ex) {
                        new FenmelinException(ex);
						MessageBox.Show("Invalid Fixed Voltage.  Please enter valid value, setting value to 0V");
					}
				}
				else if (trackingModes.SelectedItem.ToString().Contains("FIXED CURRENT")) {
					ivProfile.IvMode = "FIXED CURRENT";
					ivProfile.IvAnalysis = "FIXEDCURRENT";
					try {
						ivProfile.TrackingModeValue = Convert.ToDouble(setupTrackingValue.Text);
					}
					catch (Exception ex) {
                        new FenmelinException(ex);
						MessageBox.Show("Invalid Fixed Current.  Please enter valid value, setting value to 0A");
					}
				}
				else {
					ivProfile.IvMode = "MPPT";
					ivProfile.IvAnalysis = "MPPT";
				}
			}
			else {
				ivProfile.IvAnalysis = "LIGHTIV";
				ivProfile.IvMode = "VOLTAGERAMP";
			}
		}


		/// <summary>
		/// Builds a TimeSpan from the update interval controls and reports any conversion exception
		/// in a message box.
		/// </summary>
		private void samplePerUpdate_ValueChanged(object sender, EventArgs e) {
			try {
				TimeSpan timeBetween = new TimeSpan(0, Convert.ToInt32(ivMinsBetween.Value), Convert.ToInt32(ivSecsBetween.Value));
			}
			catch (Exception ex) {
				new FenmelinException(ex);
				MessageBox.Show("Error validating the Sample Updates : " + ex.Message);
			}
		}


		/// <summary>
		/// Each text field goes through UiUtils.ValidateUserInput with a setter lambda, a message
		/// for empty input and one for invalid input.
		/// </summary>
		private IVProfile getProfile() {
			IVProfile ivprof = new IVProfile();
			ivprof.Name = "IV";
			ivprof.Channel = channel;

			UiUtils.ValidateUserInput(
                input => { ivprof.StartVoltage = Convert.ToDouble(input); },
                ivStartVoltage.Text,
                "You must enter a start voltage.",
                "Invalid IV Configuration start voltage");

			UiUtils.ValidateUserInput(
                input => { ivprof.EndVoltage = Convert.ToDouble(input); },
                ivEndVoltage.Text,
                "You must enter an end voltage.",
                "Invalid IV Configuration end voltage");

			UiUtils.ValidateUserInput(
                input =>
                {
				    ivprof.NumberOfPoints = Convert.ToInt32(input);
                    // Clamps the point count: 150 becomes 100 and 1 becomes 2, so a sweep has 2 to
                    // 100 points.
                    if (ivprof.NumberOfPoints > 100)
                    {
                        ivprof.NumberOfPoints = 100;
                    }

                    if (ivprof.NumberOfPoints < 2)
                    {
                        ivprof.NumberOfPoints = 2;
                    }
                },
                ivNumberOfDatapoints.Text,
                "You must enter a number of datapoints.",
                "Invalid IV Configuration number of datapoints");

            UiUtils.ValidateUserInput(
                input => { ivprof.CurrentLimitSinking = Convert.ToDouble(input); },
                ivCurrentLimit.Text,
                "You must enter an IV Current Limit Sink",
                "Invalid IV Configuration current limit sink");

            UiUtils.ValidateUserInput(
                input => { ivprof.CurrentLimitSourcing = Convert.ToDouble(input); },
                textBoxSourceCurrentLimit.Text,
                "You must enter an IV Current Limit Source",
                "Invalid IV Configuration current limit source");

			// Needs an averaging item selected, which the constructor's defaults or
			// populateControls provide.
			ivprof.AveragingTime =
                IvSweepParameterSet.EncodeIntegrationTime(
                    this.setupAveraging.SelectedItem.ToString());
			ivprof.TemperatureSensor = setupTemperatureSensor.SelectedIndex;

            // MPPT sweep percent is defunct for now.  It is hard coded to 20% here.
			ivprof.MpptSweepPercent = Convert.ToDouble(20);

            try
            {
                // An unparsable area is logged at warning level and ModuleArea keeps its initial
                // value.
                ivprof.ModuleArea = double.Parse(textBoxModuleArea.Text);
            }
            catch (Exception ex)
            {
                new FenmelinException(ex, FenmelinException.ErrorLevel.WARN);
            }

			// TimeSpan normalises the parts, so 0 minutes and 90 seconds give 1 min 30 s.
			ivprof.TimeBetween =
                new TimeSpan(
                    0, Convert.ToInt32(ivMinsBetween.Value), Convert.ToInt32(ivSecsBetween.Value));
			setIVProfileModeAndAnalysis(ivprof);

			// When unchecked, DoIntervalIvSweeps and IvSweepInterval keep the values a new
			// IVProfile holds.
			if (performIVSweeps.Checked) {
				ivprof.DoIntervalIvSweeps = true;
                ivprof.IvSweepInterval =
                    new TimeSpan(
                        0, Convert.ToInt32(sweepFreqMins.Value), Convert.ToInt32(sweepFreqSecs.Value));
			}

			ivprof.SamplesPerUpdate = (int)samplePerUpdate.Value;
			return ivprof;
		}

		public IVProfile saveIVProfile(Task task) {
			IVProfile ivprof = getProfile();

			// The profile is added to the task and also registered as the IV profile for its
			// channel.
			task.AddProfile(ivprof);
			task.SetIVProfile(ivprof.Channel, ivprof);

			return ivprof;
		}
	}
}
