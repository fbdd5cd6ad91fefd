/*
 * Shows a fixed-size dialog with a prompt, one text box, OK and Cancel, and hands the typed text
 * back through Response once the caller's check, if one is given, accepts it. Cancel closes the
 * dialog through its DialogResult. OK has no DialogResult, so the form stays open until
 * ButtonOkClick sets one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    /// <summary>
    ///   Asks the user for one line of text. OK closes only when the optional check accepts the text.
    /// </summary>
    public class UserPrompt : Form
    {
        private readonly TextBox _textBoxResponse;
        private readonly Func<string, bool> _isValid;

        public string Response
        {
            get { return _textBoxResponse.Text; }
        }

        public UserPrompt(string title, string prompt, string initialValue, Func<string, bool> isValid)
        {
            _isValid = isValid;
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 100);

            var labelPrompt = new Label {Text = prompt, Location = new Point(12, 12), Size = new Size(296, 16)};
            _textBoxResponse = new TextBox {Text = initialValue, Location = new Point(12, 32), Size = new Size(296, 20)};
            var buttonOk = new Button {Text = "OK", Location = new Point(152, 66), Size = new Size(75, 23)};
            var buttonCancel = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 66), Size = new Size(75, 23)};
            buttonOk.Click += ButtonOkClick;

            Controls.AddRange(new Control[] {labelPrompt, _textBoxResponse, buttonOk, buttonCancel});
            // Enter clicks OK and so goes through the same check, and Esc clicks Cancel.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // A null check accepts any text, the empty string included. When the check rejects the
            // text, focus returns to the box and the dialog stays open.
            if (_isValid != null && !_isValid(Response))
            {
                _textBoxResponse.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
