/*
 * Shows the manager's logins, security levels and actions in three grids. Each row's Tag holds the
 * entry object it displays. Adding or deleting a login or level goes straight to the manager,
 * while level cell edits stay in the grids. LevelEdits compares those cells with the tagged
 * entries, and Save copies the cells into the entries, marks the manager dirty, persists and
 * reloads. Closing checks both the dirty flag and any pending cell edits before asking whether to
 * save.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    /// <summary>
    /// Edits the logins, security levels and the level each action needs. Level edits stay in the
    /// grids until Save, so the manager's cached entries (one of them the current login) change
    /// only then; added and deleted entries are dropped by reloading when closing without saving.
    /// </summary>
    public class ManagePermissions : Form
    {
        private readonly ActionsPermissionsManager _apm;

        public ManagePermissions(ActionsPermissionsManager apm)
        {
            _apm = apm;
            InitializeComponent();
            LoadGrids();
        }

        private void LoadGrids()
        {
            // Rows are rebuilt from the manager, and each Tag is set to the entry so LevelEdits
            // can compare the cells with it later.
            gridLogins.Rows.Clear();
            foreach (ActionsPermissionsManager.LoginId l in _apm.GetLoginIds().OrderBy(l => l.UserName))
            {
                // Rows.Add returns the new row's index, which is used to reach the row and set its
                // Tag.
                gridLogins.Rows[gridLogins.Rows.Add(l.UserName, l.SecurityLevelId, l.IsUserDefault)].Tag = l;
            }
            // Kept separate because adding or deleting a level reloads only the levels grid.
            LoadLevels();
            gridActions.Rows.Clear();
            foreach (ActionsPermissionsManager.Action a in _apm.GetActions().OrderBy(a => a.ActionId))
            {
                gridActions.Rows[gridActions.Rows.Add(a.ActionId, a.ActionDescription, a.SecurityLevelId)].Tag = a;
            }
        }

        private void LoadLevels()
        {
            gridLevels.Rows.Clear();
            foreach (ActionsPermissionsManager.SecurityLevel s in _apm.GetSecurityLevels().OrderBy(s => s.SecurityLevelId))
            {
                gridLevels.Rows[gridLevels.Rows.Add(s.SecurityLevelId, s.SecurityLevelDescription)].Tag = s;
            }
        }

        /// <summary>
        /// Whether a security level cell differs from its entry; with apply, the entries take the cell values.
        /// </summary>
        private bool LevelEdits(bool apply)
        {
            // The level sits in column 1 for logins and column 2 for actions. For example, a login
            // cell holding 3 over an entry at level 2 counts as an edit, and with apply the entry
            // becomes 3. An empty cell converts to 0.
            bool edited = false;
            foreach (DataGridViewRow row in gridLogins.Rows)
            {
                ActionsPermissionsManager.LoginId l = (ActionsPermissionsManager.LoginId)row.Tag;
                int level = Convert.ToInt32(row.Cells[1].Value);
                if (level != l.SecurityLevelId)
                {
                    edited = true;
                    if (apply) l.SecurityLevelId = level;
                }
            }
            foreach (DataGridViewRow row in gridActions.Rows)
            {
                ActionsPermissionsManager.Action a = (ActionsPermissionsManager.Action)row.Tag;
                int level = Convert.ToInt32(row.Cells[2].Value);
                if (level != a.SecurityLevelId)
                {
                    edited = true;
                    if (apply) a.SecurityLevelId = level;
                }
            }
            return edited;
        }

        // The security level cells of the login and action grids accept only existing levels.
        private void SecurityLevelCell_Validating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Validating also fires when focus simply leaves a cell, so read-only columns and
            // cells not being edited are skipped.
            DataGridView grid = (DataGridView)sender;
            if (grid.Columns[e.ColumnIndex].ReadOnly || !grid.IsCurrentCellInEditMode)
            {
                return;
            }
            int level;
            // Cancelling keeps the user in the cell until a number naming an existing level is
            // entered.
            if (!int.TryParse(Convert.ToString(e.FormattedValue), out level) || !_apm.IsValidSecurityLevel(level))
            {
                MessageBox.Show("Enter one of the security levels.");
                e.Cancel = true;
            }
        }

        private void buttonAddLogin_Click(object sender, EventArgs e)
        {
            // Only the name is trimmed; the password is used exactly as typed.
            string login = textBoxLogin.Text.Trim();
            if (login.Length == 0 || textBoxPassword.Text.Length == 0)
            {
                MessageBox.Show("Enter a login name and a password.");
                return;
            }
            if (!_apm.IsLoginAvailable(login))
            {
                MessageBox.Show("The login " + login + " already exists.");
                return;
            }
            _apm.CreateLogin(login, textBoxPassword.Text);
            // Fetches the entry the manager now holds so the row's Tag is that same object; First
            // throws if the new login is not among the manager's entries.
            ActionsPermissionsManager.LoginId l = _apm.GetLoginIds().First(i => i.UserName == login);
            gridLogins.Rows[gridLogins.Rows.Add(l.UserName, l.SecurityLevelId, l.IsUserDefault)].Tag = l;
            textBoxLogin.Clear();
            textBoxPassword.Clear();
        }

        private void buttonDeleteLogin_Click(object sender, EventArgs e)
        {
            // The selection is copied to a list first, because removing rows changes SelectedRows
            // during the loop.
            foreach (DataGridViewRow row in gridLogins.SelectedRows.Cast<DataGridViewRow>().ToList())
            {
                _apm.DeleteLogin(((ActionsPermissionsManager.LoginId)row.Tag).UserName);
                gridLogins.Rows.Remove(row);
            }
        }

        private void buttonAddLevel_Click(object sender, EventArgs e)
        {
            int level;
            if (!int.TryParse(textBoxLevel.Text, out level) || textBoxLevelDescription.Text.Trim().Length == 0)
            {
                MessageBox.Show("Enter a whole number level and a description.");
                return;
            }
            // The description comes first and the level number second, and the whole levels grid
            // is then reloaded.
            _apm.CreateSecurity(textBoxLevelDescription.Text.Trim(), level);
            textBoxLevel.Clear();
            textBoxLevelDescription.Clear();
            LoadLevels();
        }

        private void buttonDeleteLevel_Click(object sender, EventArgs e)
        {
            // Safe to loop over the selection directly, because rows are only removed afterwards
            // by LoadLevels.
            foreach (DataGridViewRow row in gridLevels.SelectedRows)
            {
                _apm.DeleteSecurityLevel(((ActionsPermissionsManager.SecurityLevel)row.Tag).SecurityLevelId);
            }
            LoadLevels();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // The dirty flag makes the level changes part of the persisted state. The reload then
            // makes the cells match the entries, so LevelEdits reports nothing.
            if (LevelEdits(true))
            {
                _apm.Dirty = true;
            }
            _apm.Persist();
            LoadGrids();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ManagePermissions_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With nothing pending, the form closes without asking.
            if (!_apm.Dirty && !LevelEdits(false))
            {
                return;
            }
            DialogResult answer = MessageBox.Show("Save the changes?", "Manage Logins", MessageBoxButtons.YesNoCancel);
            if (answer == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
            if (answer == DialogResult.Yes)
            {
                // The form stays open if Persist left the manager dirty or the cells still differ
                // from the entries.
                buttonSave_Click(sender, e);
                e.Cancel = _apm.Dirty || LevelEdits(false);
                return;
            }
            // Answering No needs no undo for cell edits, since the entries were never changed;
            // only added or deleted entries are dropped by reloading the caches.
            if (_apm.Dirty)
            {
                // Drop the unsaved added and deleted entries.
                _apm.RefreshCaches();
                _apm.Dirty = false;
            }
        }

        /// <summary>
        /// Each column's name is its header without spaces; for example, "Security Level" becomes
        /// "SecurityLevel".
        /// </summary>
        private static DataGridView NewGrid(string name, Point location, Size size, params string[] columns)
        {
            DataGridView grid = new DataGridView();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Location = location;
            grid.Name = name;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.Size = size;
            foreach (string column in columns)
            {
                grid.Columns.Add(column.Replace(" ", ""), column);
            }
            return grid;
        }

        /// <summary>
        /// The login and level input rows share the same positions, but they sit on different tab
        /// pages.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new TabControl();
            this.tabLogins = new TabPage("Logins");
            this.tabLevels = new TabPage("Security Levels");
            this.tabActions = new TabPage("Actions");
            this.gridLogins = NewGrid("gridLogins", new Point(6, 6), new Size(440, 260), "Login", "Security Level", "Default");
            this.gridLevels = NewGrid("gridLevels", new Point(6, 6), new Size(440, 260), "Security Level", "Description");
            this.gridActions = NewGrid("gridActions", new Point(6, 6), new Size(440, 320), "Action", "Description", "Security Level");
            this.textBoxLogin = new TextBox();
            this.textBoxPassword = new TextBox();
            this.buttonAddLogin = new Button();
            this.buttonDeleteLogin = new Button();
            this.textBoxLevel = new TextBox();
            this.textBoxLevelDescription = new TextBox();
            this.buttonAddLevel = new Button();
            this.buttonDeleteLevel = new Button();
            this.buttonSave = new Button();
            this.buttonClose = new Button();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridLogins, gridLevels, gridActions: only the security level columns of logins and actions are editable
            // 
            this.gridLogins.Columns[0].ReadOnly = true;
            this.gridLogins.Columns[2].ReadOnly = true;
            this.gridLogins.CellValidating += new DataGridViewCellValidatingEventHandler(this.SecurityLevelCell_Validating);
            this.gridLevels.ReadOnly = true;
            this.gridActions.Columns[0].ReadOnly = true;
            this.gridActions.Columns[1].ReadOnly = true;
            this.gridActions.CellValidating += new DataGridViewCellValidatingEventHandler(this.SecurityLevelCell_Validating);
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Location = new Point(6, 276);
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new Size(120, 20);
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(132, 276);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new Size(120, 20);
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttonAddLogin
            // 
            this.buttonAddLogin.Location = new Point(258, 274);
            this.buttonAddLogin.Name = "buttonAddLogin";
            this.buttonAddLogin.Size = new Size(90, 24);
            this.buttonAddLogin.Text = "Add Login";
            this.buttonAddLogin.UseVisualStyleBackColor = true;
            this.buttonAddLogin.Click += new EventHandler(this.buttonAddLogin_Click);
            // 
            // buttonDeleteLogin
            // 
            this.buttonDeleteLogin.Location = new Point(356, 274);
            this.buttonDeleteLogin.Name = "buttonDeleteLogin";
            this.buttonDeleteLogin.Size = new Size(90, 24);
            this.buttonDeleteLogin.Text = "Delete Login";
            this.buttonDeleteLogin.UseVisualStyleBackColor = true;
            this.buttonDeleteLogin.Click += new EventHandler(this.buttonDeleteLogin_Click);
            // 
            // textBoxLevel
            // 
            this.textBoxLevel.Location = new Point(6, 276);
            this.textBoxLevel.Name = "textBoxLevel";
            this.textBoxLevel.Size = new Size(50, 20);
            // 
            // textBoxLevelDescription
            // 
            this.textBoxLevelDescription.Location = new Point(62, 276);
            this.textBoxLevelDescription.Name = "textBoxLevelDescription";
            this.textBoxLevelDescription.Size = new Size(190, 20);
            // 
            // buttonAddLevel
            // 
            this.buttonAddLevel.Location = new Point(258, 274);
            this.buttonAddLevel.Name = "buttonAddLevel";
            this.buttonAddLevel.Size = new Size(90, 24);
            this.buttonAddLevel.Text = "Add Level";
            this.buttonAddLevel.UseVisualStyleBackColor = true;
            this.buttonAddLevel.Click += new EventHandler(this.buttonAddLevel_Click);
            // 
            // buttonDeleteLevel
            // 
            this.buttonDeleteLevel.Location = new Point(356, 274);
            this.buttonDeleteLevel.Name = "buttonDeleteLevel";
            this.buttonDeleteLevel.Size = new Size(90, 24);
            this.buttonDeleteLevel.Text = "Delete Level";
            this.buttonDeleteLevel.UseVisualStyleBackColor = true;
            this.buttonDeleteLevel.Click += new EventHandler(this.buttonDeleteLevel_Click);
            // 
            // tabLogins, tabLevels, tabActions
            // 
            this.tabLogins.Controls.Add(this.gridLogins);
            this.tabLogins.Controls.Add(this.textBoxLogin);
            this.tabLogins.Controls.Add(this.textBoxPassword);
            this.tabLogins.Controls.Add(this.buttonAddLogin);
            this.tabLogins.Controls.Add(this.buttonDeleteLogin);
            this.tabLevels.Controls.Add(this.gridLevels);
            this.tabLevels.Controls.Add(this.textBoxLevel);
            this.tabLevels.Controls.Add(this.textBoxLevelDescription);
            this.tabLevels.Controls.Add(this.buttonAddLevel);
            this.tabLevels.Controls.Add(this.buttonDeleteLevel);
            this.tabActions.Controls.Add(this.gridActions);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabLogins);
            this.tabControl.Controls.Add(this.tabLevels);
            this.tabControl.Controls.Add(this.tabActions);
            this.tabControl.Location = new Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(460, 358);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new Point(286, 378);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(90, 26);
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(382, 378);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(90, 26);
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // ManagePermissions
            // 
            this.ClientSize = new Size(484, 414);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ManagePermissions";
            this.Text = "Manage Logins";
            this.FormClosing += new FormClosingEventHandler(this.ManagePermissions_FormClosing);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private TabControl tabControl;
        private TabPage tabLogins;
        private TabPage tabLevels;
        private TabPage tabActions;
        private DataGridView gridLogins;
        private DataGridView gridLevels;
        private DataGridView gridActions;
        private TextBox textBoxLogin;
        private TextBox textBoxPassword;
        private Button buttonAddLogin;
        private Button buttonDeleteLogin;
        private TextBox textBoxLevel;
        private TextBox textBoxLevelDescription;
        private Button buttonAddLevel;
        private Button buttonDeleteLevel;
        private Button buttonSave;
        private Button buttonClose;
    }
}
