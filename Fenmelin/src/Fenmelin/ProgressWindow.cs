using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin
{
    /// <summary>
    /// What a long task reports as it runs: the range of its steps, each step done, the current
    /// action, and the end.
    /// </summary>
    public interface IProgressCallback
    {
        void Begin(int minimum, int maximum);
        void Increment(int steps);
        void SetText(string text);
        void End();
    }

    /// <summary>
    /// A modal dialog that shows the progress of work done on another thread; each call is passed
    /// to the dialog's own thread, and End closes it.
    /// </summary>
    public class ProgressWindow : Form, IProgressCallback
    {
        private readonly Label _text = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Top, Height = 24 };

        public ProgressWindow()
        {
            Text = "Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new Size(420, 80);
            Padding = new Padding(8);
            Controls.Add(_bar);
            Controls.Add(_text);
        }

        private void OnOwnThread(Action action)
        {
            if (IsDisposed) return;
            if (InvokeRequired && IsHandleCreated) BeginInvoke(action);
            else action();
        }

        void IProgressCallback.Begin(int minimum, int maximum)
        {
            OnOwnThread(() => { _bar.Minimum = minimum; _bar.Maximum = maximum; _bar.Value = minimum; });
        }

        void IProgressCallback.Increment(int steps)
        {
            OnOwnThread(() => _bar.Value = Math.Min(_bar.Maximum, _bar.Value + steps));
        }

        void IProgressCallback.SetText(string text)
        {
            OnOwnThread(() => _text.Text = text);
        }

        void IProgressCallback.End()
        {
            OnOwnThread(Close);
        }
    }
}
