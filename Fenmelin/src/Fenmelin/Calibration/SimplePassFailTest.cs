/*
 * Records one operator verdict for a board against a test plan. Pass or Fail inserts a
 * SIMPLE_TEST_RESULT row and closes the window. Cancel closes it with nothing written.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    /// <summary>
    /// A pass/fail test plan: the operator checks the board and records Pass or Fail, which
    /// PartTypeStatusCheck shows through TestPlan.GetSimpleTestStatuses.
    /// </summary>
    public class SimplePassFailTest : Form
    {
        private BaseDb _dl;
        private ActionsPermissionsManager _apm;
        private int _boardId;
        private int _testPlanId;

        public SimplePassFailTest(BaseDb dl, ActionsPermissionsManager apm, string testPlanName, string serialNumber, int boardId, int testPlanId)
        {
            _dl = dl;
            _apm = apm;
            _boardId = boardId;
            _testPlanId = testPlanId;
            InitializeComponent();
            this.Text = testPlanName + " - ID " + serialNumber;
            labelTestPlan.Text = testPlanName;
        }

        private void Record(bool passed)
        {
            // The login is marked active before the insert. The insert stores the board id, plan
            // id, verdict, current login and local time.
            _apm.UserActive();
            _dl.InsertRecord("insert into SIMPLE_TEST_RESULT(OUTPUT_CHANNEL_ID, TEST_PLAN_ID, TEST_PASSED, LOGIN_ID, SIMPLE_TEST_RESULT_TIMESTAMP) values(@0,@1,@2,@3,@4)",
                             _boardId, _testPlanId, passed, _apm.GetCurrentLoginIdName(), DateTime.Now);
            // Closing right after the insert means each opening of the window writes at most one
            // row.
            Close();
        }

        private void buttonPass_Click(object sender, EventArgs e)
        {
            Record(true);
        }

        private void buttonFail_Click(object sender, EventArgs e)
        {
            Record(false);
        }

        private void InitializeComponent()
        {
            this.labelTestPlan = new Label();
            this.buttonPass = new Button();
            this.buttonFail = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelTestPlan
            // 
            this.labelTestPlan.Font = new Font("Microsoft Sans Serif", 12F);
            this.labelTestPlan.Location = new Point(12, 12);
            this.labelTestPlan.Name = "labelTestPlan";
            this.labelTestPlan.Size = new Size(320, 40);
            // 
            // buttonPass
            // 
            this.buttonPass.Location = new Point(12, 60);
            this.buttonPass.Name = "buttonPass";
            this.buttonPass.Size = new Size(100, 40);
            this.buttonPass.Text = "Pass";
            this.buttonPass.Click += new EventHandler(this.buttonPass_Click);
            // 
            // buttonFail
            // 
            this.buttonFail.Location = new Point(122, 60);
            this.buttonFail.Name = "buttonFail";
            this.buttonFail.Size = new Size(100, 40);
            this.buttonFail.Text = "Fail";
            this.buttonFail.Click += new EventHandler(this.buttonFail_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(232, 60);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 40);
            this.buttonCancel.Text = "Cancel";
            // 
            // SimplePassFailTest
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(344, 112);
            this.Controls.AddRange(new Control[] { this.labelTestPlan, this.buttonPass, this.buttonFail, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "SimplePassFailTest";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        private Label labelTestPlan;
        private Button buttonPass;
        private Button buttonFail;
        private Button buttonCancel;
    }
}
