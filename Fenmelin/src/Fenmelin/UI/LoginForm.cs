/*
 * A modal login dialog that hands the typed name and password to the permissions manager's Login.
 * On success the form closes; on failure only the password box is cleared, so the name stays for a
 * retry, and a warning is shown while the dialog stays open. Enter presses Login and Escape
 * presses Cancel. Neither path sets DialogResult to OK, so the login outcome is held by the
 * manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    /// <summary>
    /// Logs a user in through the permissions manager; a wrong name or password changes nothing.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly ActionsPermissionsManager _apm;

        public LoginForm(ActionsPermissionsManager apm)
        {
            _apm = apm;
            InitializeComponent();
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            if (_apm.Login(textBoxUserName.Text, textBoxPassword.Text))
            {
                this.Close();
                return;
            }
            textBoxPassword.Clear();
            MessageBox.Show("Invalid user name or password.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The button's DialogResult, Cancel, already closes a modal dialog; Close also covers a
        /// form that is not shown modally.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.labelUserName = new Label();
            this.labelPassword = new Label();
            this.textBoxUserName = new TextBox();
            this.textBoxPassword = new TextBox();
            this.buttonLogin = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new Point(12, 15);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Text = "User name:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(12, 45);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new Point(90, 12);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new Size(180, 20);
            this.textBoxUserName.TabIndex = 0;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(90, 42);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new Size(180, 20);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttonLogin
            // 
            this.buttonLogin.Location = new Point(114, 75);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(75, 25);
            this.buttonLogin.TabIndex = 2;
            this.buttonLogin.Text = "Login";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(195, 75);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.buttonLogin;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(284, 112);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelUserName;
        private Label labelPassword;
        private TextBox textBoxUserName;
        private TextBox textBoxPassword;
        private Button buttonLogin;
        private Button buttonCancel;
    }
}
