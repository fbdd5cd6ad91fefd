/*
 * A fixed-size modal dialog that asks for one recipe start time. Its date-time picker carries its
 * own check box, and StartTime reads that box after the dialog closes: a time when the box is
 * ticked, null when it is cleared. The constructor fills the picker with the given time, or the
 * current time when none is given, and ticks the box, so pressing OK straight away returns a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    /// <summary>
    ///   Picks the time at which the tab presses Play by itself. Clearing the check box removes a
    ///   programmed start.
    /// </summary>
    public class DelayedRecipeStart : Form
    {
        private readonly DateTimePicker _dateTimePickerStart;

        public DateTime? StartTime
        {
            // Reads the picker live rather than a stored copy, so it reflects the picker's state
            // after the dialog closes.
            get { return _dateTimePickerStart.Checked ? _dateTimePickerStart.Value : (DateTime?) null; }
        }

        public DelayedRecipeStart(DateTime? startTime)
        {
            Text = "Program Recipe Start Time";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 100);

            var labelStart = new Label {Text = "Start the selected recipe at:", Location = new Point(12, 12), Size = new Size(296, 16)};
            // The custom format shows seconds, so the chosen time is edited down to the second.
            _dateTimePickerStart = new DateTimePicker
            {
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "yyyy-MM-dd HH:mm:ss",
                ShowCheckBox = true,
                Location = new Point(12, 32),
                Size = new Size(296, 20),
                Value = startTime ?? DateTime.Now
            };
            // Ticked even when startTime was null, so the picker opens with a start time set.
            _dateTimePickerStart.Checked = true;
            var buttonOk = new Button {Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 66), Size = new Size(75, 23)};
            var buttonCancel = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 66), Size = new Size(75, 23)};

            Controls.AddRange(new Control[] {labelStart, _dateTimePickerStart, buttonOk, buttonCancel});
            // Enter presses OK and Escape presses Cancel, and each button's DialogResult closes
            // the modal dialog.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }
    }
}
