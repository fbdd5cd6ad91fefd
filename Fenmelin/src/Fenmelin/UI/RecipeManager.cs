/*
 * Lists the newest version of each recipe name with a check box for its archived flag, and writes
 * only the flags the user changed. The constructor takes the chamber's database link, builds the
 * controls and loads the list. Apply compares each row's check box with the state last read into
 * _archived and writes the rows that differ one by one. It then reloads, so the list and _archived
 * agree with the database again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fenmelin.Database;

namespace Fenmelin.UI
{
    /// <summary>
    /// Archives recipes. Only the newest version of each name is listed: the recipe lists hide a
    /// name when that version is archived.
    /// </summary>
    public partial class RecipeManager : Form
    {
        private readonly BaseDb _dl;
        // Archived state per RECIPE_ID as last read, so Apply writes only the changed rows.
        private readonly Dictionary<int, bool> _archived = new Dictionary<int, bool>();

        public RecipeManager(Chamber chamber)
        {
            _dl = chamber.Dl;
            InitializeComponent();
            // This runs after InitializeComponent, which sets the title, so the chamber name is
            // appended to that title instead of being overwritten by it.
            Text += " - " + chamber.Name;
            LoadRecipes();
        }

        private void LoadRecipes()
        {
            listViewRecipes.Items.Clear();
            _archived.Clear();
            // A row is kept when no row with the same name has a higher version. Two rows that
            // share a name and its top version would both be listed.
            const string sql = "select a.RECIPE_ID, a.RECIPE_NAME, a.RECIPE_VERSION, a.RECIPE_ARCHIVED from RECIPE a where not exists(select 1 from RECIPE b where b.RECIPE_NAME = a.RECIPE_NAME and b.RECIPE_VERSION > a.RECIPE_VERSION) order by a.RECIPE_NAME";
            var recipeDS = new DataStore(_dl, sql);
            int rows = recipeDS.Retrieve();
            for (int i = 0; i < rows; i++)
            {
                int recipeId = recipeDS.GetInt("RECIPE_ID", i, -1);
                bool archived = recipeDS.GetBoolean("RECIPE_ARCHIVED", i, false);
                var item = new ListViewItem(new[] { recipeDS.GetString("RECIPE_NAME", i, ""), recipeDS.GetInt("RECIPE_VERSION", i, -1).ToString() });
                // The Tag carries RECIPE_ID to Apply, which casts it back to int to find the state
                // read here.
                item.Tag = recipeId;
                item.Checked = archived;
                _archived[recipeId] = archived;
                listViewRecipes.Items.Add(item);
            }
        }

        private void ButtonApplyClick(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                foreach (ListViewItem item in listViewRecipes.Items)
                {
                    int recipeId = (int)item.Tag;
                    if (item.Checked != _archived[recipeId])
                    {
                        _dl.ArchiveRecipe(recipeId, item.Checked);
                    }
                }
                // Reloading resets _archived to what was just written. If a write throws, the
                // reload is skipped, so a later Apply sends the rows already written again along
                // with the rest.
                LoadRecipes();
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
                MessageBox.Show("Could not archive the recipes: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
