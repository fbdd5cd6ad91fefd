using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.Tests
{
    /// <summary>Finds controls of an open window by name or text and presses its buttons.</summary>
    static class WindowDriver
    {
        public static T Find<T>(Control root, string nameOrText) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T && (c.Name == nameOrText || c.Text == nameOrText)) return (T)c;
                T inner = Find<T>(c, nameOrText);
                if (inner != null) return inner;
            }
            return null;
        }

        public static void Click(Control root, string nameOrText)
        {
            Find<Button>(root, nameOrText).PerformClick();
            Application.DoEvents();
        }
    }
}
