using System.Drawing;
using System.Windows.Forms;

namespace SolreNix
{
    /// <summary>
    /// Asks the operator which module series (2 or 3) a dark IV curve was taken on, when neither
    /// the PLC nor the database says.
    /// </summary>
    public class FSSeries2_3 : Form
    {
        private readonly RadioButton _series2 = new RadioButton {Text = "Series 2", Checked = true, Location = new Point(20, 40), AutoSize = true};
        private readonly RadioButton _series3 = new RadioButton {Text = "Series 3", Location = new Point(120, 40), AutoSize = true};

        public FSSeries2_3()
        {
            Text = "Module Series";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(240, 110);
            var prompt = new Label {Text = "Series of the module:", Location = new Point(20, 12), AutoSize = true};
            var ok = new Button {Text = "OK", DialogResult = DialogResult.OK, Location = new Point(145, 75), Size = new Size(75, 23)};
            Controls.AddRange(new Control[] {prompt, _series2, _series3, ok});
            AcceptButton = ok;
        }

        /// <summary>
        /// The series chosen, 2 or 3.
        /// </summary>
        public int Series
        {
            get { return _series3.Checked ? 3 : 2; }
        }
    }
}
