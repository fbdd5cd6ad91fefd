/*
 * Shows a column of series checkboxes beside a ZedGraph chart for one chamber. The constructor
 * hides checkboxes for data the chamber lacks and routes every checkbox change to one handler.
 * That handler calls the stored callback, which can then read the current choices through
 * GetEnabledChamberViewOptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZedGraph;
using System.Drawing.Drawing2D;

namespace Fenmelin.UI
{
    public partial class ChamberStatusPanel : UserControl
    {
        public ChamberStatusPanel(Chamber chamber, DisplayOptionsChangedCallbackDelegate DisplayOptionsChangedCallback)
        {
            _chamber = chamber;
            this.DisplayOptionsChangedCallback = DisplayOptionsChangedCallback;
            // The checkboxes only exist after InitializeComponent, so the visibility and event
            // wiring below must follow this call.
            InitializeComponent();

            // A hidden checkbox still gets a key in GetEnabledChamberViewOptions; the designer
            // never sets Checked, so it stays false unless code checks it.
            checkBoxAnalogInput.Visible = chamber.HasAnalogInputs;
            checkBoxUvAccumulation.Visible = chamber.HasUvInformation;
            checkBoxAverageBallastPower.Visible = chamber.HasBallastStatusDatabaseTables;

            // One shared handler is used, so the callback is not told which box changed and must
            // re-read the whole set.
            checkBoxTC1.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxTC2.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxTC3.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxTC4.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxTC5.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxTC6.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxExhaust.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxIntake.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxElecCab.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxLsIntensity.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxRsIntensity.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxUvAccumulation.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxAnalogInput.CheckedChanged += new EventHandler(CheckChanged);
            checkBoxAverageBallastPower.CheckedChanged += new EventHandler(CheckChanged);


        }

        public delegate void DisplayOptionsChangedCallbackDelegate();
        /// <summary>
        /// A public field, so callers may replace it or set it to null after construction.
        /// </summary>
        public DisplayOptionsChangedCallbackDelegate DisplayOptionsChangedCallback;

        private Chamber _chamber;

        public Dictionary<String, bool> GetEnabledChamberViewOptions()
        {
            // A new dictionary with fourteen fixed keys is built on each call. Keys differ from
            // the checkbox captions, for example "DUT 1" for "DUT 1 Temp", so consumers must match
            // these keys.
            return new Dictionary<String, bool>()
                   {
                       {"DUT 1", checkBoxTC1.Checked},
                       {"DUT 2", checkBoxTC2.Checked},
                       {"DUT 3", checkBoxTC3.Checked},
                       {"DUT 4", checkBoxTC4.Checked},
                       {"DUT 5", checkBoxTC5.Checked},
                       {"DUT 6", checkBoxTC6.Checked},
                       {"Exhaust", checkBoxExhaust.Checked},
                       {"Intake", checkBoxIntake.Checked},
                       {"Elec. Cab.", checkBoxElecCab.Checked},
                       {"LS Intensity", checkBoxLsIntensity.Checked},
                       {"RS Intensity", checkBoxRsIntensity.Checked},
                       {"UV_ACCUMULATION", checkBoxUvAccumulation.Checked},
                       {"ANALOG_INPUT", checkBoxAnalogInput.Checked},
                       {"BALLAST_POWER", checkBoxAverageBallastPower.Checked},
                   };
        }

        private void CheckChanged(Object sender, EventArgs e)
        {
            // With no callback assigned, checkbox changes have no effect outside this control.
            if (DisplayOptionsChangedCallback != null)
            {
                DisplayOptionsChangedCallback();
            }
        }
    }
}
