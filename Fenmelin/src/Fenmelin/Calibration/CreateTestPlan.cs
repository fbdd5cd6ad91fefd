/*
 * Runs the test-plan editor as its own program: Main builds a DataLayer, connects it with the
 * fixed connection string and shows the form modally, and the form keeps the BaseDb it is given.
 */
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    public partial class CreateTestPlan : Form
    {

        private static string dbConnection = "Server=.\\SQLEXPRESS;Database=FenmelinCalibration;User ID=fenmelin;Password=<password>;MultipleActiveResultSets=true;";

        public static void Main()
        {
            DataLayer dl = new DataLayer();
            dl.IntializeDatabaseConnection(dbConnection);

            CreateTestPlan ctp = new CreateTestPlan(dl);
            ctp.ShowDialog();
        }

        private BaseDb _dl;

        public CreateTestPlan(BaseDb dl)
        {
            _dl = dl;

            InitializeComponent();
        }

        public void InitializeLists()
        {
        }

        
    }
}
