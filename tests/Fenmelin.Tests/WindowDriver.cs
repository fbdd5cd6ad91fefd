using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.Tests
{
    /// <summary>Finds controls of an open window by name or text and presses its buttons.</summary>
    static class WindowDriver
    {
        public static T Find<T>(Control root, string nameOrText) where T : Control
        {
            return All<T>(root).FirstOrDefault(c => c.Name == nameOrText || c.Text == nameOrText);
        }

        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T inner in All<T>(c)) yield return inner;
            }
        }

        public static void Click(Control root, string nameOrText)
        {
            Find<Button>(root, nameOrText).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Answers the next modal dialog of type T that opens, as the user would.</summary>
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>Presses the button of the next message box that opens, as the user would.</summary>
        public static void AnswerMessageBox(string button)
        {
            AnswerForm("MessageBoxForm", box => Click(box, button));
        }

        /// <summary>Answers the next window of Mono's own form type typeName that opens, such as a file dialog's DialogForm.</summary>
        public static void AnswerForm(string typeName, Action<Form> answer)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == typeName);
                if (form == null) return;
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }
    }
}
