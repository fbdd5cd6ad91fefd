/*
 * A window whose only content is the list view set up in InitializeComponent.
 */
using System.Windows.Forms;

namespace Fenmelin.Calibration
{
    public partial class TestPlanEditor : Form
    {
        public TestPlanEditor()
        {
            InitializeComponent();
        }
    }
}
