// Stand-in for the outside IPAddressControlLib library: an IPv4 address entry box with the
// members the project sets (Text, ReadOnly, AllowInternalTab, AutoHeight, MinimumSize).
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
        /// <summary>Whether Tab moves between the four numbers; the single box has none to move to.</summary>
        public bool AllowInternalTab { get; set; }

        /// <summary>Whether the height follows the font, as a TextBox's does.</summary>
        public bool AutoHeight { get; set; }

        public IPAddressControl()
        {
            Text = "...";
        }
    }
}
