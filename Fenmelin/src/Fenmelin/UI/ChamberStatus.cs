using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    /// <summary>
    ///   One line of the chamber status column: a header on the left and its value on the right.
    /// </summary>
    public class ChamberStatus : TableLayoutPanel
    {
        public readonly Label HeaderLabel;
        public readonly Label ValueLabel;

        public ChamberStatus(Font font, DockStyle dock)
        {
            Dock = dock;
            AutoSize = true;
            ColumnCount = 2;
            RowCount = 1;
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));

            HeaderLabel = new Label {Font = font, AutoSize = true, Anchor = AnchorStyles.Left};
            ValueLabel = new Label {Font = font, AutoSize = true, Anchor = AnchorStyles.Right};
            Controls.Add(HeaderLabel, 0, 0);
            Controls.Add(ValueLabel, 1, 0);
        }
    }
}
