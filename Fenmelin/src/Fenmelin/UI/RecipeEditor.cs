/*
 * Lets the user open a recipe of the chamber's database, start a new one or import one from XML,
 * edit its tasks, and then save it back or export it. The open recipe is held in _recipe, and four
 * sequences share one index per task: _recipe.TaskList, _taskEditors, _taskTimes and the rows of
 * listViewTasks. Every method that adds, removes or reorders tasks changes all four together.
 * Selecting a row puts that task's editor into panelTaskEditor. Save and export never write
 * _recipe itself: BuildRecipeFromUi assembles a fresh Recipe from the editors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.UI
{
    /// <summary>
    /// Invoked with no arguments from RecipeEditorFormClosed, after every task editor has been
    /// disposed.
    /// </summary>
    public delegate void OnCloseCallback();

    /// <summary>
    /// Creates and edits recipes. Every task of the open recipe has its own TaskEditor; saving adds
    /// a new version of the recipe (Recipe.Save never overwrites).
    /// </summary>
    public partial class RecipeEditor : Form
    {
        /// <summary>
        /// Passed to every TaskEditor that is built.
        /// </summary>
        private readonly Chamber _chamber;
        /// <summary>
        /// Taken from the chamber once; used for recipe names, loading and saving, and handed to
        /// each TaskEditor.
        /// </summary>
        private readonly BaseDb _dl;
        /// <summary>
        /// Passed unchanged to every TaskEditor.
        /// </summary>
        private readonly double _defaultModuleArea;
        // Kept in step with _recipe.TaskList and the rows of listViewTasks.
        private readonly List<TaskEditor> _taskEditors = new List<TaskEditor>();
        /// <summary>
        /// Holds the last TIME value each task's editor reported, or "" until one arrives, in which
        /// case the row shows no time.
        /// </summary>
        private readonly List<string> _taskTimes = new List<string>();
        private Recipe _recipe;
        // Name the open recipe came from the database under; null for new or imported recipes.
        private string _loadedName;
        /// <summary>
        /// True only while ShowTask writes textBoxDescription, so TextBoxDescriptionTextChanged
        /// ignores that change instead of copying it into a task.
        /// </summary>
        private bool _showingTask;

        /// <summary>
        /// Set by the caller; when it is null, closing notifies no one.
        /// </summary>
        public OnCloseCallback recipeEditorClosedCallback;

        /// <summary>
        /// InitializeComponent must run before LoadRecipeNames and ShowRecipe, which use the
        /// controls; the form starts on an empty, unnamed recipe.
        /// </summary>
        public RecipeEditor(Chamber chamber, double defaultModuleArea)
        {
            _chamber = chamber;
            _dl = chamber.Dl;
            _defaultModuleArea = defaultModuleArea;
            InitializeComponent();
            Text += " - " + chamber.Name;
            LoadRecipeNames();
            ShowRecipe(new Recipe(""), null);
        }

        /// <summary>
        /// Rebuilds the drop-down from the database; called again after a save so a newly saved
        /// name appears.
        /// </summary>
        private void LoadRecipeNames()
        {
            comboBoxRecipes.Items.Clear();
            foreach (string name in Recipe.GetRecipeNames(_dl, true, true))
            {
                comboBoxRecipes.Items.Add(name);
            }
        }

        /// <summary>
        /// Disposes the old editors and empties all four per-task sequences before refilling them,
        /// so their indexes line up again. If building an editor throws partway through, the
        /// sequences are left partly filled, so callers recover by showing an empty recipe.
        /// </summary>
        private void ShowRecipe(Recipe recipe, string loadedName)
        {
            foreach (TaskEditor editor in _taskEditors)
            {
                editor.Dispose();
            }
            _taskEditors.Clear();
            _taskTimes.Clear();
            listViewTasks.Items.Clear();
            panelTaskEditor.Controls.Clear();

            _recipe = recipe;
            _loadedName = loadedName;
            textBoxName.Text = recipe.Name;
            foreach (Task task in recipe.GetTasks())
            {
                AddTaskEditor(task);
            }
            SelectTask(_taskEditors.Count > 0 ? 0 : -1);
        }

        private void AddTaskEditor(Task task)
        {
            // The time slot must exist before the editor is built, because its constructor can
            // already report a TIME change into _taskTimes[index].
            _taskTimes.Add("");
            // The editor reports its changes while it is still being constructed, so the task is
            // found by reference in the recipe rather than through the editor.
            var editor = new TaskEditor(_chamber, task, _dl, change => TaskEditorChanged(task, change), _defaultModuleArea);
            _taskEditors.Add(editor);
            // The row is added last; a TIME change reported during construction reaches
            // UpdateTaskItem before this row exists and is skipped there, so this text picks it
            // up.
            listViewTasks.Items.Add(TaskItemText(_taskEditors.Count - 1));
        }

        private void TaskEditorChanged(Task task, RecipeChange change)
        {
            // Looking the task up by reference keeps the index right after moves; the task must
            // already be in _recipe.TaskList.
            int index = _recipe.TaskList.IndexOf(task);
            switch (change.Type)
            {
                case RecipeChange.ChangeType.TIME:
                    _taskTimes[index] = change.Value;
                    UpdateTaskItem(index);
                    break;
                case RecipeChange.ChangeType.COOLDOWN:
                    // Only one task may start the cooldown, so the other boxes are cleared silently.
                    _recipe.SetStartOfCooldownTask(bool.Parse(change.Value) ? index : -1);
                    for (int i = 0; i < _taskEditors.Count; i++)
                    {
                        if (i != index)
                        {
                            _taskEditors[i].setCooldownStart(false, false);
                        }
                    }
                    break;
            }
        }

        private string TaskItemText(int index)
        {
            // For example, index 0 with description "Heat" and time "5 min" gives "1. Heat (5
            // min)"; the number always follows the position.
            string text = (index + 1) + ". " + _recipe.TaskList[index].Description;
            return _taskTimes[index] == "" ? text : text + " (" + _taskTimes[index] + ")";
        }

        private void UpdateTaskItem(int index)
        {
            // Skips indexes whose row has not been added yet.
            if (index < listViewTasks.Items.Count)
            {
                listViewTasks.Items[index].Text = TaskItemText(index);
            }
        }

        private int SelectedTaskIndex
        {
            // MultiSelect is off, so there is at most one selected index; -1 means none.
            get { return listViewTasks.SelectedIndices.Count > 0 ? listViewTasks.SelectedIndices[0] : -1; }
        }

        /// <summary>
        /// Selecting a row raises SelectedIndexChanged, which calls ShowTask; for -1 no row
        /// changes, so ShowTask is called directly to empty the panel.
        /// </summary>
        private void SelectTask(int index)
        {
            if (index < 0)
            {
                ShowTask(-1);
                return;
            }
            listViewTasks.Items[index].Selected = true;
            listViewTasks.Items[index].EnsureVisible();
        }

        private void ShowTask(int index)
        {
            // Clear only detaches the current editor; it stays in _taskEditors and keeps its state
            // for when it is shown again.
            panelTaskEditor.Controls.Clear();
            _showingTask = true;
            textBoxDescription.Text = index < 0 ? "" : _recipe.TaskList[index].Description;
            _showingTask = false;
            // With no task selected there is no description to edit.
            textBoxDescription.Enabled = index >= 0;
            if (index >= 0)
            {
                panelTaskEditor.Controls.Add(_taskEditors[index]);
            }
        }

        /// <summary>
        /// Builds the recipe to save or export from the editors; null after telling the user what
        /// is missing.
        /// </summary>
        private Recipe BuildRecipeFromUi()
        {
            // Blank or whitespace-only names are rejected before any task is read.
            string name = textBoxName.Text.Trim();
            if (name == string.Empty)
            {
                MessageBox.Show("Enter a recipe name.");
                return null;
            }
            var recipe = new Recipe(name);
            for (int i = 0; i < _taskEditors.Count; i++)
            {
                Task task;
                try
                {
                    // When an editor throws, its task is selected so its controls are visible next
                    // to the message.
                    task = _taskEditors[i].saveTaskFromUi();
                }
                catch (Exception ex)
                {
                    SelectTask(i);
                    MessageBox.Show("Task " + (i + 1) + ": " + ErrorText(ex));
                    return null;
                }
                // saveTaskFromUi builds a new task from the controls; name and description are kept
                // on the task being edited.
                task.Name = _recipe.TaskList[i].Name;
                task.Description = _recipe.TaskList[i].Description;
                // The tasks go into a new recipe; _recipe and its TaskList are left as they are.
                recipe.AddTask(task);
            }
            return recipe;
        }

        private static string ErrorText(Exception ex)
        {
            var fenmelinException = ex as FenmelinException;
            // Prefers FenmelinMessage when the exception carries one, otherwise ex.Message.
            return fenmelinException != null && fenmelinException.FenmelinMessage != null ? fenmelinException.FenmelinMessage : ex.Message;
        }

        private static void Swap<T>(List<T> list, int first, int second)
        {
            T temp = list[first];
            list[first] = list[second];
            list[second] = temp;
        }

        /// <summary>
        /// The offset is -1 or 1. With three tasks, moving index 0 up gives other = -1 and does
        /// nothing. The three lists are swapped, but the rows stay in place and only their texts
        /// are rebuilt, so the numbers follow the positions; the selection then moves with the
        /// task.
        /// </summary>
        private void MoveSelectedTask(int offset)
        {
            int index = SelectedTaskIndex;
            int other = index + offset;
            if (index < 0 || other < 0 || other >= _taskEditors.Count)
            {
                return;
            }
            _recipe.SwapTasks(index, other);
            Swap(_taskEditors, index, other);
            Swap(_taskTimes, index, other);
            UpdateTaskItem(index);
            UpdateTaskItem(other);
            SelectTask(other);
        }

        #region Events

        private void ButtonOpenClick(object sender, EventArgs e)
        {
            if (comboBoxRecipes.SelectedItem == null)
            {
                return;
            }
            string name = comboBoxRecipes.SelectedItem.ToString();
            try
            {
                // The finally block resets the cursor on success and on failure.
                Cursor = Cursors.WaitCursor;
                var recipe = new Recipe(name);
                recipe.LoadRecipe(_dl);
                ShowRecipe(recipe, name);
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                // A recipe whose editors were only partly built is not left open.
                ShowRecipe(new Recipe(""), null);
                MessageBox.Show("Could not open recipe " + name + ": " + ErrorText(ex));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ButtonNewClick(object sender, EventArgs e)
        {
            ShowRecipe(new Recipe(""), null);
        }

        private void ButtonImportClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Recipe files (*.xml)|*.xml|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // A null result means no recipe could be read from the file.
                Recipe recipe = RecipeSerialization.loadSerializedRecipe(dialog.FileName);
                if (recipe == null)
                {
                    MessageBox.Show("Could not read a recipe from " + dialog.FileName);
                    return;
                }
                try
                {
                    // Imported recipes count as having no loaded name, so saving one under an
                    // existing name asks first.
                    ShowRecipe(recipe, null);
                }
                catch (Exception ex)
                {
                    new FenmelinException(ex);
                    ShowRecipe(new Recipe(""), null);
                    MessageBox.Show("Could not show the imported recipe: " + ErrorText(ex));
                }
            }
        }

        private void ButtonExportClick(object sender, EventArgs e)
        {
            Recipe recipe = BuildRecipeFromUi();
            if (recipe == null)
            {
                return;
            }
            using (var dialog = new SaveFileDialog { Filter = "Recipe files (*.xml)|*.xml", DefaultExt = "xml", FileName = recipe.Name + ".xml" })
            {
                // A cancelled dialog writes nothing; a false result from SerializeRecipe means the
                // file was not written.
                if (dialog.ShowDialog() == DialogResult.OK && !RecipeSerialization.SerializeRecipe(recipe, dialog.FileName))
                {
                    MessageBox.Show("Could not write the recipe to " + dialog.FileName);
                }
            }
        }

        private void ButtonSaveClick(object sender, EventArgs e)
        {
            Recipe recipe = BuildRecipeFromUi();
            if (recipe == null)
            {
                return;
            }
            // Asks only when the name differs from the loaded one and already exists. Opening "A"
            // and saving it again adds a version without asking; renaming it to an existing "B"
            // asks first.
            if (recipe.Name != _loadedName && recipe.DoesRecipeWithSameNameExistInDatabase(_dl) &&
                MessageBox.Show("A recipe named " + recipe.Name + " already exists. Save this as its new version?",
                                "Save Recipe", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                recipe.Save(_dl);
                // The recipe now counts as loaded under this name, so later saves under it do not
                // ask again.
                _loadedName = recipe.Name;
                LoadRecipeNames();
                MessageBox.Show("Recipe " + recipe.Name + " saved.");
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show("Could not save recipe " + recipe.Name + ": " + ErrorText(ex));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ButtonAddTaskClick(object sender, EventArgs e)
        {
            // A new task runs for its default time until the user picks another end condition.
            var task = new Task { TaskRunMode = Mode.TIMED };
            // The task is in the recipe before its editor is built, so TaskEditorChanged can find
            // it by reference during construction.
            _recipe.AddTask(task);
            try
            {
                AddTaskEditor(task);
            }
            catch (Exception ex)
            {
                // The constructor threw, so no editor or row was added; only the recipe entry and
                // the time slot are undone.
                _recipe.RemoveTask(task);
                _taskTimes.RemoveAt(_taskTimes.Count - 1);
                new FenmelinException(ex);
                MessageBox.Show("Could not add a task: " + ErrorText(ex));
                return;
            }
            SelectTask(_taskEditors.Count - 1);
        }

        private void ButtonRemoveTaskClick(object sender, EventArgs e)
        {
            int index = SelectedTaskIndex;
            if (index < 0)
            {
                return;
            }
            // Removes the task from all four sequences, then renumbers the rows that moved up.
            _recipe.RemoveTask(_recipe.TaskList[index]);
            _taskEditors[index].Dispose();
            _taskEditors.RemoveAt(index);
            _taskTimes.RemoveAt(index);
            listViewTasks.Items.RemoveAt(index);
            for (int i = index; i < _taskEditors.Count; i++)
            {
                UpdateTaskItem(i);
            }
            // Keeps the same position, or the new last one. Removing index 2 of three selects
            // index 1; removing the only task passes -1 and empties the panel.
            SelectTask(Math.Min(index, _taskEditors.Count - 1));
        }

        private void ButtonMoveUpClick(object sender, EventArgs e)
        {
            MoveSelectedTask(-1);
        }

        private void ButtonMoveDownClick(object sender, EventArgs e)
        {
            MoveSelectedTask(1);
        }

        private void ListViewTasksSelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs when the selection is cleared, and then shows no task.
            ShowTask(SelectedTaskIndex);
        }

        private void TextBoxDescriptionTextChanged(object sender, EventArgs e)
        {
            int index = SelectedTaskIndex;
            if (_showingTask || index < 0)
            {
                return;
            }
            // Edits go straight into the task in _recipe, from which BuildRecipeFromUi copies the
            // description.
            _recipe.TaskList[index].Description = textBoxDescription.Text;
            UpdateTaskItem(index);
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which runs RecipeEditorFormClosed.
            Close();
        }

        private void RecipeEditorFormClosed(object sender, FormClosedEventArgs e)
        {
            // Editors of tasks not on screen have no parent, so the form does not dispose them.
            foreach (TaskEditor editor in _taskEditors)
            {
                editor.Dispose();
            }
            // The callback runs only after every editor has been disposed.
            if (recipeEditorClosedCallback != null)
            {
                recipeEditorClosedCallback();
            }
        }

        #endregion
    }
}
